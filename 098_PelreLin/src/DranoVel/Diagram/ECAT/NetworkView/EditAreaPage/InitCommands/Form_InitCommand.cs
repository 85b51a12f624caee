/*
 * Shows a modal dialog that adds a new init command or edits an existing one held by an
 * IInitCommandBehavior, covering its index, subindex, value, comment and transition check boxes. A
 * Guid.Empty id selects add mode. Add mode fills a tree with read-write object-dictionary entries
 * at index 0x2000 or above that no live command uses yet, and copies the clicked row into the
 * fields. Any other id loads that command and locks its address. The value button opens a
 * type-specific editor that leaves the raw value in buttonEditValue.Tag and the shown text in its
 * Text. Closing with OK validates the fields, then either updates the loaded command in place or
 * appends a new one to InitCommands.
 */
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.EditValue;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.InitCommands
{
    /// <summary>
    /// 初始化指令畫面
    /// </summary>
    internal sealed class Form_InitCommand : MyRestoreXtraForm
    {
        /// <summary>
        /// Built in the constructor before either UI setup runs. Add mode reads its ViewModelList
        /// both to fill the tree and, on closing, to find the dictionary object that a typed
        /// address belongs to.
        /// </summary>
        private ViewController _viewController;
        /// <summary>
        /// Searched both to build the tree and, when the value button is clicked, to find the entry
        /// whose type and data choose the value editor.
        /// </summary>
        private IObjectDictionary _objectDictionary;
        /// <summary>
        /// Owner of the command list. This form reads InitCommands, asks which addresses hold
        /// default commands and what their values are, creates new commands and appends them.
        /// </summary>
        private IInitCommandBehavior _initCommandBehavior;
        /// <summary>
        /// Set only in edit mode and changed in place when the dialog closes with OK. The object
        /// taken from InitCommands is modified directly rather than through a copy.
        /// </summary>
        private InitCommand _currentInitCommand;
        /// <summary>
        /// True when a non-empty id was passed. It picks the edit or add path in the constructor,
        /// in the choice of value editor and when closing.
        /// </summary>
        private bool _isEdit;


        /// <summary>
        /// 初始化指令畫面
        /// </summary>
        /// <param name="objectDictionary">EEPROM物件字典</param>
        /// <param name="initCommandBehavior">初始化指令介面</param>
        /// <param name="guid">初始化指令OID</param>
        public Form_InitCommand(IObjectDictionary objectDictionary, IInitCommandBehavior initCommandBehavior, System.Guid guid)
        {
            // Every control used below is created here, so this call has to come before any field
            // or control is touched.
            InitializeComponent();

            _objectDictionary = objectDictionary;
            _initCommandBehavior = initCommandBehavior;
            // Guid.Empty means no command is given, so the dialog adds one; any other id names the
            // command to edit.
            if (guid == System.Guid.Empty)
            {
                _isEdit = false;
            }
            else
            {
                _isEdit = true;
            }


            // Must exist before InitialAddUi runs, since that method fills and binds its
            // ViewModelList.
            _viewController = new ViewController(_initCommandBehavior);


            // Index is shown in hexadecimal and subindex in decimal. UIntTryParse later reads the
            // text back and treats it as hex only when it contains "0x".
            textEditIndex.IsHexFormat = true;
            textEditSubIndex.IsHexFormat = false;


            if (_isEdit)
            {
                InitialEditUi(guid);
            }
            else
            {
                InitialAddUi();
            }

        }


        /// <summary>
        /// 初始化編輯畫面
        /// </summary>
        /// <param name="id">oid</param>
        private void InitialEditUi(System.Guid id)
        {
            // Edit mode looks up the command by Id, fills every field from it and shows no tree
            // data, because the ViewModelList is never built on this path.
            this.Text = UserInterface.EditStartupParameter;

            //取得原來的資料，並且填進畫面上
            _currentInitCommand = _initCommandBehavior.InitCommands.FirstOrDefault(x => x.Id.Equals(id));

            //Info
            textEditIndex.InputNumber = _currentInitCommand.Index;

            //Index與SubIndex變成readonly，可能會EDIT 出意想不到的數值
            textEditIndex.TextEditReadOnly = true;
            // The address fields are filled from the command and are read-only. The edit branch of
            // FormClosing does not write Index or SubIndex back; it only stores value, comment and
            // transitions.
            textEditSubIndex.TextEditReadOnly = true;

            textEditSubIndex.InputNumber = _currentInitCommand.SubIndex;

            // Text gets the command's display form, while Tag keeps the raw stored Value. Tag is
            // what FormClosing writes back and what the enum, array and user-defined editors start
            // from.
            buttonEditValue.Text = _currentInitCommand.GetDisplayValue();
            buttonEditValue.Tag = _currentInitCommand.Value;

            // The comment is copied as stored, so an empty comment stays empty unless the user
            // types one.
            textEditComment.Text = _currentInitCommand.Comment;

            // For commands marked Internal or Fixed, the boxes still show the stored states but
            // cannot be toggled. The write-back loop on closing therefore stores the same flags
            // again.
            if (_currentInitCommand.ModifySymbol == ModifySymbol.Internal || _currentInitCommand.ModifySymbol == ModifySymbol.Fixed)
            {
                checkEditInit2PreOp.Enabled = false;
                checkEditPreOp2SafeOp.Enabled = false;
                checkEditSafeOp2Op.Enabled = false;
                checkEditSafeOp2PreOp.Enabled = false;
                checkEditOp2SafeOp.Enabled = false;
            }

            //Transition
            foreach (var transitionItem in _currentInitCommand.TransitionList)
            {
                // Each transition code sets exactly one check box. Codes without a case leave
                // every box at its designer default.
                switch (transitionItem.Transition)
                {
                    case Transition.IP:
                        checkEditInit2PreOp.Checked = transitionItem.Checked;
                        break;
                    case Transition.PS:
                        checkEditPreOp2SafeOp.Checked = transitionItem.Checked;
                        break;
                    case Transition.SO:
                        checkEditSafeOp2Op.Checked = transitionItem.Checked;
                        break;
                    case Transition.SI:
                        checkEditSafeOp2PreOp.Checked = transitionItem.Checked;
                        break;
                    case Transition.OS:
                        checkEditOp2SafeOp.Checked = transitionItem.Checked;
                        break;
                    default:
                        break;
                }
            }
        }



        /// <summary>
        /// 初始化新增模式畫面
        /// </summary>
        private void InitialAddUi()
        {
            // Add mode binds the filtered dictionary to the tree and seeds the fields from the
            // first row, so the fields never start empty.
            this.Text = UserInterface.AddStartupParameter;




            //TreeListControl
            treeListCoEObjectDic.BeginUpdate();

            // View models are built before binding, and the tree only lists what
            // CreateViewModelList kept.
            _viewController.CreateViewModelList(_objectDictionary);


            // Binding happens between BeginUpdate and EndUpdate, so the tree rebuilds once instead
            // of once per row.
            treeListCoEObjectDic.DataSource = _viewController.ViewModelList;

            // Only the Name column is sized to its content; the other columns keep their designer
            // widths.
            foreach (TreeListColumn item in treeListCoEObjectDic.Columns)
            {
                if (item.FieldName == "Name")
                {
                    item.BestFit();
                }
            }

            treeListCoEObjectDic.EndUpdate();
            // Forces the tree to finish building its nodes now, so Nodes can be read just below,
            // before the form is shown.
            treeListCoEObjectDic.ForceInitialize();


            // Seeding from the first row lets OK be pressed without clicking the tree. With an
            // empty tree the fields fall back to address 0:0 and value 0.
            if (treeListCoEObjectDic.Nodes.Any())
            {
                var model = treeListCoEObjectDic.GetDataRecordByNode(treeListCoEObjectDic.Nodes.FirstNode) as ViewModel;
                if (model == null)
                {
                    // Returning here also skips checking the PS box at the end of the method.
                    return;
                }

                //識別代碼
                textEditIndex.Text = model.GetOnlyIndex;
                //文字編輯子索引
                textEditSubIndex.Text = model.SubIndex;

                //數據值
                buttonEditValue.Text = model.GetDisplayValue;
                // Tag takes the raw value while Text shows the display form. For an enum entry
                // these differ: Text holds the label and Tag holds the underlying default value.
                buttonEditValue.Tag = model.GetRealValueFromOD;

                //注釋
                textEditComment.Text = model.Name;

                // OK is enabled only for read-write entries, and FocusedNodeChanged keeps this in
                // step when the selection moves.
                if (model.ObjectBase.FlagAccess != AccessType.RW)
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
                textEditIndex.Text = "0";
                textEditSubIndex.Text = "0";
                buttonEditValue.Text = "0";
                // Tag is set to a number rather than left null, because closing with OK and
                // several editors call Tag.ToString().
                buttonEditValue.Tag = 0;
                buttonOk.Enabled = true;
            }

            // New commands start with only the PS transition checked. The user may change this,
            // but closing requires at least one box to be checked.
            checkEditPreOp2SafeOp.Checked = true;
        }


        /// <summary>
        /// 調整Cell Style
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListCoEObjectDic_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // The check uses the focused row's record. For a ViewModel row, the cell gets a
            // read-only, non-focusable text editor, so tree values can be seen but not typed into.
            var dataRecord = treeListCoEObjectDic.GetDataRecordByNode(treeListCoEObjectDic.FocusedNode);
            if (dataRecord is not ViewModel)
            {
                return;
            }

            var textEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit()
            {
                ReadOnly = true,
                AllowFocused = false,
            };
            e.RepositoryItem = textEdit;
        }

        /// <summary>
        /// 調整Cell Style
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListCoEObjectDic_ShowingEditor(object sender, CancelEventArgs e)
        {
            var dataRecord = treeListCoEObjectDic.GetDataRecordByNode(treeListCoEObjectDic.FocusedNode);
            if (dataRecord is not ViewModel)
            {
                return;
            }
            // Cancelling stops any in-place editor from opening on view-model rows. This adds to
            // the read-only repository item and to the designer's AllowEdit = false on every
            // column.
            e.Cancel = true;
        }

        /// <summary>
        /// 確定編輯 當Dialog按下OK的時候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_InitCommand_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only OK needs checks. Cancel or the window's close box passes straight through and
            // leaves every command unchanged.
            if (DialogResult != DialogResult.OK)
            {
                return;
            }

            //檢查Index的資料
            uint finalIndex = 0;
            //Index需小於0xFFFF
            if (!UIntTryParse(textEditIndex.Text, out finalIndex) || finalIndex > 0xFFFF)
            {
                // The message shows the label, the typed text and the range 0 to 0xFFFF. For
                // example, "0x10000" parses to 65536 and is refused, as is any text that does not
                // parse.
                MyRestrictMessageBox.ShowDialog(labelControlIndex.Text + " : " + String.Format(Message.XxxIsOutOfRange_Format, textEditIndex.Text, 0, 0xFFFF),
                    SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                textEditIndex.Focus();
                // Setting Cancel keeps the dialog open with focus on the faulty field, so nothing
                // below runs and no command is touched.
                e.Cancel = true;
                return;
            }

            //檢查Subindex的資料
            uint finalSubIndex = 0;
            //SubIndex需小於0xFF
            if (!UIntTryParse(textEditSubIndex.Text, out finalSubIndex) || finalSubIndex > 0xFF)
            {
                // Subindex must fit in one byte: "255" passes, while "256" or "0x100" is refused
                // with the range 0 to 0xFF.
                MyRestrictMessageBox.ShowDialog(labelControlSubIndex.Text + " : " + String.Format(Message.XxxIsOutOfRange_Format, textEditSubIndex.Text, 0, 0xFF),
                    SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                textEditSubIndex.Focus();
                e.Cancel = true;
                return;
            }

            // 檢查切換狀態
            if (!checkEditInit2PreOp.Checked && !checkEditPreOp2SafeOp.Checked && !checkEditSafeOp2Op.Checked && !checkEditSafeOp2PreOp.Checked && !checkEditOp2SafeOp.Checked)
            {
                // A command with all five transition boxes cleared is refused and the dialog stays
                // open.
                MyRestrictMessageBox.ShowDialog(Message.AtLeastTransition,
                    SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                // Focus goes to the PS box, the one add mode checks by default.
                checkEditPreOp2SafeOp.Focus();
                return;
            }


            //檢查值的資料
            if (_isEdit)
            {
                // In edit mode only value, comment and transitions are written. Tag is stored as
                // text, so a numeric 0 left by an editor becomes "0".
                _currentInitCommand.Value = buttonEditValue.Tag.ToString();
                _currentInitCommand.Comment = textEditComment.Text;

                //Transition
                foreach (var transitionItem in _currentInitCommand.TransitionList)
                {
                    // Mirrors the mapping in InitialEditUi in the other direction: each box's
                    // state goes back into its transition entry.
                    switch (transitionItem.Transition)
                    {
                        case Transition.IP:
                            transitionItem.Checked = checkEditInit2PreOp.Checked;
                            break;
                        case Transition.PS:
                            transitionItem.Checked = checkEditPreOp2SafeOp.Checked;
                            break;
                        case Transition.SO:
                            transitionItem.Checked = checkEditSafeOp2Op.Checked;
                            break;
                        case Transition.SI:
                            transitionItem.Checked = checkEditSafeOp2PreOp.Checked;
                            break;
                        case Transition.OS:
                            transitionItem.Checked = checkEditOp2SafeOp.Checked;
                            break;
                        default:
                            break;
                    }
                }

                //預設的指令被編輯後，標記為修改
                if (_initCommandBehavior.IsDefaultInitCommand(_currentInitCommand.Index, _currentInitCommand.SubIndex))
                {
                    // An edited default command becomes InterModify, unless it is already marked
                    // Add or InterAdd; those two marks are kept as they are.
                    if (_currentInitCommand.ModifySymbol != ModifySymbol.Add && _currentInitCommand.ModifySymbol != ModifySymbol.InterAdd)
                    {
                        _currentInitCommand.ModifySymbol = ModifySymbol.InterModify;
                    }
                }
            }
            else
            {
                // Add mode handles default addresses separately from other addresses. Both routes
                // end by filling and appending targetInitCommand.
                InitCommand targetInitCommand = null;
                // A default address can only be added again when every command at it is marked
                // InterDelete.
                if (_initCommandBehavior.IsDefaultInitCommand(finalIndex, finalSubIndex))
                {
                    // Gathers every entry at this address, deleted ones included. For example,
                    // 0x2000:1 might appear once, marked InterDelete.
                    var initCommands = _initCommandBehavior.InitCommands.Where(x => x.Index == finalIndex && x.SubIndex == finalSubIndex).ToList();
                    //已經包含Index了？
                    if (initCommands.Any(x => x.ModifySymbol != ModifySymbol.InterDelete))
                    {
                        // Any entry not marked InterDelete means the address is still in use, so
                        // the add is refused as a duplicate.
                        MyRestrictMessageBox.ShowDialog(Message.DuplicateIndex,
                            SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        e.Cancel = true;
                        textEditIndex.Focus();
                        return;
                    }
                    //把非目前狀態都刪掉
                    foreach (var item in initCommands.Where(x => x.ModifySymbol != ModifySymbol.InterDelete))
                    {
                        _initCommandBehavior.RemoveInitCommand(item);
                    }
                    //回復
                    targetInitCommand = initCommands.FirstOrDefault();
                    // The first gathered entry stays in the list marked InterDelete. A copy made
                    // with the InitCommand copy constructor is marked InterAdd and appended, so
                    // the list ends up holding both entries for the address.
                    targetInitCommand.ModifySymbol = ModifySymbol.InterDelete;
                    targetInitCommand = new InitCommand(targetInitCommand);
                    targetInitCommand.ModifySymbol = ModifySymbol.InterAdd;
                }
                else
                {
                    // For a non-default address, the tree's view models are searched so the new
                    // command can be tied to its dictionary object and slot.
                    ViewModel findViewModel = null;
                    //檢查是否存在
                    foreach (var item in _viewController.ViewModelList)
                    {
                        if (item.ObjectBase.Index == finalIndex && item.ObjectBase.SubIndex == finalSubIndex)
                        {
                            findViewModel = item;
                            break;
                        }
                    }
                    // An address absent from the tree is checked against every command, deleted
                    // ones included. If none is found, a command with no dictionary object and a
                    // default slot index is created.
                    if (findViewModel == null)
                    {
                        //已經包含Index了？
                        if (_initCommandBehavior.InitCommands.Any(x => x.Index == finalIndex && x.SubIndex == finalSubIndex))
                        {
                            MyRestrictMessageBox.ShowDialog(Message.DuplicateIndex,
                                SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            e.Cancel = true;
                            textEditIndex.Focus();
                            return;
                        }
                        targetInitCommand = _initCommandBehavior.CreateInitCommand(finalIndex, finalSubIndex, null, default);
                    }
                    else
                    {
                        // A tree match creates the command from that row's object and
                        // DependingSlotIndex. The tree was built without sub-entries that a
                        // non-deleted command already used.
                        targetInitCommand = _initCommandBehavior.CreateInitCommand(finalIndex, finalSubIndex, findViewModel.ObjectBase, findViewModel.DependingSlotIndex);
                    }
                }

                // The same value, comment and transition write-out as the edit path, applied here
                // to the new or copied command.
                targetInitCommand.Value = buttonEditValue.Tag.ToString();
                targetInitCommand.Comment = textEditComment.Text;

                //Transition
                foreach (var transitionItem in targetInitCommand.TransitionList)
                {
                    switch (transitionItem.Transition)
                    {
                        case Transition.IP:
                            transitionItem.Checked = checkEditInit2PreOp.Checked;
                            break;
                        case Transition.PS:
                            transitionItem.Checked = checkEditPreOp2SafeOp.Checked;
                            break;
                        case Transition.SO:
                            transitionItem.Checked = checkEditSafeOp2Op.Checked;
                            break;
                        case Transition.SI:
                            transitionItem.Checked = checkEditSafeOp2PreOp.Checked;
                            break;
                        case Transition.OS:
                            transitionItem.Checked = checkEditOp2SafeOp.Checked;
                            break;
                        default:
                            break;
                    }
                }
                // Inserting at Count appends, so a new command always ends up last in
                // InitCommands.
                _initCommandBehavior.InitCommands.Insert(_initCommandBehavior.InitCommands.Count, targetInitCommand);
            }
        }


        /// <summary>
        /// 滑鼠按下，需要更新右邊編輯介面資料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListCoEObjectDic_MouseClick(object sender, MouseEventArgs e)
        {
            // A click fills the fields from the focused row, which replaces any value picked
            // earlier with the dictionary default.
            var dataRecord = treeListCoEObjectDic.GetDataRecordByNode(treeListCoEObjectDic.FocusedNode);
            if (dataRecord is not ViewModel viewModel)
            {
                return;
            }


            //識別代碼
            textEditIndex.Text = viewModel.GetOnlyIndex;
            //文字編輯子索引
            textEditSubIndex.Text = viewModel.SubIndex;

            //數據值
            buttonEditValue.Text = viewModel.GetDisplayValue;
            buttonEditValue.Tag = viewModel.GetRealValueFromOD;

            //注釋
            textEditComment.Text = viewModel.Name;

            // Right-click opens the expand/collapse menu at the cursor; the fields are refreshed
            // before it opens.
            if (e.Button == MouseButtons.Right)
            {
                popupMenu1.ShowPopup(Cursor.Position);
            }
        }


        /// <summary>
        /// CoEObjTreeList嘗試分析字串是否含有0X，並且分析成uint
        /// </summary>
        /// <param name="s"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool UIntTryParse(string s, out uint result)
        {
            // Any "0x" or "0X" in the text, wherever it sits, switches to hexadecimal: "0x1A"
            // gives 26, while "26" alone is read as decimal 26.
            if (s.ToUpper().Contains("0X"))
            {
                try
                {
                    // Convert.ToUInt32 with base 16 accepts a leading "0x" prefix. Text with the
                    // prefix elsewhere, or a value too large for 32 bits, throws; that is reported
                    // as false with result 0.
                    result = Convert.ToUInt32(s, 16);
                    return true;
                }
                catch (Exception)
                {
                    result = 0;
                    return false;
                }
            }
            // Without the prefix the standard decimal parse runs, so "1A" fails and "65536"
            // succeeds. Range limits are left to the caller.
            return UInt32.TryParse(s, out result);
        }

        /// <summary>
        /// 確定使用者輸入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListCoEObjectDic_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking a row acts like the OK button, so the same FormClosing validation
            // runs.
            buttonOk.PerformClick();
        }


        /// <summary>
        /// 編輯Value值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditValue_Click(object sender, EventArgs e)
        {
            //設定一些編輯所需要運行的資料
            UInt32 finalIndex;
            // Only parse success is checked here; the 0xFFFF and 0xFF limits are applied when the
            // dialog closes.
            if (!UIntTryParse(textEditIndex.Text, out finalIndex))
            {
                MyRestrictMessageBox.ShowDialog("Invalid Index.",
                       SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                textEditIndex.Focus();
                return;
            }
            UInt32 finalSubIndex;
            if (!UIntTryParse(textEditSubIndex.Text, out finalSubIndex))
            {
                MyRestrictMessageBox.ShowDialog("Invalid SubIndex.",
                       SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                textEditSubIndex.Focus();
                return;
            }
            // Walks every dictionary entry, testing the object item and then its sub-items. A
            // match does not end the loop, so when several entries share the address, the last one
            // found is used.
            var enumsInfo = _objectDictionary.All();
            ObjectBase objectInfo = null;
            foreach (var item in enumsInfo)
            {
                if (item.ObjectItem.Index == finalIndex && item.ObjectItem.SubIndex == finalSubIndex)
                {
                    objectInfo = item.ObjectItem;
                    // Once the object item matches, its own sub-items are skipped and the walk
                    // moves on to the next entry.
                    continue;
                }
                if (item.ObjectSubItem.Any())
                {
                    foreach (var subItem in item.ObjectSubItem)
                    {
                        if (subItem.Index == finalIndex && subItem.SubIndex == finalSubIndex)
                        {
                            objectInfo = subItem;
                        }
                    }
                }
            }
            // Edit mode picks the editor from the command's own type. Add mode picks it from the
            // dictionary entry's array and enum data. Both modes then use the same type-name
            // checks.
            if (_isEdit)
            {
                if (objectInfo == null)
                {
                    // An address unknown to the dictionary gets the plain hex editor, seeded with
                    // the command's own default.
                    OpenEditFormByUserDefine(_currentInitCommand.DefaultValue);
                }
                else
                {
                    //如果該參數有再OD中存在，就試著抓取OD裡面的值
                    string tempStoreForUpdateObjectInfo = objectInfo.Info.DefaultValue;
                    // For a default address, the entry's DefaultValue is swapped for the default
                    // command's value while the editor runs, so the editors treat that as the
                    // default. The saved text is put back afterwards.
                    if (_initCommandBehavior.IsDefaultInitCommand(finalIndex, finalSubIndex))
                    {
                        objectInfo.Info.DefaultValue = _initCommandBehavior.GetDefaultInitCommandValue(finalIndex, finalSubIndex);
                    }


                    // Array commands with UserDefineDataType go to the plain hex editor; all other
                    // array commands use the array editor.
                    if (_currentInitCommand is InitCommandArray)
                    {
                        //檢查該arraylist是否為使用者自訂型態
                        var initCommandArray = _currentInitCommand as InitCommandArray;
                        if (initCommandArray.DataType == InitCommand.UserDefineDataType)
                        {
                            OpenEditFormByUserDefine(_currentInitCommand.DefaultValue);
                        }
                        else
                        {
                            OpenEditArrayForm(objectInfo);
                        }
                    }
                    else if (_currentInitCommand is InitCommandEnum)
                    {
                        // Enum commands get the enum editor whatever their dictionary type string
                        // says.
                        OpenEditEnumForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("STRING"))
                    {
                        // Type names are tested in a fixed order, so a type containing "STRING" is
                        // handled here before any later check.
                        OpenEditStringForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("BIT") && !objectInfo.Type.Equals("BIT"))
                    {
                        // Types that contain "BIT" but are not exactly "BIT", such as "BIT4", take
                        // the multi-bit number editor. Plain "BIT" falls through to the 1/0 editor
                        // below.
                        OpenEditBitNumberForm(objectInfo);
                    }
                    else if (objectInfo.Type.Equals("BOOL") || objectInfo.Type.Equals("BIT"))
                    {
                        OpenEditBoolBitForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("INT") && !objectInfo.Type.StartsWith("U"))
                    {
                        // Types containing "INT" are split on a leading "U": "DINT" goes to the
                        // signed editor and "UDINT" to the unsigned one.
                        OpenEditIntForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("INT") && objectInfo.Type.StartsWith("U"))
                    {
                        OpenEditUintForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("REAL"))
                    {
                        // Any type containing "REAL" matches, for example "LREAL". All remaining
                        // types fall back to the hex editor.
                        OpenEditRealForm(objectInfo);
                    }
                    else
                    {
                        OpenEditForm(objectInfo);
                    }
                    if (_initCommandBehavior.IsDefaultInitCommand(finalIndex, finalSubIndex))
                    {
                        // Puts back the saved DefaultValue, because the swap above changed the
                        // dictionary object, which the object dictionary still holds.
                        objectInfo.Info.DefaultValue = tempStoreForUpdateObjectInfo;
                    }
                }
            }
            else
            {
                if (objectInfo == null)
                {
                    // In add mode, an address with no dictionary entry starts the hex editor from
                    // "00".
                    OpenEditFormByUserDefine("00");
                }
                else
                {
                    //如果該參數有再OD中存在，就試著抓取OD裡面的值
                    string tempStoreForUpdateObjectInfo = objectInfo.Info.DefaultValue;
                    if (_initCommandBehavior.IsDefaultInitCommand(finalIndex, finalSubIndex))
                    {
                        objectInfo.Info.DefaultValue = _initCommandBehavior.GetDefaultInitCommandValue(finalIndex, finalSubIndex);
                    }

                    //如果有array index就用array index編輯
                    if (objectInfo.Info.ArrayIndexInfo.Any())
                    {
                        OpenEditArrayForm(objectInfo);
                    }
                    //如果非空，就用enum index編輯
                    else if (objectInfo.Info.EnumList.Any())
                    {
                        OpenEditEnumForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("STRING"))
                    {
                        OpenEditStringForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("BIT") && !objectInfo.Type.Equals("BIT"))
                    {
                        OpenEditBitNumberForm(objectInfo);
                    }
                    else if (objectInfo.Type.Equals("BOOL") || objectInfo.Type.Equals("BIT"))
                    {
                        OpenEditBoolBitForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("INT") && !objectInfo.Type.StartsWith("U"))
                    {
                        OpenEditIntForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("INT") && objectInfo.Type.StartsWith("U"))
                    {
                        OpenEditUintForm(objectInfo);
                    }
                    else if (objectInfo.Type.Contains("REAL"))
                    {
                        OpenEditRealForm(objectInfo);
                    }
                    else
                    {
                        OpenEditForm(objectInfo);
                    }
                    if (_initCommandBehavior.IsDefaultInitCommand(finalIndex, finalSubIndex))
                    {
                        // Restores the dictionary default that was swapped in before the editor
                        // opened.
                        objectInfo.Info.DefaultValue = tempStoreForUpdateObjectInfo;
                    }
                }
            }
        }


        /// <summary>
        /// Every Open... method follows one pattern. The editor starts from the shown text, or from
        /// Tag where the text is not the raw value. On OK, Tag receives Value and Text receives
        /// DisplayValue, with null replaced by 0 and "0". Cancel leaves both unchanged.
        /// </summary>
        private void OpenEditRealForm(ObjectBase objectInfo)
        {
            // The real-number editor starts from the displayed text together with the dictionary
            // entry.
            var form = new EditValueForm_Real(buttonEditValue.Text, objectInfo);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    // A null result becomes the integer 0, which Tag.ToString() later turns into
                    // "0".
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }




        /// <summary>
        /// 跳出Int編輯畫面
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditIntForm(ObjectBase objectInfo)
        {
            // The signed editor starts from the shown text and the entry that bounds it.
            var form = new EditValueForm_Int(buttonEditValue.Text, objectInfo);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }



        /// <summary>
        /// 跳出uint編輯畫面
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditUintForm(ObjectBase objectInfo)
        {
            // The unsigned editor, chosen for types whose names start with "U" and contain "INT".
            var form = new EditValueForm_Uint(buttonEditValue.Text, objectInfo);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// 跳出1/0編輯畫面
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditBoolBitForm(ObjectBase objectInfo)
        {
            // The 1/0 editor, used for exactly "BOOL" or "BIT".
            var form = new EditValueForm_Bool_Bit(buttonEditValue.Text, objectInfo);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// 跳出0,1,...的編輯畫面
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditBitNumberForm(ObjectBase objectInfo)
        {
            // Used for multi-bit types whose names contain "BIT" but are longer than "BIT".
            var form = new EditValueForm_BitNumber(buttonEditValue.Text, objectInfo);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// 跳出字串編輯畫面
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditStringForm(ObjectBase objectInfo)
        {
            // Used for any type name containing "STRING".
            var form = new EditValueForm_String(buttonEditValue.Text, objectInfo);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// 跳出列舉編輯畫面
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditEnumForm(ObjectBase objectInfo)
        {
            // The enum editor starts from Tag, the raw value, because Text holds the enum label
            // rather than the number.
            var form = new EditValueForm_Enum(buttonEditValue.Tag.ToString(), objectInfo);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// 跳出16進制編輯畫面
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditForm(ObjectBase objectInfo)
        {
            // Fallback editor for types that match none of the name checks.
            var form = new EditValueForm(buttonEditValue.Text, objectInfo);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// 跳出16進制編輯畫面（使用者自訂）
        /// </summary>
        /// <param name="defaultValue"></param>
        private void OpenEditFormByUserDefine(string defaultValue)
        {
            // The user-defined editor gets the raw Tag and a default chosen by the caller instead
            // of a dictionary object.
            var form = new EditValueForm(buttonEditValue.Tag.ToString(), defaultValue);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = form.Value;
                }

                if (form.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = form.DisplayValue;
                }
            }
        }

        /// <summary>
        /// 跳出陣列編輯畫面
        /// </summary>
        /// <param name="objectInfo"></param>
        private void OpenEditArrayForm(ObjectBase objectInfo)
        {
            // The stored array value is split on spaces or commas into one element per array entry.
            var arrayForm = new EditValueForm_Array(buttonEditValue.Tag.ToString().Split(' ', ',').ToList(), objectInfo, true);
            // On OK, the array editor's joined Value replaces Tag, and the next edit splits it
            // again.
            if (arrayForm.ShowDialog() == DialogResult.OK)
            {
                if (arrayForm.Value == null)
                {
                    buttonEditValue.Tag = 0;
                }
                else
                {
                    buttonEditValue.Tag = arrayForm.Value;
                }

                if (arrayForm.DisplayValue == null)
                {
                    buttonEditValue.Text = "0";
                }
                else
                {
                    buttonEditValue.Text = arrayForm.DisplayValue;
                }
            }
        }

        /// <summary>
        /// 滑鼠點下事件，根據顯示是否可編輯為否，如果否則設定為不可寫
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListCoEObjectDic_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Keeps OK enabled only while the focused row's object is read-write, matching the
            // check made when add mode opens.
            var dataRecord = treeListCoEObjectDic.GetDataRecordByNode(treeListCoEObjectDic.FocusedNode);
            if (dataRecord is not ViewModel viewModel)
            {
                return;
            }


            if (viewModel.ObjectBase.FlagAccess != AccessType.RW)
            {
                buttonOk.Enabled = false;
            }
            else
            {
                buttonOk.Enabled = true;
            }
        }

        #region DataBinding
        /// <summary>
        /// 建立物件字典畫面使用的資料
        /// </summary>
        private class ViewController
        {
            /// <summary>
            /// The same behavior object the form holds. It is read to hide addresses already used
            /// by live commands.
            /// </summary>
            private IInitCommandBehavior _initCommandBehavior;


            /// <summary>
            /// 建構式
            /// </summary>
            /// <param name="initCommandBehavior"></param>
            public ViewController(IInitCommandBehavior initCommandBehavior)
            {
                _initCommandBehavior = initCommandBehavior;
                // BindingList lets the tree data source pick up rows added by CreateViewModelList.
                ViewModelList = new BindingList<ViewModel>();
            }

            /// <summary>
            /// The tree's data source. Rows link to their parents through ID and ParentID, the
            /// TreeList default key and parent field names, since the designer sets neither.
            /// </summary>
            public BindingList<ViewModel> ViewModelList { get; }


            /// <summary>
            /// 建立View使用的Model
            /// </summary>
            /// <param name="objectDictionary"></param>
            public void CreateViewModelList(IObjectDictionary objectDictionary)
            {
                // Clearing first makes repeated calls rebuild the list instead of appending to it.
                ViewModelList.Clear();


                foreach (var oneInfo in objectDictionary.All())
                {
                    // Entries below 0x2000 are never listed: 0x1FFF is skipped and 0x2000 is kept.
                    if (oneInfo.ObjectItem.Index >= 0x2000)
                    {
                        if (oneInfo.ObjectSubItem.Any())
                        {
                            // An object with sub-items is dropped only when none of them is
                            // read-write. One writable sub-item keeps the whole object, and its
                            // read-only siblings are still listed.
                            if (oneInfo.ObjectSubItem.All(x => x.FlagAccess != AccessType.RW))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (oneInfo.ObjectItem.FlagAccess != AccessType.RW)
                            {
                                continue;
                            }
                        }

                        if (oneInfo.ObjectSubItem.Any())
                        {
                            var noneUsedSubIndex = new List<ObjectBase>();
                            foreach (var subItem in oneInfo.ObjectSubItem)
                            {
                                // A sub-item counts as used when a command not marked InterDelete
                                // sits at its index and subindex. Deleted commands therefore leave
                                // the address free to add again.
                                if (_initCommandBehavior.InitCommands.FirstOrDefault(x => (x.Index == subItem.Index && x.SubIndex == subItem.SubIndex && x.ModifySymbol != ModifySymbol.InterDelete)) == null)
                                {
                                    noneUsedSubIndex.Add(subItem);
                                }
                            }
                            // The parent row is added only when at least one sub-item is free. For
                            // example, object 0x2001 with sub-items 1 and 2, where a command uses
                            // 0x2001:1, shows a 0x2001:000 parent with one child, 0x2001:002.
                            if (noneUsedSubIndex.Any())
                            {
                                var parentId = new Guid();
                                // Parent rows pass hasSubIndex true so their Index shows ":000",
                                // and they use Guid.Empty as ParentID.
                                var viewModel = new ViewModel(oneInfo.ObjectItem, Guid.Empty, oneInfo.DependingSlotIndex, true);
                                ViewModelList.Add(viewModel);
                                parentId = viewModel.ID;
                                foreach (var item in noneUsedSubIndex)
                                {
                                    // Children point at the parent row's ID. Every row keeps the
                                    // object's DependingSlotIndex, which CreateInitCommand
                                    // receives later.
                                    var subViewModel = new ViewModel(item, parentId, oneInfo.DependingSlotIndex, false);
                                    ViewModelList.Add(subViewModel);
                                }
                            }
                        }
                        else
                        {
                            // Objects without sub-items are matched on Index alone, so a live
                            // command at any subindex of that index hides the row.
                            if (_initCommandBehavior.InitCommands.FirstOrDefault(x => (x.Index == oneInfo.ObjectItem.Index && x.ModifySymbol != ModifySymbol.InterDelete)) == null)
                            {
                                var viewModel = new ViewModel(oneInfo.ObjectItem, Guid.Empty, oneInfo.DependingSlotIndex, false);
                                ViewModelList.Add(viewModel);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        private class ViewModel
        {
            /// <summary>
            /// Whether a top-level row stands for an object with sub-items; it only changes the
            /// Index text.
            /// </summary>
            private bool _hasSubIndex;
            public ViewModel(ObjectBase oneInfo, Guid parentId, uint? dependingSlotIndex, bool hasSubIndex)
            {
                ObjectBase = oneInfo;
                ParentID = parentId;
                DependingSlotIndex = dependingSlotIndex;
                // Each row gets a fresh ID, so children can be linked to the parent created just
                // before them.
                ID = Guid.NewGuid();
                _hasSubIndex = hasSubIndex;
            }

            /// <summary>
            /// AutoGenerateField = false keeps these members out of automatically generated tree
            /// columns. The visible columns are Index, Name, Flags, Type and Value.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public Guid ParentID { get; }

            [Display(AutoGenerateField = false)]
            public Guid ID { get; }

            /// <summary>
            /// Object 0x200A with sub-items shows "0x200A:000", its subindex 5 shows "0x200A:005",
            /// and an object without sub-items shows "0x200A". ToString("X") gives upper-case hex
            /// without leading zeros, while the subindex is decimal padded to three digits.
            /// </summary>
            public string Index
            {
                get
                {
                    // An empty ParentID marks a top-level row; only those rows use _hasSubIndex.
                    if (this.ParentID == Guid.Empty)
                    {
                        if (_hasSubIndex)
                        {
                            return $"0x{ObjectBase.Index.ToString("X")}:000";
                        }
                        else
                        {
                            return $"0x{ObjectBase.Index.ToString("X")}";
                        }
                    }
                    else
                    {
                        return $"0x{ObjectBase.Index.ToString("X")}:{ObjectBase.SubIndex.ToString().PadLeft(3, '0')}";
                    }
                }
            }

            [Display(AutoGenerateField = false)]
            public string SubIndex
            {
                // Decimal text, for example "12". It goes into textEditSubIndex, whose text
                // UIntTryParse reads as decimal.
                get { return ObjectBase.SubIndex.ToString(); }
            }

            public string Name
            {
                get { return ObjectBase.Name; }
            }

            public string Flags
            {
                // Combines the PDO mapping display name with the access flag in parentheses, for
                // example ending in "(RW)".
                get { return $"{ObjectBase.PdoMapping.GetDisplayName()} ({ObjectBase.FlagAccess})"; }
            }

            public string Type
            {
                get { return ObjectBase.Type; }
            }

            public string Value
            {
                get
                {
                    // Blank defaults show "--" in the Value column; the edit fields use
                    // GetDisplayValue instead.
                    if (string.IsNullOrWhiteSpace(ObjectBase.Info.DefaultValue))
                    {
                        return "--";
                    }
                    else
                    {
                        return ObjectBase.Info.DefaultValue;
                    }
                }
            }

            /// <summary>
            /// 取得值，該值顯示在編輯介面的右邊
            /// </summary>
            [Display(AutoGenerateField = false)]
            public string GetDisplayValue
            {
                get
                {
                    //如果有enum list就選enum的第一項Default Value
                    if (ObjectBase.Info.EnumList.Any())
                    {
                        // With an enum list, the label whose value equals the default is shown.
                        // When none match, the first label is used.
                        foreach (var item in ObjectBase.Info.EnumList)
                        {
                            if (item.Value == ObjectBase.GetDefaultValue())
                            {
                                return item.Text;
                            }
                        }
                        return ObjectBase.Info.EnumList.First().Text;
                    }
                    //ArrayInfo 會有很多個東西
                    else if (ObjectBase.Info.ArrayIndexInfo.Any())
                    {
                        // Array entries join their defaults in key order with commas: keys 2 and 1
                        // holding "5" and "7" give "7,5".
                        return string.Join(",", ObjectBase.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select(x => x.Value.DefaultValue));
                    }
                    return ObjectBase.GetDefaultValue();
                }
            }



            /// <summary>
            /// 取得值，該值會存進常駐順序
            /// </summary>
            [Display(AutoGenerateField = false)]
            public string GetRealValueFromOD
            {
                get
                {
                    //ArrayInfo 會有很多個東西
                    if (ObjectBase.Info.ArrayIndexInfo.Any())
                    {
                        // The same array join as GetDisplayValue, but enums keep their raw
                        // default. This is what goes into Tag and is later stored as the command's
                        // Value; OpenEditArrayForm splits it back on commas or spaces.
                        return string.Join(",", ObjectBase.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select(x => x.Value.DefaultValue));
                    }
                    return ObjectBase.GetDefaultValue();
                }
            }


            /// <summary>
            /// 取得DataBinding用數值
            /// </summary>
            [Display(AutoGenerateField = false)]
            public string GetOnlyIndex
            {
                get
                {
                    // Index only, with no subindex part, so textEditIndex always receives "0x"
                    // text that UIntTryParse reads as hex.
                    return $"0x{ObjectBase.Index.ToString("X")}";
                }
            }

            /// <summary>
            /// Slot index copied from the dictionary entry, handed to CreateInitCommand when a new
            /// command is tied to this row.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public uint? DependingSlotIndex { get; }

            /// <summary>
            /// The dictionary object behind the row. Every other property reads from it, and access
            /// checks use its FlagAccess.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public ObjectBase ObjectBase { get; }
        }


        #endregion



        /// <summary>
        /// 展開項目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Opens every node from the right-click menu.
            treeListCoEObjectDic.ExpandAll();
        }

        /// <summary>
        /// 壓縮項目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Closes every node from the right-click menu.
            treeListCoEObjectDic.CollapseAll();
        }

        private void TreeListCoEObjectDic_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Selected nodes get the skin's selection color; other nodes keep the default
            // appearance.
            if (e.Node.Selected == true)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Owns popupMenu1 and barManager1, which receive it at creation, so Dispose releases them
        /// with it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjFlags;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjType;
        /// <summary>
        /// Carries DialogResult.Cancel and is the CancelButton, so Escape closes without
        /// validation.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton buttonCancel;
        /// <summary>
        /// Carries DialogResult.OK and is the AcceptButton, so Enter or a click closes the form
        /// through FormClosing validation.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton buttonOk;
        /// <summary>
        /// Lists the filtered dictionary rows; its events drive field filling, OK enabling and the
        /// popup menu.
        /// </summary>
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListCoEObjectDic;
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
        private DevExpress.XtraEditors.GroupControl groupControlCoEObjDic;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.PanelControl panelControl10;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.Utils.Layout.TablePanel tablePanel3;
        private DevExpress.Utils.Layout.TablePanel tablePanel5;
        private DevExpress.Utils.Layout.TablePanel tablePanel6;
        /// <summary>
        /// Its text editor is hidden, so the value can only change through the editors opened on
        /// click.
        /// </summary>
        private DevExpress.XtraEditors.ButtonEdit buttonEditValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjValue;
        private TextEditWithHexDecSwitch textEditSubIndex;
        /// <summary>
        /// Hex/decimal switching inputs; the constructor puts Index in hex and SubIndex in decimal.
        /// </summary>
        private TextEditWithHexDecSwitch textEditIndex;
        /// <summary>
        /// Right-click menu holding the expand and collapse items.
        /// </summary>
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpand;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapse;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container only on explicit disposal, then lets the base form
            // release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a four-row layout (address and value fields, transition boxes, dictionary tree,
        /// OK and Cancel) and wires every event handler that this class defines.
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

        #endregion
    }
}
