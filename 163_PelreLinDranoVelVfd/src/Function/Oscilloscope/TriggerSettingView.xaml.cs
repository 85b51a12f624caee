/*
 * Code-behind for a WPF user control whose validation handler rejects editor values outside 10 to
 * 90.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    /// <summary>
    /// TriggerSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class TriggerSettingView : UserControl
    {
        public TriggerSettingView()
        {
            InitializeComponent();
        }

        private void ComboBoxEdit_Validate(object sender, ValidationEventArgs e)
        {
            int sampleRate;
            // Values that don't parse as an integer are not flagged here; only parsed numbers get
            // the range check.
            if (int.TryParse(e.Value.ToString(), out sampleRate))
            {
                // Bounds are inclusive: 10 and 90 pass, while 9 or 91 fail with a critical error.
                if (sampleRate > 90 || sampleRate < 10)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "10-90";
                }
            }
        }
    }
}
