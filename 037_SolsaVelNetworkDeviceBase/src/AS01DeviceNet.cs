/*
 * Describes a DeviceNet module as a hardware configuration that offers one external builder tool
 * and keeps a DataExchange device range next to the base configuration state.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class As01DeviceNet : HardwareConfigurationImp, IExternalBuilderSupport
    {
        #region Field(s)

        /// <summary>
        /// One builder instance, created once and shared by every As01DeviceNet.
        /// </summary>
        private static readonly Builder BUILDER_DEVICENET_BUILDER
            = new Builder(ExternalExecute.Soft.DEVICENET_BUILDER,
                          "DeviceNet Builder");

        #endregion

        #region Constructor(s)

        public As01DeviceNet(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            InitializeClassMembers();
        }

        /// <summary>
        /// The copy constructor does not take the source's DataExchange; InitializeClassMembers
        /// gives the copy a new range.
        /// </summary>
        public As01DeviceNet(As01DeviceNet as01DeviceNet)
            : base(as01DeviceNet)
        {
            InitializeClassMembers();
        }

        #endregion

        #region Property(s)

        /// <summary>
        /// if(DataExchange != null) 有該功能卡 else 無
        /// </summary>
        public FunctionCardDeviceRange DataExchange { get; private set; }

        /// <summary>
        /// A new one-element array is built on each read, so callers cannot change the shared list.
        /// </summary>
        public Builder[] SupportBuilder => new[] { BUILDER_DEVICENET_BUILDER };
        
        /// <summary>
        /// The builder list does not depend on any setting.
        /// </summary>
        public Builder[] CurrentSupportBuilder => SupportBuilder;

        #endregion

        #region Override Method(s)

        public override HardwareConfiguration Clone()
        {
            return new As01DeviceNet(this);
        }

        public override int Reload()
        {
            int totalMessageWordSize = base.Reload();
            // The range is replaced after the base reload, so any earlier DataExchange values are
            // discarded; the base word size is returned unchanged.
            DataExchange = new FunctionCardDeviceRange();
            return totalMessageWordSize;
        }

        #endregion

        #region Method(s)

        private void InitializeClassMembers()
        {
            DataExchange = new FunctionCardDeviceRange();
        }

        #endregion
    }
}
