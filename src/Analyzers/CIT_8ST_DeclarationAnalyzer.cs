/*
 * Turns a CIT-8ST e-declaration XML string into a list of flat XML documents, each paired with the
 * DeclarationInfo it prints as. Each document is a Root element of named fields tagged with a type
 * attribute. SplitEDeclarationIntoMainAndAttachments first checks the requested type against
 * HandledDeclarations. CreateCIT8ST then parses the input once and calls the CreateAndFill
 * builders, which look up values in DeclarationDataFieldDTO elements by FieldNumber. Establishment
 * lists are split into pages of 8 section E entries per CIT-8ST document and 5 section B entries
 * per CIT-A attachment, and header fields are repeated on every page. For CIT-8ST the list holds
 * the main pages first, then the CIT-A pages, then ORD-ZU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Lorvomex.Common.PDFCreator.Analyzers
{
    /// <summary>
    /// Implements IDeclarationAnalyzer only through CanPrintDeclaration and
    /// SplitEDeclarationIntoMainAndAttachments; GetPDFFieldValues is not supported.
    /// </summary>
    public class CIT_8ST_DeclarationAnalyzer : IDeclarationAnalyzer
    {
        #region Variables

        /// <summary>
        /// Maximum number of section E establishments placed in one CIT-8ST document; further ones
        /// start a new document that again carries sections A–D and F.
        /// </summary>
        int CIT8STNumberOfEstablishments = 8;
        /// <summary>
        /// Maximum number of section B entries per CIT-A attachment document, and also the divisor
        /// used to work out the total attachment count.
        /// </summary>
        int CITANumberOfEstablishments = 5;
        #endregion

        #region Public methods

        /// <summary>
        /// Returns true only when a DeclarationInfo built from the type and version is found in
        /// HandledDeclarations.CIT_8ST_DeclarationsAndAttachments, so the match follows
        /// DeclarationInfo's own equality.
        /// </summary>
        public bool CanPrintDeclaration(string declarationType, string declarationVersion)
        {
            DeclarationInfo declarationInfo = new DeclarationInfo(declarationType, declarationVersion);
            if (HandledDeclarations.CIT_8ST_DeclarationsAndAttachments.ToList().Contains(declarationInfo))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always throws NotSupportedException; this analyzer produces whole XML documents through
        /// SplitEDeclarationIntoMainAndAttachments instead of field value lists.
        /// </summary>
        public List<PDFFieldValue> GetPDFFieldValues(XElement eDeclarationXml, DeclarationInfo chosenDeclaration)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unhandled type and version pairs yield an empty list rather than an exception.
        /// </summary>
        public List<EDeclarationData> SplitEDeclarationIntoMainAndAttachments(string eDeclarationXml, DeclarationInfo chosenDeclaration)
        {
            if (CanPrintDeclaration(chosenDeclaration.DeclarationType, chosenDeclaration.DeclarationVersion))
            {
                return CreateCIT8ST(eDeclarationXml, chosenDeclaration);
            }
            return new List<EDeclarationData>();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Builds the output for the chosen type: CIT-8ST gives main pages plus optional
        /// attachments, ORD-ZU gives one ORD-ZU document, and any other handled type gives an empty
        /// list.
        /// </summary>
        private List<EDeclarationData> CreateCIT8ST(string eDeclarationXML, DeclarationInfo chosenDeclaration)
        {
            List<EDeclarationData> eDeclarationDataList = new List<EDeclarationData>();
            // Replacing &lt; and &gt; turns escaped embedded XML into real elements, so the DTO
            // and section elements below become reachable through Descendants; the two removed
            // sequences are dropped before parsing. If the resulting text is not well-formed XML,
            // XDocument.Parse throws an XmlException.
            XDocument xDocument = XDocument.Parse(eDeclarationXML.ToString().Replace("&lt;", "<")
                  .Replace("&gt;", ">").Replace("&#x0;", "")
                    .Replace("&amp;#x00;", ""));

            if (chosenDeclaration.DeclarationType == "CIT-8ST") //Gdy drukujemy jakąkolwiek deklarację z zawartości pliku CIT-8ST, powinny iść wszystkie 4 deklaracje (CIT8ST, CITA, ORDZU)
            {
                //CIT8ST Main
                IEnumerable<XElement> cit8stSectionE = xDocument.Descendants("CIT_ST_DeclarationPartE");
                // Without establishments, a single main document with only sections A–D and F is
                // produced.
                if (cit8stSectionE.Count() == 0)
                {
                    XDocument cit8st = CreateAndFillSectionAD(xDocument);
                    CreateAndFillSectionF(cit8st, xDocument);
                    eDeclarationDataList.Add(new EDeclarationData { DeclarationInfo = chosenDeclaration, DeclarationXML = cit8st });
                }
                else
                {
                    int counter = 1;
                    // The loop steps a page at a time: the body adds CIT8STNumberOfEstablishments
                    // - 1 to i, so together with i++ each pass starts at 0, 8, 16 and so on, while
                    // counter is the 1-based page number.
                    for (int i = 0; i < cit8stSectionE.Count(); i++)
                    {
                        XDocument cit8st = CreateAndFillSectionAD(xDocument);
                        // count is a full page of 8 unless this page reaches the end; with 19
                        // establishments pages 1 and 2 get 8 and page 3 gets 19 - 16 = 3, and with
                        // exactly 16 page 2 gets 16 - 8 = 8.
                        int count = counter * CIT8STNumberOfEstablishments < cit8stSectionE.Count() ? CIT8STNumberOfEstablishments : cit8stSectionE.Count() - ((counter - 1) * CIT8STNumberOfEstablishments);
                        CreateAndFillSectionE(cit8st, cit8stSectionE, count, i);
                        CreateAndFillSectionF(cit8st, xDocument);
                        // Every page carries the same chosenDeclaration, so pages differ only by
                        // their position in the list.
                        eDeclarationDataList.Add(new EDeclarationData { DeclarationInfo = chosenDeclaration, DeclarationXML = cit8st });
                        i += CIT8STNumberOfEstablishments - 1;
                        counter++;
                    }
                }
                // Each attachment kind depends on a field of the main declaration: CIT-A when
                // field 1170 CheckValue is "1", and ORD-ZU when field 1060 CheckValue is "2". If
                // no DTO has that number, FirstOrDefault gives null and the attachment is skipped.
                if (chosenDeclaration.IncludeAttachments)
                {
                    // Every DeclarationDataFieldDTO must have a FieldNumber child, and the
                    // matching one must have a CheckValue child, or the Value access throws a
                    // NullReferenceException.
                    if (xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1170").Select(y => y.Element("CheckValue").Value).FirstOrDefault() == "1")
                    {
                        IEnumerable<XElement> citaSectionB = xDocument.Descendants("CIT_ST_DeclarationPartB");
                        DeclarationInfo citaDeclarationInfo = new DeclarationInfo("CIT_A", "1");
                        // With no section B entries, one CIT-A is still produced with only its
                        // header fields, labelled as 1 of 1; the loop below then does not run.
                        if (citaSectionB.Count() == 0)
                        {
                            eDeclarationDataList.Add(new EDeclarationData { DeclarationInfo = citaDeclarationInfo, DeclarationXML = CreateAndFillCITA(xDocument, citaSectionB, 0, 0, 1, 1) });
                        }
                        int counter = 1;
                        // Uses the same paging as the main document with five entries per
                        // attachment; counter is the 1-based attachment number.
                        for (int i = 0; i < citaSectionB.Count(); i++)
                        {
                            int count = counter * CITANumberOfEstablishments < citaSectionB.Count() ? CITANumberOfEstablishments : citaSectionB.Count() - ((counter - 1) * CITANumberOfEstablishments);
                            int attachmentNumber = counter;
                            // attachmentCount is the ceiling of entries divided by 5: 12 entries
                            // give 2.4, which rounds to 2, and since 2.4 > 2 the result is 3,
                            // while 10 entries give 2.0 and stay 2. An integer divided by 5 never
                            // ends in .5, so the rounding mode cannot change the result.
                            int attachmentCount = (double)citaSectionB.Count() / CITANumberOfEstablishments > (int)Math.Round((double)citaSectionB.Count() / CITANumberOfEstablishments, 0) ? (int)Math.Round((double)citaSectionB.Count() / CITANumberOfEstablishments, 0) + 1 : (int)Math.Round((double)citaSectionB.Count() / CITANumberOfEstablishments, 0);
                            // The page number and the total are passed to the parameters named
                            // attachmentCount and citaCount respectively.
                            eDeclarationDataList.Add(new EDeclarationData { DeclarationInfo = citaDeclarationInfo, DeclarationXML = CreateAndFillCITA(xDocument, citaSectionB, count, i, attachmentNumber, attachmentCount) });
                            i += CITANumberOfEstablishments - 1;
                            counter++;
                        }
                    }
                    if (xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1060").Select(y => y.Element("CheckValue").Value).FirstOrDefault() == "2")
                    {
                        // The ORD-ZU element is wrapped in a document of its own, so
                        // CreateAndFillORDZU reads only the DTOs inside it. An XDocument allows a
                        // single root element, so this expects at most one ORD-ZU element.
                        IEnumerable<XElement> zuSection = xDocument.Descendants("ORD-ZU");
                        if (zuSection.Count() > 0)
                        {
                            DeclarationInfo zuDeclarationInfo = new DeclarationInfo("ORD-ZU", "3");
                            eDeclarationDataList.Add(new EDeclarationData { DeclarationInfo = zuDeclarationInfo, DeclarationXML = CreateAndFillORDZU(new XDocument(zuSection)) });
                        }
                    }
                }
            }
            // Requesting ORD-ZU directly builds one document from the whole parsed input; this
            // check is separate from the CIT-8ST branch, which reaches ORD-ZU only as an
            // attachment.
            if (chosenDeclaration.DeclarationType == "ORD-ZU")
            {
                eDeclarationDataList.Add(new EDeclarationData { DeclarationInfo = chosenDeclaration, DeclarationXML = CreateAndFillORDZU(xDocument) });
            }
            return eDeclarationDataList;
        }
        #endregion

        #region CreateAndFill

        #region CIT-8ST

        /// <summary>
        /// Builds header sections A–D as a new Root. Each value is the first DTO matching a
        /// FieldNumber, read from StringValue, IntegerValue, CheckValue or Description depending on
        /// the field. A missing field gives null and leaves that element empty, except for NIP,
        /// where Replace on null throws. NIP drops dashes, spaces and "PL", so "PL 12-34" becomes
        /// "1234". The reference number, house number and apartment number print empty when their
        /// value is "0".
        /// </summary>
        private XDocument CreateAndFillSectionAD(XDocument xDocument)
        {
            // CelZlozenia and CzyCITA hold the raw CheckValue of fields 1060 and 1170, the same
            // values CreateCIT8ST tests to decide on the ORD-ZU and CIT-A attachments. Each
            // matching DTO must contain the child element being read, or its Value access throws.
            return new XDocument(new XElement("Root",
                                        new XElement("NIP", new XAttribute("type", "MultiField"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1010").Select(y => y.Element("StringValue").Value).FirstOrDefault().Replace("-", "").Replace(" ", "").Replace("PL", "")),
                                        new XElement("NumerReferencyjny", new XAttribute("type", "Text"), xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "60000000").Select(y => y.Element("StringValue").Value).FirstOrDefault() == "0" ? "" : xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "60000000").Select(y => y.Element("StringValue").Value).FirstOrDefault()), //jeżeli pola 60000000 nie ma to nie drukować
                                        new XElement("Okres", new XAttribute("type", "MultiField"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1040").Select(y => y.Element("IntegerValue").Value).FirstOrDefault()),
                                        new XElement("NazwaUrzedu", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1050").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("CelZlozenia", new XAttribute("type", "CheckBox"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1060").Select(y => y.Element("CheckValue").Value).FirstOrDefault()),
                                        new XElement("PelnaNazwa", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1070").Select(y => y.Element("Description").Value).FirstOrDefault()),
                                        new XElement("KodKraju", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1080").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("Wojewodztwo", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1090").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("Powiat", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1100").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("Gmina", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1110").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("Ulica", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1120").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("NrDomu", new XAttribute("type", "Text"), xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1130").Select(y => y.Element("StringValue").Value).FirstOrDefault() == "0" ? "" : xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1130").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("NrLokalu", new XAttribute("type", "Text"), xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1140").Select(y => y.Element("StringValue").Value).FirstOrDefault() == "0" ? "" : xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1140").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("Miejscowosc", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1150").Select(y => y.Element("StringValue").Value).FirstOrDefault()), //Musi to byc kontrolka type text, CodedLocality ma być jedno pole
                                        new XElement("KodPocztowy", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1160").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("CzyCITA", new XAttribute("type", "CheckBox"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1170").Select(y => y.Element("CheckValue").Value).FirstOrDefault()),
                                        new XElement("LiczbaZatrudnionych", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1180").Select(y => y.Element("IntegerValue").Value).FirstOrDefault())
                                        ));
        }

        /// <summary>
        /// Appends count groups of seven establishment fields, numbered _1 to _count, reading
        /// entries from elementIndex onward; on page 3 of 19, elementIndex 16 and count 3 map
        /// entries 16, 17 and 18 to _1, _2 and _3. Every entry needs Province, District, Commune,
        /// CommuneCode, FullName, NIP and EmployeesNumber children, or Value throws. It runs
        /// between sections A–D and F, so these fields sit between them in the Root.
        /// </summary>
        private void CreateAndFillSectionE(XDocument cit8st, IEnumerable<XElement> cit8stSectionE, int count, int elementIndex)
        {
            for (int i = 1; i <= count; i++)
            {
                cit8st.Root.Add(new XElement("Wojewodztwo_" + i, new XAttribute("type", "Text"), cit8stSectionE.ElementAt(elementIndex + i - 1).Element("Province").Value),
                                new XElement("Powiat_" + i, new XAttribute("type", "Text"), cit8stSectionE.ElementAt(elementIndex + i - 1).Element("District").Value),
                                new XElement("Gmina_" + i, new XAttribute("type", "Text"), cit8stSectionE.ElementAt(elementIndex + i - 1).Element("Commune").Value),
                                new XElement("NrGminy_" + i, new XAttribute("type", "Text"), cit8stSectionE.ElementAt(elementIndex + i - 1).Element("CommuneCode").Value),
                                new XElement("NazwaZakladu_" + i, new XAttribute("type", "Text"), cit8stSectionE.ElementAt(elementIndex + i - 1).Element("FullName").Value),
                                new XElement("NIPZakladu_" + i, new XAttribute("type", "Text"), cit8stSectionE.ElementAt(elementIndex + i - 1).Element("NIP").Value),
                                new XElement("LiczbaZatrudnionych_" + i, new XAttribute("type", "Text"), cit8stSectionE.ElementAt(elementIndex + i - 1).Element("EmployeesNumber").Value)
                                );
            }
        }

        /// <summary>
        /// Appends section F, the name from field 1750 and the date from field 1760 DateValue; it
        /// runs last, so these are the final elements of the Root.
        /// </summary>
        private void CreateAndFillSectionF(XDocument cit8st, XDocument xDocument)
        {
            cit8st.Root.Add(new XElement("ImieNazwiskoOsoby", new XAttribute("type", "Text"),
                                        xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1750").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                        new XElement("DataWypelnienia", new XAttribute("type", "MultiFieldDate"),
                                        xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1760").Select(y => y.Element("DateValue").Value).FirstOrDefault())
                                        );
        }
        #endregion

        #region CITA

        /// <summary>
        /// Builds one CIT-A page from the main declaration's NIP (field 1010, cleaned as in section
        /// A) and full name (field 1070), plus the page label. It then adds count establishments
        /// starting at elementIndex as groups B{i}_4 to B{i}_16.
        /// </summary>
        private XDocument CreateAndFillCITA(XDocument xDocument, IEnumerable<XElement> citaSectionB, int count, int elementIndex, int attachmentCount, int citaCount)
        {
            // LiczbaZalacznikow joins two zero-padded two-digit numbers, first the value passed as
            // attachmentCount and then citaCount, so page 2 of 3 gives "0203"; values of 100 or
            // more produce extra digits.
            XDocument citAttachment = new XDocument(new XElement("Root",
                                        new XElement("NIP", new XAttribute("type", "MultiField"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1010").Select(y => y.Element("StringValue").Value).FirstOrDefault().Replace("-", "").Replace(" ", "").Replace("PL", "")),
                                        new XElement("LiczbaZalacznikow", new XAttribute("type", "MultiField"), attachmentCount.ToString("D2") + citaCount.ToString("D2")),
                                        new XElement("PelnaNazwa", new XAttribute("type", "Text"),
                                            xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1070").Select(y => y.Element("Description").Value).FirstOrDefault()) //Tutaj będzie wypełnione bo opcja CIT i CITA jest tylko dla VAT
                                        ));
            // Entry elementIndex + i - 1 fills group B{i}, so a second page with elementIndex 5
            // and count 5 puts entries 5 to 9 into B1 to B5. B{i}_8 is always the fixed text
            // "Polska" rather than an input value. Every other child read here must exist on the
            // entry, or Value throws.
            for (int i = 1; i <= count; i++)
            {
                citAttachment.Root.Add(
                                new XElement("B" + i + "_4", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("FullName").Value),
                                new XElement("B" + i + "_5", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("ShortName").Value),
                                new XElement("B" + i + "_6", new XAttribute("type", "MultiField"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("NIP").Value),
                                new XElement("B" + i + "_7", new XAttribute("type", "MultiFieldDate"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("StartDate").Value),
                                new XElement("B" + i + "_8", new XAttribute("type", "Text"),
                                    "Polska"),
                                new XElement("B" + i + "_9", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("Province").Value),
                                new XElement("B" + i + "_10", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("District").Value),
                                new XElement("B" + i + "_11", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("Commune").Value),
                                new XElement("B" + i + "_12", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("Street").Value),
                                new XElement("B" + i + "_13", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("HouseNo").Value),
                                new XElement("B" + i + "_14", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("ApartmentNo").Value),
                                new XElement("B" + i + "_15", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("Place").Value),
                                new XElement("B" + i + "_16", new XAttribute("type", "Text"),
                                    citaSectionB.ElementAt(elementIndex + i - 1).Element("PostCode").Value)
                                    );
            }
            return citAttachment;
        }
        #endregion

        #region ORDZU

        /// <summary>
        /// Reads whatever document it is given: the whole input when ORD-ZU is requested directly,
        /// or only the wrapped ORD-ZU element when it is a CIT-8ST attachment. Field numbers map
        /// differently from CreateAndFillSectionAD; for example, 1050 Description is the full name
        /// and 1060 StringValue is the short name. Field 60000000 prints even when it is "0". Field
        /// 1010 must be present, since Replace on null throws.
        /// </summary>
        private XDocument CreateAndFillORDZU(XDocument xDocument)
        {
            return new XDocument(new XElement("Root",
                                   new XElement("NIP", new XAttribute("type", "MultiField"),
                                       xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1010").Select(y => y.Element("StringValue").Value).FirstOrDefault().Replace("-", "").Replace(" ", "").Replace("PL", "")),
                                   new XElement("P_2", new XAttribute("type", "Text"),
                                       xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "60000000").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                   new XElement("PelnaNazwa", new XAttribute("type", "Text"),
                                       xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1050").Select(y => y.Element("Description").Value).FirstOrDefault()),
                                   new XElement("SkroconaNazwa", new XAttribute("type", "Text"),
                                       xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1060").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                   new XElement("DataUrodzenia", new XAttribute("type", "Text"),
                                       xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1070").Select(y => y.Element("StringValue").Value).FirstOrDefault()), //Musi być Text, nie Date, jako string ma być zapisana wartość
                                   new XElement("REGON", new XAttribute("type", "Text"),
                                       xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1080").Select(y => y.Element("StringValue").Value).FirstOrDefault()),
                                   new XElement("P_13", new XAttribute("type", "Text"),
                                       xDocument.Descendants("DeclarationDataFieldDTO").Where(x => x.Element("FieldNumber").Value == "1130").Select(y => y.Element("Description").Value).FirstOrDefault())
                                   ));
        }
        #endregion

        #endregion
    }
}
