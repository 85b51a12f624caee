/*
 * Shows the master node's general settings and binds each editor to a property of
 * `_network.MasterNode`. The constructor reads the UI flags and puts a `SpinEdit` in the
 * designer's cycle-time cell (column 4, row 3) in place of the lookup editor. `Init` runs on
 * `Load`, adds either an editable name box or a read-only name label, and wires the bindings and
 * the `PropertyChanged` handler. `Dispose` calls `ClearDataBindings`, which removes those bindings
 * and that handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.ECAT.NetworkView.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using HorzAlignment = DevExpress.Utils.HorzAlignment;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage
{
    internal sealed partial class UserControl_General_Master : XtraUserControl, ICaption, ISkinChangeable
    {
        /// <summary>
        /// Copied from `UiParameters` once in the constructor and read in `Init` to decide which
        /// editors appear and whether they are enabled.
        /// </summary>
        private readonly Network _network;
        private readonly bool _canEditMasterNodeName;
        private readonly bool _canShowCycleTime;
        private readonly bool _enableDownloadNotify;
        /// <summary>
        /// Only one of these two is created in `Init`, depending on `_canEditMasterNodeName`, so
        /// the text box may be null during cleanup.
        /// </summary>
        private TextEdit _textEditUserDefinedName;
        private LabelControl _labelControlUserDefinedName;
        private SpinEdit _spinEditCycleTime;
        /// <summary>
        /// Pairs each allowed cycle time with its decimal text, for example 1000 with "1000"; built
        /// only when the cycle time is shown.
        /// </summary>
        private System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<uint, string>> _cycleTimes;

        public UserControl_General_Master(Network network, UiParameters uiParameters = null)
        {
            _network = network;

            // A null argument falls back to a default `UiParameters`, so the flags below take its
            // default values.
            if (uiParameters == null)
            {
                uiParameters = new UiParameters();
            }

            _canEditMasterNodeName = uiParameters.CanEditMasterNodeName;
            _canShowCycleTime = uiParameters.ShowEditAreaMasterCycleTime;
            _enableDownloadNotify = uiParameters.EnableDownloadNotify;

            // Must run before the cycle-time swap below, because it creates `tablePanelMain` and
            // `lookUpEditCycleTime`.
            InitializeComponent();

            SuspendLayout();
            _spinEditCycleTime = new SpinEdit
            {
                Name = "_spinEditCycleTime",
            };
            _spinEditCycleTime.Properties.Appearance.Options.UseTextOptions = true;
            _spinEditCycleTime.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            // Integer-only values with a digits mask, since the spinner holds whole cycle-time
            // values from `_network.CycleTimes`.
            _spinEditCycleTime.Properties.IsFloatValue = false;
            _spinEditCycleTime.Properties.MaskSettings.Set("mask", "d");
            _spinEditCycleTime.Properties.ValidateOnEnterKey = true;
            _spinEditCycleTime.Spin += SpinEditCycleTime_Spin;
            // The spinner takes the lookup's cell. The lookup field stays and is still bound and
            // cleared later, but it is no longer in the panel.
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

        public void UpdateFocus()
        {
        }

        /// <summary>
        /// Each spin moves to the neighbouring entry in `_network.CycleTimes` instead of adding a
        /// fixed step. With [1000, 2000, 4000], spinning up from 2000 gives index 2, which is 4000,
        /// and spinning up again stays at 4000. A value not in the list gives index -1: spinning up
        /// goes to index 0, and spinning down leaves the value unchanged.
        /// </summary>
        private void SpinEditCycleTime_Spin(object sender, SpinEventArgs e)
        {
            var spin = sender as SpinEdit;
            var currentIndex = _network.CycleTimes.IndexOf((uint)spin.Value);
            if (e.IsSpinUp && currentIndex < _network.CycleTimes.Count - 1)
            {
                currentIndex += 1;
            }

            if (!e.IsSpinUp && currentIndex > 0)
            {
                currentIndex -= 1;
            }

            if (currentIndex >= 0 && currentIndex < _network.CycleTimes.Count())
            {
                spin.Value = _network.CycleTimes[currentIndex];
            }

            // Marks the spin as handled so the editor does not also apply its own increment.
            e.Handled = true;
        }

        private void ClearDataBindings()
        {
            // Each binding holds a reference to `MasterNode`. Clearing them and removing the
            // handler stops the node from keeping this control alive or updating it after
            // disposal.
            _spinEditCycleTime.DataBindings.Clear();
            lookUpEditCycleTime.DataBindings.Clear();
            checkEditDownloadNotify.DataBindings.Clear();
            labelControlModelName.DataBindings.Clear();
            _textEditUserDefinedName?.DataBindings.Clear();
            memoEditComment.DataBindings.Clear();

            _network.MasterNode.PropertyChanged -= MasterNode_PropertyChanged;
        }

        /// <summary>
        /// Called from `Load`, so the bindings and dynamic controls are created only once the
        /// control loads, not in the constructor.
        /// </summary>
        private void Init()
        {
            // `OnPropertyChanged` writes each edit back to `MasterNode` as soon as the control's
            // property changes.
            labelControlModelName.DataBindings.Add("Text", _network.MasterNode, nameof(_network.MasterNode.DeviceName), false, DataSourceUpdateMode.OnPropertyChanged);
            memoEditComment.DataBindings.Add("Text", _network.MasterNode, nameof(_network.MasterNode.Comment), false, DataSourceUpdateMode.OnPropertyChanged);
            if (_canEditMasterNodeName)
            {
                _textEditUserDefinedName = new TextEdit
                {
                    Dock = DockStyle.Fill,
                    Name = "textEditUserDefinedName",
                };
                // The name is limited to 20 characters. `OnValidation` writes `UserDefinedName`
                // only when the editor validates, which Enter also triggers because of
                // `ValidateOnEnterKey`.
                _textEditUserDefinedName.Properties.MaxLength = 20;
                _textEditUserDefinedName.Properties.ValidateOnEnterKey = true;
                tablePanelMain.Controls.Add(_textEditUserDefinedName);
                tablePanelMain.SetRow(_textEditUserDefinedName, 1);
                tablePanelMain.SetColumn(_textEditUserDefinedName, 4);
                _textEditUserDefinedName.DataBindings.Add("EditValue", _network.MasterNode, nameof(_network.MasterNode.UserDefinedName), false, DataSourceUpdateMode.OnValidation);
            }
            else
            {
                // Without edit permission, the same grid cell shows the name as a label bound
                // one-way to `UserDefinedName`.
                _labelControlUserDefinedName = new LabelControl
                {
                    Name = "labelControlDefinedName",
                    Dock = DockStyle.Fill,
                };
                tablePanelMain.Controls.Add(_labelControlUserDefinedName);
                tablePanelMain.SetRow(_labelControlUserDefinedName, 1);
                tablePanelMain.SetColumn(_labelControlUserDefinedName, 4);
                _labelControlUserDefinedName.DataBindings.Add("Text", _network.MasterNode, nameof(_network.MasterNode.UserDefinedName), false, DataSourceUpdateMode.OnPropertyChanged);
            }

            if (_canShowCycleTime)
            {
                _cycleTimes = _network.CycleTimes
                    .Select(e => new System.Collections.Generic.KeyValuePair<uint, string>(e, e.ToString())).ToArray();
                lookUpEditCycleTime.SetLookUpEditAsComboBox(_cycleTimes);
                // Both cycle-time editors bind to `SyncCycleTime`, so a change written through
                // either one is reflected in the other.
                _spinEditCycleTime.DataBindings.Add("EditValue", _network.MasterNode, nameof(_network.MasterNode.SyncCycleTime), false, DataSourceUpdateMode.OnPropertyChanged);
                lookUpEditCycleTime.DataBindings.Add("EditValue", _network.MasterNode, nameof(_network.MasterNode.SyncCycleTime), false, DataSourceUpdateMode.OnPropertyChanged);
            }
            else
            {
                labelControlCycleTime.Visible = false;
                lookUpEditCycleTime.Visible = false;
                _spinEditCycleTime.Visible = false;
            }

            checkEditDownloadNotify.DataBindings.Add("EditValue", _network.MasterNode, nameof(_network.MasterNode.IsDisableAllSlaves), false, DataSourceUpdateMode.OnPropertyChanged);
            // When notification is not enabled, the checkbox still shows `IsDisableAllSlaves` but
            // the user cannot change it.
            if (!_enableDownloadNotify)
            {
                checkEditDownloadNotify.Enabled = false;
            }

            // Visibility is set here for the initial state, and `MasterNode_PropertyChanged` keeps
            // it current afterwards. The subscription is undone in `ClearDataBindings`.
            _network.MasterNode.PropertyChanged += MasterNode_PropertyChanged;
            labelControlSelectMasterNode.Visible = !_network.MasterNode.IsMasterModuleExists;
            simpleButtonChangeMasterDevice.Visible = !_network.MasterNode.IsMasterModuleExists;
        }

        /// <summary>
        /// Only shows a warning when the box is being checked. `e.Cancel` is not set, so the new
        /// value is still accepted.
        /// </summary>
        private void CheckEditDownloadNotify_EditValueChanging(object sender, ChangingEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                MyRestrictMessageBox.ShowDialog(Message.EcatDisableSlaveWhileDownload, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        private void MasterNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_network.MasterNode.IsMasterModuleExists))
            {
                labelControlSelectMasterNode.Visible = !_network.MasterNode.IsMasterModuleExists;
                simpleButtonChangeMasterDevice.Visible = !_network.MasterNode.IsMasterModuleExists;
            }
        }

        /// <summary>
        /// The candidate list comes from the network's delegate. A null or empty list shows a
        /// warning and returns before any dialog opens.
        /// </summary>
        private void SimpleButtonChangeMasterDevice_Click(object sender, EventArgs e)
        {
            var candidates = _network.GetMasterCandidates.Invoke();
            if (candidates.IsNullOrEmpty())
            {
                MyRestrictMessageBox.ShowDialog(Message.EcatCandidatesEmpty, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            // The form receives `SelectedCpuModule` as its callback, so the chosen module reaches
            // the network through that method.
            var form = new Form_SelectCpuModule(SelectedCpuModule, candidates);
            form.ShowDialog();
        }

        private void SelectedCpuModule(SolsaVel.Network.DeviceBase.ModuleBase moduleBase)
        {
            // Hands the module to the network. Any resulting change to `IsMasterModuleExists`
            // reaches this control through `MasterNode_PropertyChanged`.
            _network.SetMasterModuleBase(moduleBase);
        }

        private void UserControl_General_Master_Load(object sender, EventArgs e)
        {
            Init();
        }

        protected override void Dispose(bool disposing)
        {
            // Bindings and components are released only on an explicit dispose, not from a
            // finalizer path.
            if (disposing)
            {
                ClearDataBindings();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
