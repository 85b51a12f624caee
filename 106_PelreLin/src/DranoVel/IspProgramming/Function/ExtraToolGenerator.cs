/*
 * Creates the high-speed counter editor form for the current device and keeps every form it
 * created in step with the selected device mode. Setting SelectDeviceMode stores the value and
 * pushes it through SetSelectDeviceModeHandler to each subscribed form. Each new form from
 * GetHighSpeedCounterDialog is subscribed to that handler and given the last stored mode.
 */
using PelreLin.DranoVel.IspProgramming.Properties;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.IspProgramming.Function
{
    public class ExtraToolGenerator
    {
        public DeviceInfoObject DeviceInfoObject { get; set; }

        public object HardwareConfiguration { get; set; }

        public bool isUseDefaultData { get; set; }

        public bool isLibraryProject { get; set; }

        public Action<string> SetSelectDeviceModeHandler;
        private string selectDeviceMode = string.Empty;
        public string SelectDeviceMode
        {
            set
            {
                selectDeviceMode = value;
                if (SetSelectDeviceModeHandler != null)
                    SetSelectDeviceModeHandler(value);
            }
        }

        public void Method_Event_ChangeRegisterAddress(object srcModule)
        {
        }

        public Form GetHighSpeedCounterDialog()
        {
            // For one product type no editor is built and null is returned, so callers must handle
            // a null form.
            if (DeviceInfoObject != null && DeviceInfoObject.ProductType == "AS300N-A")
                return null;
            var form = new Project.HighSpeedCountEditor(DeviceInfoObject, isUseDefaultData);
            SetSelectDeviceModeHandler += form.SetSelectDeviceMode;
            // Seeds the new form with the mode set before it existed; later changes arrive through
            // the handler subscribed above.
            form.SetSelectDeviceMode(selectDeviceMode);
            return form;
        }
    }
}
