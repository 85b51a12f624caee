/*
 * Writes VFD parameter settings into an XML element and reads them back in the V1.0.02 layout. The
 * constructor keeps the parameter setting unit and the root XElement, and reads the firmware and
 * current version attributes from that root. Save adds device attributes to the root, then one
 * ParameterGroup element per group with a Param child per parameter, and then the customer groups.
 * Load reads update flags from the root and the first group to choose between rebuilding
 * parameters from configuration XML and reading saved values, then rebuilds the customer groups.
 * Both methods log problems and report them as false instead of passing exceptions on.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// 負責 format version V1.0.02 參數檔的儲存與讀取.
    /// </summary>
    internal class VfdParamFormatVersionController_V1002 : IVfdParamFormatVersionController, IDisposable
    {
        #region Readonly & Constructors

        /// <summary>
        /// Names of the root attributes that the constructor copies into FwVersionInFile and
        /// CurrentVersionInFile.
        /// </summary>
        readonly string FwVersion = "FwVersion";
        readonly string CurrentVersion = "CurrentVersion";

        /// <summary>
        /// xmlSource may be null, because every read of it uses null-conditional access, but
        /// parameterSettingUnit is used without a check in Save, Load and every log message.
        /// </summary>
        public VfdParamFormatVersionController_V1002(VfdParameterSettingBase parameterSettingUnit, XElement xmlSource)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;
            // Stays null when there is no source element or the attribute is absent. Load treats
            // null or empty as a firmware mismatch.
            FwVersionInFile = xmlSource?.Attribute(FwVersion)?.Value;
            CurrentVersionInFile = xmlSource?.Attribute(CurrentVersion)?.Value;
        }

        /// <summary>
        /// The finalizer only runs Dispose, which sets the two references to null.
        /// </summary>
        ~VfdParamFormatVersionController_V1002()
        {
            Dispose();
        }
        #endregion

        #region Properties
        private VfdParameterSettingBase parameterSettingUnit;
        public VfdParameterSettingBase ParameterSettingUnit { get { return parameterSettingUnit; } }

        private XElement xmlSource;
        public XElement XmlSource { get { return xmlSource; } }

        /// <summary>
        /// Written as the FormatVersion attribute by Save and included in each log message.
        /// </summary>
        public string TargetVersion { get { return "V1.0.02"; } }

        public string FwVersionInFile { get; set; }

        public string CurrentVersionInFile { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// After this call both ParameterSettingUnit and XmlSource return null.
        /// </summary>
        public void Dispose()
        {
            parameterSettingUnit = null;
            xmlSource = null;
        }

        /// <summary>
        /// Appends to XmlSource without clearing it first. XElement throws if an attribute with the
        /// same name already exists, and the catch turns that into false, so Save expects a root
        /// that does not yet carry these attributes.
        /// </summary>
        public bool Save()
        {
            bool result;

            try
            {
                if (XmlSource != null)
                {
                    // NeedUpdateAllParams is written with bool.ToString, giving "True" or "False".
                    // This is why Load lower-cases it before comparing.
                    XmlSource.Add(new XAttribute("DeviceName", ParameterSettingUnit.DeviceResource.DeviceName),
                        new XAttribute("FormatVersion", TargetVersion),
                        new XAttribute("NeedUpdateAllParams", ParameterSettingUnit.NeedUpdateAllParams.ToString()),
                        new XAttribute("QIPCode", parameterSettingUnit.ModuleDDF.QIPCode.ToString()),
                        new XAttribute("SlotNumber", parameterSettingUnit.SlotNumber.ToString())
                    );

                    // When Groups is null the root attributes above are already in place, so the
                    // element is left half-written while Save returns false.
                    if (ParameterSettingUnit.Groups != null)
                    {
                        foreach (VfdParameterGroup groupItem in ParameterSettingUnit.Groups)
                        {
                            // The flag comes from the setting unit, not from the group, so every
                            // group gets the same value. Load reads it only from the first group.
                            // XAttribute writes a bool as lowercase "true"/"false".
                            var xGroup = new XElement("ParameterGroup",
                                new XAttribute("Id", groupItem.Id),
                                new XAttribute("Name", groupItem.Name),
                                new XAttribute("NeedUpdateConfigurationData", ParameterSettingUnit.NeedUpdateConfigurationData)
                            );
                            XmlSource.Add(xGroup);

                            foreach (VfdParameter paramItem in groupItem.Parameters)
                            {
                                // The Param element is attached before its attributes are added.
                                // It is filled in place below.
                                var xParam = new XElement("Param");
                                xGroup.Add(xParam);

                                string bufferValueText = string.Empty;
                                string defaultValueText = string.Empty;
                                // String-typed parameters store the raw buffer and default values
                                // formatted with the invariant culture. Every other type uses the
                                // unit's own text properties.
                                if (paramItem.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.VFD_USR_String)
                                {
                                    bufferValueText = paramItem.BufferValue.ToString(CultureInfo.InvariantCulture);
                                    defaultValueText = paramItem.Configure.Default.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    bufferValueText = paramItem.BufferValueText;
                                    defaultValueText = paramItem.DefaultValueText;
                                }

                                // The address keeps AddressText with every 'H' removed and "0x" in
                                // front, so "2001H" becomes "0x2001". Attribute is written as
                                // uppercase hex, so 26 becomes "1A". CultureInfo stores the
                                // current decimal separator next to the number texts.
                                xParam.Add(new XAttribute("Id", paramItem.Id),
                                    new XAttribute("Address", "0x" + paramItem.AddressText.Replace("H", "")),
                                    new XAttribute("Description", paramItem.Description),
                                    new XAttribute("Unit", paramItem.Unit),
                                    new XAttribute("BufferValueText", bufferValueText),
                                    new XAttribute("DefaultValueText", defaultValueText),
                                    new XAttribute("MinimumText", paramItem.MinimumText),
                                    new XAttribute("MaximumText", paramItem.MaximumText),
                                    new XAttribute("Attribute", paramItem.Configure.Attribute.ToString("X")),
                                    new XAttribute("CultureInfo", UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)
                                    );
                            }
                        }
                    }
                    else
                    {
                        LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_V1002.Save(): Groups is null, the File Version is: {TargetVersion}");
                        return false;
                    }

                    // A missing customer group collection only causes a warning, and Save still
                    // returns true.
                    if (ParameterSettingUnit.CustomerParameterGroup != null)
                    {
                        foreach (ParameterCustomerGroup xcustomerItem in ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            var xGroup = new XElement("CustomerParameterGroup", new XAttribute("Name", xcustomerItem.Name));
                            // The group writes its own child content into the new element before
                            // that element is added to the root.
                            xcustomerItem.AppendXml(xGroup);
                            XmlSource.Add(xGroup);
                        }
                    }
                    else
                    {
                        LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_V1002.Save(): customerParameterGroup is null, the File Version is: {TargetVersion}");
                    }

                    result = true;
                }
                else
                {
                    LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_V1001.Save(): XmlSource is null, the File Version is: {TargetVersion}");
                    result = false;
                }
            }
            catch (Exception ex)
            {
                LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_V1002.Save(): Expection occured, the File Version is: {TargetVersion}\n" + ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// deviceFwVersion is compared with FwVersionInFile only on the branch that reads saved
        /// values. A mismatch there is logged and does not fail the load.
        /// </summary>
        public bool Load(string deviceFwVersion)
        {
            bool result = true;

            try
            {
                if (XmlSource != null)
                {
                    // Descendants searches the whole subtree, so ParameterGroup elements nested at
                    // any depth are found.
                    var xmlParaGroupNodes = XmlSource?.Descendants("ParameterGroup");
                    // When there are no group elements, nothing is logged and only the customer
                    // groups below are read.
                    if (xmlParaGroupNodes != null && xmlParaGroupNodes.Count() > 0)
                    {
                        // The comparison is exact, so only lowercase "true" counts, which is what
                        // Save writes here. If the attribute or the root's NeedUpdateAllParams is
                        // missing, .Value throws, and Load returns false from the catch.
                        bool firstNeedUpdateConfigDataFlag = xmlParaGroupNodes.FirstOrDefault().Attribute("NeedUpdateConfigurationData").Value == "true";
                        bool firstNeedUpdateAllParamsFlag = XmlSource.Attribute("NeedUpdateAllParams").Value.ToLower() == "true";

                        ParameterSettingUnit.NeedUpdateConfigurationData = firstNeedUpdateConfigDataFlag;
                        // The file can only turn the unit's flag on, never off. If the unit
                        // already requires a full update, that wins over the file.
                        if (!ParameterSettingUnit.NeedUpdateAllParams)
                            ParameterSettingUnit.NeedUpdateAllParams = firstNeedUpdateAllParamsFlag;

                        if (ParameterSettingUnit.NeedUpdateAllParams)
                        {
                            // Parameters are rebuilt from configuration XML, and the flag is then
                            // reset to the file's value. If the unit was true and the file false,
                            // the flag ends false and descriptions are refreshed. If the file was
                            // true, the flag stays true and a warning is shown in the main error
                            // list.
                            ParameterSettingUnit.UpdateParamsByParserConfigXml(XmlSource);
                            ParameterSettingUnit.NeedUpdateAllParams = firstNeedUpdateAllParamsFlag;

                            if (firstNeedUpdateAllParamsFlag)
                            {
                                var comment = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MSG_DIFFERENT_PARAMETER_CONFIG");
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Warning, comment, ""));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                            }
                            else
                                ParameterSettingUnit.ChangeParametersDescription();
                        }
                        else
                        {
                            // Saved values are read only when no full update is pending. A failed
                            // parse, a missing firmware version or a different firmware version
                            // only produces a warning.
                            bool parseSuccess = ParameterSettingUnit.ReadParamsByParserSavedFile(XmlSource);
                            if (!parseSuccess || string.IsNullOrEmpty(FwVersionInFile) || FwVersionInFile != deviceFwVersion)
                            {
                                LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1002.Load(): FwVersionInFile is not equal to deviceFwVersion{TargetVersion}");
                            }
                        }

                        // An error is logged whenever either flag read from the file was true,
                        // even though loading continues.
                        if (!result || firstNeedUpdateConfigDataFlag || firstNeedUpdateAllParamsFlag)
                        {
                            LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - The firmware version of the saved file is different from the offline edited version.");
                        }
                    }
                    else if (xmlParaGroupNodes == null)
                        LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1002.Load(): xmlParaGroupNodes from XML is null, the File Version is: {TargetVersion}");


                    // Customer groups are read whether or not parameter groups were found.
                    var xmlCustomerGroupNodes = XmlSource?.Descendants("CustomerParameterGroup");
                    if (xmlCustomerGroupNodes != null && xmlCustomerGroupNodes.Count() > 0)
                    {
                        // Existing customer groups are cleared only when the file contains at
                        // least one. Otherwise the current ones are kept.
                        ParameterSettingUnit.CustomerParameterGroup.Clear();

                        foreach (var custNode in xmlCustomerGroupNodes)
                        {
                            // A node without a Name attribute throws at .Value, and Load returns
                            // false from the catch.
                            string groupName = custNode?.Attribute("Name").Value;
                            // "Selected List" reuses the unit's existing SelectedParameterGroup
                            // object, clearing and re-parsing it so that references held elsewhere
                            // stay valid. The cast requires that object to be a
                            // ParameterCustomerGroup.
                            if (groupName == "Selected List")
                            {
                                ((ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup).ClearParameterList();
                                ((ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup).ParserXml(custNode);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", (ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup);
                                ((ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup).CollectionChanged -= ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                ((ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup).CollectionChanged += ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                            }
                            else
                            {
                                // Any other name gets a new group bound to the unit, keyed by the
                                // name the group reports after parsing.
                                var customerParameterGroup = new ParameterCustomerGroup(ParameterSettingUnit, groupName);
                                customerParameterGroup.ParserXml(custNode);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add(customerParameterGroup.Name, customerParameterGroup);
                                customerParameterGroup.CollectionChanged -= ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                customerParameterGroup.CollectionChanged += ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                            }
                        }
                        // A single change notification is raised after all groups have been added,
                        // rather than one per group.
                        ParameterSettingUnit.InvokeCustomerGroupCollectionChanged();
                    }
                    else if (xmlCustomerGroupNodes == null)
                        LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1002.Load(): customerParameterGroup is null, the File Version is: {TargetVersion}");

                    // Returns true even when saved values failed to parse or warnings were logged
                    // above.
                    return true;
                }
                else
                {
                    LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1002.Load(): XmlSource is null, the File Version is: {TargetVersion}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1002.Load(): Expection occured, the File Version is: {TargetVersion}\n" + ex);
                return false;
            }
        }

        /// <summary>
        /// Only ids with exactly one dot are rewritten. The second part is replaced by Right(2) of
        /// itself, so "A.B.C" or "A" is returned unchanged.
        /// </summary>
        private string GetNewFormatParameterID(string id)
        {
            var arrId = id.Split(new char[] { '.' });
            if (arrId.Count() == 2)//如果是為group.param的格式,則進行改寫
            {
                arrId[1] = arrId[1].Right(2);
                id = string.Join(".", arrId);
            }
            return id;
        }

        #endregion
    }
}
