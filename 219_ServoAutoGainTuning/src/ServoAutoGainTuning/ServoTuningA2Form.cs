using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EdsParser;
using ObserverInterface;
using ServoAutoGainTuning.Properties;
using ServoAutoGainTuning.ServoParameterA2;
using ServoAutoGainTuning.ServoParameterA2.GainTuningMethod;
using SolsaVel.Common.Communication;

namespace ServoAutoGainTuning
{
    /// <summary>
    /// The tuning window: it hands the user's requests to the background task, which talks to the
    /// drive, and shows the inertia ratio and gain parameters read, the
    /// bandwidth and the monitored values when the task reports back.
    /// </summary>
    public class ServoTuningA2Form : XtraForm, IObserver
    {
        private static readonly List<string> GainParameterNames = new List<string>
        {
            SolsaVelServoParameterNameDefine.P1_37, SolsaVelServoParameterNameDefine.P2_00, SolsaVelServoParameterNameDefine.P2_02,
            SolsaVelServoParameterNameDefine.P2_04, SolsaVelServoParameterNameDefine.P2_06, SolsaVelServoParameterNameDefine.P2_23,
            SolsaVelServoParameterNameDefine.P2_24, SolsaVelServoParameterNameDefine.P2_25, SolsaVelServoParameterNameDefine.P2_26,
            SolsaVelServoParameterNameDefine.P2_43, SolsaVelServoParameterNameDefine.P2_44, SolsaVelServoParameterNameDefine.P2_45,
            SolsaVelServoParameterNameDefine.P2_46, SolsaVelServoParameterNameDefine.P2_47, SolsaVelServoParameterNameDefine.P2_48,
            SolsaVelServoParameterNameDefine.P2_49
        };

        private static readonly List<string> MonitorParameterNames = new List<string>
        {
            SolsaVelServoParameterNameDefine.P0_01, SolsaVelServoParameterNameDefine.P0_10, SolsaVelServoParameterNameDefine.P0_11,
            SolsaVelServoParameterNameDefine.P0_46
        };

