/*
 * Code-behind for a Modbus test tool view. A double-click on a text block has the view model run
 * CopySendModbusxecute, scrolls the view back to its left end and then focuses the input history
 * box. Typed values are validated as decimal or hexadecimal digits, depending on the view model's
 * Base. Dispose detaches the view model once.
 */
#region Using Directives

using PelreLin.DranoVel.UIFramework;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.Diagnostics.Contracts;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion Using Directives

namespace PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool
{
    /// <summary>
    /// Interaction logic for VfdCommunicationTestToolView.xaml
    /// </summary>
    public partial class VfdCommunicationTestToolView : UserControl, IDisposable
    {
        public VfdCommunicationTestToolView()
        {
            this.InitializeComponent();
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button double-click counts; single clicks and other buttons fall
            // through.
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 2)
            {
                (this.DataContext as VfdCommunicationTestToolViewModel).CopySendModbusxecute();
                this.scrollView.ScrollToLeftEnd();
                // BeginInvoke queues the focus call, so it runs after this mouse handler returns.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.cbInputHistory.Focus();
                }));
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Implement for IDisposable
        /// </summary>
        private bool disposedValue = false; // 偵測多餘呼叫

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">boolean</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first one.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Clearing DataContext detaches the bindings from the view model.
                    this.DataContext = null;
                }

                this.disposedValue = true;
            }
        }
        #region [ IDisposable Support ]

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        #endregion [ IDisposable Support ]

        #endregion IDisposable Support

        private void TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // With no view model there is no Base to check against, so the value is left as it
            // was.
            if (this.DataContext == null)
            {
                return;
            }
            string str = (this.DataContext as VfdCommunicationTestToolViewModel).Base;
            string value = e.Value as string;
            // Both patterns use "*", so an empty string passes. For example, "12A" fails under "D"
            // but passes under "H".
            string strRegular1 = "^[0-9]*$";
            string strRegular2 = "^[a-fA-F0-9]*$";
            if (str == "D" && !Regex.IsMatch(value, strRegular1))
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
            }
            // Base values other than "D" and "H" skip both checks.
            if (str == "H" && !Regex.IsMatch(value, strRegular2))
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
            }
        }
    }
}
