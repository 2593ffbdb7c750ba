/*
 * Contract for printing a declaration, either from prepared parameters or from type, version and
 * XML text with an attachments switch. Both overloads report progress as integers and take a
 * cancellation token. CanPrintDeclaration reports whether a type and version are supported.
 */
namespace Lorvomex.Common.PDFCreator
{
    using System;
    using System.Threading;

    public interface IPrintDeclarationService
    {
        void PrintDeclaration(DeclarationPrintParams printParams, System.IProgress<int> progress, CancellationToken cancelationToken);

        void PrintDeclaration(string declarationType, string declarationVersion, string eDeclarationXml, bool withAttachments, System.IProgress<int> progress, CancellationToken cancellationToken);

        bool CanPrintDeclaration(string declarationType, string declarationVersion);
    }
}
