/*
 * Code-behind for the error information view: its constructor builds the control from its XAML
 * markup and adds no behaviour of its own.
 */
namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    using C = PelreLin.DranoVel.Communication;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using PelreLin.DranoVel.UIFramework.Modules.TabView;
    using System.Linq.Expressions;
    using System.Windows.Controls;
    using Product.Function.SysInformation;
    using System.Windows;
    using System.Media;
    using PelreLin.DranoVel.SignalIO;


    /// <summary>
    /// Interaction logic for ErrorInfoView.xaml
    /// </summary>
    public partial class ErrorInfoView : UserControl
    {
        public ErrorInfoView()
        {
            // InitializeComponent has to run before anything else touches the control, because it
            // creates the elements and bindings declared in the XAML.
            this.InitializeComponent();
        }

    }
}
