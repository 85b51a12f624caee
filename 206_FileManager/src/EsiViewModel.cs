/*
 * Holds what a view module shows for one EtherCAT description file: its path, external file paths,
 * vendor, and group and device entries, all set by callers.
 */
using SolsaVel.DescriptionFile.Xml.ESI;
using System.Collections.Generic;

namespace FileManager
{
    public class EsiViewModel : ViewModuleBase
    {
        /// <summary>
        /// Both arguments pass straight to the base class, and parentId defaults to 0.
        /// </summary>
        public EsiViewModel(ViewModuleType viewModuleType, int parentId = 0) : base(viewModuleType, parentId)
        {
        }

        public string FilePath { get; set; }
        public IReadOnlyList<string> ExternalFilePathList { get; set; }
        public VendorType EsiVendorType { get; set; }
        public EtherCATInfoDescriptionsGroup[] EsiGroupTypeList { get; set; }
        public IReadOnlyList<EtherCATInfoDescriptionsDevice> EsiDeviceTypeList { get; set; }
    }
}
