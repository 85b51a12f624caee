/*
 * Lets the user add or edit one EtherCAT init command: its index, subindex, value, comment and the
 * state transitions it applies to. In add mode, the nested ViewController fills a tree list with
 * ViewModel rows. These are writable object-dictionary entries at index 0x2000 or above that have
 * no init command yet. Clicking a row copies it into the input fields. The value box opens a
 * type-specific EditValue dialog, which puts the raw value in its Tag and the display text in its
 * Text. When the form closes with OK, FormClosing checks ranges and transitions, then either
 * writes back to the chosen command or creates a new one and appends it to the behavior's
 * InitCommands list.
 */
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage.EditValue;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.EtherCAT.InitCommand;
using SolsaVel.Network.EtherCAT.ObjectDictionary;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage.InitCommands
{
    internal sealed class Form_InitCommand : MyRestoreXtraForm
    {
        #region Private Fields
        /// <summary>
        /// Owns the row list bound to the tree; it is created in the constructor before
        /// InitialAddUi fills it, and FormClosing searches the same list when adding.
        /// </summary>
        private ViewController _viewController;
        private IObjectDictionary _objectDictionary;
        private IInitCommandBehavior _initCommandBehavior;
        /// <summary>
        /// Set only in edit mode by InitialEditUi; add mode leaves it null, and the code that reads
        /// it runs only when _isEdit is true.
        /// </summary>
        private InitCommand _currentInitCommand;
        /// <summary>
        /// Fixed once in the constructor from the guid argument, then used by the constructor,
        /// ButtonEditValue_Click and FormClosing to choose between the edit and add paths.
        /// </summary>
        private bool _isEdit;
        #endregion Private Fields

        #region Designer Fields
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjFlags;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjType;
        private DevExpress.XtraEditors.SimpleButton buttonCancel;
        private DevExpress.XtraEditors.SimpleButton buttonOk;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListCoEObjectDic;
        private DevExpress.XtraEditors.GroupControl groupControlGeneral;
        private DevExpress.XtraEditors.LabelControl labelControlIndex;
        private DevExpress.XtraEditors.LabelControl labelControlSubIndex;
        private DevExpress.XtraEditors.LabelControl labelControlValue;
        private DevExpress.XtraEditors.TextEdit textEditComment;
        private DevExpress.XtraEditors.LabelControl labelControlComment;
        private DevExpress.XtraEditors.GroupControl groupControlTransition;
        /// <summary>
        /// The five transition check boxes map one to one onto the Transition values: Init2PreOp to
        /// IB, PreOp2SafeOp to BS, SafeOp2Op to SO, SafeOp2PreOp to SB and Op2SafeOp to OS.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkEditSafeOp2PreOp;
        private DevExpress.XtraEditors.CheckEdit checkEditInit2PreOp;
        private DevExpress.XtraEditors.CheckEdit checkEditOp2SafeOp;
        private DevExpress.XtraEditors.CheckEdit checkEditPreOp2SafeOp;
        private DevExpress.XtraEditors.CheckEdit checkEditSafeOp2Op;
        private DevExpress.XtraEditors.GroupControl groupControlCoEObjDic;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.PanelControl panelControl10;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.Utils.Layout.TablePanel tablePanel3;
        private DevExpress.Utils.Layout.TablePanel tablePanel5;
        private DevExpress.Utils.Layout.TablePanel tablePanel6;
        /// <summary>
        /// The designer sets DisableTextEditor, so the value changes only through the dialogs
        /// opened by ButtonEditValue_Click. Text holds what the user sees, and Tag holds the raw
        /// value that FormClosing writes into InitCommand.Value.
        /// </summary>
        private DevExpress.XtraEditors.ButtonEdit buttonEditValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjValue;
        /// <summary>
        /// Both address editors are read back as text through UIntTryParse, which accepts a "0x"
        /// hex form as well as plain decimal.
        /// </summary>
        private TextEditWithHexDecSwitch textEditSubIndex;
        private TextEditWithHexDecSwitch textEditIndex;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpand;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapse;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        #endregion Designer Fields

        #region Public Constructors
        /// <summary>
        /// InitializeComponent must run first because every later step sets designer controls. A
        /// Guid.Empty id opens the form in add mode; any other id opens the command with that Id
        /// for editing.
        /// </summary>
        public Form_InitCommand(IObjectDictionary objectDictionary, IInitCommandBehavior initCommandBehavior, Guid guid)
        {
            InitializeComponent();
            _objectDictionary = objectDictionary;
            _initCommandBehavior = initCommandBehavior;
            if (guid == Guid.Empty)
            {
                _isEdit = false;
            }
            else
            {
                _isEdit = true;
            }

            // Created before InitialAddUi, because that method fills and binds the controller's
            // ViewModelList.
            _viewController = new ViewController(_initCommandBehavior);
            // The index starts out in hex form and the subindex in decimal form. FormClosing still
            // accepts either form for both fields.
            this.textEditIndex.IsHexFormat = true;
            this.textEditSubIndex.IsHexFormat = false;
            if (_isEdit)
            {
                InitialEditUi(guid);
            }
            else
            {
                InitialAddUi();
            }
        }
        #endregion Public Constructors

        #region Protected Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// Loads the command whose Id matches into the fields and check boxes. It does not fill the
        /// tree list, so in edit mode the tree stays empty and only the value, comment and
        /// transitions can be changed.
        /// </summary>
        private void InitialEditUi(Guid id)
        {
            this.Text = UserInterface.EditInitCommand;
            _currentInitCommand = _initCommandBehavior.InitCommands.FirstOrDefault(x => x.Id.Equals(id));
            this.textEditIndex.InputNumber = _currentInitCommand.Index;
            // The address identifies the command being edited, so both fields are locked; the edit
            // path of FormClosing never reads them back into the command.
            textEditIndex.TextEditReadOnly = true;
            textEditSubIndex.TextEditReadOnly = true;
            textEditSubIndex.InputNumber = _currentInitCommand.SubIndex;
            // Text gets the command's display form and Tag its stored raw value, matching the
            // Text/Tag split that the value dialogs keep.
            this.buttonEditValue.Text = _currentInitCommand.GetDisplayValue();
            this.buttonEditValue.Tag = _currentInitCommand.Value;
            this.textEditComment.Text = _currentInitCommand.Comment;
            // Commands marked as added from, or invalid in, the ESI keep their transitions fixed.
            // The check boxes are disabled, and FormClosing copies back the unchanged states that
            // were loaded here.
            if (_currentInitCommand.ModifySymbol == ModifySymbol.AddCommandFromESI || _currentInitCommand.ModifySymbol == ModifySymbol.InvalidCommandFromESI)
            {
                checkEditInit2PreOp.Enabled = false;
                checkEditPreOp2SafeOp.Enabled = false;
                checkEditSafeOp2Op.Enabled = false;
                checkEditSafeOp2PreOp.Enabled = false;
                checkEditOp2SafeOp.Enabled = false;
            }
            // Any transition not present in TransitionList leaves its check box at the designer
            // default.
            foreach (var item in _currentInitCommand.TransitionList)
            {
                switch (item.Transition)
                {
                    case Transition.IB:
                        checkEditInit2PreOp.Checked = item.Checked;
                        break;

                    case Transition.BS:
                        checkEditPreOp2SafeOp.Checked = item.Checked;
                        break;

                    case Transition.SO:
                        checkEditSafeOp2Op.Checked = item.Checked;
                        break;

                    case Transition.SB:
                        checkEditSafeOp2PreOp.Checked = item.Checked;
                        break;

                    case Transition.OS:
                        checkEditOp2SafeOp.Checked = item.Checked;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the rows, binds them, and fills the fields from the first node so the form opens
        /// with an entry already chosen.
        /// </summary>
        private void InitialAddUi()
        {
            this.Text = UserInterface.AddInitCommand;
            // Binding happens between BeginUpdate and EndUpdate so the tree redraws once.
            // ForceInitialize then makes Nodes ready before the first node is read below.
            this.treeListCoEObjectDic.BeginUpdate();
            _viewController.CreateViewModelList(_objectDictionary);
            this.treeListCoEObjectDic.DataSource = _viewController.ViewModelList;
            // Only the Name column is best-fitted; the other columns keep their designer widths.
            foreach (var item in this.treeListCoEObjectDic.Columns)
            {
                if (item.FieldName.Equals("Name"))
                {
                    item.BestFit();
                }
            }
            this.treeListCoEObjectDic.EndUpdate();
            this.treeListCoEObjectDic.ForceInitialize();

            if (this.treeListCoEObjectDic.Nodes.Any())
            {
                // The first node can be a group parent row; its index and subindex then come from
                // the parent object itself.
                var optionalTargetModel = this.treeListCoEObjectDic.GetDataRecordByNode(this.treeListCoEObjectDic.Nodes.FirstNode) as ViewModel;
                if (optionalTargetModel == null)
                {
                    return;
                }
                this.textEditIndex.Text = optionalTargetModel.GetOnlyIndex;
                this.textEditSubIndex.Text = optionalTargetModel.SubIndex;
                this.buttonEditValue.Text = optionalTargetModel.GetDisplayValue;
                this.buttonEditValue.Tag = optionalTargetModel.GetRealValueFromOD;
                this.textEditComment.Text = optionalTargetModel.Name;
                // OK is allowed only for read-write objects. FocusedNodeChanged applies the same
                // rule when the focus moves.
                if (optionalTargetModel.ObjectBase.FlagAccess != AccessType.RW)
                {
                    buttonOk.Enabled = false;
                }
                else
                {
                    buttonOk.Enabled = true;
                }
            }
            else
            {
                // With no listed objects, the fields start at zero and OK stays enabled so an
                // address can be typed by hand and added as a user-defined command.
                this.textEditIndex.Text = "0";
                this.textEditSubIndex.Text = "0";
                this.buttonEditValue.Text = "0";
                this.buttonEditValue.Tag = 0;
                this.buttonOk.Enabled = true;
            }

            // A new command starts with the PreOp to SafeOp transition checked, which already
            // satisfies the rule in FormClosing that at least one transition is checked.
            this.checkEditPreOp2SafeOp.Checked = true;
        }

        /// <summary>
        /// While the focused node holds a ViewModel, every cell gets a read-only editor that cannot
        /// take focus, so the tree can only be used to pick rows.
        /// </summary>
        private void TreeListCoEObjectDic_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (!((this.treeListCoEObjectDic.GetDataRecordByNode(this.treeListCoEObjectDic.FocusedNode)) is ViewModel))
            {
                return;
            }
            RepositoryItemTextEdit readOnlyEdit = new RepositoryItemTextEdit();
            readOnlyEdit.ReadOnly = true;
            readOnlyEdit.AllowFocused = false;
            e.RepositoryItem = readOnlyEdit;
        }

        /// <summary>
        /// Cancels in-place editing for the same case, as a second guard alongside the read-only
        /// editor above.
        /// </summary>
        private void TreeListCoEObjectDic_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (!((this.treeListCoEObjectDic.GetDataRecordByNode(this.treeListCoEObjectDic.FocusedNode)) is ViewModel))
            {
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Runs on every close but checks only when DialogResult is OK, which buttonOk sets.
        /// Setting e.Cancel keeps the dialog open with focus on the field that failed. Values are
        /// written to the behavior only after all three checks pass.
        /// </summary>
        private void Form_InitCommand_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                return;
            }
            // The index must fit in 16 bits. For example, "0x6040" parses to 24640 and passes,
            // while "0x10000" parses to 65536 and is rejected. Text that does not parse is
            // rejected with the same message.
            if (!this.UIntTryParse(textEditIndex.Text, out uint finalIndex) || finalIndex > ushort.MaxValue)
            {
                MyRestrictMessageBox.ShowDialog(this.labelControlIndex.Text + " : " + string.Format(Message.XxxIsOutOfRange_Format, this.textEditIndex.Text, "0", "65535"), Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.textEditIndex.Focus();
                e.Cancel = true;
                return;
            }
            // The subindex must fit in one byte, 0 to 255. For example, "256" is rejected.
            if (!this.UIntTryParse(textEditSubIndex.Text, out uint finalSubIndex) || finalSubIndex > byte.MaxValue)
            {
                MyRestrictMessageBox.ShowDialog(this.labelControlSubIndex.Text + " : " + string.Format(Message.XxxIsOutOfRange_Format, this.textEditSubIndex.Text, "0", "255"), Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.textEditSubIndex.Focus();
                e.Cancel = true;
                return;
            }
            ///判斷至少有一個transition被checked
            if (!this.checkEditInit2PreOp.Checked && !this.checkEditPreOp2SafeOp.Checked && !this.checkEditSafeOp2Op.Checked && !this.checkEditSafeOp2PreOp.Checked && !this.checkEditOp2SafeOp.Checked)
            {
                MyRestrictMessageBox.ShowDialog(Message.AtLeastTransition, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                e.Cancel = true;
                this.checkEditPreOp2SafeOp.Focus();
                return;
            }
            // Edit mode changes the command in place. The address is not re-read, so the typed
            // index and subindex matter only in add mode.
            if (this._isEdit)
            {
                // Tag can be a string from the dialogs or the integer 0 fallback; ToString turns
                // the fallback into "0".
                _currentInitCommand.Value = this.buttonEditValue.Tag.ToString();
                _currentInitCommand.Comment = this.textEditComment.Text;
                foreach (var item in _currentInitCommand.TransitionList)
                {
                    switch (item.Transition)
                    {
                        case Transition.IB:
                            item.Checked = this.checkEditInit2PreOp.Checked;
                            break;

                        case Transition.BS:
                            item.Checked = this.checkEditPreOp2SafeOp.Checked;
                            break;

                        case Transition.SO:
                            item.Checked = this.checkEditSafeOp2Op.Checked;
                            break;

                        case Transition.SB:
                            item.Checked = this.checkEditSafeOp2PreOp.Checked;
                            break;

                        case Transition.OS:
                            item.Checked = this.checkEditOp2SafeOp.Checked;
                            break;
                    }
                }
                // Editing a default init command marks it with ModifySymbol.ModifyCommandFromESI.
                if (_initCommandBehavior.IsDefaultInitCommand(_currentInitCommand.Index, _currentInitCommand.SubIndex))
                {
                    _currentInitCommand.ModifySymbol = ModifySymbol.ModifyCommandFromESI;
                }
            }
            else
            {
                // In add mode the target is one of three things: the existing default command, a
                // new command tied to a listed object, or a new user-defined command.
                InitCommand finalInitCommand = null;
                // A default init command already sits in InitCommands, so it is looked up and
                // overwritten instead of created. It is also left out of the append at the end.
                if (_initCommandBehavior.IsDefaultInitCommand(finalIndex, finalSubIndex))
                {
                    finalInitCommand = _initCommandBehavior.InitCommands.FirstOrDefault(x => x.Index == finalIndex && x.SubIndex == finalSubIndex);
                }
                else
                {
                    // Only addresses that appear as rows in the tree can be tied to their
                    // ObjectBase; the first matching row wins.
                    ViewModel optionalTargetModel = null;
                    foreach (var item in _viewController.ViewModelList)
                    {
                        if (item.ObjectBase.Index == finalIndex && item.ObjectBase.SubIndex == finalSubIndex)
                        {
                            optionalTargetModel = item;
                            break;
                        }
                    }

                    if (optionalTargetModel == null)
                    {
                        // The tree rows already leave out addresses that have a command, except
                        // those marked DeleteCommandFromESI. So the duplicate check runs only for
                        // addresses not found among the rows.
                        if (_initCommandBehavior.InitCommands.Any(x => x.Index == finalIndex && x.SubIndex == finalSubIndex))
                        {
                            MyRestrictMessageBox.ShowDialog(Message.DuplicateIndex, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            e.Cancel = true;
                            this.textEditIndex.Focus();
                            return;
                        }
                        else
                        {
                            // A hand-typed address with no listed object is created without object
                            // info or slot index.
                            finalInitCommand = _initCommandBehavior.CreateInitCommand(finalIndex, finalSubIndex, null, null);
                        }
                    }
                    else
                    {
                        // Passes the row's object and the slot index recorded by ViewController,
                        // so the new command is linked to that dictionary entry.
                        finalInitCommand = _initCommandBehavior.CreateInitCommand(finalIndex, finalSubIndex, optionalTargetModel.ObjectBase, optionalTargetModel.DependingSlotIndex);
                    }
                }
                // Value, comment and transitions are copied in the same way for a reused default
                // command and for a newly created one.
                finalInitCommand.Value = this.buttonEditValue.Tag.ToString();
                finalInitCommand.Comment = this.textEditComment.Text;
                foreach (var item in finalInitCommand.TransitionList)
                {
                    switch (item.Transition)
                    {
                        case Transition.IB:
                            item.Checked = this.checkEditInit2PreOp.Checked;
                            break;

                        case Transition.BS:
                            item.Checked = this.checkEditPreOp2SafeOp.Checked;
                            break;

                        case Transition.SO:
                            item.Checked = this.checkEditSafeOp2Op.Checked;
                            break;

                        case Transition.SB:
                            item.Checked = this.checkEditSafeOp2PreOp.Checked;
                            break;

                        case Transition.OS:
                            item.Checked = this.checkEditOp2SafeOp.Checked;
                            break;
                    }
                }

                if (!_initCommandBehavior.IsDefaultInitCommand(finalIndex, finalSubIndex))
                {
                    // Inserting at Count appends the new command to the end of the list.
                    _initCommandBehavior.InitCommands.Insert(_initCommandBehavior.InitCommands.Count, finalInitCommand);
                }
            }
        }

        /// <summary>
        /// Copies the clicked row's address, value and name into the fields. The Name becomes the
        /// default comment, and the display value and raw value go to Text and Tag of the value
        /// box.
        /// </summary>
        private void TreeListCoEObjectDic_MouseClick(object sender, MouseEventArgs e)
        {
            if (!((this.treeListCoEObjectDic.GetDataRecordByNode(this.treeListCoEObjectDic.FocusedNode)) is ViewModel optionalTargetModel))
            {
                return;
            }
            this.textEditIndex.Text = optionalTargetModel.GetOnlyIndex;
            this.textEditSubIndex.Text = optionalTargetModel.SubIndex;
            this.buttonEditValue.Text = optionalTargetModel.GetDisplayValue;
            this.buttonEditValue.Tag = optionalTargetModel.GetRealValueFromOD;
            this.textEditComment.Text = optionalTargetModel.Name;

            // A right click also opens the popup with the expand-all and collapse-all items.
            if (e.Button == MouseButtons.Right)
            {
                this.popupMenu1.ShowPopup(Cursor.Position);
            }
        }

        /// <summary>
        /// Any text containing "0X", in any letter case, is parsed as hex by Convert.ToUInt32 with
        /// base 16, which also accepts the leading prefix. For example, "0x1A" gives 26. Failure
        /// gives false with result 0 instead of throwing.
        /// </summary>
        private bool UIntTryParse(string s, out uint result)
        {
            bool finalResult;
            if (s.ToUpper().Contains("0X"))
            {
                try
                {
                    result = Convert.ToUInt32(s, 16);
                    finalResult = true;
                }
                catch
                {
                    result = 0;
                    finalResult = false;
                }
            }
            else
            {
                // Text without the prefix is parsed as decimal, so "1A" fails while "26" gives 26.
                return uint.TryParse(s, out result);
            }
            return finalResult;
        }

        /// <summary>
        /// A double click acts like pressing OK, which sets DialogResult OK and so runs the checks
        /// in FormClosing.
        /// </summary>
        private void TreeListCoEObjectDic_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            buttonOk.PerformClick();
        }

        /// <summary>
        /// Finds the dictionary object at the typed address and opens the value dialog that fits
        /// it. Only the dialog's OK result changes the Text and Tag of the value box.
        /// </summary>
        private void ButtonEditValue_Click(object sender, EventArgs e)
        {
            // This only checks that the text parses; the 16-bit and 8-bit limits are checked
            // later, in FormClosing.
            if (!this.UIntTryParse(textEditIndex.Text, out uint parsedIndex))
            {
                MyRestrictMessageBox.ShowDialog("Invalid Index.", Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.textEditIndex.Focus();
                return;
            }
            if (!this.UIntTryParse(textEditSubIndex.Text, out uint parsedSubIndex))
            {
                MyRestrictMessageBox.ShowDialog("Invalid SubIndex.", Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.textEditSubIndex.Focus();
                return;
            }
            var totalObjectInfos = _objectDictionary.All();
            ObjectBase foundTargetObject = null;
            // The scan does not stop at a match, so if several entries share an address the last
            // one wins. Subitems of an entry are searched only when the entry's own object does
            // not match.
            foreach (var item in totalObjectInfos)
            {
                if (item.ObjectItem.Index == parsedIndex && item.ObjectItem.SubIndex == parsedSubIndex)
                {
                    foundTargetObject = item.ObjectItem;
                }
                else
                {
                    if (item.ObjectSubItem.Any())
                    {
                        foreach (var subItem in item.ObjectSubItem)
                        {
                            if (subItem.Index == parsedIndex && subItem.SubIndex == parsedSubIndex)
                            {
                                foundTargetObject = subItem;
                            }
                        }
                    }
                }
            }
            if (_isEdit)
            {
                //自編辑
                if (foundTargetObject == null)
                {
                    // If the address is not in the dictionary, the generic dialog is seeded with
                    // the command's own default value.
                    this.OpenEditFormByUserDefine(this._currentInitCommand.DefaultValue);
                }
                else
                {
                    // Saves the shared object's default so that, after the temporary swap below,
                    // the dialog shows the default init command's value. The original is restored
                    // once the dialog returns.
                    string originDefaultValue = foundTargetObject.Info.DefaultValue;
                    if (_initCommandBehavior.IsDefaultInitCommand(parsedIndex, parsedSubIndex))
                    {
                        foundTargetObject.Info.DefaultValue = _initCommandBehavior.GetDefaultInitCommandValue(parsedIndex, parsedSubIndex);
                    }
                    // In edit mode the command's runtime type decides between the array and enum
                    // dialogs. Otherwise the object's Type string is tested in order, and the
                    // first match wins. An array command whose DataType is the user-defined type
                    // gets the generic dialog instead of the array dialog.
                    if (_currentInitCommand is InitCommandArray initArray)
                    {
                        if (initArray.DataType == InitCommand.UserDefineDataType)
                        {
                            this.OpenEditFormByUserDefine(initArray.DefaultValue);
                        }
                        else
                        {
                            this.OpenEditArrayForm(foundTargetObject);
                        }
                    }
                    else if (_currentInitCommand is InitCommandEnum)
                    {
                        this.OpenEditEnumForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("STRING"))
                    {
                        this.OpenEditStringForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("BIT") && !foundTargetObject.Type.Equals("BIT"))
                    {
                        // Types that contain "BIT" but are not exactly "BIT", for example "BIT3",
                        // go to the bit-number dialog; a plain "BIT" falls through to the bool
                        // dialog.
                        this.OpenEditBitNumberForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Equals("BOOL") || foundTargetObject.Type.Equals("BIT"))
                    {
                        this.OpenEditBoolBitForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("INT") && !foundTargetObject.Type.StartsWith("U"))
                    {
                        // Types containing "INT" are split by a leading "U". For example, "DINT"
                        // goes to the signed dialog and "UDINT" to the unsigned one.
                        this.OpenEditIntForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("INT") && foundTargetObject.Type.StartsWith("U"))
                    {
                        this.OpenEditUintForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("REAL"))
                    {
                        this.OpenEditRealForm(foundTargetObject);
                    }
                    else
                    {
                        this.OpenEditForm(foundTargetObject);
                    }
                    // Restores the value saved before the swap, so the shared dictionary object
                    // keeps its own default.
                    if (_initCommandBehavior.IsDefaultInitCommand(parsedIndex, parsedSubIndex))
                    {
                        foundTargetObject.Info.DefaultValue = originDefaultValue;
                    }
                }
            }
            else
            {
                //有預設物件背景值要考慮替代
                if (foundTargetObject == null)
                {
                    // An address with no dictionary object gets the generic dialog with "00" as
                    // its default.
                    this.OpenEditFormByUserDefine("00");
                }
                else
                {
                    string originDefaultValue = foundTargetObject.Info.DefaultValue;
                    if (_initCommandBehavior.IsDefaultInitCommand(parsedIndex, parsedSubIndex))
                    {
                        foundTargetObject.Info.DefaultValue = _initCommandBehavior.GetDefaultInitCommandValue(parsedIndex, parsedSubIndex);
                    }

                    // In add mode there is no command yet, so array and enum handling depend on
                    // whether the object info has array entries or an enum list.
                    if (foundTargetObject.Info.ArrayIndexInfo.Any())
                    {
                        this.OpenEditArrayForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Info.EnumList.Any())
                    {
                        this.OpenEditEnumForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("STRING"))
                    {
                        this.OpenEditStringForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("BIT") && !foundTargetObject.Type.Equals("BIT"))
                    {
                        this.OpenEditBitNumberForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Equals("BOOL") || foundTargetObject.Type.Equals("BIT"))
                    {
                        this.OpenEditBoolBitForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("INT") && !foundTargetObject.Type.StartsWith("U"))
                    {
                        this.OpenEditIntForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("INT") && foundTargetObject.Type.StartsWith("U"))
                    {
                        this.OpenEditUintForm(foundTargetObject);
                    }
                    else if (foundTargetObject.Type.Contains("REAL"))
                    {
                        this.OpenEditRealForm(foundTargetObject);
                    }
                    else
                    {
                        this.OpenEditForm(foundTargetObject);
                    }
                    if (_initCommandBehavior.IsDefaultInitCommand(parsedIndex, parsedSubIndex))
                    {
                        foundTargetObject.Info.DefaultValue = originDefaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// Each Open...Form helper follows the same pattern: it seeds the dialog from the current
        /// value, and on OK stores the dialog's Value in Tag and its DisplayValue in Text. A null
        /// result becomes 0 in Tag and "0" in Text. Cancel leaves both untouched.
        /// </summary>
        private void OpenEditRealForm(ObjectBase objectInfo)
        {
            EditValueForm_Real valueForm = new EditValueForm_Real(this.buttonEditValue.Text, objectInfo);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditIntForm(ObjectBase objectInfo)
        {
            EditValueForm_Int valueForm = new EditValueForm_Int(this.buttonEditValue.Text, objectInfo);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditUintForm(ObjectBase objectInfo)
        {
            EditValueForm_Uint valueForm = new EditValueForm_Uint(this.buttonEditValue.Text, objectInfo);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditBoolBitForm(ObjectBase objectInfo)
        {
            EditValueForm_Bool_Bit valueForm = new EditValueForm_Bool_Bit(this.buttonEditValue.Text, objectInfo);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditBitNumberForm(ObjectBase objectInfo)
        {
            EditValueForm_BitNumber valueForm = new EditValueForm_BitNumber(this.buttonEditValue.Text, objectInfo);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditStringForm(ObjectBase objectInfo)
        {
            EditValueForm_String valueForm = new EditValueForm_String(this.buttonEditValue.Text, objectInfo);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditEnumForm(ObjectBase objectInfo)
        {
            // The enum dialog is seeded from Tag, not Text, because Text holds the enum entry's
            // label while Tag holds the raw value.
            EditValueForm_Enum valueForm = new EditValueForm_Enum(this.buttonEditValue.Tag.ToString(), objectInfo);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditForm(ObjectBase objectInfo)
        {
            EditValueForm valueForm = new EditValueForm(this.buttonEditValue.Text, objectInfo);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditFormByUserDefine(string defaultValue)
        {
            // Seeded from the raw Tag value, with defaultValue supplied separately because there
            // is no ObjectBase to take it from.
            EditValueForm valueForm = new EditValueForm(this.buttonEditValue.Tag.ToString(), defaultValue);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        private void OpenEditArrayForm(ObjectBase objectInfo)
        {
            // Tag holds array elements separated by spaces or commas, which are split back into
            // one entry per element.
            string value = this.buttonEditValue.Tag.ToString();

            EditValueForm_Array valueForm = new EditValueForm_Array(value.Split(' ', ',').ToList(), objectInfo, true);
            if (valueForm.ShowDialog() == DialogResult.OK)
            {
                if (valueForm.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = valueForm.Value;
                }
                if (valueForm.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = valueForm.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Moving the focus re-applies the read-write rule to the OK button; non-ViewModel nodes
        /// leave the button as it was.
        /// </summary>
        private void TreeListCoEObjectDic_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (!((this.treeListCoEObjectDic.GetDataRecordByNode(this.treeListCoEObjectDic.FocusedNode)) is ViewModel optionalTargetModel))
            {
                return;
            }
            if (optionalTargetModel.ObjectBase.FlagAccess != AccessType.RW)
            {
                buttonOk.Enabled = false;
            }
            else
            {
                buttonOk.Enabled = true;
            }
        }

        /// <summary>
        /// Handler for the Expand popup item shown by a right click on the tree.
        /// </summary>
        private void BarButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.treeListCoEObjectDic.ExpandAll();
        }

        /// <summary>
        /// Handler for the Collapse popup item.
        /// </summary>
        private void BarButtonItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.treeListCoEObjectDic.CollapseAll();
        }

        /// <summary>
        /// Gives selected rows the skin's selection color.
        /// </summary>
        private void TreeListCoEObjectDic_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        /// <summary>
        /// Designer layout code. It builds the controls, binds the tree columns to the ViewModel
        /// properties Index, Name, Flags, Type and Value, and sets OK and Cancel as the form's
        /// accept and cancel buttons with matching DialogResults. It also hooks the event handlers
        /// above, including FormClosing.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_InitCommand));
            this.treeList_CoEObjIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_CoEObjName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_CoEObjFlags = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_CoEObjType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.buttonOk = new DevExpress.XtraEditors.SimpleButton();
            this.treeListCoEObjectDic = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.treeList_CoEObjValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.groupControlGeneral = new DevExpress.XtraEditors.GroupControl();
            this.tablePanel6 = new DevExpress.Utils.Layout.TablePanel();
            this.textEditSubIndex = new TextEditWithHexDecSwitch();
            this.textEditIndex = new TextEditWithHexDecSwitch();
            this.buttonEditValue = new DevExpress.XtraEditors.ButtonEdit();
            this.textEditComment = new DevExpress.XtraEditors.TextEdit();
            this.labelControlIndex = new DevExpress.XtraEditors.LabelControl();
            this.labelControlComment = new DevExpress.XtraEditors.LabelControl();
            this.labelControlSubIndex = new DevExpress.XtraEditors.LabelControl();
            this.labelControlValue = new DevExpress.XtraEditors.LabelControl();
            this.groupControlTransition = new DevExpress.XtraEditors.GroupControl();
            this.tablePanel5 = new DevExpress.Utils.Layout.TablePanel();
            this.checkEditSafeOp2Op = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditOp2SafeOp = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditPreOp2SafeOp = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditSafeOp2PreOp = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditInit2PreOp = new DevExpress.XtraEditors.CheckEdit();
            this.groupControlCoEObjDic = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControl10 = new DevExpress.XtraEditors.PanelControl();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel3 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItemExpand = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapse = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.treeListCoEObjectDic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlGeneral)).BeginInit();
            this.groupControlGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel6)).BeginInit();
            this.tablePanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditComment.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlTransition)).BeginInit();
            this.groupControlTransition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel5)).BeginInit();
            this.tablePanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSafeOp2Op.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditOp2SafeOp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditPreOp2SafeOp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSafeOp2PreOp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditInit2PreOp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlCoEObjDic)).BeginInit();
            this.groupControlCoEObjDic.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl10)).BeginInit();
            this.panelControl10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).BeginInit();
            this.tablePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList_CoEObjIndex
            // 
            this.treeList_CoEObjIndex.AppearanceHeader.Options.UseTextOptions = true;
            this.treeList_CoEObjIndex.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeList_CoEObjIndex, "treeList_CoEObjIndex");
            this.treeList_CoEObjIndex.FieldName = "Index";
            this.treeList_CoEObjIndex.Name = "treeList_CoEObjIndex";
            this.treeList_CoEObjIndex.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjIndex.OptionsColumn.AllowSort = false;
            // 
            // treeList_CoEObjName
            // 
            this.treeList_CoEObjName.AppearanceHeader.Options.UseTextOptions = true;
            this.treeList_CoEObjName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeList_CoEObjName, "treeList_CoEObjName");
            this.treeList_CoEObjName.FieldName = "Name";
            this.treeList_CoEObjName.Name = "treeList_CoEObjName";
            this.treeList_CoEObjName.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjName.OptionsColumn.AllowSort = false;
            // 
            // treeList_CoEObjFlags
            // 
            this.treeList_CoEObjFlags.AppearanceHeader.Options.UseTextOptions = true;
            this.treeList_CoEObjFlags.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeList_CoEObjFlags, "treeList_CoEObjFlags");
            this.treeList_CoEObjFlags.FieldName = "Flags";
            this.treeList_CoEObjFlags.Name = "treeList_CoEObjFlags";
            this.treeList_CoEObjFlags.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjFlags.OptionsColumn.AllowSort = false;
            // 
            // treeList_CoEObjType
            // 
            this.treeList_CoEObjType.AppearanceHeader.Options.UseTextOptions = true;
            this.treeList_CoEObjType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeList_CoEObjType, "treeList_CoEObjType");
            this.treeList_CoEObjType.FieldName = "Type";
            this.treeList_CoEObjType.Name = "treeList_CoEObjType";
            this.treeList_CoEObjType.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjType.OptionsColumn.AllowSort = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Appearance.Font")));
            this.buttonCancel.Appearance.Options.UseFont = true;
            this.tablePanel2.SetColumn(this.buttonCancel, 3);
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.tablePanel2.SetRow(this.buttonCancel, 0);
            // 
            // buttonOk
            // 
            this.buttonOk.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("buttonOk.Appearance.Font")));
            this.buttonOk.Appearance.Options.UseFont = true;
            this.tablePanel2.SetColumn(this.buttonOk, 1);
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.tablePanel2.SetRow(this.buttonOk, 0);
            // 
            // treeListCoEObjectDic
            // 
            this.treeListCoEObjectDic.AlwaysExpanded = false;
            this.treeListCoEObjectDic.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeList_CoEObjIndex,
            this.treeList_CoEObjName,
            this.treeList_CoEObjFlags,
            this.treeList_CoEObjType,
            this.treeList_CoEObjValue});
            this.treeListCoEObjectDic.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.treeListCoEObjectDic, "treeListCoEObjectDic");
            this.treeListCoEObjectDic.Name = "treeListCoEObjectDic";
            this.treeListCoEObjectDic.OptionsBehavior.SmartMouseHover = false;
            this.treeListCoEObjectDic.OptionsCustomization.AllowColumnMoving = false;
            this.treeListCoEObjectDic.OptionsCustomization.AllowFilter = false;
            this.treeListCoEObjectDic.OptionsCustomization.AllowSort = false;
            this.treeListCoEObjectDic.OptionsMenu.EnableColumnMenu = false;
            this.treeListCoEObjectDic.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListCoEObjectDic.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListCoEObjectDic.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListCoEObjectDic.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListCoEObjectDic.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListCoEObjectDic_CustomNodeCellEdit);
            this.treeListCoEObjectDic.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListCoEObjectDic_NodeCellStyle);
            this.treeListCoEObjectDic.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeListCoEObjectDic_FocusedNodeChanged);
            this.treeListCoEObjectDic.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListCoEObjectDic_ShowingEditor);
            this.treeListCoEObjectDic.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeListCoEObjectDic_MouseClick);
            this.treeListCoEObjectDic.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TreeListCoEObjectDic_MouseDoubleClick);
            // 
            // treeList_CoEObjValue
            // 
            this.treeList_CoEObjValue.AppearanceHeader.Options.UseTextOptions = true;
            this.treeList_CoEObjValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeList_CoEObjValue, "treeList_CoEObjValue");
            this.treeList_CoEObjValue.FieldName = "Value";
            this.treeList_CoEObjValue.Name = "treeList_CoEObjValue";
            this.treeList_CoEObjValue.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjValue.OptionsColumn.AllowSort = false;
            // 
            // groupControlGeneral
            // 
            this.tablePanel1.SetColumn(this.groupControlGeneral, 0);
            this.groupControlGeneral.Controls.Add(this.tablePanel6);
            resources.ApplyResources(this.groupControlGeneral, "groupControlGeneral");
            this.groupControlGeneral.Name = "groupControlGeneral";
            this.tablePanel1.SetRow(this.groupControlGeneral, 0);
            // 
            // tablePanel6
            // 
            this.tablePanel6.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 40.1F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel6.Controls.Add(this.textEditSubIndex);
            this.tablePanel6.Controls.Add(this.textEditIndex);
            this.tablePanel6.Controls.Add(this.buttonEditValue);
            this.tablePanel6.Controls.Add(this.textEditComment);
            this.tablePanel6.Controls.Add(this.labelControlIndex);
            this.tablePanel6.Controls.Add(this.labelControlComment);
            this.tablePanel6.Controls.Add(this.labelControlSubIndex);
            this.tablePanel6.Controls.Add(this.labelControlValue);
            resources.ApplyResources(this.tablePanel6, "tablePanel6");
            this.tablePanel6.Name = "tablePanel6";
            this.tablePanel6.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F)});
            // 
            // textEditSubIndex
            // 
            this.tablePanel6.SetColumn(this.textEditSubIndex, 3);
            this.textEditSubIndex.HexMaxLength = 16;
            this.textEditSubIndex.HexMinimumLength = 0;
            this.textEditSubIndex.InputNumber = ((ulong)(0ul));
            this.textEditSubIndex.IsHexFormat = false;
            resources.ApplyResources(this.textEditSubIndex, "textEditSubIndex");
            this.textEditSubIndex.MaxValue = null;
            this.textEditSubIndex.MinValue = null;
            this.textEditSubIndex.Name = "textEditSubIndex";
            this.tablePanel6.SetRow(this.textEditSubIndex, 0);
            this.textEditSubIndex.TextEditEnabled = true;
            this.textEditSubIndex.TextEditReadOnly = false;
            // 
            // textEditIndex
            // 
            this.tablePanel6.SetColumn(this.textEditIndex, 1);
            this.textEditIndex.HexMaxLength = 16;
            this.textEditIndex.HexMinimumLength = 0;
            this.textEditIndex.InputNumber = ((ulong)(0ul));
            this.textEditIndex.IsHexFormat = false;
            resources.ApplyResources(this.textEditIndex, "textEditIndex");
            this.textEditIndex.MaxValue = null;
            this.textEditIndex.MinValue = null;
            this.textEditIndex.Name = "textEditIndex";
            this.tablePanel6.SetRow(this.textEditIndex, 0);
            this.textEditIndex.TextEditEnabled = true;
            this.textEditIndex.TextEditReadOnly = false;
            // 
            // buttonEditValue
            // 
            this.tablePanel6.SetColumn(this.buttonEditValue, 1);
            this.tablePanel6.SetColumnSpan(this.buttonEditValue, 3);
            resources.ApplyResources(this.buttonEditValue, "buttonEditValue");
            this.buttonEditValue.Name = "buttonEditValue";
            this.buttonEditValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEditValue.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.tablePanel6.SetRow(this.buttonEditValue, 1);
            this.buttonEditValue.Click += new System.EventHandler(this.ButtonEditValue_Click);
            // 
            // textEditComment
            // 
            this.tablePanel6.SetColumn(this.textEditComment, 1);
            this.tablePanel6.SetColumnSpan(this.textEditComment, 3);
            resources.ApplyResources(this.textEditComment, "textEditComment");
            this.textEditComment.Name = "textEditComment";
            this.tablePanel6.SetRow(this.textEditComment, 2);
            // 
            // labelControlIndex
            // 
            this.tablePanel6.SetColumn(this.labelControlIndex, 0);
            resources.ApplyResources(this.labelControlIndex, "labelControlIndex");
            this.labelControlIndex.Name = "labelControlIndex";
            this.tablePanel6.SetRow(this.labelControlIndex, 0);
            // 
            // labelControlComment
            // 
            this.tablePanel6.SetColumn(this.labelControlComment, 0);
            resources.ApplyResources(this.labelControlComment, "labelControlComment");
            this.labelControlComment.Name = "labelControlComment";
            this.tablePanel6.SetRow(this.labelControlComment, 2);
            // 
            // labelControlSubIndex
            // 
            this.tablePanel6.SetColumn(this.labelControlSubIndex, 2);
            resources.ApplyResources(this.labelControlSubIndex, "labelControlSubIndex");
            this.labelControlSubIndex.Name = "labelControlSubIndex";
            this.tablePanel6.SetRow(this.labelControlSubIndex, 0);
            // 
            // labelControlValue
            // 
            resources.ApplyResources(this.labelControlValue, "labelControlValue");
            this.tablePanel6.SetColumn(this.labelControlValue, 0);
            this.labelControlValue.Name = "labelControlValue";
            this.tablePanel6.SetRow(this.labelControlValue, 1);
            // 
            // groupControlTransition
            // 
            this.tablePanel3.SetColumn(this.groupControlTransition, 0);
            this.groupControlTransition.Controls.Add(this.tablePanel5);
            resources.ApplyResources(this.groupControlTransition, "groupControlTransition");
            this.groupControlTransition.Name = "groupControlTransition";
            this.tablePanel3.SetRow(this.groupControlTransition, 0);
            // 
            // tablePanel5
            // 
            this.tablePanel5.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel5.Controls.Add(this.checkEditSafeOp2Op);
            this.tablePanel5.Controls.Add(this.checkEditOp2SafeOp);
            this.tablePanel5.Controls.Add(this.checkEditPreOp2SafeOp);
            this.tablePanel5.Controls.Add(this.checkEditSafeOp2PreOp);
            this.tablePanel5.Controls.Add(this.checkEditInit2PreOp);
            resources.ApplyResources(this.tablePanel5, "tablePanel5");
            this.tablePanel5.Name = "tablePanel5";
            this.tablePanel5.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 30F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 30F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 30F)});
            // 
            // checkEditSafeOp2Op
            // 
            this.tablePanel5.SetColumn(this.checkEditSafeOp2Op, 0);
            resources.ApplyResources(this.checkEditSafeOp2Op, "checkEditSafeOp2Op");
            this.checkEditSafeOp2Op.Name = "checkEditSafeOp2Op";
            this.checkEditSafeOp2Op.Properties.Caption = resources.GetString("checkEditSafeOp2Op.Properties.Caption");
            this.tablePanel5.SetRow(this.checkEditSafeOp2Op, 2);
            // 
            // checkEditOp2SafeOp
            // 
            this.tablePanel5.SetColumn(this.checkEditOp2SafeOp, 1);
            resources.ApplyResources(this.checkEditOp2SafeOp, "checkEditOp2SafeOp");
            this.checkEditOp2SafeOp.Name = "checkEditOp2SafeOp";
            this.checkEditOp2SafeOp.Properties.Caption = resources.GetString("checkEditOp2SafeOp.Properties.Caption");
            this.tablePanel5.SetRow(this.checkEditOp2SafeOp, 1);
            // 
            // checkEditPreOp2SafeOp
            // 
            this.tablePanel5.SetColumn(this.checkEditPreOp2SafeOp, 0);
            resources.ApplyResources(this.checkEditPreOp2SafeOp, "checkEditPreOp2SafeOp");
            this.checkEditPreOp2SafeOp.Name = "checkEditPreOp2SafeOp";
            this.checkEditPreOp2SafeOp.Properties.Caption = resources.GetString("checkEditPreOp2SafeOp.Properties.Caption");
            this.tablePanel5.SetRow(this.checkEditPreOp2SafeOp, 1);
            // 
            // checkEditSafeOp2PreOp
            // 
            this.tablePanel5.SetColumn(this.checkEditSafeOp2PreOp, 1);
            resources.ApplyResources(this.checkEditSafeOp2PreOp, "checkEditSafeOp2PreOp");
            this.checkEditSafeOp2PreOp.Name = "checkEditSafeOp2PreOp";
            this.checkEditSafeOp2PreOp.Properties.Caption = resources.GetString("checkEditSafeOp2PreOp.Properties.Caption");
            this.tablePanel5.SetRow(this.checkEditSafeOp2PreOp, 0);
            // 
            // checkEditInit2PreOp
            // 
            this.tablePanel5.SetColumn(this.checkEditInit2PreOp, 0);
            resources.ApplyResources(this.checkEditInit2PreOp, "checkEditInit2PreOp");
            this.checkEditInit2PreOp.Name = "checkEditInit2PreOp";
            this.checkEditInit2PreOp.Properties.Caption = resources.GetString("checkEditInit2PreOp.Properties.Caption");
            this.tablePanel5.SetRow(this.checkEditInit2PreOp, 0);
            // 
            // groupControlCoEObjDic
            // 
            this.tablePanel1.SetColumn(this.groupControlCoEObjDic, 0);
            this.groupControlCoEObjDic.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.groupControlCoEObjDic, "groupControlCoEObjDic");
            this.groupControlCoEObjDic.Name = "groupControlCoEObjDic";
            this.tablePanel1.SetRow(this.groupControlCoEObjDic, 2);
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.panelControl10, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // panelControl10
            // 
            this.panelControl10.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl10.Controls.Add(this.treeListCoEObjectDic);
            resources.ApplyResources(this.panelControl10, "panelControl10");
            this.panelControl10.Name = "panelControl10";
            // 
            // tablePanel1
            // 
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 55F)});
            this.tablePanel1.Controls.Add(this.tablePanel3);
            this.tablePanel1.Controls.Add(this.tablePanel2);
            this.tablePanel1.Controls.Add(this.groupControlGeneral);
            this.tablePanel1.Controls.Add(this.groupControlCoEObjDic);
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 110F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 120F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 347F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F)});
            // 
            // tablePanel3
            // 
            this.tablePanel1.SetColumn(this.tablePanel3, 0);
            this.tablePanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 55F)});
            this.tablePanel3.Controls.Add(this.groupControlTransition);
            resources.ApplyResources(this.tablePanel3, "tablePanel3");
            this.tablePanel3.Name = "tablePanel3";
            this.tablePanel1.SetRow(this.tablePanel3, 1);
            this.tablePanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F)});
            // 
            // tablePanel2
            // 
            resources.ApplyResources(this.tablePanel2, "tablePanel2");
            this.tablePanel1.SetColumn(this.tablePanel2, 0);
            this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel2.Controls.Add(this.buttonCancel);
            this.tablePanel2.Controls.Add(this.buttonOk);
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel1.SetRow(this.tablePanel2, 3);
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpand),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapse)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // barButtonItemExpand
            // 
            resources.ApplyResources(this.barButtonItemExpand, "barButtonItemExpand");
            this.barButtonItemExpand.Id = 0;
            this.barButtonItemExpand.Name = "barButtonItemExpand";
            this.barButtonItemExpand.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem1_ItemClick);
            // 
            // barButtonItemCollapse
            // 
            resources.ApplyResources(this.barButtonItemCollapse, "barButtonItemCollapse");
            this.barButtonItemCollapse.Id = 1;
            this.barButtonItemCollapse.Name = "barButtonItemCollapse";
            this.barButtonItemCollapse.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem2_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemExpand,
            this.barButtonItemCollapse});
            this.barManager1.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // Form_InitCommand
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tablePanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_InitCommand.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_InitCommand";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_InitCommand_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.treeListCoEObjectDic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlGeneral)).EndInit();
            this.groupControlGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel6)).EndInit();
            this.tablePanel6.ResumeLayout(false);
            this.tablePanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditComment.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlTransition)).EndInit();
            this.groupControlTransition.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel5)).EndInit();
            this.tablePanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSafeOp2Op.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditOp2SafeOp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditPreOp2SafeOp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSafeOp2PreOp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditInit2PreOp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlCoEObjDic)).EndInit();
            this.groupControlCoEObjDic.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl10)).EndInit();
            this.panelControl10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).EndInit();
            this.tablePanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Private Methods

        #region ViewController
        /// <summary>
        /// Turns the object dictionary into a flat list of ViewModel rows. The tree links them into
        /// parent and child rows through ID and ParentID.
        /// </summary>
        private class ViewController
        {
            #region Private Fields
            private IInitCommandBehavior _initCommandBehavior;
            #endregion Private Fields

            #region Public Constructors
            public ViewController(IInitCommandBehavior initCommandBehavior)
            {
                this._initCommandBehavior = initCommandBehavior;
                ViewModelList = new BindingList<ViewModel>();
            }
            #endregion Public Constructors

            #region Public Properties
            /// <summary>
            /// A BindingList, so the tree list that is bound to it in InitialAddUi can track the
            /// rows.
            /// </summary>
            public BindingList<ViewModel> ViewModelList { get; }
            #endregion Public Properties

            #region Public Methods
            /// <summary>
            /// Chooses which dictionary entries can receive a new init command. Entries with
            /// subitems become a parent row plus child rows, and entries without subitems become
            /// single rows.
            /// </summary>
            public void CreateViewModelList(IObjectDictionary objectDictionary)
            {
                // The list is cleared first, so calling this again rebuilds the rows instead of
                // adding duplicates.
                this.ViewModelList.Clear();
                foreach (var oneInfo in objectDictionary.All())
                {
                    // For example, 0x1C12 is skipped while 0x2000 and 0x6040 are kept.
                    if (oneInfo.ObjectItem.Index < 0x2000) //小於0x2000的是通訊參數，不能修改
                    {
                        continue;
                    }

                    if (oneInfo.ObjectSubItem.Any())
                    {
                        if (!oneInfo.ObjectSubItem.All(x => x.FlagAccess != AccessType.RW))
                        {//先判斷全部是不是全部唯讀，是的話就不放進去
                            //先細節考量subItem的狀態
                            List<ObjectBase> objectBases = new List<ObjectBase>();
                            // Once the group has at least one read-write subitem, every subitem
                            // without a command is listed, including read-only ones. A command
                            // marked DeleteCommandFromESI counts as absent.
                            foreach (var subItem in oneInfo.ObjectSubItem)
                            {
                                var foundInitCommand = _initCommandBehavior.InitCommands.FirstOrDefault(x => x.Index == subItem.Index && x.SubIndex == subItem.SubIndex);
                                if (foundInitCommand == null)
                                {
                                    objectBases.Add(subItem);
                                }
                                else if (foundInitCommand.ModifySymbol == ModifySymbol.DeleteCommandFromESI)
                                {
                                    objectBases.Add(subItem);
                                }
                            }
                            // A parent row is added only when it has at least one child, so fully
                            // covered groups disappear from the tree.
                            if (objectBases.Any())
                            {
                                // hasSubIndex true makes the parent's Index column read as
                                // subindex 000; the children carry the parent's ID as their
                                // ParentID.
                                ViewModel parent = new ViewModel(oneInfo.ObjectItem, Guid.Empty, oneInfo.DependingSlotIndex, true);
                                ViewModelList.Add(parent); //建立parent
                                foreach (var item in objectBases)
                                {
                                    ViewModel parentLinkedChild = new ViewModel(item, parent.ID, oneInfo.DependingSlotIndex, false);
                                    ViewModelList.Add(parentLinkedChild);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (oneInfo.ObjectItem.FlagAccess != AccessType.RW)
                        {
                            continue;
                        }
                        // Matching here is by index only, so any command at that index, whatever
                        // its subindex, hides the entry.
                        var foundInitCommand = _initCommandBehavior.InitCommands.FirstOrDefault(x => x.Index == oneInfo.ObjectItem.Index);
                        if (foundInitCommand == null)
                        {
                            ViewModel parent = new ViewModel(oneInfo.ObjectItem, Guid.Empty, oneInfo.DependingSlotIndex, false);
                            ViewModelList.Add(parent);
                        }
                        else
                        {
                            if (foundInitCommand.ModifySymbol == ModifySymbol.DeleteCommandFromESI)
                            {
                                ViewModel parent = new ViewModel(oneInfo.ObjectItem, Guid.Empty, oneInfo.DependingSlotIndex, false);
                                ViewModelList.Add(parent);
                            }
                        }
                    }
                }
            }
            #endregion Public Methods
        }
        #endregion ViewController

        #region ViewModel
        /// <summary>
        /// One tree row, wrapping an ObjectBase. The properties without Display(AutoGenerateField =
        /// false) supply the visible columns. The hidden ones feed the input fields and
        /// FormClosing.
        /// </summary>
        private class ViewModel
        {
            #region Private Fields
            private bool _hasSubIndex;
            #endregion Private Fields

            #region Public Constructors
            /// <summary>
            /// ID is a fresh Guid for each row. Root rows pass Guid.Empty as parentId, and that
            /// empty value is what the Index getter tests for.
            /// </summary>
            public ViewModel(ObjectBase oneInfo, Guid parentId, uint? dependingSlotIndex, bool hasSubIndex)
            {
                this.ObjectBase = oneInfo;
                ParentID = parentId;
                DependingSlotIndex = dependingSlotIndex;
                ID = Guid.NewGuid();
                _hasSubIndex = hasSubIndex;
            }
            #endregion Public Constructors

            #region Public Properties
            [Display(AutoGenerateField = false)]
            public Guid ParentID { get; }
            [Display(AutoGenerateField = false)]
            public Guid ID { get; }
            /// <summary>
            /// Formats the address with uppercase hex and no padding. For example, a group parent
            /// at 0x6040 shows "0x6040:000", its child at subindex 5 shows "0x6040:005", and a
            /// single object shows "0x6040".
            /// </summary>
            public string Index
            {
                get
                {
                    if (ParentID == Guid.Empty)
                    {
                        if (_hasSubIndex)
                        {
                            return ("0x" + this.ObjectBase.Index.ToString("X") + ":000");
                        }

                        return "0x" + this.ObjectBase.Index.ToString("X");
                    }
                    else
                    {
                        return ("0x" + this.ObjectBase.Index.ToString("X") + ":" + this.ObjectBase.SubIndex.ToString().PadLeft(3, '0'));
                    }
                }
            }

            /// <summary>
            /// Decimal text of the subindex, which InitialAddUi and MouseClick put into the
            /// subindex field.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public string SubIndex => this.ObjectBase.SubIndex.ToString();
            public string Name => this.ObjectBase.Name;
            /// <summary>
            /// Combines the PDO mapping's display name with the access flag in parentheses.
            /// </summary>
            public string Flags => this.ObjectBase.PdoMapping.GetDisplayName() + " (" + this.ObjectBase.FlagAccess.ToString() + ")";
            public string Type => this.ObjectBase.Type;
            /// <summary>
            /// Shows "--" when the dictionary has no default value, empty or blank alike.
            /// </summary>
            public string Value
            {
                get
                {
                    if (string.IsNullOrWhiteSpace(this.ObjectBase.Info.DefaultValue))
                    {
                        return "--";
                    }
                    return this.ObjectBase.Info.DefaultValue;
                }
            }
            /// <summary>
            /// Feeds the Text of the value box. For an enum it shows the label whose value equals
            /// the default, or the first label if none matches. For an array it joins the elements'
            /// defaults in key order with commas, for example "1,2,3".
            /// </summary>
            [Display(AutoGenerateField = false)]
            public string GetDisplayValue
            {
                get
                {
                    if (this.ObjectBase.Info.EnumList.Any())
                    {
                        foreach (var item in this.ObjectBase.Info.EnumList)
                        {
                            if (item.Value == this.ObjectBase.GetDefaultValue())
                            {
                                return item.Text;
                            }
                        }
                        return this.ObjectBase.Info.EnumList.First().Text;
                    }
                    else if (this.ObjectBase.Info.ArrayIndexInfo.Any())
                    {
                        return string.Join(",", this.ObjectBase.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select(x => x.Value.DefaultValue));
                    }
                    else
                    {
                        return this.ObjectBase.GetDefaultValue();
                    }
                }
            }
            /// <summary>
            /// Feeds Tag: the same as GetDisplayValue except that enums give the raw default
            /// instead of a label. The comma-joined array form is what OpenEditArrayForm splits
            /// again.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public string GetRealValueFromOD
            {
                get
                {
                    if (this.ObjectBase.Info.ArrayIndexInfo.Any())
                    {
                        return string.Join(",", this.ObjectBase.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select(x => x.Value.DefaultValue));
                    }
                    else
                    {
                        return this.ObjectBase.GetDefaultValue();
                    }
                }
            }
            /// <summary>
            /// Index only, without the subindex suffix, as "0x" plus uppercase hex, which
            /// UIntTryParse reads back as hex.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public string GetOnlyIndex => "0x" + this.ObjectBase.Index.ToString("X");
            [Display(AutoGenerateField = false)]
            public uint? DependingSlotIndex { get; }
            [Display(AutoGenerateField = false)]
            public ObjectBase ObjectBase { get; }
            #endregion Public Properties
        }
        #endregion ViewModel
    }
}
