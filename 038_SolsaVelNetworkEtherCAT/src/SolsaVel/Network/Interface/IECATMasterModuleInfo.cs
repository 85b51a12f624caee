/*
 * Describes the network's master module, with its name, product code, firmware, id and type, flags
 * for existence and hardware configuration, set and remove operations that report success, and an
 * event raised when the module changes.
 */
using SolsaVel.Network.Interface;
using System;
using System.ComponentModel;

namespace SolsaVel.Network.Interface
{
    public interface IECATMasterModuleInfo : INotifyPropertyChanged
    {
        event EventHandler OnMasterModuleChanged;

        string DeviceName { get; }

        string ProdCode { get; }

        string FWVer { get; }

        Guid ModuleId { get; }

        Type DeviceType { get; }

        bool IsMasterModuleExist { get; }

        bool HasHardwareConfiguration { get; }

        bool IsMainModule { get; }

        bool RemoveMasterModule();

        bool SetMasterModule(object moduleBase);
    }
}
