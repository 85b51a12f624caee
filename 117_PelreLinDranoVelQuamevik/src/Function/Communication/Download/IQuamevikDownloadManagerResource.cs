/*
 * Device info that also exposes the list of download functions, each describing one item that can
 * be written out for download.
 */
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Download
{
    public interface IQuamevikDownloadManagerResource : IQuamevikDeviceInfo
    {
        List<IQuamevikDownloadFunction> DownloadFunctions { get; }
    }
}
