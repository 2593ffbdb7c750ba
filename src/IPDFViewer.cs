/*
 * Contract for showing a PDF stream with a chosen viewer kind, a name and a counter.
 */
namespace Lorvomex.Common.PDFCreator
{
    using System.IO;

    public interface IPDFViewer
    {
        void ShowPDFInViewer(Stream PDF, PDFViewerType pDFViewerType, string pDFName, int pdfCounter);
    }
}
