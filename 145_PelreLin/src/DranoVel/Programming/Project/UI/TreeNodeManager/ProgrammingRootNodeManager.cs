/*
 * Builds the top-level Programming node of the project tree and attaches it under a parent node
 * that the caller supplies. It keeps the device operation holder and a ProgrammingProjectFunction.
 * From that function it reads the POU option manager and device info for the node's context menu,
 * and it exposes the function's POU tree node manager.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    /// <summary>
    /// Programming Root Node manager
    /// </summary>
    public class ProgrammingRootNodeManager
    {
        #region protected fields
        /// <summary>
        /// Programming view model in UI 
        /// </summary>
        protected TreeNodeItem programmingRootNode = null;

        /// <summary>
        /// Programming device operation holder 
        /// </summary>
        protected DeviceOperationHolder deviceOperationHolder = null;

        /// <summary>
        /// Programming project function 
        /// </summary>
        protected ProgrammingProjectFunction programmingProjectFunction = null;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceOperationHolder"></param>
        /// <param name="programmingProjectFunction"></param>
        public ProgrammingRootNodeManager(DeviceOperationHolder deviceOperationHolder, ProgrammingProjectFunction programmingProjectFunction = null)
        {
            this.deviceOperationHolder = deviceOperationHolder;
            // May be null here, and the ProgrammingProjectFunction setter can supply it later. It
            // must be set before AppendProgrammingRootNode runs, because that method reads its
            // members without a null check.
            this.programmingProjectFunction = programmingProjectFunction;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Programming root node
        /// </summary>
        public TreeNodeItem ProgrammingRootNode
        {
            get { return programmingRootNode; }
            set { programmingRootNode = value; }
        }

        /// <summary>
        /// POU manager
        /// </summary>
        public PouTreeNodeManager pouTreeNodeManager
        {
            get
            {
                // Returns null instead of throwing while no project function has been assigned.
                if (programmingProjectFunction != null)
                {
                    return programmingProjectFunction.PouTreeNodeManager;
                }

                return null;
            }
        }

        /// <summary>
        /// Programming project function
        /// </summary>
        public ProgrammingProjectFunction ProgrammingProjectFunction
        {
            get { return programmingProjectFunction; }
            set { programmingProjectFunction = value; }
        }
        #endregion

        /// <summary>
        /// Add programming root node
        /// </summary>
        /// <param name="baseNode"></param>
        public virtual void AppendProgrammingRootNode(ITreeNodeItem baseNode)
        {
            // Each call creates a new node and overwrites programmingRootNode, so calling twice
            // adds two nodes to the tree while the property refers only to the latest one.
            programmingRootNode = TreeNodeItem.Create("Programming", "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Programming.ico");
            programmingRootNode.Key = "PRG_Programming";
            // The menu model is built from the new node and the same device holder, plus the
            // option manager and device info taken from the project function.
            programmingRootNode.ContextMenuViewModel = new ProgrammingNodeMenuViewModel(programmingRootNode, deviceOperationHolder, programmingProjectFunction.PouOptionManager, programmingProjectFunction.DeviceInfoObject);
            baseNode.Nodes.Add(programmingRootNode);
        }
    }
}
