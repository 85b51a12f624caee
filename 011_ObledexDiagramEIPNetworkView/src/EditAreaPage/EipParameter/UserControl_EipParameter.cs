/*
 * Hosts the EtherNet/IP parameter page, with a tree of parameter groups on the left and a pane on
 * the right that shows the focused group. UpdateFocus resolves the module for a building block,
 * and Redraw builds a new ViewController whose ViewModelList becomes the tree's data source, with
 * its RefreshData event wired to RefreshData here. A focus change passes the selected group type
 * to the right pane asynchronously, and BeforeFocusNode blocks focus on the root and any focus
 * change while that update runs. When UpdateFocus is called before the handle exists, the Load
 * handler replays it with the stored arguments.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
  internal sealed class UserControl_EipParameter :
    XtraUserControl,
    ICaption,
    ISkinChangeable
  {
    private BuildingBlock _focusElement;
    private NodeInfo_EIP_Base _nodeInfoEip;
    /// <summary>
    /// Private copy of the last accepted focus, handed to each new ViewController and to the right
    /// pane, and reset when the module cannot be resolved or on dispose.
    /// </summary>
    private readonly BuildingBlock _currentFocus = new BuildingBlock();
    private ViewController _viewController;
    /// <summary>
    /// True while the right pane is updating, and BeforeFocusNode then refuses every focus change.
    /// </summary>
    private bool _inProgress;
    private IContainer components;
    private Panel panel1;
    private MyRestrictTreeList treeList1;
    private SplitContainerControl splitContainerControl1;
    private UserControl_EipParameter_RightPane rightPanel;

    public UserControl_EipParameter()
    {
      InitializeComponent();
      treeList1.SetHorzScrollVisibility(false);
      treeList1.ForceInitialize();
      Init();
    }

    public string Caption => UserInterface.EipParameter;

    public void UpdateFocus(NodeInfo_EIP_Base nodeInfoEip, BuildingBlock focus)
    {
      _nodeInfoEip = nodeInfoEip;
      _focusElement = focus;
      // The arguments are stored before this check, so a call that returns early before the handle
      // exists is retried by the Load handler.
      if (!IsHandleCreated || _focusElement == null || nodeInfoEip == null || focus.AllDefault())
        return;
      if (nodeInfoEip.GetModuleBaseByBuildingBlock(focus) == null)
      {
        _viewController?.Dispose();
        _nodeInfoEip = null;
        _currentFocus.Reset();
      }
      else
      {
        _currentFocus.CopyFrom(focus);
        Redraw();
        // With zero or one group under the root, no default focus is set.
        if (treeList1.Nodes[0].Nodes.Count <= 1)
          return;
        // The root cannot show a right pane, so focus moves to the first group, which raises
        // FocusedNodeChanged.
        if (treeList1.FocusedNode == null ||
            treeList1.FocusedNode == treeList1.Nodes[0])
          treeList1.FocusedNode = treeList1.Nodes[0].Nodes[0];
      }
    }

    public void ChangeSkin()
    {
    }

    private void RefreshData()
    {
      treeList1.RefreshDataSource();
      treeList1.ExpandToLevel(0);
    }

    private void Redraw()
    {
      _viewController?.Dispose();
      _viewController = new ViewController(_nodeInfoEip, _currentFocus);
      _viewController.RefreshData += RefreshData;
      treeList1.DataSource = _viewController.ViewModelList;
      treeList1.ExpandToLevel(0);
    }

    private void Init()
    {
      treeList1.OptionsBehavior.Editable = false;
      treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;
      treeList1.OptionsView.ShowIndicator = false;
      treeList1.OptionsView.ShowColumns = false;
      treeList1.OptionsView.ShowHorzLines = true;
      treeList1.OptionsView.ShowVertLines = false;
      treeList1.TreeLineStyle = LineStyle.Percent50;
      // Runs after InitializeComponent, so it overrides the AlwaysExpanded = false set there.
      treeList1.AlwaysExpanded = true;
    }

    private async void TreeList1_FocusedNodeChanged(object sender,
      FocusedNodeChangedEventArgs e)
    {
      if (treeList1.FocusedNode != null &&
          treeList1.GetDataRecordByNode(treeList1.FocusedNode) is
            UserControl_EipParameter_ViewModel &&
          !((UserControl_EipParameter_ViewModel) treeList1.GetDataRecordByNode(
            treeList1.FocusedNode)).IsRootNode)
      {
        // The flag stays set across the await, so BeforeFocusNode rejects new focus until the
        // right pane finishes.
        _inProgress = true;
        rightPanel.Visible = true;
        UserControl_EipParameter_ViewModel data =
          (UserControl_EipParameter_ViewModel) treeList1.GetDataRecordByNode(
            treeList1.FocusedNode);
        await rightPanel.UpdateFocusAsync(_nodeInfoEip, data.Type,
          _currentFocus,
          false);
        _inProgress = false;
      }
      else
        rightPanel.Visible = false;
    }

    private void UserControl_EipParameterContainer_Load(object sender, EventArgs e)
    {
      UpdateFocus(_nodeInfoEip, _focusElement);
    }

    private void TreeList1_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
    {
      // Only non-root group nodes can take focus, and only when no right-pane update is running.
      if (!_inProgress &&
          e.Node != null &&
          treeList1.GetDataRecordByNode(e.Node) is
            UserControl_EipParameter_ViewModel &&
          !((UserControl_EipParameter_ViewModel) treeList1.GetDataRecordByNode(
            e.Node)).IsRootNode)
        return;
      e.CanFocus = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
      if (_viewController != null)
      {
        _viewController.Dispose();
        _viewController.RefreshData -= RefreshData;
      }

      treeList1.DataSource = null;
      _nodeInfoEip = null;
      _currentFocus.Reset();
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(UserControl_EipParameter));
      splitContainerControl1 = new SplitContainerControl();
      treeList1 = new MyRestrictTreeList();
      rightPanel = new UserControl_EipParameter_RightPane();
      panel1 = new Panel();
      ((ISupportInitialize) splitContainerControl1).BeginInit();
      splitContainerControl1.SuspendLayout();
      ((ISupportInitialize) treeList1).BeginInit();
      panel1.SuspendLayout();
      SuspendLayout();
      resources.ApplyResources(splitContainerControl1, "splitContainerControl1");
      splitContainerControl1.Name = "splitContainerControl1";
      splitContainerControl1.Panel1.Controls.Add(treeList1);
      resources.ApplyResources(splitContainerControl1.Panel1, "splitContainerControl1.Panel1");
      splitContainerControl1.Panel2.Controls.Add(rightPanel);
      resources.ApplyResources(splitContainerControl1.Panel2, "splitContainerControl1.Panel2");
      splitContainerControl1.SplitterPosition = 227;
      treeList1.AlwaysExpanded = false;
      resources.ApplyResources(treeList1, "treeList1");
      treeList1.MinWidth = 23;
      treeList1.Name = "treeList1";
      treeList1.OptionsBehavior.SmartMouseHover = false;
      treeList1.OptionsCustomization.AllowColumnMoving = false;
      treeList1.OptionsCustomization.AllowFilter = false;
      treeList1.OptionsCustomization.AllowSort = false;
      treeList1.OptionsMenu.EnableColumnMenu = false;
      treeList1.OptionsMenu.ShowAutoFilterRowItem = false;
      treeList1.OptionsMenu.ShowExpandCollapseItems = false;
      treeList1.OptionsNavigation.UseTabKey = false;
      treeList1.OptionsSelection.SelectNodesOnRightClick = true;
      treeList1.TreeLevelWidth = 21;
      treeList1.UseDirectXPaint = DefaultBoolean.False;
      treeList1.BeforeFocusNode += TreeList1_BeforeFocusNode;
      treeList1.FocusedNodeChanged += TreeList1_FocusedNodeChanged;
      resources.ApplyResources(rightPanel, "rightPanel");
      rightPanel.Name = "rightPanel";
      panel1.Controls.Add(splitContainerControl1);
      resources.ApplyResources(panel1, "panel1");
      panel1.Name = "panel1";
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(panel1);
      Name = "UserControl_EipParameter";
      Load += UserControl_EipParameterContainer_Load;
      ((ISupportInitialize) splitContainerControl1).EndInit();
      splitContainerControl1.ResumeLayout(false);
      ((ISupportInitialize) treeList1).EndInit();
      panel1.ResumeLayout(false);
      ResumeLayout(false);
    }
  }
}
