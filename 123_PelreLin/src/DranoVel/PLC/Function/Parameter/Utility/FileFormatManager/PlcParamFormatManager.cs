/*
 * Loads and saves a PLC parameter setting to and from XML by handing the work to a format-version
 * controller, and converts the live setting to and from a project-file object. Save always picks
 * the "V1.0.01" controller. Load picks the controller from the version attribute on the element,
 * and an empty or missing version selects the pre-release controller. Both report the outcome only
 * through the log. GetLatestProjectParameterSetting and the second Load form a pair: the first
 * writes values and customer groups into the project object, and the second applies them back onto
 * parameters that already exist.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Plc.Function.Parameter.Utility.FileFormatManager;

namespace PelreLin.DranoVel.Plc.Function.Parameter.Utility.FileFormatManager
{
    public static class PlcParamFormatManager
    {
        /// <summary>
        /// The version is fixed here, so saving always writes the V1.0.01 layout whatever format
        /// was loaded; the caller gets no result and must read the log to know the outcome.
        /// </summary>
        public static void Save(PlcParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            IPlcParamFormatVersionController converter = null;

            converter = InitialVersionController(parameterSettingUnit, xmlSource, "V1.0.01");

            if (converter != null)
            {
                var success = converter.Save();
                if (success)
                {
                    IO.LogService.Info($"[{parameterSettingUnit.DeviceName}] - PlcParameterSetting - {nameof(PlcParamFormatManager)}.Save(): Successful, the File Version is: {converter.TargetVersion}");
                }
                else
                {
                    IO.LogService.Error($"[{parameterSettingUnit.DeviceName}] - PlcParameterSetting - {nameof(PlcParamFormatManager)}.Save(): Failed, the File Version is: {converter.TargetVersion}");
                }
            }
            else
            {
                IO.LogService.Error($"[{parameterSettingUnit.DeviceName}] - PlcParameterSetting - {nameof(PlcParamFormatManager)}.Save(): Failed, the File Version is: V1.0.01");
            }
        }

        public static void Load(PlcParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            var fileVersion = string.Empty;

            // "FORMAT_VERSION_NODE" is used only when "FormatVersion" is absent, not when it is
            // present but empty; if neither gives a non-empty value, fileVersion stays "" and the
            // pre-release controller is chosen.
            var versionAttribute = (xmlSource.Attribute("FormatVersion") != null) ? xmlSource.Attribute("FormatVersion") : xmlSource.Attribute("FORMAT_VERSION_NODE");
            if (versionAttribute != null && !string.IsNullOrEmpty(versionAttribute.Value))
            {
                fileVersion = versionAttribute.Value;
            }

            IPlcParamFormatVersionController converter = null;
            // A version with no matching controller, for example "V2.0", yields null, so nothing
            // is loaded and only an error is logged.
            converter = InitialVersionController(parameterSettingUnit, xmlSource, fileVersion);

            if (converter != null)
            {
                var success = converter.Load();
                if (success)
                {
                    // An empty version means the pre-release format was read, so it is shown as
                    // "N/A".
                    IO.LogService.Info($"[{parameterSettingUnit.DeviceName}] - PlcParameterSetting - {nameof(PlcParamFormatManager)}.Load(): Successful, the File Version is: {(fileVersion == string.Empty ? "N/A" : fileVersion)}");
                }
                else
                {
                    IO.LogService.Error($"[{parameterSettingUnit.DeviceName}] - PlcParameterSetting - {nameof(PlcParamFormatManager)}.Load(): Failed, the File Version is: {converter.TargetVersion}");
                }
            }
            else
            {
                IO.LogService.Error($"[{parameterSettingUnit.DeviceName}] - PlcParameterSetting - {nameof(PlcParamFormatManager)}.Load(): Failed, the File Version is: {fileVersion}");
            }
        }

        /// <summary>
        /// Builds a new project object on each call and never modifies parameterSettingUnit;
        /// Load(PlcParameterSetting, Project_ParameterSetting) reads this shape back.
        /// </summary>
        public static ProjectFile.Latest.Project_ParameterSetting GetLatestProjectParameterSetting(PlcParameterSetting parameterSettingUnit)
        {
            var plcParamSetting = new ProjectFile.Latest.Project_ParameterSetting();

            // A null Groups yields no parameter groups, but CustomerParameterGroup is enumerated
            // without a null check.
            if (parameterSettingUnit.Groups != null)
            {
                foreach (PlcParameterGroup grp in parameterSettingUnit.Groups)
                {
                    var prjParamGrp = new ProjectFile.Latest.Project_ParameterGroup()
                    {
                        Id = grp.Id,
                    };
                    // OfType keeps only PlcParameter items, so other IParameterItem kinds in a
                    // group are not written.
                    foreach (PlcParameter par in grp.Parameters.OfType<PlcParameter>())
                    {
                        string valueStr;
                        // String and password fields store their text; every other field type
                        // stores its numeric BufferValue.
                        if (par.Configure.IsFieldTypeString || par.Configure.IsFieldTypePassword)
                        {
                            valueStr = par.BufferValueText;
                        }
                        else
                        {
                            // Invariant culture writes 1.5 as "1.5" on any machine locale, which
                            // matches the invariant parse in Load.
                            valueStr = par.BufferValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        var prjParam = new ProjectFile.Latest.Project_Parameter()
                        {
                            Id = par.Id,
                            BufferValue = valueStr,
                        };
                        prjParamGrp.ParameterList.Add(prjParam);
                    }
                    plcParamSetting.ParameterGroupList.Add(prjParamGrp);
                }
            }

            foreach (var grp in parameterSettingUnit.CustomerParameterGroup.Values)
            {
                ProjectFile.Latest.Project_CustomerParameterGroup f = new ProjectFile.Latest.Project_CustomerParameterGroup
                {
                    Name = grp.Name
                };
                // Customer groups record only which parameter ids they contain, not values.
                foreach (IParameterItem par in grp.Parameters)
                {
                    f.ParameterList.Add(new ProjectFile.Latest.Project_Parameter()
                    {
                        Id = par.Id,
                    });
                }
                // The "Selected List" group is kept in its own field, and Load re-registers it
                // under this same key.
                if (String.Equals(grp.Name, "Selected List"))
                {
                    plcParamSetting.SelectedParameterGroup = f;
                }
                else
                {
                    plcParamSetting.CustomerParameterGroupList.Add(f);
                }
            }

            return plcParamSetting;
        }

        /// <summary>
        /// Only updates groups and parameters that already exist. Each group or parameter that
        /// cannot be found is logged and marks an error, but processing continues, so the result is
        /// true only when everything resolved.
        /// </summary>
        public static bool Load(PlcParameterSetting parameterSettingUnit, ProjectFile.Latest.Project_ParameterSetting projectParameterSetting)
        {
            bool hasAnyError = false;
            bool TryParseResultDouble;

            if (projectParameterSetting == null)
            {
                return false;
            }

            foreach (var groupNode in projectParameterSetting.ParameterGroupList)
            {
                // Groups are matched by Id when the node has a non-blank one, otherwise by Name;
                // the first match wins.
                var grp = (!string.IsNullOrWhiteSpace(groupNode.Id)) ?
                                                            (from pg in parameterSettingUnit.Groups
                                                             where string.Equals(pg.Id, groupNode.Id)
                                                             select pg).FirstOrDefault()
                                                          : (from pg in parameterSettingUnit.Groups
                                                             where string.Equals(pg.Name, groupNode.Name)
                                                             select pg).FirstOrDefault();

                if (grp != null)
                {
                    foreach (var parameterNode in groupNode.ParameterList)
                    {
                        // The parameter is looked up in the matched group first, then across the
                        // whole setting through GetParameterById.
                        var par = (from p in grp.Parameters
                                   where string.Equals(p.Id, parameterNode.Id)
                                   select p).FirstOrDefault() ?? parameterSettingUnit.GetParameterById(parameterNode.Id, false);

                        if (par is PlcParameter plcPar)
                        {
                            // A non-empty BufferValue takes precedence; BufferValueText is read
                            // only when BufferValue is empty.
                            if (!string.IsNullOrEmpty(parameterNode.BufferValue))
                            {
                                if (plcPar.Configure.IsFieldTypeString || plcPar.Configure.IsFieldTypePassword)
                                {
                                    plcPar.BufferValueText = parameterNode.BufferValue;
                                }
                                else if (plcPar.Configure.IsFieldTypeComboBox || plcPar.Configure.IsFieldTypeIPAddress || plcPar.Configure.IsFieldTypeRegisterComboBox || plcPar.Configure.IsFieldTypeRegisterStateComboBox)
                                {
                                    // Combo box, IP address and register combo types turn the
                                    // stored string back into a value through ParseStringValue.
                                    plcPar.BufferValue = plcPar.Configure.ParseStringValue(parameterNode.BufferValue);
                                }
                                else
                                {
                                    // For example, "12.5" becomes 12.5; if parsing fails, the
                                    // parameter keeps its previous value.
                                    TryParseResultDouble = double.TryParse(parameterNode.BufferValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var valueDouble);
                                    if (TryParseResultDouble)
                                    {
                                        plcPar.BufferValue = valueDouble;
                                    }
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(parameterNode.BufferValueText))
                            {
                                // Combo boxes saved as text are resolved through
                                // ParseComboBoxValue.
                                if (plcPar.Configure.IsFieldTypeComboBox)
                                {
                                    plcPar.BufferValue = plcPar.Configure.ParseComboBoxValue(parameterNode.BufferValueText);
                                }
                                else if (!(plcPar.Configure.IsFieldTypeComboBox || plcPar.Configure.IsFieldTypeIPAddress || plcPar.Configure.IsFieldTypePassword || plcPar.Configure.IsFieldTypeRegisterComboBox || plcPar.Configure.IsFieldTypeRegisterStateComboBox || plcPar.Configure.IsFieldTypeString))
                                {
                                    // NumberStyles.Number is narrower than the Any used above, so
                                    // text such as "1e3" fails here and leaves the value
                                    // unchanged.
                                    TryParseResultDouble = double.TryParse(parameterNode.BufferValueText, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var valueDouble);
                                    if (TryParseResultDouble)
                                    {
                                        plcPar.BufferValue = valueDouble;
                                    }
                                }
                                else
                                {
                                    // This branch covers IP address, password, register combo and
                                    // string types.
                                    plcPar.BufferValue = plcPar.Configure.ParseStringValue(parameterNode.BufferValueText);
                                }
                                // In this branch the text is stored as well, after the value has
                                // been set.
                                plcPar.BufferValueText = parameterNode.BufferValueText;
                            }
                            // Runs for every resolved PlcParameter, even when both stored values
                            // were empty and nothing was assigned.
                            plcPar.ResetPropertiesAfterLoadFile();
                        }
                        else
                        {
                            IO.LogService.Error($"[{parameterSettingUnit.DeviceName}] - PlcParameterSetting - {nameof(Load)}(): the Parameter is null, parameter id is: {parameterNode.Id}");
                            hasAnyError = true;
                        }

                    }
                }
                else
                {
                    IO.LogService.Error($"[{parameterSettingUnit.DeviceName}] - PlcParameterSetting - {nameof(Load)}(): the Parameter group is null, parameter group is: {groupNode.Id}");
                    hasAnyError = true;
                }
            }

            // Customer groups are rebuilt from scratch. "Selected List" is re-added with the
            // existing object, so references to it stay valid and only its contents are reloaded.
            parameterSettingUnit.CustomerParameterGroup.Clear();
            parameterSettingUnit.CustomerParameterGroup.Add("Selected List", parameterSettingUnit.SelectedParameterGroup);

            if (projectParameterSetting.SelectedParameterGroup != null)
            {
                parameterSettingUnit.SelectedParameterGroup.Load(projectParameterSetting.SelectedParameterGroup);
            }

            foreach (ProjectFile.Latest.Project_CustomerParameterGroup f in projectParameterSetting.CustomerParameterGroupList)
            {
                // Each customer group is a new object bound to this setting and registered under
                // its own Name.
                ParameterCustomerGroup g = new ParameterCustomerGroup(parameterSettingUnit, f.Name);
                g.Load(f);
                parameterSettingUnit.CustomerParameterGroup.Add(g.Name, g);
            }
            return !hasAnyError;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Only "" and "V1.0.01" produce a controller; any
        /// other string returns null.
        /// </summary>
        private static IPlcParamFormatVersionController InitialVersionController(PlcParameterSetting parameterSettingUnit, XElement xmlSource, string targetVersion = "")
        {
            IPlcParamFormatVersionController converter = null;

            switch (targetVersion)
            {
                case "":
                    converter = new PlcParamFormatVersionController_PreRelease(parameterSettingUnit, xmlSource);
                    break;
                case "V1.0.01":
                    converter = new PlcParamFormatVersionController_V1001(parameterSettingUnit, xmlSource);
                    break;
            }

            return converter;
        }
    }
}
