/*
 * Writes a PlcParameterSetting into an XML element and reads it back for a file format whose
 * version text is empty. Save adds a DeviceName attribute, one ParameterGroup element per group
 * with Param children carrying Id and BufferValueText, and one CustomerParameterGroup element per
 * customer group, which writes its own contents. Load walks the same element names, matches groups
 * by Name and parameters by Id against a setting that already holds its groups, and overwrites
 * only the values it finds; it then rebuilds the customer group collection. Both methods log
 * failures with the device name and return false instead of throwing.
 */
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Plc.Function.Parameter.Utility.FileFormatManager;

namespace PelreLin.DranoVel.Plc.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// One instance pairs a single setting with a single XML element; Save and Load both work on
    /// that pair.
    /// </summary>
    internal class PlcParamFormatVersionController_PreRelease : IPlcParamFormatVersionController, IDisposable
    {
        /// <summary>
        /// The setting being written or filled in, taken from the constructor and cleared by
        /// Dispose.
        /// </summary>
        private PlcParameterSetting parameterSettingUnit;
        /// <summary>
        /// Save appends to this element and Load searches it; neither method replaces it.
        /// </summary>
        private XElement xmlSource;

        public PlcParameterSetting ParameterSettingUnit => this.parameterSettingUnit;

        public XElement XmlSource => this.xmlSource;

        /// <summary>
        /// This value appears only in the log messages of Save and Load.
        /// </summary>
        public string TargetVersion => "";

        public PlcParamFormatVersionController_PreRelease(PlcParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;
        }

        /// <summary>
        /// The finalizer only runs Dispose, which drops the two references and frees nothing else.
        /// </summary>
        ~PlcParamFormatVersionController_PreRelease()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.parameterSettingUnit = null;
            this.xmlSource = null;
        }

        public bool Save()
        {
            try
            {
                if (this.XmlSource != null)
                {
                    // Save expects an element without a DeviceName attribute, because XElement.Add
                    // throws on a duplicate attribute; the catch block then turns that into false.
                    this.XmlSource.Add((object)new XAttribute((XName)"DeviceName", (object)this.ParameterSettingUnit.DeviceName));
                    if (this.ParameterSettingUnit.Groups != null)
                    {
                        foreach (PlcParameterGroup group in this.ParameterSettingUnit.Groups)
                        {
                            XElement xelement1 = new XElement((XName)"ParameterGroup", (object)new XAttribute((XName)"Name", (object)group.Name));
                            this.XmlSource.Add((object)xelement1);
                            foreach (PlcParameter parameter in group.Parameters)
                            {
                                // Each Param element is attached to its group element before its
                                // value attribute is added, so the value ends up on the attached
                                // element.
                                XElement xelement2 = new XElement((XName)"Param", (object)new XAttribute((XName)"Id", (object)parameter.Id));
                                xelement1.Add((object)xelement2);
                                string str = parameter.BufferValueText;
                                // Numeric field types are written from BufferValue with the
                                // invariant culture, so 1.5 is stored as "1.5" even where the
                                // current culture uses a comma. Combo box, IP address, password,
                                // register combo, register state combo and string types keep
                                // BufferValueText as it is.
                                if (!parameter.Configure.IsFieldTypeComboBox && !parameter.Configure.IsFieldTypeIPAddress && (!parameter.Configure.IsFieldTypePassword && !parameter.Configure.IsFieldTypeRegisterComboBox) && (!parameter.Configure.IsFieldTypeRegisterStateComboBox && !parameter.Configure.IsFieldTypeString))
                                    str = parameter.BufferValue.ToString((IFormatProvider)CultureInfo.InvariantCulture);
                                xelement2.Add((object)new XAttribute((XName)"BufferValueText", (object)str));
                            }
                        }
                    }
                    if (this.ParameterSettingUnit.CustomerParameterGroup != null)
                    {
                        foreach (ParameterCustomerGroup parameterCustomerGroup in (IEnumerable<ParameterCustomerGroup>)this.ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            XElement xelement = new XElement((XName)"CustomerParameterGroup", (object)new XAttribute((XName)"Name", (object)parameterCustomerGroup.Name));
                            // The customer group fills the element itself before the element is
                            // attached to XmlSource.
                            parameterCustomerGroup.AppendXml(xelement);
                            this.XmlSource.Add((object)xelement);
                        }
                    }
                    return true;
                }
                // This path runs only when XmlSource is null, and nothing is written.
                LogService.Error((object)("[" + this.ParameterSettingUnit.DeviceName + "] - PlcParameterSetting - PlcParamFormatVersionController_PreRelease.Save(): XmlSource is null, the File Version is: " + this.TargetVersion));
                return false;
            }
            catch (Exception ex)
            {
                LogService.Error((object)("[" + this.ParameterSettingUnit.DeviceName + "] - PlcParameterSetting - PlcParamFormatVersionController_PreRelease.Save(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + ex.ToString()));
                return false;
            }
        }

        public bool Load()
        {
            try
            {
                if (this.XmlSource != null)
                {
                    // Descendants finds ParameterGroup elements at any depth, not only direct
                    // children.
                    IEnumerable<XElement> source1 = this.XmlSource?.Descendants((XName)"ParameterGroup");
                    if (source1 != null)
                    {
                        foreach (XElement element1 in source1)
                        {
                            XAttribute groupName = element1.Attribute((XName)"Name");
                            if (groupName != null)
                            {
                                // Only the first group whose Name equals the attribute is used;
                                // group names that are not in the setting are skipped without a
                                // log entry.
                                PlcParameterGroup parameterGroup = ((IEnumerable<PlcParameterGroup>)this.ParameterSettingUnit.Groups).FirstOrDefault<PlcParameterGroup>((Func<PlcParameterGroup, bool>)(group => group.Name == groupName.Value));
                                if (parameterGroup != null)
                                {
                                    IEnumerable<XElement> source2 = element1?.Descendants((XName)"Param");
                                    if (source2 != null)
                                    {
                                        foreach (XElement element2 in source2)
                                        {
                                            string number = element2.Attribute((XName)"Id")?.Value;
                                            if (number != null)
                                            {
                                                // An item with a matching Id that is not a
                                                // PlcParameter is skipped, because the as cast
                                                // yields null.
                                                PlcParameter plcParameter = ((IEnumerable<IParameterItem>)parameterGroup.Parameters).FirstOrDefault<IParameterItem>((Func<IParameterItem, bool>)(par => par.Id == number)) as PlcParameter;
                                                if (plcParameter != null)
                                                {
                                                    XAttribute xattribute = element2.Attribute((XName)"BufferValueText");
                                                    if (xattribute != null)
                                                    {
                                                        // The branches mirror Save. A combo box value is
                                                        // parsed by its configuration, numeric types are
                                                        // parsed as invariant numbers, and the text-like
                                                        // types go through ParseStringValue.
                                                        if (plcParameter.Configure.IsFieldTypeComboBox)
                                                            plcParameter.BufferValue = plcParameter.Configure.ParseComboBoxValue(xattribute.Value);
                                                        else if (!plcParameter.Configure.IsFieldTypeComboBox && !plcParameter.Configure.IsFieldTypeIPAddress && (!plcParameter.Configure.IsFieldTypePassword && !plcParameter.Configure.IsFieldTypeRegisterComboBox) && (!plcParameter.Configure.IsFieldTypeRegisterStateComboBox && !plcParameter.Configure.IsFieldTypeString))
                                                        {
                                                            double result;
                                                            // NumberStyles.Number accepts group separators, so
                                                            // "1,234.5" gives 1234.5. If parsing fails,
                                                            // BufferValue keeps its previous value.
                                                            if (double.TryParse(xattribute.Value, NumberStyles.Number, (IFormatProvider)CultureInfo.InvariantCulture, out result))
                                                                plcParameter.BufferValue = result;
                                                        }
                                                        else
                                                            plcParameter.BufferValue = plcParameter.Configure.ParseStringValue(xattribute.Value);
                                                        // The stored text is copied for every field type,
                                                        // even when the numeric parse failed.
                                                        plcParameter.BufferValueText = xattribute.Value;
                                                    }
                                                    // This call runs for every matched parameter,
                                                    // including one whose BufferValueText attribute is
                                                    // missing.
                                                    plcParameter.ResetPropertiesAfterLoadFile();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    IEnumerable<XElement> source3 = this.XmlSource?.Descendants((XName)"CustomerParameterGroup");
                    // The existing customer groups are cleared only when the file holds at least
                    // one CustomerParameterGroup element, so a file without any keeps the current
                    // ones.
                    if (source3 != null && source3.Count<XElement>() > 0)
                    {
                        this.ParameterSettingUnit.CustomerParameterGroup.Clear();
                        foreach (XElement element in source3)
                        {
                            // A missing Name attribute throws here, and Load returns false after
                            // the parameter values above have been applied and the collection has
                            // been cleared.
                            string groupName = element?.Attribute((XName)"Name").Value;
                            // The "Selected List" entry fills the setting's existing
                            // SelectedParameterGroup object rather than creating a new one, so
                            // code holding that object sees the loaded contents.
                            if (groupName == "Selected List")
                            {
                                ((ParameterCustomerGroup)this.ParameterSettingUnit.SelectedParameterGroup).ParserXml(element);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", (ParameterCustomerGroup)this.ParameterSettingUnit.SelectedParameterGroup);
                            }
                            else
                            {
                                // Other groups are built from the setting and the name in the
                                // file, filled from the element, and stored under the group's own
                                // Name.
                                ParameterCustomerGroup parameterCustomerGroup = new ParameterCustomerGroup((IParametersUnit)this.ParameterSettingUnit, groupName);
                                parameterCustomerGroup.ParserXml(element);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add(parameterCustomerGroup.Name, parameterCustomerGroup);
                            }
                        }
                    }
                    return true;
                }
                LogService.Error((object)("[" + this.ParameterSettingUnit.DeviceName + "] - PlcParameterSetting - PlcParamFormatVersionController_PreRelease.Load(): XmlSource is null, the File Version is: " + this.TargetVersion));
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by a group's ParserXml, ends up here, and
                // the changes made before it are kept.
                LogService.Error((object)("[" + this.ParameterSettingUnit.DeviceName + "] - PlcParameterSetting - PlcParamFormatVersionController_PreRelease.Load(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + ex.ToString()));
                return false;
            }
        }
    }
}
