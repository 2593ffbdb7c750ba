/*
 * Hand-written fakes for the host interfaces that the PDF creator uses, shared by the tests. They
 * record log warnings and what the viewer is shown, and they serve templates, fixed field
 * definitions, host values and e-declaration files. Files are found under ExampleProgram.Folder:
 * templates in Resources/Declarations and e-declarations in data.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.Common.Interfaces;
using Sage.PL.Navigation.Interfaces;

namespace Lorvomex.Common.PDFCreator.Tests
{
    class RecordingTraceLogger : ITraceLogger
    {
        public List<string> Warnings { get; } = new List<string>();

        /// <summary>
        /// Tests count these warnings to see that an unknown field was reported.
        /// </summary>
        public void LogWarning(string message) => Warnings.Add(message);
    }

    class HostWindows : IShellNavigator2, IShowMessage
    {
        public void ShowWindow(object view, OpenViewParams openViewParams) { }
        public void ShowError(string message) { }
        /// <summary>
        /// Every question is answered No, and windows and errors show nothing.
        /// </summary>
        public MessageResult ShowQuestion(string question) => MessageResult.No;
    }

    /// <summary>
    /// Opens the shipped templates that the build copies beside the tests, and counts the opens.
    /// </summary>
    class ShippedTemplates : IInteractivePDFFilesRepository
    {
        public int Opened { get; private set; }

        /// <summary>
        /// The stream is opened read-only, and the caller must dispose it.
        /// </summary>
        public static FileStream Open(string name) =>
            new FileStream(Path.Combine(ExampleProgram.Folder, "Resources", "Declarations", name + ".pdf"), FileMode.Open, FileAccess.Read);

        /// <summary>
        /// The type and version are ignored, and the ORD-ZU_3 template is always returned. Opened
        /// lets a test prove that no template was opened.
        /// </summary>
        public FileStream GetInteractivePDFFileStream(string declarationType, string declarationVersion)
        {
            Opened++;
            return Open("ORD-ZU_3");
        }
    }

    class RecordingViewer : IPDFViewer
    {
        public List<int> PageCounts { get; } = new List<int>();
        public List<string> Names { get; } = new List<string>();

        public void ShowPDFInViewer(Stream PDF, PDFViewerType pDFViewerType, string pDFName, int pdfCounter)
        {
            // The stream is rewound before reading, because it may be left at its end. The name is
            // stored with its counter, so "Deklaracja_CIT-8E" with counter 2 gives
            // "Deklaracja_CIT-8E_2".
            PDF.Position = 0;
            PageCounts.Add(new iTextSharp.text.pdf.PdfReader(PDF).NumberOfPages);
            Names.Add(pDFName + "_" + pdfCounter);
        }
    }

    class FixedDefinitions : IPDFFieldsDefinitionsRepository
    {
        /// <summary>
        /// Every type and version gets these two definitions. PelnaNazwa takes the host field
        /// Nazwa, and no host value matches P_13.
        /// </summary>
        public IEnumerable<PDFFieldDefinition> GetPDFFieldsDefinitions(string declarationType, string declarationVersion) =>
            new List<PDFFieldDefinition>
            {
                new PDFFieldDefinition("PelnaNazwa", PDFFieldPrintStyle.Text) { RepoFieldName = "Nazwa" },
                new PDFFieldDefinition("P_13", PDFFieldPrintStyle.Text)
            };
    }

    class HostData : IPrintDeclarationDataRepository
    {
        public List<DeclarationToPrint> Attachments { get; } = new List<DeclarationToPrint>();

        /// <summary>
        /// Nazwa carries the declaration ID, so ID 7 gives "Firma 7". Uwagi has no definition to
        /// match it.
        /// </summary>
        public IEnumerable<DeclarationFieldValue> GetDeclarationFieldsValues(DeclarationToPrint declarationToPrint) =>
            new[] { new DeclarationFieldValue("Nazwa", "Firma " + declarationToPrint.DeclarationId), new DeclarationFieldValue("Uwagi", "x") };

        /// <summary>
        /// Every declaration gets the same list, which tests fill before printing.
        /// </summary>
        public IList<DeclarationToPrint> GetDeclarationAttachments(DeclarationToPrint decl) => Attachments;
    }

    class EDeclarationFile : IPDFFieldsValuesAsXmlRepository
    {
        /// <summary>
        /// The name is a file under the data folder, not XML text.
        /// </summary>
        public XDocument GetPDFFieldsValueXML(string fileName) =>
            XDocument.Load(Path.Combine(ExampleProgram.Folder, "data", fileName));
    }
}
