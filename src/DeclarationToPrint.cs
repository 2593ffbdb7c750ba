/*
 * Identifies one declaration instance to print by form type, version and numeric id, with a
 * fragment flag that keeps it in the same document as the entry before it.
 */
using System;
using System.Diagnostics;

namespace Lorvomex.Common.PDFCreator
{
    [DebuggerDisplay("DeclarationType = {DeclarationType}, DeclarationVersion={DeclarationVersion}, DeclarationId = {DeclarationId}, OccurenceNumber = {OccurenceNumber}")]
    public class DeclarationToPrint
    {
        public string DeclarationType { get; set; }
        public string DeclarationVersion { get; set; }
        public Int32 DeclarationId { get; set; }
        public Int32 OccurenceNumber { get; set; }
        /// <summary>
        /// When the batch prints separately, a fragment entry never starts a new output document.
        /// </summary>
        public bool IsFragment { get; set; }

        public DeclarationToPrint(string declarationType, string declarationVersion, Int32 declarationId)
        {
            DeclarationType = declarationType;
            DeclarationVersion = declarationVersion;
            DeclarationId = declarationId;
        }

        public DeclarationToPrint()
        {
        }
    }
}
