/*
 * Keeps the SCM parameters Param-20, Param-21 and Param-24 in step: the value chosen in Param-20
 * decides which entries Param-21 offers, and a Param-21 value of 4 shows Param-24. Combobox specs
 * map display text to a value, and GetKeyByValue finds the text for a value by comparing its
 * string form, so the lookups never depend on the display texts. When Param-20 holds 7, Param-21
 * gets the entries for values 0 and 4, and otherwise those for 0 to 3.
 * RefreshComboboxLanguageChange applies the same filter to Param-21's own spec and then makes its
 * UI redraw.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.Parameter.Utility
{
    public static class PlcParameterSCMHelper
    {
        /// <summary>
        /// Runs only for the Param-20 combobox at address 20. Any other parameter, or a missing
        /// Param-21, leaves everything unchanged.
        /// </summary>
        public static void ApplyNIOSCMProtocolComboboxItems(PlcParameterSetting plcParameterUnit, PlcParameter plcParameter)
        {
            if (plcParameter.Id == "Param-20"
                && plcParameter.Address == 20
                && plcParameter.FieldType == FieldType.Combobox)
            {
                PlcParameter targetPlcParameter = plcParameterUnit.GetParameterById("Param-21", false) as PlcParameter;

                if (targetPlcParameter != null)
                {
                    // The subset is built from the full spec list and then becomes Param-21's
                    // item list.
                    Dictionary<string, object> ComboboxItemSpec = new Dictionary<string, object>();

                    string coDeviceReg = GetKeyByValue(targetPlcParameter.ComboboxItemSpec, "0");

                    // Param-20's current text is looked up in its own spec. A text that is not in
                    // the spec counts as "not 7" and takes the else branch, which offers values 0
                    // to 3.
                    if (plcParameter.ComboboxItemSpec.ContainsKey(plcParameter.BufferValueText)
                        && plcParameter.ComboboxItemSpec[plcParameter.BufferValueText].ToString() == "7")
                    {
                        if (!string.IsNullOrEmpty(coDeviceReg))
                        {
                            // Values are stored as doubles 0d to 4d, whose ToString gives "0" to
                            // "4", the same strings GetKeyByValue compares.
                            ComboboxItemSpec.Add(coDeviceReg, 0d);
                            // In both branches the selection is reset to the value-0 entry, when
                            // that entry exists, so Param-21 shows an entry from the new list.
                            targetPlcParameter.BufferValueText = coDeviceReg;
                        }
                        string coDeviceProfile = GetKeyByValue(targetPlcParameter.ComboboxItemSpec, "4");

                        if (!string.IsNullOrEmpty(coDeviceProfile))
                        {
                            ComboboxItemSpec.Add(coDeviceProfile, 4d);
                        }
                        
                    }
                    else
                    {
                        string coProfile1 = GetKeyByValue(targetPlcParameter.ComboboxItemSpec, "1");
                        string coProfile2 = GetKeyByValue(targetPlcParameter.ComboboxItemSpec, "2");
                        string coProfile3 = GetKeyByValue(targetPlcParameter.ComboboxItemSpec, "3");

                        if (!string.IsNullOrEmpty(coDeviceReg))
                        {
                            ComboboxItemSpec.Add(coDeviceReg, 0d);
                            targetPlcParameter.BufferValueText = coDeviceReg;
                        }

                        if (!string.IsNullOrEmpty(coProfile1))
                        {
                            ComboboxItemSpec.Add(coProfile1, 1d);
                        }

                        if (!string.IsNullOrEmpty(coProfile2))
                        {
                            ComboboxItemSpec.Add(coProfile2, 2d);
                        }

                        if (!string.IsNullOrEmpty(coProfile3))
                        {
                            ComboboxItemSpec.Add(coProfile3, 3d);
                        }
                    }
                    targetPlcParameter.UpdateComboBoxItem(ComboboxItemSpec);
                }
            }
        }

        /// <summary>
        /// Builds Param-21's list from its own spec using the rule above, reading Param-20's value,
        /// but leaves Param-21's selection unchanged. A null plcParameter is ignored.
        /// </summary>
        public static void RefreshComboboxLanguageChange(PlcParameterSetting plcParameterUnit, PlcParameter plcParameter)
        {
            if (plcParameter !=null 
                && plcParameter.Id == "Param-21" 
                && plcParameter.Address == 21
                && plcParameter.FieldType == FieldType.Combobox)
            {
                PlcParameter targetPlcParameter = plcParameterUnit.GetParameterById("Param-20", false) as PlcParameter;

                if (targetPlcParameter != null)
                {
                    string coDeviceReg = GetKeyByValue(plcParameter.ComboboxItemSpec, "0");
                    Dictionary<string, object> nwSelectDict = new Dictionary<string, object>();

                    if (targetPlcParameter.ComboboxItemSpec.ContainsKey(targetPlcParameter.BufferValueText)
                        && targetPlcParameter.ComboboxItemSpec[targetPlcParameter.BufferValueText].ToString() == "7")
                    {
                        if (!string.IsNullOrEmpty(coDeviceReg))
                        {
                            nwSelectDict.Add(coDeviceReg, 0d);
                        }

                        string coDeviceProfile = GetKeyByValue(plcParameter.ComboboxItemSpec, "4");

                        if (!string.IsNullOrEmpty(coDeviceProfile))
                        {
                            nwSelectDict.Add(coDeviceProfile, 4d);
                        }
                    }
                    else
                    {
                        string coProfile1 = GetKeyByValue(plcParameter.ComboboxItemSpec, "1");
                        string coProfile2 = GetKeyByValue(plcParameter.ComboboxItemSpec, "2");
                        string coProfile3 = GetKeyByValue(plcParameter.ComboboxItemSpec, "3");

                        if (!string.IsNullOrEmpty(coDeviceReg))
                        {
                            nwSelectDict.Add(coDeviceReg, 0d);
                        }

                        if (!string.IsNullOrEmpty(coProfile1))
                        {
                            nwSelectDict.Add(coProfile1, 1d);
                        }

                        if (!string.IsNullOrEmpty(coProfile2))
                        {
                            nwSelectDict.Add(coProfile2, 2d);
                        }

                        if (!string.IsNullOrEmpty(coProfile3))
                        {
                            nwSelectDict.Add(coProfile3, 3d);
                        }
                    }

                    plcParameter.UpdateComboBoxItem(nwSelectDict);
                    TriggerRefreshForParameterUI(plcParameter);
                }
            }
        }

        /// <summary>
        /// Returns the key of the first entry whose value's ToString equals index, so 4d matches
        /// "4". With no match, FirstOrDefault gives a default pair whose Key is null, and callers
        /// catch that with IsNullOrEmpty.
        /// </summary>
        public static string GetKeyByValue(Dictionary<string, object> dic, string index)
        {
            var result = dic.FirstOrDefault(x => x.Value.ToString() == index).Key;

            return result;
        }

        /// <summary>
        /// Only unhides Param-24, and only when Param-21's selected entry has value 4. Nothing here
        /// hides it again when another value is chosen.
        /// </summary>
        public static void ApplyNIOSCMCANopenID(PlcParameterSetting plcParameterUnit, PlcParameter plcParameter)
        {
            if (plcParameter.Id == "Param-21" &&
                plcParameter.Address == 21 &&
                plcParameter.FieldType == FieldType.Combobox)
            {
                PlcParameter targetPlcParameter = plcParameterUnit.GetParameterById("Param-24", false) as PlcParameter;

                if (targetPlcParameter != null && plcParameter.ComboboxItemSpec.ContainsKey(plcParameter.BufferValueText)
                       && plcParameter.ComboboxItemSpec[plcParameter.BufferValueText].ToString() == "4") 
                {
                    targetPlcParameter.IsHiddenParameter = false;
                }
            }
        }

        /// <summary>
        /// String.Contains is case-sensitive, so a device type containing "scm" in lower case does
        /// not match.
        /// </summary>
        public static bool IsSCMModule(HWProductFunction productFunction, string deviceType)
        {
            return productFunction == HWProductFunction.SafetyControl
                    && deviceType.Contains("SCM");
        }

        /// <summary>
        /// Flips the hidden flag and sets it back, so its value ends as it was and only what the
        /// setter does on each assignment takes effect.
        /// </summary>
        private static void TriggerRefreshForParameterUI(PlcParameter parameter)
        {
            bool oldValue = parameter.IsHiddenParameter;
            parameter.IsHiddenParameter = !oldValue;
            parameter.IsHiddenParameter = oldValue; 
        }
    }
}
