/*
 * A library variant of the programming function that passes every constructor argument unchanged
 * to its base and overrides two initialisation hooks. These hooks put library-specific root, POU
 * and DUT tree-node managers into the shared ProgrammingProjectFunction object.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.CornerProgramming.Project.UI;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Security.Models;

namespace PelreLin.DranoVel.Quamevik.Function.Programming
{
    /// <summary>
    /// 函式庫MSX Programming
    /// </summary>
    public class LibQuamevikProgramming : QuamevikProgramming
    {
        /// <summary>
        /// Adds no state of its own; the seven arguments go to the base constructor in the same
        /// order.
        /// </summary>
        public LibQuamevikProgramming(CommProcessManager communicationProcessMgr, IQuamevikControllerResource quamevikResource,
            DeviceOperationHolder deviceOperationHolder, DeviceInfoObject deviceInfoObject, IProgrammingProjectInfo projInfo,
            DeviceTreeNode deviceTreeNode, string compilerConfigPath) :
            base(communicationProcessMgr,quamevikResource,deviceOperationHolder,deviceInfoObject,projInfo,deviceTreeNode,compilerConfigPath)
        {
        }

        /// <summary>
        /// Only the POU manager receives the security data; the root manager is built from the
        /// function's own DeviceOperationHolder and the function itself.
        /// </summary>
        protected override void InitialProgrammingRootNodeManager(PlcSecurityData sec)
        {
            // Both managers are stored as properties on ProgrammingProjectFunction, so later code
            // reaches them through that object rather than through this class.
            ProgrammingProjectFunction.ProgrammingRootNodeManager = new LibProjProgrammingRootNodeManager(ProgrammingProjectFunction.DeviceOperationHolder, ProgrammingProjectFunction);
            ProgrammingProjectFunction.PouTreeNodeManager = new LibCornerPouTreeNodeManager(ProgrammingProjectFunction, sec);
        }
        /// <summary>
        /// The DUT manager needs only the function object, so this hook takes no security data.
        /// </summary>
        protected override void InitialDutTreeNodeManager()
        {
            ProgrammingProjectFunction.DutTreeNodeManager = new LibDutTreeNodeManager(ProgrammingProjectFunction);
        }
    }
}
