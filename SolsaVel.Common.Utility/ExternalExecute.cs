namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// The outside programs the suite starts.
    /// </summary>
    public static partial class ExternalExecute
    {
        public enum Soft
        {
            ECAT_BUILDER,
            EIP_BUILDER,
            CANOPEN_BUILDER,
            CANopenBuilderWithFcopm,
            COPM_BUILDER,
            DEVICENET_BUILDER,
            DOP100,
            ECATSUITE,
            ET_FW_UPD,
            LC_WIZARD,
            PFB_BUILDER,
            PWCAT,
            SCM_BUILDER,
            SCMSoft,
            // Members that the AH device view (005) names.
            Enconfig,
            Syconnet,
            FirmwareUpdateTool,
            // Members that the configurator (209) starts.
            AsLcWizard,
            Canopen,
            Coww,
            DCI,
            DhcpServer,
            Dnet,
            Ecat,
            EipBuilder,
            EnConfig,
            IpManager,
            PingTester,
            SCMsoft,
            Sysnet,
        }
    }

    /// <summary>
    /// An outside builder program a device supports, with the name it is shown under.
    /// </summary>
    public class Builder
    {
        public Builder(ExternalExecute.Soft externalBuilder, string showName)
        {
            ExternalBuilder = externalBuilder;
            ShowName = showName;
        }

        public ExternalExecute.Soft ExternalBuilder { get; }

        public string ShowName { get; }
    }
}
