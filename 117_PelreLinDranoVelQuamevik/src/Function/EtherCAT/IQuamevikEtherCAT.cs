/*
 * Combines a download function with an EtherCAT configuration. It exposes the master and slave
 * device list, saving and loading to a path, and position-code lookup by variable name or by Guid.
 * It also exposes a Corner device, compiled and enabled flags, and a settable availability
 * callback. It is disposable.
 */
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using System;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
    public interface IQuamevikEtherCAT : IQuamevikDownloadFunction, IDisposable
    {
        ObservableCollection<Device> MasterSlaveList { get; }

        bool Save(string path);

        bool Load(string path);

        string GetPositionCode(string var);

        string GetPositionCode(Guid guid);

        Corner.Device GetEtherCATCornerDevice();

        bool IsCompiled { get; }

        bool IsEnable { get; }

        Action<bool> AvailabilityChanged { get; set; }
    }
}
