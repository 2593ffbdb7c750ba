/*
 * Contract that reads the field values of a declaration to print and lists its attachments as
 * further declarations to print.
 */
namespace Lorvomex.Common.PDFCreator
{
    using System.Collections.Generic;

    public interface IPrintDeclarationDataRepository
    {
        IEnumerable<DeclarationFieldValue> GetDeclarationFieldsValues(DeclarationToPrint declarationToPrint);

        IList<DeclarationToPrint> GetDeclarationAttachments(DeclarationToPrint decl);
    }
}
