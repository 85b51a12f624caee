/*
 * Reads and writes a parameter-setting unit as an XML element in the pre-release layout. Save
 * gives the element a DeviceName attribute and adds one ParameterGroup child per group, each
 * holding Param children keyed by Id with their value in BufferValueText. It then adds one
 * CustomerParameterGroup child per customer group. Load reads the same layout back into the unit's
 * existing groups and parameters and rebuilds its customer groups. Both methods need the element
 * from the first constructor, catch and log their own errors, and report the outcome only through
 * their bool result.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    class TcParamFormatVersion_PreRelease : ITcParamFormatVersion ,IDisposable
    {        
        private TcParameterSetting parameterSettingUnit;
        public TcParameterSetting ParameterSettingUnit
        {
            get
            {
                return this.parameterSettingUnit;
            }
        }

        private XElement xmlSource;
        public XElement XmlSource
        {
            get
            {
                return this.xmlSource;
            }                    
        }

        private Project_ParameterSetting parameterSetting;

        public string TargetVersion
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Used when an XML element is at hand; Save only appends attributes and children to it and
        /// never removes what is already there.
        /// </summary>
        public TcParamFormatVersion_PreRelease(TcParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;
        }

        /// <summary>
        /// Leaves the XML source null, so Save and Load on an instance built this way log an error
        /// and return false.
        /// </summary>
        public TcParamFormatVersion_PreRelease(TcParameterSetting parameterSettingUnit, Project_ParameterSetting parameterSetting)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.parameterSetting = parameterSetting;
        }

        ~TcParamFormatVersion_PreRelease()
        {
            Dispose();
        }

        /// <summary>
        /// Only drops the two references; nothing they point to is disposed, and the stored project
        /// setting is kept.
        /// </summary>
        public void Dispose()
        {
            this.parameterSettingUnit = null;
            this.xmlSource = null;
        }

        /// <summary>
        /// Returns true once every group and customer group has been appended; returns false on a
        /// missing element or any exception.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (XmlSource != null)
                {
                    // XElement.Add throws if the element already has a DeviceName attribute, which
                    // sends Save to its catch block and a false result.
                    XmlSource.Add(new XAttribute("DeviceName", this.ParameterSettingUnit.DeviceName));
                    if (this.ParameterSettingUnit.Groups != null)
                    {
                        foreach (var pGroup in this.ParameterSettingUnit.Groups)
                        {
                            var groupXmlTemp = new XElement("ParameterGroup",
                                new XAttribute("Name", pGroup.Name));

                            this.XmlSource.Add(groupXmlTemp);

                            // Each Param element is attached to its group before its value
                            // attribute is added, so a failure while formatting a value leaves a
                            // Param without BufferValueText in the output.
                            foreach (TcParameter param in pGroup.Parameters)
                            {
                                var paramsXmlTemp = new XElement("Param",
                                   new XAttribute("Id", param.Id));

                                groupXmlTemp.Add(paramsXmlTemp);
                                string value = param.BufferValueText;
                                // The six text-like field types keep BufferValueText as written;
                                // every other type counts as numeric and is written from
                                // BufferValue in the invariant culture, so 1.5 becomes "1.5" even
                                // under a culture that uses a decimal comma.
                                if (!param.Configure.IsFieldTypeComboBox
                                    && !param.Configure.IsFieldTypeIPAddress
                                    && !param.Configure.IsFieldTypePassword
                                    && !param.Configure.IsFieldTypeRegisterComboBox
                                    && !param.Configure.IsFieldTypeRegisterStateComboBox
                                    && !param.Configure.IsFieldTypeString)

                                {
                                    value = param.BufferValue.ToString(CultureInfo.InvariantCulture);     
                                }
                                paramsXmlTemp.Add(new XAttribute("BufferValueText", value));
                            }
                        }
                    }

                    if(ParameterSettingUnit.CustomerParameterGroup != null)
                    {
                        // Each customer group fills its own element through AppendXml; the group
                        // Name attribute is set here before that call.
                        foreach(PelreLin.DranoVel.Product.Function.Parameter.ParameterCustomerGroup pg in ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            var xmlgroupTemp = new XElement("CustomerParameterGroup",
                                                            new XAttribute("Name", pg.Name));
                            pg.AppendXml(xmlgroupTemp);
                            XmlSource.Add(xmlgroupTemp);
                        }
                    }

                    return true;
                }
                else
                {
                    LogService.Error("[" + ParameterSettingUnit.DeviceName + "] - " + "TcParameterSetting - TcParamFormatVersionController_PreRelease.Save(): XmlSource is null, the File Version is: " + this.TargetVersion);
                    return false;
                }
            }
            catch(Exception ex)
            {
                LogService.Error("[" + ParameterSettingUnit.DeviceName + "] - " + "TcParameterSetting - TcParamFormatVersionController_PreRelease.Save(): Expection occured, the File Version is: "
                    + this.TargetVersion +
                    "\n" + ex);
                return false;
            }
        }

        /// <summary>
        /// Applies values only to groups and parameters the unit already has; entries in the file
        /// with unknown names or Ids are skipped silently.
        /// </summary>
        public bool Load()
        {
            try
            {
                if (XmlSource != null)
                {
                    // Descendants matches at any depth, so ParameterGroup and Param elements
                    // nested deeper than a direct child are read as well.
                    var groupNodes = XmlSource?.Descendants("ParameterGroup");
                    if (groupNodes != null)
                    {
                        foreach (var groupNode in groupNodes)
                        {
                            var groupName = groupNode.Attribute("Name");
                            if (groupName != null)
                            {
                                // The first group whose name matches is used, so a duplicate name
                                // in the unit receives all of that group's values.
                                var pGroup = this.ParameterSettingUnit.Groups.FirstOrDefault(group => group.Name == groupName.Value);
                                if (pGroup != null)
                                {
                                    var paramNodes = groupNode?.Descendants("Param");

                                    if (paramNodes != null)
                                    {
                                        foreach (var paramNode in paramNodes)
                                        {
                                            var number = paramNode.Attribute("Id").Value;
                                            if (number != null)
                                            {
                                                // A match that is not a TcParameter becomes null
                                                // through the as cast and is skipped.
                                                var param = pGroup.Parameters.FirstOrDefault(par => par.Id == number) as TcParameter;
                                                if (param != null)
                                                {
                                                    var xmlAttribute = paramNode.Attribute("BufferValueText");
                                                    if (xmlAttribute != null)
                                                    {
                                                        if (param.Configure.IsFieldTypeComboBox)
                                                        {
                                                            // Combo-box text is converted back to its buffer
                                                            // value by the field configuration, not parsed as a
                                                            // number.
                                                            param.BufferValue = param.Configure.ParseComboBoxValue(xmlAttribute.Value);
                                                        }
                                                        else if (!param.Configure.IsFieldTypeComboBox
                                                            && !param.Configure.IsFieldTypeIPAddress
                                                            && !param.Configure.IsFieldTypePassword
                                                            && !param.Configure.IsFieldTypeRegisterComboBox
                                                            && !param.Configure.IsFieldTypeRegisterStateComboBox
                                                            && !param.Configure.IsFieldTypeString)
                                                        {
                                                            double value = 0;
                                                            // If parsing fails, BufferValue keeps its previous
                                                            // value, yet BufferValueText below still takes the
                                                            // raw text from the file.
                                                            if (double.TryParse(xmlAttribute.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                                                            {
                                                                param.BufferValue = value;
                                                            }
                                                        }
                                                        //IP String Text
                                                        else
                                                        {
                                                            // IP address, password, string and register
                                                            // combo-box types all go through ParseStringValue.
                                                            param.BufferValue = param.Configure.ParseStringValue(xmlAttribute.Value);
                                                        }
                                                        param.BufferValueText = xmlAttribute.Value;
                                                    }
                                                    // Called for every matched parameter, including one
                                                    // whose Param element has no BufferValueText
                                                    // attribute.
                                                    param.ResetPropertiesAfterLoadFile();
                                                }
                                            }                                            
                                        }
                                    }
                                }
                            }
                        }
                    }

                    var customerNodes = XmlSource?.Descendants("CustomerParameterGroup");

                    // Existing customer groups are cleared only when the file holds at least one;
                    // otherwise they are kept unchanged.
                    if(customerNodes != null &&  customerNodes.Count() > 0)
                    {
                        ParameterSettingUnit.CustomerParameterGroup.Clear();
                    }

                    foreach (var customerNode in customerNodes)
                    {
                        var groupName = customerNode?.Attribute("Name").Value;
                        // The "Selected List" group reuses the unit's SelectedParameterGroup
                        // object and reloads it in place, so other references to that object see
                        // the loaded data; every other name gets a new group object.
                        if (groupName == "Selected List")
                        {
                            this.ParameterSettingUnit.SelectedParameterGroup.ParserXml(customerNode);
                            this.ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", this.ParameterSettingUnit.SelectedParameterGroup);
                        }
                        else
                        {
                            var customerGroup = new ParameterCustomerGroup(this.ParameterSettingUnit, groupName);
                            customerGroup.ParserXml(customerNode);
                            this.ParameterSettingUnit.CustomerParameterGroup.Add(customerGroup.Name, customerGroup);
                        }
                    }

                    return true;
                }
                else
                {
                    LogService.Error("[" + ParameterSettingUnit.DeviceName + "] - " + "TcParameterSetting - TcParamFormatVersionController_PreRelease.Load(): XmlSource is null, the File Version is: " + this.TargetVersion);
                    return false;
                }
                
            }
            catch (Exception e)
            {
                LogService.Error("[" + ParameterSettingUnit.DeviceName + "] - " + "TcParameterSetting - TcParamFormatVersionController_PreRelease.Load(): Expection occured, the File Version is: " 
                    + this.TargetVersion +
                    "\n" + e);
                return false;
            }
        }
    }
}