        private readonly AsdaServoA2TuningManager _manager;
        private readonly Communication _communication;
        private readonly AsdaServoA2TuningMethod _tuningMethod;
        private readonly BackGroundMonitoringTask _task;
        private readonly ListView listViewParameters = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
        private readonly Label labelBandWidth = new Label { Dock = DockStyle.Bottom, Height = 24 };
        private readonly SimpleButton buttonReadParameters = new SimpleButton { Text = Resources.ReadParameters, Width = 160 };
        private readonly SimpleButton buttonOpenGainTuning = new SimpleButton { Text = Resources.OpenGainTuning, Width = 160 };
        private readonly SimpleButton buttonCloseGainTuning = new SimpleButton { Text = Resources.CloseGainTuning, Width = 160, Enabled = false };
        private readonly SimpleButton buttonServoOn = new SimpleButton { Text = Resources.ServoOn, Width = 100 };
        private readonly SimpleButton buttonServoOff = new SimpleButton { Text = Resources.ServoOff, Width = 100 };
        private readonly SimpleButton buttonAlarmReset = new SimpleButton { Text = Resources.AlarmReset, Width = 100 };
        private readonly SimpleButton buttonJogBackward = new SimpleButton { Text = Resources.JogBackward, Width = 100 };
        private readonly SimpleButton buttonJogStop = new SimpleButton { Text = Resources.JogStop, Width = 100 };
        private readonly SimpleButton buttonJogForward = new SimpleButton { Text = Resources.JogForward, Width = 100 };
        private readonly TextBox textBoxSettingValue = new TextBox { Width = 120 };
        private readonly SimpleButton buttonDownloadParameters = new SimpleButton { Text = Resources.DownloadParameters, Width = 300 };
        private readonly NumericUpDown numericAccTo3000Time = new NumericUpDown { Maximum = ushort.MaxValue, Width = 120 };
        private readonly NumericUpDown numericDecTo0Time = new NumericUpDown { Maximum = ushort.MaxValue, Width = 120 };
        private readonly NumericUpDown numericSCurve = new NumericUpDown { Maximum = ushort.MaxValue, Width = 120 };
        private readonly NumericUpDown numericJogSpeed = new NumericUpDown { Maximum = 6000, Width = 120 };
        private readonly NumericUpDown numericPosition1 = new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue, Width = 120 };
        private readonly NumericUpDown numericPosition2 = new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue, Width = 120 };
        private readonly NumericUpDown numericIntervalTime = new NumericUpDown { Maximum = ushort.MaxValue, Width = 120 };
        private readonly SimpleButton buttonDownloadAccDecJogSpeed = new SimpleButton { Text = Resources.DownloadAccDecJogSpeed, Width = 300 };
        private readonly SimpleButton buttonStartPRRun = new SimpleButton { Text = Resources.StartPRRun, Width = 120 };
        private readonly SimpleButton buttonStopPRRun = new SimpleButton { Text = Resources.StopPRRun, Width = 120 };
        private readonly ListView listViewMonitor = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };

        public ServoTuningA2Form(AsdaServoA2TuningManager manager, Communication communication, AsdaServoA2TuningMethod tuningMethod)
        {
            _manager = manager;
            _communication = communication;
            _tuningMethod = tuningMethod;
            _task = new BackGroundMonitoringTask(manager, tuningMethod);
            _task.RegisterObserver(this);

            Width = 1040;
            Height = 640;
            foreach (ListView list in new[] { listViewParameters, listViewMonitor })
            {
                list.Columns.Add(Resources.Parameter, 120);
                list.Columns.Add(Resources.Value, 160);
                foreach (ParameterExtend parameter in _manager.EdsDataLoader.GetParameterList(list == listViewParameters ? GainParameterNames : MonitorParameterNames))
                    list.Items.Add(new ListViewItem(new[] { parameter.ParameterName, "" }) { Tag = parameter });
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 72 };
            buttons.Controls.AddRange(new Control[] { buttonReadParameters, buttonOpenGainTuning, buttonCloseGainTuning,
                buttonServoOn, buttonServoOff, buttonAlarmReset, buttonJogBackward, buttonJogStop, buttonJogForward });
            // Beside the parameters: the setting value downloaded to the selected parameters, the
            // motion of the acc/dec and jog-speed download and of the PR run, and the monitored values.
            var settings = new TableLayoutPanel { Dock = DockStyle.Right, Width = 320, ColumnCount = 2 };
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190));
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            void Row(Control left, Control right)
            {
                settings.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                settings.Controls.Add(left);
                if (right == null)
                    settings.SetColumnSpan(left, 2);
                else
                    settings.Controls.Add(right);
            }
            void Setting(string text, NumericUpDown numeric, int value, Action<int> set)
            {
                numeric.Value = value;
                numeric.ValueChanged += (s, e) => set((int)numeric.Value);
                Row(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left }, numeric);
            }
            Row(new Label { Text = Resources.SettingValue, AutoSize = true, Anchor = AnchorStyles.Left }, textBoxSettingValue);
            Row(buttonDownloadParameters, null);
            Setting(Resources.AccTo3000Time, numericAccTo3000Time, _manager.AccTo3000Time, v => _manager.AccTo3000Time = v);
            Setting(Resources.DecTo0Time, numericDecTo0Time, _manager.DecTo0Time, v => _manager.DecTo0Time = v);
            Setting(Resources.SCurve, numericSCurve, _manager.SCurve, v => _manager.SCurve = v);
            Setting(Resources.JogSpeed, numericJogSpeed, _manager.JogSpeed, v => _manager.JogSpeed = v);
            Row(buttonDownloadAccDecJogSpeed, null);
            Setting(Resources.Position1, numericPosition1, _manager.Position1, v => _manager.Position1 = v);
            Setting(Resources.Position2, numericPosition2, _manager.Position2, v => _manager.Position2 = v);
            Setting(Resources.IntervalTime, numericIntervalTime, _manager.IntervalTime, v => _manager.IntervalTime = v);
            Row(buttonStartPRRun, buttonStopPRRun);
            settings.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            settings.Controls.Add(listViewMonitor);
            settings.SetColumnSpan(listViewMonitor, 2);
            Controls.Add(listViewParameters);
            Controls.Add(settings);
            Controls.Add(labelBandWidth);
            Controls.Add(buttons);

            buttonReadParameters.Click += (s, e) => _task.IsReadParameterEnabled = true;
            buttonOpenGainTuning.Click += (s, e) => { buttonOpenGainTuning.Enabled = false; _task.IsOpenGainTunningControlEnabled = true; };
            buttonCloseGainTuning.Click += (s, e) => { buttonCloseGainTuning.Enabled = false; _task.IsCloseGainTunningControlEnabled = true; };
            buttonServoOn.Click += (s, e) => _task.IsServoOnEnabled = true;
            buttonServoOff.Click += (s, e) => _task.IsServoOffEnabled = true;
            buttonAlarmReset.Click += (s, e) => _task.IsAlarmResetEnabed = true;
            buttonJogBackward.Click += (s, e) => _task.IsJogBackwardEnabled = true;
            buttonJogStop.Click += (s, e) => _task.IsJogStopEnabled = true;
            buttonJogForward.Click += (s, e) => _task.IsJogForwardEnabled = true;
            buttonDownloadParameters.Click += (s, e) =>
            {
                var names = new List<string>();
                foreach (ListViewItem item in listViewParameters.SelectedItems)
                {
                    var parameter = (ParameterExtend)item.Tag;
                    parameter.UserSettingValue = textBoxSettingValue.Text;
                    names.Add(parameter.ParameterName);
                }
                _task.ParameterNameList = names;
                _task.IsDownloadParameterEnabled = true;
            };
            buttonDownloadAccDecJogSpeed.Click += (s, e) => _task.IsDownloadAccDecScurveJogSpeedToPLCEnabled = true;
            buttonStartPRRun.Click += (s, e) => _task.IsStartJoggingEnabled = true;
            buttonStopPRRun.Click += (s, e) => _task.IsStopJoggingEnabled = true;
        }

        /// <summary>
        /// The start closed the link after its checks: it is opened again here, then the values are read.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!_tuningMethod.TestCommunication())
            {
                XtraMessageBox.Show(Resources.CommunicationIsNotConnected, Utils.UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Close();
                return;
            }
            _task.Create();
            _task.Run();
            _task.IsReadParameterEnabled = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _task.Stop();
            _communication.Close();
            base.OnFormClosed(e);
        }

        public void OnSubjectDidChange(byte action)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action(() => UpdateView((BackGroundMonitoringTask.UpdataeAction)action)));
        }

        private static void ShowValues(ListView list)
        {
            foreach (ListViewItem item in list.Items)
            {
                var parameter = (ParameterExtend)item.Tag;
                item.SubItems[1].Text = parameter.CommValue;
            }
        }

        private void UpdateView(BackGroundMonitoringTask.UpdataeAction action)
        {
            switch (action)
            {
                case BackGroundMonitoringTask.UpdataeAction.Run:
                    // A pass of the monitoring read the monitored values.
                    ShowValues(listViewMonitor);
                    return;
                case BackGroundMonitoringTask.UpdataeAction.EnabledGainTunning:
                    _manager.IsEnableControlPanel = true;
                    buttonCloseGainTuning.Enabled = true;
                    break;
                case BackGroundMonitoringTask.UpdataeAction.DisabledGainTuning:
                    _manager.IsEnableControlPanel = false;
                    buttonOpenGainTuning.Enabled = true;
                    break;
                case BackGroundMonitoringTask.UpdataeAction.Terminate:
                    buttonOpenGainTuning.Enabled = !_manager.IsEnableControlPanel;
                    buttonCloseGainTuning.Enabled = _manager.IsEnableControlPanel;
                    break;
            }
            ShowValues(listViewParameters);
            labelBandWidth.Text = Resources.BandWidth + ": " + _manager.ReadBandWidthStr + " Hz";
        }
    }
}
