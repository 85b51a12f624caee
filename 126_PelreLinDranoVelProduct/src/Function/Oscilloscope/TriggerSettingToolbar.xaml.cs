/*
 * A user control that publishes a trigger-setting command and a trigger-recording flag as
 * dependency properties that a parent view can bind. The wrappers forward to GetValue and
 * SetValue, and the constructor builds the control from its XAML.
 */
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    /// <summary>
    /// Interaction logic for TriggerSettingToolbar.xaml
    /// </summary>
    public partial class TriggerSettingToolbar : UserControl
    {
        /// <summary>
        /// The metadata default is null, so reading this before anything is bound gives no command.
        /// </summary>
        public static readonly DependencyProperty TriggerSettingCommandProperty =
                  DependencyProperty.Register("TriggerSettingCommand", typeof(ICommand), typeof(TriggerSettingToolbar), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The default is false; the wrapper casts the boxed value back to bool.
        /// </summary>
        public static readonly DependencyProperty IsTriggerRecordingEnabledProperty =
                  DependencyProperty.Register("IsTriggerRecordingEnabled", typeof(bool), typeof(TriggerSettingToolbar), new FrameworkPropertyMetadata(false));

        public ICommand TriggerSettingCommand
        {
            get
            {
                return (ICommand)GetValue(TriggerSettingCommandProperty);
            }
            set
            {
                SetValue(TriggerSettingCommandProperty, value);
            }
        }

        /// <summary>
        /// Bindings write to IsTriggerRecordingEnabledProperty without calling this setter, so
        /// validation or side effects placed here would be bypassed.
        /// </summary>
        public bool IsTriggerRecordingEnabled
        {
            get
            {
                return (bool)GetValue(IsTriggerRecordingEnabledProperty);
            }
            set
            {
                SetValue(IsTriggerRecordingEnabledProperty, value);
            }
        }

        public TriggerSettingToolbar()
        {
            // The markup's named elements exist only after this call.
            InitializeComponent();
        }
    }
}
