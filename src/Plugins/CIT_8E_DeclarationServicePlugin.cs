/*
 * Supplies the CIT_8E-specific steps of declaration printing. It tells whether a type and version
 * are handled, adds a declaration's attachments to a print request, and produces field values
 * keyed by PDF field name. Field definitions come from the definitions repository. Values come
 * from the declaration data repository under their repository names and are renamed here through
 * each definition's RepoFieldName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorvomex.Common.PDFCreator.Plugins
{
    public class CIT_8E_DeclarationServicePlugin : IPrintDeclarationServicePlugin
    {
        readonly IPDFFieldsDefinitionsRepository fieldsDefinitionsRepository;
        readonly IPrintDeclarationDataRepository declarationDataRepository;
        public CIT_8E_DeclarationServicePlugin(IPDFFieldsDefinitionsRepository fieldsDefinitionsRepository, IPrintDeclarationDataRepository declarationDataRepository)
        {
            this.fieldsDefinitionsRepository = fieldsDefinitionsRepository;
            this.declarationDataRepository = declarationDataRepository;
        }
        public bool CanHandleDeclaration(string declarationType, string declarationVersion)
        {
            // The match depends on how DeclarationInfo compares, with the third argument fixed to
            // false.
            var decl = new DeclarationInfo(declarationType, declarationVersion, false);
            return HandledDeclarations.CIT_8E_DeclarationsAndAttachments.ToList().Contains(decl);
        }

        bool IsDeclaration(DeclarationToPrint decl)
        {
            // The first entry of the handled list is taken as the main declaration type; other
            // types are not treated as the declaration here.
            return decl.DeclarationType == HandledDeclarations.CIT_8E_DeclarationsAndAttachments[0].DeclarationType;
        }

        public DeclarationPrintParams PrepareAttachments(DeclarationToPrint decl, DeclarationPrintParams printParams)
        {
            if (!IsDeclaration(decl))
                return printParams;
            
            if (!printParams.IncludeAttachments || printParams.Declarations.Length > 1) //tylko dla deklaracji, nie załączników
                return printParams;

            // Attachments are appended after the requested declarations, and printParams is
            // changed in place and returned; a null result leaves it untouched.
            var attachments = declarationDataRepository.GetDeclarationAttachments(decl);
            var allDeclarations = new List<DeclarationToPrint>(printParams.Declarations);
            if (attachments != null)
            {
                allDeclarations.AddRange(attachments);
                printParams.Declarations = allDeclarations.ToArray();
            }
            return printParams;
        }

        public IEnumerable<PDFFieldDefinition> GetPDFFieldsDefinitions(DeclarationToPrint decl)
        {
            return fieldsDefinitionsRepository.GetPDFFieldsDefinitions(decl.DeclarationType, decl.DeclarationVersion);
            
        }

        public IEnumerable<PDFFieldValue> GetDeclarationFieldsValues(DeclarationToPrint decl, IEnumerable<PDFFieldDefinition> fieldsDefs)
        {
            var dic = new Dictionary<string, PDFFieldDefinition>();
            foreach (var field in fieldsDefs)
            {
                // Definitions are keyed by RepoFieldName when it is set, else by FieldName; two
                // definitions with the same key make Dictionary.Add throw ArgumentException.
                dic.Add(field.RepoFieldName ?? field.FieldName, field);
            }

            var fromRepo = declarationDataRepository.GetDeclarationFieldsValues(decl); //wartości po AppGenId i GenId

            var ret = new List<PDFFieldValue>();
            foreach(var frepo in fromRepo)
            {
                // Repository values with no matching definition are dropped.
                if(dic.TryGetValue(frepo.FieldName, out PDFFieldDefinition fdef))
                {
                    ret.Add(new PDFFieldValue(fdef.FieldName, frepo.FieldValue)); //teraz mam wartości po nazwie PDFowej pola w deklaracji
                }
            }
            return ret;
        }
    }
}
