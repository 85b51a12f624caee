/*
 * Shows an AS02LC_A module's status word as icons on four module-wide signal labels and two
 * per-channel UserControl_ChannelMonitor panels. The constructor creates the channel map, lets
 * Init fill it and build the signal map, then resets the display. That order matters because
 * ResetUi walks both maps. Each ModuleStatus notice is split into bytes whose bits pick the signal
 * icons and the five-flag BitArray each channel panel receives. A status with no value, or a call
 * with null arguments, resets everything to the clock icon.
 */
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Tools.LCWizard.Common;
using SolsaVel.Tools.LCWizard.Communication;
using SolsaVel.Tools.LCWizard.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolsaVel.Tools.LCWizard.View.MainUI.Monitoring
{
    internal sealed partial class UserControl_Monitor : UserControl, IOnPropertyChanged
    {
        /// <summary>
        /// Keyed by channel index 0 and 1, and filled only for AS02LC_A, so it stays empty for
        /// other modules.
        /// </summary>
        private Dictionary<int, UserControl_ChannelMonitor> _channelMonitorMap;
        /// <summary>
        /// The integer value of each MonitorSignal key is used as the bit index read from byte 0.
        /// </summary>
        private Dictionary<MonitorSignal, LabelControl> _labelControlSignalMap;

        public UserControl_Monitor()
        {
            InitializeComponent();
            _channelMonitorMap = new Dictionary<int, UserControl_ChannelMonitor>();
            Init();
            // Null arguments lead to ResetUi, so every signal starts with the clock icon and each
            // channel panel gets RefreshUi(null).
            RefreshUi(null, null);
        }

        public void UpateFocus(bool isConnected)
        {
        }

        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshUi(sender, e);
        }

        public void RefreshUi(object sender, PropertyChangedEventArgs e)
        {
            if (sender != null && e != null)
            {
                var communicationPropertyObservable = sender as Communication.CommunicationPropertyObservable;
                // Notices for other properties, other sender types or other modules leave the
                // display unchanged; only null arguments reset it.
                if (e.PropertyName == nameof(Communication.CommunicationPropertyObservable.ModuleStatus))
                {
                    if (communicationPropertyObservable != null)
                    {
                        // This check also guards the _channelMonitorMap[0x00] and [0x01] lookups
                        // below, because only AS02LC_A adds those keys.
                        if (MainForm.ModuleId == SupportModule.AS02LC_A)
                        {
                            var moduleStatus = communicationPropertyObservable.ModuleStatus;
                            if (moduleStatus.HasValue)
                            {
                                // BitConverter.GetBytes follows the machine's byte order, so on a
                                // little-endian machine valueTuple[0] holds the lowest eight bits
                                // and valueTuple[1] the next eight.
                                var valueTuple = BitConverter.GetBytes(moduleStatus.GetValueOrDefault());
                                foreach (var kvp in _labelControlSignalMap)
                                {
                                    if (kvp.Key == MonitorSignal.CalibrationEnabled)
                                    {
                                        // Calibration is shown the other way round: false gives
                                        // actions_checkcircled and true gives the clock. The other
                                        // three signals show the clock for false and
                                        // actions_deletecircled for true.
                                        kvp.Value.ImageOptions.SvgImage = GetMonitorCalibrationEnabledSignal(Tool.GetBit(valueTuple[0], (int)kvp.Key));
                                    }
                                    else
                                    {
                                        kvp.Value.ImageOptions.SvgImage = GetMonitorCommonSignal(Tool.GetBit(valueTuple[0], (int)kvp.Key));
                                    }
                                }

                                // Channel 0 takes bit 6 of byte 0 and bits 0, 2, 4, 6 of byte 1,
                                // while channel 1 takes bit 7 and bits 1, 3, 5, 7. The last two
                                // entries of each channel are negated GetBit results.
                                var channelStatus00 = new[]
                                {
                                 Tool.GetBit(valueTuple[0], 0x06),
                                 Tool.GetBit(valueTuple[1], 0x00),
                                 Tool.GetBit(valueTuple[1], 0x02),
                                 !Tool.GetBit(valueTuple[1], 0x04),
                                 !Tool.GetBit(valueTuple[1], 0x06)
                                };
                                var channelStatus01 = new[]
                                {
                                 Tool.GetBit(valueTuple[0], 0x07),
                                 Tool.GetBit(valueTuple[1], 0x01),
                                 Tool.GetBit(valueTuple[1], 0x03),
                                 !Tool.GetBit(valueTuple[1], 0x05),
                                 !Tool.GetBit(valueTuple[1], 0x07)
                                };

                                // Each BitArray keeps these five flags in the same order, index 0
                                // to 4, as the channel panel's RefreshUi receives them.
                                var arrayCh00 = new BitArray(channelStatus00);
                                var arrayCh01 = new BitArray(channelStatus01);
                                _channelMonitorMap[0x00].RefreshUi(arrayCh00);
                                _channelMonitorMap[0x01].RefreshUi(arrayCh01);
                            }
                            else
                            {
                                ResetUi();
                            }
                        }
                    }
                }
            }
            else
            {
                ResetUi();
            }
        }

        private SvgImage GetMonitorCommonSignal(bool input)
        {
            return (input == false) ? Resources.appointmentnightclock :
            Resources.actions_deletecircled;
        }

        private SvgImage GetMonitorCalibrationEnabledSignal(bool input) => (input == false) ?
            Resources.actions_checkcircled : Resources.appointmentnightclock;

        /// <summary>
        /// Both maps must be created first, because this touches every signal label and channel keys
        /// 0 and 1 where they are present.
        /// </summary>
        private void ResetUi()
        {
            foreach (var kvp in _labelControlSignalMap)
            {
                kvp.Value.ImageOptions.SvgImage = Resources.appointmentnightclock;
            }

            // Init adds no channels for modules other than AS02LC_A, so ContainsKey skips both
            // indexes for them.
            for (var i = 0x00; i < 0x02; ++i)
            {
                if (_channelMonitorMap.ContainsKey(i))
                {
                    _channelMonitorMap[i].RefreshUi(null);
                }
            }
        }

        private void Init()
        {
            switch (MainForm.ModuleId)
            {
                case SupportModule.AS02LC_A:
                    {
                        // Layout is suspended while columns are rebuilt, so the panel lays out
                        // once at PerformLayout.
                        tableLayoutPanelChannelStatus.SuspendLayout(); // Suspend
                        tableLayoutPanelChannelStatus.RowStyles.Clear();
                        tableLayoutPanelChannelStatus.ColumnStyles.Clear();
                        tableLayoutPanelChannelStatus.ColumnCount = 0x02;
                        tableLayoutPanelChannelStatus.RowCount = 0x01;
                        for (var i = 0x00; i < 0x02; ++i)
                        {
                            tableLayoutPanelChannelStatus.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50.0f));
                        }

                        for (var i = 0x00; i < 0x02; ++i)
                        {
                            // The caption is the channel display name plus a one-based number, so
                            // i = 0 gives "<name> 1".
                            var uc = new UserControl_ChannelMonitor($"{DisplayUiText.Channel.GetDisplayName()} {i + 0x01}");
                            uc.Dock = DockStyle.Fill;
                            tableLayoutPanelChannelStatus.Controls.Add(uc, i, 0x00);
                            _channelMonitorMap.Add(i, uc);
                        }

                        tableLayoutPanelChannelStatus.ResumeLayout(false); // Resume
                        tableLayoutPanelChannelStatus.PerformLayout();
                        break;
                    }
            }

            // Built after the switch for every module, because ResetUi walks this map whatever the
            // channel setup.
            _labelControlSignalMap = new Dictionary<MonitorSignal, LabelControl>()
        {
            { MonitorSignal.ExternalPowerFailed, labelControlExternalPowerFailed },
            { MonitorSignal.HardwareFailed, labelControlHardwareFailed },
            { MonitorSignal.DriverBoardFailed, labelControlDriverBoardFailed },
            { MonitorSignal.CalibrationEnabled, labelControlCalibrationEnable },
        };
        }

        /// <summary>
        /// Member order sets the values 0 to 3, which RefreshUi uses as bit positions in byte 0.
        /// Reordering the members changes which bit drives which label.
        /// </summary>
        public enum MonitorSignal
        {
            ExternalPowerFailed,
            HardwareFailed,
            DriverBoardFailed,
            CalibrationEnabled
        }
    }
}
