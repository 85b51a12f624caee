/*
 * Describes an LC module as a hardware configuration that adds only one external wizard tool; all
 * other state and handling come from the base class.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    internal class As02LC : HardwareConfigurationImp, IExternalBuilderSupport
    {
        #region Field(s)
        /// <summary>
        /// The builder's label is taken from the tool's display name, and one instance is shared by
        /// all As02LC objects.
        /// </summary>
        private static readonly Builder BUILDER_LC_WIZARD
            = new Builder(ExternalExecute.Soft.LC_WIZARD, ExternalExecute.Soft.LC_WIZARD.GetDisplayName());
        #endregion

        #region ctor
        /// <summary>
        /// ctor
        /// </summary>
        public As02LC(As02LC hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        public As02LC(int deviceId, bool isMainModule, bool isGroupMaster
            , RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }
        #endregion

        #region Property(s)
        /// <summary>
        /// A new array is built on each read, and the current list always equals the supported
        /// list.
        /// </summary>
        public Builder[] SupportBuilder => new[] { BUILDER_LC_WIZARD };
        
        public Builder[] CurrentSupportBuilder => SupportBuilder;

        #endregion
    }
}
