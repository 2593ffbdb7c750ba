/*
 * Turns an e-declaration XML into EDeclarationData entries, each pairing a form type and version
 * with the XML for one printable form or page. For CIT-8, SplitEDeclarationIntoMainAndAttachments
 * builds the main form from a copy without Zalaczniki. It then dispatches handled attachments by
 * form code to Split/Edit helpers, which copy header values from the main declaration and, for
 * row-based forms, spread repeated rows over numbered pages. GetPDFFieldValues flattens one such
 * XML into name/value pairs, suffixing repeated names so each value gets its own PDF field.
 * Attachments are edited in place, and version-7 CIT-D attachments share P_55–P_70 values through
 * instance fields, so their order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using static System.TimeZoneInfo;

namespace Lorvomex.Common.PDFCreator
{
    /// <summary>
    /// Instances are not stateless: the citDP fields below keep their values between calls, so
    /// results for a version-7 CIT-D attachment can depend on what an earlier attachment on the
    /// same instance stored.
    /// </summary>
    public class CIT_8_DeclarationAnalyzer : IDeclarationAnalyzer
    {
        /// <summary>
        /// Supplies the loaded XDocument for a file name; it is used only when the declaration type
        /// is not ORD-ZU.
        /// </summary>
        private readonly IPDFFieldsValuesAsXmlRepository pdfFieldsValuesRepository;
        /// <summary>
        /// CIT/D declaration
        /// </summary>
        string citDP_55 = String.Empty;
        /// <summary>
        /// These sixteen fields, together with citDP_55 above, hold P_55 to P_70 read from the
        /// first CIT-D attachment in SplitAndEditD version "7", and are written into each later
        /// CIT-D attachment of that version when the declaration has more than one. They start as
        /// empty strings and are never reset, so an instance reused for another declaration keeps
        /// the last stored values.
        /// </summary>
        string citDP_56 = String.Empty;
        string citDP_57 = String.Empty;
        string citDP_58 = String.Empty;
        string citDP_59 = String.Empty;
        string citDP_60 = String.Empty;
        string citDP_61 = String.Empty;
        string citDP_62 = String.Empty;
        string citDP_63 = String.Empty;
        string citDP_64 = String.Empty;
        string citDP_65 = String.Empty;
        string citDP_66 = String.Empty;
        string citDP_67 = String.Empty;
        string citDP_68 = String.Empty;
        string citDP_69 = String.Empty;
        string citDP_70 = String.Empty;

        public CIT_8_DeclarationAnalyzer(IPDFFieldsValuesAsXmlRepository pdfFieldsValuesRepository)
        {
            this.pdfFieldsValuesRepository = pdfFieldsValuesRepository;
        }

        /// <summary>
        /// Returns the forms to print for the chosen declaration. ORD-ZU is built from a DTO
        /// document, CIT-8 is split into main form plus attachments, and any other form code read
        /// from the file yields an empty list.
        /// </summary>
        public List<EDeclarationData> SplitEDeclarationIntoMainAndAttachments(string eDeclarationXmlFileName, DeclarationInfo chosenDeclaration)
        {
            //Hack for 'ORD-ZU'
            if (chosenDeclaration.DeclarationType == "ORD-ZU")
            {
                // In this branch the string argument is not passed to the repository; CreateORDZU
                // parses the string itself as XML text.
                return CreateORDZU(eDeclarationXmlFileName, chosenDeclaration);
            }
            // Any failure to load is left to the repository; nothing below checks the result for
            // null.
            var rootDocument = pdfFieldsValuesRepository.GetPDFFieldsValueXML(eDeclarationXmlFileName);
            // Takes the first KodFormularza anywhere in the document, which for CIT-8 is expected
            // to be the main form's code; if no such element exists, FirstOrDefault returns null
            // and reading Value throws a NullReferenceException.
            string declarationType = rootDocument.Descendants().Where(x => x.Name.LocalName == "KodFormularza").FirstOrDefault().Value;
            string declarationVersion = rootDocument.Descendants().Where(x => x.Name.LocalName == "WariantFormularza").FirstOrDefault().Value;

            //cit/8 with CIT/PD
            if (declarationType == "CIT-8")
            {
                // Only the main CIT-8 form code is split; the chosen declaration decides inside
                // SplitCIT8 whether the main form, one attachment type or everything is produced.
                return SplitCIT8(rootDocument, chosenDeclaration);
            }
            return new List<EDeclarationData>();
        }

        /// <summary>
        /// Non recursive method for parsing an eDeclaration xml file.
        /// Only designed for parsing less nested declaration files (i.e. "ORD-ZU")
        /// For more nested declarations like "CIT-8" handling the XML is too complicated. A separate method is used for those declarations.
        /// </summary>
        /// <param name="eDeclarationXml"></param>
        /// <returns></returns>
        public List<PDFFieldValue> GetPDFFieldValues(XElement eDeclarationXml, DeclarationInfo chosenDeclaration)
        {
            // Returns leaf values in document order with only their local names, so nesting and
            // namespaces are dropped and repeated rows produce repeated names until
            // RenumberDuplicatedFields makes them distinct.
            var pdfFields = new List<PDFFieldValue>();

            try
            {

                var elementNodes = new List<XElement>();
                //Loop through the whole xml tree
                var rootElement = eDeclarationXml;

                // Descendants excludes the root itself, so leading text on a generated page root,
                // such as the page number in "CIT_WZ", is not collected. Elements with child
                // elements are skipped; only their leaves become fields, and attributes are
                // ignored.
                foreach (XElement element in rootElement.Descendants())
                {
                    if (!element.HasElements)
                    {
                        Console.WriteLine(element.Name.LocalName + " - " + element.Value);
                        pdfFields.Add(new PDFFieldValue(element.Name.LocalName, element.Value));
                    }
                }
                // The chosen declaration's type and version select the renumbering scheme, so the
                // caller must pass the DeclarationInfo that belongs to this XML, in its underscore
                // form where the splitter produced one.
                pdfFields = RenumberDuplicatedFields(pdfFields, chosenDeclaration);
                //ResolveEUROSTATIssue works only with 'CIT-IP' attachments
                if (rootElement.Name.LocalName == "Zalacznik_CIT_IP")
                {
                    // Only attachments whose root is named Zalacznik_CIT_IP get the prefix
                    // stripping; the version comes from the first WariantFormularza inside that
                    // root and must be present.
                    pdfFields = ResolveEUROSTATIssue(pdfFields, rootElement.Name.LocalName, rootElement.Descendants().Where(e => e.Name.LocalName == "WariantFormularza").FirstOrDefault().Value);
                }
            }
            catch (Exception ex)
            {
                // Shows the full exception text in a WPF message box, then rethrows with "throw;"
                // so callers still receive the original exception and stack trace.
                MessageBox.Show(ex.ToString());
                throw;
            }
            return pdfFields;
        }

        #region CIT/8 Splitting
        /// <summary>
        /// Produces the main CIT-8 form first (when it is the chosen type), then one or more
        /// entries per attachment. The loop reads attachments from the original document, which
        /// still holds Zalaczniki because only the copy is edited. Each helper appends header
        /// elements to the attachment or to new page elements, so the original XDocument is
        /// modified as a side effect.
        /// </summary>
        private List<EDeclarationData> SplitCIT8(XDocument eDeclarationXML, DeclarationInfo chosenDeclaration)
        {
            var eDeclarationsToProduce = new List<EDeclarationData>();

            if (chosenDeclaration.DeclarationType == "CIT-8")
            {
                // The XDocument copy constructor makes a deep copy, so removing Zalaczniki in
                // EditCIT8 leaves the attachments in eDeclarationXML available for the loop below.
                var mainDeclaration = new XDocument(eDeclarationXML);

                EditCIT8(mainDeclaration);

                // The main form's type and version have '/' replaced with '_', matching the names
                // the attachment helpers produce through ReplaceSlashWithUnderScore.
                eDeclarationsToProduce.Add(new EDeclarationData()
                {
                    DeclarationInfo = new DeclarationInfo(mainDeclaration.Descendants().Where(x => x.Name.LocalName == "KodFormularza").FirstOrDefault().Value.Replace('/', '_'),
                                                          mainDeclaration.Descendants().Where(x => x.Name.LocalName == "WariantFormularza").FirstOrDefault().Value.Replace('/', '_'), false),
                    DeclarationXML = mainDeclaration.Root
                });
                // Without attachments requested, the result holds only the main form; with them,
                // the main form stays first in the list.
                if (!chosenDeclaration.IncludeAttachments)
                {
                    return eDeclarationsToProduce;
                }
            }
            // Takes the direct children of every Zalaczniki element, so each attachment form is
            // one element here, in document order.
            var attachments = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "Zalaczniki").Elements().ToList();
            // Counts every Zalacznik_CIT-D element in the whole document, whatever its version.
            // SplitAndEditD uses this total for IloscFormularzy and to decide whether P_55–P_70
            // are shared.
            int citDCounter = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "Zalacznik_CIT-D").Count();
            int citIPCounter = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "Zalacznik_CIT_IP").Count();
            // Position of the current CIT-D attachment among those reaching the switch, starting
            // at 1; the first one sources the shared P_55–P_70 values.
            int citDAttachmentCounter = 0;

            foreach (XElement attachment in attachments)
            {

                // The form code and version are read from the first matching descendants inside
                // the attachment, so each attachment must contain its own KodFormularza and
                // WariantFormularza or Value throws.
                string declarationTypeTemp = attachment.Descendants().Where(x => x.Name.LocalName == "KodFormularza").FirstOrDefault().Value;
                string declarationVersionTemp = attachment.Descendants().Where(x => x.Name.LocalName == "WariantFormularza").FirstOrDefault().Value;
                DeclarationInfo attachmentInfo = new DeclarationInfo(declarationTypeTemp, declarationVersionTemp, false);

                // A CIT-8 request takes every attachment; any other request takes only attachments
                // whose info equals the chosen one under DeclarationInfo.Equals.
                if (chosenDeclaration.Equals(attachmentInfo) || (chosenDeclaration.DeclarationType == "CIT-8"))
                {
                    //Check if Declaration is handled.
                    if (HandledDeclarations.CIT_8_DeclarationsAndAttachments.ToList().Contains(attachmentInfo))
                    {
                        // Case labels use the slash spelling read straight from the XML; each
                        // helper then rewrites attachmentInfo to the underscore spelling, so the
                        // returned entries carry names like "CIT_WZ". Types not listed here add
                        // nothing.
                        switch (attachmentInfo.DeclarationType)
                        {
                            case "CIT/WZ":
                                var wzDeclarations = SplitAndEditWZ(attachment, attachmentInfo, eDeclarationXML);
                                eDeclarationsToProduce.AddRange(wzDeclarations);
                                break;
                            case "CIT/PD":
                                var pdDeclarations = SplitAndEditPD(attachment, attachmentInfo, eDeclarationXML);
                                eDeclarationsToProduce.AddRange(pdDeclarations);
                                break;
                            case "CIT-D":
                                // Incremented before the call so the first CIT-D attachment is
                                // passed as 1.
                                citDAttachmentCounter++;
                                var dDeclarations = SplitAndEditD(attachment, attachmentInfo, citDCounter, citDAttachmentCounter, eDeclarationXML);
                                eDeclarationsToProduce.AddRange(dDeclarations);
                                break;
                            case "CIT/KW":
                                EditKW(attachment, attachmentInfo, eDeclarationXML);
                                // The attachment element itself is returned, already extended by
                                // EditKW; the new DeclarationInfo is built after EditKW, so it
                                // already carries the underscore type.
                                eDeclarationsToProduce.Add(new EDeclarationData()
                                {
                                    DeclarationInfo = new DeclarationInfo(attachmentInfo.DeclarationType, attachmentInfo.DeclarationVersion, false),
                                    DeclarationXML = attachment
                                });
                                break;
                            case "CIT/IP":
                                // IloscFormularzy on each CIT/IP attachment is the number of
                                // Zalacznik_CIT_IP elements in the whole declaration.
                                EditIP(attachment, attachmentInfo, citIPCounter, eDeclarationXML);
                                eDeclarationsToProduce.Add(new EDeclarationData()
                                {
                                    DeclarationInfo = attachmentInfo,
                                    DeclarationXML = attachment
                                });
                                break;
                            case "CIT-8/O":
                                EditO(attachment, attachmentInfo, eDeclarationXML);
                                eDeclarationsToProduce.Add(new EDeclarationData()
                                {
                                    DeclarationInfo = attachmentInfo,
                                    DeclarationXML = attachment
                                });
                                break;
                            case "CIT/M":
                                EditM(attachment, attachmentInfo, eDeclarationXML);
                                eDeclarationsToProduce.Add(new EDeclarationData()
                                {
                                    DeclarationInfo = new DeclarationInfo(attachmentInfo.DeclarationType, attachmentInfo.DeclarationVersion, false),
                                    DeclarationXML = attachment
                                });
                                break;
                            case "CIT/BR":
                                EditBR(attachment, attachmentInfo, eDeclarationXML);
                                eDeclarationsToProduce.Add(new EDeclarationData()
                                {
                                    DeclarationInfo = new DeclarationInfo(attachmentInfo.DeclarationType, attachmentInfo.DeclarationVersion, false),
                                    DeclarationXML = attachment
                                });
                                break;
                            case "ORD-ZU":
                                EditORDZU(attachment, attachmentInfo, eDeclarationXML);
                                eDeclarationsToProduce.Add(new EDeclarationData()
                                {
                                    DeclarationInfo = new DeclarationInfo(attachmentInfo.DeclarationType, attachmentInfo.DeclarationVersion, false),
                                    DeclarationXML = attachment
                                });
                                break;
                        }
                    }
                }
            }
            return eDeclarationsToProduce;

        }
        /// <summary>
        /// Edit the main CIT-8 xml document
        /// </summary>
        /// <param name="mainDeclaration"></param>
        private void EditCIT8(XDocument mainDeclaration)
        {
            //Remove attachments - eDeclaration
            mainDeclaration.Descendants().Where(x => x.Name.LocalName == "Zalaczniki").Remove();

            // KodUrzedu must exist in the main form or Value throws; an unknown code yields an
            // empty NazwaUrzedu.
            string taxOfficeCode = mainDeclaration.Descendants().Where(x => x.Name.LocalName == "KodUrzedu").FirstOrDefault().Value;
            string taxOfficeName = GetTaxOfficeName(taxOfficeCode);
            // NazwaUrzedu and Kraj are appended as the last children of the root, after the
            // original content, and carry no namespace.
            mainDeclaration.Root.Add(new XElement("NazwaUrzedu", taxOfficeName));

            string countryCode = mainDeclaration.Descendants().Where(x => x.Name.LocalName == "KodKraju").FirstOrDefault().Value;
            // GetCountryByCode returns an empty string for an unknown code, so Kraj may be empty.
            string countryName = GetCountryByCode(countryCode);

            mainDeclaration.Root.Add(new XElement("Kraj", countryName));


        }

        /// <summary>
        /// Builds CIT/WZ pages that each hold up to two rows from each of the P_B, P_C, P_D and P_E
        /// lists, repeating header fields on every page. For example, five P_B rows and one P_C row
        /// give three pages: B1, B2, C1; then B3, B4; then B5. Each page gets IloscFormularzy 3.
        /// With no rows at all, one header-only page is returned.
        /// </summary>
        private List<EDeclarationData> SplitAndEditWZ(XElement attachment, DeclarationInfo attachmentInfo, XDocument eDeclarationXML)
        {
            // Mutates the shared attachmentInfo, so every page entry below references the same
            // underscore-form object.
            ReplaceSlashWithUnderScore(attachmentInfo);
            List<EDeclarationData> citWZDeclarations = new List<EDeclarationData>();
            // Elements are collected by local name anywhere in the attachment and in document
            // order, which sets the order rows appear across pages.
            var citRow22List = attachment.Descendants().Where(x => x.Name.LocalName == "P_B").ToList();
            var citRow32List = attachment.Descendants().Where(x => x.Name.LocalName == "P_C").ToList();
            var citRow39List = attachment.Descendants().Where(x => x.Name.LocalName == "P_D").ToList();
            var citRow47List = attachment.Descendants().Where(x => x.Name.LocalName == "P_E").ToList();

            int attachmentNumber = 1;
            // Runs until all four lists are empty; a page is created even when only one list still
            // has rows, so page count equals the largest list length divided by two, rounded up.
            while (citRow22List.Count() > 0 || citRow32List.Count() > 0 || citRow39List.Count() > 0 || citRow47List.Count() > 0)
            {
                // The page number is the root's leading text content; child elements added below
                // follow it.
                var citWzPagePerIteration = new XElement("CIT_WZ", attachmentNumber.ToString());
                //Add basic fields
                AddNIP(citWzPagePerIteration, eDeclarationXML);
                AddFullName(citWzPagePerIteration, eDeclarationXML);
                AddDateFrom(citWzPagePerIteration, eDeclarationXML);
                AddDateTill(citWzPagePerIteration, eDeclarationXML);
                AddUPO(citWzPagePerIteration, eDeclarationXML);
                AddAttachmentNumber(citWzPagePerIteration, attachmentNumber);
                attachmentNumber++;


                #region Add P_B Section
                if (citRow22List.Count() >= 2)
                {
                    // Adding an element that already has a parent clones it, so the page gets
                    // copies and the original rows stay in the attachment.
                    citWzPagePerIteration.Add(citRow22List.ElementAt(0));
                    citWzPagePerIteration.Add(citRow22List.ElementAt(1));
                    // Index 1 is removed before index 0 so the second row is still at index 1 when
                    // it is removed.
                    citRow22List.RemoveAt(1);
                    citRow22List.RemoveAt(0);
                }
                else if (citRow22List.Count() == 1)
                {
                    citWzPagePerIteration.Add(citRow22List.ElementAt(0));
                    citRow22List.RemoveAt(0);
                }
                #endregion

                #region Add P_C Section
                if (citRow32List.Count() >= 2)
                {
                    citWzPagePerIteration.Add(citRow32List.ElementAt(0));
                    citWzPagePerIteration.Add(citRow32List.ElementAt(1));
                    citRow32List.RemoveAt(1);
                    citRow32List.RemoveAt(0);
                }
                else if (citRow32List.Count() == 1)
                {
                    citWzPagePerIteration.Add(citRow32List.ElementAt(0));
                    citRow32List.RemoveAt(0);
                }
                #endregion

                #region Add P_D Section
                if (citRow39List.Count() >= 2)
                {
                    citWzPagePerIteration.Add(citRow39List.ElementAt(0));
                    citWzPagePerIteration.Add(citRow39List.ElementAt(1));
                    citRow39List.RemoveAt(1);
                    citRow39List.RemoveAt(0);
                }
                else if (citRow39List.Count() == 1)
                {
                    citWzPagePerIteration.Add(citRow39List.ElementAt(0));
                    citRow39List.RemoveAt(0);
                }
                #endregion

                #region Add P_E Section
                if (citRow47List.Count() >= 2)
                {
                    citWzPagePerIteration.Add(citRow47List.ElementAt(0));
                    citWzPagePerIteration.Add(citRow47List.ElementAt(1));
                    citRow47List.RemoveAt(1);
                    citRow47List.RemoveAt(0);
                }
                else if (citRow47List.Count() == 1)
                {
                    citWzPagePerIteration.Add(citRow47List.ElementAt(0));
                    citRow47List.RemoveAt(0);
                }
                #endregion

                citWZDeclarations.Add(new EDeclarationData()
                {
                    DeclarationInfo = attachmentInfo,
                    DeclarationXML = citWzPagePerIteration
                });

            }

            //Fill P_14 and P_21 into last page (doesnt matter in case there is one page only)
            if (citWZDeclarations.Count() > 0)
            {
                // Only the last page receives these closing fields. Each element must exist in the
                // attachment, because Value is read without a null check. Versions other than "2"
                // and "3" receive only P_14 and P_21.
                XElement lastCITWZPage = (XElement)citWZDeclarations[citWZDeclarations.Count() - 1].DeclarationXML;
                lastCITWZPage.Add(new XElement("P_14", attachment.Descendants().Where(x => x.Name.LocalName == "P_14").FirstOrDefault().Value.ToString()));
                lastCITWZPage.Add(new XElement("P_21", attachment.Descendants().Where(x => x.Name.LocalName == "P_21").FirstOrDefault().Value.ToString()));
                if (attachmentInfo.DeclarationVersion == "2")
                {
                    lastCITWZPage.Add(new XElement("P_30", attachment.Descendants().Where(x => x.Name.LocalName == "P_30").FirstOrDefault().Value.ToString()));
                    lastCITWZPage.Add(new XElement("P_39", attachment.Descendants().Where(x => x.Name.LocalName == "P_39").FirstOrDefault().Value.ToString()));
                }
                if (attachmentInfo.DeclarationVersion == "3")
                {
                    lastCITWZPage.Add(new XElement("P_28", attachment.Descendants().Where(x => x.Name.LocalName == "P_28").FirstOrDefault().Value.ToString()));
                    lastCITWZPage.Add(new XElement("P_35", attachment.Descendants().Where(x => x.Name.LocalName == "P_35").FirstOrDefault().Value.ToString()));
                }
                citWZDeclarations[citWZDeclarations.Count() - 1].DeclarationXML = lastCITWZPage;
                foreach (var citWzPage in citWZDeclarations)
                {
                    // attachmentNumber was incremented once per page, so attachmentNumber - 1
                    // equals the page count written into IloscFormularzy on every page.
                    AddNumberOfAttachments((XElement)citWzPage.DeclarationXML, attachmentNumber - 1);
                }

            }
            else
            {
                // Header-only page used when the attachment has no rows; unlike row pages, it gets
                // no OkresOd, OkresDo or closing P_ fields.
                var citWzPage = new XElement("CIT_WZ", 1);
                AddNIP(citWzPage, eDeclarationXML);
                AddFullName(citWzPage, eDeclarationXML);
                AddUPO(citWzPage, eDeclarationXML);
                AddAttachmentNumber(citWzPage, 1);
                AddNumberOfAttachments(citWzPage, 1);
                citWZDeclarations.Add(new EDeclarationData()
                {
                    DeclarationInfo = attachmentInfo,
                    DeclarationXML = citWzPage
                });
            }

            return citWZDeclarations;
        }

        /// <summary>
        /// Version "1" returns the attachment itself with header fields added. Version "2" pages
        /// its P_D rows two per page, and any other version returns an empty list.
        /// </summary>
        private List<EDeclarationData> SplitAndEditPD(XElement attachment, DeclarationInfo attachmentInfo, XDocument eDeclarationXML)
        {
            ReplaceSlashWithUnderScore(attachmentInfo);
            List<EDeclarationData> citPDDeclarations = new List<EDeclarationData>();
            if (attachmentInfo.DeclarationVersion == "1")
            {
                AddNIP(attachment, eDeclarationXML);
                AddFullName(attachment, eDeclarationXML);
                AddUPO(attachment, eDeclarationXML);
                citPDDeclarations.Add(new EDeclarationData()
                {
                    DeclarationInfo = attachmentInfo,
                    DeclarationXML = attachment
                });
            }
            else if (attachmentInfo.DeclarationVersion == "2")
            {
                var citRow5OneList = attachment.Descendants().Where(x => x.Name.LocalName == "P_D").ToList();
                // Codes in each row's P_D22 are replaced with description texts before paging, so
                // the copied rows already hold the text.
                ReplaceCITPDP22ValueWithDescription(citRow5OneList);
                // Renames each row's P_D25A to P_D25 and stores the country name there; the new
                // name also lets the P_D renumbering parse it as a number.
                ReplaceCountryCodeWithCountry(citRow5OneList, "P_D25A", "P_D25");

                int attachmentNumber = 1;
                // Example: three P_D rows give page 1 with rows 1 and 2 plus P_8 to P_18, and page
                // 2 with row 3; both pages get IloscFormularzy 2.
                while (citRow5OneList.Count() > 0)
                {
                    var citPDPagePerIteration = new XElement("CIT_PD", attachmentNumber.ToString());
                    //Add basic fields
                    AddNIP(citPDPagePerIteration, eDeclarationXML);
                    AddFullName(citPDPagePerIteration, eDeclarationXML);
                    AddDateFrom(citPDPagePerIteration, eDeclarationXML);
                    AddDateTill(citPDPagePerIteration, eDeclarationXML);
                    AddUPO(citPDPagePerIteration, eDeclarationXML);
                    AddAttachmentNumber(citPDPagePerIteration, attachmentNumber);
                    //Add only for first Page
                    if (attachmentNumber == 1)
                    {
                        // The null-conditional reads mean a missing source field gives an empty
                        // element rather than an exception.
                        citPDPagePerIteration.Add(new XElement("P_8", attachment.Descendants().Where(x => x.Name.LocalName == "P_8").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_9", attachment.Descendants().Where(x => x.Name.LocalName == "P_9").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_10", attachment.Descendants().Where(x => x.Name.LocalName == "P_10").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_11", attachment.Descendants().Where(x => x.Name.LocalName == "P_11").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_12", attachment.Descendants().Where(x => x.Name.LocalName == "P_12").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_13", attachment.Descendants().Where(x => x.Name.LocalName == "P_13").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_14", attachment.Descendants().Where(x => x.Name.LocalName == "P_14").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_15", attachment.Descendants().Where(x => x.Name.LocalName == "P_15").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_16", attachment.Descendants().Where(x => x.Name.LocalName == "P_16").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_17", attachment.Descendants().Where(x => x.Name.LocalName == "P_17").FirstOrDefault()?.Value.ToString()));
                        citPDPagePerIteration.Add(new XElement("P_18", attachment.Descendants().Where(x => x.Name.LocalName == "P_18").FirstOrDefault()?.Value.ToString()));

                    }
                    attachmentNumber++;

                    if (citRow5OneList.Count() >= 2)
                    {
                        citPDPagePerIteration.Add(citRow5OneList.ElementAt(0));
                        citPDPagePerIteration.Add(citRow5OneList.ElementAt(1));
                        citRow5OneList.RemoveAt(1);
                        citRow5OneList.RemoveAt(0);
                    }
                    else if (citRow5OneList.Count() == 1)
                    {
                        citPDPagePerIteration.Add(citRow5OneList.ElementAt(0));
                        citRow5OneList.RemoveAt(0);
                    }
                    citPDDeclarations.Add(new EDeclarationData()
                    {
                        DeclarationInfo = attachmentInfo,
                        DeclarationXML = citPDPagePerIteration
                    });
                }

                if (citPDDeclarations.Count() > 0)
                {
                    foreach (var citPDPage in citPDDeclarations)
                    {
                        // attachmentNumber ended one past the last page number, so each page gets
                        // the total page count.
                        AddNumberOfAttachments((XElement)citPDPage.DeclarationXML, attachmentNumber - 1);
                    }
                }
                else
                {
                    // Fallback page when no P_D rows exist, so version "2" always yields at least
                    // one entry.
                    var citPDPage = new XElement("CIT_PD", 1);
                    AddNIP(citPDPage, eDeclarationXML);
                    AddFullName(citPDPage, eDeclarationXML);
                    AddUPO(citPDPage, eDeclarationXML);
                    AddAttachmentNumber(citPDPage, 1);
                    AddNumberOfAttachments(citPDPage, 1);
                    citPDDeclarations.Add(new EDeclarationData()
                    {
                        DeclarationInfo = attachmentInfo,
                        DeclarationXML = citPDPage
                    });
                }
            }
            // Empty for versions other than "1" and "2", and SplitCIT8 then adds nothing for this
            // attachment.
            return citPDDeclarations;
        }

        /// <summary>
        /// Version "7" edits the attachment itself and returns it as one entry. Version "8" pages
        /// P_C and P_E rows four at a time per list. Any other version returns an empty list.
        /// citDCounter is the total of CIT-D attachments; citDAttachmentCounter is this one's
        /// 1-based position.
        /// </summary>
        private List<EDeclarationData> SplitAndEditD(XElement attachment, DeclarationInfo attachmentInfo, int citDCounter, int citDAttachmentCounter, XDocument eDeclarationXML)
        {
            List<EDeclarationData> citDDeclarations = new List<EDeclarationData>();
            switch (attachmentInfo.DeclarationVersion)
            {
                case "7":
                    ReplaceSlashWithUnderScore(attachmentInfo);
                    AddNIP(attachment, eDeclarationXML);
                    AddFullName(attachment, eDeclarationXML);
                    AddUPO(attachment, eDeclarationXML);
                    // IloscFormularzy here is the total number of CIT-D attachments, not a page
                    // count.
                    AddNumberOfAttachments(attachment, citDCounter);
                    AddTaxOfficeCode(attachment, eDeclarationXML);
                    AddAddressHeadquarters(attachment, eDeclarationXML);
                    // The entry holds the attachment element itself, so the elements appended
                    // below still appear in it.
                    citDDeclarations.Add(new EDeclarationData()
                    {
                        DeclarationInfo = attachmentInfo,
                        DeclarationXML = attachment
                    });
                    //Add P55 - P70 only
                    if (citDCounter > 1)
                    {
                        // With several CIT-D attachments, the first stores its P_55–P_70 values on
                        // the instance, and each later one gets copies appended. A missing field
                        // stores null, which later produces an empty element. If the first CIT-D
                        // attachment is not version "7", nothing is stored in this call and later
                        // ones receive whatever the fields already held.
                        if (citDAttachmentCounter == 1)
                        {
                            citDP_55 = attachment.Descendants().Where(x => x.Name.LocalName == "P_55").FirstOrDefault()?.Value.ToString();
                            citDP_56 = attachment.Descendants().Where(x => x.Name.LocalName == "P_56").FirstOrDefault()?.Value.ToString();
                            citDP_57 = attachment.Descendants().Where(x => x.Name.LocalName == "P_57").FirstOrDefault()?.Value.ToString();
                            citDP_58 = attachment.Descendants().Where(x => x.Name.LocalName == "P_58").FirstOrDefault()?.Value.ToString();
                            citDP_59 = attachment.Descendants().Where(x => x.Name.LocalName == "P_59").FirstOrDefault()?.Value.ToString();
                            citDP_60 = attachment.Descendants().Where(x => x.Name.LocalName == "P_60").FirstOrDefault()?.Value.ToString();
                            citDP_61 = attachment.Descendants().Where(x => x.Name.LocalName == "P_61").FirstOrDefault()?.Value.ToString();
                            citDP_62 = attachment.Descendants().Where(x => x.Name.LocalName == "P_62").FirstOrDefault()?.Value.ToString();
                            citDP_63 = attachment.Descendants().Where(x => x.Name.LocalName == "P_63").FirstOrDefault()?.Value.ToString();
                            citDP_64 = attachment.Descendants().Where(x => x.Name.LocalName == "P_64").FirstOrDefault()?.Value.ToString();
                            citDP_65 = attachment.Descendants().Where(x => x.Name.LocalName == "P_65").FirstOrDefault()?.Value.ToString();
                            citDP_66 = attachment.Descendants().Where(x => x.Name.LocalName == "P_66").FirstOrDefault()?.Value.ToString();
                            citDP_67 = attachment.Descendants().Where(x => x.Name.LocalName == "P_67").FirstOrDefault()?.Value.ToString();
                            citDP_68 = attachment.Descendants().Where(x => x.Name.LocalName == "P_68").FirstOrDefault()?.Value.ToString();
                            citDP_69 = attachment.Descendants().Where(x => x.Name.LocalName == "P_69").FirstOrDefault()?.Value.ToString();
                            citDP_70 = attachment.Descendants().Where(x => x.Name.LocalName == "P_70").FirstOrDefault()?.Value.ToString();

                        }
                        else
                        {
                            // These are appended after existing content; an attachment that
                            // already has its own P_55 ends up with two P_55 elements.
                            attachment.Add(new XElement("P_55", citDP_55));
                            attachment.Add(new XElement("P_56", citDP_56));
                            attachment.Add(new XElement("P_57", citDP_57));
                            attachment.Add(new XElement("P_58", citDP_58));
                            attachment.Add(new XElement("P_59", citDP_59));
                            attachment.Add(new XElement("P_60", citDP_60));
                            attachment.Add(new XElement("P_61", citDP_61));
                            attachment.Add(new XElement("P_62", citDP_62));
                            attachment.Add(new XElement("P_63", citDP_63));
                            attachment.Add(new XElement("P_64", citDP_64));
                            attachment.Add(new XElement("P_65", citDP_65));
                            attachment.Add(new XElement("P_66", citDP_66));
                            attachment.Add(new XElement("P_67", citDP_67));
                            attachment.Add(new XElement("P_68", citDP_68));
                            attachment.Add(new XElement("P_69", citDP_69));
                            attachment.Add(new XElement("P_70", citDP_70));

                        }
                    }
                    // Each country-code field (P_26A, P_36A, P_46A, P_76A, P_90A, P_104A) adds a
                    // sibling without the "A" holding the country name. A missing code is passed
                    // as null and yields an empty element.
                    var shareOfCITDdata = attachment.Descendants().Where(x => x.Name.LocalName == "P_26A").FirstOrDefault()?.Value;
                    attachment.Add(new XElement("P_26", GetCountryByCode(shareOfCITDdata)));
                    shareOfCITDdata = attachment.Descendants().Where(x => x.Name.LocalName == "P_36A").FirstOrDefault()?.Value;
                    attachment.Add(new XElement("P_36", GetCountryByCode(shareOfCITDdata)));
                    shareOfCITDdata = attachment.Descendants().Where(x => x.Name.LocalName == "P_46A").FirstOrDefault()?.Value;
                    attachment.Add(new XElement("P_46", GetCountryByCode(shareOfCITDdata)));
                    shareOfCITDdata = attachment.Descendants().Where(x => x.Name.LocalName == "P_76A").FirstOrDefault()?.Value;
                    attachment.Add(new XElement("P_76", GetCountryByCode(shareOfCITDdata)));
                    shareOfCITDdata = attachment.Descendants().Where(x => x.Name.LocalName == "P_90A").FirstOrDefault()?.Value;
                    attachment.Add(new XElement("P_90", GetCountryByCode(shareOfCITDdata)));
                    shareOfCITDdata = attachment.Descendants().Where(x => x.Name.LocalName == "P_104A").FirstOrDefault()?.Value;
                    attachment.Add(new XElement("P_104", GetCountryByCode(shareOfCITDdata)));

                    break;
                case "8":
                    // Country codes are converted to names in the source rows before paging, so
                    // every copied row carries the name in P_C24 and P_E56.
                    var citRow5List = attachment.Descendants().Where(x => x.Name.LocalName == "P_C").ToList();
                    ReplaceCountryCodeWithCountry(citRow5List, "P_C24A", "P_C24");

                    var citRow8List = attachment.Descendants().Where(x => x.Name.LocalName == "P_E").ToList();
                    ReplaceCountryCodeWithCountry(citRow8List, "P_E56A", "P_E56");

                    int attachmentNumber = 1;
                    // Each page takes up to four rows from each list. For example, six P_C rows
                    // and two P_E rows give page 1 with C1–C4 and E1–E2 and page 2 with C5–C6, and
                    // both pages get IloscFormularzy 2.
                    while (citRow5List.Count() > 0 || citRow8List.Count() > 0)
                    {
                        var citDPagePerIteration = new XElement("CIT_D", attachmentNumber.ToString());
                        //Add basic fieilds
                        AddNIP(citDPagePerIteration, eDeclarationXML);
                        AddFullName(citDPagePerIteration, eDeclarationXML);
                        AddAddressHeadquarters(citDPagePerIteration, eDeclarationXML);
                        AddDateFrom(citDPagePerIteration, eDeclarationXML);
                        AddDateTill(citDPagePerIteration, eDeclarationXML);
                        AddUPO(citDPagePerIteration, eDeclarationXML);
                        AddAttachmentNumber(citDPagePerIteration, attachmentNumber);
                        // Version "8" pages also get NazwaUrzedu, looked up from KodUrzedu in the
                        // main declaration.
                        AddTaxOfficeCode(citDPagePerIteration, eDeclarationXML);

                        // AddXelement copies the first matching element found anywhere in the
                        // attachment and adds nothing when it is missing, so absent fields leave
                        // no empty element.
                        AddXelement(citDPagePerIteration, attachment, "P_8");
                        AddXelement(citDPagePerIteration, attachment, "P_9");
                        AddXelement(citDPagePerIteration, attachment, "P_10");

                        // P_21, P_49 and P_50 appear only on the first page; the fields before and
                        // after this block are repeated on every page.
                        if (attachmentNumber == 1)
                        {
                            AddXelement(citDPagePerIteration, attachment, "P_21");
                            AddXelement(citDPagePerIteration, attachment, "P_49");
                            AddXelement(citDPagePerIteration, attachment, "P_50");
                        }

                        AddXelement(citDPagePerIteration, attachment, "P_33");
                        AddXelement(citDPagePerIteration, attachment, "P_34");
                        AddXelement(citDPagePerIteration, attachment, "P_35");
                        AddXelement(citDPagePerIteration, attachment, "P_36");
                        AddXelement(citDPagePerIteration, attachment, "P_37");
                        AddXelement(citDPagePerIteration, attachment, "P_38");
                        AddXelement(citDPagePerIteration, attachment, "P_39");
                        AddXelement(citDPagePerIteration, attachment, "P_40");
                        AddXelement(citDPagePerIteration, attachment, "P_41");
                        AddXelement(citDPagePerIteration, attachment, "P_42");
                        AddXelement(citDPagePerIteration, attachment, "P_43");
                        AddXelement(citDPagePerIteration, attachment, "P_44");
                        AddXelement(citDPagePerIteration, attachment, "P_45");
                        AddXelement(citDPagePerIteration, attachment, "P_46");
                        AddXelement(citDPagePerIteration, attachment, "P_47");
                        AddXelement(citDPagePerIteration, attachment, "P_48");


                        attachmentNumber++;

                        //Row5 is the main field
                        if (citRow5List.Count() >= 4)
                        {
                            // The branches take 4, 3, 2 or 1 rows. Removal runs from the highest
                            // index down so earlier indexes stay valid while the taken rows are
                            // dropped.
                            citDPagePerIteration.Add(citRow5List.ElementAt(0));
                            citDPagePerIteration.Add(citRow5List.ElementAt(1));
                            citDPagePerIteration.Add(citRow5List.ElementAt(2));
                            citDPagePerIteration.Add(citRow5List.ElementAt(3));
                            citRow5List.RemoveAt(3);
                            citRow5List.RemoveAt(2);
                            citRow5List.RemoveAt(1);
                            citRow5List.RemoveAt(0);
                        }
                        else if (citRow5List.Count() == 3)
                        {
                            citDPagePerIteration.Add(citRow5List.ElementAt(0));
                            citDPagePerIteration.Add(citRow5List.ElementAt(1));
                            citDPagePerIteration.Add(citRow5List.ElementAt(2));
                            citRow5List.RemoveAt(2);
                            citRow5List.RemoveAt(1);
                            citRow5List.RemoveAt(0);
                        }
                        else if (citRow5List.Count() == 2)
                        {
                            citDPagePerIteration.Add(citRow5List.ElementAt(0));
                            citDPagePerIteration.Add(citRow5List.ElementAt(1));
                            citRow5List.RemoveAt(1);
                            citRow5List.RemoveAt(0);
                        }
                        else if (citRow5List.Count() == 1)
                        {
                            citDPagePerIteration.Add(citRow5List.ElementAt(0));
                            citRow5List.RemoveAt(0);
                        }

                        // The P_E list is paged independently, so a page may hold P_C rows, P_E
                        // rows or both.
                        if (citRow8List.Count() >= 4)
                        {
                            citDPagePerIteration.Add(citRow8List.ElementAt(0));
                            citDPagePerIteration.Add(citRow8List.ElementAt(1));
                            citDPagePerIteration.Add(citRow8List.ElementAt(2));
                            citDPagePerIteration.Add(citRow8List.ElementAt(3));
                            citRow8List.RemoveAt(3);
                            citRow8List.RemoveAt(2);
                            citRow8List.RemoveAt(1);
                            citRow8List.RemoveAt(0);
                        }
                        else if (citRow8List.Count() == 3)
                        {
                            citDPagePerIteration.Add(citRow8List.ElementAt(0));
                            citDPagePerIteration.Add(citRow8List.ElementAt(1));
                            citDPagePerIteration.Add(citRow8List.ElementAt(2));
                            citRow8List.RemoveAt(2);
                            citRow8List.RemoveAt(1);
                            citRow8List.RemoveAt(0);
                        }
                        else if (citRow8List.Count() == 2)
                        {
                            citDPagePerIteration.Add(citRow8List.ElementAt(0));
                            citDPagePerIteration.Add(citRow8List.ElementAt(1));
                            citRow8List.RemoveAt(1);
                            citRow8List.RemoveAt(0);
                        }
                        else if (citRow8List.Count() == 1)
                        {
                            citDPagePerIteration.Add(citRow8List.ElementAt(0));
                            citRow8List.RemoveAt(0);
                        }
                        citDDeclarations.Add(new EDeclarationData()
                        {
                            DeclarationInfo = attachmentInfo,
                            DeclarationXML = citDPagePerIteration
                        });

                    }
                    if (citDDeclarations.Count() > 0)
                    {
                        foreach (var citDPage in citDDeclarations)
                        {
                            // Every version "8" page gets the final page count.
                            AddNumberOfAttachments((XElement)citDPage.DeclarationXML, attachmentNumber - 1);
                        }
                    }
                    else
                    {
                        // Header-only page for a version "8" attachment without P_C or P_E rows.
                        var citDPage = new XElement("CIT_D", 1);
                        AddNIP(citDPage, eDeclarationXML);
                        AddFullName(citDPage, eDeclarationXML);
                        AddUPO(citDPage, eDeclarationXML);
                        AddAttachmentNumber(citDPage, 1);
                        AddNumberOfAttachments(citDPage, 1);
                        citDDeclarations.Add(new EDeclarationData()
                        {
                            DeclarationInfo = attachmentInfo,
                            DeclarationXML = citDPage
                        });
                    }
                    break;
            }
            // Empty only when the version is neither "7" nor "8".
            return citDDeclarations;

        }
        /// <summary>
        /// Adds header values and the headquarters address to the attachment in place; SplitCIT8
        /// returns the attachment element as the form.
        /// </summary>
        private void EditKW(XElement attachment, DeclarationInfo attachmentInfo, XDocument eDeclarationXML)
        {
            ReplaceSlashWithUnderScore(attachmentInfo);
            AddNIP(attachment, eDeclarationXML);
            AddFullName(attachment, eDeclarationXML);
            AddUPO(attachment, eDeclarationXML);
            AddAddressHeadquarters(attachment, eDeclarationXML);
        }

        /// <summary>
        /// citIPCounter is the number of CIT/IP attachments in the declaration, and every one of
        /// them gets the same IloscFormularzy.
        /// </summary>
        private void EditIP(XElement attachment, DeclarationInfo attachmentInfo, int citIPCounter, XDocument eDeclarationXML)
        {
            ReplaceSlashWithUnderScore(attachmentInfo);
            AddNIP(attachment, eDeclarationXML);
            AddFullName(attachment, eDeclarationXML);
            AddUPO(attachment, eDeclarationXML);
            AddNumberOfAttachments(attachment, citIPCounter);
        }

        /// <summary>
        /// Adds header values; versions "18" and "19" also get duplicated P_98 values.
        /// </summary>
        private void EditO(XElement attachment, DeclarationInfo attachmentInfo, XDocument eDeclarationXML)
        {
            ReplaceSlashWithUnderScore(attachmentInfo);
            AddNIP(attachment, eDeclarationXML);
            AddFullName(attachment, eDeclarationXML);
            AddUPO(attachment, eDeclarationXML);
            if (attachmentInfo.DeclarationVersion == "18" || attachmentInfo.DeclarationVersion == "19")
            {
                // XML names are case-sensitive, so P_98a and P_98b are new elements holding copies
                // of P_98A and P_98B. A missing source gives an empty element.
                var countryCodeAndDescription = attachment.Descendants().Where(x => x.Name.LocalName == "P_98A")?.FirstOrDefault()?.Value;
                attachment.Add(new XElement("P_98a", countryCodeAndDescription));
                countryCodeAndDescription = attachment.Descendants().Where(x => x.Name.LocalName == "P_98B")?.FirstOrDefault()?.Value;
                attachment.Add(new XElement("P_98b", countryCodeAndDescription));

            }
        }
        /// <summary>
        /// Header values only; the attachment keeps all its own content.
        /// </summary>
        private void EditM(XElement attachment, DeclarationInfo attachmentInfo, XDocument eDeclarationXML)
        {
            ReplaceSlashWithUnderScore(attachmentInfo);
            AddNIP(attachment, eDeclarationXML);
            AddFullName(attachment, eDeclarationXML);
            AddUPO(attachment, eDeclarationXML);
        }
        /// <summary>
        /// Every CIT/BR attachment is numbered 1; only version "9" also gets IloscFormularzy 1.
        /// </summary>
        private void EditBR(XElement attachment, DeclarationInfo attachmentInfo, XDocument eDeclarationXML)
        {
            ReplaceSlashWithUnderScore(attachmentInfo);
            AddNIP(attachment, eDeclarationXML);
            AddFullName(attachment, eDeclarationXML);
            AddUPO(attachment, eDeclarationXML);
            AddAttachmentNumber(attachment, 1);
            if (attachmentInfo.DeclarationVersion == "9")
            {
                AddNumberOfAttachments(attachment, 1);
            }
        }
        /// <summary>
        /// Header values only, for an ORD-ZU form that arrives as a CIT-8 attachment, as opposed to
        /// a standalone ORD-ZU handled by CreateORDZU.
        /// </summary>
        private void EditORDZU(XElement attachment, DeclarationInfo attachmentInfo, XDocument eDeclarationXML)
        {
            ReplaceSlashWithUnderScore(attachmentInfo);
            AddNIP(attachment, eDeclarationXML);
            AddFullName(attachment, eDeclarationXML);
            AddUPO(attachment, eDeclarationXML);
        }
        #endregion

        /// <summary>
        /// Renumber duplicated names for PDF fields
        /// Some of the PDF fields contain more than one value
        /// i.e. P_B251,P_B251_1,P_B251_2
        /// Each numbered duplicate should be assigned to another PDF field with the same name
        /// in case of P_B thus resulting in P_B25,P_B25_1,P_B25_2
        /// </summary>
        /// <param name="list"></param>
        private List<PDFFieldValue> RenumberDuplicatedFields(List<PDFFieldValue> list, DeclarationInfo chosenDeclaration)
        {
            //Some values of P_B25 in new version P_B255 don't have value of 2 at the end. In this case renumbering is based on the highest number found for P_B
            switch (chosenDeclaration.DeclarationType)
            {
                // Cases match the underscore form produced by ReplaceSlashWithUnderScore in the
                // splitter. PD version "1", CIT-D version "7" and any unlisted type use name-based
                // duplicate numbering. The other listed types use numbering that follows row order
                // within their sections.
                case "CIT_WZ":
                    return RenumberDuplicatedFieldsWZSections(list);
                case "CIT_IP":
                    return RenumberDuplicatedFieldsIPSection(list);
                case "CIT_BR":
                    return RenumberDuplicatedFieldsBRSection(list);
                case "CIT_KW":
                    return RenumberDuplicatedFieldsKWSection(list);
                case "CIT_PD":
                    if (chosenDeclaration.DeclarationVersion == "1")
                    {
                        return RenumberDuplicatedFieldsDefault(list);
                    }
                    else
                    {
                        return RenumberDuplicatedFieldsPDSection(list);
                    }
                // "CIT-D" contains no slash, so the underscore rewrite leaves it unchanged; both
                // spellings are routed to the same logic.
                case "CIT_D":
                case "CIT-D":
                    if (chosenDeclaration.DeclarationVersion == "7")
                    {
                        return RenumberDuplicatedFieldsDefault(list);
                    }
                    else
                    {
                        return RenumberDuplicatedFieldsDSection(list);
                    }
                default:
                    return RenumberDuplicatedFieldsDefault(list);

            }
        }
        /// <summary>
        /// P_D names inside each row restart their numbering per row, as traced in
        /// RenumberDuplicatedFieldsXXXSection.
        /// </summary>
        private List<PDFFieldValue> RenumberDuplicatedFieldsPDSection(List<PDFFieldValue> list)
        {
            RenumberDuplicatedFieldsXXXSection(list, "P_D");
            return list;
        }
        /// <summary>
        /// The two sections are numbered independently, each starting its row counter at 1.
        /// </summary>
        private List<PDFFieldValue> RenumberDuplicatedFieldsDSection(List<PDFFieldValue> list)
        {
            RenumberDuplicatedFieldsXXXSection(list, "P_C");
            RenumberDuplicatedFieldsXXXSection(list, "P_E");
            return list;
        }
        private List<PDFFieldValue> RenumberDuplicatedFieldsIPSection(List<PDFFieldValue> list)
        {
            RenumberDuplicatedFieldsXXXSection(list, "P_G");
            return list;
        }
        private List<PDFFieldValue> RenumberDuplicatedFieldsBRSection(List<PDFFieldValue> list)
        {
            RenumberDuplicatedFieldsXXXSection(list, "P_F");
            return list;
        }
        /// <summary>
        /// P_B and P_F each get their own row counter; renamed P_B names end in "_n" and no longer
        /// parse, so the P_F pass cannot touch them.
        /// </summary>
        private List<PDFFieldValue> RenumberDuplicatedFieldsKWSection(List<PDFFieldValue> list)
        {
            RenumberDuplicatedFieldsXXXSection(list, "P_B");
            RenumberDuplicatedFieldsXXXSection(list, "P_F");
            return list;
        }
        /// <summary>
        /// Suffixes every field whose name ends in a number with "_" plus its row index within its
        /// three-character section. A new row starts when the number drops below the previous one.
        /// Example: P_B21, P_B25, P_B21, P_B25 become P_B21_1, P_B25_1, P_B21_2, P_B25_2. Moving to
        /// a new section resets the row index to 1.
        /// </summary>
        private List<PDFFieldValue> RenumberDuplicatedFieldsWZSections(List<PDFFieldValue> list)
        {
            string oldSection = "P_B";
            string newSection = "";
            int oldNumber = 0;
            int number = 0;
            short renumber = 1;

            foreach (var element in list)
            {
                // The last two characters are tried first and the last one only if that fails, so
                // "P_B25" yields 25, and "P_2" yields 2 because "_2" does not parse. Names ending
                // in a letter are left unchanged.
                if (Int32.TryParse(element.FieldName.Substring(element.FieldName.Length - 2), out number) || Int32.TryParse(element.FieldName.Substring(element.FieldName.Length - 1), out number))
                {
                    // Names whose number parses to 2, such as the P_2 added by AddUPO, get no
                    // suffix and leave the section and previous number untouched.
                    if (number != 2) //cit/wz.version3 field P_B252
                    {
                        // The section is the first three characters, so P_14 falls into section
                        // "P_1", resets the counter and becomes P_14_1.
                        newSection = element.FieldName.Substring(0, 3);

                        if (newSection != oldSection)
                        {
                            oldSection = newSection;
                            renumber = 1;
                        }
                        else
                        {
                            // A drop in field number marks the start of the next repeated row in
                            // the same section.
                            if (number < oldNumber)
                            {
                                renumber++;
                            }
                        }
                        oldNumber = number;
                        element.FieldName = element.FieldName + "_" + renumber.ToString();
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Renames, in place, only fields whose first three characters equal sectionName and whose
        /// remainder parses as an integer, adding the row index. Example for "P_D": P_D21, P_D22,
        /// P_D25, P_D21, P_D22 become P_D21_1, P_D22_1, P_D25_1, P_D21_2, P_D22_2. Fields outside
        /// the section keep their names and do not affect the counter.
        /// </summary>
        private void RenumberDuplicatedFieldsXXXSection(List<PDFFieldValue> list, string sectionName)
        {
            int renumber = 1;
            int oldNumber = 0;
            int number = 0;

            foreach (var element in list)
            {
                // Substring(0, 3) needs names of at least three characters; every name in the list
                // is checked.
                if (element.FieldName.Substring(0, 3) == sectionName)
                {
                    // Names like P_D25A do not parse and are skipped, which is why the
                    // country-code field is renamed to P_D25 before paging.
                    if (Int32.TryParse(element.FieldName.Substring(3), out number))
                    {
                        if (number < oldNumber)
                        {
                            renumber++;
                        }

                        oldNumber = number;
                        element.FieldName = element.FieldName + "_" + renumber.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Gives every name that occurs more than once a 1-based suffix in list order, and leaves
        /// single names unchanged. Example: P_10, P_11, P_10 become P_10_1, P_11, P_10_2.
        /// </summary>
        private List<PDFFieldValue> RenumberDuplicatedFieldsDefault(List<PDFFieldValue> list)
        {
            // GroupBy buffers the whole list when the loop starts, so renaming inside the loop
            // does not change which names are treated as duplicates.
            foreach (var duplicate in list.GroupBy(x => x.FieldName).Where(group => group.Count() > 1).Select(group => group.Key))
            {
                var duplicateRow = 1;
                //Increase Index from 1 until the end of Duplicate appearances
                foreach (var element in (list.Where(x => x.FieldName == duplicate)))
                {
                    element.FieldName = element.FieldName + "_" + duplicateRow.ToString();
                    duplicateRow++;
                }
            }
            return list;
        }

        #region Get values from .xsd files
        /// <summary>
        /// Loads KodyUrzedowSkarbowych.xsd from Resources\Declarations beside the entry assembly on
        /// every call. It returns the documentation text of the enumeration whose value attribute
        /// equals the code, or an empty string when no match or no documentation exists.
        /// </summary>
        private string GetTaxOfficeName(string taxOfficeCode)
        {
            var taxOfficesFile = XDocument.Load(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\Resources\Declarations\KodyUrzedowSkarbowych.xsd");

            string taxOfficeName = String.Empty;

            // Every enumeration element is expected to have a value attribute; reading it on one
            // that lacks it throws.
            var taxOfficeElement = taxOfficesFile.Descendants().Where(x => x.Name.LocalName == "enumeration").ToList()
                                    .Where(x => x.Attribute("value").Value == taxOfficeCode).FirstOrDefault();
            if (taxOfficeElement != null)
            {
                var taxOfficeDescriptionElement = taxOfficeElement.Descendants().Where(x => x.Name.LocalName == "documentation").FirstOrDefault();
                taxOfficeName = taxOfficeDescriptionElement != null ? taxOfficeDescriptionElement.Value : String.Empty;
            }
            return taxOfficeName;

        }

        /// <summary>
        /// Same lookup as GetTaxOfficeName against KodyKrajow.xsd; a null code returns an empty
        /// string without loading the file, and an unmatched code also gives an empty string.
        /// </summary>
        private string GetCountryByCode(string countryCode)
        {
            if(countryCode == null)
            {
                return String.Empty;
            }
            var coutriesFile = XDocument.Load(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\Resources\Declarations\KodyKrajow.xsd");

            string countryName = String.Empty;

            var countryElement = coutriesFile.Descendants().Where(x => x.Name.LocalName == "enumeration").ToList()
                                    .Where(x => x.Attribute("value").Value == countryCode).FirstOrDefault();
            if (countryElement != null)
            {
                // A matched enumeration without documentation makes the result null rather than
                // empty.
                countryName = countryElement.Descendants().Where(x => x.Name.LocalName == "documentation").FirstOrDefault()?.Value;
            }
            return countryName;

        }
        #endregion

        /// <summary>
        /// Resolve EUROSTAT issue for some PDF filling libraries
        /// </summary>
        /// <param name="pdfFields"></param>
        /// <param name="localName"></param>
        /// <param name="declarationVersion"></param>
        /// <returns></returns>
        private List<PDFFieldValue> ResolveEUROSTATIssue(List<PDFFieldValue> pdfFields, string localName, string declarationVersion)
        {
            //'CIT_IP2.v3' and 'CIT_IP2.v4' have problem with the way we are processing PDF combo boxes

            switch (declarationVersion)
            {
                // Removes the first two characters from matching combo-box values when they start
                // with "PL", for example "PL123" becomes "123". Version "3" targets fields
                // starting with P_G43, version "4" those starting with P_G44, and other versions
                // are returned unchanged. The check runs on the renumbered names, which still
                // start with the prefix.
                case "3":
                    pdfFields.Where(x => x.FieldName.StartsWith("P_G43") && x.FieldValue.ToString().StartsWith("PL")).ToList().ForEach(y => y.FieldValue = y.FieldValue.ToString().Substring(2));
                    break;
                case "4":
                    pdfFields.Where(x => x.FieldName.StartsWith("P_G44") && x.FieldValue.ToString().StartsWith("PL")).ToList().ForEach(y => y.FieldValue = y.FieldValue.ToString().Substring(2));
                    break;
            }
            return pdfFields;

        }
        #region ORD-ZU Methods

        /// <summary>
        /// Builds a flat Root with seven typed elements, each taken from the first
        /// DeclarationDataFieldDTO whose FieldNumber matches. Most use StringValue; PelnaNazwa and
        /// P_13 use Description. Names given as plain strings carry no namespace, so the DTO
        /// elements must be un-namespaced, and every DTO must have a FieldNumber child. A missing
        /// value gives an empty element except for NIP, whose Replace calls need a value. NIP drops
        /// "-", spaces and "PL" anywhere in the text, for example "PL 123-456-78" becomes
        /// "12345678".
        /// </summary>
        private XDocument CreateAndFillORDZU(XDocument xDocument)
        {
            return new XDocument(new XElement("Root"
                , new XElement("NIP"
                    , new XAttribute("type", "MultiField")
                    , xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1010").Select(y => y.Element("StringValue").Value).FirstOrDefault().Replace("-", "").Replace(" ", "").Replace("PL", "")
                )
                , new XElement("P_2"
                    , new XAttribute("type", "Text")
                    , xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "60000000").Select(y => y.Element("StringValue").Value).FirstOrDefault()
                )
                , new XElement("PelnaNazwa"
                    , new XAttribute("type", "Text")
                    , xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1050").Select(y => y.Element("Description").Value).FirstOrDefault()
                )
                , new XElement("SkroconaNazwa"
                    , new XAttribute("type", "Text")
                    , xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1060").Select(y => y.Element("StringValue").Value).FirstOrDefault()
                )
                , new XElement("DataUrodzenia"
                    , new XAttribute("type", "Text")
                    , xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1070").Select(y => y.Element("StringValue").Value).FirstOrDefault()
                )
                , new XElement("REGON"
                    , new XAttribute("type", "Text")
                    , xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1080").Select(y => y.Element("StringValue").Value).FirstOrDefault()
                )
                , new XElement("P_13"
                    , new XAttribute("type", "Text")
                    , xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1130").Select(y => y.Element("Description").Value).FirstOrDefault()
                )
            ));
        }
        /// <summary>
        /// Returns a single entry that reuses the chosen DeclarationInfo unchanged and, unlike the
        /// other helpers, stores an XDocument rather than an XElement as DeclarationXML.
        /// </summary>
        private List<EDeclarationData> CreateORDZU(object eDeclarationXML, DeclarationInfo chosenDeclaration)
        {
            List<EDeclarationData> declarationsToProduce = new List<EDeclarationData>();
            // Escaped angle brackets are turned back into markup before parsing, so an embedded
            // escaped document is read as real XML; the "&#x0;" entity is removed because XML does
            // not allow that character.
            var xDocument = XDocument.Parse(eDeclarationXML.ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&#x0;", ""));
            // The source DTO layout is replaced by the Root layout that the ORD-ZU PDF fields
            // expect.
            var newXDocument = CreateAndFillORDZU(xDocument);
            declarationsToProduce.Add(new EDeclarationData()
            {
                DeclarationInfo = chosenDeclaration,
                DeclarationXML = newXDocument
            });

            return declarationsToProduce;
        }
        #endregion
        #region Attachment methods
        /// <summary>
        /// Kraj comes from the first KodKraju in the whole declaration, which must exist or Value
        /// throws.
        /// </summary>
        private void AddAddressHeadquarters(XElement attachment, XDocument eDeclarationXML)
        {
            var divisionCountryCode = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "KodKraju").FirstOrDefault().Value;
            var divisionCountryName = GetCountryByCode(divisionCountryCode);

            attachment.Add(new XElement("Kraj", divisionCountryName));
            // AdresSiedziby already has a parent, so Add copies it; if none is found, Add receives
            // null and adds nothing.
            attachment.Add(eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "AdresSiedziby").FirstOrDefault());
        }

        /// <summary>
        /// The count is written as element text, so 3 becomes IloscFormularzy with value "3".
        /// </summary>
        private void AddNumberOfAttachments(XElement attachment, int counter)
        {
            attachment.Add(new XElement("IloscFormularzy", counter));
        }
        private void AddAttachmentNumber(XElement attachment, int counter)
        {
            attachment.Add(new XElement("NrZalacznika", counter));
        }
        private void AddTaxOfficeCode(XElement attachment, XDocument eDeclarationXML)
        {
            string taxOfficeCode = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "KodUrzedu").FirstOrDefault().Value;
            attachment.Add(new XElement("NazwaUrzedu", GetTaxOfficeName(taxOfficeCode)));
        }
        /// <summary>
        /// AddNIP and the helpers after it copy the first element of that local name anywhere in
        /// the full declaration. A missing element still adds an empty element, so the PDF field
        /// exists but is blank.
        /// </summary>
        private void AddNIP(XElement attachment, XDocument eDeclarationXML)
        {
            var nipValue = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "NIP")?.FirstOrDefault()?.Value.ToString();
            attachment.Add(new XElement("NIP", nipValue));
        }
        private void AddFullName(XElement attachment, XDocument eDeclarationXML)
        {
            var fullNameValue = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "PelnaNazwa")?.FirstOrDefault()?.Value.ToString();
            attachment.Add(new XElement("PelnaNazwa", fullNameValue));
        }
        private void AddDateFrom(XElement attachment, XDocument eDeclarationXML)
        {
            var dateFromValue = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "OkresOd")?.FirstOrDefault()?.Value.ToString();
            attachment.Add(new XElement("OkresOd", dateFromValue));
        }
        private void AddDateTill(XElement attachment, XDocument eDeclarationXML)
        {
            var dateTillValue = eDeclarationXML.Descendants().Where(x => x.Name.LocalName == "OkresDo")?.FirstOrDefault()?.Value.ToString();
            attachment.Add(new XElement("OkresDo", dateTillValue));
        }
        /// <summary>
        /// Copies the first P_2 found anywhere in the declaration into a new P_2 element.
        /// </summary>
        private void AddUPO(XElement attachment, XDocument eDeclarationXML)
        {
            var upoValue = eDeclarationXML.Descendants().Where(x => x.Name.LocalName.ToString() == "P_2")?.FirstOrDefault()?.Value.ToString();
            attachment.Add(new XElement("P_2", upoValue));
        }

        /// <summary>
        /// Unlike AddNIP, this adds nothing when the field is absent. A found element is copied
        /// because it already has a parent, so the original attachment keeps it.
        /// </summary>
        private void AddXelement(XElement combinedElement, XElement attachment, string fieldName)
        {

            XElement fieldElement = attachment.Descendants().Where(x => x.Name.LocalName == fieldName).FirstOrDefault();
            if (fieldElement != null)
            {
                combinedElement.Add(fieldElement);
            }
        }

        /// <summary>
        /// Mutates the passed object, for example "CIT/WZ" becomes "CIT_WZ", so every list entry
        /// holding this reference sees the change; types without '/' such as "CIT-D" are unchanged.
        /// </summary>
        private void ReplaceSlashWithUnderScore(DeclarationInfo attachmentInfo)
        {
            attachmentInfo.DeclarationType = attachmentInfo.DeclarationType.Replace('/', '_');
            attachmentInfo.DeclarationVersion = attachmentInfo.DeclarationVersion.Replace('/', '_');
        }

        /// <summary>
        /// For each row, a first P_D22 of "1", "2" or "8" is replaced with the matching description
        /// text. Any other value, or a missing P_D22, leaves the row unchanged, because a null
        /// switch value matches no case.
        /// </summary>
        private void ReplaceCITPDP22ValueWithDescription(List<XElement> pdDList)
        {
            foreach (var element in pdDList)
            {
                // The value is read once to choose the case, then the element is looked up again
                // to set the text.
                switch (element.Descendants().Where(x => x.Name.LocalName == "P_D22").FirstOrDefault()?.Value)
                {
                    case "1":
                        element.Descendants().Where(x => x.Name.LocalName == "P_D22").FirstOrDefault().SetValue("numer identyfikacyjny TIN");
                        break;
                    case "2":
                        element.Descendants().Where(x => x.Name.LocalName == "P_D22").FirstOrDefault().SetValue("identyfikator ubezpieczeniowy");
                        break;
                    case "8":
                        element.Descendants().Where(x => x.Name.LocalName == "P_D22").FirstOrDefault().SetValue("inny numer identyfikacyjny");
                        break;
                }

            }

        }

        /// <summary>
        /// For each row, the country code in codeFieldName is looked up. The code element is
        /// renamed to fieldName in the row's namespace, and its text is replaced with the country
        /// name. The code element must exist, or Value throws.
        /// </summary>
        private void ReplaceCountryCodeWithCountry(List<XElement> xElement, string codeFieldName, string fieldName)
        {
            foreach (var element in xElement)
            {
                string countryCode = element.Descendants().Where(x => x.Name.LocalName == codeFieldName).FirstOrDefault().Value;
                string countryName = GetCountryByCode(countryCode);
                var ns = element.Name.Namespace;
                // Renaming first lets the next lookup find this element under fieldName, provided
                // no earlier element in the row already has that name.
                element.Descendants().Where(x => x.Name.LocalName == codeFieldName).FirstOrDefault().Name = ns + fieldName;
                element.Descendants().Where(x => x.Name.LocalName == fieldName).FirstOrDefault().SetValue(countryName);
            }
        }
        #endregion

        /// <summary>
        /// The version flag is false as elsewhere, so membership depends on DeclarationInfo
        /// equality with the entries of HandledDeclarations.CIT_8_DeclarationsAndAttachments.
        /// </summary>
        public bool CanPrintDeclaration(string declarationType, string declarationVersion)
        {
            DeclarationInfo chosenDeclaration = new DeclarationInfo(declarationType, declarationVersion, false);
            if (HandledDeclarations.CIT_8_DeclarationsAndAttachments.ToList().Contains(chosenDeclaration))
            {
                return true;
            }
            return false;
        }
    }
}
