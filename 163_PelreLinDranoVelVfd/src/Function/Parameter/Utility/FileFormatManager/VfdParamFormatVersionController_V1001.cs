/*
 * Writes a VFD parameter setting unit to XML for format version V1.0.01 and reads it back. Save
 * adds to the given element the device name, the format version, a ParameterGroup element for each
 * group with a Param child for each parameter, and a CustomerParameterGroup element for each
 * customer group. Load reads the same structure. It either copies buffer values into the unit's
 * existing groups or, when the file flags a configuration update, takes group definitions from the
 * file and rebuilds the unit's parameter index. Both methods catch exceptions, log them and return
 * false.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.IO;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Vfd.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// Keeps the settings unit and XML element given to the constructor and shares them between
    /// Save and Load. Save adds its attributes and children directly to the caller's element.
    /// </summary>
    internal class VfdParamFormatVersionController_V1001 : IVfdParamFormatVersionController, IDisposable
    {
        private readonly string FwVersion = "FwVersion";
        private readonly string CurrentVersion = "CurrentVersion";

        private VfdParameterSettingBase parameterSettingUnit;
        public VfdParameterSettingBase ParameterSettingUnit
        {
            get
            {
                return parameterSettingUnit;
            }
        }

        private XElement xmlSource = null;
        public XElement XmlSource
        {
            get
            {
                return xmlSource;
            }
        }

        /// <summary>
        /// Fixed text that Save writes into the FormatVersion attribute and that every log message
        /// quotes.
        /// </summary>
        public string TargetVersion
        {
            get
            {
                return "V1.0.01";
            }
        }

        /// <summary>
        /// Raw attribute text read from the root element once, at construction.
        /// </summary>
        public string FwVersionInFile { get; set; }
        public string CurrentVersionInFile { get; set; }

        public VfdParamFormatVersionController_V1001(VfdParameterSettingBase parameterSettingUnit, XElement xmlSource)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;

            // The null-conditional chain yields null when either the source element or the
            // attribute is absent, so construction never throws here.
            this.FwVersionInFile = xmlSource?.Attribute(FwVersion)?.Value;
            this.CurrentVersionInFile = xmlSource?.Attribute(CurrentVersion)?.Value;
        }
        /// <summary>
        /// The finalizer only repeats Dispose, which drops references and holds no unmanaged
        /// resource.
        /// </summary>
        ~VfdParamFormatVersionController_V1001()
        {
            this.Dispose();
        }

        /// <summary>
        /// Clears both references and closes nothing.
        /// </summary>
        public void Dispose()
        {
            this.parameterSettingUnit = null;
            this.xmlSource = null;
        }

        /// <summary>
        /// Returns true once all regular groups are written. A missing customer group collection is
        /// only a warning, but a null group list or a null source element returns false.
        /// </summary>
        public bool Save()
        {
			try
			{
				if (XmlSource != null)
				{
					// These attributes are added before the group list is checked, so a false
					// return can still leave them on the element.
					XmlSource.Add(new XAttribute("DeviceName", ParameterSettingUnit.DeviceResource.DeviceName),
									new XAttribute("FormatVersion", TargetVersion));

					if (ParameterSettingUnit.Groups != null)
					{
						int index = 0;
						foreach (VfdParameterGroup group in ParameterSettingUnit.Groups)
						{
							string[] groupName = group.Name.Split(".".ToCharArray().FirstOrDefault());
							string tmpGroupName = string.Empty;
							if (groupName.Length == 2)
							{
								tmpGroupName = groupName[1];
							}
							else
							{
								tmpGroupName = group.Name;
							}

							// The flag comes from the unit, not the group, so every ParameterGroup
							// element carries the same value. XAttribute writes a bool as
							// lowercase "true" or "false", which is the exact text Load compares
							// against.
							XElement xmlPgs = new XElement("ParameterGroup",
													new XAttribute("Id", group.Id),
													new XAttribute("Name", group.Name),
													new XAttribute("NeedUpdateConfigurationData", ParameterSettingUnit.NeedUpdateConfigurationData));

							XmlSource.Add(xmlPgs);

							foreach (VfdParameter para in group.Parameters)
							{
								XElement xmlPs = new XElement("Param");
								xmlPgs.Add(xmlPs);

								// CultureInfo records the decimal separator in use when the file
								// was written, so Load can rewrite numeric text if the separator
								// later differs.
								xmlPs.Add(new XAttribute("Id", para.Id),
											new XAttribute("BufferValue", para.BufferValueText),
											new XAttribute("CultureInfo", UIFrameworkManager.LanguageManager.CurrentDecimalSeparator));
							}
							index++;
						}
					}
					else
					{
						LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_V1001.Save(): Groups is null, the File Version is: {this.TargetVersion}");
						return false;
					}

					if (ParameterSettingUnit.CustomerParameterGroup != null)
					{
						foreach (var customerGroup in ParameterSettingUnit.CustomerParameterGroup.Values)
						{
							string groupName = string.Empty;
							XElement xmlPgs = new XElement("CustomerParameterGroup",
													new XAttribute("Name", customerGroup.Name)
													);
							// The group fills its own element through AppendXml, and Load reads it
							// back with ParserXml.
							customerGroup.AppendXml(xmlPgs);

							XmlSource.Add(xmlPgs);
						}
					}
					else
					{
						LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_V1001.Save(): customerParameterGroup is null, the File Version is: {this.TargetVersion}");
					}

					return true;
				}
				else
				{
					LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_V1001.Save(): XmlSource is null, the File Version is: {this.TargetVersion}");
					return false;
				}
			}
			catch (Exception e)
			{
				// Any exception from building the XML ends here. Attributes or elements already
				// added stay on XmlSource.
				LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] VfdParameterSetting - VfdParamFormatVersionController_V1001.Save(): Expection occured, the File Version is: {this.TargetVersion}\n"+e);
				return false;
			}
		}

		/// <summary>
		/// Returns false only for a null source, a null group list or an exception. A file whose
		/// parameters or groups do not match the current definitions still returns true but is
		/// logged as a firmware mismatch.
		/// </summary>
		public bool Load(string deviceFwVersion = null)
        {
            bool isLoadSuccess = true;
            List<VfdParameterGroup> loadedGroups;
            // Starts from a copy of the current groups, so groups missing from the file stay, and
            // groups from the file are appended only in update mode. A null unit or null Groups
            // makes the nullable comparison false, giving an empty list.
            if (ParameterSettingUnit?.Groups?.Count() > 0)
            {
                loadedGroups = ParameterSettingUnit.Groups.ToList();
            }
            else
            {
                loadedGroups = new List<VfdParameterGroup>();
            }

			try
			{
				if (XmlSource != null)
				{
                    // Descendants searches all levels and returns an empty sequence when nothing
                    // matches. A file with no ParameterGroup elements leaves the regular groups
                    // untouched.
                    var xmlParaGroupNodes  = XmlSource?.Descendants("ParameterGroup");
                    
                    if (xmlParaGroupNodes != null && xmlParaGroupNodes.Count() > 0)
                    {

                        int index = 0;

                        // Only the first group element is consulted, and only the exact text
                        // "true" counts. For example, "True" or a missing value gives false, while
                        // a missing attribute throws into the catch.
                        bool needUpdate = xmlParaGroupNodes.FirstOrDefault().Attribute("NeedUpdateConfigurationData").Value == "true" ? true : false;
                        // The unit's flag can be raised by the file but never cleared here. The
                        // local needUpdate still follows the file alone.
                        if (!ParameterSettingUnit.NeedUpdateConfigurationData)
                        {
                            ParameterSettingUnit.NeedUpdateConfigurationData = needUpdate;
                        }

                        foreach (var xmlPg in xmlParaGroupNodes)
                        {
                            // Reading Value on a missing Id attribute throws, so such a file ends
                            // in the catch block.
                            string groupId = xmlPg.Attribute("Id").Value;

                            if (groupId != null && ParameterSettingUnit.Groups != null)
                            {
                                VfdParameterGroup paraGroup = ParameterSettingUnit.Groups.Where(group => group.Id == groupId).FirstOrDefault();

                                // Normal mode copies values only into groups that already exist. A
                                // group in the file with no matching Id is ignored unless
                                // needUpdate is set.
                                if (paraGroup != null && !needUpdate)
                                {
                                    var descendants = xmlPg?.Descendants("Param");

                                    if (descendants != null)
                                    {
                                        foreach (XElement xmlPs in descendants)
                                        {
                                            string parameterId = xmlPs.Attribute("Id").Value;

                                            if (parameterId != null)
                                            {
                                                int parameterIndex = -1;

                                                // IDs are converted to the current form before
                                                // matching, so a file written with the older
                                                // parameter ID layout still finds its parameter.
                                                string newIDFormat = GetNewFormatParameterID(parameterId);
                                                VfdParameter paraItem = paraGroup.Parameters.Where(par => par.Id == newIDFormat).FirstOrDefault() as VfdParameter;

                                                int dotIndex = parameterId.IndexOf(".");

                                                // With no dot, IndexOf gives -1 and the whole ID is
                                                // parsed. For example, "P1.007" parses and marks the
                                                // load as mismatched, while "P1.abc" is skipped
                                                // without marking it.
                                                if (paraItem == null && Int32.TryParse(parameterId.Substring(dotIndex + 1), out parameterIndex))
                                                {
                                                    // Special Case[Open file]_Parameter not existence in new firmware
                                                    isLoadSuccess = false;
                                                }
                                                else if (paraItem != null)
                                                {
                                                    bool isSpecialFormat = false;
                                                    XAttribute cultureInfo = xmlPs.Attribute("CultureInfo");
                                                    // String fields are never converted, because a
                                                    // separator character inside text is not a decimal
                                                    // point.
                                                    if (cultureInfo != null && cultureInfo.Value != UIFrameworkManager.LanguageManager.CurrentDecimalSeparator && paraItem.Configure.FieldType != FieldType.String)
                                                    {
                                                        isSpecialFormat = true;
                                                    }
                                                    else
                                                    {
                                                        isSpecialFormat = false;
                                                    }

                                                    XAttribute xmlParaValue = xmlPs.Attribute("BufferValue");
                                                    if (xmlParaValue != null)
                                                    {
                                                        if (!isSpecialFormat)
                                                        {
                                                            paraItem.BufferValueText = xmlParaValue.Value;
                                                        }
                                                        else
                                                        {
                                                            // For example, a file saved with "," and loaded
                                                            // where the separator is "." turns "1,5" into "1.5".
                                                            // Every occurrence is replaced, not only the first.
                                                            string convertTo = xmlParaValue.Value.Replace(cultureInfo.Value, UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                                                            paraItem.BufferValueText = convertTo;
                                                        }
                                                    }

                                                    // Runs for every matched parameter, even when the
                                                    // file has no BufferValue attribute.
                                                    paraItem.ResetPropertiesAfterLoadFile();
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (needUpdate)
                                {
                                    // A group known only to the file is built from its XML
                                    // element. This counts as a mismatch because the current
                                    // definitions lack it.
                                    if (paraGroup == null)
                                    {
                                        paraGroup = new VfdParameterGroup(xmlPg);
                                        isLoadSuccess = false;
                                    }

                                    // The Contains check keeps an existing group from being listed
                                    // twice when its Id occurs again.
                                    if (!loadedGroups.Contains(paraGroup)) loadedGroups.Add(paraGroup);
                                    // Removing before adding keeps one subscription per group when
                                    // Load runs more than once on the same unit.
                                    paraGroup.OnDataChanged -= ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                    paraGroup.OnDataChanged += ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                }
                            }
                            else
                            {
                                if (groupId == null)
                                {
                                    LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1001.Load(): groupName from XML is null, the File Version is: {this.TargetVersion}");
                                }
                                // A null group list aborts the whole load before
                                // SetParameterGroups, so nothing is replaced.
                                if (ParameterSettingUnit.Groups == null)
                                {
                                    LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1001.Load(): Groups is null, the File Version is: {this.TargetVersion}");
                                    return false;
                                }

                            }
                            index++;
                        }

                        // In normal mode this passes back the unit's own groups, and in update
                        // mode it also includes groups created from the file.
                        parameterSettingUnit.SetParameterGroups(loadedGroups);

                        // The non-short-circuit | evaluates both sides. Either a missing parameter
                        // or update mode logs the mismatch, but the method still returns true.
                        if (!isLoadSuccess | needUpdate)
                        {
                            LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - The firmware version of the saved file is different from the offline edited version.");
                        }

                        if (needUpdate)
                        {
                            // The index is rebuilt from the groups just set, so it matches the
                            // file's group list.
                            ParameterSettingUnit.TotalParameter.Clear();
                            ParameterSettingUnit.TotalParameter.ToDictionary(x => x).Clear();
                            if (ParameterSettingUnit.Groups != null)
                            {
                                foreach (VfdParameterGroup group in ParameterSettingUnit.Groups)
                                {
                                    // Keys are group names, not Ids. Two groups with the same Name
                                    // would collide here and end in the catch if the collection
                                    // rejects duplicate keys.
                                    ParameterSettingUnit.TotalParameter.Add(group.Name, group.Parameters);
                                }
                            }
                            else
                            {
                                LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1001.Load(): Groups is null, the File Version is: {this.TargetVersion}");
                                return false;
                            }

                            //Invoke all parameter to update UI
                            ParameterSettingUnit.InvokeParametersListChanged();
                        }
                    }
                    else if (xmlParaGroupNodes == null)
                    {
                        LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1001.Load(): xmlParaGroupNodes from XML is null, the File Version is: {this.TargetVersion}");
                    }

                    // Customer groups are read whether or not regular groups were found.
                    var xmlCustomerGroupNodes = XmlSource?.Descendants("CustomerParameterGroup");

                    if (xmlCustomerGroupNodes != null && xmlCustomerGroupNodes.Count()>0)
                    {
                        // Existing customer groups are dropped only when the file has at least
                        // one. A file without any keeps the current ones.
                        ParameterSettingUnit.CustomerParameterGroup.Clear();

                        foreach (XElement xmlCg in xmlCustomerGroupNodes)
                        {
                            string groupName = xmlCg?.Attribute("Name").Value;
                            // "Selected List" reuses the unit's existing selected-group object
                            // instead of creating a new one, so other code holding that reference
                            // sees the loaded contents.
                            if (groupName == "Selected List")
                            {
                                ((ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup).ParserXml(xmlCg);
                                ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", (ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup);
                                ((ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup).CollectionChanged -= ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                ((ParameterCustomerGroup)ParameterSettingUnit.SelectedParameterGroup).CollectionChanged += ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                            }
                            else
                            {
                                // Other names get a fresh group bound to this unit, filled by
                                // ParserXml, and stored under its own Name.
                                var customerGroup = new ParameterCustomerGroup(ParameterSettingUnit, groupName);
                                customerGroup.ParserXml(xmlCg);

                                ParameterSettingUnit.CustomerParameterGroup.Add(customerGroup.Name, customerGroup);
                                customerGroup.CollectionChanged -= ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                                customerGroup.CollectionChanged += ParameterSettingUnit.VfdParameterGroup_OnDataChanged;
                            }
                        }

                        // Raised once after all customer groups are rebuilt, not once for each
                        // group.
                        ParameterSettingUnit.InvokeCustomerGroupCollectionChanged();
                    }
                    else if (xmlCustomerGroupNodes == null)
                    {
                        LogService.Warn($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1001.Load(): customerParameterGroup is null, the File Version is: {this.TargetVersion}");
                    }

                    return true;
                }
                else
                {
                    LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1001.Load(): XmlSource is null, the File Version is: {this.TargetVersion}");
                    return false;
                }
            }
			catch (Exception e)
			{
				LogService.Error($"[{ParameterSettingUnit.DeviceResource.DeviceName}] - VfdParameterSetting - VfdParamFormatVersionController_V1001.Load(): Expection occured, the File Version is: {this.TargetVersion}\n" + e);
				return false;
			}
		}
        /// <summary>
        /// Only IDs with exactly one dot are changed. The part after the dot is replaced by what
        /// Right(2) returns for it. For example, "a.b.c" splits into three parts and is returned as
        /// it is.
        /// </summary>
        private string GetNewFormatParameterID(string id) {
            string[] total = id.Split('.');
            if (total.Count()==2)
            {
                total[1] = total[1].Right(2);
                id = string.Join(".", total);
            }
            return id;
        }
    }
}
