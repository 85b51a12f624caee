/*
 * Builds the address tree nodes for comment, usage, edit and assignment, and routes each node's
 * double-click to the matching method on the shared view manager. The constructor also hands the
 * view manager three callbacks, so it can ask for a node's layer display name without holding the
 * nodes itself. The comment, usage and edit nodes are created once per instance and reused by
 * every append call. The assignment node is built new on each call.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;

namespace PelreLin.DranoVel.Programming.Address.View.Function
{
    public class AddressTreeNodeManager
    {
        #region Private Variable
        /// <summary>
        /// Protected, so subclasses overriding the name callbacks can reach the same view manager
        /// that the node handlers call.
        /// </summary>
        protected AddressViewManager viewManager;
        protected DeviceOperationHolder deviceOperationHolder;
        #endregion

        #region Private property

        /// <summary>
        /// Field initializers run before the constructor body, so these nodes already exist when
        /// the constructor registers the callbacks that read them.
        /// </summary>
        private ITreeNodeItem RegCommentNode = TreeNodeItem.Create("PRG_Register_Comment", @"/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_RegisterComment.ico", null, null);
        private ITreeNodeItem RegUsageNode = TreeNodeItem.Create("PRG_RegisterUsage", @"/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_RegisterUsage.ico", null, null);
        private ITreeNodeItem RegEditNode = TreeNodeItem.Create("PRG_Address_Edit", @"/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_AddressEdit.ico", null, null);
        
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AddressTreeNodeManager"/> class.
        /// </summary>
        /// <param name="viewManager">The view manager.</param>
        /// <param name="deviceOperationHolder">The device operation holder.</param>
        public AddressTreeNodeManager(AddressViewManager viewManager,  DeviceOperationHolder deviceOperationHolder)
        {
            this.viewManager = viewManager;
            // The view manager is used right away, so the constructor needs a non-null one. The
            // delegates bind to the virtual methods, so a subclass override is what the view
            // manager calls.
            this.viewManager.GetAddressCommentNodeLayerName = new Func<object>(GetAddressCommentNodeLayerName);
            this.viewManager.GetAddressUsageNodeLayerName = new Func<object>(GetAddressUsageNodeLayerName);
            this.viewManager.GetAddressEditNodeLayerName = new Func<object>(GetAddressEditNodeLayerName);
            this.deviceOperationHolder = deviceOperationHolder;
        }
        #endregion

        #region Public method
        /// <summary>
        /// Appends the register comment node.
        /// </summary>
        /// <param name="baseNode">The base node.</param>
        public void AppendRegisterCommentNode(ITreeNodeItem baseNode)
        {
            RegCommentNode.Key = "PRG_Register_Comment";
            // Assigning DoubleClick replaces any earlier handler. Appending the node again leaves
            // one handler, not two.
            RegCommentNode.DoubleClick = delegate
             {
                 viewManager.OnRegisterComment();
             };


            // The same node instance is added on every call, so it can end up under more than one
            // base node.
            baseNode.Nodes.Add(RegCommentNode);
        }

        /// <summary>
        /// Appends the register usage node.
        /// </summary>
        /// <param name="baseNode">The base node.</param>
        public void AppendRegisterUsageNode(ITreeNodeItem baseNode)
        {
            RegUsageNode.Key = "PRG_RegisterUsage";
            RegUsageNode.DoubleClick = delegate
            {
                viewManager.OnRegisterUsage("");
            };


            baseNode.Nodes.Add(RegUsageNode);
        }

        /// <summary>
        /// Appends the register assignment.
        /// </summary>
        /// <param name="baseNode">The base node.</param>
        public void AppendRegisterAssignment(ITreeNodeItem baseNode)
        {
            // A new node is made on every call, so repeated calls add separate assignment nodes.
            // It has only a resource key and no icon path.
            ITreeNodeItem RegAssign = TreeNodeItem.Create("BOP_Assignment");

            RegAssign.Key = "BOP_Assignment";
            RegAssign.DoubleClick = delegate
            {
                viewManager.OnRegisterAssignment();
            };

            baseNode.Nodes.Add(RegAssign);
        }
        /// <summary>
        /// Appends the address edit node.
        /// </summary>
        /// <param name="baseNode">The base node.</param>
        public void AppendAddressEditNode(ITreeNodeItem baseNode)
        {
            RegEditNode.Key = "PRG_Address_Edit"; 
            RegEditNode.DoubleClick = delegate
            {
                viewManager.OnAddressEdit();
            };  

            baseNode.Nodes.Add(RegEditNode);
        }
        #endregion

        #region Private method
        /// <summary>
        /// Gets the name of the address comment node layer.
        /// </summary>
        /// <returns></returns>
        protected virtual object GetAddressCommentNodeLayerName()
        {
            // The null-conditional returns null rather than throwing if the node reference is
            // null.
            return RegCommentNode?.GetTreeNodeLayerDisplayName();
        }

        /// <summary>
        /// Gets the name of the address usage node layer.
        /// </summary>
        /// <returns></returns>
        protected virtual object GetAddressUsageNodeLayerName()
        {
            return RegUsageNode?.GetTreeNodeLayerDisplayName();
        }

        /// <summary>
        /// Gives the view manager the layer display name of the edit node, as the two methods above
        /// do for the comment and usage nodes.
        /// </summary>
        protected virtual object GetAddressEditNodeLayerName()
        {
            return RegEditNode?.GetTreeNodeLayerDisplayName();
        }
        #endregion
    }
}
