/*
 * One mode of a module. It lists physical ports, protocols, data exchange menus, parameter menus,
 * a device range, status items, group attributes, and normal input and output exchange items.
 */
using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IMode
    {
        ushort Id { get; }
        ModuleMode ModuleMode { get; }

        string GroupAttribute { get; }
        IReadOnlyList<IPhysicalPort> PhysicalPortList { get; }
        IReadOnlyList<Define.Enum.ProtocolType> ProtocolTypeList { get; }
        IReadOnlyList<IDataExchangeMenu> DataExchangeMenuList { get; }
        IReadOnlyList<IParamMenu> ParamMenuList { get; }

        IDeviceRange DeviceRange { get; }

        /// <summary>
        /// Two input members exist. NormalExchangeIuputList returns a mutable List, while
        /// NormalExchangeInputList returns a read-only view.
        /// </summary>
        List<INormalExchangeItem> NormalExchangeIuputList { get; }
        IReadOnlyList<INormalExchangeItem> NormalExchangeOutputList { get; }

        IEnumerable<IDeviceStatus> DeviceStatusList { get; }


        IReadOnlyList<INormalExchangeItem> NormalExchangeInputList { get; }

        IReadOnlyList<string> GroupAttributeList { get; }
    }
}
