/*
 * Shows the parameters of one IO-Link device on a DevExpress tree list and lets the user read or
 * write them one at a time or all at once over ISDU. UpdateFocus builds a private ViewController,
 * which copies the device's parameter list into a BindingList that becomes the tree's data source.
 * The tree's event handlers then choose a cell editor, colour and edit permission for each row
 * from the bound IoddParameter. The toolbar enables read and write from the focused row's Access.
 * Single-parameter requests go through ViewController.IsduCommunicate, which stores the device's
 * answer back on the device object; the read-all and write-all buttons hand filtered lists to
 * Form_IsduCommunicate as a modal dialog.
 */
using SolsaVel.Common.Communication.Protocol.IO_Link;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;
    using Obledex.Diagram.Shared;
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Communication.AsSeries;
    using SolsaVel.Define.Enum;
    using SolsaVel.Language;
    using SolsaVel.Network.DeviceBase;
    using SolsaVel.Network.Operator;
    using SolsaVel.Network.Structure;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    public partial class UserControl_Device_Parameters : UserControl
    {
        #region Fields

        /// <summary>
        /// Created in UpdateFocus. It holds the parameter list and does all single-parameter ISDU
        /// traffic, so every toolbar and button handler depends on UpdateFocus having run first.
        /// </summary>
        private ViewController _viewController = null;
        /// <summary>
        /// One read-only, non-focusable editor shared by every cell outside the value column, so
        /// those cells show text but can never be edited.
        /// </summary>
        private RepositoryItemTextEdit _repositoryItemTextEditReadOnly = null;
        /// <summary>
        /// Device whose parameters are shown. It is also the target of reset-to-default and
        /// supplies the port id used in log messages.
        /// </summary>
        private IOLinkDeviceIsKnown _deviceIsKnown;
        private ModuleBase _moduleBase;
        private Guid _nodeId;
        /// <summary>
        /// Kept, together with the node id and module, so that the read-all and write-all dialogs
        /// can be opened with the same context the ViewController was built from.
        /// </summary>
        private NodeInfoShell _nodeInfoShell;

        #endregion Fields

        #region Constructors

        public UserControl_Device_Parameters()
        {
            this.InitializeComponent();

            // Forces the tree list to finish initializing before its view options are changed and
            // the merge handler is attached.
            this.treeListParameter.ForceInitialize();
            this._repositoryItemTextEditReadOnly = new RepositoryItemTextEdit() { AllowFocused = false, ReadOnly = true };

            this.treeListParameter.OptionsView.ShowIndicator = false;
            // Horizontal merging must be on, or the AllowMergeRowCells handler below is never
            // consulted.
            this.treeListParameter.OptionsView.AllowHorizontalMerge = true;
            // Decides row by row whether neighbouring cells with equal values may merge into one
            // cell.
            this.treeListParameter.AllowMergeRowCells += (sender, e) =>
            {
                if (!(treeListParameter.GetDataRecordByNode(e.Node) is IoddParameter ioddParameter))
                {
                    return;
                }

                // Only rows whose Index and Subindex are both 0 are merged; every other parameter
                // row keeps separate cells. Rows whose record is not an IoddParameter are left at
                // the control's default.
                if (ioddParameter.Index == 0 && ioddParameter.Subindex == 0)
                {
                    e.Merge = DefaultBoolean.True;
                    return;
                }
                e.Merge = DefaultBoolean.False;
            };
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Entry point that binds the control to a device. It stores the context, builds a fresh
        /// ViewController (dropping the previous one and its list), binds its ParameterList,
        /// expands every node and applies the Index and Subindex column visibility from the current
        /// check state.
        /// </summary>
        public void UpdateFocus(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase, IOLinkDeviceIsKnown deviceIsKnown)
        {
            this._nodeInfoShell = nodeInfoShell;
            this._nodeId = nodeId;
            this._moduleBase = moduleBase;
            this._deviceIsKnown = deviceIsKnown;

            this._viewController = new ViewController(nodeInfoShell, nodeId, moduleBase, this._deviceIsKnown);

            this.treeListParameter.DataSource = this._viewController.ParameterList;
            this.treeListParameter.ExpandAll();

            this.TreelistColumnsVisiable();
        }

        /// <summary>
        /// Root rows are drawn bold and selected rows get the skin's selection background; this
        /// runs for every cell of the row, not only the value cell.
        /// </summary>
        private void TreeListParameter_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(e.Node) is IoddParameter ioddParameter))
            {
                return;
            }

            if (ioddParameter.IsRootNode)
            {
                e.Appearance.Font = new System.Drawing.Font(e.Appearance.Font, System.Drawing.FontStyle.Bold);
            }

            if (e.Node.Selected)
            {
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        /// <summary>
        /// Picks the editor for each cell. Every column except FormattedValue gets the shared
        /// read-only editor, and the value column gets an editor chosen by the parameter's
        /// ControlType.
        /// </summary>
        private void TreeListParameter_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(e.Node) is IoddParameter ioddParameter))
            {
                return;
            }

            e.Column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            if (e.Column.FieldName != "FormattedValue")
            {
                e.RepositoryItem = this._repositoryItemTextEditReadOnly;
                return;
            }

            // A new repository item is created on each call for the Button, Checkbox and Combobox
            // cases, and each new item gets its own handler subscription. Any ControlType not
            // listed falls to default and leaves the tree's own editor in place.
            switch (ioddParameter.ControlType)
            {
                case ControlType.Button:
                    // Shows the parameter as a flat button captioned with its name with the text
                    // box disabled; clicking it goes to ButtonEdit_Click, which writes that
                    // parameter to the device.
                    RepositoryItemButtonEdit repositoryItemButtonEdit = new RepositoryItemButtonEdit() { AutoHeight = false, TextEditStyle = TextEditStyles.DisableTextEditor, ButtonsStyle = BorderStyles.Flat };
                    repositoryItemButtonEdit.Buttons[0].Kind = ButtonPredefines.Glyph;
                    repositoryItemButtonEdit.Buttons[0].Caption = ioddParameter.Name;
                    repositoryItemButtonEdit.Buttons[0].Appearance.ForeColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TEXT_DEFAULT;
                    repositoryItemButtonEdit.AppearanceDisabled.Options.UseTextOptions = true;
                    repositoryItemButtonEdit.Click += this.ButtonEdit_Click;
                    e.RepositoryItem = repositoryItemButtonEdit;
                    break;

                case ControlType.Checkbox:
                    RepositoryItemCheckEdit repositoryItemCheckEdit = new RepositoryItemCheckEdit() { GlyphAlignment = HorzAlignment.Center };
                    repositoryItemCheckEdit.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
                    // A checkbox change is committed at once through EditValueChanged instead of
                    // waiting for the cell to lose focus.
                    repositoryItemCheckEdit.EditValueChanged += this.EditValueChanged;
                    e.RepositoryItem = repositoryItemCheckEdit;
                    break;

                case ControlType.Combobox:
                    // The list opens on a single click with no typing allowed and is read-only
                    // when the parameter's Access is ReadOnly. Its choices come from ComboboxInfo.
                    RepositoryItemComboBox RepositoryItemComboBox = new RepositoryItemComboBox() { ShowDropDown = ShowDropDown.SingleClick, ReadOnly = ioddParameter.Access == TEConcept.IOLink.IODD.Types.Access.ReadOnly, TextEditStyle = TextEditStyles.HideTextEditor };
                    RepositoryItemComboBox.Items.AddRange(ioddParameter.ComboboxInfo);
                    RepositoryItemComboBox.EditValueChanged += this.EditValueChanged;
                    e.RepositoryItem = RepositoryItemComboBox;
                    break;

                case ControlType.String:
                    // String cells use a non-focusable text editor with the read-only appearance,
                    // but it is not marked ReadOnly itself; whether it can be edited is left to
                    // TreeListParameter_ShowingEditor.
                    e.RepositoryItem = new RepositoryItemTextEdit
                    {
                        AllowFocused = false,
                        UseReadOnlyAppearance = true,
                    };
                    break;

                case ControlType.Unknow:
                    e.RepositoryItem = new RepositoryItemTextEdit
                    {
                        AllowFocused = false,
                        ReadOnly = true,
                        UseReadOnlyAppearance = true,
                    };
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Vetoes editing unless the focused row is a leaf, is not a menu entry, the focused column
        /// is the value column and the parameter reports CanWrite. The checks run in that order and
        /// the first failing one cancels.
        /// </summary>
        private void TreeListParameter_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) is IoddParameter ioddParameter))
            {
                return;
            }

            if (ioddParameter.IsMenuModel)
            {
                e.Cancel = true;
                return;
            }

            if (!ioddParameter.IsLastNode)
            {
                e.Cancel = true;
                return;
            }
            if (treeListParameter.FocusedColumn.FieldName != "FormattedValue")
            {
                e.Cancel = true;
                return;
            }
            if (!ioddParameter.CanWrite)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Recolours only the value cell of leaf parameter rows that are not menu entries; group
        /// rows and the other columns keep their normal look.
        /// </summary>
        private void TreeListParameter_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(e.Node) is IoddParameter ioddParameter))
            {
                return;
            }

            if (ioddParameter.IsMenuModel)
            {
                return;
            }

            if (ioddParameter.HasChild)
            {
                return;
            }

            if (e.Column.FieldName != "FormattedValue")
            {
                return;
            }

            //# 若不是可寫和可讀寫變色
            if (!ioddParameter.CanWrite)
            {
                // Non-writable values get the "cannot edit" background even when they can be read.
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            }

            // Marks values that differ from the device default. For example, DefaultValue "5" with
            // a FormattedValue of 7 compares "7" against "5" and gets the edited colour; a null
            // DefaultValue skips the check entirely.
            if (ioddParameter.DefaultValue != null && ioddParameter.FormattedValue.ToString() != ioddParameter.DefaultValue)

            {
                e.Appearance.ForeColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.HAS_EDITED;
            }
        }

        /// <summary>
        /// A right click anywhere on the tree opens the expand/collapse popup at the screen cursor
        /// position; together with SelectNodesOnRightClick, the clicked row is also selected.
        /// </summary>
        private void TreeListParameter_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.popupMenu.ShowPopup(System.Windows.Forms.Cursor.Position);
            }
        }

        /// <summary>
        /// Recomputes the read-selected and write-selected buttons from the newly focused row. Both
        /// start disabled, so a missing record, a menu entry or a Button-type parameter leaves them
        /// off.
        /// </summary>
        private void TreeListParameter_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            this.barButtonItemReadSelected.Enabled = false;
            this.barButtonItemWriteSelected.Enabled = false;

            if (!(treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) is IoddParameter ioddParameter))
            {
                return;
            }

            if (ioddParameter.IsMenuModel)
            {
                return;
            }

            if (ioddParameter.ControlType != ControlType.Button)
            {
                switch (ioddParameter.Access)
                {
                    case TEConcept.IOLink.IODD.Types.Access.ReadWrite:
                        // For ReadWrite, write stays off when the value is still "(Unknown)" and
                        // the data type is anything but "String"; an unknown string value can
                        // still be written. Read is always on. For example, a non-string parameter
                        // that was never read shows "(Unknown)", so only read is offered.
                        if (!ioddParameter.DataType.Equals("String") && ioddParameter.FormattedValue.Equals("(Unknown)"))
                        {
                            this.barButtonItemWriteSelected.Enabled = false;
                        }
                        else
                        {
                            this.barButtonItemWriteSelected.Enabled = true;
                        }
                        this.barButtonItemReadSelected.Enabled = true;
                        break;

                    case TEConcept.IOLink.IODD.Types.Access.ReadOnly:
                        this.barButtonItemReadSelected.Enabled = true;
                        break;

                    case TEConcept.IOLink.IODD.Types.Access.WriteOnly:

                        // For WriteOnly the test is the other way round: write is turned off only
                        // when the type is "String" and the value is "(Unknown)". Read stays off
                        // because it was cleared above.
                        if ((ioddParameter.DataType.Equals("String") && ioddParameter.FormattedValue.Equals("(Unknown)")))
                        {
                            this.barButtonItemWriteSelected.Enabled = false;
                        }
                        else
                        {
                            this.barButtonItemWriteSelected.Enabled = true;
                        }
                        break;

                    case TEConcept.IOLink.IODD.Types.Access.None:
                        this.barButtonItemReadSelected.Enabled = false;
                        this.barButtonItemWriteSelected.Enabled = false;
                        break;

                    default:
                        break;
                }
            }
        }

        private void BarButtonItemCollapseAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.treeListParameter.CollapseAll();
        }

        private void BarButtonItemExpandAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.treeListParameter.ExpandAll();
        }

        /// <summary>
        /// Reads the focused parameter from the device, showing a splash with its name while the
        /// request runs. A failed read is only logged, by ViewController.ReadSelectParameter, and
        /// is not shown here.
        /// </summary>
        private void BarButtonItemReadSelected_ItemClick(object sender, ItemClickEventArgs e)
        {
            object obj = this.treeListParameter.GetDataRecordByNode(this.treeListParameter.FocusedNode);

            if (!(obj is IoddParameter ioddParameter))
            {
                return;
            }

            if (!ioddParameter.CanRead)
            {
                return;
            }

            MySplashScreenManager.ShowForm(ioddParameter.Name ?? "", UserInterface.Loading);
            this._viewController.ReadSelectParameter(ioddParameter);
            MySplashScreenManager.CloseForm();

            // Finds the row bound to the same parameter object and posts the refocus through
            // BeginInvoke, so it runs after this click handler has returned.
            TreeListNode node = treeListParameter.FindNode(x => treeListParameter.GetDataRecordByNode(x) == ioddParameter);
            this.treeListParameter.BeginInvoke(new Action(() =>
            {
                this.treeListParameter.FocusedNode = node;
            }));
        }

        /// <summary>
        /// Hands every readable parameter to the ISDU dialog in read mode. The dialog is modal, and
        /// it is disposed as soon as it closes.
        /// </summary>
        private void BarButtonItemReadAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            Form_IsduCommunicate form_IsduCommunicate = new Form_IsduCommunicate(this._nodeInfoShell, this._nodeId, this._moduleBase, this._deviceIsKnown, IsduRequestType.Read, this._viewController.GetCanReadParameterList());
            form_IsduCommunicate.ShowDialog();
            form_IsduCommunicate.Dispose();
        }

        /// <summary>
        /// Single-parameter write. It mirrors the read handler but requires CanWrite and sends the
        /// parameter's current RawData.
        /// </summary>
        private void BarButtonItemWriteSelected_ItemClick(object sender, ItemClickEventArgs e)
        {
            object obj = this.treeListParameter.GetDataRecordByNode(this.treeListParameter.FocusedNode);

            if (!(obj is IoddParameter ioddParameter))
            {
                return;
            }

            if (!ioddParameter.CanWrite)
            {
                return;
            }

            MySplashScreenManager.ShowForm(ioddParameter.Name ?? "", UserInterface.Loading);
            this._viewController.WriteSelectParameter(ioddParameter);
            MySplashScreenManager.CloseForm();
            TreeListNode node = treeListParameter.FindNode(x => treeListParameter.GetDataRecordByNode(x) == ioddParameter);
            this.treeListParameter.BeginInvoke(new Action(() =>
           {
               this.treeListParameter.FocusedNode = node;
           }));
        }

        /// <summary>
        /// Writes every writable parameter through the ISDU dialog, except those whose value is
        /// still "(Unknown)".
        /// </summary>
        private void BarButtonItemWriteAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<IoddParameter> ioddParameterList_CanWrite = this._viewController.GetCanWriteParameterList();
            var UnknownIoddParameter = ioddParameterList_CanWrite.Where(x => x.FormattedValue.ToString().Equals("(Unknown)"));
            // One warning with the device's port id is logged for the whole batch, however many
            // unknown values were found.
            if (UnknownIoddParameter != null && UnknownIoddParameter.Count() > 0)
            {
                SolsaVel.Common.Logger.Log.Write(Level.Warning, string.Format(SolsaVel.Language.Message.IOLinkParameterValueIsUnknown, this._deviceIsKnown.PortId));

            }

            // The unknown values are removed before the dialog opens, so the device never receives
            // a write for them.
            ioddParameterList_CanWrite = ioddParameterList_CanWrite.Where(x => !x.FormattedValue.ToString().Equals("(Unknown)")).ToList(); ;
            Form_IsduCommunicate form_IsduCommunicate = new Form_IsduCommunicate(this._nodeInfoShell, this._nodeId, this._moduleBase, this._deviceIsKnown, IsduRequestType.Write, ioddParameterList_CanWrite);
            form_IsduCommunicate.ShowDialog();
            form_IsduCommunicate.Dispose();
        }

        /// <summary>
        /// Runs when a checkbox or combobox value changes. It commits the edit into the bound
        /// IoddParameter and then recomputes the read and write buttons with the same Access rules
        /// as TreeListParameter_FocusedNodeChanged.
        /// </summary>
        private void EditValueChanged(object sender, EventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) is IoddParameter ioddParameter))
            {
                return;
            }

            // PostEditor followed by EndCurrentEdit pushes the editor's value into the data
            // record, so the "(Unknown)" checks below see the new FormattedValue rather than the
            // old one.
            this.treeListParameter.PostEditor();
            this.treeListParameter.EndCurrentEdit();

            this.barButtonItemWriteSelected.Enabled = false;
            this.barButtonItemReadSelected.Enabled = false;

            // Unlike the focus handler, this has no menu-entry or Button check; only rows with
            // checkbox or combobox editors reach it.
            switch (ioddParameter.Access)
            {
                case TEConcept.IOLink.IODD.Types.Access.ReadWrite:
                    if (!ioddParameter.DataType.Equals("String") && ioddParameter.FormattedValue.Equals("(Unknown)"))

                    {
                        this.barButtonItemWriteSelected.Enabled = false;
                    }
                    else
                    {
                        this.barButtonItemWriteSelected.Enabled = true;
                    }
                    this.barButtonItemReadSelected.Enabled = true;
                    break;

                case TEConcept.IOLink.IODD.Types.Access.ReadOnly:
                    this.barButtonItemReadSelected.Enabled = true;
                    break;


                case TEConcept.IOLink.IODD.Types.Access.WriteOnly:

                    if ((ioddParameter.DataType.Equals("String") && ioddParameter.FormattedValue.Equals("(Unknown)")))
                    {
                        this.barButtonItemWriteSelected.Enabled = false;
                    }
                    else
                    {
                        this.barButtonItemWriteSelected.Enabled = true;
                    }

                    break;

                case TEConcept.IOLink.IODD.Types.Access.None:
                    this.barButtonItemReadSelected.Enabled = false;
                    this.barButtonItemWriteSelected.Enabled = false;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the button editor shown for Button-type parameters by writing that parameter to
        /// the device. A failure is logged here at Error level in addition to the Warning that
        /// WriteSelectParameter already writes.
        /// </summary>
        private void ButtonEdit_Click(object sender, EventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) is IoddParameter ioddParameter))
            {
                return;
            }

            if (ioddParameter.ControlType != ControlType.Button)
            {
                return;
            }

            MySplashScreenManager.ShowForm(ioddParameter.Name + " ...", UserInterface.Loading);
            SolsaVel.Common.Utility.MyResult myResult = this._viewController.WriteSelectParameter(ioddParameter);
            if (!myResult.Result)
            {
                SolsaVel.Common.Logger.Log.Write(Level.Error, $"Port {this._deviceIsKnown.PortId}, {ioddParameter.Name}：{myResult.ErrorMessage}");
                // The splash is closed on both the failure and the success path before returning.
                MySplashScreenManager.CloseForm();
                return;
            }

            MySplashScreenManager.CloseForm();
        }

        private void BarCheckItemViewIndex_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.TreelistColumnsVisiable();
        }

        /// <summary>
        /// Shows the Index and Subindex columns at visible positions 2 and 3 when the view-index
        /// check item is on, and hides them with -1 when it is off. Every other column is left as
        /// it is.
        /// </summary>
        private void TreelistColumnsVisiable()
        {
            foreach (TreeListColumn column in this.treeListParameter.Columns)
            {
                switch (column.FieldName)
                {
                    case "Index":
                        column.VisibleIndex = this.barCheckItemViewIndex.Checked ? 2 : -1;
                        break;

                    case "Subindex":
                        column.VisibleIndex = this.barCheckItemViewIndex.Checked ? 3 : -1;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Hides the tooltip of whichever toolbar link the mouse moves onto, so hovering the bar
        /// shows no hints.
        /// </summary>
        private void BarManager1_HighlightedLinkChanged(object sender, HighlightedLinkChangedEventArgs e)
        {
            if (e.Link != null)
            {
                e.Link.HideHint();
            }
        }

        /// <summary>
        /// Asks the device to restore its default parameters while a splash is shown. Failure is
        /// logged as an error and success only at debug level. The tree is not refreshed here.
        /// </summary>
        private void BarButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            MySplashScreenManager.ShowForm(SolsaVel.Language.Message.ResetIoddParameterToDefault, "");
            SolsaVel.Common.Utility.MyResult myResult = this._deviceIsKnown.ResetToDefault();
            if (!myResult.Result)
            {
                SolsaVel.Common.Logger.Log.Write(Level.Error, $"Port {this._deviceIsKnown.PortId}, {this._deviceIsKnown.ProductName}：{myResult.ErrorMessage}");
                MySplashScreenManager.CloseForm();
                return;
            }

            MySplashScreenManager.CloseForm();
            SolsaVel.Common.Logger.Log.Write(Level.Debug, $"Port {this._deviceIsKnown.PortId}, {this._deviceIsKnown.ProductName}：{SolsaVel.Language.Message.HasBeenResetToDefault}");
        }

        #endregion Methods

        #region Classes

        /// <summary>
        /// Keeps the parameter list and the device's bus address and does every single-parameter
        /// ISDU request for the control.
        /// </summary>
        private class ViewController
        {
            #region Fields

            private readonly NodeInfoShell _nodeInfoShell;
            private readonly Guid _nodeId;
            private readonly ModuleBase _moduleBase;
            private IOLinkDeviceIsKnown _deviceIsKnown;
            /// <summary>
            /// Module location filled by GetModuleLocation in the constructor; with the slave id
            /// and port index it addresses each ISDU request.
            /// </summary>
            private int _bid;
            private int _sid;
            private int _slaveID;
            private AsSeriesBusinessLogic _asSeries;

            #endregion Fields

            #region Constructors

            /// <summary>
            /// Builds the bound list from the device's AllParameterList and then resolves where the
            /// module sits on the bus.
            /// </summary>
            public ViewController(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase, IOLinkDeviceIsKnown deviceIsKnown)
            {
                this._nodeInfoShell = nodeInfoShell;
                this._nodeId = nodeId;
                this._moduleBase = moduleBase;
                this._deviceIsKnown = deviceIsKnown;

                this.ParameterList = new BindingList<IoddParameter>();
                foreach (IoddParameter item in deviceIsKnown.AllParameterList)
                {
                    this.ParameterList.Add(item);
                }

                // Only the first parameter flagged IsProcessDataConditionParameter is removed. Its
                // parent, the item whose ID equals the removed item's ParentID, is removed too,
                // but only when exactly one such item exists.
                IoddParameter tempParameter = this.ParameterList.FirstOrDefault(x => x.IsProcessDataConditionParameter);
                if (tempParameter != null)
                {
                    this.ParameterList.Remove(tempParameter);

                    IEnumerable<IoddParameter> temp = this.ParameterList.Where(x => x.ID == tempParameter.ParentID);

                    if (temp.Count() == 1)
                    {
                        this.ParameterList.Remove(temp.FirstOrDefault());
                    }
                }

                NodeOperatorAS nodeOperatorAS = nodeInfoShell.GetNodeOperatorAS();
                this._asSeries = nodeOperatorAS.GetAsSeriesBusinessLogic();
                // The connector's slave id is cast to short before it is stored in the int field.
                this._slaveID = (short)nodeOperatorAS.ConnectorSetting.SlaveID;

                nodeOperatorAS.GetModuleLocation(this._moduleBase, out this._bid, out this._sid);

            }

            #endregion Constructors

            #region Properties

            public BindingList<IoddParameter> ParameterList { get; }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Reads one parameter. A failed result is logged as a warning with the port id and
            /// returned unchanged to the caller.
            /// </summary>
            public SolsaVel.Common.Utility.MyResult ReadSelectParameter(IoddParameter ioddParameter)
            {
                SolsaVel.Common.Utility.MyResult result = this.IsduCommunicate(IsduRequestType.Read, ioddParameter);
                if (!result.Result)
                {
                    SolsaVel.Common.Logger.Log.Write(Level.Warning, $"Port {this._deviceIsKnown.PortId}, {ioddParameter.Name}：{result.ErrorMessage}");
                }

                return result;
            }

            public SolsaVel.Common.Utility.MyResult WriteSelectParameter(IoddParameter ioddParameter)
            {
                SolsaVel.Common.Utility.MyResult result = this.IsduCommunicate(IsduRequestType.Write, ioddParameter);
                if (!result.Result)
                {
                    SolsaVel.Common.Logger.Log.Write(Level.Warning, $"Port {this._deviceIsKnown.PortId}, {ioddParameter.Name}：{result.ErrorMessage}");
                }

                return result;
            }

            /// <summary>
            /// Collects writable parameters, skipping menu entries and Button-type parameters.
            /// Access Unknown counts as writable together with WriteOnly and ReadWrite; ReadOnly
            /// and None are left out.
            /// </summary>
            public List<IoddParameter> GetCanWriteParameterList()
            {
                List<IoddParameter> ioddParameterList_CanWrite = new List<IoddParameter>();
                foreach (IoddParameter item in this.ParameterList)
                {
                    if (item.IsMenuModel)
                    {
                        continue;
                    }
                    if (item.ControlType == ControlType.Button)
                    {
                        continue;
                    }
                    switch (item.Access)
                    {
                        case TEConcept.IOLink.IODD.Types.Access.Unknown:
                        case TEConcept.IOLink.IODD.Types.Access.WriteOnly:
                        case TEConcept.IOLink.IODD.Types.Access.ReadWrite:
                            ioddParameterList_CanWrite.Add(item);
                            break;
                        default:
                            continue;
                    }
                }
                return ioddParameterList_CanWrite;
            }

            /// <summary>
            /// Same walk for reading. Unknown, ReadOnly and ReadWrite qualify, and Button-type
            /// parameters are not excluded here.
            /// </summary>
            public List<IoddParameter> GetCanReadParameterList()
            {
                List<IoddParameter> ioddParameterList_CanRead = new List<IoddParameter>();
                foreach (IoddParameter item in this.ParameterList)
                {
                    if (item.IsMenuModel)
                    {
                        continue;
                    }
                    switch (item.Access)
                    {
                        case TEConcept.IOLink.IODD.Types.Access.Unknown:
                        case TEConcept.IOLink.IODD.Types.Access.ReadOnly:
                        case TEConcept.IOLink.IODD.Types.Access.ReadWrite:
                            ioddParameterList_CanRead.Add(item);
                            break;
                        default:
                            continue;
                    }    
                }
                return ioddParameterList_CanRead;
            }

            /// <summary>
            /// Sends one ISDU request for a parameter and turns the outcome into a MyResult. A
            /// write carries the parameter's RawData; a read carries its DataByteLength. Both use
            /// the module location, slave id, port index and the parameter's Index and Subindex.
            /// </summary>
            private SolsaVel.Common.Utility.MyResult IsduCommunicate(IsduRequestType isduRequestType, IoddParameter ioddParameter)
            {
                try
                {
                    SolsaVel.Common.Communication.Protocol.IO_Link.IsduCommunicateInfo isduCommunicateInfo;
                    switch (isduRequestType)
                    {
                        case IsduRequestType.Write:
                            isduCommunicateInfo = new SolsaVel.Common.Communication.Protocol.IO_Link.IsduCommunicateInfo(this._bid, this._sid, this._slaveID, this._deviceIsKnown.PortIndex, (uint)ioddParameter.Index, (uint)ioddParameter.Subindex, ioddParameter.RawData);
                            break;

                        case IsduRequestType.Read:
                            isduCommunicateInfo = new SolsaVel.Common.Communication.Protocol.IO_Link.IsduCommunicateInfo(this._bid, this._sid, this._slaveID, this._deviceIsKnown.PortIndex, (uint)ioddParameter.Index, (uint)ioddParameter.Subindex, ioddParameter.DataByteLength);

                            break;

                        default:
                            throw new InvalidOperationException();
                    }

                    // A failure of the call itself is returned with its own error message, before
                    // any field of IsduResult is looked at.
                    SolsaVel.Common.Utility.MyResult myResult_IOLinkIsduCommunicate = this._asSeries.IOLinkIsduCommunicate(isduCommunicateInfo);
                    if (!myResult_IOLinkIsduCommunicate.Result)
                    {
                        return new SolsaVel.Common.Utility.MyResult()
                        {
                            Result = false,
                            ErrorMessage = myResult_IOLinkIsduCommunicate.ErrorMessage
                        };
                    }

                    // Any reply whose FunctionId is not 0x0B is rejected before the answer status
                    // is examined.
                    if (isduCommunicateInfo.IsduResult.FunctionId != 0x0B)
                    {
                        return new SolsaVel.Common.Utility.MyResult()
                        {
                            Result = false,
                            ErrorMessage = $"Function ID is not 0X0B"
                        };
                    }

                    switch (isduCommunicateInfo.IsduResult.IsduAnswer)
                    {
                        case IsduCommunicateStatus.PacketNotRequested:
                            return new SolsaVel.Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = $"No ISDU requested."
                            };

                        case IsduCommunicateStatus.BusyRejected:
                            // A busy answer is recorded on the device as BUSY, and whatever
                            // SetIsduAnswer returns becomes the result.
                            return this._deviceIsKnown.SetIsduAnswer(ioddParameter.Index, ioddParameter.Subindex, TEConcept.IOLink.IODD.Types.IsduResponse.BUSY);

                        case IsduCommunicateStatus.NoResponse:
                        case IsduCommunicateStatus.NegativeAcknowledge:
                            // A negative or missing answer returns failure, with a message built
                            // from the error code pair and the raw IsduResult attached as
                            // ErrorInfo1.
                            return new SolsaVel.Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorInfo1 = isduCommunicateInfo.IsduResult,
                                ErrorMessage = this._deviceIsKnown.GetErrorMessage(isduCommunicateInfo.IsduResult.ErrorCode, isduCommunicateInfo.IsduResult.AdditionalErrorCode),
                            };

                        case IsduCommunicateStatus.PositiveAcknowledgeWithData:
                            // Only a positive answer with data stores the returned bytes on the
                            // device, through SetIsduAnswer with NO_ERROR.
                            return this._deviceIsKnown.SetIsduAnswer(ioddParameter.Index, ioddParameter.Subindex, TEConcept.IOLink.IODD.Types.IsduResponse.NO_ERROR, isduCommunicateInfo.IsduResult.DataArray);

                        default:
                            throw new InvalidOperationException();
                    }
                }
                catch (Exception ex)
                {
                    // Every exception, including the InvalidOperationException thrown for an
                    // unhandled request type or answer status, becomes a failed result carrying
                    // the full exception text, so callers never see a throw.
                    return new SolsaVel.Common.Utility.MyResult()
                    {
                        Result = false,
                        ErrorMessage = ex.ToString(),
                    };
                }
            }

            #endregion Methods
        }

        #endregion Classes
    }
}
