/*
 * Registers the PDF creator's implementations in the DI container, binding each interface to its
 * concrete class. The analyzers and the print plugin are registered under string names, so several
 * IDeclarationAnalyzer implementations can coexist and be told apart by key; the other types use
 * the boolean overload.
 */
using Sage.PL.Common.Interfaces;

using Lorvomex.Common.PDFCreator;
using Lorvomex.Common.PDFCreator.Analyzers;
using Lorvomex.Common.PDFCreator.Plugins;

namespace Lorvomex.Common.PDFCreator
{
    public static class PDFCreatorInitializer
    {
        public static void Setup(IDIContainer container)
        {
            container.Register<IPDFFieldsDefinitionsRepository, PDFFieldsDefinitionsFromXMLRepository>(
                true);

            container.Register<IPDFFieldsValuesAsXmlRepository, PDFFieldsValuesFromXMLRepository>(
                true);

            container.Register<IInteractivePDFFilesRepository, InteractivePDFFilesRepository>(
                true);

            container.Register<IDeclarationAnalyzer, CIT_8_DeclarationAnalyzer>("CIT_8_DeclarationAnalyzer");
            container.Register<IDeclarationAnalyzer, CIT_8ST_DeclarationAnalyzer>("CIT_8ST_DeclarationAnalyzer");
            container.Register<IDeclarationAnalyzer, AnotherEDeclarationAnalyzer>("AnotherEDeclarationAnalyzer");

            container.Register<IPrintDeclarationServicePlugin, CIT_8E_DeclarationServicePlugin>("CIT_8E_DeclarationPlugin");

            container.Register<IPDFViewer, PDFViewer>(true);

            // DevExpressPDFCreatorService takes an ITraceLogger in its constructor, so the
            // container must be able to supply one when it is resolved.
            container.Register<IPDFCreatorService, DevExpressPDFCreatorService>(
                true);

            container.Register<IPrintDeclarationService, PrintDeclarationService>(
                true);

            container.Register<IPrintDeclarationServiceUI, PrintDeclarationServiceUI>(
                true);
        }
    }
}
