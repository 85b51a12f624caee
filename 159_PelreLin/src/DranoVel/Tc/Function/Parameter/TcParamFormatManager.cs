/*
 * Reads and writes the parameter values of a TcParameterSetting in two ways: through an XML
 * element, and through a Project_ParameterSetting model. For XML, the element's format-version
 * attribute is passed to InitialVersion, which picks the version handler that does the real
 * reading. Saving always picks the "V1.0.01" handler. GetLatestProjectParameterSetting copies
 * group parameter ids and values, plus the customer groups, out into a new model. The model
 * overload of Load writes those values back onto the matching parameters and rebuilds the customer
 * group collection.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    public static class TcParamFormatManager
    {
        #region Save

        /// <summary>
        /// Every save goes through the "V1.0.01" handler, whatever version the element was loaded
        /// from. The handler's Save result only decides whether an info entry or an error entry is
        /// logged; nothing is returned to the caller.
        /// </summary>
        public static void Save(TcParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            ITcParamFormatVersion formatVersion = null;

            formatVersion = InitialVersion(parameterSettingUnit, xmlSource, "V1.0.01");

            if (formatVersion != null)
            {
                if (formatVersion.Save())
                {
                    LogService.Info($"[{parameterSettingUnit.DeviceName}] - {nameof(TcParameterSetting)} - {nameof(TcParamFormatManager)}.{nameof(Save)}(): Successful, the File Version is: {formatVersion.TargetVersion}");
                }
                else
                {
                    LogService.Error($"[{parameterSettingUnit.DeviceName}] - {nameof(TcParameterSetting)} - {nameof(TcParamFormatManager)}.{nameof(Save)}(): Failed, the File Version is: {formatVersion.TargetVersion}");
                }
            }
            else
            {
                LogService.Error($"[{parameterSettingUnit.DeviceName}] - {nameof(TcParameterSetting)} - {nameof(TcParamFormatManager)}.{nameof(Save)}(): Failed, the File Version is: V1.0.01");
            }
        }
        #endregion Save

        #region Load

        /// <summary>
        /// Returns true only when a handler exists for the element's version string and that
        /// handler's Load succeeds. A version that InitialVersion does not recognise gives a null
        /// handler, logs an error and returns false.
        /// </summary>
        public static bool Load(TcParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            bool isLoadSuccess = false;
            string lstrFormatVersion = string.Empty;
            // "FormatVersion" is used when present; "FORMAT_VERSION_NODE" is read only when it is
            // absent. A missing attribute or an empty value leaves the version as an empty string,
            // which selects the pre-release handler.
            System.Xml.Linq.XAttribute lxnFormatVersion = xmlSource.Attribute("FormatVersion") != null
                                              ? xmlSource.Attribute("FormatVersion")
                                              : xmlSource.Attribute("FORMAT_VERSION_NODE");

            if (lxnFormatVersion != null && !string.IsNullOrEmpty(lxnFormatVersion.Value))
            {
                lstrFormatVersion = lxnFormatVersion.Value;
            }

            ITcParamFormatVersion formatVersion = null;

            formatVersion = InitialVersion(parameterSettingUnit, xmlSource, lstrFormatVersion);

            if (formatVersion != null)
            {
                isLoadSuccess = formatVersion.Load();

                if (isLoadSuccess)
                {
                    // An empty version string here means the pre-release handler was used, so
                    // "N/A" is logged instead of a blank.
                    LogService.Info($"[{parameterSettingUnit.DeviceName}] - {nameof(TcParameterSetting)} - {nameof(TcParamFormatManager)}.{nameof(Load)}(): Successful, the File Version is: {(lstrFormatVersion != string.Empty ? lstrFormatVersion : "N/A")}");
                }
                else
                {
                    LogService.Error($"[{parameterSettingUnit.DeviceName}] - {nameof(TcParameterSetting)} - {nameof(TcParamFormatManager)}.{nameof(Load)}(): Failed, the File Version is: {formatVersion.TargetVersion}");
                }
            }
            else
            {
                LogService.Error($"[{parameterSettingUnit.DeviceName}] - {nameof(TcParameterSetting)} - {nameof(TcParamFormatManager)}.{nameof(Load)}(): Failed, the File Version is: {lstrFormatVersion}");
            }

            return isLoadSuccess;
        }

        /// <summary>
        /// Builds a fresh model from the current state; the setting itself is not changed. Only
        /// parameters that are TcParameter instances are included. Customer group entries carry
        /// parameter ids only, without values.
        /// </summary>
        public static Project_ParameterSetting GetLatestProjectParameterSetting(TcParameterSetting parameterSettingUnit)
        {
            Project_ParameterSetting newModel = new Project_ParameterSetting();

            if (parameterSettingUnit.Groups != null)
            {
                foreach (TcParameterGroup group in parameterSettingUnit.Groups)
                {
                    var newParameterGroupModel = new Project_ParameterGroup()
                    {
                        Id = group.Id
                    };

                    foreach (var parameter in group.Parameters.OfType<TcParameter>())
                    {
                        string bufferValue;

                        // String, password and hex parameters keep their text form, because their
                        // value lives in BufferValueText rather than in the numeric BufferValue.
                        if (parameter.Configure.IsFieldTypeString || parameter.Configure.IsFieldTypePassword)
                        {
                            bufferValue = parameter.BufferValueText;
                        }
                        else if (parameter.Configure.IsHexType)
                        {
                            bufferValue = parameter.BufferValueText;
                        }
                        else
                        {
                            // Invariant culture writes 1.5 as "1.5" on any machine locale, which
                            // matches the invariant double.TryParse in the model Load.
                            bufferValue = parameter.BufferValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }

                        newParameterGroupModel.ParameterList.Add(new Project_Parameter()
                        {
                            Id = parameter.Id,
                            BufferValue = bufferValue
                        });
                    }

                    newModel.ParameterGroupList.Add(newParameterGroupModel);
                }
            }

            foreach (var customerParameterGroup in parameterSettingUnit.CustomerParameterGroup.Values)
            {
                var paramCustomerGpName = customerParameterGroup?.Name;
                var newParameterCustomerGroupModel = new Project_CustomerParameterGroup() { Name = paramCustomerGpName };

                foreach (var parameterItem in customerParameterGroup.Parameters)
                {
                    newParameterCustomerGroupModel.ParameterList.Add(new Project_Parameter()
                    {
                        Id = parameterItem.Id
                    });
                }

                // Exact, case-sensitive match: only the group named "Selected List" becomes
                // SelectedParameterGroup; every other customer group is appended to
                // CustomerParameterGroupList.
                if (string.Equals(paramCustomerGpName, "Selected List"))
                {
                    newModel.SelectedParameterGroup = newParameterCustomerGroupModel;
                }
                else
                {
                    newModel.CustomerParameterGroupList.Add(newParameterCustomerGroupModel);
                }
            }

            return newModel;
        }

        /// <summary>
        /// A null model returns false and changes nothing. Otherwise a missing group or parameter
        /// sets the result to false and logs an error, but loading continues for the remaining
        /// entries. The customer groups are rebuilt after the value loop whatever that result is.
        /// </summary>
        public static bool Load(TcParameterSetting parameterSettingUnit, Project_ParameterSetting projectParameterSetting)
        {
            if (projectParameterSetting == null)
            {
                return false;
            }

            bool isLoadSuccess = true;
           
            foreach (var groupNode in projectParameterSetting.ParameterGroupList)
            {
                // A group is matched by Id; Name is used only when the stored Id is null or
                // whitespace.
                var group = !string.IsNullOrWhiteSpace(groupNode.Id)
                            ? parameterSettingUnit.Groups.FirstOrDefault(g => string.Equals(g.Id, groupNode.Id))
                            : parameterSettingUnit.Groups.FirstOrDefault(g => string.Equals(g.Name, groupNode.Name));

                if (group != null)
                {
                    foreach (var parameterNode in groupNode.ParameterList)
                    {
                        var parameter = group.Parameters.FirstOrDefault(par => string.Equals(par.Id, parameterNode.Id));

                        if (parameter == null)
                        {
                            // Falls back to a search across the whole setting, so a parameter
                            // stored under a different group can still be found by its id.
                            parameter = parameterSettingUnit.GetParameterById(parameterNode.Id);
                        }

                        if (parameter is TcParameter paramTC)
                        {
                            // BufferValue, the field GetLatestProjectParameterSetting writes,
                            // takes priority. BufferValueText is read only when BufferValue is
                            // null or empty.
                            if (!string.IsNullOrEmpty(parameterNode.BufferValue))
                            {
                                if (paramTC.Configure.IsFieldTypeString || paramTC.Configure.IsFieldTypePassword)
                                {
                                    paramTC.BufferValueText = parameterNode.BufferValue;
                                }
                                else if (paramTC.Configure.IsFieldTypeComboBox
                                        || paramTC.Configure.IsFieldTypeIPAddress
                                        || paramTC.Configure.IsFieldTypeRegisterComboBox
                                        || paramTC.Configure.IsFieldTypeRegisterStateComboBox)
                                {
                                    // Combo box, IP address and register combo types store a
                                    // string that ParseStringValue turns back into the numeric
                                    // value.
                                    paramTC.BufferValue = paramTC.Configure.ParseStringValue(parameterNode.BufferValue);
                                }
                                else if (paramTC.Configure.IsHexType)
                                {
                                    paramTC.BufferValueText = parameterNode.BufferValue;
                                }
                                else
                                {
                                    // For any other type the text must parse as an invariant
                                    // number: "3.25" gives 3.25. Text that does not parse, such as
                                    // "abc", leaves the existing value as it was.
                                    if (double.TryParse(parameterNode.BufferValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out double value))
                                    {
                                        paramTC.BufferValue = value;
                                    }
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(parameterNode.BufferValueText))
                            {
                                // In this text-only branch, combo boxes use ParseComboBoxValue and
                                // plain numeric types use TryParse. Every remaining type (IP
                                // address, password, register combos, string) goes through
                                // ParseStringValue.
                                if (paramTC.Configure.IsFieldTypeComboBox)
                                {
                                    paramTC.BufferValue = paramTC.Configure.ParseComboBoxValue(parameterNode.BufferValueText);
                                }
                                else if (paramTC.Configure.IsFieldTypeComboBox == false 
                                        && paramTC.Configure.IsFieldTypeIPAddress == false 
                                        && paramTC.Configure.IsFieldTypePassword == false
                                        && paramTC.Configure.IsFieldTypeRegisterComboBox == false 
                                        && paramTC.Configure.IsFieldTypeRegisterStateComboBox == false 
                                        && paramTC.Configure.IsFieldTypeString == false)
                                {
                                    if (double.TryParse(parameterNode.BufferValueText, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out double value))
                                    {
                                        paramTC.BufferValue = value;
                                    }
                                }
                                else
                                {
                                    paramTC.BufferValue = paramTC.Configure.ParseStringValue(parameterNode.BufferValueText);
                                }

                                // Whatever value was parsed above, the raw text is also copied,
                                // and this happens after the value is set.
                                paramTC.BufferValueText = parameterNode.BufferValueText;
                            }

                            // Called for every TcParameter that is found, even when both stored
                            // values were empty and nothing was assigned.
                            paramTC.ResetPropertiesAfterLoadFile();
                        }
                        else
                        {
                            LogService.Error($"[{parameterSettingUnit.DeviceName}] - {nameof(TcParameterSetting)} - {nameof(Load)}(): the Parameter is null, parameter id is: {parameterNode.Id}");

                            isLoadSuccess = false;
                        }
                    }
                }
                else
                {
                    LogService.Error($"[{parameterSettingUnit.DeviceName}] - {nameof(TcParameterSetting)} - {nameof(Load)}(): the Parameter group is null, parameter group is: {groupNode.Id}");

                    isLoadSuccess = false;
                }
            }

            // The collection is cleared and the setting's own SelectedParameterGroup object is
            // added back under "Selected List". That object is filled from the model only when the
            // model has a selected group; otherwise it keeps its previous contents.
            parameterSettingUnit.CustomerParameterGroup.Clear();
            parameterSettingUnit.CustomerParameterGroup.Add("Selected List", parameterSettingUnit.SelectedParameterGroup);

            if (projectParameterSetting.SelectedParameterGroup != null)
            {
                parameterSettingUnit.SelectedParameterGroup.Load(projectParameterSetting.SelectedParameterGroup);
            }

            foreach (var customerParameterGpModel in projectParameterSetting.CustomerParameterGroupList)
            {
                // Each saved customer group is created as a new object tied to this setting,
                // filled from the model, and added under its name.
                var newCustomerParameterGroup = new ParameterCustomerGroup(parameterSettingUnit, customerParameterGpModel.Name);

                newCustomerParameterGroup.Load(customerParameterGpModel);
                parameterSettingUnit.CustomerParameterGroup.Add(newCustomerParameterGroup.Name, newCustomerParameterGroup);
            }

            return isLoadSuccess;
        }
        #endregion Load

        #region Private Methods
        /// <summary>
        /// Maps exact version strings to handlers: "" gives the pre-release handler and "V1.0.01"
        /// gives the V1001 handler. Any other string returns null, which both callers treat as a
        /// failure.
        /// </summary>
        private static ITcParamFormatVersion InitialVersion(TcParameterSetting parameterSettingUnit, XElement xmlSource, string targetVersion = "")
        {
            ITcParamFormatVersion formatVersion = null;

            switch (targetVersion)
            {
                case "":
                    formatVersion = new TcParamFormatVersion_PreRelease(parameterSettingUnit, xmlSource);
                    break;

                case "V1.0.01":
                    formatVersion = new TcParamFormatVersion_V1001(parameterSettingUnit, xmlSource);
                  break;
            }

            return formatVersion;
        }
        #endregion Private Methods
    }
}
