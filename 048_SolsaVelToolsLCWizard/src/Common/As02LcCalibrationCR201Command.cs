namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// The command of CR201 commander in AS02LC-A module.
    /// </summary>
    internal enum As02LcCalibrationCR201Command
    {
        /// <summary>
        /// Values are explicit and not in declaration order, so the listed order says nothing about
        /// the codes.
        /// </summary>
        ChannelCalibrationFirstPoint = 1,
        ChannelSubTareWeight = 100,
        ChannelClearSubTareWeight = 101,
        ChannelZero = 102,
        OpenAdjustCalibrationFunction = 98,
        CloseAdjustCalibrationFunction = 99,
        WriteFlashSettingFunction = 0x6001,
        // Called by As02lcDataCommunication and the calibration steps; the numbers are this tree's own
        // (the tare codes run in threes, channel 2's being 3 higher).
        StartCalibration = 96,
        FinishCalibration = 97,
        StartTareWeightAdjustment = 103,
        FinishTareWeightAdjustment = 104,
        CancelTareWeightAdjustment = 105,
    }
}
