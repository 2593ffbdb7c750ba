// Stand-in for the host program's interfaces that the library calls; the host itself is not
// rebuilt. Only the members that the library calls are here.
using System.ComponentModel;
using Sage.PL.App.Interfaces.Enums;
using Unity;
using Unity.Lifetime;

namespace Sage.PL.Common.Interfaces
{
    public interface IDIContainer
    {
        void Register<TFrom, TTo>(bool singleton) where TTo : TFrom;

        void Register<TFrom, TTo>(string name) where TTo : TFrom;
    }

    public interface ITraceLogger
    {
        void LogWarning(string message);
    }

    public interface IShowMessage
    {
        void ShowError(string message);

        MessageResult ShowQuestion(string question);
    }

    /// <summary>
    /// The host's container over Unity: a flagged registration is one shared instance, a named one
    /// joins the arrays that Unity resolves.
    /// </summary>
    public class UnityDIContainer : IDIContainer
    {
        public IUnityContainer Container { get; } = new UnityContainer();

        public void Register<TFrom, TTo>(bool singleton) where TTo : TFrom
        {
            if (singleton)
                Container.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager());
            else
                Container.RegisterType<TFrom, TTo>();
        }

        public void Register<TFrom, TTo>(string name) where TTo : TFrom
        {
            Container.RegisterType<TFrom, TTo>(name);
        }
    }

    /// <summary>
    /// The host's trace log, written to the standard error stream.
    /// </summary>
    public class ConsoleTraceLogger : ITraceLogger
    {
        public void LogWarning(string message)
        {
            System.Console.Error.WriteLine("WARNING: " + message);
        }
    }
}

namespace Sage.PL.App.Interfaces.Enums
{
    public enum WindowLayoutType
    {
        FloatingWindow
    }

    public enum MessageResult
    {
        Yes,
        No
    }
}

namespace Sage.PL.Navigation.Interfaces
{
    using Sage.PL.App.Interfaces.Enums;

    public class OpenViewParams
    {
        public string Title { get; set; }
        public WindowLayoutType WindowLayoutType { get; set; }
    }

    public interface IShellNavigator2
    {
        void ShowWindow(object view, OpenViewParams openViewParams);
    }
}

namespace Sage.PL.Common.Wpf.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
