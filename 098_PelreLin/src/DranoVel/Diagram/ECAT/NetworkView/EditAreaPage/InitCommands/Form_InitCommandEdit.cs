/*
 * Edits one existing init command, picked by its Guid, in a modal dialog. The index and sub-index
 * are shown read-only; the value, comment and transition check boxes can be changed. Clicking the
 * value box looks up the matching object-dictionary entry and opens a value editor chosen by
 * command kind and object type. The editor writes its result into buttonEditValue, where Tag holds
 * the raw value and Text holds the display form. When the form closes with OK, FormClosing
 * validates the input and copies Tag, the comment and the check states onto the command found at
 * load time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.EditValue;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.InitCommands
{
    /// <summary>
    /// Works as a dialog: the caller shows it, and the OK button plus the FormClosing handler
    /// decide whether edits are written to the command.
    /// </summary>
    internal sealed class Form_InitCommandEdit : MyRestoreXtraForm
    {
        #region privateMember

        /// <summary>
        /// Searched by ButtonEditValue_Click for the entry whose index and sub-index match the
        /// command, so the value editor knows the object's type and limits.
        /// </summary>
        private IObjectDictionary _objectDictionary;

        /// <summary>
        /// Supplies the InitCommands list that the command is looked up in, and answers whether an
        /// index/sub-index pair is a default command and what that command's default value is.
        /// </summary>
        private IInitCommandBehavior _initCommandBehavior;

        /// <summary>
        /// Set once in InitialEditUi. Every later handler reads it or writes to it, so all saved
        /// edits land on this object.
        /// </summary>
        private InitCommand _currentInitCommand;

        #endregion

        #region designerMember

        /// <summary>
        /// Holds designer components such as barManager1, which is created with this container;
        /// Dispose releases them through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SimpleButton buttonCancel;
        private DevExpress.XtraEditors.SimpleButton buttonOk;
        private DevExpress.XtraEditors.GroupControl groupControlGeneral;
        private DevExpress.XtraEditors.LabelControl labelControlIndex;
        private DevExpress.XtraEditors.LabelControl labelControlSubIndex;
        private DevExpress.XtraEditors.LabelControl labelControlValue;
        private DevExpress.XtraEditors.TextEdit textEditComment;
        private DevExpress.XtraEditors.LabelControl labelControlComment;
        private DevExpress.XtraEditors.GroupControl groupControlTransition;
        private DevExpress.XtraEditors.CheckEdit checkEditSafeOp2PreOp;
        private DevExpress.XtraEditors.CheckEdit checkEditInit2PreOp;
        private DevExpress.XtraEditors.CheckEdit checkEditOp2SafeOp;
        private DevExpress.XtraEditors.CheckEdit checkEditPreOp2SafeOp;
        private DevExpress.XtraEditors.CheckEdit checkEditSafeOp2Op;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.Utils.Layout.TablePanel tablePanel3;
        private DevExpress.Utils.Layout.TablePanel tablePanel5;
        private DevExpress.Utils.Layout.TablePanel tablePanel6;
        private DevExpress.XtraEditors.ButtonEdit buttonEditValue;
        private TextEditWithHexDecSwitch textEditSubIndex;
        private TextEditWithHexDecSwitch textEditIndex;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpand;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapse;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;

        #endregion

        #region constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="objectDictionary"></param>
        /// <param name="initCommandBehavior"></param>
        /// <param name="guid"></param>
        public Form_InitCommandEdit(IObjectDictionary objectDictionary, IInitCommandBehavior initCommandBehavior, Guid guid)
        {
            // Must run first, because it creates every control the following lines configure.
            InitializeComponent();

            _objectDictionary = objectDictionary;

            _initCommandBehavior = initCommandBehavior;

            // The index is shown in hex and the sub-index in decimal. These formats are set before
            // InitialEditUi loads the numbers, so the loaded values appear in these formats.
            this.textEditIndex.IsHexFormat = true;
            this.textEditSubIndex.IsHexFormat = false;

            // Limits the index to 0..65535 and the sub-index to 0..255, the ranges of UInt16 and
            // byte.
            this.textEditIndex.SetMaxAndMinValue(UInt16.MaxValue, UInt16.MinValue);
            this.textEditSubIndex.SetMaxAndMinValue(byte.MaxValue, byte.MinValue);

            this.InitialEditUi(guid);
        }

        #endregion

        /// <summary>
        /// Initial Edit Ui
        /// </summary>
        /// <param name="id"></param>
        private void InitialEditUi(Guid id)
        {
            this.Text = UserInterface.EditStartupParameter;

            // Takes the first command in the behavior's list whose Id equals the given Guid.
            this._currentInitCommand = _initCommandBehavior.InitCommands.FirstOrDefault(x => x.Id.Equals(id));

            // Both address fields are made read-only, so this dialog cannot move a command to
            // another index or sub-index; only the value, comment and transitions are editable.
            this.textEditIndex.InputNumber = _currentInitCommand.Index;
            this.textEditIndex.TextEditReadOnly = true;
            this.textEditSubIndex.TextEditReadOnly = true;
            this.textEditSubIndex.InputNumber = _currentInitCommand.SubIndex;

            // The box shows the formatted value, while Tag keeps the raw value. The value editors
            // and FormClosing work from Tag, so the two must be kept in step.
            this.buttonEditValue.Text = _currentInitCommand.GetDisplayValue();

            this.buttonEditValue.Tag = _currentInitCommand.Value;

            this.textEditComment.Text = _currentInitCommand.Comment;

            // Commands marked NotAllowModify or Deletion get all five transition boxes disabled.
            // Their states are still loaded below, so they are visible but cannot be changed.
            if (_currentInitCommand.ModifySymbol == ModifySymbol.NotAllowModify
                || _currentInitCommand.ModifySymbol == ModifySymbol.Deletion)
            {
                this.checkEditInit2PreOp.Enabled = false;
                this.checkEditPreOp2SafeOp.Enabled = false;
                this.checkEditSafeOp2Op.Enabled = false;
                this.checkEditSafeOp2PreOp.Enabled = false;
                this.checkEditOp2SafeOp.Enabled = false;
            }

            // Each TransitionItem sets its matching box: IP to Init2PreOp, PS to PreOp2SafeOp, SO
            // to SafeOp2Op, SP to SafeOp2PreOp and OS to Op2SafeOp. A box whose transition is not
            // in the list keeps its designer state, which is unchecked.
            foreach (TransitionItem transition in _currentInitCommand.TransitionList)
            {
                switch (transition.Transition)
                {
                    case Transition.IP:
                        this.checkEditInit2PreOp.Checked = transition.Checked;
                        break;
                    case Transition.PS:
                        this.checkEditPreOp2SafeOp.Checked = transition.Checked;
                        break;
                    case Transition.SO:
                        this.checkEditSafeOp2Op.Checked = transition.Checked;
                        break;
                    case Transition.SP:
                        this.checkEditSafeOp2PreOp.Checked = transition.Checked;
                        break;
                    case Transition.OS:
                        this.checkEditOp2SafeOp.Checked = transition.Checked;
                        break;
                }
            }
        }

        /// <summary>
        /// close form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_InitCommand_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Validation and saving run only for an OK result; Cancel or the close box close the
            // form and leave the command untouched.
            if (this.DialogResult != DialogResult.OK)
            {
                return;
            }

            #region Check Index

            // Each failed check sets e.Cancel so the dialog stays open, then moves focus to the
            // offending field. For example, "0x1A00" parses through the hex branch to 6656.
            if (!UIntTryParse(this.textEditIndex.Text, out var newIndex))
            {
                MyRestrictMessageBox.ShowDialog("Invalid Index.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                this.textEditIndex.Focus();
                return;
            }

            #endregion

            #region Check SubIndex

            if (!UIntTryParse(this.textEditSubIndex.Text, out var newSubIndex))
            {
                MyRestrictMessageBox.ShowDialog("Invalid SubIndex.", SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                this.textEditSubIndex.Focus();
                return;
            }

            #endregion

            #region Check Transition Check

            // At least one of the five transitions must be checked. If none is, a warning is
            // shown, the close is cancelled and focus moves to the PreOp2SafeOp box.
            if (!checkEditInit2PreOp.Checked
                && !checkEditPreOp2SafeOp.Checked
                && !checkEditSafeOp2Op.Checked
                && !checkEditSafeOp2PreOp.Checked
                && !checkEditOp2SafeOp.Checked)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.AtLeastTransition, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                this.checkEditPreOp2SafeOp.Focus();
                return;
            }

            #endregion

            #region Save Setting

            // Tag may hold a string from the load or an object set by an editor, such as the int
            // 0; ToString turns either into the stored text, for example "0".
            _currentInitCommand.Value = this.buttonEditValue.Tag.ToString();
            _currentInitCommand.Comment = this.textEditComment.Text;

            // Only transitions already in the command's list are written back. A box with no
            // matching TransitionItem has no effect on the saved command.
            foreach (TransitionItem transition in _currentInitCommand.TransitionList)
            {
                switch (transition.Transition)
                {
                    case Transition.IP:
                        transition.Checked = checkEditInit2PreOp.Checked;
                        break;
                    case Transition.PS:
                        transition.Checked = checkEditPreOp2SafeOp.Checked;
                        break;
                    case Transition.SO:
                        transition.Checked = checkEditSafeOp2Op.Checked;
                        break;
                    case Transition.SP:
                        transition.Checked = checkEditSafeOp2PreOp.Checked;
                        break;
                    case Transition.OS:
                        transition.Checked = checkEditOp2SafeOp.Checked;
                        break;
                }
            }

            // A command recognised as a default for its index and sub-index is marked
            // ModifyCheckState. Any other command keeps its current ModifySymbol.
            if (_initCommandBehavior.IsDefaultInitCommand(_currentInitCommand.Index, _currentInitCommand.SubIndex))
            {
                _currentInitCommand.ModifySymbol = ModifySymbol.ModifyCheckState;
            }

            #endregion
        }

        /// <summary>
        /// Uint Try Parse
        /// </summary>
        /// <param name="s"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool UIntTryParse(string s, out UInt32 result)
        {
            // Text containing "0X" anywhere, in any case, is read as hex; anything else is read as
            // decimal. For example, "0x10" gives 16, "10" gives 10, and "1A" without a prefix
            // fails the decimal parse.
            bool isSucceed;

            if (s.ToUpper().Contains("0X"))
            {
                try
                {
                    // Convert.ToUInt32 with base 16 accepts a leading 0x. Any exception, such as a
                    // bad digit or overflow, is reported as failure with result 0.
                    result = Convert.ToUInt32(s, 16);
                    isSucceed = true;
                }
                catch
                {
                    result = 0;
                    isSucceed = false;
                }
            }
            else
            {
                isSucceed = UInt32.TryParse(s, out result);
            }

            return isSucceed;
        }

        /// <summary>
        /// Click Edit Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditValue_Click(object sender, EventArgs e)
        {
            // Index and sub-index are parsed from the text boxes again, as in FormClosing. A
            // failure shows an error and returns before any editor opens.
            if (!UIntTryParse(this.textEditIndex.Text, out var index))
            {
                MyRestrictMessageBox.ShowDialog("Invalid Index.", SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this.textEditIndex.Focus();
                return;
            }

            if (!UIntTryParse(this.textEditSubIndex.Text, out var subIndex))
            {
                MyRestrictMessageBox.ShowDialog("Invalid SubIndex.", SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this.textEditSubIndex.Focus();
                return;
            }

            // Checks each entry's main item and then, only if that does not match, each of its
            // sub-items. The loop never breaks, so when several items match, the last one found is
            // used.
            var slotAwareObjectInformations = this._objectDictionary.All();

            ObjectBase objectInfo = null;

            foreach (var information in slotAwareObjectInformations)
            {
                if (information.ObjectItem.Index == index &&
                    information.ObjectItem.SubIndex == subIndex)
                {
                    objectInfo = information.ObjectItem;
                }
                else if (information.ObjectSubItem.Any())
                {
                    foreach (var objectSubItem in information.ObjectSubItem)
                    {
                        if (objectSubItem.Index == index &&
                            objectSubItem.SubIndex == subIndex)
                        {
                            objectInfo = objectSubItem;
                        }
                    }
                }
            }

            // When the dictionary has no matching object, the generic user-defined editor opens
            // with the command's own DefaultValue as its default.
            if (objectInfo == null)
            {
                this.OpenEditFormByUserDefine(_currentInitCommand.DefaultValue);
            }
            else
            {
                // For default commands, the object's DefaultValue is swapped for the behavior's
                // default while the editor is open. It is restored after the editor returns, so
                // the dictionary keeps its own default.
                var backupDefaultValue = objectInfo.Info.DefaultValue;

                if (_initCommandBehavior.IsDefaultInitCommand(index, subIndex))
                {
                    objectInfo.Info.DefaultValue = _initCommandBehavior.GetDefaultInitCommandValue(index, subIndex);
                }

                // The command kind is tested before the object's type text, so array and enum
                // commands never reach the type-string checks below.
                if (_currentInitCommand is InitCommandArray array)
                {
                    // An array command with the user-defined data type skips the array editor and
                    // uses the generic editor with the array's DefaultValue.
                    if (array.DataType == InitCommand.UserDefineDataType)
                    {
                        OpenEditFormByUserDefine(array.DefaultValue);
                    }
                    else
                    {
                        this.OpenEditArrayForm(objectInfo);
                    }
                }
                else if (_currentInitCommand is InitCommandEnum)
                {
                    this.OpenEditEnumForm(objectInfo);
                }
                else if (objectInfo.Type.Contains("STRING"))
                {
                    this.OpenEditStringForm(objectInfo);
                }
                else if (objectInfo.Type.Contains("BIT") && !objectInfo.Type.Equals("BIT"))
                {
                    this.OpenEditBitNumberForm(objectInfo);
                }
                else if (objectInfo.Type.Equals("BOOL") || objectInfo.Type.Equals("BIT"))
                {
                    this.OpenEditBoolBitForm(objectInfo);
                }
                else if (objectInfo.Type.Contains("INT") && !objectInfo.Type.StartsWith("U"))
                {
                    this.OpenEditIntForm(objectInfo);
                }
                else if (objectInfo.Type.Contains("INT") && objectInfo.Type.StartsWith("U"))
                {
                    this.OpenEditUintForm(objectInfo);
                }
                else if (objectInfo.Type.Contains("REAL"))
                {
                    this.OpenEditRealForm(objectInfo);
                }
                else
                {
                    this.OpenEditForm(objectInfo);
                }

                // Restores the DefaultValue saved before the editor opened. The condition uses the
                // same index and sub-index as the swap above.
                if (_initCommandBehavior.IsDefaultInitCommand(index, subIndex))
                {
                    objectInfo.Info.DefaultValue = backupDefaultValue;
                }
            }
        }

        /// <summary>
        /// Open Edit(Form_Edit_Real)
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditRealForm(ObjectBase objectInfo)
        {
            // The editor starts from the current display text and the object's metadata. On OK, a
            // null Value becomes 0 in Tag and a null DisplayValue becomes "0" in Text. On Cancel,
            // both are left as they were.
            EditValueForm_Real form = new EditValueForm_Real(this.buttonEditValue.Text, objectInfo);
            
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Open Edit (Form_Edit_Int)
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditIntForm(ObjectBase objectInfo)
        {
            // Same result handling as the real editor; a signed integer type leads here.
            EditValueForm_Int form = new EditValueForm_Int(this.buttonEditValue.Text, objectInfo);

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Open Edit (Open_Edit_Uint)
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditUintForm(ObjectBase objectInfo)
        {
            // Same result handling as the real editor; an integer type starting with "U" leads
            // here.
            EditValueForm_Uint form = new EditValueForm_Uint(this.buttonEditValue.Text, objectInfo);

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Open Edit (Form_Edit_Bool_Bit)
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditBoolBitForm(ObjectBase objectInfo)
        {
            // Same result handling as the real editor; used for the types "BOOL" and "BIT".
            EditValueForm_Bool_Bit form = new EditValueForm_Bool_Bit(this.buttonEditValue.Text, objectInfo);

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Open Edit (Form_Edit_BitNumber)
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditBitNumberForm(ObjectBase objectInfo)
        {
            // Same result handling as the real editor; used for bit types other than plain "BIT".
            EditValueForm_BitNumber form = new EditValueForm_BitNumber(this.buttonEditValue.Text, objectInfo);

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Open Edit (Form_Edit_String)
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditStringForm(ObjectBase objectInfo)
        {
            // Same result handling as the real editor; used for any type containing "STRING".
            EditValueForm_String form = new EditValueForm_String(this.buttonEditValue.Text, objectInfo);

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Open Edit (Form_Edit_Enum)
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditEnumForm(ObjectBase objectInfo)
        {
            // Unlike the other typed editors, this one starts from the raw Tag value rather than
            // the display text.
            EditValueForm_Enum form = new EditValueForm_Enum(this.buttonEditValue.Tag.ToString(), objectInfo);

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Open Edit (Form_Edit)
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditForm(ObjectBase objectInfo)
        {
            // Fallback editor for object types that match none of the specific checks; it takes
            // the display text and the object's metadata.
            EditValueForm form = new EditValueForm(this.buttonEditValue.Text, objectInfo);

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Open Edit (Form_Edit)
        /// </summary>
        /// <param name="defaultValue"></param>
        private void OpenEditFormByUserDefine(string defaultValue)
        {
            // Used when no dictionary object matches, or for user-defined arrays. It gets the raw
            // Tag value and an explicit default instead of object metadata.
            EditValueForm form = new EditValueForm(this.buttonEditValue.Tag.ToString(), defaultValue);

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        private void OpenEditArrayForm(ObjectBase objectInfo)
        {
            // The raw value is taken as a space- or comma-separated list with one element per entry,
            // so "1 2 3" or "1,2,3" gives three elements.
            EditValueForm_Array form = new EditValueForm_Array(this.buttonEditValue.Tag.ToString().Split(' ', ',').ToList()
                                                             , objectInfo, true);

            // On OK, the editor's Value and DisplayValue replace Tag and Text, with the same "0"
            // fallbacks as the other editors.
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    this.buttonEditValue.Tag = 0;
                }
                else
                {
                    this.buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    this.buttonEditValue.Text = "0";
                }
                else
                {
                    this.buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when disposing is true, and before the base form
            // releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout as one outer table with three fixed rows of 110, 120 and 40: the
        /// general group, the transition group and the button row. OK and Cancel carry their
        /// DialogResults and are the form's Accept and Cancel buttons, so Enter leads to
        /// FormClosing validation. The value box hides its text editor, so it changes only through
        /// the editor dialogs opened from its Click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_InitCommandEdit));
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.buttonOk = new DevExpress.XtraEditors.SimpleButton();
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
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel3 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.barButtonItemExpand = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapse = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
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
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).BeginInit();
            this.tablePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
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
            this.textEditSubIndex.InputNumber = 0UL;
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
            this.textEditIndex.InputNumber = 0UL;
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
            this.buttonEditValue.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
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
            // tablePanel1
            // 
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 55F)});
            this.tablePanel1.Controls.Add(this.tablePanel3);
            this.tablePanel1.Controls.Add(this.tablePanel2);
            this.tablePanel1.Controls.Add(this.groupControlGeneral);
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 110F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 120F),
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
            this.tablePanel1.SetRow(this.tablePanel2, 2);
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // barButtonItemExpand
            // 
            resources.ApplyResources(this.barButtonItemExpand, "barButtonItemExpand");
            this.barButtonItemExpand.Id = 0;
            this.barButtonItemExpand.Name = "barButtonItemExpand";
            // 
            // barButtonItemCollapse
            // 
            resources.ApplyResources(this.barButtonItemCollapse, "barButtonItemCollapse");
            this.barButtonItemCollapse.Id = 1;
            this.barButtonItemCollapse.Name = "barButtonItemCollapse";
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
            // Form_InitCommandEdit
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
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_InitCommandEdit.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_InitCommandEdit";
            this.ShowMdiChildCaptionInParentTitle = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_InitCommand_FormClosing);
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
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).EndInit();
            this.tablePanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
