/*
 * Contract that supplies the PDF field definitions for a given declaration type and version.
 */
namespace Lorvomex.Common.PDFCreator
{
    using System.Collections.Generic;

    public interface IPDFFieldsDefinitionsRepository
    {
        IEnumerable<PDFFieldDefinition> GetPDFFieldsDefinitions(string declarationType, string declarationVersion);
    }
}
