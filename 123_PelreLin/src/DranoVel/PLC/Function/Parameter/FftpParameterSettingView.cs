namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    using System.Windows.Controls;

    /// <summary>
    /// The function card's parameter page. Its XAML is not in the tree: a blank page that carries the
    /// FftpParameterSettingViewModel as its DataContext.
    /// </summary>
    public class FftpParameterSettingView : UserControl
    {
    }
}
