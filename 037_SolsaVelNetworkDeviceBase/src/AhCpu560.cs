/*
 * Describes one CPU model to the network device layer: its device address ranges, supported
 * external builders, remote module limit and redundancy state. Redundancy mode follows DDF
 * parameter 25. IsRequiredToSubscribePropertyChangedEvent selects that parameter,
 * DdfParameterValue_PropertyChanged reacts to changes of its Value, and ChangeRedundantMode raises
 * ChangeRedundancyEventNotify only when the mode actually changes. The two connection-status
 * setters raise the same event on every assignment, so listeners get all three kinds of redundancy
 * packet through one callback.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using System;
using System.ComponentModel;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Define;

namespace SolsaVel.Network.DeviceBase
{
    public class AhCpu560 : AhCpu5x1Base, IRedundant, IDeviceRangeRule, IExternalBuilderSupport
    {
        /// <summary>
        /// DDF parameter number whose value switches redundancy; CheckDdfRedundantParam and the
        /// change handler both compare against it.
        /// </summary>
        const int DdfParamN_Is_Redundancy = 25;
        #region Constructor
        public AhCpu560(AhCpu560 hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhCpu560(int deviceId, Boolean isMainModule, Boolean isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        { }
        #endregion
        #region IRedundant
        /// <summary>
        /// Plain auto-property: setting it directly raises no event, whereas ChangeRedundantMode
        /// sets it and notifies.
        /// </summary>
        public bool IsRedundant { get; set; }

        /// <summary>
        /// Starts true, so a new device counts as connected to the master until it is told
        /// otherwise.
        /// </summary>
        bool _isConnectedMaster = true;
        public bool IsConnectedMaster
        {
            get { return _isConnectedMaster; }
            set
            {
                // The field is stored before the packet is built, and the packet is sent even when
                // the new value equals the old one.
                _isConnectedMaster = value;
                var pkt = new AhRedundantPacket { PacketType = AhRedundantPacket.RedundantPacketType.ConnectedMasterStatusChanged, Status = _isConnectedMaster };
                ChangeRedundancyEventNotify.Invoke(pkt);
            }
        }
        bool _isConnectedFiberOpticCable = true;
        public bool IsConnectedFiberOpticCable
        {
            get { return _isConnectedFiberOpticCable; }
            set
            {
                _isConnectedFiberOpticCable = value;
                var pkt = new AhRedundantPacket { PacketType = AhRedundantPacket.RedundantPacketType.FiberOpticCableStatusChanged, Status = _isConnectedFiberOpticCable };
                ChangeRedundancyEventNotify.Invoke(pkt);
            }
        }
        #endregion
        #region IDeviceRangeRule
        /// <summary>
        /// The D device range for this model runs from 0 to 262144; X and Y below run from 0 to
        /// 4096.
        /// </summary>
        public override uint START_DEVICERANGE_CPU_TYPE_D
        {
            get
            {
                return (uint)0;
            }
        }

        public override uint END_DEVICERANGE_CPU_TYPE_D
        {
            get
            {
                return (uint)262144;
            }
        }

        /// <summary>
        /// Both bounds of the D write range are zero, as are the RTU D range and the D size further
        /// down.
        /// </summary>
        public override uint START_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return (uint)0; }
        }

        public override uint END_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return (uint)0; }
        }

        public override uint START_DEVICERANGE_TYPE_X
        {
            get { return (uint)0; }
        }

        public override uint END_DEVICERANGE_TYPE_X
        {
            get { return (uint)4096; }
        }

        public override uint START_DEVICERANGE_TYPE_Y
        {
            get { return (uint)0; }
        }

        public override uint END_DEVICERANGE_TYPE_Y
        {
            get { return (uint)4096; }
        }

        public override uint START_DEVICERANGE_RTU_TYPE_D
        {
            get { return (uint)0; }
        }

        public override uint END_DEVICERANGE_RTU_TYPE_D
        {
            get { return (uint)0; }
        }

        public override uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            get { return (uint)(16 + 256); }
        }

        public override uint DEVICERANGE_D_SIZE
        {
            get { return (uint)(0); }
        }
        #endregion
        #region IExternalBuilderSupport
        public override Builder[] SupportBuilder
        {
            // Builds a new array on each read, so a caller that changes the returned array does
            // not alter later results.
            get { return new Builder[] { AhCpuBase.EIP_BUILDER, AhCpuBase.FIRMWARE_UPDATE_TOOL }; }
        }

        public override Builder[] CurrentSupportBuilder
        {
            get { return SupportBuilder; }
        }

        #endregion
        public override UInt32 GetMaxRemoteModuleCount()
        {
            return (uint)15;
        }

        public Boolean CheckDdfRedundantParam(UInt32 param_n)
        {
            return param_n == DdfParamN_Is_Redundancy;
        }

        /// <summary>
        /// Ignores senders that are not DdfParameterValue and changes to any property other than
        /// Value, so only a new value of parameter 25 reaches ChangeRedundantMode.
        /// </summary>
        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var ddfparam = sender as DdfParameterValue;
            if (ddfparam == null)
                return;
            if (e.PropertyName != "Value")
                return;
            if (ddfparam.Param_N == DdfParamN_Is_Redundancy)
            {
                ChangeRedundantMode(ddfparam.Value);
            }
        }


        /// <summary>
        /// Returns true only for parameter 25.
        /// </summary>
        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            return CheckDdfRedundantParam(ddfParameterValue.Param_N);
        }

        /// <summary>
        /// Parses the text with int.Parse, so text that is not an integer throws; 1 means redundant
        /// and any other number means not. Example: with IsRedundant false, "1" sets it true and
        /// sends a RedundantModeChanged packet with Status true. A second "1" sends nothing, and
        /// "0" or "2" switches it back and sends Status false.
        /// </summary>
        void ChangeRedundantMode(string value)
        {
            Boolean IsRed = int.Parse(value) == 1 ? true : false;
            if (IsRed != this.IsRedundant)
            {
                this.IsRedundant = IsRed;
                var pkt = new AhRedundantPacket { PacketType = AhRedundantPacket.RedundantPacketType.RedundantModeChanged };
                if (IsRedundant)
                {
                    pkt.Status = true;
                    ChangeRedundancyEventNotify.Invoke(pkt);
                }
                else
                {
                    pkt.Status = false;
                    ChangeRedundancyEventNotify.Invoke(pkt);
                }
            }
        }
    }
}
