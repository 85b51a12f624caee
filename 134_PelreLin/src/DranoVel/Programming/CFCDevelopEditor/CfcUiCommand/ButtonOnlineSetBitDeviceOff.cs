/*
 * Menu button that switches a monitored bit device off while the device is online. Visible
 * requires an online device and a selected monitoring rectangle whose edit style is one of two
 * bit-device styles. The click handler checks Visible again and then asks the controller to set
 * the bit to false. The private click method repeats the handler, and the On button differs only
 * in the value sent, its caption and its shortcut.
 */
using System.Windows.Forms;
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonOnlineSetBitDeviceOff : AppImpBarSubItemButton
    {
        #region Constructor
        internal ButtonOnlineSetBitDeviceOff(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // The shortcut is a combination of Keys flags and differs from the On button's
            // combination in one flag.
            this.ShortCutKey = Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Alt;
            this.Image = GetDrawingImageFromURI("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico");

            this.OnButtonClickEvt += () =>
            {
                if (!Visible)
                    return;
                var elm = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
                // Once Visible has passed, this type test also holds; passing false sets the
                // device off.
                if (elm != null && elm.GraphObject is SolsaVel.Programming.CFC.GraphicObject.MonitoringRect)
                {
                    vModel.Controller.SetBitDeviceOnOff(false);
                }
            };
        }
        #endregion

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_SET_OFF");


        public override bool Visible
        {
            get
            {
                // A missing view model or device info, or an offline device, hides the button
                // before the selection is read.
                if (vModel?.DeviceInfoObject == null || !vModel.DeviceInfoObject.IsOnline)
                    return false;

                Dalssoft.DiagramNet.BaseElement baseElm = vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (baseElm == null)
                    return false;

                // Only graphics derived from CAVGraphicBase carry a GraphObject that can be
                // tested.
                var graphicElm = baseElm as CAVGraphicBase;
                if (graphicElm != null)
                {
                    var monitoringInstance = graphicElm.GraphObject as SolsaVel.Programming.CFC.GraphicObject.MonitoringRect;
                    if (monitoringInstance != null)
                    {

                        // Only the PresetBitsDevice and ExBitsDevice edit styles qualify; a
                        // monitoring rectangle with any other style hides the button.
                        if (monitoringInstance.EditToolStyle.Equals(Dalssoft.DiagramNet.EditToolStyle.PresetBitsDevice) ||
                        monitoringInstance.EditToolStyle.Equals(Dalssoft.DiagramNet.EditToolStyle.ExBitsDevice))
                            return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Repeats the steps of the click handler registered in the constructor.
        /// </summary>
        void BtnOnlineSetBitDeviceOff_Click()
        {
            if (!Visible)
                return;
            var elm = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
            if (elm != null && elm.GraphObject is SolsaVel.Programming.CFC.GraphicObject.MonitoringRect)
            {
                vModel.Controller.SetBitDeviceOnOff(false);
            }
        }
    }
}
