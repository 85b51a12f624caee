/*
 * Runs a polling loop on a background Task that carries out tuning requests raised through the
 * public Is...Enabled flags and reports to registered observers. Each pass handles at most one
 * pending request, chosen by the order of the if-else chain. It clears the request's flag before
 * calling the matching AsdaServoA2TuningMethod operation and marks the pass failed if that call
 * returns false. Periodic monitoring runs only on passes with no other request pending. Create
 * must precede Run and Stop ends the loop after the current pass, while a failed pass only
 * disables monitoring and notifies observers without ending the loop.
 */
using DevExpress.XtraEditors;
using ObserverInterface;
using ServoAutoGainTuning.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ServoAutoGainTuning.ServoParameterA2.GainTuningMethod
{
    public class BackGroundMonitoringTask : ISubject
    {
        /// <summary>
        /// Values are cast to byte and sent as the action code to OnSubjectDidChange. Run follows
        /// each successful monitoring pass, Terminate follows any failed pass, and None is only the
        /// reset state.
        /// </summary>
        public enum UpdataeAction : int
        {
            None,
            Run,
            Terminate, //ThreadDead

            EnabledGainTunning,
            DisabledGainTuning,

            DownloadParametersFinished,
            ReadParametersFromPLCFinished,
        }

        /// <summary>
        /// Set by Stop and cleared by Run. While true, the loop exits at its next check and
        /// NotifyIObserver sends nothing.
        /// </summary>
        public bool Terminated;
        private List<IObserver> observers = new List<IObserver>();
        private AsdaServoA2TuningMethod _TunningMethod;
        private Task _Task;

        /// <summary>
        /// Outcome of the current pass: a branch sets Terminate on failure, and the end-of-pass
        /// check resets it to None, so the next pass starts without a stale failure.
        /// </summary>
        private UpdataeAction _UpdataeAction = UpdataeAction.Run;


        /// <summary>
        /// Drives the monitoring branch on every idle pass. The open-gain-tuning request turns it
        /// on; the close request or any failed pass turns it off.
        /// </summary>
        public bool IsBackgroundMonitoringEnabled = false;
        public bool IsReadParameterEnabled = false;
        public bool IsDownloadParameterEnabled = false;
        public bool IsServoOnEnabled = false;
        public bool IsServoOffEnabled = false;
        public bool IsAlarmResetEnabed = false;

        public bool IsDownloadAccDecScurveJogSpeedToPLCEnabled = false;

        public bool IsJogBackwardEnabled = false;
        public bool IsJogForwardEnabled = false;
        public bool IsJogStopEnabled = false;
        public bool IsStartJoggingEnabled = false;
        public bool IsStopJoggingEnabled = false;

        // 進入PR Mode並且備份參數
        public bool IsOpenGainTunningControlEnabled = false;
        // 離開PR Mode並且回復參數
        public bool IsCloseGainTunningControlEnabled = false;

        /// <summary>
        /// Read when the download request is handled, so it must be set before
        /// IsDownloadParameterEnabled is raised.
        /// </summary>
        public List<string> ParameterNameList;

        public BackGroundMonitoringTask(AsdaServoA2TuningManager a2TunningManager
            , AsdaServoA2TuningMethod tunningMethod)
        {
            Terminated = false;

            _TunningMethod = tunningMethod;
        }

        public void Excute()
        {
            while (!Terminated)
            {
                // Each flag is cleared before its call runs, so the same request raised again
                // during the call is kept for a later pass.
                if (IsReadParameterEnabled == true)
                {
                    IsReadParameterEnabled = false;
                    if (!_TunningMethod.ReadServoParameters())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }

                    // The finished notice is sent even after a failed read and is then followed by
                    // Terminate at the end of the pass.
                    NotifyIObserver((byte)UpdataeAction.ReadParametersFromPLCFinished);
                }
                else if (IsDownloadParameterEnabled == true)
                {
                    IsDownloadParameterEnabled = false;
                    List<string> nameList = ParameterNameList;
                    // A successful download is followed by a fresh read. The calls short-circuit
                    // in that order, and a failure of either marks the pass failed.
                    if (!_TunningMethod.DownloadParametersToPLC(nameList)
                        || !_TunningMethod.ReadServoParameters())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }

                    NotifyIObserver((byte)UpdataeAction.DownloadParametersFinished);
                }
                else if (IsServoOnEnabled)
                {
                    IsServoOnEnabled = false;
                    if (!_TunningMethod.SetServoOn())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsServoOffEnabled)
                {
                    IsServoOffEnabled = false;
                    if (!_TunningMethod.SetServoOff())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsAlarmResetEnabed)
                {
                    IsAlarmResetEnabed = false;
                    if (!_TunningMethod.ResetAlarm())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsDownloadAccDecScurveJogSpeedToPLCEnabled)
                {
                    IsDownloadAccDecScurveJogSpeedToPLCEnabled = false;
                    if (!_TunningMethod.DownloadAccDecScurveJogSpeedToPLC())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsJogBackwardEnabled)
                {
                    IsJogBackwardEnabled = false;
                    if (!_TunningMethod.JogLeftTurn())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsJogForwardEnabled)
                {
                    IsJogForwardEnabled = false;
                    if (!_TunningMethod.JogRightTurn())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsJogStopEnabled)
                {
                    IsJogStopEnabled = false;
                    if (!_TunningMethod.JogStop())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsStartJoggingEnabled)
                {
                    IsStartJoggingEnabled = false;
                    if (!_TunningMethod.StartPRJog())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsStopJoggingEnabled)
                {
                    IsStopJoggingEnabled = false;
                    if (!_TunningMethod.StopPRJog())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                }
                else if (IsOpenGainTunningControlEnabled)
                {
                    IsOpenGainTunningControlEnabled = false;
                    // Read, backup and PR mode setting run in order and stop at the first failure.
                    // Monitoring is switched on even then, but the end-of-pass check turns it off
                    // again when the pass failed.
                    if (     !_TunningMethod.ReadServoParameters()
                        ||   !_TunningMethod.BackupServoParameters()
                        ||   !_TunningMethod.SettingPRMode())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                    if (_UpdataeAction != UpdataeAction.Terminate)
                    {
                        NotifyIObserver((byte)UpdataeAction.EnabledGainTunning);
                    }
                    // start backgroun monitoring
                    IsBackgroundMonitoringEnabled = true;
                }
                else if (IsCloseGainTunningControlEnabled)
                {
                    IsCloseGainTunningControlEnabled = false;
                    // Monitoring is switched off first, so it stays off whether or not turning the
                    // servo off and restoring the backup succeed.
                    IsBackgroundMonitoringEnabled = false;
                    if (!_TunningMethod.TurnServoOff()
                        || !_TunningMethod.RestoreBackupParameters())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }

                    if (_UpdataeAction != UpdataeAction.Terminate)
                    {
                        NotifyIObserver((byte)UpdataeAction.DisabledGainTuning);
                    }
                    else
                    {
                        // The message box is shown from this worker thread, and
                        // XtraMessageBox.Show waits for the user, so the loop pauses until it is
                        // closed.
                        XtraMessageBox.Show(Resources.BackupFailRestartDeviceCanRestoreParameters);
                    }
                }
                else if (IsBackgroundMonitoringEnabled == true)
                {
                    // Every successful monitoring pass sends Run to the observers.
                    if (!_TunningMethod.BackgroundMonitoring())
                    {
                        _UpdataeAction = UpdataeAction.Terminate;
                    }
                    else
                    {
                        _UpdataeAction = UpdataeAction.Run;
                        NotifyIObserver((byte)_UpdataeAction);
                    }
                }

                // 確認是否應結束Thread
                if (_UpdataeAction == UpdataeAction.Terminate)
                {
                    // A failed pass disables monitoring and sends Terminate, but the loop keeps
                    // running and still answers later requests.
                    IsBackgroundMonitoringEnabled = false;
                    NotifyIObserver((byte)UpdataeAction.Terminate);
                    _UpdataeAction = UpdataeAction.None;
                }
            }
        }

        private bool IsTaskExist()
        {
            // True when no task exists yet or the previous one has completed, which is when Create
            // may build a new one.
            return _Task == null || _Task.IsCompleted;
        }

        public void Create()
        {
            if (IsTaskExist())
            {
                _Task = new Task(() => { Excute(); });
            }
        }

        public void Run()
        {
            Terminated = false;
            // _Task is null until Create runs. Task.Start throws InvalidOperationException on a
            // task already started, so each Run needs a fresh task from Create.
            _Task.Start();
        }

        public void Stop()
        {
            // The loop checks this only between passes, so the operation in progress finishes
            // first. Notices for the rest of that pass are dropped.
            Terminated = true;
        }

        #region Implementation of ISubject

        public void RegisterObserver(IObserver observer)
        {
            // Duplicates are ignored, so each observer gets one call per notice.
            if (!observers.Contains(observer))
                observers.Add(observer);
        }

        public void UnregisterObserver(IObserver observer)
        {
            observers.Remove(observer);
        }

        public void NotifyIObserver(byte action)
        {
            // Once Terminated is set, notices are dropped, including the Terminate notice of a
            // failing pass.
            if (!Terminated)
            {
                foreach (var observer in observers)
                    observer.OnSubjectDidChange(action);
            }
        }

        #endregion Implementation of ISubject
    }
}
