using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using HWCONFIG.Project;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;

namespace HWCONFIG.View.ToolWindow_ProjectTreeView
{
    /// <summary>
    /// The project tree pane: shows the project's tree nodes and selects the node that is
    /// double-clicked.
    /// </summary>
    internal sealed class UserControl_ProjectTree : UserControl, ICaption
    {
        private readonly TreeList _treeList = new TreeList { Dock = DockStyle.Fill };
        private readonly IExternalSoftwareHelper _externalSoftwareHelper;

        public UserControl_ProjectTree(IExternalSoftwareHelper externalSoftwareHelper)
        {
            _externalSoftwareHelper = externalSoftwareHelper;
            _treeList.KeyFieldName = nameof(ProjectTreeCustomNodeBase.ID);
            _treeList.ParentFieldName = nameof(ProjectTreeCustomNodeBase.ParentID);
            _treeList.DoubleClick += (s, e) => (_treeList.GetDataRecordByNode(_treeList.FocusedNode) as ProjectTreeCustomNodeBase)?.Select();
            Controls.Add(_treeList);
        }

        public string Caption => "Project";

        public void AttachBindingList()
        {
            _treeList.DataSource = UserProject.ProjectTree.ProjectTreeCustomNodeList;
            UserProject.ProjectTree.ProjectTreeCustomNodeList.ListChanged -= ExpandAddedNode;
            UserProject.ProjectTree.ProjectTreeCustomNodeList.ListChanged += ExpandAddedNode;
            _treeList.ExpandAll();
        }

        // A node comes into the pane expanded or folded as it says.
        private void ExpandAddedNode(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemAdded)
                return;
            var record = UserProject.ProjectTree.ProjectTreeCustomNodeList[e.NewIndex];
            var node = _treeList.FindNodeByFieldValue(nameof(ProjectTreeCustomNodeBase.ID), record.ID);
            if (node != null)
                node.Expanded = record.ExpandedAtInitial;
        }

        public void ClearAll()
        {
            _treeList.DataSource = null;
        }

        public void Redraw()
        {
            UserProject.ProjectTree.RedrawProjectTree();
            _treeList.RefreshDataSource();
        }

        public void SetUiState(UiState uiState)
        {
            _treeList.Enabled = uiState != UiState.Frozen;
        }
    }
}
