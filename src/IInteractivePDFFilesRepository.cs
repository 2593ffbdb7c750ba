/*
 * Contract that returns a file stream of the form PDF picked by declaration type and version.
 */
namespace Lorvomex.Common.PDFCreator
{
    using System.IO;

    public interface IInteractivePDFFilesRepository
    {
        FileStream GetInteractivePDFFileStream(string declarationType, string declarationVersion);
    }
}
