using System.Windows.Forms;

namespace HWCONFIG
{
    /// <summary>
    /// How a device is added: picked by hand from the list, or found by a network scan.
    /// </summary>
    internal sealed class Form_AddDeviceMode : Form
    {
        public enum AddDeviceMode
        {
            Manual,
            Scan,
        }

        public AddDeviceMode Mode { get; set; } = AddDeviceMode.Manual;
    }
}
