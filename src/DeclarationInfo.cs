/*
 * Describes one declaration form by its type and version codes plus an attachments flag, and makes
 * two instances equal when they name the same form.
 */
using System;
using System.Diagnostics;

namespace Lorvomex.Common.PDFCreator
{
    [DebuggerDisplay("DeclarationType = {DeclarationType}, DeclarationVersion={DeclarationVersion}, IncludeAttachments = {IncludeAttachments}")]
    public class DeclarationInfo : IEquatable<DeclarationInfo>
    {
        public string DeclarationType { get; set; }
        public string DeclarationVersion { get; set; }
        public bool IncludeAttachments { get; set; }

        public DeclarationInfo(string declarationType, string declarationVersion, bool includeAttachments = false)
        {
            this.DeclarationType = declarationType;
            this.DeclarationVersion = declarationVersion;
            this.IncludeAttachments = includeAttachments;
        }

        /// <summary>
        /// Equal when the type and version strings match exactly; IncludeAttachments is ignored, so
        /// ("CIT-8", "34", true) equals ("CIT-8", "34", false).
        /// </summary>
        public bool Equals(DeclarationInfo other)
        {
            return this.DeclarationType == other.DeclarationType && this.DeclarationVersion == other.DeclarationVersion;
        }
    }
}
