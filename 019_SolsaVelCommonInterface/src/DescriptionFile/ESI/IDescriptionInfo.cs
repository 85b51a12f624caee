using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    ///   與 EsiInfo 對應，為 Microsoft eXtensible Markup Language(XML) 的敘述內容
    /// </summary>
    public interface IDescriptionInfo
    {
        IReadOnlyList<IGroupType> GroupList { get; }

        /// <summary>
        ///   EthernetNet.xml 的檔案沒有 Group 的設定值
        /// </summary>
        bool HasGroupsInformation { get; }

        IReadOnlyList<IDevice> DeviceList { get; }

        /// <summary>
        /// Check these Has flags before relying on the matching list being filled.
        /// </summary>
        bool HasDevicesInformation { get; }

        IReadOnlyList<IModule> ModuleList { get; }

        bool HasModulesInformation { get; }
    }
}
