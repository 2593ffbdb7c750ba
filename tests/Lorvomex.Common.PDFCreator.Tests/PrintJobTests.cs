/*
 * Runs whole print jobs through the example program, as the host starts them, and checks the text
 * found on each page of the shown PDFs. Each nested class builds its Example once in a static
 * field, so all its facts read one run. Most assertions pin which rows and fields land on which
 * page when an attachment runs over several pages. Page numbers count across the whole document,
 * main form first.
 */
using Xunit;

namespace Lorvomex.Common.PDFCreator.Tests
{
    /// <summary>
    /// The print jobs as the host starts them, through the example program.
    /// </summary>
    public class PrintJobTests
    {
        /// <summary>
        /// A CIT-8 return read from the e-declarations folder, with CIT/WZ, two CIT-D, CIT/IP and
        /// ORD-ZU attachments.
        /// </summary>
        public class Cit8Return
        {
            /// <summary>
            /// The run happens once, when the class is first used. The facts only read its output.
            /// </summary>
            public static readonly ExampleProgram Example = new ExampleProgram().PrintCit8Return("CIT-8.xml", "34");

            [Fact]
            public void PrintsTheReturnAndItsAttachmentsInOneDocument()
            {
                // Page 1 is the return, pages 2-3 are CIT/WZ and pages 4-5 are the two CIT-D. Page
                // 6 is CIT/IP and page 7 is ORD-ZU, which makes 7.
                Assert.Equal(7, Example.PageCount("Deklaracja_CIT-8_1"));
                string main = Example.PageText("Deklaracja_CIT-8_1", 1);
                Assert.Contains("Przykładowa Spółka z o.o.", main);
                Assert.Contains("Pierwszy Mazowiecki Urząd Skarbowy w Warszawie", main);
                Assert.Contains("Polska", main);
                // The return shows a decimal amount and a rounded one, with no grosze.
                Assert.Contains("1 250 000,50 zł", main);
                Assert.Contains("270 000 zł", main);
                Assert.Contains("Korekta wynika z błędnie ujętych kosztów.", Example.PageText("Deklaracja_CIT-8_1", 7));
                // The program writes one progress line per report, and the last one reaches 100%.
                Assert.Contains("progress: 100%", Example.Output);
            }

            [Fact]
            public void CitWzPutsTwoRowsOfASectionOnAPageAndClosingFieldsOnTheLast()
            {
                // Rows A and B fill page 2, while row C and the closing amount 6 000,00 zł go to
                // page 3.
                string first = Example.PageText("Deklaracja_CIT-8_1", 2);
                string last = Example.PageText("Deklaracja_CIT-8_1", 3);
                Assert.Contains("Wierzytelność A", first);
                Assert.Contains("Wierzytelność B", first);
                Assert.DoesNotContain("Wierzytelność C", first);
                Assert.DoesNotContain("6 000,00 zł", first);
                Assert.Contains("Wierzytelność C", last);
                Assert.Contains("6 000,00 zł", last);
            }

            [Fact]
            public void LaterCitDVersion7CarriesP55ToP70OfTheFirst()
            {
                // Page 5 is the second CIT-D. The country, foundation, amount, voivodeship and
                // postal code found there are the P_55 to P_70 values of the first.
                string second = Example.PageText("Deklaracja_CIT-8_1", 5);
                Assert.Contains("Czechy", second);
                Assert.Contains("Fundacja Pierwsza", second);
                Assert.Contains("4 000,00 zł", second);
                Assert.Contains("MAZOWIECKIE", second);
                Assert.Contains("00-950", second);
            }

            [Fact]
            public void CitIpDropsTheEurostatCountryPrefix()
            {
                string page = Example.PageText("Deklaracja_CIT-8_1", 6);
                // The page text shows the field name followed by its value. The value is "71",
                // without the "PL" country prefix.
                Assert.Matches(@"P_G44_1\s+71", page);
                Assert.DoesNotContain("PL71", page);
            }
        }

        /// <summary>
        /// A CIT-8 return whose CIT/PD (2) and CIT-D (8) run over two pages each.
        /// </summary>
        public class Cit8ReturnWithCitPdAndCitD
        {
            public static readonly ExampleProgram Example = new ExampleProgram().PrintCit8Return("CIT-8-CIT-PD-CIT-D.xml", "33");

