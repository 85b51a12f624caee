using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.LCWizard.Function;
using PelreLin.DranoVel.LCWizard.GUI;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using PelreLin.DranoVel.LCWizard.Interface;
using Xunit;

namespace LCWizard.Tests
{
    public class WizardStepTests
    {
        [Fact]
        public void WalkingTheCalibrationStepsOfAChannelSendsEachStepToTheModule()
        {
            var sent = new List<ILCCommDataInfo>();
            var communication = new LCCommunication(null, null, null, info => { sent.Add(info); info.IsSucsessful = true; return info; }, null);
            LCWizardResource wizard = LoadCellModule.Resource(communication);
            var parameters = wizard.AllLCParameterDicts;

            // Channel 2 is chosen; its filter setting takes a value in range, its calibration gets 3 points.
            // (The wizard builds channel n from blocks 2n and 2n+1.)
            ICalibrationChannel channel = new CalibrationChannel(1, parameters[3]);
            ILCParameterItem filter = parameters[2][0];
            filter.BufferValueText = "20";
            Assert.True(filter.IsBufferValueModified);
            channel.Parameters[0].BufferValueText = "3";
            Assert.Equal(4, channel.CalibrationSteps.Count);

            // A point weight out of range is refused and keeps the value the module has.
            ILCParameterItem weight = channel.CalibrationSteps[1].WeightParameter;
            weight.BufferValueText = "250000";
            Assert.True(weight.IsBufferValueTextFormatErrorOrOutOfRange);
            Assert.Contains("200000", weight.BufferValueTextVerifyErrorMessage);
            Assert.Equal(0, ((LCParameterItem)weight).BufferValue);
            weight.BufferValueText = "1500";
            Assert.Empty(weight.BufferValueTextVerifyErrorMessage);

            // The wizard pages of the steps: the first cannot go back, the last finishes.
            var pages = new WizardControlViewViewModel();
            foreach (ICalibrationProcessItem step in channel.CalibrationSteps)
            {
                pages.Pages.Add(new CalibrationWizardPageViewModel(step));
            }
            var first = (CalibrationWizardPageViewModel)pages.Pages[0];
            var last = (CalibrationWizardPageViewModel)pages.Pages[3];
            Assert.False(first.CanBack);
            Assert.True(first.CanNext);
            Assert.True(last.ShowFinish && last.CanFinish && !last.CanNext);
            pages.SelectedItem = pages.Pages[2];
            pages.BackCommand.Execute(null);
            Assert.Same(pages.Pages[1], pages.SelectedItem);

            // Each step's Next is sent as a user command: 21 + step on channel 2, big-endian.
            var moduleCommunication = new ASLCCommunicationManager(wizard);
            channel.TriggerChannelStepCalibrationEvent = cmd => moduleCommunication.UserCommand(cmd);
            foreach (ICalibrationProcessItem step in channel.CalibrationSteps.Take(3))
            {
                Assert.True(step.ViewNextBtnOnClick(step));
            }
            int userCommandAddress = moduleCommunication.CRMappingInfo.CR_ADDR_MODULE_USER_COMMAND.StartAddress;
            Assert.All(sent, x => Assert.Equal(userCommandAddress, x.StartAddress));
            Assert.All(sent, x => Assert.Equal(3, x.SlotNo));
            Assert.Equal(new[] { 21, 22, 23 }, sent.Select(x => x.DownloadRowData[0] << 8 | x.DownloadRowData[1]));
        }
    }
}
