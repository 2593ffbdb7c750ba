/*
 * Reads a form's field definitions from an XML file next to the entry assembly, turning every
 * element under the root into one definition.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace Lorvomex.Common.PDFCreator
{
    public class PDFFieldsDefinitionsFromXMLRepository : IPDFFieldsDefinitionsRepository
    {
        public IEnumerable<PDFFieldDefinition> GetPDFFieldsDefinitions(string declarationType, string declarationVersion)
        {
            var path = Assembly.GetEntryAssembly().Location;
 
            // Uses the same name scheme as the PDF template plus a suffix, so "CIT-8/O" version
            // "18" reads CIT-8-O_18_definitions.xml.
            string fileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "Resources", "Declarations", declarationType.Replace(" ", string.Empty).Replace("/", "-") + "_" + declarationVersion + "_definitions.xml");

            // Descendants walks all depths, so elements that only group other fields also become
            // definitions.
            IEnumerable<XElement> fieldsDefinitionsAsXML = XDocument.Load(fileName).Root.Descendants();
            List<PDFFieldDefinition> retVal = new List<PDFFieldDefinition>();
            foreach (XElement xElement in fieldsDefinitionsAsXML)
            {
                PDFFieldPrintStyle fieldType;
                // The parse result is not checked. Matching is case-insensitive, and text that
                // names no PDFFieldPrintStyle member leaves fieldType at the enum's default value.
                Enum.TryParse<PDFFieldPrintStyle>(xElement.Value, true, out fieldType);
                PDFFieldDefinition one = new PDFFieldDefinition(xElement.Name.LocalName, fieldType);
                //w tych plikach noremalnie nie istnieje atrybut Trim, mamy go w nowych, zmienionych na export deklaracji
                one.Trim = xElement.Attribute("Trim")?.Value;
                one.RepoFieldName = xElement.Attribute("RepoFieldName")?.Value;
                one.EDeclarationFieldName = xElement.Attribute("EDeclarationFieldName")?.Value;
                retVal.Add(one);
            }
            return retVal;
        }
    }
}
