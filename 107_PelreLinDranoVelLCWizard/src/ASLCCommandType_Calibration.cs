namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// Underlying type is short because ParamMeasurementItem casts members to short and passes them
    /// to the command delegates. Values are not contiguous: per-channel first-point codes sit apart
    /// from the 0x0062 to 0x0069 block, and the flash write uses a decimal literal.
    /// </summary>
    public enum ASLCCommandType_Calibration : short
    {
        /// <summary>
        /// [Set] Enables the specified target function in calibration mode
        /// </summary>
        EnableCalibrationFunction = 0x0062,                               //[0x0] 98.

        /// <summary>
        /// [Set] Disable previously selected target function
        /// </summary>
        DisableCalibrationFunction = 0x0063,                              //[0x1] 99.

        /// <summary>
        /// [Set] Adjusts the first calibration point to the calibration weight
        /// </summary>
        CalibrationFirstPoint_CH1 = 0x0001,                               //[0x2]

        /// <summary>
        /// [Set] Adjusts the first calibration point to the calibration weight
        /// </summary>
        CalibrationFirstPoint_CH2 = 0x0015,                               //[0x3]

        /// <summary>
        /// CH1 [Set] Adjust the current weight measurement to zero, use when the sensor has a constant weight by the maintenance personnel to adjust the current weight to zero
        /// </summary>
        SubtractTareWeight_CH1 = 0x0064,                                  //[0x4]  100.

        /// <summary>
        /// CH1 [Set] Cancel previous subtraction 
        /// </summary>
        ClearSubtractTareWeight_CH1 = 0x0065,                             //[0x5]

        /// <summary>
        /// CH1 [Set] When the target function is at zero point, adjust the current weight measurement value to zero
        /// </summary>
        SetToZero_CH1 = 0x0066,                                           //[0x6]

        /// <summary>
        /// CH2 same as CH1
        /// </summary>
        SubtractTareWeight_CH2 = 0x0067,                                   //[0x7]    103

        /// <summary>
        /// CH2 [Set] Cancel previous subtraction 
        /// </summary>
        ClearSubtractTareWeight_CH2 = 0x0068,                             //[0x8]

        /// <summary>
        /// CH2 [Set] When the target function is at zero point, adjust the current weight measurement value to zero
        /// </summary>
        SetToZero_CH2 = 0x0069,                                           //[0x9]

        /// <summary>
        /// [Set] Save the setting information of the target function to the non-volatile flash area
        /// </summary>
        WriteToModuleFlashArea = 24577,                                   //[0xA]                                         
    }
}
