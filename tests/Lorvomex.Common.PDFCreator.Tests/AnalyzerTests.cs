/*
 * Tests the CIT-8 and CIT-8ST analyzers directly, without printing. Each test splits an
 * e-declaration into main and attachment forms, then checks the form types, the copy numbering and
 * the field values. The CIT-8 analyzer loads its file by name through the EDeclarationFile fake.
 * The CIT-8ST analyzer takes the XML text itself. That text is read once and changed with a regex
 * to reach each branch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lorvomex.Common.PDFCreator.Analyzers;
using Xunit;

namespace Lorvomex.Common.PDFCreator.Tests
{
    public class AnalyzerTests
    {
        [Fact]
        public void AnAttachmentChosenWithAttachmentsIsSplitAloneFromTheReturn()
        {
            var analyzer = new CIT_8_DeclarationAnalyzer(new EDeclarationFile());

            // A file name is passed here, not XML. The chosen type is written "CIT/WZ", but the
            // pages it yields report "CIT_WZ".
            var pages = analyzer.SplitEDeclarationIntoMainAndAttachments("CIT-8.xml", new DeclarationInfo("CIT/WZ", "3", true));

            Assert.Equal(2, pages.Count);
            Assert.All(pages, page => Assert.Equal("CIT_WZ", page.DeclarationInfo.DeclarationType));
            var fields = analyzer.GetPDFFieldValues((XElement)pages[0].DeclarationXML, pages[0].DeclarationInfo);
            // The first page holds row B in its second-row field P_B21_2.
            Assert.Equal("Wierzytelność B", fields.Single(f => f.FieldName == "P_B21_2").FieldValue);
        }

        public class Cit8St
        {
            /// <summary>
            /// This is static, so the sample is read once and shared by every test in the class.
            /// </summary>
            static readonly string File = System.IO.File.ReadAllText(Path.Combine(ExampleProgram.Folder, "data", "CIT-8ST.xml"));

            static List<EDeclarationData> Split(string xml, bool withAttachments) =>
                new CIT_8ST_DeclarationAnalyzer().SplitEDeclarationIntoMainAndAttachments(xml, new DeclarationInfo("CIT-8ST", "1", withAttachments));

            static string Field(EDeclarationData form, string name) =>
                ((XDocument)form.DeclarationXML).Root.Element(name)?.Value;

            /// <summary>
            /// The regex replaces the single digit after the given field's CheckValue tag; for
            /// example, WithCheck("1170", "2") sets that check to 2. "${1}" is used instead of "$1"
            /// because the value starts with a digit, and "$12" would name group 12.
            /// </summary>
            static string WithCheck(string field, string value) =>
                System.Text.RegularExpressions.Regex.Replace(File, $"(<FieldNumber>{field}</FieldNumber><CheckValue>)\\d", "${1}" + value);

            [Fact]
            public void CitACopiesAreNumberedAgainstTheirTotal()
            {
                var citA = Split(File, true).Where(f => f.DeclarationInfo.DeclarationType == "CIT_A").ToList();

                // LiczbaZalacznikow holds the copy number and then the total, two digits each, so
                // the second copy of two is "0202".
                Assert.Equal(new[] { "0102", "0202" }, citA.Select(f => Field(f, "LiczbaZalacznikow")));
                Assert.Equal("Spółka zależna 6 sp. z o.o.", Field(citA[1], "B1_4"));
                // The second copy fills only its first subsidiary slot and leaves B2_4 out.
                Assert.Null(Field(citA[1], "B2_4"));
            }

            [Fact]
            public void CitAOnlyWhen1170Is1AndOrdZuOnlyWhen1060Is2()
            {
                // Without attachments, only the two CIT-8ST copies come back. Setting check 1170
                // to 2 drops CIT_A but keeps ORD-ZU. Setting check 1060 to 1 drops ORD-ZU but
                // keeps CIT_A.
                Assert.Equal(new[] { "CIT-8ST", "CIT-8ST" }, Split(File, false).Select(f => f.DeclarationInfo.DeclarationType));
                Assert.Equal(new[] { "CIT-8ST", "CIT-8ST", "ORD-ZU" },
                             Split(WithCheck("1170", "2"), true).Select(f => f.DeclarationInfo.DeclarationType));
                Assert.Equal(new[] { "CIT-8ST", "CIT-8ST", "CIT_A", "CIT_A" },
                             Split(WithCheck("1060", "1"), true).Select(f => f.DeclarationInfo.DeclarationType));
            }
        }
    }
}
