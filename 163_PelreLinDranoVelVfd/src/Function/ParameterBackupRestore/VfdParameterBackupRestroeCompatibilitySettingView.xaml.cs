/*
 * Code-behind for the parameter backup/restore compatibility-setting view; it only builds the
 * XAML-defined content and holds no handlers or state of its own.
 */
namespace PelreLin.DranoVel.Vfd.Function.ParameterBackupRestore
{
    using System.Windows;
    using System.Windows.Controls;

    using PelreLin.DranoVel.Product.Function;

    /// <summary>
    ///   VFD Parameter Backup/Restore 画面之View
    /// </summary>
    public partial class VfdParameterBackupRestroeCompatibilitySettingView : UserControl
    {
        /// <summary>
        ///  建構式
        /// </summary>
        public VfdParameterBackupRestroeCompatibilitySettingView()
        {
            // Builds the elements declared in the paired XAML; no view model is passed in or
            // assigned here.
            this.InitializeComponent();
        }
    }
}
