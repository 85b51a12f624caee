namespace SolsaVel.ProjectTreeManager.Ecat
{
    /// <summary>
    /// Visibility switches of the EtherCAT tree's menus: hardware configuration, IO mapping and hot
    /// connect; the parameterless constructor turns them all on.
    /// </summary>
    public sealed class StyleParameters
    {
        public StyleParameters()
            : this(true, true, true)
        { }

        public StyleParameters(bool showHardwareConfigurationLink, bool showIoMappingLink, bool showHotConnect)
        {
            ShowHardwareConfigurationLink = showHardwareConfigurationLink;
            ShowIoMappingLink = showIoMappingLink;
            ShowHotConnect = showHotConnect;
        }

        public bool ShowHardwareConfigurationLink { get; }

        public bool ShowIoMappingLink { get; }

        public bool ShowHotConnect { get; }
    }
}
