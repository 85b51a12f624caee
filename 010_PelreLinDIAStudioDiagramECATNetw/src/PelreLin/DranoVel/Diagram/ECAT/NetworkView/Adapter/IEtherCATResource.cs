using PelreLin.DranoVel.EtherCATComponentAdapter;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter
{
    /// <summary>
    /// What the host gives the EtherCAT adapter: the master module, its names and firmware, where the project lies,
    /// the host's preferences and the host's UI for messages, message boxes and the wait state.
    /// </summary>
    public interface IEtherCATResource
    {
        EtherCATMasterModuleType EtherCATMasterModuleType { get; set; }

        string DevProductCode { get; }

        string DeviceName { get; }

        string FWVer { get; }

        string ProjectPath { get; }

        IEtherCATPreferences Preferences { get; }

        string UserDefineName { get; }

        IEtherCATUIProvider BasicUIProvider { get; }
    }

    /// <summary>
    /// The host's settings that the EtherCAT adapter follows; null where the host has none.
    /// </summary>
    public interface IEtherCATPreferences
    {
        /// <summary>Whether the ESI files used are saved with the project.</summary>
        bool? AttachDescriptionFilesOnSaving { get; }
    }
}
