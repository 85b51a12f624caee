/*
 * Communication object for a generic device. The constructor forces the connector interface to
 * Ethernet, applies the Ethernet setup if it reports changes, and sets a 300 receive timeout on
 * the Modbus client. The auto-detect, tree-node and settings-view hooks do nothing, and device
 * verification always reports a match.
 */
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Device.General.Communication.Spec;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Product.Device.General.Communication
{
    public class GeneralCommunication : DeviceCommunicationBase
    {

        #region Properties

        public override bool OnlyCommgrSupported => false;

        protected override string QIPProductCode => "";

        #endregion

        #region Constructors

        public GeneralCommunication(PelreLin.DranoVel.Communication.Setup.IDeviceCommunicationSpec spec) : base(spec)
        {

            this.Setup.ConnectorInterface = ProjectFile.Latest.ConnectorInterfaceType.ETHERNET;
            if (this.Setup.EthernetSetup.HasChanged())
            {
                this.Setup.EthernetSetup.Apply();
            }
            if (this.Setup.EthernetSetup.ModbusComm != null)
            {
                // Skipped when no Modbus client exists, so the constructor does not dereference
                // null.
                this.Setup.EthernetSetup.ModbusComm.ReceiveTimeout = 300;
            }
        }

        public override void StartAutoDetect()
        {

        }

        public override void StopAutoDetect()
        {

        }

        public override VerifyDeviceResultType VerifyConnectedDevice()
        {
            // Returns Matched without reading anything from the device.
            return VerifyDeviceResultType.Matched;
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {

        }

        public override void OnShowCommunicationSettingView()
        {
        }

        #endregion
    }
}
