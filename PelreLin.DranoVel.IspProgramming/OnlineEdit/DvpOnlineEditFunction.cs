using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;

namespace PelreLin.DranoVel.IspProgramming.OnlineEdit
{
    /// <summary>
    /// The online edit of the DVP-type ISP controllers (and the drives' built-in PLC): the ISP
    /// online edit, with the controller's code offset.
    /// </summary>
    public class DvpOnlineEditFunction : OnlineEditFunction
    {
        public DvpOnlineEditFunction(DeviceInfoObject deviceInfoObject,
            ICompilationManager compiler,
            ProgrammingProject project,
            ProgrammingProjectFileReader projectFileReader,
            PouTreeNodeManager pouTreeNodeManager,
            PlcSecurityData plcSecurityData,
            CommProcessManager commProcessMgr,
            FbInstanceViewManager fbInstanceViewManager,
            int codeOffset,
            IBookMarkManager bookmarkmanager = null)
            : base(deviceInfoObject, compiler, project, projectFileReader, pouTreeNodeManager, plcSecurityData, commProcessMgr, fbInstanceViewManager, bookmarkmanager)
        {
            CodeOffset = codeOffset;
        }

        /// <summary>
        /// Where the program starts in the controller's code (0 for the drives).
        /// </summary>
        public int CodeOffset { get; }
    }
}
