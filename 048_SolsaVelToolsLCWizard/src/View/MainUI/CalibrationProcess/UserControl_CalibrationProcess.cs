using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Tools.LCWizard.Common;

namespace SolsaVel.Tools.LCWizard.View.MainUI.CalibrationProcess
{
    /// <summary>
    /// The calibration process of a channel (groups 5 and 6), step by step: the prompt, the empty
    /// scale (its point taken by ChannelCalibrationFirstPoint after StartCalibration), the weight
    /// put on and let settle (taken by FinishCalibration), and the end, where Finish writes the
    /// calibration to flash. Each step's command goes to the module of the group's channel; a
    /// failed command keeps the step.
    /// </summary>
    internal class UserControl_CalibrationProcess : UserControl_TabPage
    {
        private static readonly DisplayMessageUiText[] STEP_TEXT =
        {
            DisplayMessageUiText.EnterCalibrationProcessPrompt,
            DisplayMessageUiText.CalibrationProcessKeepEmpty,
            DisplayMessageUiText.CalibrationProcessPutWeight,
            DisplayMessageUiText.CalibrationProcessMakeSureStable,
            DisplayMessageUiText.CalibrationProcessFinish,
        };

        /// <summary>The commands sent on leaving each step forward (none for the weight put on).</summary>
        private static readonly As02LcCalibrationCR201Command?[][] STEP_COMMANDS =
        {
            new As02LcCalibrationCR201Command?[] { As02LcCalibrationCR201Command.StartCalibration },
            new As02LcCalibrationCR201Command?[] { As02LcCalibrationCR201Command.ChannelCalibrationFirstPoint },
            new As02LcCalibrationCR201Command?[0],
            new As02LcCalibrationCR201Command?[] { As02LcCalibrationCR201Command.FinishCalibration },
            new As02LcCalibrationCR201Command?[] { As02LcCalibrationCR201Command.WriteFlashSettingFunction },
        };

        private readonly Label _labelStep = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private readonly Button _buttonPrevious = new Button { Text = DisplayUiText.PreviousStep.GetDisplayName() };
        private readonly Button _buttonNext = new Button { Text = DisplayUiText.NextStep.GetDisplayName() };
        private readonly Button _buttonCancel = new Button { Text = DisplayUiText.CancelStep.GetDisplayName() };

        public UserControl_CalibrationProcess(IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group)
            : base(ddfParameterValueList, group)
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { _buttonCancel, _buttonNext, _buttonPrevious });
            Controls.Add(_labelStep);
            Controls.Add(buttons);
            _buttonNext.Click += async (s, e) => await NextAsync();
            _buttonPrevious.Click += (s, e) => ShowStep(Step - 1);
            _buttonCancel.Click += (s, e) => ShowStep(0);
            ShowStep(0);
        }

        /// <summary>The step shown, 0 (the prompt) to 4 (the end).</summary>
        public int Step { get; private set; }

        private DataSource Channel => (DataSource)((ISub1Group)Group).Id;

        /// <summary>Sends the step's commands and goes on; from the last step back to the first.</summary>
        public async Task<MyResult> NextAsync()
        {
            foreach (var command in STEP_COMMANDS[Step])
            {
                MyResult result = await MainForm.MyDataCommunication.SetUserCommandAsync(command.Value, Channel);
                if (!result.Result)
                {
                    MyRestrictMessageBox.ShowDialog(this, DisplayMessageUiText.ErrorSendCommandMessage.GetDisplayName(), DisplayMessageUiText.Error.GetDisplayName());
                    return result;
                }
            }
            ShowStep(Step == STEP_TEXT.Length - 1 ? 0 : Step + 1);
            return MyResult.OK();
        }

        private void ShowStep(int step)
        {
            Step = step < 0 ? 0 : step;
            _labelStep.Text = STEP_TEXT[Step].GetDisplayName();
            _buttonPrevious.Enabled = Step > 1 && Step < STEP_TEXT.Length - 1;
            _buttonNext.Text = Step == STEP_TEXT.Length - 1 ? DisplayUiText.FinishStep.GetDisplayName() : DisplayUiText.NextStep.GetDisplayName();
        }
    }
}
