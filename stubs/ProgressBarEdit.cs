// Stand-in for the DevExpress progress bar editor that the progress window's XAML names; WPF's own
// ProgressBar does the work.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]

namespace DevExpress.Xpf.Editors
{
    public class ProgressBarEdit : ProgressBar
    {
    }
}
