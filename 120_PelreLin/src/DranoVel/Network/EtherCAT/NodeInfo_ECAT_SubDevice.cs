/*
 * Records where an EtherCAT sub-device sits in the chain: the device before it, the port on that
 * device it hangs from, and its own number. The first constructor builds it from raw values and
 * always passes 0 as the base constructor's second argument. The copy constructor lets the base
 * copy its state and then copies these three values.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.EtherCAT.Structure;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class NodeInfo_ECAT_SubDevice : NodeInfo_ECAT_DeviceBase
    {
        #region Constructor
        internal NodeInfo_ECAT_SubDevice(int deviceId, int previousDevice, int previousPortNo, int deviceNo, OverwriteSettingFromXml.ICustomizedEtherCATRuleManager eCatSettingOverwriteManager)
            : base(deviceId, 0, eCatSettingOverwriteManager)
        {
            this.PreviousDevice = previousDevice;
            this.PreviousPortNo = previousPortNo;
            this.DeviceNo = deviceNo;
        }
        internal NodeInfo_ECAT_SubDevice(NodeInfo_ECAT_SubDevice nodeInfo_ECAT_SubDevice)
            : base(nodeInfo_ECAT_SubDevice)
        {
            this.PreviousDevice = nodeInfo_ECAT_SubDevice.PreviousDevice;
            this.PreviousPortNo = nodeInfo_ECAT_SubDevice.PreviousPortNo;
            this.DeviceNo = nodeInfo_ECAT_SubDevice.DeviceNo;
        }

        #endregion Constructor
        #region Method
        #endregion Method
        #region Property
        internal int PreviousDevice { get; set; }
        internal int PreviousPortNo { get; set; }
        /// <summary>
        /// DeviceNo has no setter, so it is fixed at construction, while PreviousDevice and
        /// PreviousPortNo can be reassigned later.
        /// </summary>
        internal int DeviceNo { get; }
        #endregion Property
        #region Variable

        #endregion Variable
    }
}
