/*
 * Pairs a declaration's form info with its XML part, held untyped.
 */
namespace Lorvomex.Common.PDFCreator
{
    public class EDeclarationData
    {
        public DeclarationInfo DeclarationInfo { get; set; }

        public object DeclarationXML { set; get; }
    }
}
