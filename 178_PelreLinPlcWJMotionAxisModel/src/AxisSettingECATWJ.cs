/*
 * Gives an EtherCAT-connected WJ axis a node ID backed by a bound parameter, looks up the servo
 * device that has a given node ID, and resets the binding when an axis type is first assigned.
 */
using System;
using System.Linq;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Component.Motion.Axis.Model.Interface;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    /// <summary>
    /// 機型 : WJ
    /// comm : EtherCAT
    /// </summary>
    public class AxisSettingECATWJ : AxisSettingWJ, IAxisSettingEtherCAT
    {
        #region Constructor / Destructor

        public AxisSettingECATWJ(AxisPoolManagerWJ manager)
            : base(manager)
        {

        }

        #endregion

        #region IAxisSettingEtherCAT[Interface]

        public uint NodeID
        {
            // The parameter text is parsed as a 16-bit unsigned number and widened to uint.
            get { return Convert.ToUInt16(this.groupItemParaBinding.Para_NodeID.GetValue()); }
            set
            {
                IDdfParameterValue option = this.groupItemParaBinding.Para_NodeID;
                // Writes only when the parameter already holds a value, so an empty parameter
                // stays empty.
                if (option.GetValue() != string.Empty)
                    DdfParameterValueExtend.SetValidValue(option, value.ToString());
            }
        }

        public EtherCATServoDevice GetBindingServoDeviceByNodeID(uint nodeID)
        {
            var _ioMapping = (base.SuperManager.AppImpFuncObj as AxisAppImpFuncObject).ServoDeviceInfoHelper.GetServoeDeviceIoMapping();
            if (_ioMapping != null)
            {
                // Returns the first device with that node ID, or null if none has it.
                return (EtherCATServoDevice)_ioMapping.FirstOrDefault(x => (x as EtherCATServoDevice).NodeID == nodeID);
            }

            return null;
        }

        #endregion

        #region Method

        /// <summary>
        /// 初始化軸與機型資訊
        /// </summary>
        public override void DoChangeAxisType(int fromAxisType, int toAxisType)
        {
            // When coming from no type, the node ID is set to 0 and the product reference is
            // cleared before initialization. ReloadControl is then invoked with true if any
            // handler is attached.
            if (fromAxisType == (int)Model.AxisType.NoneType)
            {
                this.NodeID = 0;
                this.UpdateServoProductReferenceInformation(null);
            }

            this.InitializeAfterSettingAxisType();
            this.ReloadControl?.Invoke(true);
        }

        #endregion
    }
}
