/*
 * Builds a Unity container the way the host does and prints declarations through it. It registers
 * a console logger and, for batch runs, a repository over an XML data file, then runs
 * PDFCreatorInitializer.Setup and resolves the print service. In "edeclaration" mode it prints one
 * e-declaration passed as text; in "batch" mode it prints the declarations whose IDs are listed.
 * The exit code is 2 for bad usage, 1 for an unsupported declaration or any exception, and 0
 * otherwise.
 */
using System;
using System.Linq;
using System.Threading;
using Lorvomex.Common.PDFCreator;
using Lorvomex.Common.PDFCreator.DTO;
using Sage.PL.Common.Interfaces;
using Stubs;
using Unity;

namespace Example
{
    /// <summary>
    /// Example host: prints an e-declaration or a batch of declarations from the host's data.
    /// </summary>
    static class Program
    {
        const string Usage = "usage: Example edeclaration TYPE VERSION E-DECLARATION [attachments]\n" +
                             "       Example batch DATA-FILE ID[,ID...] [separately] [attachments]";

        static int Main(string[] args)
        {
            // "batch" needs the data file and the IDs, so it needs 3 arguments; "edeclaration"
            // needs TYPE, VERSION and the XML, so it needs 4. For example, "edeclaration CIT-8 34"
            // has only 3 and is rejected.
            if (args.Length < 3 || (args[0] != "edeclaration" && args[0] != "batch") || (args[0] == "edeclaration" && args.Length < 4))
            {
                Console.Error.WriteLine(Usage);
                // Exit code 2 keeps bad usage apart from the 1 returned for failed or unsupported
                // prints.
                return 2;
            }

            var host = new UnityDIContainer();
            host.Container.RegisterInstance<ITraceLogger>(new ConsoleTraceLogger());
            // The repository exists only in batch mode, and only the batch branch reads data.
            var data = args[0] == "batch" ? new XmlPrintDeclarationDataRepository(args[1]) : null;
            host.Container.RegisterInstance<IPrintDeclarationDataRepository>(data);
            PDFCreatorInitializer.Setup(host);

            var service = host.Container.Resolve<IPrintDeclarationService>();
            var progress = new DeclarationProgress();
            // The handler reads progress.Progress rather than the event argument, so each report
            // prints as "progress: N%".
            progress.ProgressChanged += (sender, e) => Console.WriteLine("progress: " + progress.Progress + "%");
            try
            {
                if (args[0] == "edeclaration")
                {
                    if (!Supported(service, args[1], args[2]))
                        return 1;
                    // Only the words after the XML are searched for "attachments", and their order
                    // does not matter.
                    service.PrintDeclaration(args[1], args[2], args[3], args.Skip(4).Contains("attachments"), progress, CancellationToken.None);
                }
                else
                {
                    // A non-numeric ID makes int.Parse throw, and an ID that is absent from the
                    // file makes the repository throw. Both are caught below and return 1.
                    var printParams = new DeclarationPrintParams
                    {
                        Declarations = args[2].Split(',').Select(id => data.GetDeclaration(int.Parse(id))).ToArray(),
                        PrintSeparately = args.Skip(3).Contains("separately"),
                        IncludeAttachments = args.Skip(3).Contains("attachments")
                    };
                    // Any stops at the first unsupported declaration, so declarations after it are
                    // neither checked nor reported.
                    if (printParams.Declarations.Any(d => !Supported(service, d.DeclarationType, d.DeclarationVersion)))
                        return 1;
                    service.PrintDeclaration(printParams, progress, CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("error: " + ex.Message);
                return 1;
            }
            return 0;
        }

        static bool Supported(IPrintDeclarationService service, string type, string version)
        {
            // The answer is printed, whatever it is, before it is returned.
            bool supported = service.CanPrintDeclaration(type, version);
            Console.WriteLine(type + " (" + version + ")" + (supported ? " can be printed" : " is not supported"));
            return supported;
        }
    }
}
