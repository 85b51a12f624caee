/*
 * Device info that also exposes the list of upload functions, each naming one item with its target
 * path and file name.
 */
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Upload
{
    public interface IQuamevikUploadManagerResource : IQuamevikDeviceInfo
    {
        List<IQuamevikUploadFunction> UploadFunctions { get; }
    }
}
