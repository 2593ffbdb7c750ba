/*
 * Opens the blank fillable PDF template for a declaration form from the resources folder beside
 * the entry assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace Lorvomex.Common.PDFCreator
{
    public class InteractivePDFFilesRepository : IInteractivePDFFilesRepository
    {
        public FileStream GetInteractivePDFFileStream(string declarationType, string declarationVersion)
        {
            // Spaces are dropped and slashes become hyphens, so "CIT/BR" version "9" opens
            // CIT-BR_9.pdf read-only.
            string fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Resources", "Declarations", declarationType.Replace(" ", string.Empty).Replace("/", "-") + "_" + declarationVersion + ".pdf");
            return new FileStream(fileName, FileMode.Open, FileAccess.Read);
        }
    }
}
