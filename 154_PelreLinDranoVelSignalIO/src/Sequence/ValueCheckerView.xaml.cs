using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// Interaction logic for ValueCheckerView.xaml
    /// </summary>
    public partial class ValueCheckerView : UserControl
    {
        /// <summary>
        /// 使用者點OK時所觸發之事件
        /// </summary>
        public event EventHandler ClickedOk;

        /// <summary>
        /// 使用者點Cancel時所觸發之事件
        /// </summary>
        public event EventHandler ClickedCancel;


        public IValueChecker ValueChecker { get; set; }

        /// <summary>
        /// 建構子
        /// </summary>
        public ValueCheckerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 使用者按了OK按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // This only raises the event, with null EventArgs. Applying or discarding the settings
            // is left to the subscriber.
            ClickedOk?.Invoke(this, null);
        }

        /// <summary>
        /// 使用者按了Cancel按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // As with OK, nothing changes here, and the subscriber decides what Cancel undoes.
            ClickedCancel?.Invoke(this, null);
        }
    }
}
