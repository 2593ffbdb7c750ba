/*
 * Extension point for a set of declaration kinds. It reports which type and version it handles and
 * supplies the field definitions. It computes values for the definitions it is given, and returns
 * print parameters with attachments prepared for a declaration.
 */
namespace Lorvomex.Common.PDFCreator
{
    using System.Collections.Generic;

    public interface IPrintDeclarationServicePlugin
    {
        bool CanHandleDeclaration(string declarationType, string declarationVersion);

        IEnumerable<PDFFieldDefinition> GetPDFFieldsDefinitions(DeclarationToPrint decl);

        IEnumerable<PDFFieldValue> GetDeclarationFieldsValues(DeclarationToPrint decl, IEnumerable<PDFFieldDefinition> fieldsDefs);

        DeclarationPrintParams PrepareAttachments(DeclarationToPrint decl, DeclarationPrintParams printParams);
    }
}
