using SolsaVel.Common.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IMode
    {
        ushort Id { get; }
        ModuleMode ModuleMode { get; }

        string GroupAttribute { get; }
        List<IPhysicalPort> PhysicalPortList { get; }
        List<ProtocolType> ProtocolTypeList { get; }
        List<IDataExchangeMenu> DataExchangeMenuList { get; }
        List<IParamMenu> ParamMenuList { get; }

        IDeviceRange DeviceRange { get; }

        List<INormalExchangeItem> NormalExchangeIuputList { get; }
        List<INormalExchangeItem> NormalExchangeOutputList { get; }

        IEnumerable<IDeviceStatus> DeviceStatusList { get; }

    }
}
