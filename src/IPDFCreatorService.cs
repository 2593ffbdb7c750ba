/*
 * Contract for filling the form fields of a source PDF stream from field definitions and values,
 * with flags such as Flatten, and for joining two or more PDF streams into one.
 */
namespace Lorvomex.Common.PDFCreator
{
    using System.Collections.Generic;
    using System.IO;

    public interface IPDFCreatorService
    {
        Stream FillPDFFields(Stream SourcePDF, IEnumerable<PDFFieldDefinition> pdfFieldsDefinitions, IEnumerable<PDFFieldValue> pdfFieldsValues, FillPDFParameter parameters);

        Stream ConcatenatePDFs(Stream PDF1, Stream PDF2);

        Stream ConcatenateListOfPDFs(List<Stream> pdfList);
    }
}
