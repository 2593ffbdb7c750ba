/*
 * Holds the printing progress shown by the progress bar view and tells the view when to close.
 * SetupProgress subscribes to a DeclarationProgress, and each report is copied into ProgressValue.
 * Reaching 100 schedules WorkFinished one second later.
 */
using Lorvomex.Common.PDFCreator.DTO;
using Sage.PL.Common.Wpf.ViewModel;
using System;
using System.Threading;
using System.Threading.Tasks;
using Lorvomex.Common.PDFCreator.Views;

namespace Lorvomex.Common.PDFCreator.ViewModels
{
    public class PrintingProgressBarViewModel : ViewModelBase
    {
        internal DeclarationProgress declarationProgress;
        int progressValue;
        internal CancellationTokenSource cancellationTokenSource;
        public int ProgressValue
        {
            get => progressValue;
            set
            {
                if (progressValue != value)
                {
                    progressValue = value;
                    OnPropertyChanged(nameof(ProgressValue));
                }
            }
        }

        public Action WorkFinished { get; set; }
        public PrintingProgressBarViewModel()
        {

        }

        internal void SetupProgress(DeclarationProgress declarationProgress, CancellationTokenSource tokenSource)
        {
            this.declarationProgress = declarationProgress;
            this.cancellationTokenSource = tokenSource;
            declarationProgress.ProgressChanged += DeclarationProgress_ProgressChanged;
        }

        private void DeclarationProgress_ProgressChanged(object sender, EventArgs e)
        {
            ProgressValue = declarationProgress.Progress;

            // Every report of 100 schedules its own call, and WorkFinished must be set by then or
            // the continuation throws. The call may run off the UI thread, which the view handles
            // through its Dispatcher.
            if (ProgressValue == 100)
            {
                Task.Delay(1000).ContinueWith(_ =>
                {
                    WorkFinished.Invoke();
                });
            }

        }
    }
}
