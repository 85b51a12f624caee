/*
 * Edits the master node of an EtherCAT network in a DevExpress WinForms control: model name,
 * user-defined name, comment, sync cycle time and download-notify flag, plus a button to pick
 * another master module. The constructor reads the UI options, builds the designer layout, then
 * swaps the designed lookup editor for a spin editor in the same table cell. Data bindings are
 * created only in Init, which runs on Load, and ClearDataBindings removes them again in Dispose.
 * The nested ViewModel wraps the network's master node, checks cycle times against the network's
 * list and re-raises the node's changes as its own notifications.
 */
using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms;
using PelreLin.DranoVel.Network.EtherCAT;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
    internal sealed class UserControl_General_Master : XtraUserControl, ICaption, ISkinChangeable
    {
        /// <summary>
        /// Created in the constructor; every binding and the change-master button go through it.
        /// </summary>
        private readonly ViewModel _viewModel;
        /// <summary>
        /// Copied once from UiParameters and read only in Init, so they fix the layout for the life
        /// of the control.
        /// </summary>
        private readonly bool _canEditMasterNodeName;
        private readonly bool _canShowCycleTime;
        private readonly bool _enableDownloadNotify;

        /// <summary>
        /// Only one of these two is created in Init, chosen by _canEditMasterNodeName; the other
        /// stays null.
        /// </summary>
        private TextEdit _textEditUserDefinedName;
        private LabelControl _labelControlUserDefinedName;
        /// <summary>
        /// Takes over the table cell (column 4, row 3) that the designer gave lookUpEditCycleTime.
        /// </summary>
        private SpinEdit _spinEditCycleTime;

        private System.ComponentModel.IContainer components;
        private DevExpress.Utils.Layout.TablePanel tablePanelMain;
        private LabelControl labelControl4;
        private LabelControl labelControlCycleTime;
        private LabelControl labelControl2;
        private LookUpEdit lookUpEditCycleTime;
        private LabelControl labelControlModelName;
        private CheckEdit checkEditDownloadNotify;
        private MemoEdit memoEditComment;
        private LabelControl labelControl5;
        private SimpleButton simpleButtonChangeMasterDevice;
        private LabelControl labelControlSelectMasterNode;

        public UserControl_General_Master(Network.EtherCAT.Network network, UiParameters uiParameters = null)
        {
            // The view model subscribes to the master node's PropertyChanged here, before any
            // control exists.
            _viewModel = new ViewModel(network);

            // With no parameters given, the defaults of a new UiParameters apply.
            if (uiParameters == null)
            {
                uiParameters = new UiParameters();
            }

            _canEditMasterNodeName = uiParameters.CanEditMasterNodeName;
            _canShowCycleTime = uiParameters.ShowEditAreaMasterCycleTime;
            _enableDownloadNotify = uiParameters.EnableDownloadNotify;

            // Must run first: it creates tablePanelMain and lookUpEditCycleTime, which the steps
            // below rearrange.
            InitializeComponent();

            SuspendLayout();

            _spinEditCycleTime = new SpinEdit();
            _spinEditCycleTime.Name = "_spinEditCycleTime";
            _spinEditCycleTime.Properties.Appearance.Options.UseTextOptions = true;
            _spinEditCycleTime.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            _spinEditCycleTime.Properties.IsFloatValue = false;
            // Integer-only input; the values the user can reach come from the Spin handler, not
            // from a fixed increment.
            _spinEditCycleTime.Properties.MaskSettings.Set("mask", "d");
            _spinEditCycleTime.Properties.ValidateOnEnterKey = true;
            _spinEditCycleTime.Properties.ReadOnly = false;
            _spinEditCycleTime.Spin += SpinEditCycleTime_Spin;

            // The lookup editor leaves the layout but is still bound to CycleTime in Init, so it
            // keeps tracking the same value out of sight.
            tablePanelMain.Controls.Remove(lookUpEditCycleTime);
            tablePanelMain.Controls.Add(_spinEditCycleTime);
            tablePanelMain.SetColumn(_spinEditCycleTime, 4);
            tablePanelMain.SetRow(_spinEditCycleTime, 3);

            ResumeLayout(false);
        }

        public string Caption => UserInterface.General;

        public void ChangeSkin()
        {

        }

        public void UpdateFocus(UiState uiState)
        {
            // Any state other than Disabled enables the control; Disabled also disables every
            // child editor.
            Enabled = (uiState != UiState.Disabled);
        }

        /// <summary>
        /// Steps through the network's CycleTimes list instead of adding or subtracting one.
        /// Example with {1000, 2000, 4000}: at 2000 (index 1) spin up gives 4000, and spin up at
        /// 4000 stays at 4000. If the current value is not in the list, IndexOf gives -1: spin up
        /// jumps to the first entry, while spin down leaves -1 and the guard below changes nothing.
        /// </summary>
        private void SpinEditCycleTime_Spin(object sender, DevExpress.XtraEditors.Controls.SpinEventArgs e)
        {
            SpinEdit spinEdit = sender as SpinEdit;

            int idx = _viewModel.CycleTimes.IndexOf(Convert.ToUInt32(spinEdit.Value));

            if (e.IsSpinUp && idx < _viewModel.CycleTimes.Count - 1)
            {
                idx++;
            }

            if (!e.IsSpinUp && idx > 0)
            {
                idx--;
            }

            if (idx >= 0 && idx < _viewModel.CycleTimes.Count())
            {
                spinEdit.Value = Convert.ToDecimal(_viewModel.CycleTimes[idx]);
            }

            // Marks the spin as handled so the editor's own increment does not run on top of the
            // list step.
            e.Handled = true;
        }

        /// <summary>
        /// Drops every binding and the PropertyChanged subscription, so the view model no longer
        /// reaches back into this control once it is disposed.
        /// </summary>
        private void ClearDataBindings()
        {
            _spinEditCycleTime.DataBindings.Clear();
            lookUpEditCycleTime.DataBindings.Clear();
            checkEditDownloadNotify.DataBindings.Clear();
            labelControlModelName.DataBindings.Clear();
            _textEditUserDefinedName.DataBindings.Clear();
            memoEditComment.DataBindings.Clear();
            labelControlSelectMasterNode.DataBindings.Clear();
            simpleButtonChangeMasterDevice.DataBindings.Clear();
            _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Called from the Load handler, so the bindings attach to the final layout built in the
        /// constructor.
        /// </summary>
        private void Init()
        {
            labelControlModelName.DataBindings.Add("Text", _viewModel, nameof(ViewModel.ModelName), false, DataSourceUpdateMode.OnPropertyChanged);
            memoEditComment.DataBindings.Add("Text", _viewModel, nameof(ViewModel.Comment), false, DataSourceUpdateMode.OnPropertyChanged);

            if (_canEditMasterNodeName)
            {
                _textEditUserDefinedName = new TextEdit();
                _textEditUserDefinedName.Dock = DockStyle.Fill;
                _textEditUserDefinedName.Name = "textEditUserDefinedName";
                // The node name is limited to 20 characters.
                _textEditUserDefinedName.Properties.MaxLength = 20;
                _textEditUserDefinedName.Properties.ValidateOnEnterKey = true;

                tablePanelMain.Controls.Add(_textEditUserDefinedName);
                tablePanelMain.SetRow(_textEditUserDefinedName, 1);
                tablePanelMain.SetColumn(_textEditUserDefinedName, 4);

                // OnValidation writes the name to the master node only when the editor validates
                // (leaving it or pressing Enter), not on every keystroke.
                _textEditUserDefinedName.DataBindings.Add("EditValue", _viewModel, nameof(ViewModel.UserDefinedName), false, DataSourceUpdateMode.OnValidation);
            }
            else
            {
                _labelControlUserDefinedName = new LabelControl();
                _labelControlUserDefinedName.Name = "labelControlDefinedName";
                _labelControlUserDefinedName.Dock = DockStyle.Fill;

                tablePanelMain.Controls.Add(_labelControlUserDefinedName);
                tablePanelMain.SetRow(_labelControlUserDefinedName, 1);
                tablePanelMain.SetColumn(_labelControlUserDefinedName, 4);

                _labelControlUserDefinedName.DataBindings.Add("Text", _viewModel, nameof(ViewModel.UserDefinedName), false, DataSourceUpdateMode.OnPropertyChanged);
            }

            if (_canShowCycleTime)
            {
                // Pairs each cycle time with its text for the lookup editor; this fills the
                // control's _cycleTimes field, not the view model's.
                _cycleTimes = _viewModel.CycleTimes.Select(e => new KeyValuePair<uint, string>(e, e.ToString())).ToArray();
                SolsaVel.Common.Utility.UtilityView.SetLookUpEditAsComboBox(lookUpEditCycleTime, _cycleTimes);

                // Typing is disabled, so the spin buttons and the list-stepping handler are the
                // only way to change the value.
                this._spinEditCycleTime.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

                // With a single allowed cycle time there is nothing to step to, so the editor is
                // read-only.
                if (_cycleTimes.Count == 1)
                {
                    this._spinEditCycleTime.Properties.ReadOnly = true;
                }

                // Both editors bind to the same CycleTime property, whose setter validates the
                // value before it reaches the master node.
                _spinEditCycleTime.DataBindings.Add("EditValue", _viewModel, nameof(ViewModel.CycleTime), false, DataSourceUpdateMode.OnPropertyChanged);
                lookUpEditCycleTime.DataBindings.Add("EditValue", _viewModel, nameof(ViewModel.CycleTime), false, DataSourceUpdateMode.OnPropertyChanged);
            }
            else
            {
                labelControlCycleTime.Visible = false;
                lookUpEditCycleTime.Visible = false;
                _spinEditCycleTime.Visible = false;
            }

            // DownloadNotify maps to the master node's IsDisableAllSlaves flag.
            checkEditDownloadNotify.DataBindings.Add("EditValue", _viewModel, nameof(ViewModel.DownloadNotify), false, DataSourceUpdateMode.OnPropertyChanged);
            if (!_enableDownloadNotify)
            {
                // When the option is not enabled, the checkbox still shows the bound value but
                // cannot be changed.
                checkEditDownloadNotify.Enabled = false;
            }

            // Visibility of the change-master label and button is driven both by this handler and
            // by the Visible bindings below.
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;
            labelControlSelectMasterNode.DataBindings.Add(nameof(labelControlSelectMasterNode.Visible), _viewModel, nameof(ViewModel.CanChangeMasterDevice), false, DataSourceUpdateMode.OnPropertyChanged);
            simpleButtonChangeMasterDevice.DataBindings.Add(nameof(simpleButtonChangeMasterDevice.Visible), _viewModel, nameof(ViewModel.CanChangeMasterDevice), false, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void CheckEditDownloadNotify_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // Warns when the box is being ticked; e.Cancel is not set, so the change still goes
            // through after the message.
            if ((bool)e.NewValue)
            {
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.EcatDisableSlaveWhileDownload,
                    SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.CanChangeMasterDevice))
            {
                // Applies the new CanChangeMasterDevice value straight to both controls when the
                // view model reports it.
                labelControlSelectMasterNode.Visible = _viewModel.CanChangeMasterDevice;
                simpleButtonChangeMasterDevice.Visible = _viewModel.CanChangeMasterDevice;
            }
        }

        private void SimpleButtonChangeMasterDevice_Click(object sender, EventArgs e)
        {
            // The result may come from a network delegate, so it is checked for null as well as
            // for being empty.
            var candidates = _viewModel.GetMasterCandidates();

            if (candidates.IsNullOrEmpty())
            {
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.EcatCandidatesEmpty,
                    SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }

            // The dialog gets SelectedCpuModule as a callback and hands the chosen module back
            // through it.
            Form_SelectCpuModule form_SelectCpuModule = new Form_SelectCpuModule(SelectedCpuModule, candidates);
            form_SelectCpuModule.ShowDialog();
        }

        private void SelectedCpuModule(ModuleBase moduleBase)
        {
            // Passes the choice to the network; the master node's later IsMasterModuleExists
            // notification then updates the button's visibility.
            _viewModel.SetMasterModuleBase(moduleBase);
        }

        private void UserControl_General_Master_Load(object sender, EventArgs e)
        {
            Init();
        }

        protected override void Dispose(bool disposing)
        {
            // Bindings are cleared only on an explicit dispose while the designer container
            // exists.
            if (disposing && (components != null))
            {
                ClearDataBindings();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 10-column, 7-row table panel with labels and editors in fixed cells;
        /// texts and sizes come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_General_Master));
            this.tablePanelMain = new DevExpress.Utils.Layout.TablePanel();
            this.simpleButtonChangeMasterDevice = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlSelectMasterNode = new DevExpress.XtraEditors.LabelControl();
            this.memoEditComment = new DevExpress.XtraEditors.MemoEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditCycleTime = new DevExpress.XtraEditors.LookUpEdit();
            this.labelControlModelName = new DevExpress.XtraEditors.LabelControl();
            this.checkEditDownloadNotify = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControlCycleTime = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanelMain)).BeginInit();
            this.tablePanelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditComment.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditCycleTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDownloadNotify.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanelMain
            // 
            this.tablePanelMain.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 35.39F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 118F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 400F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 37.4F)});
            this.tablePanelMain.Controls.Add(this.simpleButtonChangeMasterDevice);
            this.tablePanelMain.Controls.Add(this.labelControlSelectMasterNode);
            this.tablePanelMain.Controls.Add(this.memoEditComment);
            this.tablePanelMain.Controls.Add(this.labelControl5);
            this.tablePanelMain.Controls.Add(this.lookUpEditCycleTime);
            this.tablePanelMain.Controls.Add(this.labelControlModelName);
            this.tablePanelMain.Controls.Add(this.checkEditDownloadNotify);
            this.tablePanelMain.Controls.Add(this.labelControl4);
            this.tablePanelMain.Controls.Add(this.labelControlCycleTime);
            this.tablePanelMain.Controls.Add(this.labelControl2);
            resources.ApplyResources(this.tablePanelMain, "tablePanelMain");
            this.tablePanelMain.Name = "tablePanelMain";
            this.tablePanelMain.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 15F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 32F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 38F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // simpleButtonChangeMasterDevice
            // 
            this.tablePanelMain.SetColumn(this.simpleButtonChangeMasterDevice, 4);
            resources.ApplyResources(this.simpleButtonChangeMasterDevice, "simpleButtonChangeMasterDevice");
            this.simpleButtonChangeMasterDevice.Name = "simpleButtonChangeMasterDevice";
            this.tablePanelMain.SetRow(this.simpleButtonChangeMasterDevice, 4);
            this.simpleButtonChangeMasterDevice.Click += new System.EventHandler(this.SimpleButtonChangeMasterDevice_Click);
            // 
            // labelControlSelectMasterNode
            // 
            this.tablePanelMain.SetColumn(this.labelControlSelectMasterNode, 2);
            resources.ApplyResources(this.labelControlSelectMasterNode, "labelControlSelectMasterNode");
            this.labelControlSelectMasterNode.Name = "labelControlSelectMasterNode";
            this.tablePanelMain.SetRow(this.labelControlSelectMasterNode, 4);
            // 
            // memoEditComment
            // 
            this.tablePanelMain.SetColumn(this.memoEditComment, 7);
            this.tablePanelMain.SetColumnSpan(this.memoEditComment, 2);
            resources.ApplyResources(this.memoEditComment, "memoEditComment");
            this.memoEditComment.Name = "memoEditComment";
            this.tablePanelMain.SetRow(this.memoEditComment, 3);
            this.tablePanelMain.SetRowSpan(this.memoEditComment, 3);
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl5.Appearance.Font")));
            this.labelControl5.Appearance.Options.UseFont = true;
            this.tablePanelMain.SetColumn(this.labelControl5, 6);
            this.tablePanelMain.SetColumnSpan(this.labelControl5, 2);
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            this.tablePanelMain.SetRow(this.labelControl5, 2);
            // 
            // lookUpEditCycleTime
            // 
            this.tablePanelMain.SetColumn(this.lookUpEditCycleTime, 4);
            resources.ApplyResources(this.lookUpEditCycleTime, "lookUpEditCycleTime");
            this.lookUpEditCycleTime.Name = "lookUpEditCycleTime";
            this.lookUpEditCycleTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditCycleTime.Properties.Buttons"))))});
            this.lookUpEditCycleTime.Properties.NullText = resources.GetString("lookUpEditCycleTime.Properties.NullText");
            this.tablePanelMain.SetRow(this.lookUpEditCycleTime, 3);
            // 
            // labelControlModelName
            // 
            this.tablePanelMain.SetColumn(this.labelControlModelName, 4);
            resources.ApplyResources(this.labelControlModelName, "labelControlModelName");
            this.labelControlModelName.Name = "labelControlModelName";
            this.tablePanelMain.SetRow(this.labelControlModelName, 2);
            // 
            // checkEditDownloadNotify
            // 
            this.tablePanelMain.SetColumn(this.checkEditDownloadNotify, 6);
            this.tablePanelMain.SetColumnSpan(this.checkEditDownloadNotify, 3);
            resources.ApplyResources(this.checkEditDownloadNotify, "checkEditDownloadNotify");
            this.checkEditDownloadNotify.Name = "checkEditDownloadNotify";
            this.checkEditDownloadNotify.Properties.Caption = resources.GetString("checkEditDownloadNotify.Properties.Caption");
            this.tablePanelMain.SetRow(this.checkEditDownloadNotify, 1);
            this.checkEditDownloadNotify.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.CheckEditDownloadNotify_EditValueChanging);
            // 
            // labelControl4
            // 
            this.tablePanelMain.SetColumn(this.labelControl4, 2);
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            this.tablePanelMain.SetRow(this.labelControl4, 2);
            // 
            // labelControlCycleTime
            // 
            this.tablePanelMain.SetColumn(this.labelControlCycleTime, 2);
            resources.ApplyResources(this.labelControlCycleTime, "labelControlCycleTime");
            this.labelControlCycleTime.Name = "labelControlCycleTime";
            this.tablePanelMain.SetRow(this.labelControlCycleTime, 3);
            // 
            // labelControl2
            // 
            this.tablePanelMain.SetColumn(this.labelControl2, 2);
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            this.tablePanelMain.SetRow(this.labelControl2, 1);
            // 
            // UserControl_General_Master
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tablePanelMain);
            this.Name = "UserControl_General_Master";
            this.Load += new System.EventHandler(this.UserControl_General_Master_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanelMain)).EndInit();
            this.tablePanelMain.ResumeLayout(false);
            this.tablePanelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditComment.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditCycleTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDownloadNotify.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Filled in Init only when cycle times are shown; it stays null otherwise.
        /// </summary>
        private System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<uint, string>> _cycleTimes;

        /// <summary>
        /// Binding source over the master node; PropertyObservable supplies OnPropertyChanged.
        /// </summary>
        internal class ViewModel : PropertyObservable
        {
            private readonly Network.EtherCAT.Network _network;
            private System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<uint, string>> _cycleTimes;

            /// <summary>
            /// Backing fields for the visibility flags; CanChangeMasterDevice reads and writes
            /// visibleChangeMasterDevice as well.
            /// </summary>
            bool visibleSelectMasterNode;
            bool visibleChangeMasterDevice;

            public ViewModel(Network.EtherCAT.Network network)
            {
                _network = network;
                // This subscription lets the view model forward DeviceName, UserDefinedName and
                // IsMasterModuleExists changes to the bindings.
                _network.MasterNode.PropertyChanged += MasterNode_PropertyChanged;
            }

            /// <summary>
            /// Read-only; its change notification is raised from MasterNode_PropertyChanged when
            /// DeviceName changes.
            /// </summary>
            public string ModelName => _network.MasterNode.DeviceName;

            public string UserDefinedName
            {
                get { return _network.MasterNode.UserDefinedName; }
                set
                {
                    // The notification is raised even if the value is unchanged; the node's own
                    // UserDefinedName event is forwarded again by the handler below.
                    _network.MasterNode.UserDefinedName = value;
                    OnPropertyChanged(nameof(UserDefinedName));
                }
            }

            public string Comment
            {
                get { return _network.MasterNode.Comment; }
                set
                {
                    _network.MasterNode.Comment = value;
                    OnPropertyChanged(nameof(Comment));
                }
            }

            /// <summary>
            /// A value equal to the current one does nothing. A value missing from CycleTimes is
            /// still accepted if it lies between the list's minimum and maximum. Example with
            /// {1000, 2000, 4000}: 3000 is stored, while 5000 shows an error naming 1000 and 4000
            /// and leaves the node unchanged.
            /// </summary>
            public uint CycleTime
            {
                get => _network.MasterNode.SyncCycleTime;
                set
                {
                    if (_network.MasterNode.SyncCycleTime != value)
                    {
                        if (!_network.CycleTimes.Contains(value))
                        {
                            uint maxCycleTime = _network.CycleTimes.Max();
                            uint minCycleTime = _network.CycleTimes.Min();

                            if (maxCycleTime < value || minCycleTime > value)
                            {
                                SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(String.Format("Available cycle time range should be in the range of {0} and {1}.",
                                    minCycleTime.ToString(), maxCycleTime.ToString()), SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                // Leaves without storing the value or raising a notification.
                                return;
                            }
                        }

                        _network.MasterNode.SyncCycleTime = value;
                        OnPropertyChanged(nameof(CycleTime));
                    }
                }
            }

            /// <summary>
            /// The network's list is exposed directly; it drives the spin steps, the lookup items
            /// and the range check.
            /// </summary>
            public ReadOnlyCollection<uint> CycleTimes => _network.CycleTimes;

            public bool DownloadNotify
            {
                get { return _network.MasterNode.IsDisableAllSlaves; }
                set
                {
                    _network.MasterNode.IsDisableAllSlaves = value;
                    OnPropertyChanged(nameof(DownloadNotify));
                }
            }

            public bool VisibleSelectMasterNode
            {
                get => visibleSelectMasterNode;
                set
                {
                    visibleSelectMasterNode = value;
                    OnPropertyChanged(nameof(VisibleSelectMasterNode));
                }
            }

            public bool VisibleChangeMasterDevice
            {
                get => visibleChangeMasterDevice;
                set
                {
                    visibleChangeMasterDevice = value;
                    OnPropertyChanged(nameof(VisibleChangeMasterDevice));
                }
            }

            /// <summary>
            /// Shares its backing field with VisibleChangeMasterDevice. The private setter also
            /// sets both visibility properties, so one change raises three notifications. It stays
            /// false until the master node first reports IsMasterModuleExists.
            /// </summary>
            public bool CanChangeMasterDevice
            {
                get => visibleChangeMasterDevice;
                private set
                {
                    visibleChangeMasterDevice = value;
                    VisibleSelectMasterNode = value;
                    VisibleChangeMasterDevice = value;
                    OnPropertyChanged(nameof(CanChangeMasterDevice));
                }
            }

            /// <summary>
            /// The network's delegate is optional; when it is not set, an empty sequence is
            /// returned.
            /// </summary>
            internal IEnumerable<(int Node, int Slot, ModuleBase ModuleBase)> GetMasterCandidates()
            {
                if (_network.GetMasterCandidates != null)
                {
                    return _network.GetMasterCandidates();
                }

                return Enumerable.Empty<(int Node, int Slot, ModuleBase ModuleBase)>();
            }

            internal void SetMasterModuleBase(ModuleBase moduleBase)
            {
                _network.SetMasterModuleBase(moduleBase);
            }

            private void MasterNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Events from a sender other than a NodeInfo_ECAT_Master are ignored.
                if (!(sender is NodeInfo_ECAT_Master masterNode)) { return; }

                switch (e.PropertyName)
                {
                    case nameof(_network.MasterNode.IsMasterModuleExists):
                        // The master device can be changed only while no master module exists.
                        if (_network.MasterNode.IsMasterModuleExists)
                        {
                            CanChangeMasterDevice = false;
                        }
                        else
                        {
                            CanChangeMasterDevice = true;
                        }
                        break;

                    case nameof(_network.MasterNode.DeviceName):
                        // ModelName has no setter, so the node's DeviceName change is re-raised
                        // under ModelName for its label binding.
                        OnPropertyChanged(nameof(ModelName));
                        break;
                    case nameof(_network.MasterNode.UserDefinedName):
                        OnPropertyChanged(nameof(UserDefinedName));
                        break;
                }
            }
        }
    }
}
