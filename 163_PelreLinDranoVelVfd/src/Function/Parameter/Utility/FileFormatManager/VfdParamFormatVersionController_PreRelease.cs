/*
 * Reads and writes a VFD parameter setting to and from an XML element in a layout where each group
 * is a "ParameterGroup" element holding "Param" children, followed by "CustomerParameterGroup"
 * elements. Save appends the groups of the bound setting unit to the element, and Load matches
 * elements back to existing groups by position plus name and to parameters by Id. Load then copies
 * buffered values into the matching parameters. Both methods work on the unit and element passed
 * to the constructor, so Dispose, which clears them, must not run before Save or Load. Failures
 * are logged and reported as a false return rather than thrown.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using System.Text;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Vfd.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// Controller for the pre-release parameter file layout; it keeps one setting unit and one XML
    /// element and moves data between them through Save and Load.
    /// </summary>
    class VfdParamFormatVersionController_PreRelease : IVfdParamFormatVersionController, IDisposable
    {
        #region Field
        /// <summary>
        /// Name of the root attribute that the constructor reads into FwVersionInFile.
        /// </summary>
        private readonly string FwVersion = "FwVersion";
        /// <summary>
        /// Name of the root attribute that the constructor reads into CurrentVersionInFile.
        /// </summary>
        private readonly string CurrentVersion = "CurrentVersion";
        /// <summary>
        /// Setting unit that Save reads from and Load writes into; it is set by the constructor and
        /// cleared by Dispose.
        /// </summary>
        private VfdParameterSettingBase parameterSettingUnit = null;
        /// <summary>
        /// Element that Save appends to and Load reads from; it is not cleared before Save, so
        /// existing children stay in place.
        /// </summary>
        private XElement xmlSource = null;
        #endregion

        #region Porperty
        public VfdParameterSettingBase ParameterSettingUnit
        {
            get { return parameterSettingUnit; }
        }
        public XElement XmlSource
        {
            get { return xmlSource; }
        }
        public string TargetVersion
        {
            get { return ""; }
        }
        /// <summary>
        /// Value of the FwVersion attribute on the source element, or null when the element or the
        /// attribute is missing.
        /// </summary>
        public string FwVersionInFile { get; set; }
        public string CurrentVersionInFile { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Keeps both references as given and reads the two version attributes once; later changes
        /// to the element's attributes are not reflected in the properties.
        /// </summary>
        public VfdParamFormatVersionController_PreRelease(VfdParameterSettingBase parameterSettingUnit, XElement xmlSource)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;
            this.FwVersionInFile = (xmlSource?.Attribute(FwVersion)?.Value);
            this.CurrentVersionInFile = (xmlSource?.Attribute(CurrentVersion)?.Value);
        }

        /// <summary>
        /// The finalizer only drops the two references through Dispose; it releases no other
        /// resources.
        /// </summary>
        ~VfdParamFormatVersionController_PreRelease()
        {
            this.Dispose();
        }
        #endregion

        /// <summary>
        /// Nulls the unit and element, after which Save and Load fail on their null checks or throw
        /// inside their try blocks and return false.
        /// </summary>
        public void Dispose()
        {
            this.parameterSettingUnit = null;
            this.xmlSource = null;
        }
        /// <summary>
        /// Returns true when groups were written; a missing customer group collection only logs a
        /// warning and still returns true.
        /// </summary>
        public bool Save()
        {
            try
            {
                // A null element is logged as an error and gives false without touching the unit's
                // groups.
                if (XmlSource != null)
                {
                    if (ParameterSettingUnit.Groups != null)
                    {
                        // Position of the group in write order, stored as its Id; Load rebuilds
                        // group names from this same position, so the order of Groups must be the
                        // same when the file is read back.
                        int paraGroupId = 0;
                        foreach (var paraGroup in ParameterSettingUnit.Groups)
                        {
                            // The group name is split on '.' and, when it has exactly two parts,
                            // only the second part is stored; for example "3.Motor" is written as
                            // "Motor", while "Motor" or "a.b.c" is written whole.
                            var splitGroupNameText = paraGroup.Name.Split(".".ToCharArray().FirstOrDefault());
                            string splitGroupNameStr = string.Empty;
                            if(splitGroupNameText.Length == 2)
							{
                                splitGroupNameStr = splitGroupNameText[1];
							}
							else
							{
                                splitGroupNameStr = paraGroup.Name;
							}
                            // The group attribute and the numeric parameter fields are written as
                            // hexadecimal text, and the unit-wide update flag is repeated on every
                            // group element.
                            XElement parameterGroupElement = new XElement("ParameterGroup", new XAttribute("Name", splitGroupNameStr),
                                                                                            new XAttribute("Id", paraGroupId.ToString()),
                                                                                            new XAttribute("Attribute", paraGroup.Attribute.ToString("X")),
                                                                                            new XAttribute("needUpdateConfigurationData", this.ParameterSettingUnit.NeedUpdateConfigurationData));
                            // Each group element goes directly under the source element, so Load
                            // finds it with Descendants.
                            XmlSource.Add(parameterGroupElement);
                            foreach (var para in paraGroup.Parameters)
                            {
                                // The Param element is attached before its attributes are filled,
                                // so a parameter that is not a VfdParameter still leaves an empty
                                // Param element in the file.
                                XElement parameterElement = new XElement("Param");
                                parameterGroupElement.Add(parameterElement);

                                VfdParameter temp = para as VfdParameter;
                                if (temp != null)
                                {
                                    // Text attributes are written only when non-null, because an
                                    // XAttribute cannot take a null value; Load treats a missing
                                    // Id as a reason to skip the element.
                                    if (temp.BufferValueText != null)
                                    {
                                        parameterElement.Add(new XAttribute("BufferValueText", temp.BufferValueText));
                                    }
                                    if (temp.Id != null)
                                    {
                                        parameterElement.Add(new XAttribute("Id", temp.Id));
                                    }
                                    if (temp.Description != null)
                                    {
                                        parameterElement.Add(new XAttribute("Description", temp.Description));
                                    }
                                    if (temp.Unit != null)
                                    {
                                        parameterElement.Add(new XAttribute("Unit", temp.Unit));
                                    }
                                    if (temp.MinimumText != null)
                                    {
                                        parameterElement.Add(new XAttribute("MinimumText", temp.MinimumText.ToString()));
                                    }
                                    if (temp.MaximumText != null)
                                    {
                                        parameterElement.Add(new XAttribute("MaximumText", temp.MaximumText.ToString()));
                                    }
                                    if (temp.DefaultValueText != null)
                                    {
                                        parameterElement.Add(new XAttribute("DefaultValueText", temp.DefaultValueText.ToString()));
                                    }
                                    // The address and the configured limits are written as hex,
                                    // together with the current decimal separator, which Load
                                    // compares against to convert BufferValueText.
                                    parameterElement.Add(new XAttribute("Address", temp.Address.ToString("X")),
                                                         new XAttribute("Attribute", temp.Configure.Attribute.ToString("X")),
                                                         new XAttribute("Default", temp.Configure.Default.ToString("X")),
                                                         new XAttribute("Minimum", temp.Configure.Minimum.ToString("X")),
                                                         new XAttribute("Maximum", temp.Configure.Maximum.ToString("X")),
                                                         new XAttribute("CultureInfo", UIFramework.UIFrameworkManager.LanguageManager.CurrentDecimalSeparator));
                                }
                            }
                            // The position is advanced for every group, including groups whose
                            // parameters are all skipped, so the Id always matches the group's
                            // index.
                            paraGroupId++;
                        }
                    }
                    else
                    {
                        LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Save(): Groups is null, the File Version is: {TargetVersion}");
                        return false;
                    }

                    // Each customer group serialises its own content through AppendXml into a
                    // named wrapper element that Load later gives back to ParserXml.
                    if(ParameterSettingUnit.CustomerParameterGroup != null)
					{
                        foreach (var customerPara in ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            XElement customerParaGroupNode = new XElement("CustomerParameterGroup", new XAttribute("Name", customerPara.Name));
                            customerPara.AppendXml(customerParaGroupNode);
                            XmlSource.Add(customerParaGroupNode);
                        }
                    }
                    else
					{
                        // A missing customer group collection is only a warning; the parameter
                        // groups already written stay in the element.
                        LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Save(): customerParameterGroup is null, the File Version is: {TargetVersion}");
                    }
                    return true;
                }
                // Reached only when XmlSource is null, because every branch inside the check
                // returns.
                LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Save(): XmlSource is null, the File Version is: {TargetVersion}");
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null unit, is logged with its text and
                // turned into a false return.
                LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Save(): Expection occured, the File Version is: {TargetVersion}\n{ex?.ToString()}");
                return false;
            }
        }
        /// <summary>
        /// Returns true when the element was read, even if some parameters were not found;
        /// mismatches are reported to the error list instead of failing the load.
        /// </summary>
        public bool Load(string deviceFwVersion = null)
        {
            try
            {
                if (XmlSource != null)
                {
                    // Becomes false as soon as a Param with an Id has no matching VfdParameter in
                    // its group, which triggers the firmware-difference message after the loop.
                    bool isSameFileVersion = true;
                    var xmlParaGroupNodes = XmlSource?.Descendants("ParameterGroup");
                    if (xmlParaGroupNodes != null && xmlParaGroupNodes.Count() > 0)
                    {
                        int groupId = 0;
                        // The update flag is taken from the first ParameterGroup element only, and
                        // the text comparison matches the lowercase "true" that XAttribute writes
                        // for a bool.
                        bool valueNeedUpdateConfigurationData = xmlParaGroupNodes.FirstOrDefault().Attribute("needUpdateConfigurationData").Value == "true";
                        // The unit's flag is only copied from the file while it is false, so a
                        // unit already marked for update stays marked.
                        if (!ParameterSettingUnit.NeedUpdateConfigurationData)
                        {
                            ParameterSettingUnit.NeedUpdateConfigurationData = valueNeedUpdateConfigurationData;
                        }


                        foreach (XElement eachXmlParaGroupNode in xmlParaGroupNodes)
                        {
                            XAttribute xmlGroupName = eachXmlParaGroupNode.Attribute("Name");
                            // A group element without a Name is skipped with a warning, while a
                            // null Groups collection stops the whole load with false.
                            if (xmlGroupName != null && ParameterSettingUnit.Groups != null)
                            {
                                // Rebuilds the full group name that Save shortened, using the
                                // element's position; the element at index 3 named "Motor" is
                                // looked up as "3.Motor".
                                var groupNameText = groupId.ToString() + "." + xmlGroupName.Value;
                                VfdParameterGroup group = ParameterSettingUnit.Groups.FirstOrDefault((e) =>
                                {
                                    return e.Name == groupNameText;
                                });
                                if (group != null)
                                {
                                    // Descendants also returns Param elements nested deeper than
                                    // direct children.
                                    var xmlParamNodes = eachXmlParaGroupNode?.Descendants("Param");
                                    if (xmlParamNodes != null && xmlParamNodes.Count() > 0)
                                    {
                                        foreach (XElement eachXmlParamNode in xmlParamNodes)
                                        {
                                            // A Param without an Id attribute gives a null id and
                                            // is skipped.
                                            var paramId = eachXmlParamNode.Attribute("Id")?.Value;
                                            if (paramId != null)
                                            {
                                                // Converts the stored Id to the format used by
                                                // current parameters before the lookup, so that
                                                // older ids can still match.
                                                string newIDFormat = this.GetNewFormatParameterID(paramId);
                                                var sourceTemp = group.Parameters.FirstOrDefault((par) =>
                                                {
                                                    return par.Id == newIDFormat;
                                                });
                                                VfdParameter param = sourceTemp as VfdParameter;

                                                if(param != null)
                                                {
                                                    // Stays false when the file has no CultureInfo
                                                    // attribute, so the buffer text is then used as
                                                    // stored.
                                                    bool isDifferenceBetweenCurrentCultureInfo_XmlCultureInfo = false;
                                                    var xmlCultureInfo = eachXmlParamNode.Attribute("CultureInfo");
                                                    if (xmlCultureInfo != null)
                                                    {
                                                        // Password fields never count as a separator
                                                        // difference, so their text is never rewritten.
                                                        if (xmlCultureInfo.Value != UIFramework.UIFrameworkManager.LanguageManager.CurrentDecimalSeparator && param.Configure.FieldType != FieldType.Password)
                                                        {
                                                            isDifferenceBetweenCurrentCultureInfo_XmlCultureInfo = true;
                                                        }
                                                        else
                                                        {
                                                            isDifferenceBetweenCurrentCultureInfo_XmlCultureInfo = false;
                                                        }
                                                    }

                                                    var bufferValueText = eachXmlParamNode.Attribute("BufferValueText");
                                                    if (bufferValueText != null)
                                                    {
                                                        if (isDifferenceBetweenCurrentCultureInfo_XmlCultureInfo == false)
                                                        {
                                                            // When separators match, a MAC address field is
                                                            // parsed as a whole number into BufferValue; text
                                                            // that does not parse leaves the current value
                                                            // unchanged.
                                                            if (param.FieldType == FieldType.MACAddress)
                                                            {
                                                                long macId = 0;
                                                                if(long.TryParse(bufferValueText.Value, out macId))
                                                                {
                                                                    param.BufferValue = macId;
                                                                }
                                                                
                                                            }
                                                            else
                                                            {
                                                                param.BufferValueText = bufferValueText.Value;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Swaps the file's separator for the current one, so
                                                            // a value saved as "1,5" under "," loads as "1.5"
                                                            // under ".".
                                                            param.BufferValueText = bufferValueText.Value.Replace(xmlCultureInfo.Value, UIFramework.UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                                                        }
                                                    }
                                                    // Called for every matched parameter, whether or not
                                                    // the file held a BufferValueText for it.
                                                    param.ResetPropertiesAfterLoadFile();
                                                }
                                                else if (param == null)
												{
                                                    // Marks the file as written for a different
                                                    // parameter set; this parameter's data is not
                                                    // applied anywhere.
                                                    isSameFileVersion = false;
												}

                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A group that does not match any name is only built from the
                                    // file when the update flag is set; otherwise its contents are
                                    // ignored.
                                    if (valueNeedUpdateConfigurationData)
                                    {
                                        group = new VfdParameterGroup(eachXmlParaGroupNode);
                                        ParameterSettingUnit.Groups.ToList().Add(group);
                                        // Removing the handler before adding it keeps a group from
                                        // being subscribed twice to the unit's change handler.
                                        group.OnDataChanged -= ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                        group.OnDataChanged += ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                    }
                                }
                            }
                            else
                            {
                                if (xmlGroupName == null)
                                {
                                    LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Load(): groupName from XML is null, the File Version is: {TargetVersion}");
                                }
                                if (ParameterSettingUnit.Groups == null)
                                {
                                    LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Load(): Groups is null, the File Version is: {TargetVersion}");
                                    return false;
                                }
                            }
                            // Advanced for skipped and unmatched groups too, so that later names
                            // keep lining up with the positions Save wrote.
                            groupId++;
                        }


                        // The mismatch is logged as an error but shown in the build output list
                        // only as an information item, and the load still continues.
                        if (!isSameFileVersion)
                        {
                            LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - The firmware version of the saved file is different from the offline edited version.");
                            string displayMessage =
                                UIFramework.UIFrameworkManager.LanguageManager.GetString("VFD 韌體版本不同 參數有異");

                            UIFramework.UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.BuildOutput,
                                ErrorListItemType.Information,
                                displayMessage, null, null, null);

                            UIFramework.UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                        }

                        // When the update flag is set, the flat parameter map is rebuilt from
                        // Groups, keyed by each full group name.
                        if (valueNeedUpdateConfigurationData)
                        {
                            this.ParameterSettingUnit.TotalParameter.Clear();
                            this.ParameterSettingUnit.TotalParameter.ToDictionary(x => x).Clear();
                            if (ParameterSettingUnit.Groups != null)
                            {
                                foreach (var group in this.ParameterSettingUnit.Groups)
                                {
                                    // The key is the full group name such as "3.Motor", not the
                                    // shortened name stored in the file.
                                    this.ParameterSettingUnit.TotalParameter.Add(group.Name, group.Parameters);
                                }
                            }
                            else
                            {
                                LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Load(): Groups is null, the File Version is: {TargetVersion}");
                                return false;
                            }
                            // Listeners are notified only on this rebuild path, not after a plain
                            // value load.
                            ParameterSettingUnit.InvokeParametersListChanged();
                        }
                    }
                    else if (xmlParaGroupNodes == null)
                    {
                        LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Load(): xmlParaGroupNodes from XML is null, the File Version is: {TargetVersion}");
                    }

                    // Customer groups are read even when the file has no parameter groups.
                    var customerParaGroupNodes = XmlSource?.Descendants("CustomerParameterGroup");
                    if(customerParaGroupNodes != null && customerParaGroupNodes.Count() > 0)
					{
                        // Existing customer groups are cleared only when the file has at least one
                        // customer group element, so a file without them keeps the current ones.
                        ParameterSettingUnit.CustomerParameterGroup.Clear();
                        foreach (var eachCustomerParaGroupNode in customerParaGroupNodes)
                        {
                            string groupName = eachCustomerParaGroupNode?.Attribute("Name").Value;
                            // The "Selected List" group reuses the unit's existing
                            // SelectedParameterGroup instance instead of creating a new one, so
                            // holders of that instance see the loaded content.
                            if(groupName == "Selected List")
							{
                                this.ParameterSettingUnit.SelectedParameterGroup.ParserXml(eachCustomerParaGroupNode);
                                ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", this.ParameterSettingUnit.SelectedParameterGroup);
                                this.ParameterSettingUnit.SelectedParameterGroup.CollectionChanged -= ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                this.ParameterSettingUnit.SelectedParameterGroup.CollectionChanged += ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                            }
							else
							{
                                // Every other name gets a fresh customer group bound to the unit
                                // and filled from its XML.
                                var customerGroup = new ParameterCustomerGroup(ParameterSettingUnit, groupName);
                                customerGroup.ParserXml(eachCustomerParaGroupNode);
                                ParameterSettingUnit.CustomerParameterGroup.Add(customerGroup.Name, customerGroup);
                                // Handlers are removed before being added again, so reloading does
                                // not subscribe a group twice.
                                customerGroup.CollectionChanged -= ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                customerGroup.CollectionChanged += ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                            }

                        }
                        // Raised once after all customer groups are rebuilt, not once for each
                        // group.
                        ParameterSettingUnit.InvokeCustomerGroupCollectionChanged();
                    }
                    else if(customerParaGroupNodes == null)
					{
                        LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Load(): customerParameterGroup is null, the File Version is: {TargetVersion}");
                    }

                    return true;
                }
                // Reached only when XmlSource is null; every path inside the check returns.
                LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Load(): XmlSource is null, the File Version is: {TargetVersion}");
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, such as a group element missing the update flag attribute, is
                // logged and turned into false; changes already applied to parameters are kept.
                LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_PreRelease.Load(): Expection occured, the File Version is: {TargetVersion}\n{ex?.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Used by Load to turn a stored parameter Id into the Id format that current parameters
        /// carry.
        /// </summary>
        private string GetNewFormatParameterID(string id)
        {
            // Only ids with exactly one dot are changed; ids with no dot or several dots are
            // returned as they are.
            var idAry = id.Split('.');
            if (idAry.Count() == 2)// like 1.1 of old, need transfer as the new format: .01
            {
                idAry[1] = idAry[1].Right(2);// like 1.01
                id = string.Join(".", idAry);
            }
            // The result is compared with VfdParameter.Id in Load, so an id that does not convert
            // to an existing one marks the file as a different version.
            return id;
        }
    }
}
