/*
 * Turns declarations into filled, flattened PDFs and hands them to a viewer by two routes. The
 * batch route lets each entry's plugin add attachment entries, then fills every entry's template
 * with the definitions and values that plugin returns, concatenating them into one document per
 * split point. The XML route normalizes the form code and has an analyzer split one e-declaration
 * into parts. It then fills and concatenates those parts in blocks of fifteen. Plugins and
 * analyzers are picked by first match in injected order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Lorvomex.Common.PDFCreator
{
    public class PrintDeclarationService : IPrintDeclarationService
    {
        readonly IPDFCreatorService pDFCreatorService;
        readonly IPDFFieldsDefinitionsRepository pDFFieldsDefinitionsRepository;
        readonly IInteractivePDFFilesRepository interactivePDFFilesRepository;
        readonly IPDFViewer pDFViewer;

        readonly IEnumerable<IDeclarationAnalyzer> declarationAnalyzers;
        readonly IPrintDeclarationServicePlugin[] declarationPlugins;
        
        public PrintDeclarationService(IPDFCreatorService pDFCreatorService, IPDFFieldsDefinitionsRepository pDFFieldsDefinitionsRepository, 
            IInteractivePDFFilesRepository interactivePDFFilesRepository, IPDFViewer pDFViewer, 
            IDeclarationAnalyzer[] declarationAnalyzers,
            IPrintDeclarationServicePlugin[] declarationPlugins)
        {
            this.pDFCreatorService = pDFCreatorService;
            this.pDFFieldsDefinitionsRepository = pDFFieldsDefinitionsRepository;
            this.interactivePDFFilesRepository = interactivePDFFilesRepository;
            this.pDFViewer = pDFViewer;
            this.declarationAnalyzers = declarationAnalyzers;
            this.declarationPlugins = declarationPlugins;
        }

        public void PrintDeclaration(DeclarationPrintParams printParams, IProgress<int> progress, CancellationToken cancelationToken)
        {
            // A null argument, a null Declarations array or an empty one is rejected before any
            // plugin is asked.
            if (printParams == null)
                throw new ArgumentNullException(nameof(printParams));
            if (printParams.Declarations == null || printParams.Declarations.Length < 1)
                throw new ArgumentException("Nie określono deklaracji do wydruku", nameof(printParams));

            // Loops over a copy of the starting entries, so only those are offered to
            // PrepareAttachments. Each call receives the params returned by the call before it.
            foreach(DeclarationToPrint declarationToPrint in (DeclarationToPrint[])printParams.Declarations.Clone())
            {
                var fragmentServicePlugin = GetDeclarationServicePluginEx(declarationToPrint.DeclarationType, declarationToPrint.DeclarationVersion);
                printParams = fragmentServicePlugin.PrepareAttachments(declarationToPrint, printParams);
            } 

            Stream declarationPages = null;
            try
            {
                int occurenceNumber = 0;
                for (int i = 0, n = printParams.Declarations.Length; i < n; i++)
                {
                    DeclarationToPrint declaraToPrint = printParams.Declarations[i];
                    IPrintDeclarationServicePlugin plugin = GetDeclarationServicePluginEx(declaraToPrint.DeclarationType, declaraToPrint.DeclarationVersion);
                    IEnumerable<PDFFieldDefinition> pdfFieldsDef = plugin.GetPDFFieldsDefinitions(declaraToPrint);
                    IEnumerable<PDFFieldValue> pdfFieldsVal = plugin.GetDeclarationFieldsValues(declaraToPrint, pdfFieldsDef);
                    using (FileStream pdfFileStream = interactivePDFFilesRepository.GetInteractivePDFFileStream(declaraToPrint.DeclarationType, declaraToPrint.DeclarationVersion))
                    {
                        Stream printedDeclarationFragment = null;
                        try
                        {
                            printedDeclarationFragment = pDFCreatorService.FillPDFFields(pdfFileStream, pdfFieldsDef, pdfFieldsVal, FillPDFParameter.Flatten);
                            // The first filled fragment becomes the accumulator, and the local is
                            // nulled so the finally block does not dispose it. Later fragments are
                            // concatenated onto it and then disposed by the finally block.
                            if (declarationPages == null)
                            {
                                declarationPages = printedDeclarationFragment;
                                printedDeclarationFragment = null;
                            }
                            else
                                declarationPages = pDFCreatorService.ConcatenatePDFs(declarationPages, printedDeclarationFragment);
                        }
                        finally
                        {
                            printedDeclarationFragment?.Dispose();
                        }
                    }

                    // Integer percent of entries done: with n = 3 it reports 33, 66, then 100.
                    int procentOfCompletedWork = ((i + 1) * 100) / n;
                    progress.Report(procentOfCompletedWork);
                    // Cancellation is checked only between entries and surfaces as
                    // OperationCanceledException; the outer finally then disposes any pages not
                    // yet shown.
                    cancelationToken.ThrowIfCancellationRequested();

                    // A document closes at the last entry or, with PrintSeparately, before any
                    // non-fragment entry. So [A, A fragment, B] gives one document normally, but
                    // two (A with its fragment, then B) when split.
                    DeclarationToPrint nextDeclaration = (i + 1) < n ? printParams.Declarations[i + 1] : null;
                    if (nextDeclaration == null || (printParams.PrintSeparately && !nextDeclaration.IsFragment))
                    {
                        occurenceNumber++;
                        // The name always comes from the first entry's type with slashes turned to
                        // underscores, so split documents differ only by occurenceNumber.
                        pDFViewer.ShowPDFInViewer(declarationPages, PDFViewerType.SystemPDFViewer, "Deklaracja_" + printParams.Declarations[0].DeclarationType.Replace("/", "_"), occurenceNumber);
                        // Nulling after disposal lets the next entry start a new accumulator and
                        // keeps the outer finally from disposing it twice.
                        declarationPages?.Dispose();
                        declarationPages = null;
                    }
                }
            }
            finally
            {
                declarationPages?.Dispose();
            }
        }

        public void PrintDeclaration(string declarationType, string declarationVersion, string eDeclarationXml, bool withAttachments, IProgress<int> progress, CancellationToken cancelationToken)
        {
            // Both codes are rewritten before the analyzer lookup: "CIT-BR" becomes the "CIT/BR"
            // spelling used in the form lists, and ORD-ZU version 2 is handled as version 3.
            if (declarationType == "CIT-BR")
                declarationType = "CIT/BR";//wyłapałem ten błąd wcześniej, jak to już działało jeszcze przez ClickOnce i przez HTTPManager + WS
            if (declarationType == "ORD-ZU" && declarationVersion == "2")
                declarationVersion = "3";       //COM-20284

            // The first analyzer that accepts the normalized code is used; if none accepts it, the
            // form cannot be printed this way.
            IDeclarationAnalyzer analyzer = GetDeclarationAnalyzer(declarationType, declarationVersion);
            if (analyzer == null)
                throw new InvalidOperationException("Wydruk deklaracji '" + declarationType + " (" + declarationVersion + ")' do PDF nie jest obsługiwany.");

            DeclarationInfo declarationInfo = new DeclarationInfo(declarationType, declarationVersion, withAttachments);
            // The analyzer turns the XML into an ordered list of main form and attachment parts,
            // each carrying its own form info for template and definition lookup.
            List<EDeclarationData> listaDeklaracjiDoWydruku = analyzer.SplitEDeclarationIntoMainAndAttachments(eDeclarationXml, declarationInfo);

            bool firstPagesBatch = true;
            Stream strumienDoZlozenia = new MemoryStream();
            var cnt = 0;
            var blockNo = 0;
            // Runs once per block of up to fifteen parts and stops when cnt reaches the part
            // count. 32 parts give blocks of 15, 15 and 2, shown as documents 1, 2 and 3; an empty
            // list shows nothing.
            while (listaDeklaracjiDoWydruku.Count() > cnt)
            {
                // blockNo still holds the number of finished blocks, so Skip starts right after
                // the last printed part.
                var deklaracjeDoWydruku = listaDeklaracjiDoWydruku.Skip(blockNo * 15).Take(15);  //15 deklaracji naraz
                strumienDoZlozenia = new MemoryStream();
                firstPagesBatch = true;
                blockNo++;
                foreach (var eDeklaracja in deklaracjeDoWydruku)
                {
                    ++cnt;
                    List<PDFFieldDefinition> declarationFieldsDefinitions;
                    List<PDFFieldValue> declarationFieldsValues;
                    PreparePDFFieldsDefinitionsAndValues(analyzer, declarationType, eDeklaracja, out declarationFieldsDefinitions, out declarationFieldsValues);
                    using (var interacivePDFFileStream = interactivePDFFilesRepository.GetInteractivePDFFileStream(eDeklaracja.DeclarationInfo.DeclarationType, eDeklaracja.DeclarationInfo.DeclarationVersion))
                    {
                        if (firstPagesBatch)
                        {
                            strumienDoZlozenia = pDFCreatorService.FillPDFFields(interacivePDFFileStream, declarationFieldsDefinitions, declarationFieldsValues, FillPDFParameter.Flatten);
                            firstPagesBatch = false;
                        }
                        else
                        {
                            strumienDoZlozenia = pDFCreatorService.ConcatenatePDFs(strumienDoZlozenia, pDFCreatorService.FillPDFFields(interacivePDFFileStream, declarationFieldsDefinitions, declarationFieldsValues, FillPDFParameter.Flatten));
                        }
                    }

                    // The percentage covers all parts, not just the block: part 16 of 32 reports
                    // 50.
                    var procentoweStanZakonczeniaPrzetwarzaniaDeklaracji = cnt * 100 / listaDeklaracjiDoWydruku.Count();
                    progress.Report(procentoweStanZakonczeniaPrzetwarzaniaDeklaracji);
                    cancelationToken.ThrowIfCancellationRequested();
                }
                pDFViewer.ShowPDFInViewer(strumienDoZlozenia, PDFViewerType.SystemPDFViewer, "Deklaracja_" + declarationType.Replace("/", "_"), blockNo);
                strumienDoZlozenia.Dispose();
            }

            strumienDoZlozenia.Close();
        }

        /// <summary>
        /// The codes CIT-8ST, CIT_A and ORD-ZU read definitions and values from the part's own XML;
        /// any other code uses the repository and the analyzer. The test checks the requested code,
        /// not the part's type, so every part of such a print takes the same route.
        /// </summary>
        void PreparePDFFieldsDefinitionsAndValues(IDeclarationAnalyzer declarationAnalyzer, string declarationType, EDeclarationData declaration, out List<PDFFieldDefinition> definitionList, out List<PDFFieldValue> valuesList)
        {
            if (declarationType == "CIT-8ST" || declarationType == "CIT_A" || declarationType == "ORD-ZU") //COM-21504
            {
                Prepare_CIT_8ST_FieldsDefinitionsAndValues(declaration, out definitionList, out valuesList);
            }
            else
            {
                // The cast needs the repository to return an actual List<PDFFieldDefinition>; any
                // other enumerable throws InvalidCastException.
                definitionList = (List<PDFFieldDefinition>)pDFFieldsDefinitionsRepository.GetPDFFieldsDefinitions(declaration.DeclarationInfo.DeclarationType, declaration.DeclarationInfo.DeclarationVersion);
                valuesList = declarationAnalyzer.GetPDFFieldValues((XElement)declaration.DeclarationXML, declaration.DeclarationInfo);
            }
        }

        /// <summary>
        /// Re-parses the part's XML text and adds one definition and one value per leaf element,
        /// named by its local name and valued by its text. Elements with child elements are
        /// skipped.
        /// </summary>
        static void Prepare_CIT_8ST_FieldsDefinitionsAndValues(EDeclarationData declaration, out List<PDFFieldDefinition> definitionList, out List<PDFFieldValue> valuesList)
        {
            definitionList = new List<PDFFieldDefinition>();
            valuesList = new List<PDFFieldValue>();
            
            XDocument eDeclarationXML = XDocument.Parse(declaration.DeclarationXML.ToString());
            IEnumerable<XElement> declarationElements = eDeclarationXML.Descendants();
            foreach (XElement element in declarationElements)
            {
                if (!element.HasElements)
                {
                    // The print style comes from the first attribute, parsed case-sensitively into
                    // PDFFieldPrintStyle; a value Enum.Parse cannot read throws and aborts the
                    // print.
                    definitionList.Add(new PDFFieldDefinition(element.Name.LocalName, (PDFFieldPrintStyle)Enum.Parse(typeof(PDFFieldPrintStyle), element.FirstAttribute.Value)));
                    valuesList.Add(new PDFFieldValue(element.Name.LocalName, element.Value));
                }
            }
        }

        protected IDeclarationAnalyzer GetDeclarationAnalyzer(string declarationType, string declarationVersion)
        {
            // Returns the first analyzer in injected order that accepts the form, or null, so that
            // order decides between overlapping analyzers.
            var retValue = declarationAnalyzers.Where(a => a.CanPrintDeclaration(declarationType, declarationVersion)).FirstOrDefault();
            return retValue;
        }

        protected IPrintDeclarationServicePlugin GetDeclarationServicePlugin(string declarationType, string declarationVersion)
        {
            var retValue = declarationPlugins.Where(a => a.CanHandleDeclaration(declarationType, declarationVersion)).FirstOrDefault();
            return retValue;
        }

        /// <summary>
        /// Throwing variant used by the batch route, so an unhandled entry stops the print with
        /// InvalidOperationException.
        /// </summary>
        public IPrintDeclarationServicePlugin GetDeclarationServicePluginEx(string declarationType, string declarationVersion)
        {
            IPrintDeclarationServicePlugin retValue = GetDeclarationServicePlugin(declarationType, declarationVersion);
            if (retValue == null)
                throw new InvalidOperationException("Wydruk deklaracji '" + declarationType + " (" + declarationVersion + ")' do PDF nie jest obsługiwany.");
            return retValue;
        }

        /// <summary>
        /// True if either an analyzer or a plugin accepts the form. The XML route needs an analyzer
        /// and the batch route needs a plugin, so true does not promise that both work.
        /// </summary>
        public bool CanPrintDeclaration(string declarationType, string declarationVersion)
        {
            return GetDeclarationAnalyzer(declarationType, declarationVersion) != null || GetDeclarationServicePlugin(declarationType, declarationVersion) != null;
        }
    }
}
