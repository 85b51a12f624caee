/*
 * Tab page for one channel group. An embedded general-setting control edits the parameter values,
 * and three buttons send tare, clear-tare and zero commands to the device. Each button click goes
 * through ButtonHandle, which sends the command to the channel whose number is the Sub1Group Id.
 * OnPropertyChanged feeds RefreshUi, which shows that channel's tare weight and switches which
 * group box is usable as the connection state changes. Only the AS02LC_A module is handled; any
 * other module id throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Tools.LCWizard.Common;
using SolsaVel.Tools.LCWizard.Communication;

namespace SolsaVel.Tools.LCWizard.View.MainUI.ParameterSetting
{
    /// <summary>
    /// 參數設定。
    /// </summary>
    internal sealed partial class UserControl_ParameterSetting : UserControl_TabPage
    {
        #region 常數

        /// <summary>
        /// Milliseconds to block after a command is sent, before the splash screen is closed.
        /// </summary>
        private static readonly int WAIT_TIME = 200;

        #endregion

        #region 建構子
        public UserControl_ParameterSetting(IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group) : base(ddfParameterValueList,group)
        {
            InitializeComponent();
            // The child control exists only after InitializeComponent, so the data source is
            // passed to it afterwards.
            userControl_GeneralSetting.SetDataSource(ddfParameterValueList,group);
        }
        #endregion

        #region 函式
        public override void UpdateFocus()
        {
            userControl_GeneralSetting.UpdateFocus();
        }

        public override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshUi(sender, e);
        }

        private void SimpleButtonSubtractTare_Click(object sender, EventArgs e)
        {
           ButtonHandle(As02LcCalibrationCR201Command.ChannelSubTareWeight);
        }

        private void SimpleButtonClearSubtractTare_Click(object sender, EventArgs e)
        {
            ButtonHandle(As02LcCalibrationCR201Command.ChannelClearSubTareWeight);
        }
        private void SimpleButtonZero_Click(object sender, EventArgs e)
        {
            ButtonHandle(As02LcCalibrationCR201Command.ChannelZero);
        }

        /// <summary>
        /// Declared async void because button Click handlers start it. The splash form stays up
        /// while the command is sent, and a false Result shows an error dialog instead of throwing.
        /// </summary>
        private async void ButtonHandle(As02LcCalibrationCR201Command command)
        {
            switch (MainForm.ModuleId)
            {
                #region ModuleId == AS02LC_A

                case SupportModule.AS02LC_A:
                {
                    MySplashScreenManager.ShowForm("","");
                    // The group's Id, cast to DataSource, selects the target channel. Group must
                    // therefore be a Sub1Group, or the cast throws.
                    var dataResult=await MainForm.MyDataCommunication.SetUserCommandAsync(command,(DataSource)((Sub1Group)Group).Id);
                    // After the await resumes on the UI thread, Thread.Sleep freezes the interface
                    // for WAIT_TIME before the splash closes.
                    Thread.Sleep(WAIT_TIME);
                    MySplashScreenManager.CloseForm();
                    if (!dataResult.Result)
                    {
                        MyRestrictMessageBox.ShowDialog(this, DisplayMessageUiText.ErrorSendCommandMessage.GetDisplayName(), DisplayMessageUiText.Error.GetDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    break;
                }

                #endregion

                #region default

                default:
                    throw new NotImplementedException();

                #endregion
            }
        }

        private void RefreshUi(object sender, PropertyChangedEventArgs e)
        {
            // A null sender or null event args is ignored and leaves the display unchanged.
            if (sender != null && e != null)
            {
                switch (MainForm.ModuleId)
                {
                    #region ModuleId == AS02LC_A

                    case SupportModule.AS02LC_A:
                    {
                        var communicationProperty = (sender as CommunicationPropertyObservable);
                        // Any property other than the tare list and the connection flag is
                        // ignored.
                        if (e.PropertyName != nameof(CommunicationPropertyObservable.TareWeightValueList) && e.PropertyName != nameof(CommunicationPropertyObservable.IsConnected))
                        {
                            break;
                        }

                        if (e.PropertyName == nameof(CommunicationPropertyObservable.TareWeightValueList))
                        {
                            if (communicationProperty != null)
                            {
                                // The tare list is indexed by the channel Id, the same number used
                                // for commands. A null entry, or a sender that is not a
                                // CommunicationPropertyObservable, shows N/A.
                                if (communicationProperty.TareWeightValueList[(int)((Sub1Group) Group).Id]!=null)
                                {
                                    labelControlTareWeight.Text= communicationProperty.TareWeightValueList[(int)((Sub1Group) Group).Id];
                                }
                                else
                                {
                                    labelControlTareWeight.Text = "N/A";
                                }
                            }
                            else
                            {
                                labelControlTareWeight.Text = "N/A";
                            }
                        }
                        else if(e.PropertyName == nameof(CommunicationPropertyObservable.IsConnected))
                        {
                            // The two group boxes are toggled in opposite ways. While connected,
                            // the tare and zero buttons are usable and the parameter settings are
                            // locked; when disconnected, the reverse holds.
                            groupControlMeasurementSetting.Enabled = communicationProperty.IsConnected;
                            groupControlParameterSetting.Enabled = !communicationProperty.IsConnected;
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }
                        break;
                    }
                    #endregion

                    #region default

                    default:
                        throw new NotImplementedException();

                    #endregion
                }
            }
        }

        /// <summary>
        /// 啟用或是禁用所有按鈕。
        /// </summary>
        /// <param name="isEnable"></param>
        private void EnableAllBarButtonItem(bool isEnable)
        {
            simpleButtonZero.Enabled = isEnable;
            // TabStop is cleared whatever isEnable is, so the Tab key never moves focus onto these
            // buttons.
            simpleButtonZero.TabStop = false;
            simpleButtonSubtractTare.Enabled = isEnable;
            simpleButtonSubtractTare.TabStop = false;
            simpleButtonClearSubtractTare.Enabled = isEnable;
            simpleButtonClearSubtractTare.TabStop = false;
        }
        #endregion
    }
}
