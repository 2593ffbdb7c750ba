/*
 * Selects the viewer used to show a PDF; only the system viewer is defined.
 */
namespace Lorvomex.Common.PDFCreator
{
    public enum PDFViewerType
    {
        SystemPDFViewer = 0
    }
}
