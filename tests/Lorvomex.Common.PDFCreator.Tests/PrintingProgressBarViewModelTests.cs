/*
 * Checks that the progress-bar view model copies each DeclarationProgress report into
 * ProgressValue and raises PropertyChanged each time. It calls WorkFinished only after 100 is
 * reported.
 */
using System.Collections.Generic;
using System.Threading;
using Lorvomex.Common.PDFCreator.DTO;
using Lorvomex.Common.PDFCreator.ViewModels;
using Xunit;

namespace Lorvomex.Common.PDFCreator.Tests
{
    public class PrintingProgressBarViewModelTests
    {
        [Fact]
        public void ProgressValueFollowsTheReportsAndWorkFinishesAfter100()
        {
            var finished = new ManualResetEventSlim();
            var changed = new List<string>();
            var viewModel = new PrintingProgressBarViewModel { WorkFinished = finished.Set };
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            var progress = new DeclarationProgress();
            viewModel.SetupProgress(progress, new CancellationTokenSource());

            progress.Report(40);
            Assert.Equal(40, viewModel.ProgressValue);
            // The 1.2 s wait shows that 40 does not finish. After 100, finishing may come late, so
            // the test allows up to 5 s.
            Assert.False(finished.Wait(1200));

            progress.Report(100);
            Assert.Equal(100, viewModel.ProgressValue);
            Assert.Equal(new[] { "ProgressValue", "ProgressValue" }, changed);
            Assert.True(finished.Wait(5000));
        }
    }
}
