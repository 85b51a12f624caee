/*
 * Declares hardware-configuration classes for five CPU models. Each has a copy constructor and a
 * constructor taking a device id, role flags and a host series, and both forward their arguments
 * to the base. The Rs2 types derive from AhCpu5x0Base and add fixed device-range limits as plain
 * properties for IDeviceRangeRule. The En types derive from AhCpu5x1Base and override its limits
 * and builder lists instead. Every start limit is 0, so each end value is also the span of its
 * range.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG;
    using SolsaVel.ProjectFile.V0008;

    /// <summary>
    /// One constructor takes an AhCpu500En and another takes this type; each passes its argument
    /// to the base as the source to copy.
    /// </summary>
    public class AhCpu500Rs2 : AhCpu5x0Base, IDeviceRangeRule
    {
        public AhCpu500Rs2(AhCpu500En hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// Copy constructor: hands the source of the same type to AhCpu5x0Base to copy.
        /// </summary>
        public AhCpu500Rs2(AhCpu500Rs2 hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// Builds a new configuration, passing the device id, main-module and group-master flags
        /// and host series to the base unchanged.
        /// </summary>
        public AhCpu500Rs2(int deviceId, bool isMainModule, bool isGroupMaster, SolsaVel.Define.Enum.RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// None of these is marked override, so the values are reached through this type or through
        /// IDeviceRangeRule.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D { get => 0; }

        /// <summary>
        /// The D span here is 16384; AhCpu510Rs2 doubles it to 32768 and AhCpu520Rs2 doubles that
        /// to 65536.
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D { get => 16384; }

        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get => 0; }

        /// <summary>
        /// The write-D start and end are both 0, so the span is empty; the RTU-D range and
        /// DEVICERANGE_D_SIZE are 0 in the same way.
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get => 0; }

        public uint START_DEVICERANGE_TYPE_X { get => 0; }

        public uint END_DEVICERANGE_TYPE_X { get => 64; }

        public uint START_DEVICERANGE_TYPE_Y { get => 0; }

        public uint END_DEVICERANGE_TYPE_Y { get => 64; }

        public uint START_DEVICERANGE_RTU_TYPE_D { get => 0; }

        public uint END_DEVICERANGE_RTU_TYPE_D { get => 0; }

        /// <summary>
        /// TYPE_XADDY_DEVICERANGE_COUNT is 272 on every type in this file, although the X and Y
        /// ends vary from 64 to 256.
        /// </summary>
        public uint TYPE_XADDY_DEVICERANGE_COUNT { get => 272; }

        public uint DEVICERANGE_D_SIZE { get => 0; }
    }

    public class AhCpu501En : AhCpu5x1Base
    {
        /// <summary>
        /// Unlike AhCpu500Rs2, this type has no constructor taking a different model; the copy
        /// source must be an AhCpu501En.
        /// </summary>
        public AhCpu501En(AhCpu501En hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhCpu501En(int deviceId, bool isMainModule, bool isGroupMaster, SolsaVel.Define.Enum.RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }
        
        /// <summary>
        /// These overrides give AhCpu501En a D end of 24576 and X and Y ends of 128, against 49152
        /// and 256 for AhCpu511En.
        /// </summary>
        public override uint START_DEVICERANGE_CPU_TYPE_D { get => 0; }

        public override uint END_DEVICERANGE_CPU_TYPE_D { get => 24576; }

        public override uint START_DEVICERANGE_TYPE_X { get => 0; }

        public override uint END_DEVICERANGE_TYPE_X { get => 128; }

        public override uint START_DEVICERANGE_TYPE_Y { get => 0; }

        public override uint END_DEVICERANGE_TYPE_Y { get => 128; }
        
        public override uint TYPE_XADDY_DEVICERANGE_COUNT { get => 272; }

        /// <summary>
        /// Every read allocates a new two-element array, so a caller that changes the returned
        /// array does not affect later reads.
        /// </summary>
        public override Builder[] SupportBuilder
        {
            get
            {
                return new Builder[]
                {
                    EIP_BUILDER,
                    FIRMWARE_UPDATE_TOOL
                };
            }
        }

        /// <summary>
        /// Forwards to SupportBuilder, so it also returns a fresh array on each read, holding the
        /// same two builders.
        /// </summary>
        public override Builder[] CurrentSupportBuilder => this.SupportBuilder;
    }

    public class AhCpu510Rs2 : AhCpu5x0Base, IDeviceRangeRule
    {
        public AhCpu510Rs2(AhCpu510Rs2 hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhCpu510Rs2(int deviceId, bool isMainModule, bool isGroupMaster, SolsaVel.Define.Enum.RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {

        }

        public uint START_DEVICERANGE_CPU_TYPE_D { get => 0; }

        /// <summary>
        /// The D span here is 32768, with X and Y ends of 128 like AhCpu501En.
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D { get => 32768; }

        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get => 0; }

        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get => 0; }

        public uint START_DEVICERANGE_TYPE_X { get => 0; }

        public uint END_DEVICERANGE_TYPE_X { get => 128; }

        public uint START_DEVICERANGE_TYPE_Y { get => 0; }

        public uint END_DEVICERANGE_TYPE_Y { get => 128; }

        public uint START_DEVICERANGE_RTU_TYPE_D { get => 0; }

        public uint END_DEVICERANGE_RTU_TYPE_D { get => 0; }

        public uint TYPE_XADDY_DEVICERANGE_COUNT { get => 272; }

        public uint DEVICERANGE_D_SIZE { get => 0; }
    }

    public class AhCpu511En : AhCpu5x1Base
    {
        public AhCpu511En(AhCpu511En hardwareConfiguration) 
            : base(hardwareConfiguration)
        {
        }

        public AhCpu511En(int deviceId, bool isMainModule, bool isGroupMaster, SolsaVel.Define.Enum.RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }


        public override uint START_DEVICERANGE_CPU_TYPE_D { get => 0; }

        /// <summary>
        /// A D end of 49152 places this model between AhCpu510Rs2 and AhCpu520Rs2.
        /// </summary>
        public override uint END_DEVICERANGE_CPU_TYPE_D { get => 49152; }

        public override uint START_DEVICERANGE_TYPE_X { get => 0; }

        public override uint END_DEVICERANGE_TYPE_X { get => 256; }

        public override uint START_DEVICERANGE_TYPE_Y { get => 0; }

        public override uint END_DEVICERANGE_TYPE_Y { get => 256; }
        
        public override uint TYPE_XADDY_DEVICERANGE_COUNT { get => 272; }

        public override Builder[] SupportBuilder
        {
            get
            {
                return new Builder[]
                {
                    EIP_BUILDER,
                    FIRMWARE_UPDATE_TOOL
                };
            }
        }

        public override Builder[] CurrentSupportBuilder => this.SupportBuilder;
    }

    public class AhCpu520Rs2 : AhCpu5x0Base, IDeviceRangeRule
    {
        public AhCpu520Rs2(AhCpu520Rs2 hardwareConfiguration) 
            : base(hardwareConfiguration)
        {
        }

        public AhCpu520Rs2(int deviceId, bool isMainModule, bool isGroupMaster, SolsaVel.Define.Enum.RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        public uint START_DEVICERANGE_CPU_TYPE_D { get => 0; }

        /// <summary>
        /// The D span here is 65536, the largest in this file, with X and Y ends of 256.
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D { get => 65536; }

        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get => 0; }

        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get => 0; }

        public uint START_DEVICERANGE_TYPE_X { get => 0; }

        public uint END_DEVICERANGE_TYPE_X { get => 256; }

        public uint START_DEVICERANGE_TYPE_Y { get => 0; }

        public uint END_DEVICERANGE_TYPE_Y { get => 256; }

        public uint START_DEVICERANGE_RTU_TYPE_D { get => 0; }

        public uint END_DEVICERANGE_RTU_TYPE_D { get => 0; }

        public uint TYPE_XADDY_DEVICERANGE_COUNT { get => 272; }

        public uint DEVICERANGE_D_SIZE { get => 0; }
    }
}
