/*
 * Gives each function block node in the project's POU tree a child node that lists the block's
 * methods. When the base manager adds a block node, the override builds a method mother node for
 * it and gives it a context menu view model. It then routes that menu's AddMethod event to the
 * method view manager, adds the node under the block and fills it from the block's method list.
 */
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
    public class CornerPouTreeNodeManager : PouTreeNodeManager
    {
        public CornerPouTreeNodeManager(Programming.Project.UI.Function.ProgrammingProjectFunction programmingProjectFunction, PlcSecurityData securityData)
            : base(programmingProjectFunction, securityData)
        {
        }

        protected override ITreeNodeItem AddFbTreeNode(ITreeNodeItem fbMotherNode, PelreLin.DranoVel.Programming.Project.Type.POU fb)
        {
            var newFbTreeNode = base.AddFbTreeNode(fbMotherNode, fb);

            // The base result is cast to PouTreeNode, so the method node goes under the node the
            // base just created, and that same node is returned.
            AppendMethodMotherNode(newFbTreeNode as PouTreeNode);

            return newFbTreeNode;
        }

        private void AppendMethodMotherNode(PouTreeNode fbTreeNode)
        {
            POU fb = fbTreeNode.PouData;
            MethodViewManager methodViewManager = programmingProjectFunction.MethodViewManager;
            // The last argument is false here, where the library manager passes true.
            MethodMotherNode methodMotherNode = new MethodMotherNode(fb, libProjectLibrary, keyWordManager, methodViewManager, deviceInfoObject,
                projectFileReader, securityData, false);
            MethodMotherNodeMenuViewModel menuViewModel =
                new MethodMotherNodeMenuViewModel(methodMotherNode, fb, deviceInfoObject, programmingProjectFunction.ProgrammingProjectFileReader);
            // The view model must be assigned before AttachEvent runs, because AttachEvent finds
            // it through ContextMenuViewModel and subscribes nothing otherwise.
            methodMotherNode.ContextMenuViewModel = menuViewModel;
            AttachEvent(methodMotherNode, methodViewManager);

            fbTreeNode.Nodes.Add(methodMotherNode);
            methodMotherNode.IsExpanded = true;
            // Child method nodes are built from FbPou.MethodManager.MethodList only after the
            // mother node is in the tree and expanded.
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
    }
}
