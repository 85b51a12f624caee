/*
 * Shows the general environment settings as a two-column tree list and copies them to and from the
 * shared EnvironmentSettingInfo.Instance.GeneralInfo. The constructor first loads each setting
 * from the shared instance into a private GeneralInfo. ViewController then wraps that object's
 * rows in ViewModel items bound to the list, so cell edits write straight into the private rows.
 * CustomNodeCellEdit picks an editor for each row: a lookup combo for theme and display-mode rows,
 * and a check box for plain rows. Save copies the private values back to the shared instance, and
 * SetDefault rebinds the list to rows reset to their defaults.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Obledex.Diagram.Shared.Forms.EnvironmentSetting
{
    [EnvironmentSettingAttribute(TabSortIndex ="0")]
    internal sealed class UserControl_TabGeneral : DevExpress.XtraEditors.XtraUserControl, IEnvironmentSetting
    {
        /// <summary>
        /// Builds and rebuilds the bound row list from one GeneralInfo, and keeps that object so
        /// GetDefault can later reset the same row instances.
        /// </summary>
        private sealed class ViewController
        {
            private readonly GeneralInfo _generalInfo;

            public ViewController(GeneralInfo generalInfo)
            {
                _generalInfo = generalInfo;
                // The list is created before InitViewModel runs, because InitViewModel clears and
                // refills it rather than making a new one.
                ViewModelList = new BindingListEx<ViewModel>();
                InitViewModel(generalInfo);
            }

            public BindingListEx<ViewModel> ViewModelList { get; }

            public void InitViewModel(GeneralInfo generalInfo)
            {
                // Change notifications stay off while the list is cleared and refilled, so the
                // bound tree list is not told about each single add; they are turned back on at
                // the end.
                ViewModelList.RaiseListChangedEvents = false;
                ViewModelList.Clear();
                // One row is made for each enum value that has a case, in the order GetEnumList
                // returns them; values that fall to default get no row. Skin and DisplayMode
                // become combo rows whose choices are every value of their own enum, and the other
                // three become plain rows.
                foreach (var item in EnumExtension.GetEnumList<EnvironmentSettingGeneralInfo>())
                {
                    switch (item)
                    {
                        case EnvironmentSettingGeneralInfo.NeedToAttachmentFileWhenSaving:

                            ViewModelList.Add(new ViewModel() { RawData = generalInfo.AddRow(item) });
                            break;

                        case EnvironmentSettingGeneralInfo.Skin:
                            var themeStyleList = EnumExtension.GetEnumList<EnvironmentSettingThemeStyle>();
                            ViewModelList.Add(new ViewModel() { RawData = generalInfo.AddComboboxRow(item, themeStyleList) });
                            break;

                        case EnvironmentSettingGeneralInfo.EnablePromptConfirmation:
                            ViewModelList.Add(new ViewModel() { RawData = generalInfo.AddRow(item) });
                            break;

                        case EnvironmentSettingGeneralInfo.EnableLastFormPosition:
                            ViewModelList.Add(new ViewModel() { RawData = generalInfo.AddRow(item) });
                            break;

                        case EnvironmentSettingGeneralInfo.DisplayMode:
                            var displayModeList = EnumExtension.GetEnumList<UiDisplayMode>();
                            ViewModelList.Add(new ViewModel() { RawData = generalInfo.AddComboboxRow(item, displayModeList) });
                            break;
                        default:
                            break;
                    }
                }
                ViewModelList.RaiseListChangedEvents = true;
            }

            /// <summary>
            /// Returns a new list instead of refilling ViewModelList. Each row found by name has
            /// its Value overwritten in place with the default, so the private GeneralInfo already
            /// holds the defaults before any Save. A name with no row (null) is skipped.
            /// </summary>
            public BindingListEx<ViewModel> GetDefault()
            {
                var viewModelList = new BindingListEx<ViewModel>();
                foreach (var item in EnumExtension.GetEnumList<EnvironmentSettingGeneralInfo>())
                {
                    var generalRow = _generalInfo.GetGeneralRowByName(item);
                    if (generalRow != null)
                    {
                        generalRow.Value = _generalInfo.GetRowDefault(item);
                        var viewModel = new ViewModel() { RawData = generalRow };
                        viewModelList.Add(viewModel);
                    }
                }
                return viewModelList;
            }
        }

        /// <summary>
        /// The item the tree list binds to: DisplayName feeds the first column, and DisplayValue
        /// reads and writes RawData.Value directly, so there is no separate copy to keep in sync.
        /// </summary>
        private class ViewModel
        {
            /// <summary>
            /// Uses the row's TypeName, which is the same text the check-box caption uses.
            /// </summary>
            public string DisplayName => RawData.TypeName.GetDisplayName();

            public object DisplayValue
            {
                get => RawData.Value;
                set => RawData.Value = value;
            }

            public IGeneralRow RawData { get; set; }
        }

        public UserControl_TabGeneral()
        {
            this.InitializeComponent();
            // The group caption is set from resources inside InitializeComponent, so this line
            // must come after that call.
            this.NodeName = this.groupControl1.Text;
            // This is a working copy; values written here reach the shared settings only when Save
            // runs.
            this._generalInfo = new GeneralInfo(true);
            // Must run before the ViewController is built, because InitViewModel takes its rows
            // from the values loaded here.
            this.GetEnvironmentSetting();
            this._viewController = new ViewController(this._generalInfo);
            this.treeListParameterSetting.DataSource = this._viewController.ViewModelList;
            this.treeListParameterSetting.CustomNodeCellEdit += this.TreeListParameterSetting_CustomNodeCellEdit;
        }

        UserControl_TabGeneral.ViewController _viewController;

        GeneralInfo _generalInfo;

        public string NodeName { get; set; }

        public void SetDefault()
        {
            // The editor handler is unhooked from ClearNodes until the new DataSource is set, then
            // hooked again. Afterwards the tree list is bound to the list returned by GetDefault,
            // not to ViewModelList.
            this.treeListParameterSetting.BeginUnboundLoad();
            this.treeListParameterSetting.CustomNodeCellEdit -= this.TreeListParameterSetting_CustomNodeCellEdit;
            this.treeListParameterSetting.ClearNodes();
            this.treeListParameterSetting.DataSource = this._viewController.GetDefault();
            this.treeListParameterSetting.CustomNodeCellEdit += this.TreeListParameterSetting_CustomNodeCellEdit;
            this.treeListParameterSetting.EndUnboundLoad();
        }

        /// <summary>
        /// Writes each setting from the private GeneralInfo into the shared instance. The three
        /// flags go through AddRow with their value, and Skin and DisplayMode go through
        /// SetComboboxRow. Enum values that have no case are not written.
        /// </summary>
        public void Save()
        {
            var generalInfoList = EnumExtension.GetEnumList<EnvironmentSettingGeneralInfo>();
            foreach (var item in generalInfoList)
            {
                switch (item)
                {
                    case EnvironmentSettingGeneralInfo.NeedToAttachmentFileWhenSaving:
                        EnvironmentSettingInfo.Instance.GeneralInfo.AddRow(item, _generalInfo.NeedToAttachmentFileWhenSaving);
                        break;

                    case EnvironmentSettingGeneralInfo.EnablePromptConfirmation:
                        EnvironmentSettingInfo.Instance.GeneralInfo.AddRow(item, _generalInfo.EnablePromptConfirmation);
                        break;

                    case EnvironmentSettingGeneralInfo.EnableLastFormPosition:
                        EnvironmentSettingInfo.Instance.GeneralInfo.AddRow(item, _generalInfo.EnableLastFormPosition);
                        break;

                    case EnvironmentSettingGeneralInfo.Skin:
                        EnvironmentSettingInfo.Instance.GeneralInfo.SetComboboxRow(item, _generalInfo.Skin);
                        break;

                    case EnvironmentSettingGeneralInfo.DisplayMode:
                        EnvironmentSettingInfo.Instance.GeneralInfo.SetComboboxRow(item, _generalInfo.DisplayMode);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Works like Save in the other direction, inside the splash screen: the same five settings
        /// are read from the shared instance into the private GeneralInfo.
        /// </summary>
        private void GetEnvironmentSetting()
        {
            MySplashScreenManager.ShowForm();
            var generalInfoList = EnumExtension.GetEnumList<EnvironmentSettingGeneralInfo>();
            foreach (var item in generalInfoList)
            {
                switch (item)
                {
                    case EnvironmentSettingGeneralInfo.NeedToAttachmentFileWhenSaving:
                        _generalInfo.AddRow(item, EnvironmentSettingInfo.Instance.GeneralInfo.NeedToAttachmentFileWhenSaving);
                        break;

                    case EnvironmentSettingGeneralInfo.EnablePromptConfirmation:
                        _generalInfo.AddRow(item, EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation);
                        break;

                    case EnvironmentSettingGeneralInfo.EnableLastFormPosition:
                        _generalInfo.AddRow(item, EnvironmentSettingInfo.Instance.GeneralInfo.EnableLastFormPosition);
                        break;

                    case EnvironmentSettingGeneralInfo.Skin:
                        _generalInfo.SetComboboxRow(item, EnvironmentSettingInfo.Instance.GeneralInfo.Skin);
                        break;

                    case EnvironmentSettingGeneralInfo.DisplayMode:
                        _generalInfo.SetComboboxRow(item, EnvironmentSettingInfo.Instance.GeneralInfo.DisplayMode);
                        break;

                    default:
                        break;
                }
            }
            MySplashScreenManager.CloseForm();
        }


        #region Event Handler

        private void UC_ParameterSetting_Load(object sender, System.EventArgs e)
        {
            // Hides the row indicator column on the left side of the tree list.
            this.treeListParameterSetting.OptionsView.ShowIndicator = false;
        }

        /// <summary>
        /// Runs for each cell to choose its editor; a new repository item is created on every call.
        /// </summary>
        private void TreeListParameterSetting_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            var viewModel = treeListParameterSetting.GetDataRecordByNode(e.Node) as ViewModel;
            string fieldName = e.Column.FieldName;
            // Every column other than the value column, which here is the DisplayName column, gets
            // a read-only text editor that cannot take focus.
            if (fieldName != "DisplayValue")
            {
                var itemTextEdit = new RepositoryItemTextEdit()
                {
                    AllowFocused = false,
                    ReadOnly = true,
                };
                e.RepositoryItem = itemTextEdit;
                return;
            }

            if (fieldName == "DisplayValue")
            {
                // Checks run in order: theme-style combo row, then display-mode combo row, then
                // plain GeneralRow. Both combo cases fill a single-click lookup with the enum
                // values keyed by display name, with text typing hidden. A row that matches none
                // of these keeps the default editor.
                var generalComboboxInfo = viewModel.RawData as GeneralComboboxRow<EnvironmentSettingThemeStyle>;
                if (generalComboboxInfo != null)
                {
                    var repositoryItemLookUpEdit = new RepositoryItemLookUpEdit()
                    {
                        ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.SingleClick,
                        TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor
                    };
                    var displayItemList = generalComboboxInfo.DisplayItemList.ToKeyValuePairListByDisplayName();
                    UtilityView.SetLookUpEditAsComboBox(repositoryItemLookUpEdit, displayItemList);
                    e.RepositoryItem = repositoryItemLookUpEdit;
                    return;
                }

                var generalDisplayModeInfo = viewModel.RawData as GeneralComboboxRow<UiDisplayMode>;
                if (generalDisplayModeInfo != null)
                {
                    var repositoryItemLookUpEdit = new RepositoryItemLookUpEdit()
                    {
                        ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.SingleClick,
                        TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor
                    };
                    var displayItemList = generalDisplayModeInfo.DisplayItemList.ToKeyValuePairListByDisplayName();
                    UtilityView.SetLookUpEditAsComboBox(repositoryItemLookUpEdit, displayItemList);
                    e.RepositoryItem = repositoryItemLookUpEdit;
                    return;
                }

                var generalInfo = viewModel.RawData as GeneralRow;
                if (generalInfo != null)
                {
                    // Plain rows are check boxes with a centred glyph and a right-aligned caption
                    // showing the setting's display name.
                    var repositoryItemCheckEdit = new RepositoryItemCheckEdit()
                    {
                        Caption = generalInfo.TypeName.GetDisplayName(),
                        GlyphAlignment = DevExpress.Utils.HorzAlignment.Center,
                    };
                    repositoryItemCheckEdit.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                    e.RepositoryItem = repositoryItemCheckEdit;
                    return;
                }
            }
        }

        private void TreeListParameterSetting_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // The designer turns off EnableAppearanceFocusedRow, so this handler is what marks the
            // focused row, using the skin's selected colour.
            if (e.Node.Focused)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }

        private void SimpleButton_SetDefault_Click(object sender, System.EventArgs e)
        {
            // Defaults are applied only if the user answers Yes; any other answer leaves the list
            // unchanged.
            var dialogResult = MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.SetDefaultConfirm, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (dialogResult == DialogResult.Yes)
            {
                SetDefault();
            }
        }
        #endregion

        private DevExpress.XtraEditors.GroupControl groupControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private MyRestrictTreeList treeListParameterSetting;
        private TreeListColumn treeListColumn1;
        private TreeListColumn treeListColumn2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SimpleButton simpleButton_SetDefault;

        /// <summary>
        /// Column one binds DisplayName and cannot be edited. Column two binds DisplayValue, which
        /// is the field name TreeListParameterSetting_CustomNodeCellEdit compares against.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_TabGeneral));
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.treeListParameterSetting = new MyRestrictTreeList();
            this.treeListColumn1 = new TreeListColumn();
            this.treeListColumn2 = new TreeListColumn();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButton_SetDefault = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListParameterSetting)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.treeListParameterSetting, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // treeListParameterSetting
            // 
            this.treeListParameterSetting.Columns.AddRange(new TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2});
            resources.ApplyResources(this.treeListParameterSetting, "treeListParameterSetting");
            this.treeListParameterSetting.Name = "treeListParameterSetting";
            this.treeListParameterSetting.OptionsCustomization.AllowColumnMoving = false;
            this.treeListParameterSetting.OptionsCustomization.AllowFilter = false;
            this.treeListParameterSetting.OptionsCustomization.AllowSort = false;
            this.treeListParameterSetting.OptionsMenu.EnableColumnMenu = false;
            this.treeListParameterSetting.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListParameterSetting.OptionsNavigation.UseTabKey = false;
            this.treeListParameterSetting.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.treeListParameterSetting.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListParameterSetting.NodeCellStyle += new GetCustomNodeCellStyleEventHandler(this.TreeListParameterSetting_NodeCellStyle);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "DisplayName";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "DisplayValue";
            this.treeListColumn2.Name = "treeListColumn2";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleButton_SetDefault, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // simpleButton_SetDefault
            // 
            resources.ApplyResources(this.simpleButton_SetDefault, "simpleButton_SetDefault");
            this.simpleButton_SetDefault.Name = "simpleButton_SetDefault";
            this.simpleButton_SetDefault.Click += new System.EventHandler(this.SimpleButton_SetDefault_Click);
            // 
            // UserControl_TabGeneral
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl1);
            this.Name = "UserControl_TabGeneral";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.UC_ParameterSetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListParameterSetting)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
