/*
 * Keeps an "Interface" mother node in a tree view in step with the project's interface list. The
 * constructor subscribes to the list's CollectionChanged event and then builds the mother node
 * through the overridable CreateMothoerNode. After that, each added interface becomes a child
 * InterfaceTreeNode, and each removed one is looked up among the children by GlobalId and
 * detached. Other collection actions, such as Replace, Move or Reset, leave the tree unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.Collections.Generic;
using System.Resources;
using System.Windows.Controls;

using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.Menu;






namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    public class InterfaceTreeNodeManager
    {
        private ProgrammingProjectFunction programmingProjectFunction;

        private ITreeNodeItem mothoerNode;

        public InterfaceTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction)
        {
            this.programmingProjectFunction = programmingProjectFunction;

            this.programmingProjectFunction.ProgrammingProject.InterfaceManager.InterfaceList.CollectionChanged += InterfaceCollectionChanged;

            // Because this virtual call runs inside the base constructor, an override runs before
            // any subclass constructor body, so subclass fields are still unset at that point.
            CreateMothoerNode();
        }


        protected virtual void InterfaceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                //新增
                foreach (var item in e.NewItems)
                {
                    var interfaceTreeNode = new InterfaceTreeNode(item as Programming.Project.Type.IecInterface);
                    mothoerNode.Nodes.Add(interfaceTreeNode);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // The explicit loop cast throws InvalidCastException if an old item is not an
                // IecInterface.
                foreach (Programming.Project.Type.IecInterface item in e.OldItems)
                {
                    // Children are matched by GlobalId, not by name, so renaming an interface does
                    // not stop its node from being found.
                    var eachNode = this.mothoerNode.GetFirstOrDefaultNode(item.GlobalId);

                    mothoerNode.Nodes.Remove(eachNode);
                }
            }
        }

        public ITreeNodeItem MotherNode { get { return mothoerNode; } }


        protected virtual void CreateMothoerNode()
        {
            mothoerNode = GeneralMotherNode.Create
                (
                    "Interface",
                    "/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_POU.ico"
                );

            // The key gives this mother node a fixed identity among the tree's nodes.
            mothoerNode.Key = "PRG_Interface";

            mothoerNode.ContextMenuViewModel = new InterfaceMotherNodeMenuViewModel(mothoerNode, programmingProjectFunction.ProgrammingProject);
        }

        public virtual void AppendInterfaceMotherNode(ITreeNodeItem baseNode)
        {
        }
    }
}
