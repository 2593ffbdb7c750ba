/*
 * Fixed lists of form type and version pairs, grouped by main return: the CIT-8 family, CIT-8ST
 * and CIT-8E, each with the attachment forms that go with it. Every entry is built with
 * IncludeAttachments left false. Because DeclarationInfo equality ignores that flag, an entry
 * matches any request for the same type and version.
 */
namespace Lorvomex.Common.PDFCreator
{
    public static class HandledDeclarations
    {
        /// <summary>
        /// Several versions are listed per form type, so a type matches only together with one of
        /// these exact version strings, such as "CIT-8" with "30" to "34".
        /// </summary>
        public static readonly DeclarationInfo[] CIT_8_DeclarationsAndAttachments =
        {
            new DeclarationInfo("CIT-8", "30"),
            new DeclarationInfo("CIT-8", "31"),
            new DeclarationInfo("CIT-8", "32"),
            new DeclarationInfo("CIT-8", "33"),
            new DeclarationInfo("CIT-8", "34"),
            new DeclarationInfo("CIT-8/O", "17"),
            new DeclarationInfo("CIT-8/O", "18"),
            new DeclarationInfo("CIT-8/O", "19"),
            new DeclarationInfo("CIT-8/O", "20"),
            new DeclarationInfo("CIT/BR", "8"),
            new DeclarationInfo("CIT/BR", "9"),
            new DeclarationInfo("CIT/BR", "10"),
            new DeclarationInfo("CIT/IP", "3"),
            new DeclarationInfo("CIT/IP", "4"),
            new DeclarationInfo("CIT/IP", "5"),
            new DeclarationInfo("CIT/WZ", "2"),
            new DeclarationInfo("CIT/WZ", "3"),
            new DeclarationInfo("CIT/KW", "2"),
            new DeclarationInfo("CIT/KW", "3"),
            new DeclarationInfo("CIT/KW", "4"),
            new DeclarationInfo("CIT-D", "7"),
            new DeclarationInfo("CIT-D", "8"),
            new DeclarationInfo("ORD-ZU", "2"),
            new DeclarationInfo("ORD-ZU", "3"),
            new DeclarationInfo("CIT/PD", "1"),
            new DeclarationInfo("CIT/PD", "2"),
            new DeclarationInfo("CIT/M", "1"),
            new DeclarationInfo("CIT/M", "2")
        };

        /// <summary>
        /// ORD-ZU versions 3 and 2 appear both here and in the CIT-8 list; only version 3 appears
        /// in the CIT-8E list.
        /// </summary>
        public static readonly DeclarationInfo[] CIT_8ST_DeclarationsAndAttachments =
        {
            new DeclarationInfo("CIT-8ST", "1"),
            new DeclarationInfo("ORD-ZU", "3"),
            new DeclarationInfo("ORD-ZU", "2")
        };

        public static readonly DeclarationInfo[] CIT_8E_DeclarationsAndAttachments =
        {
            new DeclarationInfo("CIT-8E", "3"),
            new DeclarationInfo("CIT-8E", "4"),
            new DeclarationInfo("CIT/EZ", "3"),
            new DeclarationInfo("ORD-ZU", "3")
        };
    }
}
