/*
 * Shows a station's PLC tag view models in a tree list that merges row cells, lets the user edit
 * tag names and comments, set or clear every tag at once, and print the tree, and switches the
 * main menu items between an editable and a locked state. The constructor sets up printing,
 * installs the cell-merge rule, stores the ids and the `IStationTag` source, loads the tree and
 * applies the normal menu state. `UpdateTagPage` rebinds the tree to a fresh
 * `GetPLCTagViewModel()` result after each bulk action and on document activation. Cell events
 * decide which cells may be edited and how they are coloured. `SetUiState` records the state and
 * picks `NormalUi` or `DisableMainUi`.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList;
using DevExpress.XtraPrintingLinks;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DefaultBoolean = DevExpress.Utils.DefaultBoolean;

using Obledex.Diagram.Shared;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility.Extension;

using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;
using SolsaVel.Define.Project;
using Common = SolsaVel.Language.Common;
using Message = SolsaVel.Language.Message;
using UserInterface = SolsaVel.Language.UserInterface;
using static Obledex.Diagram.PlcTagView.Properties.Resources;
using Obledex.Diagram.PlcTagView.Properties;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.PlcTagView
{
    public sealed partial class UserControl_PlcTagView : DiagramViewBase
    {
        #region parameter
        /// <summary>
        /// Supplies the view model list bound to the tree and receives the bulk set and clear
        /// calls; it is assigned once in the constructor and used for the control's whole life.
        /// </summary>
        private IStationTag _stationTag;
        /// <summary>
        /// Built once by `SetupPrintSetting` and reused on every print click, which calls
        /// `CreateDocument` again so the preview matches the tree's current contents.
        /// </summary>
        private PrintableComponentLink _printableComponentLink;
        #endregion

        /// <summary>
        /// Starts as Normal, is changed only by `SetUiState`, and is read by `SetBarEnable` to
        /// decide whether the bulk tag buttons are usable.
        /// </summary>
        public override UiState     UiState { get; protected set; } = UiState.Normal;

        public UserControl_PlcTagView(Guid stationId, Guid masterNodeId, IStationTag stationTag)
        {
            InitializeComponent();

            // Printing is set up before any data is bound, so this first document is built from an
            // empty tree; `PrintClickEvent` rebuilds it before each preview.
            SetupPrintSetting();

            treeListPLCTag.OptionsView.AllowHorizontalMerge = true;
            // Merge rule: a root tag node merges its cells horizontally only when it has children,
            // and a PLC-defined row merges only when it cannot be edited. Other tag types, and
            // records that are not `VM_PLCTag`, leave `e.Merge` at its default.
            treeListPLCTag.AllowMergeRowCells += (sender, e) =>
            {
                if (!(treeListPLCTag.GetDataRecordByNode(e.Node) is VM_PLCTag vm))
                {
                    return;
                }

                switch (vm.TagType)
                {
                    case TagType.RootTagNode:
                        {
                            if (e.Node.HasChildren)
                            {
                                e.Merge = DefaultBoolean.True;
                            }
                            else
                            {
                                e.Merge = DefaultBoolean.False;
                            }
                        }
                        break;
                    case TagType.PLCDefined:
                        // An editable PLC-defined row keeps its cells separate, so the TagName and
                        // TagComment editors can open on single cells; a read-only one is drawn as
                        // one merged block.
                        e.Merge = vm.CanEdit ? DefaultBoolean.False : DefaultBoolean.True;
                        break;
                }
            };

            // The current focus, previous focus and master building block all start on the same
            // master node id.
            StationId                   = stationId;
            CurrentFocus.NodeId         = masterNodeId;
            PreviousFocus.NodeId        = masterNodeId;
            MasterBuildingBlock.NodeId  = masterNodeId;

            _stationTag                 = stationTag;

            // The tree is loaded before the menu is set. `SetBarEnable` is not called here, so the
            // two bulk buttons keep their designer state until the first `SetUiState`.
            UpdateTagPage();
            NormalUi();

            this.HandleDestroyed += UserControl_PLCTag_HandleDestroyed;

            // `PrintClickEvent` reports success as a bool; false is returned when printing is
            // unavailable or throws.
            File.Print.PerformClick += PrintClickEvent;
        }

        #region virtual property => DiagramViewBase
        public override string Caption => UserInterface.PLCTag;

        public override DiagramView DiagramView => DiagramView.PLCTag;

        public override ProtocolType ProtocolType => ProtocolType.Unknown;
        #endregion

        #region override => DiagramViewBase
        public override void OnDocumentActivate()
        {
            base.OnDocumentActivate();
            // While a tag cell is being edited the refresh is skipped, so rebinding the data
            // source does not interrupt the edit in progress.
            if (VM_PLCTag.IsEditing)
            {
                return;
            }

            UpdateTagPage();
        }

        public override void SetUiState(UiState uiState, bool raiseNotify = true)
        {
            // State, bar buttons and menu items are all updated inside `SafeInvoke`, and the base
            // notification comes last, after the menu already reflects the new state.
            this.SafeInvoke(() =>
            {
                UiState = uiState;
                switch (uiState)
                {
                    case UiState.Normal:
                        SetBarEnable();
                        NormalUi();
                        break;
                    case UiState.Frozen:
                    // Frozen and Simulation share the same locked menu. Any other `UiState` value
                    // only stores the state and notifies the base class.
                    case UiState.Simulation:
                        SetBarEnable();
                        DisableMainUi();
                        break;
                }
                base.SetUiState(uiState, raiseNotify);
            });
        }

        /// <summary>
        /// Left empty; the style and draw handlers look up their colors from
        /// `AutoColorDefine.FromSkin` each time they run.
        /// </summary>
        public override void ChangeSkin()
        {
        }
        #endregion

        #region private function
        /// <summary>
        /// Update datasource, and set the topvisible index.
        /// </summary>
        public void UpdateTagPage()
        {
            // `BeginUpdate` and `EndUpdate` wrap the whole rebind, so the tree repaints once
            // instead of once per step.
            treeListPLCTag.BeginUpdate();

            // The scroll position is kept as an index, not a node. If index 25 was at the top
            // before the reload, index 25 is at the top afterwards, even if rows were added or
            // removed above it.
            int idx = treeListPLCTag.TopVisibleNodeIndex;

            // Clearing the source first makes the tree drop its old nodes before the new list is
            // bound.
            treeListPLCTag.DataSource = null;
            treeListPLCTag.DataSource = _stationTag.GetPLCTagViewModel();

            // Building the nodes immediately lets `ExpandAll` and the restored top index act on
            // the new nodes rather than on a pending layout.
            treeListPLCTag.ForceInitialize();
            treeListPLCTag.ExpandAll();

            treeListPLCTag.TopVisibleNodeIndex = idx;

            treeListPLCTag.EndUpdate();
        }

        /// <summary>
        /// All columns auto width.
        /// </summary>
        private void UpdateColumnWidth()
        {
            foreach( TreeListColumn column in treeListPLCTag.Columns)
            {
                UpdateColumnWidth(column);
            }
        }

        /// <summary>
        /// Set column's width.
        /// </summary>
        /// <param name="column"></param>
        private void UpdateColumnWidth(TreeListColumn column)
        {
            // Description, DataType and DeviceRange are fitted to their content and then locked
            // against resizing; every other column stays user-resizable.
            switch (column.FieldName)
            {
                case "Description":
                case "DataType":
                case "DeviceRange":
                    column.BestFit();
                    column.OptionsColumn.AllowSize = false;
                    column.OptionsColumn.FixedWidth = true;
                    break;
                default:
                    column.OptionsColumn.AllowSize = true;
                    break;
            }
        }

        private void UserControl_PLCTag_HandleDestroyed(object sender, EventArgs e)
        {
            // avoid memory leak
            treeListPLCTag.DataSource = null;
        }

        /// <summary>
        /// Set set all tag and clear all tag to enable.
        /// </summary>
        private void SetBarEnable()
        {
            // Set All Tag and Clear All Tag are usable only in the Normal state, so Frozen and
            // Simulation cannot change tags in bulk.
            barButtonItem_ClearAllTag.Enabled = UiState == UiState.Normal;
            barButtonItem_SetAllTag.Enabled = UiState == UiState.Normal;
        }
        /// <summary>
        /// Menu state for normal mode.
        /// </summary>
        private void NormalUi()
        {
            // Embedded mode hides and disables New, Open, Add Device and Communication Setting.
            // Standalone mode shows all four but enables only the three file items.
            if (ProjectInfo.StartupType == AppStartupMethod.EmbeddedMode)
            {
                #region embedded mode

                File.AddDevice.Enabled = false;
                File.Open.Enabled = false;
                File.New.Enabled = false;
                Communication.CommunicationSetting.Enabled = false;

                File.AddDevice.Visibility = BarItemVisibility.Never;
                File.Open.Visibility = BarItemVisibility.Never;
                File.New.Visibility = BarItemVisibility.Never;
                Communication.CommunicationSetting.Visibility = BarItemVisibility.Never;
                #endregion
            }
            else
            {
                #region standalone mode
                File.AddDevice.Enabled = true;
                File.New.Enabled = true;
                File.Open.Enabled = true;

                Communication.CommunicationSetting.Enabled = false;

                File.AddDevice.Visibility = BarItemVisibility.Always;
                File.Open.Visibility = BarItemVisibility.Always;
                File.New.Visibility = BarItemVisibility.Always;

                Communication.CommunicationSetting.Visibility = BarItemVisibility.Always;
                #endregion
            }
            #region Communication Setting
            // The status-bar communication items are hidden and disabled here and in
            // `DisableMainUi`, whatever the startup mode.
            BarStatus.Communication.Enabled = false;
            BarStatus.Communication.Visibility = BarItemVisibility.Never;

            BarStatus.IsOnlineText.Enabled = false;
            BarStatus.IsOnlineText.Visibility = BarItemVisibility.Never;

            BarStatus.CommSetting.Enabled = false;
            BarStatus.CommSetting.Visibility = BarItemVisibility.Never;
            #endregion

            #region File Setting
            // In the normal state Save, Print and Exit are enabled, while Paste, Cut, Copy and
            // Delete stay visible but disabled.
            File.Save.Enabled = true;
            File.Save.Visibility = BarItemVisibility.Always;

            File.SaveAs.Enabled = false;
            File.SaveAs.Visibility = BarItemVisibility.Never;

            File.Print.Enabled = true;
            File.Print.Visibility = BarItemVisibility.Always;

            File.Exit.Enabled = true;
            File.Exit.Visibility = BarItemVisibility.Always;
            #endregion

            #region Edit Setting
            Edit.Paste.Enabled = false;
            Edit.Paste.Visibility = BarItemVisibility.Always;

            Edit.Cut.Enabled = false;
            Edit.Cut.Visibility = BarItemVisibility.Always;

            Edit.Copy.Enabled = false;
            Edit.Copy.Visibility = BarItemVisibility.Always;

            Edit.Delete.Enabled = false;
            Edit.Delete.Visibility = BarItemVisibility.Always;
            #endregion

            #region View Setting
            View.OutputWindow.Enabled = true;
            View.OutputWindow.Visibility = BarItemVisibility.Always;

            View.ResetLayout.Enabled = false;
            View.ResetLayout.Visibility = BarItemVisibility.Always;
            #endregion

            #region Communication Setting
            Communication.Upload.Enabled = false;
            Communication.Upload.Visibility = BarItemVisibility.Always;

            Communication.Download.Enabled = false;
            Communication.Download.Visibility = BarItemVisibility.Always;

            Communication.Scan.Enabled = false;
            Communication.Scan.Visibility = BarItemVisibility.Always;

            Communication.OnlineMode.Enabled = false;
            Communication.OnlineMode.Visibility = BarItemVisibility.Always;
            #endregion

            #region Tool Setting
            // Device description manager, environment, ping, IP manager and DHCP tools are
            // enabled; the PO list stays disabled.
            Tool.DeviceDescriptionFileManager.Enabled = true;
            Tool.DeviceDescriptionFileManager.Visibility = BarItemVisibility.Always;

            Tool.Environment.Enabled = true;
            Tool.Environment.Visibility = BarItemVisibility.Always;

            Tool.POList.Enabled = false;
            Tool.POList.Visibility = BarItemVisibility.Always;

            Tool.PingTestTool.Enabled = true;
            Tool.PingTestTool.Visibility = BarItemVisibility.Always;

            Tool.IpManagerTool.Enabled = true;
            Tool.IpManagerTool.Visibility = BarItemVisibility.Always;

            Tool.DhcpServer.Enabled = true;
            Tool.DhcpServer.Visibility = BarItemVisibility.Always;
            #endregion

            #region Help Setting
            Help.About.Enabled = true;
            Help.About.Visibility = BarItemVisibility.Always;

            Help.Help.Enabled = true;
            Help.Help.Visibility = BarItemVisibility.Always;

            // Revision history is hidden in the normal state, while `DisableMainUi` shows and
            // enables it.
            Help.RevisionHistory.Enabled = false;
            Help.RevisionHistory.Visibility = BarItemVisibility.Never;
            #endregion
        }
        /// <summary>
        /// Menu state for frozen or simulation mode.
        /// </summary>
        private void DisableMainUi()
        {
            // Mirrors `NormalUi` but locks the file items, Save, Print, Exit, the device
            // description manager and the environment tool. Output window, ping, IP manager, DHCP
            // and help stay enabled.
            if (ProjectInfo.StartupType == AppStartupMethod.EmbeddedMode)
            {
                #region embedded mode

                File.AddDevice.Enabled = false;
                File.Open.Enabled = false;
                File.New.Enabled = false;
                Communication.CommunicationSetting.Enabled = false;

                File.AddDevice.Visibility = BarItemVisibility.Never;
                File.Open.Visibility = BarItemVisibility.Never;
                File.New.Visibility = BarItemVisibility.Never;
                Communication.CommunicationSetting.Visibility = BarItemVisibility.Never;
                #endregion
            }
            else
            {
                #region standalone mode
                File.AddDevice.Enabled = false;
                File.New.Enabled = false;
                File.Open.Enabled = false;

                Communication.CommunicationSetting.Enabled = false;

                File.AddDevice.Visibility = BarItemVisibility.Always;
                File.Open.Visibility = BarItemVisibility.Always;
                File.New.Visibility = BarItemVisibility.Always;

                Communication.CommunicationSetting.Visibility = BarItemVisibility.Always;
                #endregion
            }
            #region Communication Setting
            BarStatus.Communication.Enabled = false;
            BarStatus.Communication.Visibility = BarItemVisibility.Never;

            BarStatus.IsOnlineText.Enabled = false;
            BarStatus.IsOnlineText.Visibility = BarItemVisibility.Never;

            BarStatus.CommSetting.Enabled = false;
            BarStatus.CommSetting.Visibility = BarItemVisibility.Never;
            #endregion

            #region File Setting
            File.Save.Enabled = false;
            File.Save.Visibility = BarItemVisibility.Always;

            File.SaveAs.Enabled = false;
            File.SaveAs.Visibility = BarItemVisibility.Never;

            File.Print.Enabled = false;
            File.Print.Visibility = BarItemVisibility.Always;

            File.Exit.Enabled = false;
            File.Exit.Visibility = BarItemVisibility.Always;
            #endregion

            #region Edit Setting
            Edit.Paste.Enabled = false;
            Edit.Paste.Visibility = BarItemVisibility.Always;

            Edit.Cut.Enabled = false;
            Edit.Cut.Visibility = BarItemVisibility.Always;

            Edit.Copy.Enabled = false;
            Edit.Copy.Visibility = BarItemVisibility.Always;

            Edit.Delete.Enabled = false;
            Edit.Delete.Visibility = BarItemVisibility.Always;
            #endregion

            #region View Setting
            View.OutputWindow.Enabled = true;
            View.OutputWindow.Visibility = BarItemVisibility.Always;

            View.ResetLayout.Enabled = false;
            View.ResetLayout.Visibility = BarItemVisibility.Always;
            #endregion

            #region Communication Setting
            Communication.Upload.Enabled = false;
            Communication.Upload.Visibility = BarItemVisibility.Always;

            Communication.Download.Enabled = false;
            Communication.Download.Visibility = BarItemVisibility.Always;

            Communication.Scan.Enabled = false;
            Communication.Scan.Visibility = BarItemVisibility.Always;

            Communication.OnlineMode.Enabled = false;
            Communication.OnlineMode.Visibility = BarItemVisibility.Always;
            #endregion

            #region Tool Setting
            Tool.DeviceDescriptionFileManager.Enabled = false;
            Tool.DeviceDescriptionFileManager.Visibility = BarItemVisibility.Always;

            Tool.Environment.Enabled = false;
            Tool.Environment.Visibility = BarItemVisibility.Always;

            Tool.POList.Enabled = false;
            Tool.POList.Visibility = BarItemVisibility.Always;

            Tool.PingTestTool.Enabled = true;
            Tool.PingTestTool.Visibility = BarItemVisibility.Always;

            Tool.IpManagerTool.Enabled = true;
            Tool.IpManagerTool.Visibility = BarItemVisibility.Always;

            Tool.DhcpServer.Enabled = true;
            Tool.DhcpServer.Visibility = BarItemVisibility.Always;
            #endregion

            #region Help Setting
            Help.About.Enabled = true;
            Help.About.Visibility = BarItemVisibility.Always;

            Help.Help.Enabled = true;
            Help.Help.Visibility = BarItemVisibility.Always;

            Help.RevisionHistory.Enabled = true;
            Help.RevisionHistory.Visibility = BarItemVisibility.Always;
            #endregion
        }
        #endregion

        #region control event
        /// <summary>
        /// Prompt whether to set all tag.
        /// </summary>
        private void BarButtonItem_SetAllTag_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Three-way prompt: Yes calls `SetDefaultTagName` with false and No calls it with
            // true, each time for root nodes first and then PLC-defined tags. Cancel changes
            // nothing, but the page is still reloaded.
            var result = MyRestrictMessageBox.ShowDialog(Message.SetAllTag, Common.Confirm, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes)
            {
                _stationTag.SetDefaultTagName(TagType.RootTagNode, false);
                _stationTag.SetDefaultTagName(TagType.PLCDefined, false);
            }
            else if (result == DialogResult.No)
            {
                _stationTag.SetDefaultTagName(TagType.RootTagNode, true);
                _stationTag.SetDefaultTagName(TagType.PLCDefined, true);
            }
            UpdateTagPage();
        }
        /// <summary>
        /// Prompt whether to clear all tag.
        /// </summary>
        private void BarButtonItem_ClearAllTag_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Only Yes clears anything, and it clears both root and PLC-defined tags. No leaves
            // the tags as they are, but the tree is still rebound.
            var result = MyRestrictMessageBox.ShowDialog(Message.ClearAllTag, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes)
            {
                _stationTag.ClearAllTag(TagType.RootTagNode);
                _stationTag.ClearAllTag(TagType.PLCDefined);
            }
            UpdateTagPage();
        }

        private void UserControl_PLCTag_Load(object sender, EventArgs e)
        {
            // fit format column
            treeListPLCTag.Columns[0].BestFit();
            treeListPLCTag.Columns[1].BestFit();
            treeListPLCTag.Columns[2].BestFit();

        }

        private void BarButtonItemExpandAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            treeListPLCTag.ExpandAll();
        }

        private void BarButtonItemCollapseAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Collapses only to level 2, not the whole tree, so the upper levels of the hierarchy
            // stay open.
            treeListPLCTag.CollapseToLevel(2);
        }
        private void TreeListPLCTag_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The designer sets `SelectNodesOnRightClick`, so the clicked node is selected
                // before the Expand All and Collapse All menu opens at the cursor.
                popupMenu.ShowPopup(System.Windows.Forms.Control.MousePosition);
            }
        }
        #region edit cell
        private void TreeListPLCTag_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (!(treeListPLCTag.GetDataRecordByNode(e.Node) is VM_PLCTag vm))
            {
                return;
            }

            // Every TagName cell of a `VM_PLCTag` row is drawn in the HAS_EDITED color, whether or
            // not that tag was changed.
            if (e.Column.FieldName.Equals("TagName"))
            {
                e.Appearance.ForeColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.HAS_EDITED;
            }
        }
        private void TreeListPLCTag_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (e.Column.FieldName == "TagName")
            {
                // Gives the TagName editor the same text color as the drawn cell, so the text
                // keeps its color when editing starts.
                e.RepositoryItem.Appearance.ForeColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.HAS_EDITED;
            }
        }
        private void TreeListPLCTag_ShowingEditor(object sender, CancelEventArgs e)
        {
            // Editing is gated in order: rows that are not `VM_PLCTag` keep the default, a row
            // with `CanEdit` false is refused, and a blank Description or DataType is refused.
            // After that, only the TagName and TagComment columns may open. For example, an
            // editable row with Description "X" and an empty DataType cannot be edited at all.
            if (!(treeListPLCTag.GetDataRecordByNode(treeListPLCTag.FocusedNode) is VM_PLCTag vm))
            {
                return;
            }

            if (!vm.CanEdit)
            {
                e.Cancel = true;
                return;
            }

            if (string.IsNullOrWhiteSpace(vm.Description) || string.IsNullOrWhiteSpace(vm.DataType))
            {
                e.Cancel = true;
                return;
            }

            switch (treeListPLCTag.FocusedColumn.FieldName)
            {
                case "TagName":
                case "TagComment":
                    e.Cancel = false;
                    break;
                default:
                    e.Cancel = true;
                    return;
            }
        }
        private void TreeListPLCTag_ShownEditor(object sender, EventArgs e)
        {
            // Comments accept IME input, so non-Latin text can be typed. The IME is disabled for
            // the other editable column, TagName.
            if (treeListPLCTag.FocusedColumn.FieldName == "TagComment")
            {
                treeListPLCTag.ImeMode = ImeMode.NoControl;
            }
            else
            {
                treeListPLCTag.ImeMode = ImeMode.Disable;
            }
        }
        private void TreeListPLCTag_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (!(treeListPLCTag.GetDataRecordByNode(e.Node) is VM_PLCTag vm))
            {
                return;
            }

            // Read-only rows get the root-node color with an alpha that drops by 40 per tree
            // level, floored at 0 so `Color.FromArgb` never receives a negative alpha. With a base
            // alpha of 200: level 0 gives 200, level 2 gives 120, and level 5 gives 0, because 200
            // is not greater than 200.
            if (!vm.CanEdit)
            {
                int tmp = 0;
                if (SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TagRootNode.A > e.Node.Level * 40)
                {
                    tmp = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TagRootNode.A - e.Node.Level * 40;
                }
                e.Appearance.BackColor = System.Drawing.Color.FromArgb(tmp, SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TagRootNode.R, SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TagRootNode.G, SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TagRootNode.B);
                return;
            }

            switch (vm.TagType)
            {
                case TagType.PLCDefined:
                    switch (e.Column.FieldName)
                    {
                        case "TagName":
                        case "TagComment":
                            // An editable PLC-defined row with a null or empty DataType shades its
                            // TagName and TagComment cells with the cannot-edit background.
                            if (string.IsNullOrEmpty(vm.DataType))
                            {
                                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                            }
                            break;
                    }
                    break;
            }
        }
        #endregion
        #region print
        private void SetupPrintSetting()
        {
            // Printing keeps the on-screen column widths and row heights. The finished document is
            // scaled to one page width on A4 paper with margins of 10 hundredths of an inch.
            treeListPLCTag.OptionsPrint.AutoRowHeight = false;
            treeListPLCTag.OptionsPrint.AutoWidth = false;

            _printableComponentLink = new PrintableComponentLink();
            _printableComponentLink.PrintingSystem = new PrintingSystem();
            _printableComponentLink.Component = treeListPLCTag;
            _printableComponentLink.PaperKind = System.Drawing.Printing.PaperKind.A4;
            _printableComponentLink.Margins = new System.Drawing.Printing.Margins(10, 10, 10, 10);
            _printableComponentLink.CreateDocument();

            _printableComponentLink.PrintingSystem.Document.AutoFitToPagesWidth = 1;
        }
        private bool PrintClickEvent()
        {
            try
            {
                // Shows an error box and returns false when the tree reports printing unavailable.
                // Any exception while building or previewing is logged and also returns false.
                if (!treeListPLCTag.IsPrintingAvailable)
                {
                    MyRestrictMessageBox.ShowDialog("Print library not found", Common.Error, MessageBoxButtons.OK,
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }

                //Create preview
                _printableComponentLink.CreateDocument();

                //Show dialog
                _printableComponentLink.ShowRibbonPreviewDialog(treeListPLCTag.LookAndFeel);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Level.Error, ex.Message);
                return false;
            }
        }
        #endregion
        #endregion
    }
}
