/*
 * Tests PrintDeclarationService on its batch and e-declaration paths, using the fakes and the real
 * DevExpressPDFCreatorService. Batch prints go through the CIT-8E plugin over HostData. Every
 * template is the one-page ORD-ZU_3, so page counts show how many declarations went into each
 * document. The viewer records each document shown, and the progress list records every percentage
 * reported. The plugin's attachment and field-value steps are also tested directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Lorvomex.Common.PDFCreator.DTO;
using Lorvomex.Common.PDFCreator.Plugins;
using Xunit;

namespace Lorvomex.Common.PDFCreator.Tests
{
    public class PrintDeclarationServiceTests
    {
        readonly ShippedTemplates templates = new ShippedTemplates();
        readonly RecordingViewer viewer = new RecordingViewer();
        readonly HostData data = new HostData();
        readonly List<int> progress = new List<int>();

        /// <summary>
        /// Analyzers are supplied per test, and the batch path needs none.
        /// </summary>
        PrintDeclarationService Service(params IDeclarationAnalyzer[] analyzers) =>
            new PrintDeclarationService(new DevExpressPDFCreatorService(new RecordingTraceLogger()), new FixedDefinitions(), templates, viewer,
                                        analyzers, new IPrintDeclarationServicePlugin[] { new CIT_8E_DeclarationServicePlugin(new FixedDefinitions(), data) });

        void Print(DeclarationPrintParams printParams)
        {
            var reports = new DeclarationProgress();
            reports.ProgressChanged += (sender, e) => progress.Add(reports.Progress);
            Service().PrintDeclaration(printParams, reports, CancellationToken.None);
        }

        /// <summary>
        /// CIT-8E gets version 4 and every other type gets version 3.
        /// </summary>
        static DeclarationToPrint Form(string type, int id, bool fragment = false) =>
            new DeclarationToPrint(type, type == "CIT-8E" ? "4" : "3", id) { IsFragment = fragment };

        [Fact]
        public void MissingOrUnsupportedDeclarationsThrowBeforeAnyTemplateIsOpened()
        {
            // A null argument throws ArgumentNullException, and missing or empty Declarations
            // throw ArgumentException. A type with no plugin or analyzer, here PIT-37, throws
            // InvalidOperationException. Opened staying at 0 shows that every check runs before a
            // template is opened.
            Assert.Throws<ArgumentNullException>(() => Print(null));
            Assert.Throws<ArgumentException>(() => Print(new DeclarationPrintParams()));
            Assert.Throws<ArgumentException>(() => Print(new DeclarationPrintParams { Declarations = new DeclarationToPrint[0] }));
            Assert.Throws<InvalidOperationException>(() => Print(new DeclarationPrintParams { Declarations = new[] { new DeclarationToPrint("PIT-37", "1", 1) } }));
            Assert.Equal(0, templates.Opened);
        }

        [Fact]
        public void PrintingSeparatelyStartsADocumentAtEachDeclarationThatIsNoFragment()
        {
            // Printed separately, forms 1 and 2 make the first document, because 2 is a fragment,
            // and form 3 makes a second, giving 2 and 1 pages. Printed together, all three make 3
            // pages.
            var forms = new[] { Form("CIT-8E", 1), Form("CIT/EZ", 2, fragment: true), Form("CIT-8E", 3) };

            Print(new DeclarationPrintParams { Declarations = forms, PrintSeparately = true });
            Print(new DeclarationPrintParams { Declarations = forms });

            Assert.Equal(new[] { 2, 1, 3 }, viewer.PageCounts);
            // Counters restart at 1 for each call.
            Assert.Equal(new[] { "Deklaracja_CIT-8E_1", "Deklaracja_CIT-8E_2", "Deklaracja_CIT-8E_1" }, viewer.Names);
            // Progress is reported once per declaration. Two of three gives 66, not 67.
            Assert.Equal(new[] { 33, 66, 100, 33, 66, 100 }, progress);
        }

        [Fact]
        public void TheHostAttachmentsAreAddedOnlyWhenAskedForASingleMainDeclaration()
        {
            data.Attachments.Add(Form("CIT/EZ", 2, fragment: true));
            var plugin = new CIT_8E_DeclarationServicePlugin(new FixedDefinitions(), data);
            DeclarationPrintParams Prepare(bool include, params DeclarationToPrint[] forms) =>
                plugin.PrepareAttachments(forms[0], new DeclarationPrintParams { Declarations = forms, IncludeAttachments = include });

            // One main CIT-8E with IncludeAttachments gains the host attachment and makes 2. With
            // the flag off, it stays alone. Two main forms stay at their own 2 without
            // attachments, and ORD-ZU gets none.
            Assert.Equal(2, Prepare(true, Form("CIT-8E", 1)).Declarations.Length);
            Assert.Single(Prepare(false, Form("CIT-8E", 1)).Declarations);
            Assert.Equal(2, Prepare(true, Form("CIT-8E", 1), Form("CIT-8E", 3)).Declarations.Length);
            Assert.Single(Prepare(true, Form("ORD-ZU", 4)).Declarations);
        }

        [Fact]
        public void HostValuesAreMappedThroughRepoFieldNameAndUnknownOnesDropped()
        {
            var plugin = new CIT_8E_DeclarationServicePlugin(new FixedDefinitions(), data);
            var definitions = new FixedDefinitions().GetPDFFieldsDefinitions("CIT-8E", "4");

            // Of Nazwa and Uwagi, only Nazwa has a definition, through RepoFieldName, and P_13 has
            // no host value. So the only result is PelnaNazwa with "Firma 7".
            var values = plugin.GetDeclarationFieldsValues(Form("CIT-8E", 7), definitions).ToList();

            Assert.Equal("PelnaNazwa", values.Single().FieldName);
            Assert.Equal("Firma 7", values.Single().FieldValue);
        }

        [Fact]
        public void EDeclarationTypesCitBrAndOrdZu2AreMappedBeforeTheAnalyzerIsChosenAndAnUnsupportedOneThrows()
        {
            var analyzer = new RecordingAnalyzer();
            var service = Service(analyzer);

            // The analyzer refuses everything, so both calls throw. Asked shows that "CIT-BR" was
            // asked as "CIT/BR" and that ORD-ZU version 2 was asked as version 3.
            Assert.Throws<InvalidOperationException>(() => service.PrintDeclaration("CIT-BR", "9", "", false, new DeclarationProgress(), CancellationToken.None));
            Assert.Throws<InvalidOperationException>(() => service.PrintDeclaration("ORD-ZU", "2", "", false, new DeclarationProgress(), CancellationToken.None));

            Assert.Equal(new[] { "CIT/BR 9", "ORD-ZU 3" }, analyzer.Asked);
        }

        class RecordingAnalyzer : IDeclarationAnalyzer
        {
            public List<string> Asked { get; } = new List<string>();

            /// <summary>
            /// Each question is recorded, then refused.
            /// </summary>
            public bool CanPrintDeclaration(string declarationType, string declarationVersion)
            {
                Asked.Add(declarationType + " " + declarationVersion);
                return false;
            }

            public List<EDeclarationData> SplitEDeclarationIntoMainAndAttachments(string eDeclarationXml, DeclarationInfo chosenDeclaration) => null;

            public List<PDFFieldValue> GetPDFFieldValues(XElement eDeclarationXml, DeclarationInfo chosenDeclaration) => null;
        }
    }
}
