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
    /// drive, and shows the inertia ratio and gain parameters read and the
    /// bandwidth when the task reports back.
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

        public ServoTuningA2Form(AsdaServoA2TuningManager manager, Communication communication, AsdaServoA2TuningMethod tuningMethod)
        {
            _manager = manager;
            _communication = communication;
            _tuningMethod = tuningMethod;
            _task = new BackGroundMonitoringTask(manager, tuningMethod);
            _task.RegisterObserver(this);

            Width = 720;
            Height = 520;
            listViewParameters.Columns.Add(Resources.Parameter, 120);
            listViewParameters.Columns.Add(Resources.Value, 160);
            foreach (ParameterExtend parameter in _manager.EdsDataLoader.GetParameterList(GainParameterNames))
                listViewParameters.Items.Add(new ListViewItem(new[] { parameter.ParameterName, "" }) { Tag = parameter });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 72 };
            buttons.Controls.AddRange(new Control[] { buttonReadParameters, buttonOpenGainTuning, buttonCloseGainTuning,
                buttonServoOn, buttonServoOff, buttonAlarmReset, buttonJogBackward, buttonJogStop, buttonJogForward });
            Controls.Add(listViewParameters);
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
            if (action != (byte)BackGroundMonitoringTask.UpdataeAction.Run && IsHandleCreated)
                BeginInvoke(new Action(() => UpdateView((BackGroundMonitoringTask.UpdataeAction)action)));
        }

        private void UpdateView(BackGroundMonitoringTask.UpdataeAction action)
        {
            switch (action)
            {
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
            foreach (ListViewItem item in listViewParameters.Items)
            {
                var parameter = (ParameterExtend)item.Tag;
                item.SubItems[1].Text = parameter.CommValue;
            }
            labelBandWidth.Text = Resources.BandWidth + ": " + _manager.ReadBandWidthStr + " Hz";
        }
    }
}
