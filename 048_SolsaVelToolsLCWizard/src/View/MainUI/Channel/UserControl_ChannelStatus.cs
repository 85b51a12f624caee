/*
 * Shows the two channel values of an AS02LC_A module as label text, updated by change notices from
 * a CommunicationPropertyObservable passed to OnPropertyChanged. Only a ChannelValueList notice is
 * acted on. Any other property, any other module or a call with null arguments leaves the labels
 * as they are. A missing value shows "N/A".
 */
using DevExpress.XtraEditors;
using SolsaVel.Tools.LCWizard.Common;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolsaVel.Tools.LCWizard.View.MainUI.Channel
{
    internal partial class UserControl_ChannelStatus : UserControl, IOnPropertyChanged
    {
        public UserControl_ChannelStatus()
        {
            InitializeComponent();
            FloatFormat = "#.00";
            // With null arguments RefreshUi changes nothing, so the labels keep the text set in
            // InitializeComponent until the first ChannelValueList notice.
            RefreshUi(null, null);
        }

        public string FloatFormat { get; set; }

        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshUi(sender, e);
        }

        private void RefreshUi(object sender, PropertyChangedEventArgs e)
        {
            if (sender != null && e != null)
            {
                if (MainForm.ModuleId == Common.SupportModule.AS02LC_A)
                {
                    var communicationPropertyObservable = sender as Communication.CommunicationPropertyObservable;
                    if (e.PropertyName == nameof(Communication.CommunicationPropertyObservable.ChannelValueList))
                    {
                        // A sender of any other type sets both channels to "N/A" rather than
                        // keeping the old values.
                        if (communicationPropertyObservable != null)
                        {
                            // Entry 0x00 feeds the first channel label and entry 0x01 the second;
                            // a null entry shows "N/A" for that channel only.
                            if (communicationPropertyObservable.ChannelValueList[0x00] != null)
                            {
                                labelControlChannel1Num.Text = communicationPropertyObservable.ChannelValueList[0x00];
                            }
                            else
                            {
                                labelControlChannel1Num.Text = "N/A";
                            }

                            if (communicationPropertyObservable.ChannelValueList[0x01] != null)
                            {
                                labelControlChannel2Num.Text = communicationPropertyObservable.ChannelValueList[0x01];
                            }
                            else
                            {
                                labelControlChannel2Num.Text = "N/A";
                            }
                        }
                        else
                        {
                            labelControlChannel1Num.Text = "N/A";
                            labelControlChannel2Num.Text = "N/A";
                        }
                    }
                }
            }
        }
    }
}
