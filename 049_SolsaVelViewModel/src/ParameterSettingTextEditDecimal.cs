/*
 * Edits an integer device parameter as signed decimal text and stores it as hex text, which
 * TryConvertDecStringToHexStringByDdfParamType produces for the parameter's data type. The setter,
 * ValidateWithWarning and Validate share one sequence. Blank input is rejected, the text is
 * converted, and DNP3 section overlap is checked when the module's hardware configuration supports
 * data points. Then the value is stored or range-checked through DdfParameterValue. The setter and
 * ValidateWithWarning report each failure in a dialog and warn when a COM station number changes,
 * while Validate only returns the result. With the one-argument constructor the module is null, so
 * the DNP3 and COM checks are skipped.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.DeviceBase.Protocols.HWCONFIG;
using System.Windows.Forms;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// ParameterSetting Object type 2 : TextEdit Decimal
    /// </summary>
    public class ParameterSettingTextEditDecimal : VM_ParameterSetting
    {
        #region Fields

        /// <summary>
        /// Parameter description that supplies the name, id, unit and data type shown and used by
        /// this editor.
        /// </summary>
        private readonly IParameterInfo _parameter;
        /// <summary>
        /// Owning module, null when built through the one-argument constructor; a null module turns
        /// off both the DNP3 overlap check and the COM station warning.
        /// </summary>
        private readonly ModuleBase _moduleBase;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// ParameterSetting Object 2: TextEdit
        /// </summary>
        /// <param name="ddfParameterValue"></param>
        public ParameterSettingTextEditDecimal(IDdfParameterValue ddfParameterValue)
            : this(null, ddfParameterValue)
        {
        }

        /// <summary>
        /// ParameterSetting Object 2: TextEdit
        /// </summary>
        /// <param name="ddfParameterValue"></param>
        public ParameterSettingTextEditDecimal(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.TextEdit;
            FieldType = FieldType.TextEdit_3;
            // Accepts an optional sign and one to ten digits, e.g. "-42" or "1234567890"; the mask
            // does not bound the value, which is range-checked during conversion and by
            // DdfParameterValue.
            EditMask = @"[+-]?[0-9]{1,10}";
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Meaningful name of this parameter
        /// </summary>
        public override string Name
        {
            get { return _parameter.Name; }
        }
        /// <summary>
        /// Set the number with the text in the TextEdit.
        /// </summary>
        public override object SetValue
        {
            // Returns the value as DdfParameterValue gives it; this class does no conversion back
            // from hex on read.
            get
            {
                return DdfParameterValue.GetValue();
            }
            set
            {
                // Read before anything is written so the COM station warning at the end can tell
                // whether the typed text differs from what was there.
                var oriValue = DdfParameterValue.GetValue();

                // A blank entry is ignored and keeps the stored value; value must not be null,
                // since ToString is called on it directly.
                if (string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return;
                }

                // Converts the decimal text to hex text sized by Type; only a data-type overflow
                // shows a message, and any other conversion failure returns silently.
                if (!value.ToString().TryConvertDecStringToHexStringByDdfParamType(Type, out var writeHexValue, out var isOutOfDataTypeRange))
                {
                    if (isOutOfDataTypeRange)
                    {
                        // With range checks off, the message shows the bounds of the data type
                        // itself instead of the parameter's Minimum and Maximum.
                        if (DoNotCheckRange)
                        {
                            GetDataTypeMinMax(out var dataTypeMin, out var dataTypeMax);
                            MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), dataTypeMin, dataTypeMax);
                        }
                        else
                        {
                            MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                        }
                    }
                    return;
                }

                // The overlap check runs before the value is stored, so a rejected section leaves
                // the parameter unchanged; it applies only when the parameter has a DNP3 data
                // point index.
                if (_moduleBase != null && _moduleBase.FieldBus.HardwareConfiguration is IDnp3DataPoint dnp3)
                {
                    if (dnp3.GetDataPointIndex(DdfParameterValue.Param_N, out var dataPointIndex))
                    {
                        if (!dnp3.IsLegalSection(writeHexValue,
                            DdfParameterValue.Param_N, dataPointIndex, false))
                        {
                            // Overlap with another section blocks the write and shows a warning
                            // instead of a range message.
                            MyRestrictMessageBox.ShowDialog(Message.CannotModifyDueToOverlapWithOtherSections, Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                }

                // SetValue returns false when DdfParameterValue rejects the hex value, and the
                // same DoNotCheckRange choice as above decides which limits the message shows.
                if (!DdfParameterValue.SetValue(writeHexValue))
                {
                    if (DoNotCheckRange)
                    {
                        GetDataTypeMinMax(out var dataTypeMin, out var dataTypeMax);
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), dataTypeMin, dataTypeMax);
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                    }
                    return;
                }

                // This warning comes after the value is stored, so it only informs the user and
                // never undoes the write.
                if (_moduleBase != null)
                {
                    // The COM1 and COM2 station parameters are looked up by number in the hardware
                    // configuration; this parameter interlocks when its Param_N matches either
                    // one.
                    bool c1Interlock = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetCOM1StationParamN() == DdfParameterValue.Param_N;
                    bool c2Interlock = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetCOM2StationParamN() == DdfParameterValue.Param_N;
                    // Compares the text of the earlier value with the typed text, so retyping the
                    // same text shows no warning.
                    bool valueChanged = !oriValue.ToString().Equals(value.ToString());

                    if ((c1Interlock || c2Interlock) && valueChanged)
                    {
                        MyRestrictMessageBox.ShowDialog(Message.ComStationChangedWarning, Language.Common.Warning, MessageBoxButtons.OK,
                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// Get the unit of this parameter.
        /// </summary>
        public override string Unit
        {
            get { return _parameter.UnitName; }
        }

        /// <summary>
        /// Get the default number of this object.
        /// </summary>
        public override object Default
        {
            get { return DdfParameterValue.Default; }
        }

        /// <summary>
        /// Get the Minimum number of this object.
        /// </summary>
        public override string Minimum
        {
            get { return DdfParameterValue.Min; }
        }

        /// <summary>
        /// Get the Maximum number of this object.
        /// </summary>
        public override string Maximum
        {
            get { return DdfParameterValue.Max; }
        }

        /// <summary>
        /// Get the identity number of this parameter in Device.
        /// </summary>
        public override int ParamN
        {
            get { return _parameter.Id; }
        }

        /// <summary>
        /// Get datatype of this parameter.
        /// </summary>
        public override string Type
        {
            get { return _parameter.Type; }
        }

        #endregion Public Properties

        #region Protect Properties
        protected override bool ShowPlaceHolders
        {
            get
            {
                return false;
            }
        }

        #endregion Protect Properties

        #region Public Functions
        /// <summary>
        /// Since some params need to do the interlock process and check other params,
        /// validate by itself is not sufficient, so this function can be override to do the extra validation
        /// if you override this function, don't forget to invoke DdfParameterValue.ValidateValue(value) with parameter value in bit format
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool ValidateWithWarning(object value)
        {
            // Follows the setter step by step but checks through ValidateValue instead of
            // SetValue, so nothing is stored and the result is returned as a bool.
            var oriValue = DdfParameterValue.GetValue();

            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            if (!value.ToString().TryConvertDecStringToHexStringByDdfParamType(Type, out var writeHexValue, out var isOutOfDataTypeRange))
            {
                if (isOutOfDataTypeRange)
                {
                    if (DoNotCheckRange)
                    {
                        GetDataTypeMinMax(out var dataTypeMin, out var dataTypeMax);
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), dataTypeMin, dataTypeMax);
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                    }
                }
                return false;
            }

            if (_moduleBase != null && _moduleBase.FieldBus.HardwareConfiguration is IDnp3DataPoint dnp3)
            {
                if (dnp3.GetDataPointIndex(DdfParameterValue.Param_N, out var dataPointIndex))
                {
                    if (!dnp3.IsLegalSection(writeHexValue,
                        DdfParameterValue.Param_N, dataPointIndex, false))
                    {
                        MyRestrictMessageBox.ShowDialog(Message.CannotModifyDueToOverlapWithOtherSections, Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }

            // A value the parameter rejects shows the same range message the setter would show,
            // chosen by DoNotCheckRange in the same way.
            if (!DdfParameterValue.ValidateValue(writeHexValue))
            {
                if (DoNotCheckRange)
                {
                    GetDataTypeMinMax(out var dataTypeMin, out var dataTypeMax);
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), dataTypeMin, dataTypeMax);
                }
                else
                {
                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value.ToString(), Minimum, Maximum);
                }
                return false;
            }

            if (_moduleBase != null)
            {
                bool c1Interlock = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetCOM1StationParamN() == DdfParameterValue.Param_N;
                bool c2Interlock = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetCOM2StationParamN() == DdfParameterValue.Param_N;
                bool valueChanged = !oriValue.ToString().Equals(value.ToString());

                if ((c1Interlock || c2Interlock) && valueChanged)
                {
                    MyRestrictMessageBox.ShowDialog(Message.ComStationChangedWarning, Language.Common.Warning, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    // As in the setter, a changed COM station number only raises a warning and
                    // does not cause validation to fail.
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Since some params need to do the interlock process and check other params,
        /// validate by itself is not sufficient, so this function can be override to do the extra validation
        /// if you override this function, don't forget to invoke DdfParameterValue.ValidateValue(value) with parameter value in bit format
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool Validate(object value)
        {
            var oriValue = DdfParameterValue.GetValue();

            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return false;
            }

            // The silent form: the out-of-range flag is discarded, and every failure simply
            // returns false with no dialog and no COM station warning.
            if (!value.ToString().TryConvertDecStringToHexStringByDdfParamType(Type, out var writeHexValue, out _))
            {
                return false;
            }

            // The DNP3 overlap rule still applies here, so Validate and the setter reject the same
            // overlapping values.
            if (_moduleBase != null && _moduleBase.FieldBus.HardwareConfiguration is IDnp3DataPoint dnp3)
            {
                if (dnp3.GetDataPointIndex(DdfParameterValue.Param_N, out var dataPointIndex))
                {
                    if (!dnp3.IsLegalSection(writeHexValue,
                        DdfParameterValue.Param_N, dataPointIndex, false))
                    {
                        return false;
                    }
                }
            }

            // The final answer is DdfParameterValue's own check of the converted hex text.
            return DdfParameterValue.ValidateValue(writeHexValue);
        }

        #endregion Public Functions
    }
}
