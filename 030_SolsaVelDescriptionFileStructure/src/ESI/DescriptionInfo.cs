/*
 * Holds the top-level result of reading a description file: groups, devices and modules, each
 * exposed as a read-only list that starts empty.
 */
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DescriptionInfo : IDescriptionInfo
    {
        public DescriptionInfo()
        {
            GroupList = new List<GroupType>();
            DeviceList = new List<Device>();
            ModuleList = new List<Module>();
        }

        public IReadOnlyList<IGroupType> GroupList { get; set; }
        /// <summary>
        /// Any() throws if GroupList has been set to null, so these lists must stay non-null; the
        /// same holds for the two flags below.
        /// </summary>
        public bool HasGroupsInformation => GroupList.Any();

        public IReadOnlyList<IDevice> DeviceList { get; set; }
        public bool HasDevicesInformation => DeviceList.Any();

        public IReadOnlyList<IModule> ModuleList { get; set; }
        public bool HasModulesInformation => ModuleList.Any();
    }
}
