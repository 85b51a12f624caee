/*
 * A user control that exposes a command and a boolean as dependency properties, so a hosting view
 * can bind them. The CLR properties only wrap GetValue and SetValue on those registrations, and
 * the constructor loads the control's XAML.
 */
using DevExpress.Xpf.Bars;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    /// <summary>
    /// Interaction logic for LoggerToolbar.xaml
    /// </summary>
    public partial class LoggerToolbar : UserControl
    {
        /// <summary>
        /// Registered with a null default, so the getter returns null until a command is bound or
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty LoggerSettingCommandProperty =
                  DependencyProperty.Register("LoggerSettingCommand", typeof(ICommand), typeof(LoggerToolbar), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The default is false, and the getter unboxes the stored object back to bool.
        /// </summary>
        public static readonly DependencyProperty IsRecordingEnabledProperty =
                  DependencyProperty.Register("IsRecordingEnabled", typeof(bool), typeof(LoggerToolbar), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// WPF bindings set the dependency property directly and skip this wrapper, so any extra
        /// logic added here would not run for bound values.
        /// </summary>
        public ICommand LoggerSettingCommand
        {
            get
            {
                return (ICommand)GetValue(LoggerSettingCommandProperty);
            }
            set
            {
                SetValue(LoggerSettingCommandProperty, value);
            }
        }

        public bool IsRecordingEnabled
        {
            get
            {
                return (bool)GetValue(IsRecordingEnabledProperty);
            }
            set
            {
                SetValue(IsRecordingEnabledProperty, value);
            }
        }

        public LoggerToolbar()
        {
            InitializeComponent();
        }
    }
}
