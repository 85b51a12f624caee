/*
 * User control showing the reset options; its DataContext is set to a PlcResetViewModel by the
 * code that opens it in a popup window.
 */
namespace PelreLin.DranoVel.Auxiliary.Function.PlcReset
{
    using System.Windows;
    using System.Windows.Controls;

    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.UIFramework;

    using Localization = PelreLin.DranoVel.UIFramework.UIFrameworkManager;

    /// <summary>
    /// Interaction logic for PlcResetView.xaml
    /// </summary>
    public partial class PlcResetView : UserControl
    {
        public PlcResetView()
        {
            // Builds the child controls from the XAML markup, so they exist only after this call.
            this.InitializeComponent();
        }

        #region GUI Events
        private void CancelBtn_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
