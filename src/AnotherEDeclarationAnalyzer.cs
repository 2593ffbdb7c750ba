using Sage.PL.Common.Interfaces.PrintingService;
using Sage.PL.Common.Interfaces.PrintingService.Model;
using Sage.PL.Common.Interfaces.PrintingService.SFC;

namespace Lorvomex.Common.PDFCreator
{
    /// <summary>
    /// Fallback analyzer that claims no declaration, so printing is always left to other
    /// IDeclarationAnalyzer implementations.
    /// </summary>
    public class AnotherEDeclarationAnalyzer : IDeclarationAnalyzer
    {
        public bool CanPrintDeclaration(string declarationType, string declarationVersion)
        {
            // Ignores type and version, including null or empty values.
            return false;
        }
    }
}
