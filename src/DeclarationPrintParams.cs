/*
 * Input for batch printing: the ordered declarations, an attachments flag, and whether output
 * splits per declaration.
 */
namespace Lorvomex.Common.PDFCreator
{
    public class DeclarationPrintParams
    {
        public DeclarationPrintParams()
        {
        }

        public DeclarationToPrint[] Declarations { get; set; }
        public bool IncludeAttachments { get; set; }
        public bool PrintSeparately { get; set; }
    }
}
