/*
 * Runs declaration printing in the background behind a floating progress window. Each entry point
 * resolves the progress view and wires a progress reporter and a cancellation source into its view
 * model. It then optionally asks about attachments, starts the print service on the thread pool
 * and shows the window. Both overloads follow the same steps and differ only in which print
 * service overload they call.
 */
using System;
using Lorvomex.Common.PDFCreator.DTO;
using Lorvomex.Common.PDFCreator.Views;
using Sage.PL.Common.Interfaces;
using Sage.PL.Navigation.Interfaces;
using System.Threading.Tasks;
using Unity;
using Sage.PL.App.Interfaces.Enums;
using System.Windows.Controls;
using System.Threading;

namespace Lorvomex.Common.PDFCreator
{
    public class PrintDeclarationServiceUI : IPrintDeclarationServiceUI
    {
        readonly IUnityContainer container;
        readonly IShellNavigator2 shellNavigator;
        readonly IShowMessage showMessage;
        readonly IPrintDeclarationService printDeclarationService;

        // All classes in that class have public contructors so you can safely reference them with concrete types.
        // This design is specific to this class.
        public PrintDeclarationServiceUI(IUnityContainer container, IShellNavigator2 shellNavigator, IShowMessage showMessage, IPrintDeclarationService printDeclarationService)
        {
            this.shellNavigator = shellNavigator;
            this.container = container;
            this.showMessage = showMessage;
            this.printDeclarationService = printDeclarationService;
        }

        public void PrintDeclarationWithUI(string declarationType, string declarationVersion, string eDeclarationXml, bool includeAttachments)
        {
            PrintingProgressBarView view = container.Resolve<PrintingProgressBarView>();
            DeclarationProgress progress = new DeclarationProgress();
            CancellationTokenSource cancelationTokenSource = new CancellationTokenSource();
            // The view model gets the same reporter and token source that the print job uses, so
            // its progress display and cancel act on this job.
            view.viewModel.SetupProgress(progress, cancelationTokenSource);

            // The attachments question is asked only when attachments were requested, on the
            // calling thread before the job starts; answering No turns them off.
            includeAttachments = includeAttachments && AskIfPrintAttachments();

            // Any exception, including cancellation, is shown as an error message and ends the
            // view's work. On success this method does not call WorkFinished itself.
            Task.Run(() =>
            {
                try
                {
                    printDeclarationService.PrintDeclaration(declarationType, declarationVersion, eDeclarationXml, includeAttachments, progress, cancelationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    showMessage.ShowError(ex.Message);
                    view.viewModel.WorkFinished();
                }
            }, cancelationTokenSource.Token);
            // The window is shown after the job is queued, so printing may already be running.
            shellNavigator.ShowWindow(view, new OpenViewParams { Title = "Wydruk deklaracji", WindowLayoutType = WindowLayoutType.FloatingWindow });
        }

        public void PrintDeclarationWithUI(DeclarationPrintParams printParams)
        {
            PrintingProgressBarView view = container.Resolve<PrintingProgressBarView>();
            DeclarationProgress progress = new DeclarationProgress();
            CancellationTokenSource cancelationTokenSource = new CancellationTokenSource();
            view.viewModel.SetupProgress(progress, cancelationTokenSource);

            // The caller's params object is changed in place.
            printParams.IncludeAttachments = printParams.IncludeAttachments && AskIfPrintAttachments();

            Task.Run(() =>
            {
                try
                {
                    printDeclarationService.PrintDeclaration(printParams, progress, cancelationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    showMessage.ShowError(ex.Message);
                    view.viewModel.WorkFinished();
                }
            }, cancelationTokenSource.Token);
            shellNavigator.ShowWindow(view, new OpenViewParams { Title = "Wydruk deklaracji", WindowLayoutType = WindowLayoutType.FloatingWindow });
        }

        private bool AskIfPrintAttachments()
        {
            if (showMessage.ShowQuestion("Czy wydrukować załączniki?") == MessageResult.Yes)
                return true;
            else
                return false;
        }
    }
}
