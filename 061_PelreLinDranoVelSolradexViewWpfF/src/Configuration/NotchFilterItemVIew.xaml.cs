/*
 * Code-behind for a control that edits one notch filter item's frequency, depth and width. The
 * item arrives through a dependency property, and any change to it raises PropertyChanged for
 * GroupName so bindings pick up the new index. A language change raises the same notification to
 * refresh the localized title. The three Validate handlers range-check editor input against the
 * item's limits, and only when an item is set and it reports IsSupportWidth.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// NotchFilterItemVIew.xaml 的交互逻辑
    /// </summary>
    public partial class NotchFilterItemVIew : UserControl, INotifyPropertyChanged
    {
        #region DependenceProperties
        /// <summary>
        /// Changes are routed through OnNotchFilterItemPropertyChanged to the instance method
        /// OnNotchFilterItemChanged.
        /// </summary>
        public static readonly DependencyProperty NotchFilterItemProperty =
            DependencyProperty.Register("NotchFilterItem", typeof(NotchFilterItem),
                typeof(NotchFilterItemVIew), new FrameworkPropertyMetadata(
                    null, OnNotchFilterItemPropertyChanged));

        public NotchFilterItem NotchFilterItem
        {
            get { return (NotchFilterItem)GetValue(NotchFilterItemProperty); }
            set { SetValue(NotchFilterItemProperty, value); }
        }
        #endregion

        #region Properties
        public string GroupName
        {
            get
            {
                // The index is 0-based and is shown 1-based. Index 0 gives "<localized title> 1",
                // and a null item also yields " 1".
                int index = this.NotchFilterItem == null ? 0 : this.NotchFilterItem.Index;
                return UIFrameworkManager.LanguageManager.GetString("CONFIG_NOTCH_FILTER") +
                    $" {index + 1}";
            }
        }
        #endregion

        #region Evnet
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constructors
        public NotchFilterItemVIew()
        {
            this.InitializeComponent();

            // The handler is wrapped in WeakEventHandler and its Handler delegate is subscribed,
            // so each language switch re-raises GroupName.
            UIFrameworkManager.LanguageManager.LanguageChanged += new WeakEventHandler<EventArgs>(
                (sender, eventArgs) => LanguageManager_LanguageChanged(sender, eventArgs)).Handler;
        }
        #endregion

        #region Helpers
        private void RaisingProperty(string propertyName)
        {
            // With no subscribers the notification is simply skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this,
                    new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnNotchFilterItemChanged(NotchFilterItem oldItem,
            NotchFilterItem newItem)
        {
            this.RaisingProperty("GroupName");
        }
        #endregion

        #region Event
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            this.RaisingProperty("GroupName");
        }

        private void FrequencyTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // Frequency validation is also gated on IsSupportWidth, not just the Width editor;
            // otherwise the input is accepted without a range check.
            if (this.NotchFilterItem != null && NotchFilterItem.IsSupportWidth)
            {
                double max = this.NotchFilterItem.Frequency.Maximum;
                double min = this.NotchFilterItem.Frequency.Minimum;
                // Note the argument order, maximum before minimum. A non-empty result means the
                // value is outside the range.
                var errorText = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                if (!string.IsNullOrEmpty(errorText))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorText;

                    // The rejected input is kept as a string in BufferValue, so the entered text
                    // is retained even though the editor reports it invalid.
                    this.NotchFilterItem.Frequency.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void FrequencyTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void DepthTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (this.NotchFilterItem != null && NotchFilterItem.IsSupportWidth)
            {
                double max = this.NotchFilterItem.Depth.Maximum;
                double min = this.NotchFilterItem.Depth.Minimum;
                // Same range check as for frequency, but against the Depth limits.
                var errorText = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                if (!string.IsNullOrEmpty(errorText))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorText;

                    this.NotchFilterItem.Depth.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void DepthTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void WidthTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (this.NotchFilterItem != null && NotchFilterItem.IsSupportWidth)
            {
                double max = this.NotchFilterItem.Width.Maximum;
                double min = this.NotchFilterItem.Width.Minimum;
                // Same range check again, against the Width limits.
                var errorText = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                if (!string.IsNullOrEmpty(errorText))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorText;

                    this.NotchFilterItem.Width.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void WidthTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The static callback casts the owner and forwards the old and new values; the 'as' casts
        /// hand over null when the property is cleared.
        /// </summary>
        private static void OnNotchFilterItemPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            NotchFilterItemVIew view = (NotchFilterItemVIew)d;
            view.OnNotchFilterItemChanged(e.OldValue as NotchFilterItem,
                e.NewValue as NotchFilterItem);
        }

        #endregion
    }
}
