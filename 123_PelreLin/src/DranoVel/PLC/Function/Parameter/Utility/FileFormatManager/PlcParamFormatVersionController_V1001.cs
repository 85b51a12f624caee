/*
 * Writes a PLC parameter setting into an XML element and reads it back, for the file format tagged
 * "V1.0.01". Save adds the device name and format version as attributes on the given element. It
 * then adds one ParameterGroup child per group, each holding Param children with a BufferValue
 * attribute, followed by one CustomerParameterGroup child per customer group. Load reads those
 * same element names, matches groups and parameters by Id against the setting's existing objects,
 * copies the stored values into them and rebuilds the customer group collection. Both methods use
 * the setting and element given to the constructor, and both report failure by logging and
 * returning false instead of throwing.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// Format handler that pairs one parameter setting with one XML element; Save fills the element
    /// from the setting, Load fills the setting from the element.
    /// </summary>
    internal class PlcParamFormatVersionController_V1001 : IPlcParamFormatVersionController, IDisposable
    {
        /// <summary>
        /// Setting whose groups, parameters and customer groups are written or overwritten.
        /// </summary>
        private PlcParameterSetting parameterSettingUnit;
        /// <summary>
        /// Element that Save appends to and Load reads; it is the caller's element, used as given.
        /// </summary>
        private XElement xmlSource;

        public PlcParameterSetting ParameterSettingUnit { get { return this.parameterSettingUnit;} }
        public XElement XmlSource { get { return this.xmlSource; } }
        /// <summary>
        /// Keeps both references without checking them, so a null element is only reported later by
        /// Save or Load.
        /// </summary>
        public PlcParamFormatVersionController_V1001(PlcParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;

        }

        /// <summary>
        /// The finalizer only clears the two references through Dispose; no other resources are
        /// held.
        /// </summary>
        ~PlcParamFormatVersionController_V1001()
        {
            this.Dispose();
        }

        /// <summary>
        /// Drops both references, so Save or Load called after this no longer sees the element.
        /// </summary>
        public void Dispose()
        {
            this.parameterSettingUnit = null;
            this.xmlSource = null;
        }

        /// <summary>
        /// Written into the FormatVersion attribute on save and quoted in every log message.
        /// </summary>
        public string TargetVersion
        {
            get
            {
                return "V1.0.01";
            }
        }

        /// <summary>
        /// Returns true once the whole setting has been appended, and false if the element is null
        /// or any step throws.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (this.XmlSource != null)
                {
                    // XElement.Add throws InvalidOperationException when an attribute name is
                    // already present, so saving into an element that already carries DeviceName
                    // or FormatVersion ends in the catch below and returns false.
                    this.XmlSource.Add(
                             new XAttribute("DeviceName", this.ParameterSettingUnit.DeviceName),
                             new XAttribute("FormatVersion", this.TargetVersion)
                        );
                    if (this.ParameterSettingUnit.Groups != null)
                    {
                        foreach (var group in this.ParameterSettingUnit.Groups)
                        {
                            // Each group becomes a ParameterGroup element keyed only by its Id;
                            // Load matches on this Id.
                            var he = new XElement("ParameterGroup",
                                           new XAttribute("Id", group.Id)
                                        );
                            this.XmlSource.Add(he);

                            foreach (PlcParameter param in group.Parameters)
                            {
                                var pt = new XElement("Param", new XAttribute("Id", param.Id));
                                he.Add(pt);

                                string bufferValue;
                                // String and password fields keep their text form; every other
                                // field type is written from the numeric BufferValue.
                                if (param.Configure.IsFieldTypeString || param.Configure.IsFieldTypePassword)
                                {
                                    bufferValue = param.BufferValueText;
                                }
                                else
                                {
                                    // The invariant culture writes 2.5 as "2.5" on every machine,
                                    // never "2,5", so Load's invariant parse reads back the same
                                    // number.
                                    bufferValue = param.BufferValue.ToString(CultureInfo.InvariantCulture);
                                }

                                pt.Add(new XAttribute("BufferValue", bufferValue));
                            }
                        }
                    }

                    if (this.ParameterSettingUnit.CustomerParameterGroup != null)
                    {
                        foreach (var customerGroup in this.ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            XElement current = new XElement("CustomerParameterGroup", new XAttribute("Name", customerGroup.Name));
                            // The customer group writes its own contents into the element before
                            // it is attached to the root.
                            customerGroup.AppendXml(current);
                            XmlSource.Add(current);
                        }
                    }
                    return true;
                }
                else
                {
                    LogService.Error($"[{this.ParameterSettingUnit.DeviceName}] - PlcParameterSetting - PlcParamFormatVersionController_V1001.Save(): XmlSource is null, the File Version is: {this.TargetVersion}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogService.Error($"[{this.ParameterSettingUnit.DeviceName}] - PlcParameterSetting - PlcParamFormatVersionController_V1001.Save(): Expection occured, the File Version is: {this.TargetVersion}\n{ex}");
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
                    // children of the root.
                    var parameterGroups = this.XmlSource?.Descendants("ParameterGroup");
                    if (parameterGroups != null)
                    {
                        foreach (var parameterGroup in parameterGroups)
                        {
                            var groupName = parameterGroup.Attribute("Id");
                            if (groupName != null)
                            {
                                // The query is lazy and runs again for each Param; if several
                                // groups share the Id they are searched in order and the first
                                // match wins.
                                var currentParameterGroup = this.ParameterSettingUnit.Groups.Where(g => g.Id == groupName.Value);
                                if (currentParameterGroup != null)
                                {
                                    var paramNodes = parameterGroup?.Descendants("Param");
                                    if (paramNodes != null)
                                    {
                                        foreach (var parameter in paramNodes)
                                        {
                                            var number = parameter.Attribute("Id").Value;
                                            if (number != null)
                                            {
                                                PlcParameter currentParameter = null;
                                                foreach (var g in currentParameterGroup)
                                                {
                                                    // A parameter that is not a PlcParameter yields null
                                                    // here and is treated as not found.
                                                    currentParameter = g.Parameters.FirstOrDefault(par => par.Id == number) as PlcParameter;
                                                    if (currentParameter != null)
                                                    {
                                                        break;
                                                    }
                                                }

                                                // Param nodes whose Id matches no parameter in the
                                                // group are skipped silently.
                                                if (currentParameter != null)
                                                {
                                                    var bufferValue = parameter.Attribute("BufferValue");
                                                    if (bufferValue != null)
                                                    {
                                                        if (currentParameter.Configure.IsFieldTypeString || currentParameter.Configure.IsFieldTypePassword)
                                                        {
                                                            currentParameter.BufferValueText = bufferValue.Value;
                                                        }
                                                        else if(currentParameter.Configure.IsFieldTypeComboBox||currentParameter.Configure.IsFieldTypeIPAddress||
                                                            currentParameter.Configure.IsFieldTypeRegisterComboBox || currentParameter.Configure.IsFieldTypeRegisterStateComboBox)
                                                        {
                                                            // Combo box, IP address and register combo fields
                                                            // store text that the field's configuration turns
                                                            // back into a value.
                                                            currentParameter.BufferValue = currentParameter.Configure.ParseStringValue(bufferValue.Value);
                                                        }
                                                        else
                                                        {
                                                            double vlu;
                                                            // NumberStyles.Any with the invariant culture
                                                            // accepts forms such as "1,000.5" or "-3"; if
                                                            // parsing fails, the parameter keeps its previous
                                                            // value.
                                                            if (double.TryParse(bufferValue.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out vlu))
                                                            {
                                                                currentParameter.BufferValue = vlu;
                                                            }

                                                        }
                                                    }

                                                    // Runs for every matched parameter, even when the
                                                    // BufferValue attribute is missing or did not parse.
                                                    currentParameter.ResetPropertiesAfterLoadFile();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    var customerGroups = this.XmlSource?.Descendants("CustomerParameterGroup");
                    // The existing customer groups are cleared only when the file holds at least
                    // one such element, so a file without them leaves the current groups
                    // untouched.
                    if (customerGroups != null && customerGroups.Count() > 0)
                    {
                        this.ParameterSettingUnit.CustomerParameterGroup.Clear();
                        foreach (var customerGroup in customerGroups)
                        {
                            var name = customerGroup?.Attribute("Name").Value;
                            // The "Selected List" entry refills the existing
                            // SelectedParameterGroup object instead of creating a new one, so the
                            // collection entry and SelectedParameterGroup stay the same object.
                            if (name == "Selected List")
                            {
                                (this.ParameterSettingUnit.SelectedParameterGroup as ParameterCustomerGroup).ParserXml(customerGroup);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", this.ParameterSettingUnit.SelectedParameterGroup as ParameterCustomerGroup);
                            }
                            else
                            {
                                // Every other name gets a new customer group bound to this setting
                                // and stored under its own name.
                                ParameterCustomerGroup current = new ParameterCustomerGroup(this.ParameterSettingUnit, name);
                                current.ParserXml(customerGroup);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add(current.Name, current);
                            }
                        }
                    }

                    // Success does not mean any group or parameter matched; unmatched data is
                    // simply ignored.
                    return true;
                }
                else
                {
                    LogService.Error($"[{this.ParameterSettingUnit.DeviceName}] - PlcParameterSetting - PlcParamFormatVersionController_V1001.Load(): XmlSource is null, the File Version is: {this.TargetVersion}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception during loading, including a failed conversion, is logged with the
                // format version and turned into false, so values already copied before the
                // failure stay applied.
                LogService.Error($"[{this.ParameterSettingUnit.DeviceName}] - PlcParameterSetting - PlcParamFormatVersionController_V1001.Load(): Expection occured, the File Version is: {this.TargetVersion}\n{ex}");
                return false;
            }
        }
    }
}