            [Fact]
            public void CitPdVersion2PutsTwoRowsOnAPageAndP8ToP18OnTheFirstOnly()
            {
                // These are the main form, CIT/PD on pages 2-3 and CIT-D on pages 4-5.
                Assert.Equal(5, Example.PageCount("Deklaracja_CIT-8_1"));
                string first = Example.PageText("Deklaracja_CIT-8_1", 2);
                string second = Example.PageText("Deklaracja_CIT-8_1", 3);
                // The first CIT/PD page takes two rows and the P_8 to P_18 values. The second page
                // takes the next row without repeating those values.
                Assert.Contains("1 111,11 zł", first);
                Assert.Contains("1 818,18 zł", first);
                Assert.Contains("Holding s.r.o.", first);
                Assert.Contains("identyfikator ubezpieczeniowy", first);
                Assert.Contains("Invest AG", second);
                Assert.DoesNotContain("1 111,11 zł", second);
            }

            [Fact]
            public void CitDVersion8PutsP21P49AndP50OnTheFirstPageAndP33OnEach()
            {
                // The address, the first foundation and four amounts are on page 4. Of the
                // amounts, only 3 333,33 zł appears again on page 5, with the next foundation.
                string first = Example.PageText("Deklaracja_CIT-8_1", 4);
                string second = Example.PageText("Deklaracja_CIT-8_1", 5);
                Assert.Contains("MAŁOPOLSKIE", first);
                Assert.Contains("31-123", first);
                Assert.Contains("Fundacja Czwarta", first);
                Assert.DoesNotContain("Fundacja Piąta", first);
                foreach (string amount in new[] { "2 121,21 zł", "3 333,33 zł", "4 949,49 zł", "5 050,50 zł" })
                    Assert.Contains(amount, first);
                Assert.Contains("Fundacja Piąta", second);
                Assert.Contains("3 333,33 zł", second);
                Assert.DoesNotContain("2 121,21 zł", second);
                Assert.DoesNotContain("5 050,50 zł", second);
            }
        }

        [Fact]
        public void Cit8StPrintsCopiesOfEightEstablishmentsWithCitAAndOrdZu()
        {
            // The XML is passed as shell command substitution of the file's text, followed by the
            // attachments flag.
            var example = new ExampleProgram().Run("edeclaration CIT-8ST 1 \"$(cat data/CIT-8ST.xml)\" attachments");

            // Two CIT-8ST copies, split after establishment 8, come before two CIT_A and one
            // ORD-ZU, which makes 5 pages.
            Assert.Equal(5, example.PageCount("Deklaracja_CIT-8ST_1"));
            string first = example.PageText("Deklaracja_CIT-8ST_1", 1);
            Assert.Contains("Zakład nr 8", first);
            Assert.DoesNotContain("Zakład nr 9", first);
            Assert.Contains("Zakład nr 9", example.PageText("Deklaracja_CIT-8ST_1", 2));
            Assert.Contains("Spółka zależna 5 sp. z o.o.", example.PageText("Deklaracja_CIT-8ST_1", 3));
            Assert.Contains("Spółka zależna 6 sp. z o.o.", example.PageText("Deklaracja_CIT-8ST_1", 4));
            Assert.Contains("Korekta liczby zatrudnionych w zakładzie nr 9.", example.PageText("Deklaracja_CIT-8ST_1", 5));
        }

        [Fact]
        public void OrdZuVersion2IsPrintedOnItsOwnWithTheVersion3Form()
        {
            // Version 2 is asked as version 3, so the page shows the ORD-ZU_3 form.
            var example = new ExampleProgram().Run("edeclaration ORD-ZU 2 \"$(cat data/ORD-ZU.xml)\"");

            string page = example.PageText("Deklaracja_ORD-ZU_1", 1);
            Assert.Contains("ORD-ZU_3", page);
            Assert.Contains("ZU-2025-002", page);
            Assert.Contains("Wyjaśnienie przyczyn złożenia korekty.", page);
        }

        [Fact]
        public void Cit8EBatchPrintsTheDeclarationWithItsAttachments()
        {
            // Declaration 1 of the data file is printed with its attachments, giving 3 pages.
            var example = new ExampleProgram().Run("batch data/host-data.xml 1 attachments");

            Assert.Equal(3, example.PageCount("Deklaracja_CIT-8E_1"));
            string main = example.PageText("Deklaracja_CIT-8E_1", 1);
            Assert.Contains("1 250 000,50 zł", main);
            Assert.Contains("270 000 zł", main);
            // This host value must not reach the main page.
            Assert.DoesNotContain("nie drukowane", main);
            Assert.Contains("DW/2019/0042", example.PageText("Deklaracja_CIT-8E_1", 2));
            Assert.Contains("Dochód ze strefy ustalono według decyzji.", example.PageText("Deklaracja_CIT-8E_1", 3));
        }
    }
}
