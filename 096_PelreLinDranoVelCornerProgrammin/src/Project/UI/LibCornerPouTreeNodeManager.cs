/*
 * Adds the same method nodes to the library project's POU tree and undoes their event wiring when
 * a function block node is removed. Adding a block node appends a method mother node whose context
 * menu raises AddMethod into the method view manager. Removing a block node finds that mother node
 * among the removed node's children and unsubscribes it. The manager also writes a FolderLayout
 * element for one device when the project is serialised to XML.
 */
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Caliburn.Micro;

namespace PelreLin.DranoVel.CornerProgramming.Project.UI
{
    public class LibCornerPouTreeNodeManager : LibProjPouTreeNodeManager
    {
        public LibCornerPouTreeNodeManager(Programming.Project.UI.Function.ProgrammingProjectFunction programmingProjectFunction, PlcSecurityData securityData)
            : base(programmingProjectFunction, securityData)
        {
        }

        protected override ITreeNodeItem AddFbTreeNode(ITreeNodeItem fbMotherNode, POU fb)
        {
            var newFbTreeNode = base.AddFbTreeNode(fbMotherNode, fb);

            AppendMethodMotherNode(newFbTreeNode as PouTreeNode);

            return newFbTreeNode;
        }

        protected override ITreeNodeItem RemoveFbTreeNode(ITreeNodeItem fbMotherNode, POU fb)
        {
            var removedFbTreeNode = base.RemoveFbTreeNode(fbMotherNode, fb);

            // The base may return null when no node was removed, and then nothing is detached and
            // null is passed back.
            if (removedFbTreeNode != null)
            {
                // Only the first MethodMotherNode child is looked up, matching the single mother
                // node AppendMethodMotherNode adds per block node.
                var methodMotherNode = removedFbTreeNode.Nodes.OfType<MethodMotherNode>().FirstOrDefault();

                if (methodMotherNode != null)
                {
                    MethodViewManager methodViewManager = programmingProjectFunction.MethodViewManager;
                    // After this, the removed node's menu no longer forwards AddMethod requests to
                    // the method view manager.
                    DetachEvent(methodMotherNode, methodViewManager);
                }
            }

            return removedFbTreeNode;
        }

        private void AppendMethodMotherNode(PouTreeNode fbTreeNode)
        {
            POU fb = fbTreeNode.PouData;
            MethodViewManager methodViewManager = programmingProjectFunction.MethodViewManager;
            // The last argument is true here, where the non-library manager passes false.
            MethodMotherNode methodMotherNode = new MethodMotherNode(fb, libProjectLibrary, keyWordManager, methodViewManager, deviceInfoObject,
                projectFileReader, securityData, true);
            MethodMotherNodeMenuViewModel menuViewModel = new MethodMotherNodeMenuViewModel(methodMotherNode, fb, deviceInfoObject, programmingProjectFunction.ProgrammingProjectFileReader);
            // Assigned before AttachEvent, which reads the view model back through
            // ContextMenuViewModel and subscribes nothing if it is not set.
            methodMotherNode.ContextMenuViewModel = menuViewModel;
            AttachEvent(methodMotherNode, methodViewManager);

            fbTreeNode.Nodes.Add(methodMotherNode);
            methodMotherNode.IsExpanded = true;
            methodMotherNode.AddMethodTreeNodes(methodMotherNode.FbPou.MethodManager.MethodList);
        }

        private void AttachEvent(MethodMotherNode node, MethodViewManager methodViewManager)
        {
            if (node.ContextMenuViewModel is MethodMotherNodeMenuViewModel viewModel)
            {
                viewModel.AddMethod += methodViewManager.OnPopupNewMethodView;
            }
        }

        private void DetachEvent(MethodMotherNode node, MethodViewManager methodViewManager)
        {
            if (node.ContextMenuViewModel is MethodMotherNodeMenuViewModel viewModel)
            {
                viewModel.AddMethod -= methodViewManager.OnPopupNewMethodView;
            }
        }

        public override void AppendXml(XElement source, string deviceName)
        {
            var item = IoC.Get<ITreeViewManager>().TreeNodeItems;
            ITreeNodeItem motherNode = null;

            var folderLayoutSection = new XElement("FolderLayout");

            // Only the node keyed PRG_Programming for the given device is written into
            // FolderLayout, with an empty string as the last argument to AppendXmlByType.
            motherNode = GetNodeByKeyNameAndDeviceName("PRG_Programming", deviceName);
            if (motherNode != null)
                AppendXmlByType(folderLayoutSection, motherNode, "");

            // FolderLayout is added to source even when that node is not found, in which case it
            // stays empty.
            source.Add(folderLayoutSection);
        }
    }
}
