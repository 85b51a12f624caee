/*
 * Validates one axis's settings and gathers each failure as an error item in a private
 * ErrorsManager. DoAxisSettingCheck clears earlier results and then runs the checks in a fixed
 * order, passing each one the bound parameter its errors should point at; GetErrorList returns
 * what was gathered. A failed check does not stop the later ones, so one run can report several
 * errors. Most range checks use the stroke from the axis's GetStrokeValue. When no stroke is
 * available, the modulo and software-limit checks report a resolution error and the other stroke
 * range checks report nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Motion.Axis.Model.Errors;
using PelreLin.Component.Common.Utils;
using PelreLin.Plc.Corner.Motion.Axis.Model.Errors;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    /// <summary>
    /// Holds one axis and the errors found for it. Results stay until the next DoAxisSettingCheck
    /// clears them.
    /// </summary>
    internal class AxisSettingCheckerCorner
    {
        /// <summary>
        /// The axis whose settings, bound parameters and calculators every check reads. It is set
        /// once by the constructor.
        /// </summary>
        private PelreLin.Plc.Corner.Motion.Axis.Model.AxisSettingCorner AxisPtr;

        /// <summary>
        /// Errors accumulate here across checks and are cleared only at the start of
        /// DoAxisSettingCheck. Calling a single check directly appends to the previous results.
        /// </summary>
        private PelreLin.Component.Common.Utils.Error.ErrorsManager errorManager = new ErrorsManager();

        internal AxisSettingCheckerCorner(AxisSettingCorner axis)
        {
            AxisPtr = axis;
        }
        #region Utility CheckFuncs
        internal void CheckServoAxisHasBindingDevice()
        {
            // Only AxisType 0 needs a bound device, and the device is looked up by the axis's own
            // GuidCode. Other axis types pass this check.
            if (AxisPtr.AxisType.Value == 0 && AxisPtr.GetBindingServoDeviceByServoGuid(AxisPtr.GuidCode) == null)
            {
                ServoAxisNoBindingDeviceError error = new ServoAxisNoBindingDeviceError(AxisPtr);
                errorManager.AddErrorItem(error);
            }
        }

        /// <summary>
        /// Runs only when the cyclic mode flag parses to 0. An unparsable flag also counts as 0,
        /// because TryParse leaves its out value at 0.
        /// </summary>
        internal void CheckModuloMaxLargerThanMinPosRange(IDdfParameterValue param)
        {
            // The Corner-specific parameters are read from this binding, so the axis must be bound
            // to a GroupItem_ParaBindingCorner.
            var groupItem = AxisPtr.GroupItemBinding as GroupItem_ParaBindingCorner;
            int ModuloFlag;
            int.TryParse(groupItem.Para_CyclicModeEnable.GetValue(), out ModuloFlag);
            if (ModuloFlag == 0)
            {
                var strokeValue = AxisPtr.GetStrokeValue();
                if (strokeValue.Item1 == true)
                {
                    double stroke = (double)strokeValue.Item2;

                    double moduloMin, moduloMax;
                    // An unparsable limit becomes 0, so a blank minimum is treated as zero.
                    double.TryParse(groupItem.Para_ModuloMinPos.GetValue(), out moduloMin);

                    double.TryParse(groupItem.Para_ModuloMaxPos.GetValue(), out moduloMax);
                    // The maximum must exceed the minimum by at least one position step, 1/stroke.
                    // For stroke 1000, a span of 0.0005 fails and a span of 0.001 passes; equal
                    // limits always fail.
                    if (moduloMax - moduloMin < (1.0f / stroke))
                    {
                        ModuloMinLargerThenMaxError error = new ModuloMinLargerThenMaxError(AxisPtr, param);
                        errorManager.AddErrorItem(error);
                    }

                    // The range check still runs after a span failure, so the same parameter can
                    // carry two errors.
                    this.CheckParamWithStrokeMinMaxRange(param);
                }
                else
                {
                    // Without a stroke, neither the step nor the range can be derived, so a
                    // resolution error is reported against the parameter instead.
                    MotorResolutionCalculatorError error = new MotorResolutionCalculatorError(AxisPtr, param);
                    errorManager.AddErrorItem(error);
                }
            }
        }
        /// <summary>
        /// Applies the same span rule as the modulo check, but only when the software limit flag
        /// parses to exactly 1. For stroke 200, the limits must differ by at least 0.005.
        /// </summary>
        internal void CheckSoftwareLimitMaxLargeThanMinPosRange(IDdfParameterValue param)
        {
            var groupItem = AxisPtr.GroupItemBinding as GroupItem_ParaBindingCorner;
            int softwareLimitFlag;
            int.TryParse(groupItem.Para_SoftwareLimitEnableSetting.GetValue(), out softwareLimitFlag);
            if (softwareLimitFlag == 1)
            {
                var strokeValue = AxisPtr.GetStrokeValue();
                if (strokeValue.Item1 == true)
                {
                    double stroke = (double)strokeValue.Item2;

                    double softwareMin, softwarMax;
                    double.TryParse(groupItem.Para_SoftwareLimitMinPosition.GetValue(), out softwareMin);

                    double.TryParse(groupItem.Para_SoftwareLimitMaxPosition.GetValue(), out softwarMax);
                    if (softwarMax - softwareMin < (1.0f / stroke))
                    {
                        SoftwareLimitMinLargerThenMaxError error = new SoftwareLimitMinLargerThenMaxError(AxisPtr, param);
                        errorManager.AddErrorItem(error);
                    }

                    // Only the parameter passed in is checked against the stroke range.
                    // DoAxisSettingCheck passes the maximum position, so the minimum position is
                    // not range-checked here.
                    this.CheckParamWithStrokeMinMaxRange(param);
                }
                else
                {
                    MotorResolutionCalculatorError error = new MotorResolutionCalculatorError(AxisPtr, param);
                    errorManager.AddErrorItem(error);
                }
            }
        }
        /// <summary>
        /// Shows whether the stroke can be computed by running the same calculator the axis uses.
        /// Any exception becomes an error whose log holds the exception message, and the computed
        /// value is discarded.
        /// </summary>
        internal void CheckStrokeComputation(IDdfParameterValue param)
        {
            if (AxisPtr.AxisType.Value == 2 || AxisPtr.AxisType.Value == 1)
            {
                //不需要查伺服是否有绑定
                //只检查电机分辨率是否无法计算
                try
                {
                    // The calculator is obtained inside the try, so a failure while creating it is
                    // reported as a resolution error too.
                    MotorResolutionCalculatorCorner MotorResolutionCalculator = AxisPtr.GetMotorResolutionCalculator();
                    uint PulseCountsOfTravel;
                    // An unparsable pulse count becomes 0 and is passed to the calculator
                    // unchanged.
                    uint.TryParse(AxisPtr.GroupItemBinding.Para_PulseCountsOfTravelB.GetValue(), out PulseCountsOfTravel);

                    MotorResolutionCalculator.GetServoStrokeByPulsePerTurn(PulseCountsOfTravel);
                }
                catch (Exception e)
                {
                    MotorResolutionCalculatorError error = new MotorResolutionCalculatorError(AxisPtr, param);
                    error.ErrorLog = e.Message;
                    errorManager.AddErrorItem(error);
                }
            }
            //先依Axis型態再查伺服是否有綁定
            else
            {
                // Every axis type other than 1 and 2 takes this branch.
                var Device = AxisPtr.GetBindingServoDeviceByServoGuid(AxisPtr.GuidCode);

                if (Device == null)
                {
                    //没有绑定伺服无法计算行程
                    return;
                }

                var servoInfoObj = Device.GetDeviceInformationObject();
                // This is null when the binding does not expose the parameter as an
                // IDdfParameterValue. In that case the device-based gear ratio calculator is tried
                // whatever the device reports.
                var ParaSpecifiesTheNumberOfPulsesPerRev = AxisPtr.GroupItemBinding.Para_SpecifiesTheNumberOfPulsesPerRev as IDdfParameterValue;

                if (ParaSpecifiesTheNumberOfPulsesPerRev != null)
                {
                    int startServoResolutionBySetting;
                    // A value of 0, whether entered or the result of a failed parse, means no
                    // custom resolution was set.
                    int.TryParse(ParaSpecifiesTheNumberOfPulsesPerRev.GetValue(), out startServoResolutionBySetting);


                    //有绑定厂家提供的已知分辨率，且用户没有填自订分辨率B参数
                    if (servoInfoObj != null && servoInfoObj.MaxResolution != string.Empty && startServoResolutionBySetting == 0)
                    {
                        // On this path, computing the basic gear ratio parameters is the check
                        // itself. The stroke read afterwards is not used.
                        try
                        {
                            var servoCalculator = AxisPtr.GetComputeServoGearRatio();
                            servoCalculator.ComputBasicParams();
                            var stroke = servoCalculator.ServoStroke;
                        }
                        catch (Exception e)
                        {
                            ServoGearRatioCalculatorError error = new ServoGearRatioCalculatorError(AxisPtr, param);
                            error.ErrorLog = e.Message;
                            errorManager.AddErrorItem(error);
                        }
                    }
                    else
                    {
                        // Here the calculator is obtained before the try block, unlike in the
                        // AxisType 1 and 2 branch, so only the stroke computation is guarded.
                        MotorResolutionCalculatorCorner MotorResolutionCalculator = AxisPtr.GetMotorResolutionCalculator();
                        try
                        {
                            uint PulseCountsOfTravel;
                            uint.TryParse(AxisPtr.GroupItemBinding.Para_PulseCountsOfTravelB.GetValue(), out PulseCountsOfTravel);

                            MotorResolutionCalculator.GetServoStrokeByPulsePerTurn(PulseCountsOfTravel);
                        }
                        catch (Exception e)
                        {
                            MotorResolutionCalculatorError error = new MotorResolutionCalculatorError(AxisPtr, param);
                            error.ErrorLog = e.Message;
                            errorManager.AddErrorItem(error);
                        }
                    }
                }
                else
                {
                    // With no pulses-per-rev parameter, the device's MaxResolution is not
                    // consulted before trying the gear ratio calculation.
                    try
                    {
                        var servoCalculator = AxisPtr.GetComputeServoGearRatio();
                        servoCalculator.ComputBasicParams();
                        var stroke = servoCalculator.ServoStroke;
                    }
                    catch (Exception e)
                    {
                        ServoGearRatioCalculatorError error = new ServoGearRatioCalculatorError(AxisPtr, param);
                        error.ErrorLog = e.Message;
                        errorManager.AddErrorItem(error);
                    }
                }
            }
        }
        /// <summary>
        /// Accepts values within plus or minus 549755813887 / stroke. For stroke 1000 that is about
        /// ±549755813.887. When no stroke is available, nothing is reported here.
        /// </summary>
        internal void CheckParamWithStrokeMinMaxRange(IDdfParameterValue param)
        {
            var strokeValue = AxisPtr.GetStrokeValue();
            if (strokeValue.Item1 == true)
            {
                double stroke = (double)strokeValue.Item2;

                double max = 549755813887d / stroke;
                double min = -1.0f * (549755813887d / stroke);

                DoubleRange range = new DoubleRange { Minimum = min, Maximum = max };

                double currentValue;
                // An unparsable value is checked as 0, which lies inside the range for any
                // positive stroke.
                double.TryParse(param.GetValue(), out currentValue);

                if (!range.ContainsValue(currentValue))
                {
                    // The bounds are passed as text for the error message, formatted by double's
                    // default ToString.
                    ParameterWithStrokeMaxMinError error = new ParameterWithStrokeMaxMinError(AxisPtr, param, min.ToString(), max.ToString());
                    errorManager.AddErrorItem(error);
                }
            }
        }
        /// <summary>
        /// Bounds a velocity to 0..2147483647 / stroke. For example, a stroke of 0.5 allows up to
        /// about 4294967294. Negative values are rejected.
        /// </summary>
        internal void CheckVelocityParamWithStrokeMaxRange(IDdfParameterValue param)
        {
            var strokeValue = AxisPtr.GetStrokeValue();
            if (strokeValue.Item1 == true)
            {
                double stroke = strokeValue.Item2;

                double max = 2147483647d / (stroke);
                double min = 0d;

                DoubleRange range = new DoubleRange { Minimum = min, Maximum = max };

                double currentValue;
                // An unparsable value is checked as 0, which is the lower bound itself.
                double.TryParse(param.GetValue(), out currentValue);

                if (!range.ContainsValue(currentValue))
                {
                    ParameterWithStrokeVelocityMaxError error = new ParameterWithStrokeVelocityMaxError(AxisPtr, param, min.ToString(), max.ToString());
                    errorManager.AddErrorItem(error);
                }
            }
        }
        /// <summary>
        /// The maximum velocity is range-checked only when its switch parses to a positive value.
        /// Otherwise its value is ignored.
        /// </summary>
        internal void CheckMaxVelocityParam()
        {
            var groupItem = AxisPtr.GroupItemBinding as GroupItem_ParaBindingCorner;
            int maxVelocity;
            int.TryParse(groupItem.Para_MaxVelociteySwitch.GetValue(), out maxVelocity);
            if (maxVelocity > 0)
            {
                CheckVelocityParamWithStrokeMaxRange(groupItem.Para_MaxVelocitey);
            }
        }
        /// <summary>
        /// The speed is validated for every homing method except 35. With method 35, no speed check
        /// is made.
        /// </summary>
        internal void CheckHomingModeSpeed(IDdfParameterValue param)
        {
            int currentHomingType;
            int.TryParse(AxisPtr.GroupItemBinding.Para_HomingMethod.GetValue(), out currentHomingType);

            if (currentHomingType != 35)
            {
                CheckVelocityParamWithStrokeMaxRange(param);
            }
        }
        /// <summary>
        /// Applies only to AxisType 1 with encoder mode 4, and only when the manager's application
        /// object is the Corner variant and has a selection object. The identifier text must be
        /// valid for the identifier's supported data types.
        /// </summary>
        internal void CheckEncoderSymbolValid()
        {
            EncoderDataSourceIdentifierCorner DataSourceIdentifier = AxisPtr.DataSourceIdentifier;
            var ManagerPtr = AxisPtr.SuperManager;
            if (AxisPtr.AxisType.Value == 1)
            {
                var AppImpFuncObj = ManagerPtr.AppImpFuncObj as AxisAppImpFuncObjectCorner;

                if (AppImpFuncObj != null && AppImpFuncObj.EncoderDataSourceIdengifierSelectionObj != null)
                {
                    int encoderMode;
                    int.TryParse(AxisPtr.GroupItemBinding.Para_EncoderMode.GetValue(), out encoderMode);
                    if (encoderMode.Equals(4))
                    {
                        if (!AppImpFuncObj.EncoderDataSourceIdengifierSelectionObj.IsSpecifyDataTypeIdentifierValid(
                            DataSourceIdentifier.SupportDataTypeList,
                            DataSourceIdentifier.Identifier.RString))
                        {
                            EncoderDataSourceIdentifierSettingError error = new EncoderDataSourceIdentifierSettingError(AxisPtr);
                            errorManager.AddErrorItem(error);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For AxisType 0 with a bound device, checks that the computed gear ratio numerator and
        /// denominator fall within the device's UnitNumerator and UnitDenominator ranges. When the
        /// device lists no such range, the fixed bounds 1..536870910 and 1..2147483646 apply
        /// instead.
        /// </summary>
        internal void CheckServoGearRatioValid()
        {
            if (AxisPtr.AxisType.Value == 0)
            {

                var binding = AxisPtr.GetBindingServoDeviceByServoGuid(AxisPtr.GuidCode);

                if (binding == null)
                {
                    //没有绑定伺服无法计算伺服齿比
                    return;
                }

                var servoInfoObj = binding.GetDeviceInformationObject();
                var ParaSpecifiesTheNumberOfPulsesPerRev = AxisPtr.GroupItemBinding.Para_SpecifiesTheNumberOfPulsesPerRev as IDdfParameterValue;

                if (ParaSpecifiesTheNumberOfPulsesPerRev != null)
                {
                    int startServoResolutionBySetting;
                    int.TryParse(ParaSpecifiesTheNumberOfPulsesPerRev.GetValue(), out startServoResolutionBySetting);


                    //有绑定厂家提供的已知分辨率，且用户没有填自订分辨率参数
                    if (servoInfoObj != null && servoInfoObj.MaxResolution != string.Empty && startServoResolutionBySetting == 0)
                    {
                        var servoCalculator = AxisPtr.GetComputeServoGearRatio();
                        #region Numerator
                        try
                        {
                            servoCalculator.ComputBasicParams();
                            var Numerator = servoCalculator.GearRatioNumerator;

                            //先获取参数的Range
                            var UnitNumeratorRange = servoInfoObj.GetDeviceRangeList().FirstOrDefault(x => x.Name.Equals("UnitNumerator"));

                            if (UnitNumeratorRange != null)
                            {
                                if (Numerator < UnitNumeratorRange.Min || Numerator > UnitNumeratorRange.Max)
                                {
                                    // Thrown only to reach the catch below, which turns it into
                                    // the numerator error with this text as its log.
                                    throw new Exception("Numerator out of range");
                                }
                            }
                            else
                            {
                                if (Numerator < 1 || Numerator > 536870910)
                                {
                                    throw new Exception("Numerator out of range");
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            var error = new AxisUnitNumeratorOutOfRangeError(AxisPtr);
                            error.ErrorLog = e.Message;

                            errorManager.AddErrorItem(error);
                        }
                        #endregion
                        #region Denominator
                        try
                        {
                            // The basic parameters are computed again, so the denominator is still
                            // checked after a numerator failure and reports its own error.
                            servoCalculator.ComputBasicParams();
                            var Denominator = servoCalculator.GearRatioDenominator;

                            //先获取参数的Range
                            var UnitDenominatorRange = servoInfoObj.GetDeviceRangeList().FirstOrDefault(x => x.Name.Equals("UnitDenominator"));

                            if (UnitDenominatorRange != null)
                            {
                                if (Denominator < UnitDenominatorRange.Min || Denominator > UnitDenominatorRange.Max)
                                {
                                    throw new Exception("Denominator out of range");
                                }
                            }
                            else
                            {
                                if (Denominator < 1 || Denominator > 2147483646)
                                {
                                    throw new Exception("Denominator out of range");
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            var error = new AxisUnitDenominatorOutOfRangeError(AxisPtr);
                            error.ErrorLog = e.Message;

                            errorManager.AddErrorItem(error);
                        }
                        #endregion
                    }
                    else
                    {
                        // With a custom or unknown resolution, the ratio is derived from the pulse
                        // count B. Only exceptions are reported here; the returned values are not
                        // range-checked.
                        MotorResolutionCalculatorCorner MotorResolutionCalculator = AxisPtr.GetMotorResolutionCalculator();
                        try
                        {
                            uint PulseCountsOfTravel;
                            uint.TryParse(AxisPtr.GroupItemBinding.Para_PulseCountsOfTravelB.GetValue(), out PulseCountsOfTravel);

                            MotorResolutionCalculator.GetGearRatioNumerator(PulseCountsOfTravel);
                        }
                        catch (Exception e)
                        {
                            var error = new AxisUnitNumeratorOutOfRangeError(AxisPtr);
                            error.ErrorLog = e.Message;

                            errorManager.AddErrorItem(error);
                        }
                        try
                        {
                            uint PulseCountsOfTravel;
                            uint.TryParse(AxisPtr.GroupItemBinding.Para_PulseCountsOfTravelB.GetValue(), out PulseCountsOfTravel);

                            MotorResolutionCalculator.GetGearRatioDenominator(PulseCountsOfTravel);
                        }
                        catch (Exception e)
                        {
                            var error = new AxisUnitDenominatorOutOfRangeError(AxisPtr);
                            error.ErrorLog = e.Message;

                            errorManager.AddErrorItem(error);
                        }
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Returns what the last check run gathered, so it is meant to be read after
        /// DoAxisSettingCheck.
        /// </summary>
        internal IEnumerable<PelreLin.Component.Common.Utils.Error.IErrorItem> GetErrorList()
        {
            return errorManager.GetList();
        }

        internal void DoAxisSettingCheck()
        {
            // Clearing first keeps repeated runs from piling up duplicate errors.
            errorManager.Clear();
            var groupItem = AxisPtr.GroupItemBinding as GroupItem_ParaBindingCorner;

            CheckServoAxisHasBindingDevice();
            // Stroke errors are attached to the circumference or pitch parameter.
            CheckStrokeComputation(groupItem.Para_CircumferenceOrPitch);
            CheckModuloMaxLargerThanMinPosRange(groupItem.Para_ModuloMaxPos);
            // Both limit checks receive a maximum position parameter, which their errors will
            // reference.
            CheckSoftwareLimitMaxLargeThanMinPosRange(groupItem.Para_SoftwareLimitMaxPosition);


            CheckMaxVelocityParam();
            // The default and target velocities are always bounded, unlike the switched maximum
            // velocity.
            CheckVelocityParamWithStrokeMaxRange(groupItem.Para_DefaultVelocitey);
            CheckVelocityParamWithStrokeMaxRange(groupItem.Para_TargetVelocity);

            // Both homing speeds are skipped together when the homing method is 35.
            CheckHomingModeSpeed(groupItem.Para_HomingSpeed1);
            CheckHomingModeSpeed(groupItem.Para_HomingSpeed2);

            CheckEncoderSymbolValid();

            CheckServoGearRatioValid();
        }
    }
}
