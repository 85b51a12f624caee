using PelreLin.DranoVel.Auxiliary;
using PelreLin.DranoVel.Auxiliary.Function.PlcReset;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.IspProgramming.Device;
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd.Function.Programming;

namespace PelreLin.DranoVel.Vfd.Function.Auxiliary
{
    /// <summary>
    /// VFD輔助功能管理員
    /// </summary>
    /// <seealso cref="PelreLin.DranoVel.Vfd.Function.VfdNodeBase" />
    public class VfdAuxiliaryManager : VfdNodeBase
    {
        #region Field

        /// <summary>
        /// VFD輔助功能節點
        /// </summary>
        private AuxiliaryTreeNode _auxiliaryTreeNode;

        /// <summary>
        /// 是否已經釋放
        /// </summary>
        private bool _isDisposed;

        #endregion

        #region Property

        /// <summary>
        /// 重啟功能管理
        /// </summary>
        /// <value>
        /// PlcReset 重啟功能管理
        /// </value>
        public PlcResetManager PlcResetManager { get; set; }

        /// <summary>
        /// 專案相關的資料與功能
        /// </summary>
        /// <value>
        /// 專案相關的資料與功能
        /// </value>
        public ProgrammingProjectBase ProgrammingProjectBase { get; set; }

        /// <summary>
        /// VFD程式相關資訊
        /// </summary>
        /// <value>
        /// VFD程式相關資訊
        /// </value>
        public VfdProgramming VfdProgramming { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// Initializes a new instance of the <see cref="VfdAuxiliaryManager"/> class.
        /// </summary>
        /// <param name="vfdResource">VFD設備相關資訊</param>
        /// <param name="vfdProgramming">VFD程式相關資訊</param>
        /// <param name="programmingProjectBase">專案相關的資料與功能</param>
        public VfdAuxiliaryManager(IVfdResource vfdResource, VfdProgramming vfdProgramming, ProgrammingProjectBase programmingProjectBase) : base(vfdResource)
        {
            VfdProgramming = vfdProgramming;
            ProgrammingProjectBase = programmingProjectBase;
            // Null arguments are only logged, not rejected. Most later uses tolerate null through
            // ?.
            if (vfdProgramming == null)
            {
                LogService.Error("VfdAuxiliaryManager: vfdProgramming is null.");
            }
            if (programmingProjectBase == null)
            {
                LogService.Error("VfdAuxiliaryManager: programmingProjectBase is null.");
            }
        }

        /// <summary>
        /// Appends the tree node.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // Child order under the auxiliary node follows the call order below, with PLC reset
            // last.
            _auxiliaryTreeNode = new AuxiliaryTreeNode();
            // Every feature node below is attached to the node returned here, not to sourceNode.
            ITreeNodeItem auxiliaryNode = _auxiliaryTreeNode.AppendAuxiliaryNode(sourceNode);
            // If the project, its address function or the register tree manager is null, the three
            // register nodes are silently skipped.
            InitialRegisterCommentTreeNode(auxiliaryNode);
            InitialRegisterUsageTreeNode(auxiliaryNode);
            InitialAddressEditTreeNode(auxiliaryNode);
            VfdProgramming?.InitialProgResourceNode(auxiliaryNode);
            VfdProgramming?.InitialDeviceResourceAssignNode(auxiliaryNode);
            VfdProgramming?.InitialStepPositioningNode(auxiliaryNode);
            InitialPlcResetTreeNode(auxiliaryNode);
        }

        /// <summary>
        /// Initials the Plc reset树节点.
        /// </summary>
        /// <param name="auxiliaryNode">The auxiliary节点.</param>
        private void InitialPlcResetTreeNode(ITreeNodeItem auxiliaryNode)
        {
            // ProgrammingProjectBase is dereferenced without ?., so it must be non-null by the
            // time AppendTreeNode runs. A null process manager is passed through as null.
            PlcResetManager = new PlcResetManager(DeviceResource?.Communication?.ProcessManager, ProgrammingProjectBase.DeviceInfoObject);
            ITreeNodeItem subNode = PlcResetManager.AppendTreeNode();
            // The reset manager builds its own node. It is added here, after the other auxiliary
            // entries.
            auxiliaryNode.Nodes.Add(subNode);
        }

        #region Initial的功能点

        /// <summary>
        /// Initials the register comment树节点.
        /// </summary>
        /// <param name="auxiliaryNode">The auxiliary节点.</param>
        private void InitialRegisterCommentTreeNode(ITreeNodeItem auxiliaryNode)
        {
            ProgrammingProjectBase?.AddressFunction?.RegisterTreeNodeManager?.AppendRegisterCommentNode(auxiliaryNode);
        }

        /// <summary>
        /// Initials the register usage树节点.
        /// </summary>
        /// <param name="auxiliaryNode">The auxiliary节点.</param>
        private void InitialRegisterUsageTreeNode(ITreeNodeItem auxiliaryNode)
        {
            ProgrammingProjectBase?.AddressFunction?.RegisterTreeNodeManager?.AppendRegisterUsageNode(auxiliaryNode);
        }

        /// <summary>
        /// Initials the address edit树节点.
        /// </summary>
        /// <param name="auxiliaryNode">The auxiliary节点.</param>
        private void InitialAddressEditTreeNode(ITreeNodeItem auxiliaryNode)
        {
            ProgrammingProjectBase?.AddressFunction?.RegisterTreeNodeManager?.AppendAddressEditNode(auxiliaryNode);
        }

        #endregion

        /// <summary>
        /// Executes additional disposing
        /// </summary>
        /// <param name="disposing">The disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;
            _auxiliaryTreeNode = null;
            // Only the reset manager is disposed. It is the only object created here. The project
            // and programming objects are just dereferenced.
            PlcResetManager?.Dispose();
            ProgrammingProjectBase = null;
            VfdProgramming = null;
            _isDisposed = true;
            // The base disposal runs last, after the references held by this class are cleared.
            base.Dispose(disposing);
        }

        #endregion
    }
}
