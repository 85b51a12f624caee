/*
 * Hosts a configuration user control whose constructor only calls InitializeComponent, which
 * creates the elements declared in the XAML markup and wires the bindings and handlers that markup
 * names.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors.Validation;
using System.Windows.Controls;
using System.Windows;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigEncoderFilterView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigEncoderFilterView : UserControl
    {
        public ConfigEncoderFilterView()
        {
            InitializeComponent();
        }

    }
}
