/*
 * Chooses the DevExpress repository editor for each cell of a parameter row in a TreeList. Both
 * overloads first route by column: UserComment gets a writable text editor, SetValue and Default
 * go on to a switch on the row's ControlType, and every other column gets a read-only text editor.
 * The first overload receives the row as an argument; the second looks it up from the node and can
 * also give MappingAddress a button editor. Each call builds a fresh repository item and assigns
 * it to e.RepositoryItem, while an early return leaves the grid's default editor in place.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Define.Enum;
using System.Text;
using SolsaVel.ViewModel.ParameterControl.Base;

namespace SolsaVel.ViewModel;

public abstract partial class VM_ParameterSetting
{
    /// <summary>
    /// 在 Form_ParameterSetting 執行此 method
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <param name="parameterSetting"></param>
    public void CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e, VM_ParameterSetting parameterSetting)
    {
        // Only TreeList senders are handled; any other sender returns without an editor. The typed
        // variable is captured by the change handlers built further down.
        if (sender is not TreeList treeListParameterSetting)
            return;

        // FieldName is the bound property name, so the cases below compare it with nameof(...) and
        // keep matching if a property is renamed.
        string fieldName = e.Column.FieldName;

        switch (fieldName)
        {
                #region 需隱藏，避免被拿來編輯
            // This overload returns here without assigning e.RepositoryItem, so the MappingAddress
            // cell keeps the TreeList's default editor and never gets the mapping button that the
            // other overload offers.
            case nameof(MappingAddress):
                return;
                #endregion

            // Comments are the one column that stays writable regardless of IsEnabled or
            // ControlType.
            case nameof(UserComment):
                // 需設為可編輯
                RepositoryItemTextEdit repositoryItemMultiLineTextEdit = new()
                {
                    AllowFocused = false,
                    ReadOnly = false
                };
                e.RepositoryItem = repositoryItemMultiLineTextEdit;
                return;

            #region ~不能改 SetValue & Default~
            // 125 只要不是讀寫欄位都設為不可ReadOnly
            // User Comment也要能編輯
            case nameof(SetValue):
            // Both SetValue and Default fall through to the ControlType switch. There, only
            // SetValue can become editable; Default lands in each "else" branch as read-only,
            // except for Label, where both columns are read-only.
            case nameof(Default):
                break;
            default:
                // Name, Unit, Minimum, Maximum and every other column not listed above end here as
                // read-only text, and the ControlType switch is skipped.
                RepositoryItemTextEdit repositoryItem125 = new()
                {
                    AllowFocused = false,
                    ReadOnly = true
                };
                e.RepositoryItem = repositoryItem125;
                return;
                #endregion
        }

        // ControlType has a protected setter and is filled in by derived rows. A value with no
        // matching case below leaves e.RepositoryItem unset.
        ControlType controlType = parameterSetting.ControlType;

        switch (controlType)
        {
                #region TextBox
            case ControlType.TextBox:

                if (fieldName == nameof(SetValue))
                {
                    RepositoryItemTextEdit? repositoryItemTextEdit = null;
                    // FieldType picks the encoding and byte limit of the paste-aware editor. For
                    // example, with Size 10, Unicode and Default both allow 20 bytes, while
                    // String3 allows 10 ASCII bytes and hides the typed characters.
                    switch (parameterSetting.FieldType)
                    {
                        case FieldType.TextEdit_UnicodeString:
                            repositoryItemTextEdit = new PasteHandlerRepositoryItemTextEdit() { Encoding = Encoding.Unicode, MaxByteLength = parameterSetting.DdfParameterValue.Size * 2 };
                            break;
                        case FieldType.TextEdit_String:
                        case FieldType.String2:
                            repositoryItemTextEdit = new PasteHandlerRepositoryItemTextEdit() { Encoding = Encoding.Default, MaxByteLength = parameterSetting.DdfParameterValue.Size * 2 };
                            break;
                        case FieldType.String3:
                            repositoryItemTextEdit = new PasteHandlerRepositoryItemTextEdit() { Encoding = Encoding.ASCII, MaxByteLength = parameterSetting.DdfParameterValue.Size, UseSystemPasswordChar = true };
                            break;
                        default:
                            // Any other FieldType gets a regex mask built from the row's EditMask.
                            // The constructor sets this to ".*", so any text is accepted unless a
                            // derived row narrows it.
                            repositoryItemTextEdit = new RepositoryItemTextEdit();
                            repositoryItemTextEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                            repositoryItemTextEdit.Mask.EditMask = parameterSetting.EditMask;
                            // With this set to false, the mask only governs typing; the cell still
                            // displays the raw value.
                            repositoryItemTextEdit.Mask.UseMaskAsDisplayFormat = false;
                            repositoryItemTextEdit.Mask.ShowPlaceHolders = this.ShowPlaceHolders;
                            // AutoComplete and ShowPlaceHolders are virtual members read from this
                            // instance, so a derived class can turn mask completion or
                            // placeholders off.
                            if (AutoComplete == false)
                                repositoryItemTextEdit.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.None;
                            break;
                    }

                    // Editability follows IsEnabled, which is DdfParameterValue.Enabled. A
                    // disabled row therefore cannot take focus and is drawn with the read-only
                    // appearance.
                    repositoryItemTextEdit.ReadOnly = !parameterSetting.IsEnabled;
                    repositoryItemTextEdit.AllowFocused = !repositoryItemTextEdit.ReadOnly;
                    repositoryItemTextEdit.UseReadOnlyAppearance = !parameterSetting.IsEnabled;

                    e.RepositoryItem = repositoryItemTextEdit;
                }
                else // SetValue以外欄位一律不可編輯
                {
                    RepositoryItemTextEdit repositoryItem = new()
                    {
                        AllowFocused = false,
                        ReadOnly = true
                    };
                    e.RepositoryItem = repositoryItem;
                }
                break;
            #endregion

            #region Label
            // Labels are display-only for both SetValue and Default, whatever IsEnabled says;
            // IsCellEditable also returns false for a Label's SetValue.
            case ControlType.Label:

                // 不論初衷原因為何，呼叫此函數的最末端將不會再檢查Value有否超出上下限。因為程式認為Value超出或低於上下限值，理應在參數被設置為Enabled與幾下來產生的Value連動事件，依此邏輯此函數不須再檢查參數值域。
                RepositoryItemTextEdit repositoryItemTextEdit1 = new RepositoryItemTextEdit();
                repositoryItemTextEdit1.AllowFocused = false;
                repositoryItemTextEdit1.ReadOnly = true;
                repositoryItemTextEdit1.UseReadOnlyAppearance = true;

                // Password fields show '*' in place of each character, because the value is never
                // edited here.
                if (parameterSetting.FieldType == FieldType.Password)
                    repositoryItemTextEdit1.PasswordChar = '*';

                e.RepositoryItem = repositoryItemTextEdit1;
                break;
            #endregion

            #region ComboBox
            case ControlType.ComboBox:

                if (fieldName == nameof(SetValue))
                {
                    RepositoryItemComboBox repositoryItemComboBox = new RepositoryItemComboBox();
                    // A single click opens the list, and DisableTextEditor limits the cell to the
                    // listed items.
                    repositoryItemComboBox.ShowDropDown = ShowDropDown.SingleClick; // 設定為Click後不需再多按下拉式箭頭，看起來會比較合理
                    repositoryItemComboBox.ReadOnly = !parameterSetting.IsEnabled;
                    repositoryItemComboBox.TextEditStyle = TextEditStyles.DisableTextEditor; // 設定為True後使用者就不能再亂打

                    // Binding DataSource的情況下，因為使用者不能更改ComboBox選項內容，所以使用以下顯示DisplayValue方式
                    //      解決之前在ComboBox中選項無法排序的問題。

                    // 這與以前的DDE方式有關，我們希望保留原本的DDE字串內容到parameterSetting.DisplayValues。
                    // parameterSetting.DisplayValues只做為顯示用，因為原始：
                    // Value: 1	DisplayValue: auto2 SetValue: 1 → ComboBox內容會是"10 → 01"，我們會修改為auto2 → 1，讓人可以直接理解並做設置。
                    repositoryItemComboBox.Items.AddRange(parameterSetting.DisplayValues);
                    // PostEditor writes the chosen item, a string from DisplayValues, into the
                    // bound row straight away, and EndCurrentEdit commits it. Without this, the
                    // selection could stay in the editor until focus leaves the cell.
                    // BeginUpdate/EndUpdate hold back repainting while this happens.
                    repositoryItemComboBox.EditValueChanged += (ss, ee) =>
                    {
                        treeListParameterSetting.BeginUpdate();
                        // 解決在第五階LabelX的ComboBox可修改，但不存值的問題
                        treeListParameterSetting.PostEditor();
                        treeListParameterSetting.EndCurrentEdit();
                        treeListParameterSetting.EndUpdate();
                    };

                    e.RepositoryItem = repositoryItemComboBox;
                }
                else // SetValue以外欄位一律不可編輯
                {
                    RepositoryItemTextEdit repositoryItem = new()
                    {
                        AllowFocused = false,
                        ReadOnly = true,
                        UseReadOnlyAppearance = true
                    };
                    e.RepositoryItem = repositoryItem;
                }

                break;
            #endregion ComboBox

            #region CheckBox
            case ControlType.CheckBox:
                // The commit-on-change handler is attached before the column is checked, so it is
                // also present on read-only Default check boxes.
                RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();

                checkEdit.EditValueChanged += (ss, ee) =>
                {
                    treeListParameterSetting.BeginUpdate();
                    // 解決在第五階LabelX的ComboBox可修改，但不存值的問題
                    treeListParameterSetting.PostEditor();
                    treeListParameterSetting.EndCurrentEdit();
                    treeListParameterSetting.EndUpdate();
                };

                if (fieldName == nameof(SetValue))
                    checkEdit.ReadOnly = !parameterSetting.IsEnabled;
                else // SetValue以外欄位一律不可編輯
                    checkEdit.ReadOnly = true;

                // The base LabelName is an empty string, so a caption with the glyph aligned left
                // appears only for derived rows that supply a name.
                if (!string.IsNullOrWhiteSpace(parameterSetting.LabelName))
                {
                    checkEdit.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
                    checkEdit.Caption = parameterSetting.LabelName;
                }

                // ★ 只有在該項參數有被User設置過後，三階以下所有對應到該項參數的「SetValue」欄才會顯示黃色
                //   設置過的判斷為「SetValue」!=「Default」
                if (fieldName == nameof(SetValue) && parameterSetting.IsEnabled && parameterSetting.SetValue.ToString().Equals(parameterSetting.Default.ToString()) == false)
                {
                    // An enabled SetValue check box whose text differs from Default, for example
                    // "True" against "False", is tinted with HAS_EDITED. Both values must be
                    // non-null for the ToString comparison to run.
                    checkEdit.LookAndFeel.UseDefaultLookAndFeel = false;
                    checkEdit.LookAndFeel.SkinMaskColor = AutoColorDefine.FromSkin.HAS_EDITED;
                }

                e.RepositoryItem = checkEdit;

                break;
            #endregion

            #region ButtonEdit
            case ControlType.ButtonEdit:

                if (fieldName == nameof(SetValue))
                {
                    // The Click handler is wired only when the button is editable. It forwards to
                    // the virtual ButtonEditSettingValue_Click, which does nothing in this base
                    // class.
                    RepositoryItemButtonEdit repositoryItemButtonEdit = new RepositoryItemButtonEdit();

                    repositoryItemButtonEdit.ReadOnly = !parameterSetting.IsEnabled;
                    if (repositoryItemButtonEdit.ReadOnly is false)
                        repositoryItemButtonEdit.Click += (ss, ee) =>
                        {
                            ButtonEditSettingValue_Click(ss, ee);
                        };

                    e.RepositoryItem = repositoryItemButtonEdit;
                }
                else // SetValue以外欄位一律不可編輯
                {
                    RepositoryItemTextEdit repositoryItem = new()
                    {
                        AllowFocused = false,
                        ReadOnly = true,
                        UseReadOnlyAppearance = true
                    };
                    e.RepositoryItem = repositoryItem;
                }

                break;
                #endregion
        }
    }

    /// <summary>
    /// 在 Item_ParameterSetting 執行此 method
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <param name="moduleIsAbleToSetParamMapping"></param>
    public void CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e, bool moduleIsAbleToSetParamMapping)
    {
        // This overload gets its row from the node's data record rather than from an argument.
        if (sender is not TreeList treeListParameterSetting)
            return;

        VM_ParameterSetting parameterSetting = treeListParameterSetting.GetDataRecordByNode(e.Node) as VM_ParameterSetting;
        // A node whose record is not a VM_ParameterSetting, or has no record, gets no custom
        // editor.
        if (parameterSetting is null)
            return;

        string fieldName = e.Column.FieldName;

        switch (fieldName)
        {
            case nameof(MappingAddress):
                // [Case01] Module 使用者不能設定此參數的 Mapping 
                //          -> Not Editable
                // [Case02] 此參數設定了參數預設值
                //          -> Not Editable
                // 100% 覆版
                if (!moduleIsAbleToSetParamMapping ||
                    !parameterSetting.CanSetParameterMapping)
                    return;

                // This point is reached only when both the module and the row allow mapping;
                // CanSetParameterMapping is true unless a derived row overrides it. A disabled row
                // still shows the button editor, but read-only.
                RepositoryItemButtonEdit buttonEditParamMappingAddress = new()
                {
                    ReadOnly = !parameterSetting.IsEnabled
                };
                // As with the value button, the mapping click handler is attached only to editable
                // instances, and the base handler is empty.
                if (buttonEditParamMappingAddress.ReadOnly is false)
                    buttonEditParamMappingAddress.Click += ButtonEditParamMappingAddress_Click;
                e.RepositoryItem = buttonEditParamMappingAddress;

                return;

            case nameof(UserComment):
                // 需設為可編輯
                RepositoryItemTextEdit repositoryItemMultiLineTextEdit = new()
                {
                    AllowFocused = false,
                    ReadOnly = false
                };
                e.RepositoryItem = repositoryItemMultiLineTextEdit;
                return;

            // 125 只要不是讀寫欄位都設為不可ReadOnly
            // 4.0.89.4都不准修改
            case nameof(SetValue):
            case nameof(Default):
                break;
            default:
                // Every column other than mapping, comment, SetValue and Default is read-only text
                // here too.
                RepositoryItemTextEdit repositoryItem125 = new()
                {
                    AllowFocused = false,
                    ReadOnly = true
                };
                e.RepositoryItem = repositoryItem125;
                return;
        }

        ControlType controlType = parameterSetting.ControlType;

        switch (controlType)
        {
            #region TextBox
            case ControlType.TextBox:

                // The text editor path matches the first overload, except that the default branch
                // below sets only the mask type and EditMask.
                if (fieldName == nameof(SetValue))
                {
                    RepositoryItemTextEdit? repositoryItemTextEdit = null;
                    switch (parameterSetting.FieldType)
                    {
                        case FieldType.TextEdit_UnicodeString:
                            repositoryItemTextEdit = new PasteHandlerRepositoryItemTextEdit() { Encoding = Encoding.Unicode, MaxByteLength = parameterSetting.DdfParameterValue.Size * 2 };
                            break;
                        case FieldType.TextEdit_String:
                        case FieldType.String2:
                            repositoryItemTextEdit = new PasteHandlerRepositoryItemTextEdit() { Encoding = Encoding.Default, MaxByteLength = parameterSetting.DdfParameterValue.Size * 2 };
                            break;
                        case FieldType.String3:
                            repositoryItemTextEdit = new PasteHandlerRepositoryItemTextEdit() { Encoding = Encoding.ASCII, MaxByteLength = parameterSetting.DdfParameterValue.Size, UseSystemPasswordChar = true };
                            break;
                        default:
                            // UseMaskAsDisplayFormat, ShowPlaceHolders and AutoComplete are left
                            // at the editor's defaults in this overload, so the ShowPlaceHolders
                            // and AutoComplete overrides have no effect on this path.
                            repositoryItemTextEdit = new RepositoryItemTextEdit();
                            repositoryItemTextEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                            repositoryItemTextEdit.Mask.EditMask = parameterSetting.EditMask;
                            break;
                    }

                    repositoryItemTextEdit.ReadOnly = !parameterSetting.IsEnabled;
                    repositoryItemTextEdit.AllowFocused = !repositoryItemTextEdit.ReadOnly;
                    repositoryItemTextEdit.UseReadOnlyAppearance = !parameterSetting.IsEnabled;

                    e.RepositoryItem = repositoryItemTextEdit;
                }
                else // SetValue以外欄位一律不可編輯
                {
                    RepositoryItemTextEdit repositoryItem = new()
                    {
                        AllowFocused = false,
                        ReadOnly = true
                    };
                    e.RepositoryItem = repositoryItem;
                }
                break;
            #endregion

            #region Label
            // As in the first overload, labels are never editable and password values are masked
            // with '*'.
            case ControlType.Label:

                // 不論初衷原因為何，呼叫此函數的最末端將不會再檢查Value有否超出上下限。因為程式認為Value超出或低於上下限值，理應在參數被設置為Enabled與幾下來產生的Value連動事件，依此邏輯此函數不須再檢查參數值域。
                RepositoryItemTextEdit repositoryItemTextEdit1 = new RepositoryItemTextEdit();
                repositoryItemTextEdit1.AllowFocused = false;
                repositoryItemTextEdit1.ReadOnly = true;
                repositoryItemTextEdit1.UseReadOnlyAppearance = true;

                if (parameterSetting.FieldType == FieldType.Password)
                    repositoryItemTextEdit1.PasswordChar = '*';

                e.RepositoryItem = repositoryItemTextEdit1;
                break;
            #endregion

            #region ComboBox
            case ControlType.ComboBox:

                if (fieldName == nameof(SetValue))
                {
                    RepositoryItemComboBox repositoryItemComboBox = new RepositoryItemComboBox();
                    repositoryItemComboBox.ShowDropDown = ShowDropDown.SingleClick; // 設定為Click後不需再多按下拉式箭頭，看起來會比較合理
                    repositoryItemComboBox.ReadOnly = !parameterSetting.IsEnabled;
                    repositoryItemComboBox.TextEditStyle = TextEditStyles.DisableTextEditor; // 設定為True後使用者就不能再亂打

                    // Binding DataSource的情況下，因為使用者不能更改ComboBox選項內容，所以使用以下顯示DisplayValue方式
                    //      解決之前在ComboBox中選項無法排序的問題。

                    // 這與以前的DDE方式有關，我們希望保留原本的DDE字串內容到parameterSetting.DisplayValues。
                    // parameterSetting.DisplayValues只做為顯示用，因為原始：
                    // Value: 1	DisplayValue: auto2 SetValue: 1 → ComboBox內容會是"10 → 01"，我們會修改為auto2 → 1，讓人可以直接理解並做設置。
                    repositoryItemComboBox.Items.AddRange(parameterSetting.DisplayValues);
                    // The selection is posted and committed at once so that it reaches the bound
                    // row without waiting for the cell to lose focus.
                    repositoryItemComboBox.EditValueChanged += (ss, ee) =>
                    {
                        treeListParameterSetting.BeginUpdate();
                        // 解決在第五階LabelX的ComboBox可修改，但不存值的問題
                        treeListParameterSetting.PostEditor();
                        treeListParameterSetting.EndCurrentEdit();
                        treeListParameterSetting.EndUpdate();
                    };

                    e.RepositoryItem = repositoryItemComboBox;
                }
                else // SetValue以外欄位一律不可編輯
                {
                    RepositoryItemTextEdit repositoryItem = new()
                    {
                        AllowFocused = false,
                        ReadOnly = true,
                        UseReadOnlyAppearance = true
                    };
                    e.RepositoryItem = repositoryItem;
                }

                break;
            #endregion ComboBox

            #region CheckBox
            case ControlType.CheckBox:
                RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();

                // This handler is attached regardless of column and commits the check state as
                // soon as it changes.
                checkEdit.EditValueChanged += (ss, ee) =>
                {
                    treeListParameterSetting.BeginUpdate();
                    // 解決在第五階LabelX的ComboBox可修改，但不存值的問題
                    treeListParameterSetting.PostEditor();
                    treeListParameterSetting.EndCurrentEdit();
                    treeListParameterSetting.EndUpdate();
                };

                if (fieldName == nameof(SetValue))
                    checkEdit.ReadOnly = !parameterSetting.IsEnabled;
                else // SetValue以外欄位一律不可編輯
                    checkEdit.ReadOnly = true;

                if (!string.IsNullOrWhiteSpace(parameterSetting.LabelName))
                {
                    checkEdit.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
                    checkEdit.Caption = parameterSetting.LabelName;
                }

                // ★ 只有在該項參數有被User設置過後，三階以下所有對應到該項參數的「SetValue」欄才會顯示黃色
                //   設置過的判斷為「SetValue」!=「Default」
                if (fieldName == nameof(SetValue) && parameterSetting.IsEnabled && parameterSetting.SetValue.ToString().Equals(parameterSetting.Default.ToString()) == false)
                {
                    checkEdit.LookAndFeel.UseDefaultLookAndFeel = false;
                    checkEdit.LookAndFeel.SkinMaskColor = AutoColorDefine.FromSkin.HAS_EDITED;
                }

                e.RepositoryItem = checkEdit;

                break;
            #endregion

            #region ButtonEdit
            case ControlType.ButtonEdit:

                if (fieldName == nameof(SetValue))
                {
                    RepositoryItemButtonEdit repositoryItemButtonEdit = new RepositoryItemButtonEdit();

                    repositoryItemButtonEdit.ReadOnly = !parameterSetting.IsEnabled;
                    // When the row is disabled, the button editor is read-only and no click
                    // handler is attached, so clicking does nothing.
                    if (repositoryItemButtonEdit.ReadOnly is false)
                        repositoryItemButtonEdit.Click += (ss, ee) =>
                        {
                            ButtonEditSettingValue_Click(ss, ee);
                        };

                    e.RepositoryItem = repositoryItemButtonEdit;
                }
                else // SetValue以外欄位一律不可編輯
                {
                    RepositoryItemTextEdit repositoryItem = new()
                    {
                        AllowFocused = false,
                        ReadOnly = true,
                        UseReadOnlyAppearance = true
                    };
                    e.RepositoryItem = repositoryItem;
                }

                break;
                #endregion
        }
    }

}
