/*
 * Registers the host services that Setup takes (logger, data, navigator and message box), then
 * runs Setup. It checks that the UI service resolves and that the print service is one shared
 * instance. That instance answers yes only for the supported types and versions.
 */
using Sage.PL.Common.Interfaces;
using Sage.PL.Navigation.Interfaces;
using Unity;
using Xunit;

namespace Lorvomex.Common.PDFCreator.Tests
{
    public class StartTests
    {
        [Fact]
        public void SetupBuildsTheServicesThatAnswerForEachAnalyzerAndThePlugin()
        {
            var host = new UnityDIContainer();
            var windows = new HostWindows();
            host.Container.RegisterInstance<ITraceLogger>(new RecordingTraceLogger());
            host.Container.RegisterInstance<IPrintDeclarationDataRepository>(new HostData());
            // One HostWindows object serves both window interfaces.
            host.Container.RegisterInstance<IShellNavigator2>(windows);
            host.Container.RegisterInstance<IShowMessage>(windows);

            PDFCreatorInitializer.Setup(host);

            Assert.NotNull(host.Container.Resolve<IPrintDeclarationServiceUI>());
            var service = host.Container.Resolve<IPrintDeclarationService>();
            // Two resolves return the same object, so the service is held as a single instance.
            Assert.Same(service, host.Container.Resolve<IPrintDeclarationService>());
            Assert.True(service.CanPrintDeclaration("CIT-8", "34"));
            Assert.True(service.CanPrintDeclaration("CIT/WZ", "3"));
            Assert.True(service.CanPrintDeclaration("CIT-8ST", "1"));
            Assert.True(service.CanPrintDeclaration("CIT-8E", "4"));
            Assert.True(service.CanPrintDeclaration("CIT/EZ", "3"));
            // CIT-8 is supported only at version 34 and CIT-8ST only at version 1.
            Assert.False(service.CanPrintDeclaration("CIT-8", "29"));
            Assert.False(service.CanPrintDeclaration("CIT-8ST", "2"));
            Assert.False(service.CanPrintDeclaration("PIT-37", "1"));
        }
    }
}
