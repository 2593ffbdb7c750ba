/*
 * Contract for three jobs: splitting a declaration's XML text into a main part and attachments for
 * a chosen declaration, mapping a parsed XML element to PDF field values, and telling whether a
 * type and version can be printed.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Lorvomex.Common.PDFCreator
{
    public interface IDeclarationAnalyzer
    {
        List<EDeclarationData> SplitEDeclarationIntoMainAndAttachments(string eDeclarationXml, DeclarationInfo chosenDeclaration);

        List<PDFFieldValue> GetPDFFieldValues(XElement eDeclarationXml, DeclarationInfo chosenDeclaration);

        bool CanPrintDeclaration(string declarationType, string declarationVersion);
    }
}
