using System.Windows.Forms;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    /// <summary>
    /// The high-speed counter dialog of the DCNT instruction: the editors preload it with the counter and
    /// its arrival value (SettingValue) and, after OK, read the edited pair back as ReturnValue1 and
    /// ReturnValue2 (through dynamic). The device mode selected in the project is shown in the title.
    /// </summary>
    public class HighSpeedCountEditor : Form
    {
        private readonly TextBox counterBox = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox arrivalValueBox = new TextBox { Dock = DockStyle.Top };

        public HighSpeedCountEditor(DeviceInfoObject deviceInfoObject, bool isUseDefaultData)
        {
            DeviceInfoObject = deviceInfoObject;
            IsUseDefaultData = isUseDefaultData;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(arrivalValueBox);
            Controls.Add(counterBox);
            Controls.Add(cancel);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Text = deviceInfoObject?.ProductType;
        }

        public DeviceInfoObject DeviceInfoObject { get; }

        public bool IsUseDefaultData { get; }

        public string SelectDeviceMode { get; private set; } = string.Empty;

        /// <summary>The counter as confirmed (the DCNT's first parameter).</summary>
        public string ReturnValue1 => counterBox.Text;

        /// <summary>The arrival value as confirmed (the DCNT's second parameter).</summary>
        public string ReturnValue2 => arrivalValueBox.Text;

        public void SetSelectDeviceMode(string mode)
        {
            SelectDeviceMode = mode ?? string.Empty;
            Text = string.IsNullOrEmpty(SelectDeviceMode) ? DeviceInfoObject?.ProductType : DeviceInfoObject?.ProductType + " - " + SelectDeviceMode;
        }

        public void SettingValue(string counter, string arrivalValue)
        {
            counterBox.Text = counter;
            arrivalValueBox.Text = arrivalValue;
        }
    }
}
