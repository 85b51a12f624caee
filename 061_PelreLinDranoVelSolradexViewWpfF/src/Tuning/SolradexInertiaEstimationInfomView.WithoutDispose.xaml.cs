/*
 * Code-behind for the inertia-estimation info page that only loads the layout declared in XAML and
 * adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.Windows.Interop;
using PelreLin.DranoVel.Core.Enum;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.Manager;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Core.Utils;
using DevExpress.XtraEditors;
using PelreLin.DranoVel.Solradex.Data;
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// 自動慣量估測頁面
    /// </summary>
    public partial class SolradexInertiaEstimationInfomView : UserControl
    {
        public SolradexInertiaEstimationInfomView()
        {
            // InitializeComponent builds the controls declared in the paired XAML; without it the
            // control stays empty.
            InitializeComponent();
        }
    }
}
