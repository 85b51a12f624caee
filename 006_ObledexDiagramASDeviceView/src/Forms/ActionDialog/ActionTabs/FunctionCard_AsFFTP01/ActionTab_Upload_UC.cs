/*
 * Runs a tree-list action tab that does its own check cascading in place of the tree's built-in
 * recursive checking. The constructor gives a parent radio-style children when any child's view
 * model asks for a radio box, then hooks the after-check handler. Checking a radio child checks
 * only its ancestors. Checking any other child checks the whole top-level branch, and unchecking
 * any child clears that whole branch.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using DevExpress.XtraTreeList.Nodes;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.FunctionCard_AsFFTP01
{
    internal class ActionTab_Upload_UC : UserControl_ActionTab_TreeList
    {
        public ActionTab_Upload_UC(ViewControllerBase viewController)
            : base(viewController)
        {
            // Built-in recursion is off, so the AfterCheckNode handler alone decides which other
            // nodes follow a check.
            this.treeListTasks.OptionsBehavior.AllowRecursiveNodeChecking = false;
            foreach (TreeListNode node in this.treeListTasks.GetNodeList())
            {
                if (node.ParentNode != null)
                {
                    // Records that are not ActionTab_Upload_VM give null and leave the parent's
                    // style as it is.
                    var vm = this.treeListTasks.GetDataRecordByNode(node) as ActionTab_Upload_VM;
                    if (vm != null && vm.CheckBoxStyle == CheckStyle.RadioBox)
                    {
                        node.ParentNode.ChildrenCheckBoxStyle = DevExpress.XtraTreeList.NodeCheckBoxStyle.Radio;
                    }
                }
            }

            this.treeListTasks.AfterCheckNode += TreeListTasks_AfterCheckNode;
        }

        private void TreeListTasks_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            // Top-level nodes toggle alone here; checking a root does not cascade to its children.
            if (e.Node.Level == 0)
            {
                return;
            }
            TreeListNode parentNode = e.Node.ParentNode;
            // Climbs to the top-level ancestor: for a level-2 node, parentNode starts at level 1
            // and ends at level 0.
            while (parentNode.ParentNode != null)
            {
                parentNode = parentNode.ParentNode;
            }
            if (e.Node.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                if (e.Node.ParentNode.ChildrenCheckBoxStyle == DevExpress.XtraTreeList.NodeCheckBoxStyle.Radio)
                {
                    // A radio choice checks its ancestors only, leaving the siblings unchecked.
                    for (TreeListNode node = e.Node.ParentNode; node != null; node = node.ParentNode)
                    {
                        node.Checked = true;
                    }
                }
                else
                {
                    parentNode.CheckAll();
                }
            }
            else
            {
                // One unchecked child clears the entire top-level branch, including the root and
                // any radio siblings.
                parentNode.UncheckAll();
            }
        }
    }
}
