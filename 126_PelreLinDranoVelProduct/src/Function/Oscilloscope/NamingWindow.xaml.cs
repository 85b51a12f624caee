using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    /// <summary>
    /// NamingWindow.xaml 的互動邏輯
    /// </summary>
    public partial class NamingWindow : UserControl
    {
        public event EventHandler ClickOk;

        public event EventHandler ClickCancel;

        /// <summary>
        /// Gets SettingName
        /// </summary>
        /// <value>A value indicating SettingName.</value>
        public string SettingName
        {
            get
            {
                return this.textBoxSettingName.Text;
            }
        }

        /// <summary>
        /// Default SettingName value
        /// </summary>
        private string defaultAnswer = "Customer1";

        /// <summary>
        /// defaultName is shown in the text box in place of defaultAnswer, which is never read.
        /// </summary>
        public NamingWindow(string defaultName)
        {
            this.InitializeComponent();
            this.textBoxSettingName.Text = defaultName;
        }

        /// <summary>
        /// Window ContentRendered
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The text is selected before focusing, so typing replaces the default name. This
            // handler is not wired in the shown XAML.
            this.textBoxSettingName.SelectAll();
            this.textBoxSettingName.Focus();
        }

        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The arguments are null, not EventArgs.Empty, so handlers must not dereference them.
            this.ClickOk?.Invoke(this, null);
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.ClickCancel?.Invoke(this, null);
        }

        /// <summary>
        /// Check word count
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">validation event argument</param>
        private void CheckWordCount(object sender, ValidationEventArgs e)
        {
            try
            {
                // Null or empty input is rejected here with the same 1 to 30 message as the length
                // check.
                if (e.Value == null || e.Value.ToString() == string.Empty)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent =
                        string.Format(
                            UIFrameworkManager.LanguageManager.GetString(
                                "OSCILLOSCOPE_MSG_InputQuantityBetween"),
                            1,
                            30);
                    e.Handled = true;
                    return;
                }

                string input = e.Value.ToString();

                // Count() counts UTF-16 characters, so a name made of surrogate pairs reaches the
                // limit of 30 with fewer visible characters. The check for fewer than 1 cannot be
                // hit after the empty test above.
                if (input.Count() > 30 || input.Count() < 1)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent =
                        string.Format(
                            UIFrameworkManager.LanguageManager.GetString(
                                "OSCILLOSCOPE_MSG_InputQuantityBetween"),
                            1,
                            30);
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
