/*
 * Code-behind for the editor of one notch filter item. GroupName combines a localized caption with
 * the item's one-based index. PropertyChanged is raised for it whenever the bound item or the
 * language changes. Three validation handlers check the frequency, depth and width inputs against
 * the item's limits. A value outside its range is flagged as a critical error, and the raw input
 * is kept in that setting's BufferValue.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// NotchFilterItemVIew.xaml 的交互逻辑
    /// </summary>
    public partial class NotchFilterItemVIew : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to null; each change goes through the static callback below into the instance's
        /// virtual OnNotchFilterItemChanged.
        /// </summary>
        public static readonly DependencyProperty NotchFilterItemProperty = DependencyProperty.Register("NotchFilterItem", typeof(NotchFilterItem), typeof(NotchFilterItemVIew),
            new FrameworkPropertyMetadata(null, OnNotchFilterItemPropertyChanged));

        public NotchFilterItem NotchFilterItem
        {
            get { return (NotchFilterItem)GetValue(NotchFilterItemProperty); }
            set { SetValue(NotchFilterItemProperty, value); }
        }

        /// <summary>
        /// Example: an item with Index 0 gives the localized CONFIG_NOTCH_FILTER text followed by "
        /// 1"; a null item is treated as index 0.
        /// </summary>
        public string GroupName
        {
            get
            {
                var index = this.NotchFilterItem == null ? 0 : this.NotchFilterItem.Index;
                return UIFrameworkManager.LanguageManager.GetString("CONFIG_NOTCH_FILTER") + " " + (index + 1);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public NotchFilterItemVIew()
        {
            InitializeComponent();
            // Subscribes through a WeakEventHandler wrapper, passing its Handler to the event;
            // nothing here removes the subscription.
            UIFrameworkManager.LanguageManager.LanguageChanged += new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler;
        }

        private void RaisingProperty(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// GroupName depends on the item's Index, so bindings are told to re-read it when the item
        /// is replaced.
        /// </summary>
        protected virtual void OnNotchFilterItemChanged(NotchFilterItem oldItem, NotchFilterItem newItem)
        {
            RaisingProperty(nameof(GroupName));
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            RaisingProperty(nameof(GroupName));
        }

        /// <summary>
        /// Skips checking when there is no item or when IsSupportWidth is false; this same flag
        /// also gates the depth and width checks.
        /// </summary>
        private void FrequencyTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (this.NotchFilterItem == null || !this.NotchFilterItem.IsSupportWidth)
                return;
            var max = this.NotchFilterItem.Frequency.Maximum;
            var min = this.NotchFilterItem.Frequency.Minimum;
            var value = Convert.ToDouble(e.Value);
            // The limits are passed as maximum then minimum; an empty or null result means the
            // value is in range.
            var error = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(value, max, min);
            if (!string.IsNullOrEmpty(error))
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = error;
                // The rejected input is kept as text, so the item still holds what the user typed
                // even though the editor reports it invalid.
                this.NotchFilterItem.Frequency.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void FrequencyTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void DepthTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (this.NotchFilterItem == null || !this.NotchFilterItem.IsSupportWidth)
                return;
            // Depth limits are cast to double so that they fit the same range check as frequency.
            var max = (double)this.NotchFilterItem.Depth.Maximum;
            var min = (double)this.NotchFilterItem.Depth.Minimum;
            var value = Convert.ToDouble(e.Value);
            var error = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange((double)value, max, min);
            if (!string.IsNullOrEmpty(error))
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = error;
                this.NotchFilterItem.Depth.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void DepthTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void WidthTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (this.NotchFilterItem == null || !this.NotchFilterItem.IsSupportWidth)
                return;
            // Same flow as depth, applied to the width limits and Width.BufferValue.
            var max = (double)this.NotchFilterItem.Width.Maximum;
            var min = (double)this.NotchFilterItem.Width.Minimum;
            var value = Convert.ToDouble(e.Value);
            var error = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange((double)value, max, min);
            if (!string.IsNullOrEmpty(error))
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = error;
                this.NotchFilterItem.Width.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void WidthTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Casts the sender to this control and passes the old and new values, where a value of
        /// another type becomes null.
        /// </summary>
        private static void OnNotchFilterItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NotchFilterItemVIew)d).OnNotchFilterItemChanged(e.OldValue as NotchFilterItem, e.NewValue as NotchFilterItem);
        }
    }
}
