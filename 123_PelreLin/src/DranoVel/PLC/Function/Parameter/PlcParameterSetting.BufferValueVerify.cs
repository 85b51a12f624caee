/*
 * Validates pairs of text values a user enters for DVP analog module parameters, and checks PLC
 * Ethernet address settings by product series. Each pair method looks both parameters up by id in
 * TotalParameter and fills the rule, info and min–max texts returned through out parameters. It
 * then checks the two parsed values against each other, often through the difference B − A, with
 * bounds picked from a companion parameter's BufferValue. Only when that pair rule passes does it
 * run each parameter's own BufferValueTextVerify or a fixed range check. An empty return string
 * means the values passed; otherwise it holds localized error text.
 */
using static PelreLin.DranoVel.UIFramework.UIFrameworkManager;
using PelreLin.DranoVel.Auxiliary.Function;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.UIFramework;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.Communication.CommProcessMgr.Base;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Class of PLC device parameter setting
    /// </summary>
    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        #region Public Method

        /// <summary>
        /// Checks a value pair where rule 1 requires B − A to lie within 401 to 5999 inclusive, and
        /// only for pairs that map to a companion parameter whose BufferValue is below 4. Returns
        /// an empty string when everything passes, and a single invalid-input message when parsing
        /// fails or the pair is not accepted. Otherwise it returns the rule message or the
        /// per-parameter messages.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP04DA_S2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            // Stays empty while checks pass; an empty value at the end is the success signal to
            // the caller.
            string errorMessages = string.Empty;
            // The as cast yields null for anything that is not a PlcParameter, including a null
            // lookup result, so par_A and par_B can be null from here on.
            PlcParameter par_A = ParametersUnitLib.GetParameterById(parameterId_A, TotalParameter) as PlcParameter;
            PlcParameter par_B = ParametersUnitLib.GetParameterById(parameterId_B, TotalParameter) as PlcParameter;
            double parValue_A = 0;
            double parValue_B = 0;
            PlcParameter otherPara = null;
            // Only these four exact id pairs, in this A/B order, select a companion parameter; any
            // other pair, including the same ids swapped, leaves otherPara null and ends in the
            // invalid-input return below.
            if (parameterId_A == "Param-3" && parameterId_B == "Param-4")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.0", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-5" && parameterId_B == "Param-6")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.1", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-7" && parameterId_B == "Param-8")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.2", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-9" && parameterId_B == "Param-10")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.3", TotalParameter) as PlcParameter;
            }

            // Inclusive bounds on the difference B − A. With A = 100, B = 600 gives 500 and
            // passes, while B = 450 gives 350 and fails.
            double rangeMIN = 401;
            double rangeMAX = 5999;
            // The rule text is filled before any validation, so the caller gets it even when an
            // invalid-input message is returned.
            ruleMessage = "[" + LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " + LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE") + " - " + LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE") + " : " + rangeMIN + " ~ " + rangeMAX;
            infoMessage = LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE");

            if (par_A != null)
            {
                // A parameter that was not found keeps an empty range text rather than causing an
                // error here.
                parameterA_MinMaxMessage = "(" + par_A.MinimumText + " ~ " + par_A.MaximumText + ")";
            }
            if (par_B != null)
            {
                parameterB_MinMaxMessage = "(" + par_B.MinimumText + " ~ " + par_B.MaximumText + ")";
            }

            // Parsing happens inside this condition, so parValue_A and parValue_B hold the parsed
            // numbers only when otherPara exists and its BufferValue is below 4. A BufferValue of
            // 4 or more is treated as invalid input, the same as unparsable text.
            if (otherPara != null && otherPara.BufferValue < 4 && (double.TryParse(value_A, out parValue_A) && double.TryParse(value_B, out parValue_B)))
            {
                // Both comparisons use the same difference; a failure sets only the rule-1
                // message, which in this method has no trailing newline.
                if ((parValue_B - parValue_A) < rangeMIN || (parValue_B - parValue_A) > rangeMAX)
                {
                    errorMessages = (LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1 " + LanguageManager.GetString("BOP_NOT_MATCH"));
                }
            }
            else
            {
                // Returns early, so neither parameter's own verification runs and the caller
                // receives only this message, with the out texts already filled.
                return LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            }

            // The per-parameter checks run only after rule 1 passes, so a rule-1 failure is
            // reported alone.
            if (string.IsNullOrEmpty(errorMessages))
            {
                // Both parameters are dereferenced directly here, so reaching this step requires
                // both ids to have resolved to PlcParameter objects.
                par_A.BufferValueTextVerify(value_A);
                par_B.BufferValueTextVerify(value_B);
                // A's message is followed by a newline and B's is appended last without one, so
                // two failures read as two lines.
                if (!string.IsNullOrEmpty(par_A?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessages = errorMessages + par_A?.BufferValueTextVerifyErrorMessage + "\n";
                }

                if (!string.IsNullOrEmpty(par_B?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessages += par_B?.BufferValueTextVerifyErrorMessage;
                }
            }

            return errorMessages;
        }

        /// <summary>
        /// Same flow as the DVP04DA_S2 check, but with six pairs and with bounds that depend on the
        /// companion parameter's BufferValue. B is also checked against a fixed offset range
        /// instead of its own verification. BufferValue has no upper limit here; any value other
        /// than 0 or 1 selects the narrower bounds.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP06AD_S(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            string errorMessages = string.Empty;
            PlcParameter par_A = ParametersUnitLib.GetParameterById(parameterId_A, TotalParameter) as PlcParameter;
            PlcParameter par_B = ParametersUnitLib.GetParameterById(parameterId_B, TotalParameter) as PlcParameter;
            double parValue_A = 0;
            double parValue_B = 0;
            PlcParameter otherPara = null;
            // Pairs run from Param-6/Param-7 up to Param-16/Param-17, each mapped to its own
            // companion id; any other pair leaves otherPara null.
            if (parameterId_A == "Param-6" && parameterId_B == "Param-7")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.0", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-8" && parameterId_B == "Param-9")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.1", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-10" && parameterId_B == "Param-11")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.2", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-12" && parameterId_B == "Param-13")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.3", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-14" && parameterId_B == "Param-15")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.4", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-16" && parameterId_B == "Param-17")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.5", TotalParameter) as PlcParameter;
            }

            double rangeMIN = 800;
            // A BufferValue of 0 or 1 widens the upper bound on B − A to 12000. Any other value
            // gives 6400, and so does a null otherPara, since null compares unequal to 0 and 1.
            // For example, with BufferValue 2, A = 0 and B = 7000 fails rule 1, but with
            // BufferValue 1 it passes.
            double rangeMAX = otherPara?.BufferValue == 0 || otherPara?.BufferValue == 1 ? (12000) : (6400);
            double offset_rangeMIN = -3200;
            // Absolute bounds for B alone, chosen by the same BufferValue test: -3200 to 16000 or
            // -3200 to 10400.
            double offset_rangeMAX = otherPara?.BufferValue == 0 || otherPara?.BufferValue == 1 ? (16000) : (10400);
            ruleMessage = "[" + LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " + LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE") + " - " + LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE") + " : " + rangeMIN + " ~ " + rangeMAX;
            infoMessage = LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE");

            if (par_A != null)
            {
                parameterA_MinMaxMessage = "(" + par_A.MinimumText + " ~ " + par_A.MaximumText + ")";
            }
            if (par_B != null)
            {
                // B's range text shows the offset bounds computed above instead of par_B's own
                // minimum and maximum, matching the check applied to B later.
                parameterB_MinMaxMessage = "(" + offset_rangeMIN + " ~ " + offset_rangeMAX + ")";
            }

            // BufferValue is not limited in this condition; only a missing companion or unparsable
            // text gives invalid input.
            if (otherPara != null && (double.TryParse(value_A, out parValue_A) && double.TryParse(value_B, out parValue_B)))
            {
                if ((parValue_B - parValue_A) < rangeMIN || (parValue_B - parValue_A) > rangeMAX)
                {
                    // This message ends with a newline so that any message appended after it
                    // starts on its own line.
                    errorMessages = (LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1 " + LanguageManager.GetString("BOP_NOT_MATCH") + "\n");
                }
            }
            else
            {
                return LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            }

            if (string.IsNullOrEmpty(errorMessages))
            {
                // Only A goes through its own parameter verification; par_B's
                // BufferValueTextVerify is not called in this method.
                par_A.BufferValueTextVerify(value_A);
                if (!string.IsNullOrEmpty(par_A?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessages = errorMessages + par_A?.BufferValueTextVerifyErrorMessage + "\n";
                }
                // B must lie within the offset bounds inclusive. With BufferValue 2, A = 10000 and
                // B = 11000 pass rule 1 with a difference of 1000, but B exceeds 10400 and fails
                // here.
                if (parValue_B < offset_rangeMIN || parValue_B > offset_rangeMAX)
                {
                    // The localized format string receives the newline and the two bounds as
                    // arguments 0, 1 and 2.
                    errorMessages += string.Format(LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), Environment.NewLine, offset_rangeMIN, offset_rangeMAX);
                }
            }

            return errorMessages;
        }

        /// <summary>
        /// Checks a pair in two stages. Four pairs with a companion id use BufferValue-dependent
        /// bounds on B − A. Any other pair whose values parse falls back to a second table with
        /// fixed bounds of 400 to 6000 and the BufferValue-below-4 condition. Either way, both
        /// parameters then go through their own verification.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP06XA_S(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            string errorMessages = string.Empty;
            PlcParameter par_A = ParametersUnitLib.GetParameterById(parameterId_A, TotalParameter) as PlcParameter;
            PlcParameter par_B = ParametersUnitLib.GetParameterById(parameterId_B, TotalParameter) as PlcParameter;
            double parValue_A = 0;
            double parValue_B = 0;
            PlcParameter otherPara = null;
            if (parameterId_A == "Param-7" && parameterId_B == "Param-8")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.0", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-9" && parameterId_B == "Param-10")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.1", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-11" && parameterId_B == "Param-12")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.2", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-13" && parameterId_B == "Param-14")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.3", TotalParameter) as PlcParameter;
            }

            double rangeMIN = 200;
            // BufferValue 0 or 1 gives B − A bounds of 200 to 3000; any other value, or a null
            // otherPara, gives 200 to 1600.
            double rangeMAX = otherPara?.BufferValue == 0 || otherPara?.BufferValue == 1 ? (3000) : (1600);
            double offset_rangeMIN = -800;
            // Offset bounds for B are -800 to 4000 or -800 to 2600 by the same test; in this
            // method they only feed B's range text, since B is later verified by its own
            // parameter.
            double offset_rangeMAX = otherPara?.BufferValue == 0 || otherPara?.BufferValue == 1 ? (4000) : (2600);
            ruleMessage = ruleMessage = "[" + LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " + LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE") + " - " + LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE") + " : " + rangeMIN + " ~ " + rangeMAX;
            infoMessage = LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE");
            if (par_A != null)
            {
                parameterA_MinMaxMessage = "(" + par_A.MinimumText + " ~ " + par_A.MaximumText + ")";
            }
            if (par_B != null)
            {
                // Overwritten in the fallback branch below, so this offset text reaches the caller
                // only on the primary path.
                parameterB_MinMaxMessage = "(" + offset_rangeMIN + " ~ " + offset_rangeMAX + ")";
            }

            // When otherPara is null the && stops before parsing, so both values are still 0 on
            // entry to the else branch.
            if (otherPara != null && (double.TryParse(value_A, out parValue_A) && double.TryParse(value_B, out parValue_B)))
            {
                if ((parValue_B - parValue_A) < rangeMIN || (parValue_B - parValue_A) > rangeMAX)
                {
                    errorMessages = (LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1 " + LanguageManager.GetString("BOP_NOT_MATCH") + "\n");
                }
            }
            else
            {
                // The else branch is reached either because no companion was found or because
                // parsing failed; parsing again tells the two apart, and only unparsable text
                // returns here.
                if ((!double.TryParse(value_A, out parValue_A) || !double.TryParse(value_B, out parValue_B)))
                {
                    return LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                }
                else
                {
                    #region not DVP06XA(DVP14SS/DVP24SS/DVP35SS)

                    // Fallback table for pairs the primary table does not know: Param-15/Param-16
                    // and Param-17/Param-18. Any other pair leaves otherPara null and returns
                    // invalid input below.
                    if (parameterId_A == "Param-15" && parameterId_B == "Param-16")
                    {
                        otherPara = ParametersUnitLib.GetParameterById("Param-2.4", TotalParameter) as PlcParameter;
                    }
                    else if (parameterId_A == "Param-17" && parameterId_B == "Param-18")
                    {
                        otherPara = ParametersUnitLib.GetParameterById("Param-2.5", TotalParameter) as PlcParameter;
                    }

                    // Fallback bounds on B − A. With A = 1000, B = 1500 gives 500 and passes,
                    // while B = 1300 gives 300 and fails.
                    rangeMIN = 400;
                    rangeMAX = 6000;
                    // Here the rule text names the two parameters by Description instead of fixed
                    // labels, which requires both parameters to have been found.
                    ruleMessage = "[" + LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1] " + par_B.Description + " - " + par_A.Description + " : " + rangeMIN + " ~ " + rangeMAX;

                    // Both range texts are replaced with each parameter's own minimum and maximum,
                    // discarding the offset text set for B above.
                    if (par_A != null)
                    {
                        parameterA_MinMaxMessage = "(" + par_A.MinimumText + " ~ " + par_A.MaximumText + ")";
                    }
                    if (par_B != null)
                    {
                        parameterB_MinMaxMessage = "(" + par_B.MinimumText + " ~ " + par_B.MaximumText + ")";
                    }

                    // Values already parsed at the else test are parsed again here; a BufferValue
                    // of 4 or more is reported as invalid input.
                    if (otherPara != null && otherPara.BufferValue < 4 && (double.TryParse(value_A, out parValue_A) && double.TryParse(value_B, out parValue_B)))
                    {
                        if ((parValue_B - parValue_A) < rangeMIN || (parValue_B - parValue_A) > rangeMAX)
                        {
                            errorMessages = (LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1 " + LanguageManager.GetString("BOP_NOT_MATCH"));
                        }
                    }
                    else
                    {
                        return LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                    }

                    #endregion not DVP06XA(DVP14SS/DVP24SS/DVP35SS)
                }
            }

            // Runs for both paths once rule 1 passes.
            if (string.IsNullOrEmpty(errorMessages))
            {
                par_A.BufferValueTextVerify(value_A);
                if (!string.IsNullOrEmpty(par_A?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessages = errorMessages + par_A?.BufferValueTextVerifyErrorMessage + "\n";
                }

                // B is verified by its own parameter here rather than against the offset bounds,
                // unlike the DVP06AD_S and DVP06XA_S2 checks.
                par_B.BufferValueTextVerify(value_B);
                if (!string.IsNullOrEmpty(par_B?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessages += par_B?.BufferValueTextVerifyErrorMessage;
                }
            }

            return errorMessages;
        }

        /// <summary>
        /// Mirrors the DVP06XA_S check with every bound moved one unit inward, for example 201 to
        /// 2999 instead of 200 to 3000. It differs in two ways: the fallback branch keeps B's
        /// offset range text, and B is always checked against the offset bounds rather than by its
        /// own verification.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP06XA_S2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            string errorMessages = string.Empty;
            PlcParameter par_A = ParametersUnitLib.GetParameterById(parameterId_A, TotalParameter) as PlcParameter;
            PlcParameter par_B = ParametersUnitLib.GetParameterById(parameterId_B, TotalParameter) as PlcParameter;
            double parValue_A = 0;
            double parValue_B = 0;
            PlcParameter otherPara = null;
            if (parameterId_A == "Param-7" && parameterId_B == "Param-8")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.0", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-9" && parameterId_B == "Param-10")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.1", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-11" && parameterId_B == "Param-12")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.2", TotalParameter) as PlcParameter;
            }
            else if (parameterId_A == "Param-13" && parameterId_B == "Param-14")
            {
                otherPara = ParametersUnitLib.GetParameterById("Param-2.3", TotalParameter) as PlcParameter;
            }

            double rangeMIN = 201;
            // BufferValue 0 or 1 gives B − A bounds of 201 to 2999; any other value, or a null
            // otherPara, gives 201 to 1599.
            double rangeMAX = otherPara?.BufferValue == 0 || otherPara?.BufferValue == 1 ? (2999) : (1599);
            double offset_rangeMIN = -799;
            // Offset bounds for B by the same test: -799 to 3999 or -799 to 2599.
            double offset_rangeMAX = otherPara?.BufferValue == 0 || otherPara?.BufferValue == 1 ? (3999) : (2599);
            ruleMessage = ruleMessage = "[" + LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " + LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE") + " - " + LanguageManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE") + " : " + rangeMIN + " ~ " + rangeMAX;
            infoMessage = LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE");

            if (par_A != null)
            {
                parameterA_MinMaxMessage = "(" + par_A.MinimumText + " ~ " + par_A.MaximumText + ")";
            }
            if (par_B != null)
            {
                parameterB_MinMaxMessage = "(" + offset_rangeMIN + " ~ " + offset_rangeMAX + ")";
            }

            if (otherPara != null && (double.TryParse(value_A, out parValue_A) && double.TryParse(value_B, out parValue_B)))
            {
                if ((parValue_B - parValue_A) < rangeMIN || (parValue_B - parValue_A) > rangeMAX)
                {
                    errorMessages = (LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1 " + LanguageManager.GetString("BOP_NOT_MATCH") + "\n");
                }
            }
            else
            {
                // Reached when no companion was found or parsing failed; only unparsable text
                // returns here.
                if ((!double.TryParse(value_A, out parValue_A) || !double.TryParse(value_B, out parValue_B)))
                {
                    return LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                }
                else
                {
                    #region not DVP06XA(DVP14SS/DVP24SS/DVP35SS)

                    if (parameterId_A == "Param-15" && parameterId_B == "Param-16")
                    {
                        otherPara = ParametersUnitLib.GetParameterById("Param-2.4", TotalParameter) as PlcParameter;
                    }
                    else if (parameterId_A == "Param-17" && parameterId_B == "Param-18")
                    {
                        otherPara = ParametersUnitLib.GetParameterById("Param-2.5", TotalParameter) as PlcParameter;
                    }

                    // Fallback bounds on B − A are 401 to 5999. The range texts are left as set
                    // above, so B's still shows the offset bounds.
                    rangeMIN = 401;
                    rangeMAX = 5999;
                    ruleMessage = "[" + LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1] " + par_B.Description + " - " + par_A.Description + " : " + rangeMIN + " ~ " + rangeMAX;
                    // A BufferValue of 4 or more, or a pair outside the fallback table, ends in
                    // invalid input.
                    if (otherPara != null && otherPara.BufferValue < 4 && (double.TryParse(value_A, out parValue_A) && double.TryParse(value_B, out parValue_B)))
                    {
                        if ((parValue_B - parValue_A) < rangeMIN || (parValue_B - parValue_A) > rangeMAX)
                        {
                            errorMessages = (LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1 " + LanguageManager.GetString("BOP_NOT_MATCH"));
                        }
                    }
                    else
                    {
                        return LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                    }

                    #endregion not DVP06XA(DVP14SS/DVP24SS/DVP35SS)
                }
            }

            if (string.IsNullOrEmpty(errorMessages))
            {
                par_A.BufferValueTextVerify(value_A);
                if (!string.IsNullOrEmpty(par_A?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessages = errorMessages + par_A?.BufferValueTextVerifyErrorMessage + "\n";
                }
                // Applies on both paths. In the fallback path the offset bounds were computed
                // while otherPara was still null, so B must lie within -799 to 2599. For example,
                // A = 0 and B = 2700 pass the 401 to 5999 rule but fail here.
                if (parValue_B < offset_rangeMIN || parValue_B > offset_rangeMAX)
                {
                    errorMessages += string.Format(LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), Environment.NewLine, offset_rangeMIN, offset_rangeMAX);
                }
            }

            return errorMessages;
        }

        /// <summary>
        /// Lower/upper bound check, with A as the lower bound and B as the upper bound. Rule 1
        /// needs A strictly less than B. For example, A=10 with B=10 fails and A=10 with B=11
        /// passes. The values must parse as int, so decimal text is reported as invalid input.
        /// </summary>
        public string TwoSpecialBufferValueTextVerify_DVP02DA_E2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            ruleMessage = string.Empty;
            infoMessage = string.Empty;
            parameterA_MinMaxMessage = string.Empty;
            parameterB_MinMaxMessage = string.Empty;

            string errorMessages = string.Empty;
            // Either lookup may yield null; a missing parameter only leaves its range text empty
            // and skips its own verification.
            PlcParameter par_A = ParametersUnitLib.GetParameterById(parameterId_A, TotalParameter) as PlcParameter;
            PlcParameter par_B = ParametersUnitLib.GetParameterById(parameterId_B, TotalParameter) as PlcParameter;
            int parValue_A = 0;
            int parValue_B = 0;
            // The rule text states only the ordering, carries no numeric bounds and is the same
            // for every pair of ids; no companion parameter is involved in this check.
            ruleMessage = "[" + LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1]  " + LanguageManager.GetString("HWC_DVP_MODULE_LOWER_BOUND") + " < " + LanguageManager.GetString("HWC_DVP_MODULE_UPPER_BOUND");
            infoMessage = LanguageManager.GetString("HWC_DVP_MODULE_PARAMETER_LOWER_UPPER_INFO_MESSAGE");

            if (par_A != null)
            {
                parameterA_MinMaxMessage = "(" + par_A.MinimumText + " ~ " + par_A.MaximumText + ")";
            }
            if (par_B != null)
            {
                parameterB_MinMaxMessage = "(" + par_B.MinimumText + " ~ " + par_B.MaximumText + ")";
            }

            if (int.TryParse(value_A, out parValue_A) && int.TryParse(value_B, out parValue_B))
            {
                // The rule text shown to the user reads "lower < upper", and the code rejects
                // exactly the case where A >= B.
                if (parValue_A >= parValue_B)
                {
                    errorMessages = (LanguageManager.GetString("PRG_DEBUG_CONDITION") + "1 " + LanguageManager.GetString("BOP_NOT_MATCH") + "\n");
                }
            }

            else
            {
                // Returned before any per-parameter verification, with the rule, info and range
                // texts already filled.
                return LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            }

            // Per-parameter verification runs only when A < B holds, so an ordering failure is
            // reported alone.
            if (string.IsNullOrEmpty(errorMessages))
            {
                if (par_A != null)
                {
                    par_A.BufferValueTextVerify(value_A);
                }

                if (par_B != null)
                {
                    par_B.BufferValueTextVerify(value_B);
                }

                // Messages are read after both verifications have run; A's is followed by a
                // newline and B's comes last.
                if (!string.IsNullOrEmpty(par_A?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessages = errorMessages + par_A?.BufferValueTextVerifyErrorMessage + "\n";
                }

                if (!string.IsNullOrEmpty(par_B?.BufferValueTextVerifyErrorMessage))
                {
                    errorMessages += par_B?.BufferValueTextVerifyErrorMessage;
                }
            }

            return errorMessages;
        }

        public string TwoSpecialBufferValueTextVerify_DVP04AD_E2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            // Applies the same lower-below-upper rule and messages as the DVP02DA_E2 check,
            // passing every out value through unchanged.
            return TwoSpecialBufferValueTextVerify_DVP02DA_E2(parameterId_A, value_A, parameterId_B, value_B, out ruleMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
        }

        public string TwoSpecialBufferValueTextVerify_DVP04DA_E2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            // Delegates to the shared lower/upper check, so any change to that method also changes
            // the rule for this module.
            return TwoSpecialBufferValueTextVerify_DVP02DA_E2(parameterId_A, value_A, parameterId_B, value_B, out ruleMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
        }

        public string TwoSpecialBufferValueTextVerify_DVP06XA_E2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            // Same delegation; the ids passed in decide which parameters are looked up, not the
            // module named in the method.
            return TwoSpecialBufferValueTextVerify_DVP02DA_E2(parameterId_A, value_A, parameterId_B, value_B, out ruleMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
        }

        public string TwoSpecialBufferValueTextVerify_DVP04PT_E2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            // Same delegation to the shared lower/upper check.
            return TwoSpecialBufferValueTextVerify_DVP02DA_E2(parameterId_A, value_A, parameterId_B, value_B, out ruleMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
        }

        public string TwoSpecialBufferValueTextVerify_DVP04TC_E2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            // Same delegation to the shared lower/upper check.
            return TwoSpecialBufferValueTextVerify_DVP02DA_E2(parameterId_A, value_A, parameterId_B, value_B, out ruleMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
        }

        public string TwoSpecialBufferValueTextVerify_DVP06PT_E2(string parameterId_A, string value_A, string parameterId_B, string value_B, out string ruleMessage, out string infoMessage, out string parameterA_MinMaxMessage, out string parameterB_MinMaxMessage)
        {
            // Same delegation to the shared lower/upper check.
            return TwoSpecialBufferValueTextVerify_DVP02DA_E2(parameterId_A, value_A, parameterId_B, value_B, out ruleMessage, out infoMessage, out parameterA_MinMaxMessage, out parameterB_MinMaxMessage);
        }

        /// <summary>
        /// Validates the PLC's Ethernet address settings, choosing which address groups to check
        /// from the series and type strings. Returns false with the failing validator's error
        /// message as soon as one group fails. Returns true when every checked group passes or when
        /// the product matches none of the branches.
        /// </summary>
        public bool IsValid_EhternetAddress(
            string productSeries,
            string productType,
            out string errorMessage)
        {
            // Stays empty on success; each validator call overwrites it through its out parameter.
            errorMessage = string.Empty;

            // Branch order matters: an AS series product is handled here and never reaches the SCM
            // test below, which looks at productType rather than productSeries.
            if (DeviceOption.IsAsSeries(productSeries))
            {
                Validate_EthernetAddress(
                    resource.IP1_modeAddress,
                    resource.IP1_ipAddress,
                    resource.IP1_maskAddress,
                    resource.GatewayAddress,
                    out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return false;
                }

                // AS300 products also check a second address group taken from fixed
                // PlcConfiguration entries, but only after the first group passes.
                if (DeviceOption.IsAs300Series(productSeries))
                {
                    Validate_EthernetAddress(
                        PlcConfiguration.AS300_CARD2_MODE_ADDRESS,
                        PlcConfiguration.AS300_CARD2_IP_ADDRESS,
                        PlcConfiguration.AS300_CARD2_SUBNET_MASK_ADDRESS,
                        PlcConfiguration.AS300_CARD2_GATEWAY_ADDRESS,
                        out errorMessage);

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        return false;
                    }
                }
            }
            else if (DeviceOption.IsAsSCM(productType))
            {
                // The SCM branch validates only the fixed PlcConfiguration address group, not the
                // resource addresses.
                Validate_EthernetAddress(
                    PlcConfiguration.AS_SCM_MODE_ADDRESS,
                    PlcConfiguration.AS_SCM_IP_ADDRESS,
                    PlcConfiguration.AS_SCM_SUBNET_MASK_ADDRESS,
                    PlcConfiguration.AS_SCM_GATEWAY_ADDRESS,
                    out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return false;
                }
            }
            else if (DeviceOption.IsDvpSeries(productSeries))
            {
                // With the second Ethernet port disabled, only the first address group is
                // validated; any other mode validates both groups in one call.
                if (GetEthernet2OpMode() == PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData.Ethernet2_OperatingMode.Disable)
                {
                    Validate_EthernetAddress(
                        resource.IP1_modeAddress,
                        resource.IP1_ipAddress,
                        resource.IP1_maskAddress,
                        resource.GatewayAddress,
                        out errorMessage);

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        return false;
                    }
                }
                else
                {
                    // Passes both modes first, then IP1's address, mask and gateway, then IP2's
                    // address and mask; the single gateway is given only with IP1.
                    Validate_TwoEthernetAddress(
                        resource.IP1_modeAddress,
                        resource.IP2_modeAddress,
                        resource.IP1_ipAddress,
                        resource.IP1_maskAddress,
                        resource.GatewayAddress,
                        resource.IP2_ipAddress,
                        resource.IP2_maskAddress,
                        out errorMessage);

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        return false;
                    }
                }
            }

            // Also reached by products that are none of AS, AS SCM or DVP, which are treated as
            // valid without any check.
            return true;
        }

        #endregion Public Method
    }
}
