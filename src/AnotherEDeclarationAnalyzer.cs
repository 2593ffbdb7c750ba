/*
 * Implements the declaration analyzer interface as a stub that declines every declaration type and
 * version and returns new empty lists instead of splitting or reading any XML.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Lorvomex.Common.PDFCreator
{
    public class AnotherEDeclarationAnalyzer : IDeclarationAnalyzer
    {
        public bool CanPrintDeclaration(string declarationType, string declarationVersion)
        {
            // Both parameters are ignored, so null or empty values give the same false result.
            return false;
        }

        public List<EDeclarationData> SplitEDeclarationIntoMainAndAttachments(string eDeclarationXml, DeclarationInfo chosenDeclaration)
        {
            return new List<EDeclarationData>();
        }

        public List<PDFFieldValue> GetPDFFieldValues(XElement eDeclarationXml, DeclarationInfo chosenDeclaration)
        {
            return new List<PDFFieldValue>();
        }
    }
}
