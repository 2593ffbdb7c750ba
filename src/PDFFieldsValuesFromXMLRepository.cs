/*
 * Loads a field-values XML document by file name from a fixed temporary folder under the current
 * user's roaming application data.
 */
using System;
using System.Xml.Linq;

namespace Lorvomex.Common.PDFCreator
{
    public class PDFFieldsValuesFromXMLRepository : IPDFFieldsValuesAsXmlRepository
    {
        public XDocument GetPDFFieldsValueXML(string fileName)
        {
            return XDocument.Load(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) +
                                  @"\AppData\Roaming\Sage\Temp\FKF\e-deklaracje.tmp" + "\\" + fileName);
        }
    }
}
