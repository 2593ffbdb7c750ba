/*
 * Contract that loads an XML document of PDF field values by file name.
 */
namespace Lorvomex.Common.PDFCreator
{
    using System.Xml.Linq;

    public interface IPDFFieldsValuesAsXmlRepository
    {
        XDocument GetPDFFieldsValueXML(string fileName);
    }
}
