/*
 * A WPF control that shows an AFEKeypad, which is bound through the AFEKeypadData dependency
 * property. It listens for language changes only while it is loaded, and detaches on unload and in
 * its finalizer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    /// <summary>
    /// AFEKeypadView.xaml 的互動邏輯
    /// </summary>
    public partial class AFEKeypadView : UserControl
    {
        public AFEKeypad AFEKeypadData { get => (AFEKeypad)GetValue(AFEKeypadDataProperty); set { SetValue(AFEKeypadDataProperty, value); } }


        /// <summary>
        /// Registered with a null default, so the control shows no keypad until one is bound.
        /// </summary>
        public static readonly DependencyProperty AFEKeypadDataProperty = DependencyProperty.Register("AFEKeypadData", typeof(AFEKeypad), typeof(AFEKeypadView), new PropertyMetadata(null));

        public AFEKeypadView()
        {
            InitializeComponent();
            // The static language manager holds this handler only while the view is loaded.
            Loaded += (s, args) =>
            {
                // Removing the handler before adding it keeps a single subscription when Loaded
                // fires more than once.
                PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManger_LanguageChanged;
                PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManger_LanguageChanged;
            };
            Unloaded += (s, args) => PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManger_LanguageChanged;
        }

        /// <summary>
        /// Also detaches here, in case the control is collected without being unloaded.
        /// </summary>
        ~AFEKeypadView()
        {
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManger_LanguageChanged;
        }

        private void LanguageManger_LanguageChanged(object sender, EventArgs e)
        {
        }


    }
}
