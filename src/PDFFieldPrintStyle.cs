/*
 * Ways a value is written into a PDF field, from text and amounts to check boxes, multi-fields and
 * cross-out; explicit numbers keep stored values stable.
 */
namespace Lorvomex.Common.PDFCreator
{
    public enum PDFFieldPrintStyle
    {
        Text = 0,

        // ReSharper disable once InconsistentNaming
        DecimalAmount = 1,

        RoundedAmount = 2,

        CheckBox = 3,

        MultiField = 4,

        MultiFieldReversed = 5,

        MultiFieldDate = 6,

        CrossOut = 7,

        CheckBoxMono = 8
    }
}
