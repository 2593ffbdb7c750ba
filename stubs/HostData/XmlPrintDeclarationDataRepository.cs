// Stand-in for the host program's declaration data: reads the declarations, their field values
// and their attachments from one XML data file, laid out as
// <Declarations><Declaration Id="" Type="" Version="" [IsFragment="true"]>
//   <Field Name="">value</Field>... <Attachment Id=""/>...</Declaration>...</Declarations>
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Lorvomex.Common.PDFCreator;

namespace Stubs
{
    public class XmlPrintDeclarationDataRepository : IPrintDeclarationDataRepository
    {
        readonly XDocument data;

        public XmlPrintDeclarationDataRepository(string dataFileName)
        {
            data = XDocument.Load(dataFileName);
        }

        public DeclarationToPrint GetDeclaration(int declarationId)
        {
            XElement declaration = Find(declarationId);
            return new DeclarationToPrint((string)declaration.Attribute("Type"), (string)declaration.Attribute("Version"), declarationId)
            {
                IsFragment = (bool?)declaration.Attribute("IsFragment") ?? false
            };
        }

        public IEnumerable<DeclarationFieldValue> GetDeclarationFieldsValues(DeclarationToPrint declarationToPrint)
        {
            return Find(declarationToPrint.DeclarationId).Elements("Field")
                .Select(field => new DeclarationFieldValue((string)field.Attribute("Name"), field.Value))
                .ToList();
        }

        public IList<DeclarationToPrint> GetDeclarationAttachments(DeclarationToPrint decl)
        {
            return Find(decl.DeclarationId).Elements("Attachment")
                .Select(attachment => GetDeclaration((int)attachment.Attribute("Id")))
                .ToList();
        }

        XElement Find(int declarationId)
        {
            return data.Root.Elements("Declaration").Single(d => (int)d.Attribute("Id") == declarationId);
        }
    }
}
