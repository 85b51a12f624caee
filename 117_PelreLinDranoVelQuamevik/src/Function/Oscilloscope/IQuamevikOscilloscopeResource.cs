/*
 * Adds to IQuamevikDeviceInfo a download manager, the global variable, POU and address managers
 * and an IP string, all read-only. The PouManager is exposed under the name PouVariableManager.
 */
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DIAStudio.Quamevik.Function.Communication.Download;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    public interface IQuamevikOscilloscopeResource: IQuamevikDeviceInfo
    {
        QuamevikDownloadManager DownloadManager { get; }
        GlobalVarManager GlobalVarManager { get; }
        PouManager PouVariableManager { get; }
        AddressManager AddressManager { get; }
        string IP { get; }
    }
}
