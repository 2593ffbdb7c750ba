/*
 * Checks how DevExpressPDFCreatorService fills the CIT-8E_4 template for each print style, and how
 * it flattens and concatenates documents. Each Fill opens the template afresh and fills it. Fields
 * then reads the result back with iTextSharp so the tests can inspect the field values. The log is
 * a field, and xUnit makes a new instance for each test, so warnings never carry over between
 * tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTextSharp.text.pdf;
using Xunit;

namespace Lorvomex.Common.PDFCreator.Tests
{
    /// <summary>
    /// DevExpressPDFCreatorService on the shipped CIT-8E template, whose fields cover every print
    /// style.
    /// </summary>
    public class PDFCreatorServiceTests
    {
        readonly RecordingTraceLogger log = new RecordingTraceLogger();

        /// <summary>
        /// Nothing is flattened, so the filled fields can still be read back.
        /// </summary>
        AcroFields Fill(PDFFieldPrintStyle style, string field, object value, string trim = null)
        {
            var definitions = new List<PDFFieldDefinition> { new PDFFieldDefinition(field, style) { Trim = trim } };
            var values = new List<PDFFieldValue> { new PDFFieldValue(field, value) };
            return Fields(Fill(definitions, values, FillPDFParameter.None));
        }

        Stream Fill(List<PDFFieldDefinition> definitions, List<PDFFieldValue> values, FillPDFParameter parameters)
        {
            // The template is disposed as soon as FillPDFFields returns, and the returned stream
            // is read after that.
            using (FileStream template = ShippedTemplates.Open("CIT-8E_4"))
                return new DevExpressPDFCreatorService(log).FillPDFFields(template, definitions, values, parameters);
        }

        /// <summary>
        /// The cast assumes the service returns a MemoryStream; any other stream type throws here.
        /// </summary>
        static AcroFields Fields(Stream pdf) => new PdfReader(((MemoryStream)pdf).ToArray()).AcroFields;

        /// <summary>
        /// Formatted amounts may use a no-break or narrow no-break space as the thousands
        /// separator. Both become plain spaces so that "1 234,50 zł" compares.
        /// </summary>
        static string Plain(string text) => text.Replace('\u00a0', ' ').Replace('\u202f', ' ');

        [Fact]
        public void FillsFlattensAndConcatenatesTheForms()
        {
            var service = new DevExpressPDFCreatorService(log);
            var definitions = new List<PDFFieldDefinition> { new PDFFieldDefinition("PelnaNazwa", PDFFieldPrintStyle.Text) };
            var values = new List<PDFFieldValue> { new PDFFieldValue("PelnaNazwa", "Spółka") };

            // The one-page flattened form plus the one-page ORD-ZU_3 template make 2 pages.
            // Another flattened form makes 3.
            Stream filled = Fill(definitions, values, FillPDFParameter.Flatten);
            Stream merged = service.ConcatenatePDFs(filled, ShippedTemplates.Open("ORD-ZU_3"));
            Stream all = service.ConcatenateListOfPDFs(new List<Stream> { merged, Fill(definitions, values, FillPDFParameter.Flatten) });

            var reader = new PdfReader(((MemoryStream)all).ToArray());
            Assert.Equal(3, reader.NumberOfPages);
            // Flattening leaves no fields, while the unflattened fill keeps the value readable.
            Assert.Empty(Fields(filled).Fields);
            Assert.Equal("Spółka", Fields(Fill(definitions, values, FillPDFParameter.None)).GetField("PelnaNazwa"));
        }

        [Fact]
        public void AmountsArePolishCurrencyRoundedDownOrZeroWhenMissing()
        {
            // The text "1234.5" is printed as "1 234,50 zł". RoundedAmount turns 1234.99m into "1
            // 234 zł", rounded down rather than to 1 235. A value missing from the list prints as
            // "0,00 zł".
            Assert.Equal("1 234,50 zł", Plain(Fill(PDFFieldPrintStyle.DecimalAmount, "P_20", "1234.5").GetField("P_20")));
            Assert.Equal("1 234 zł", Plain(Fill(PDFFieldPrintStyle.RoundedAmount, "P_21", 1234.99m).GetField("P_21")));
            var missing = Fields(Fill(new List<PDFFieldDefinition> { new PDFFieldDefinition("P_20", PDFFieldPrintStyle.DecimalAmount) },
                                      new List<PDFFieldValue>(), FillPDFParameter.None));
            Assert.Equal("0,00 zł", Plain(missing.GetField("P_20")));
        }

        [Fact]
        public void BoxesTakeOneCharacterEachInOrderReversedOrAsADate()
        {
            // MultiField writes one character into each box NIP_1 to NIP_10 in order.
            // MultiFieldReversed starts from the last character, so "123" puts "3" in P_30_1 and
            // leaves P_30_4 empty. MultiFieldDate turns "2024-03-05" into day, month and year over
            // 8 boxes.
            var nip = Fill(PDFFieldPrintStyle.MultiField, "NIP", "5250001009");
            Assert.Equal("5250001009", string.Concat(Enumerable.Range(1, 10).Select(i => nip.GetField("NIP_" + i))));
            var reversed = Fill(PDFFieldPrintStyle.MultiFieldReversed, "P_30", "123");
            Assert.Equal("321", string.Concat(Enumerable.Range(1, 3).Select(i => reversed.GetField("P_30_" + i))));
            Assert.Equal("", reversed.GetField("P_30_4"));
            var date = Fill(PDFFieldPrintStyle.MultiFieldDate, "OkresOd", "2024-03-05");
            Assert.Equal("05032024", string.Concat(Enumerable.Range(1, 8).Select(i => date.GetField("OkresOd_" + i))));
        }

        [Fact]
        public void TrimRemovesItsTextBeforeFormatting()
        {
            // The dashes are removed before splitting, so the ten boxes hold only digits.
            var nip = Fill(PDFFieldPrintStyle.MultiField, "NIP", "525-000-10-09", trim: "-");
            Assert.Equal("5250001009", string.Concat(Enumerable.Range(1, 10).Select(i => nip.GetField("NIP_" + i))));
        }

        [Fact]
        public void CheckBoxTicksTheBoxOfItsValueAndNoneForZero()
        {
            // The value picks the numbered box, so "2" ticks CelZlozenia_2 and "0" ticks none.
            // CheckBoxMono has a single box, which "true" ticks.
            var second = Fill(PDFFieldPrintStyle.CheckBox, "CelZlozenia", "2");
            Assert.Equal("Yes", second.GetField("CelZlozenia_2"));
            Assert.NotEqual("Yes", second.GetField("CelZlozenia_1"));
            var none = Fill(PDFFieldPrintStyle.CheckBox, "CelZlozenia", "0");
            Assert.NotEqual("Yes", none.GetField("CelZlozenia_1"));
            Assert.NotEqual("Yes", none.GetField("CelZlozenia_2"));
            Assert.Equal("Yes", Fill(PDFFieldPrintStyle.CheckBoxMono, "P_40", "true").GetField("P_40"));
        }

        [Fact]
        public void AnUnknownFieldIsLoggedAndSkipped()
        {
            var definitions = new List<PDFFieldDefinition>
            {
                new PDFFieldDefinition("P_99", PDFFieldPrintStyle.Text),
                new PDFFieldDefinition("PelnaNazwa", PDFFieldPrintStyle.Text)
            };
            var values = new List<PDFFieldValue> { new PDFFieldValue("P_99", "x"), new PDFFieldValue("PelnaNazwa", "Spółka") };

            var fields = Fields(Fill(definitions, values, FillPDFParameter.None));

            // P_99 is not in the template, so it gives one warning and the next field is still
            // filled.
            Assert.Single(log.Warnings);
            Assert.Equal("Spółka", fields.GetField("PelnaNazwa"));
        }
    }
}
