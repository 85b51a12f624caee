/*
 * Code-behind for the temperature monitor user control, with two key and mouse handlers for its
 * TextEdit editors. Double-clicking an editor selects all of its text. Pressing Enter moves focus
 * to the next element in tab order and then clears keyboard focus.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    /// <summary>
    /// TemperatureMonitorView.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Reviewed.")]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Reviewed.")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed.")]
    public partial class TcTemperatureMonitorView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the TemperatureMonitorView class.
        /// </summary>
        public TcTemperatureMonitorView()
        {
            // This builds the element tree declared in the XAML half of this partial class.
            this.InitializeComponent();
        }

        private void GridControlTextEdit_MouseDoubleClick(
            object sender, 
            MouseButtonEventArgs e)
        {
            // double click field editor to select all char
            (sender as TextEdit).SelectAll();
        }
        
        /// <summary>
        /// TextEdit按下回車鍵，不送出值，Focus到下一個TextEdit
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyEventArgs</param>
        private void TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 判斷是否為(Enter)Key.Enter被按下
            if (e.Key == Key.Return && e.Key == Key.Return)
            {   // 判斷是否按下Enter Key
                // The sender's type is checked, so the handler does nothing when raised by
                // something other than a TextEdit.
                var tb = sender as TextEdit;
                if (tb != null)
                {
                    // A Next traversal request moves to the next focusable element in tab order.
                    // Keyboard.ClearFocus then removes keyboard focus from whichever element holds
                    // it.
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    Keyboard.ClearFocus();
                }
                else
                {
                    return;
                }

            }

        }
    }
}
