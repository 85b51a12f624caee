/*
 * Overrides the AhCpu5x1Base getters for the model with the widest X and Y range in these files,
 * ending at 0x0400, and a D range ending at 0x18000. It differs from the other 5x1 models by
 * listing two supported builders, the EIP builder and the firmware update tool.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
namespace SolsaVel.Network.DeviceBase
{
    using System;

    using SolsaVel.Common.Utility;
    using SolsaVel.ProjectFile.V0008;

    #region AhCpu521En
    public class AhCpu521En : AhCpu5x1Base
    {
        public AhCpu521En(AhCpu521En hardwareConfiguration)
            :
            base(hardwareConfiguration)
        {
        }

        public AhCpu521En(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : 
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region:: CPU Type Device Range ;D
        public override uint START_DEVICERANGE_CPU_TYPE_D { get { return 0x0000; } }
        /// <summary>
        /// 0x18000 is 98304, past the 16-bit limit, so it relies on the uint type.
        /// </summary>
        public override uint END_DEVICERANGE_CPU_TYPE_D { get { return 0x18000; } }
        #endregion

        #region:: Type X Device Range ;X
        public override uint START_DEVICERANGE_TYPE_X { get { return 0x0000; } }
        public override uint END_DEVICERANGE_TYPE_X { get { return 0x0400; } } 
        #endregion

        #region:: Type Y Device Range ;Y
        public override uint START_DEVICERANGE_TYPE_Y { get { return 0x0000; } }
        public override uint END_DEVICERANGE_TYPE_Y { get { return 0x0400; } } 
        #endregion

        #region:: X/Y timer and counter device range
        public override uint TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }
        #endregion

        #region | Support Builder |
        public override Builder[] SupportBuilder 
        { 
            // The EIP builder comes first and the firmware update tool second; a new array is made
            // on every read.
            get { return new Builder[] { EIP_BUILDER, FIRMWARE_UPDATE_TOOL }; }
        } 
        #endregion

        #region | Current Support Builder |
        /// <summary>
        /// Returns SupportBuilder, so both properties report the same two builders.
        /// </summary>
        public override Builder[] CurrentSupportBuilder { get { return SupportBuilder; } }
        #endregion
    }     
    #endregion AhCpu521En
}
