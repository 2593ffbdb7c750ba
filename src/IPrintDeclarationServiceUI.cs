/*
 * Contract for printing a declaration through a user interface, from either type, version and XML
 * text or prepared print parameters.
 */
namespace Lorvomex.Common.PDFCreator
{
    public interface IPrintDeclarationServiceUI
    {
        void PrintDeclarationWithUI(string declarationType, string declarationVersion, string eDeclarationXml, bool includeAttachments);

        void PrintDeclarationWithUI(DeclarationPrintParams printParams);
    }
}
