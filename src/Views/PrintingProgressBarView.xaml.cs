/*
 * Displays the printing progress and closes its hosting window when the view model reports
 * completion or the user cancels.
 */
using Lorvomex.Common.PDFCreator.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Lorvomex.Common.PDFCreator.Views
{
    /// <summary>
    /// Logika interakcji dla klasy PrintingProgressBarView.xaml
    /// </summary>
    public partial class PrintingProgressBarView : UserControl
    {
        public PrintingProgressBarViewModel viewModel;
        public PrintingProgressBarView(PrintingProgressBarViewModel viewModel)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            // This is set in the constructor, before any progress can reach 100, since the view
            // model calls WorkFinished without a null check.
            viewModel.WorkFinished = CloseViewAfterFinishing;
            InitializeComponent();
        }

        private void CloseViewAfterFinishing()
        {
            // WorkFinished runs on a continuation thread, so closing is sent to the UI thread.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                CloseView();
            }));
        }

        private void CloseView()
        {
            var parentWindow = Window.GetWindow(this);
            // Does nothing when the view is not inside a window.
            parentWindow?.Close();
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.cancellationTokenSource?.Cancel();
            CloseView();
        }
    }
}
