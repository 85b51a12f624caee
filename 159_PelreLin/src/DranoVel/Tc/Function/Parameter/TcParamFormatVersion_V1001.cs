/*
 * Reads and writes a device's parameter settings as XML in the "V1.0.01" layout. Save appends
 * DeviceName and FormatVersion attributes to the supplied element. It then adds one ParameterGroup
 * child per group, each holding Param children with Id and BufferValue, followed by one
 * CustomerParameterGroup child per customer group. Load walks the same shape back and matches
 * groups and parameters by Id against those already present in the setting unit, so the unit must
 * be populated before Load runs. Both methods work only on an instance built with an XElement, and
 * they report problems by logging and returning false.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    class TcParamFormatVersion_V1001 : ITcParamFormatVersion, IDisposable
    {
        #region Property
        /// <summary>
        /// Setting unit whose groups Save serialises and whose existing parameters Load overwrites
        /// in place.
        /// </summary>
        private TcParameterSetting parameterSettingUnit = null;
        public TcParameterSetting ParameterSettingUnit
        {
            get
            {
                return parameterSettingUnit;
            }
        }

        /// <summary>
        /// Element that Save appends to and Load reads from; only the first constructor sets it.
        /// </summary>
        private XElement xmlSource = null;
        public XElement XmlSource
        {
            get
            {
                return xmlSource;
            }
        }

        private Project_ParameterSetting parameterSetting = null;

        /// <summary>
        /// Written into the FormatVersion attribute by Save and quoted in every log message of both
        /// methods.
        /// </summary>
        public string TargetVersion
        {
            get
            {
                return "V1.0.01";
            }
        }
        #endregion Property
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public TcParamFormatVersion_V1001(TcParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;
        }

        /// <summary>
        /// Leaves xmlSource null, so Save and Load on an instance built this way take their
        /// null-XmlSource branch and return false.
        /// </summary>
        public TcParamFormatVersion_V1001(TcParameterSetting parameterSettingUnit, Project_ParameterSetting parameterSetting)
        {
            this.parameterSettingUnit = parameterSettingUnit;
            this.parameterSetting = parameterSetting;
        }

        /// <summary>
        /// Finalizer only forwards to Dispose, which holds no unmanaged resources.
        /// </summary>
        ~TcParamFormatVersion_V1001()
        {
            this.Dispose();
        }
        #endregion Constructor

        #region Dispose method
        /// <summary>
        /// Only drops the references to the setting unit and the XML element; parameterSetting is
        /// left untouched.
        /// </summary>
        public void Dispose()
        {
            this.parameterSettingUnit = null;
            this.xmlSource = null;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Save method
        /// </summary>
        public bool Save()
        {
            // Any exception thrown while building the XML is logged and turned into false, but
            // whatever was already appended to XmlSource stays there.
            try
            {
                if (this.XmlSource != null)
                {
                    // The element must not already carry DeviceName or FormatVersion: XElement.Add
                    // throws on a duplicate attribute name, and the catch turns that into false.
                    this.XmlSource.Add(new XAttribute("DeviceName", this.ParameterSettingUnit.DeviceName),
                                       new XAttribute("FormatVersion", this.TargetVersion));
                    if (this.ParameterSettingUnit.Groups != null)
                    {
                        foreach (TcParameterGroup value in this.ParameterSettingUnit.Groups)
                        {
                            XElement xParameterGroup = new XElement("ParameterGroup", new XAttribute("Id", value.Id));
                            // The group element is attached first and then filled, so Param
                            // children appear in the order the group enumerates its Parameters.
                            this.XmlSource.Add(xParameterGroup);

                            foreach (TcParameter parameter in value.Parameters)
                            {
                                XElement xParameter = new XElement("Param", new XAttribute("Id", parameter.Id));
                                xParameterGroup.Add(xParameter);
                                string bufferValue;
                                // String, password and hex parameters store their text form; every
                                // other type stores BufferValue formatted with the invariant
                                // culture, so Load's invariant-culture parse reads it back on any
                                // machine locale.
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
                                    bufferValue = parameter.BufferValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                                xParameter.Add(new XAttribute("BufferValue", bufferValue));
                            }
                        }
                    }

                    if (this.ParameterSettingUnit.CustomerParameterGroup != null)
                    {
                        // Customer groups come after all standard groups; this code sets only the
                        // Name attribute, and each group writes its own content through AppendXml.
                        foreach (ParameterCustomerGroup value in this.ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            XElement xCustomerGroup = new XElement("CustomerParameterGroup", new XAttribute("Name", value.Name));
                            value.AppendXml(xCustomerGroup);
                            this.XmlSource.Add(xCustomerGroup);
                        }
                    }

                    return true;
                }
                else
                {
                    // Reached when the instance was built without an XElement; nothing is written.
                    LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - TcParameterSetting - TcParamFormatVersionController_V1001.Save(): XmlSource is null, the File Version is: " + this.TargetVersion);
                    return false;
                }
            }
            catch (Exception e)
            {
                LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - TcParameterSetting - TcParamFormatVersionController_V1001.Save(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + e);
                return false;
            }
        }

        /// <summary>
        /// Load method
        /// </summary>
        public bool Load()
        {
            // Starts true and is cleared when a group or parameter Id has no match, but loading
            // carries on, so false can still mean most values were applied.
            bool loadSuccess = true;
            try
            {
                if (this.XmlSource != null)
                {
                    // Descendants searches at any depth below XmlSource, not only direct children.
                    IEnumerable<XElement> parameterGroups = this.XmlSource?.Descendants("ParameterGroup");

                    if (parameterGroups != null)
                    {
                        foreach (XElement xParameterGroup in parameterGroups)
                        {
                            XAttribute groupName = xParameterGroup.Attribute("Id");
                            // A ParameterGroup element without an Id is skipped silently and does
                            // not clear loadSuccess.
                            if (groupName != null)
                            {
                                // Groups are matched by Id against those already in the unit; unit
                                // groups absent from the XML keep their current values.
                                TcParameterGroup tempParameterGroup = this.ParameterSettingUnit.Groups.FirstOrDefault(g => g.Id == groupName.Value);
                                if (tempParameterGroup != null)
                                {
                                    IEnumerable<XElement> parameters = xParameterGroup?.Descendants("Param");
                                    if (parameters != null)
                                    {
                                        foreach (XElement xParameter in parameters)
                                        {
                                            // A Param element with no Id attribute makes this line
                                            // throw, which ends the whole load through the catch
                                            // with false; values applied earlier stay applied.
                                            string id = xParameter.Attribute("Id").Value;
                                            if (id != null)
                                            {
                                                // Only parameters already defined in the matched
                                                // group can be loaded; an unknown Id is logged and
                                                // marks the load as failed.
                                                TcParameter parameterItem = tempParameterGroup.Parameters.FirstOrDefault(par => par.Id == id) as TcParameter;
                                                if (parameterItem != null)
                                                {
                                                    XAttribute bufferValue = xParameter.Attribute("BufferValue");
                                                    // Without a BufferValue attribute the current value
                                                    // is kept, but ResetPropertiesAfterLoadFile below
                                                    // still runs.
                                                    if (bufferValue != null)
                                                    {
                                                        // The branch chosen depends on the parameter's field
                                                        // type. Text, password and hex types take the raw
                                                        // string. Combo box, IP address and register types
                                                        // are converted by Configure.ParseStringValue. All
                                                        // other types are parsed as double.
                                                        if (parameterItem.Configure.IsFieldTypeString || parameterItem.Configure.IsFieldTypePassword)
                                                        {
                                                            parameterItem.BufferValueText = bufferValue.Value;
                                                        }
                                                        else if (parameterItem.Configure.IsHexType)
                                                        {
                                                            parameterItem.BufferValueText = bufferValue.Value;
                                                        }
                                                        else if (parameterItem.Configure.IsFieldTypeComboBox ||
                                                                 parameterItem.Configure.IsFieldTypeIPAddress ||
                                                                 parameterItem.Configure.IsFieldTypeRegisterComboBox ||
                                                                 parameterItem.Configure.IsFieldTypeRegisterStateComboBox)
                                                        {
                                                            parameterItem.BufferValue = parameterItem.Configure.ParseStringValue(bufferValue.Value);
                                                        }
                                                        else
                                                        {
                                                            double bufferValueDouble;
                                                            // NumberStyles.Number with the invariant culture
                                                            // accepts thousands separators, so "1,234.5" gives
                                                            // 1234.5; text that fails to parse leaves the value
                                                            // unchanged and is not reported.
                                                            if (double.TryParse(bufferValue.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out bufferValueDouble))
                                                            {
                                                                parameterItem.BufferValue = bufferValueDouble;
                                                            }
                                                        }
                                                    }
                                                    // Runs for every matched parameter, whether or not a
                                                    // value was read for it.
                                                    parameterItem.ResetPropertiesAfterLoadFile();
                                                }
                                                else
                                                {
                                                    LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - TcParameterSetting - TcParamFormatVersionController_V1001.Load(): the Parameter is null, parameter id is: " + id + " The File Version is: " + this.TargetVersion);
                                                    loadSuccess = false;
                                                }
                                            }
                                        }
                                        //id loop
                                    }
                                }
                                else
                                {
                                    LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - TcParameterSetting - TcParamFormatVersionController_V1001.Load(): the Parameter group is null, parameter group is: " + groupName.Value + " The File Version is: " + this.TargetVersion);
                                    loadSuccess = false;
                                }
                            }
                        }
                        //parameterGroup loop
                    }

                    //load custmoer param group 
                    var customerParamGroups = this.XmlSource?.Descendants("CustomerParameterGroup");
                    if (customerParamGroups != null)
                    {
                        if (customerParamGroups.Count() > 0)
                        {
                            // The existing customer groups are cleared only when the file has at
                            // least one CustomerParameterGroup, so a file without any keeps the
                            // in-memory groups.
                            this.ParameterSettingUnit.CustomerParameterGroup.Clear();

                            foreach (XElement xcustomerParamGroup in customerParamGroups)
                            {
                                // A CustomerParameterGroup without a Name attribute throws here,
                                // which ends the load through the catch with false.
                                string name = xcustomerParamGroup?.Attribute("Name").Value;
                                if (name == "Selected List")
                                {
                                    // "Selected List" is parsed into the unit's existing
                                    // SelectedParameterGroup object rather than a new one, so
                                    // anything already holding that object sees the loaded
                                    // content.
                                    this.ParameterSettingUnit.SelectedParameterGroup.ParserXml(xcustomerParamGroup);
                                    this.ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", this.ParameterSettingUnit.SelectedParameterGroup);
                                }
                                else
                                {
                                    // Every other name gets a fresh ParameterCustomerGroup bound
                                    // to this unit and keyed by its own Name after parsing.
                                    ParameterCustomerGroup paramGroup = new ParameterCustomerGroup(this.ParameterSettingUnit, name);
                                    paramGroup.ParserXml(xcustomerParamGroup);
                                    this.ParameterSettingUnit.CustomerParameterGroup.Add(paramGroup.Name, paramGroup);
                                }
                            }
                        }
                    }
                    //customer param group loop

                    if (loadSuccess)
                    {
                        loadSuccess = true;
                    }

                    // True only if every group and parameter Id in the file found a match.
                    return loadSuccess;
                }
                else
                {
                    LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - TcParameterSetting - TcParamFormatVersionController_V1001.Load(): XmlSource is null, the File Version is: " + this.TargetVersion);
                    return loadSuccess = false;
                }
            }
            catch (Exception e)
            {
                // The log names the device, which requires ParameterSettingUnit to be non-null
                // when the exception is handled.
                LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - TcParameterSetting - TcParamFormatVersionController_V1001.Load(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + e);
                return loadSuccess = false;
            }
        }
        #endregion
    }
}
