/*
 * Writes the parameter groups and customer groups of a SolradexParameterSetting into an XML
 * element, and reads them back into that setting. Save appends one ParameterGroup element per
 * group, each holding Param children with hex-formatted configuration values and the decimal
 * separator in use, and then one CustomerParameterGroup element per customer group. Load reads the
 * needUpdateConfigurationData flag from the first ParameterGroup. When the flag is false, it
 * copies only buffer values into existing parameters matched by group name and Id. When it is
 * true, it rebuilds the groups from the XML, refills TotalParameter and raises a list-changed
 * notification. Both methods work on the setting and element given to the constructor, so they
 * must run before Dispose clears those references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Solradex.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// 此為 SOLRADEX DelpiUi Flow 版 Prerelease 格式的控制器。
    /// 由於 Flow 版本支援了部分舊版格式(1.5x、1.6x)，
    /// 故有新增此物件，供 SolradexParameterSetting.Save 及 SolradexParameterSetting.Load 時，依目前讀取的版號，切換到對應格式控制器物件。
    /// 
    /// 以下類別為 SOLRADEX DelpiUi Flow prerelease 版之格式，故命名為 SolradexParamFormatVersionController_PreRelease。
    /// </summary>
    class SolradexParamFormatVersionController_PreRelease : ISolradexParamFormatVersionController, IDisposable
    {
        #region Fields

        /// <summary>
        /// The setting that Save reads from and Load writes into; its deviceReource also supplies
        /// the device name for every log message.
        /// </summary>
        private SolradexParameterSetting parameterSettingUnit;

        /// <summary>
        /// The element that Save appends to and Load searches; Save removes nothing already
        /// present, so each call adds further children.
        /// </summary>
        private XElement xmlSource;

        #endregion

        #region Properties

        /// <summary>
        /// 取得 SolradexParameterSetting 實體
        /// </summary>
        public SolradexParameterSetting ParameterSettingUnit
        {
            get
            {
                return this.parameterSettingUnit;
            }
        }

        /// <summary>
        /// 取得 Xml 來源實體
        /// </summary>
        public XElement XmlSource
        {
            get
            {
                return this.xmlSource;
            }
        }

        /// <summary>
        /// 取得目標版本
        /// 目標版本為 SolradexStudio FIle Format進化的版本節點名稱。
        /// 可設定為 Major(西元年)、Minor(IPC Relese次數)、Revision(Checkin Serial Number)、Build(Reserved)
        /// 
        /// 由於此為 Prerelease 版本支援 1.5.x 以及 1.6.x 的版本，故無須此參數(回傳空值，即可)
        /// </summary>
        public string TargetVersion
        {
            get { return ""; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// 建立 SolradexParamFormatVersionController_PreRelease 實體
        /// </summary>
        /// <param name="parameterSettingUnit"></param>
        /// <param name="xmlSource"></param>
        public SolradexParamFormatVersionController_PreRelease(SolradexParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;
        }

        /// <summary>
        /// 摧毀物件
        /// </summary>
        ~SolradexParamFormatVersionController_PreRelease()
        {
            // The finalizer only calls Dispose, which clears the two references.
            this.Dispose();
        }

        /// <summary>
        /// 釋放效能
        /// </summary>
        public void Dispose()
        {
            // Only the references are dropped; neither the setting nor the XML element is changed
            // or disposed.
            this.parameterSettingUnit = null;
            this.xmlSource = null;
        }
        #endregion

        /// <summary>
        /// 依目前版號(SolradexParameterSettion的內容)，更新出XML內容。
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            try
            {
                // A null source is logged and reported as false without touching the setting.
                if (this.XmlSource != null)
                {
                    XElement newGroup;
                    if (ParameterSettingUnit.Groups != null)
                    {
                        // Gives each group a zero-based Id in enumeration order, so the third
                        // group is written with Id "2"; Load matches groups by Name, not by this
                        // Id.
                        int groupNumber = 0;
                        foreach (SolradexParameterGroup group in this.ParameterSettingUnit.Groups)
                        {
                            // The group Attribute is written as uppercase hex, so 255 becomes
                            // "FF". The setting-wide update flag is repeated on every group, but
                            // Load reads it only from the first, where a true value is written as
                            // "true".
                            newGroup = new XElement(
                                                   "ParameterGroup",
                                                   new XAttribute("Id", groupNumber.ToString()),
                                                   new XAttribute("Name", group.Name.ToString()),
                                                   new XAttribute("Attribute", group.Attribute.ToString("X")),
                                                   new XAttribute("needUpdateConfigurationData", this.ParameterSettingUnit.NeedUpdateConfigurationData)
                                                   );

                            // The group is attached to the source before its Param children are
                            // filled, so groups appear in the same order as the setting's Groups.
                            this.XmlSource.Add(newGroup);

                            foreach (IParameterItem parameterNode in group.Parameters)
                            {
                                XElement newParams = new XElement("Param");
                                // The Param element is attached before the type check. A parameter
                                // that is not an SolradexParameter, or has no Configure, still leaves
                                // an empty Param element in the group.
                                newGroup.Add(newParams);

                                SolradexParameter solradexParameter = parameterNode as SolradexParameter;
                                // Configure must be present because the hex attributes written
                                // below all read from it; parameters that fail this test keep
                                // their empty Param element.
                                if (solradexParameter != null && newParams != null && solradexParameter.Configure != null)
                                {
                                    //// 只有當非Null，才需要存擋
                                    if (solradexParameter.BufferValueText != null)
                                    {
                                        newParams.Add(new XAttribute("BufferValueText", solradexParameter.BufferValueText));
                                    }

                                    if (solradexParameter.Id != null)
                                    {
                                        newParams.Add(new XAttribute("Id", solradexParameter.Id));
                                    }

                                    if (solradexParameter.Description != null)
                                    {
                                        newParams.Add(new XAttribute("Description", solradexParameter.Description));
                                    }

                                    if (solradexParameter.Unit != null)
                                    {
                                        newParams.Add(new XAttribute("Unit", solradexParameter.Unit));
                                    }

                                    if (solradexParameter.MinimumText != null)
                                    {
                                        newParams.Add(new XAttribute("MinimumText", solradexParameter.MinimumText.ToString()));
                                    }

                                    if (solradexParameter.MaximumText != null)
                                    {
                                        newParams.Add(new XAttribute("MaximumText", solradexParameter.MaximumText.ToString()));
                                    }
                                    
                                    if (solradexParameter.DefaultValueText != null)
                                    {
                                        newParams.Add(new XAttribute("DefaultValueText", solradexParameter.DefaultValueText.ToString()));
                                    }

                                    // Address and the four Configure values are written
                                    // unconditionally as uppercase hex. CultureInfo records the
                                    // decimal separator current at save time, so Load can swap it,
                                    // for example when "," was saved and "." is now current.
                                    newParams.Add(new XAttribute("Address", solradexParameter.Address.ToString("X")),
                                                 new XAttribute("Attribute", solradexParameter.Configure.Attribute.ToString("X")),
                                                 new XAttribute("Default", solradexParameter.Configure.Default.ToString("X")),
                                                 new XAttribute("Minimum", solradexParameter.Configure.Minimum.ToString("X")),
                                                 new XAttribute("Maximum", solradexParameter.Configure.Maximum.ToString("X")),
                                                 new XAttribute("CultureInfo", UIFrameworkManager.LanguageManager.CurrentDecimalSeparator));
                                }
                            }

                            // Counts groups so that the next group gets the next Id.
                            groupNumber++;
                        }
                    }
                    else
                    {
                        // With no Groups the method fails before any customer groups are written.
                        LogService.Error("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Save(): Groups is null, the File Version is: " + this.TargetVersion);
                        return false;
                    }

                    // Customer groups are written after all parameter groups; a null collection
                    // only produces a warning, and Save still returns true.
                    if (this.ParameterSettingUnit.CustomerParameterGroup != null)
                    {
                        foreach (ParameterCustomerGroup group in this.ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            string groupName = string.Empty;
                            newGroup = new XElement("CustomerParameterGroup", new XAttribute("Name", group.Name));
                            // The customer group fills the new element's children itself before
                            // the element is attached to the source.
                            group.AppendXml(newGroup);
                            this.XmlSource.Add(newGroup);
                        }
                    }
                    else
                    {
                        LogService.Warn("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Save(): customerParameterGroup is null, the File Version is: " + this.TargetVersion);
                    }
                }
                else
                {
                    LogService.Error("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Save(): XmlSource is null, the File Version is: " + this.TargetVersion);
                    return false;
                }

                return true;
            }
            catch (Exception error)
            {
                // Any exception is logged with the device name and reported as false; elements
                // appended before the failure stay in the source.
                LogService.Error("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Save(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + error);
                return false;
            }
        }

        /// <summary>
        /// 讀取 XML 並且更新至 SolradexParameterSetting 物件內屬性
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            try
            {
                if (this.XmlSource != null)
                {
                    // 載入並更新 Solradex 功能參數(SOLRADEX Parameter Group)
                    IEnumerable<XElement> xmlParaGroupNodes = this.XmlSource?.Descendants("ParameterGroup");
                    // Descendants searches the whole subtree, so ParameterGroup elements nested at
                    // any depth are read, not only direct children.
                    if (xmlParaGroupNodes != null && xmlParaGroupNodes.Count() > 0)
                    {
                        int groupNumber = 0;
                        // The flag is true only for the exact text "true", which is what Save
                        // writes for a true bool; "True" or any other value counts as false. An
                        // exception from this step lands in the catch block and returns false.
                        bool needUpdateConfigurationData = xmlParaGroupNodes.FirstOrDefault().Attribute("needUpdateConfigurationData").Value == "true";
                        this.ParameterSettingUnit.NeedUpdateConfigurationData = needUpdateConfigurationData;

                        if (needUpdateConfigurationData)
                        {
                            // In update mode the existing groups are discarded, so the XML becomes
                            // the only source of groups for this setting.
                            this.ParameterSettingUnit.Groups.Clear();
                        }

                        foreach (XElement groupNode in xmlParaGroupNodes)
                        {
                            XAttribute groupName = groupNode.Attribute("Name");
                            if (groupName != null && this.ParameterSettingUnit.Groups != null)
                            {
                                // Groups are matched by name, and the first group with that name
                                // wins.
                                SolradexParameterGroup insideSolradexParamGroup = this.ParameterSettingUnit.Groups.FirstOrDefault(group => group.Name == groupName.Value);

                                // Inside Group part: name match       
                                if (insideSolradexParamGroup != null && needUpdateConfigurationData == false)
                                {
                                    // Keep mode restores only buffer values, and any configuration
                                    // attributes in the XML are ignored. XML groups with no
                                    // matching name are skipped without a log entry.
                                    IEnumerable<XElement> parameterNodes = groupNode?.Descendants("Param");
                                    if (parameterNodes != null && parameterNodes.Count() > 0)
                                    {
                                        foreach (XElement parameterNode in parameterNodes)
                                        {
                                            //Matching parameter.ID
                                            string number = parameterNode.Attribute("Id")?.Value;
                                            if (number != null)
                                            {
                                                // Within the matched group, parameters are found by
                                                // their Id string; an Id with no match in the group
                                                // is logged as an error, and the rest continue.
                                                SolradexParameter solradexParameter = insideSolradexParamGroup.Parameters.FirstOrDefault(par => par.Id == number) as SolradexParameter;

                                                if (solradexParameter != null)
                                                {
                                                    bool needConvertUISelectValue = false;
                                                    XAttribute expectedAttribute = parameterNode.Attribute("CultureInfo");
                                                    // Conversion is needed only when the file recorded a
                                                    // separator, that separator differs from the current
                                                    // one, and the field is not a Bitmap.
                                                    if (expectedAttribute != null
                                                        && expectedAttribute.Value != UIFrameworkManager.LanguageManager.CurrentDecimalSeparator
                                                        && solradexParameter.Configure.FieldType != FieldType.Bitmap)
                                                    {
                                                        needConvertUISelectValue = true;
                                                    }
                                                    else
                                                    {
                                                        needConvertUISelectValue = false;
                                                    }

                                                    XAttribute bufferValue = parameterNode.Attribute("BufferValueText");

                                                    if (bufferValue != null)
                                                    {
                                                        if (needConvertUISelectValue == false)
                                                        {
                                                            solradexParameter.BufferValueText = bufferValue.Value;
                                                        }
                                                        else
                                                        {
                                                            // Every occurrence of the saved separator is
                                                            // replaced, so "1,5" saved under "," loads as "1.5"
                                                            // when "." is current.
                                                            solradexParameter.BufferValueText = bufferValue.Value.Replace(expectedAttribute.Value, UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                                                        }
                                                    }

                                                    // Runs for every matched parameter, including those
                                                    // whose Param had no BufferValueText.
                                                    solradexParameter.ResetPropertiesAfterLoadFile();
                                                }
                                                else
                                                {
                                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "solradexParameter is null", null);
                                                }
                                            }
                                        }
                                    }
                                }

                                // Outside Group part: name match
                                // Inside Group part: name not match
                                else if (needUpdateConfigurationData == true)
                                {
                                    // In update mode each named XML group is built into a new
                                    // group object from the element, using the device type code
                                    // and the current description version.
                                    insideSolradexParamGroup = new SolradexParameterGroup(
                                                                        groupNode,
                                                                        this.ParameterSettingUnit.SolradexResource.DeviceTypeCode,
                                                                        this.ParameterSettingUnit.SolradexResource.DeviceDescription.CurrentVersion
                                                                        );
                                    this.ParameterSettingUnit.Groups.Add(insideSolradexParamGroup);
                                    // Removing the handler before adding it keeps it subscribed
                                    // only once on the group.
                                    insideSolradexParamGroup.OnDataChanged -= this.ParameterSettingUnit.SolradexParameterGroup_OnDataChanged;
                                    insideSolradexParamGroup.OnDataChanged += this.ParameterSettingUnit.SolradexParameterGroup_OnDataChanged;
                                }
                            }
                            else
                            {
                                // A group without a Name only produces a warning, and the loop
                                // moves on to the next group.
                                if (groupName == null)
                                {
                                    LogService.Warn("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] - SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Load(): groupName from XML is null, the File Version is: " + this.TargetVersion);
                                }

                                // A null Groups collection fails the whole load.
                                if (this.ParameterSettingUnit.Groups == null)
                                {
                                    LogService.Error("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] - SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Load(): Groups is null, the File Version is: " + this.TargetVersion);
                                    return false;
                                }
                            }

                            groupNumber++;
                        }

                        // 若有需要更新 SOLRADEX DDR，則依DDR內容，公告前端更動
                        if (needUpdateConfigurationData)
                        {
                            // TotalParameter is refilled from the rebuilt groups, keyed by group
                            // name, so it matches Groups after an update-mode load.
                            this.ParameterSettingUnit.TotalParameter.Clear();

                            if (this.ParameterSettingUnit.Groups != null)
                            {
                                foreach (SolradexParameterGroup group in this.ParameterSettingUnit.Groups)
                                {
                                    this.ParameterSettingUnit.TotalParameter.Add(group.Name, group.Parameters);
                                }
                            }
                            else
                            {
                                LogService.Error("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] - SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Load(): Groups is null, the File Version is: " + this.TargetVersion);
                                return false;
                            }

                            // Listeners are notified once, only in update mode, and only after
                            // both Groups and TotalParameter have been rebuilt.
                            this.ParameterSettingUnit.InvokeParametersListChanged();
                        }
                    }
                    else
                    {
                        // Descendants returns an empty sequence rather than null, so a file with
                        // no ParameterGroup skips to customer groups with nothing logged.
                        if (xmlParaGroupNodes == null)
                        {
                            LogService.Warn("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] - SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Load(): xmlParaGroupNodes from XML is null, the File Version is: " + this.TargetVersion);
                        }
                    }

                    // Load Solradex function customer parameters.
                    IEnumerable<XElement> xmlCustomerGroup = this.XmlSource?.Descendants("CustomerParameterGroup");
                    // Existing customer groups are replaced only when the file holds at least one
                    // CustomerParameterGroup; otherwise they are kept as they are.
                    if (xmlCustomerGroup != null && xmlCustomerGroup.Count() > 0)
                    {
                        this.ParameterSettingUnit.CustomerParameterGroup.Clear();
                        foreach (XElement groupNode in xmlCustomerGroup)
                        {
                            // A CustomerParameterGroup without a Name attribute throws here, and
                            // the load then ends in the catch block with false.
                            string groupName = groupNode?.Attribute("Name").Value;
                            if (groupName == "Selected List")
                            {
                                // The "Selected List" entry reuses the setting's existing
                                // SelectedParameterGroup object and parses into it, rather than
                                // creating a new group.
                                this.ParameterSettingUnit.SelectedParameterGroup.ParserXml(groupNode);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", this.ParameterSettingUnit.SelectedParameterGroup);
                                this.ParameterSettingUnit.SelectedParameterGroup.CollectionChanged -= this.ParameterSettingUnit.SolradexParameterGroup_OnDataChanged;
                                this.ParameterSettingUnit.SelectedParameterGroup.CollectionChanged += this.ParameterSettingUnit.SolradexParameterGroup_OnDataChanged;
                            }
                            else
                            {
                                // Every other name gets a new customer group owned by the setting,
                                // registered under the name the group reports after parsing.
                                ParameterCustomerGroup newCustomerGroup = new ParameterCustomerGroup(this.ParameterSettingUnit, groupName);
                                newCustomerGroup.ParserXml(groupNode);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add(newCustomerGroup.Name, newCustomerGroup);
                                newCustomerGroup.CollectionChanged -= this.ParameterSettingUnit.SolradexParameterGroup_OnDataChanged;
                                newCustomerGroup.CollectionChanged += this.ParameterSettingUnit.SolradexParameterGroup_OnDataChanged;
                            }
                        }

                        // Raised once, after all customer groups have been loaded and their
                        // handlers attached.
                        this.ParameterSettingUnit.InvokeCustomerGroupCollectionChanged();
                    }
                    else
                    {
                        if (xmlCustomerGroup == null)
                        {
                            LogService.Warn("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] - SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Load(): customerParameterGroup is null, the File Version is: " + this.TargetVersion);
                        }
                    }

                    // Success is reported even when the file held no groups of either kind.
                    return true;
                }
                else
                {
                    // With no source, nothing in the setting is changed.
                    LogService.Error("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] - SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Load(): XmlSource is null, the File Version is: " + this.TargetVersion);
                    return false;
                }
            }
            catch (Exception error)
            {
                // Any exception is logged and reported as false; changes already applied to the
                // setting, such as cleared groups, are not rolled back.
                LogService.Error("[" + this.ParameterSettingUnit.deviceReource.DeviceName + "] - SolradexParameterSetting - SolradexParamFormatVersionController_PreRelease.Load(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + error);
                return false;
            }
        }
    }
}
