namespace PelreLin.DranoVel.Plc.Function.Programming
{
    using System.Windows.Controls;

    /// <summary>
    /// The warning page shown in a popup before a download (device not compiled, inconsistent program
    /// data). Its XAML is not in the tree: a blank page that carries the warning's view model as its
    /// DataContext.
    /// </summary>
    public class DeviceWarningView : UserControl
    {
    }
}
