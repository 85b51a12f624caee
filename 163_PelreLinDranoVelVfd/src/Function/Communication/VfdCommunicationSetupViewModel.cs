/*
 * Shows the result of verifying a VFD connection and, when PLC communication is enabled, a PLC
 * status line underneath. The device result goes to the base class display, and the PLC line is
 * added only after a Matched result.
 */
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Vfd.Function.Communication
{
    public class VfdCommunicationSetupViewModel : DeviceCommunicationSetupViewModel
    {
        private IVfdCommunication vfdCommunication;

        /// <summary>
        /// A stored verification result is shown at once when the connection is already up.
        /// </summary>
        public VfdCommunicationSetupViewModel(IVfdCommunication vfdCommunication, UserControl customSetupView = null) : base(vfdCommunication, customSetupView, true, true)
        {
            this.vfdCommunication = vfdCommunication;
            if (IsConnected)
            {
                DisplayVerifyResult(vfdCommunication.LastVerifyResult);
            }
        }

        /// <summary>
        /// Returns without showing anything while the VFD communication field is unset.
        /// </summary>
        protected override void DisplayVerifyResult(VerifyDeviceResultType result)
        {
            if (vfdCommunication == null)
                return;

            VerifyDeviceResultType plcResult = vfdCommunication.LastPlcVerifyResult;
            bool isSimulator = vfdCommunication.OnlySupportPlcConnection;

            // When the device only supports a PLC connection and PLC communication is on, the PLC
            // result replaces the device result, so both the base display and the Matched check
            // below use it.
            if (isSimulator && vfdCommunication.EnablePlcCommunicationFunction)
            {
                result = plcResult;
            }

            base.DisplayVerifyResult(result);

            if (!vfdCommunication.EnablePlcCommunicationFunction)
                return;

            if (result != VerifyDeviceResultType.Matched)
                return;

            DisplayPlcVerifyResult(plcResult, isSimulator);
        }

        /// <summary>
        /// NotMatched and NotFound show the same failure text; any other value not listed leaves
        /// the message rows as they are.
        /// </summary>
        private void DisplayPlcVerifyResult(VerifyDeviceResultType result, bool isSimulator)
        {
            switch (result)
            {

                case VerifyDeviceResultType.NotMatched:
                    MessageRow2 = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_VFD_PLC_CONNECTION_STATUS_FAIL");
                    break;
                case VerifyDeviceResultType.NotFound:
                    MessageRow2 = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_VFD_PLC_CONNECTION_STATUS_FAIL");
                    break;
                case VerifyDeviceResultType.Matched:
                    if(isSimulator)
                    {
                        string warnings = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_VFD_CONNECTED_PLC_SIMULATOR_WARNING_MESSAGE");
                        // The warning is split at its first comma across two rows: "A,B" puts "A,"
                        // in row 2 and "B" in row 3, and any text after a second comma is dropped.
                        if(warnings.Contains(','))
                        {
                            MessageRow2 = warnings.Split(',')[0] + ",";
                            MessageRow3 = warnings.Split(',')[1];
                        }
                        else
                        {
                            MessageRow2 = warnings;
                        }
                    }
                    else
                    {
                        MessageRow2 = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_VFD_PLC_CONNECTION_STATUS_SUCCESS");
                    }
                    break;
                default:                    
                    break;
            }
        }
    }
}
