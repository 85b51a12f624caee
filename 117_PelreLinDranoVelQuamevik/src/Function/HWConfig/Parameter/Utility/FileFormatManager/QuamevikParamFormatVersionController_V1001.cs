/*
 * Writes a parameter setting unit into a supplied XML element and reads it back for format version
 * "V1.0.01". Save tags the element with DeviceName and FormatVersion, writes one ParameterGroup
 * per group keyed by group Id, and gives each Param a BufferValue attribute, then appends the
 * customer groups through AppendXml. Load matches groups by Id and parameters by Id against the
 * unit's existing objects and sets values according to field type. It then rebuilds the customer
 * group collection the same way the pre-release format does. The constructor's unit and element
 * are the only state, and Dispose drops both.
 */
namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter.Utility.FileFormatManager
{
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Product.Function.Parameter;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The quamevikParamFormatVersionController version 1001.
    /// </summary>
    internal class QuamevikParamFormatVersionController_V1001 : IQuamevikParamFormatVersionController
    {
        #region Member Property


        /// <summary>
        // Gets the parameter setting unit.
        /// </summary>
        public IQuamevikParameterSetting ParameterSettingUnit => this.parameterSettingUnit;

        /// <summary>
        // Gets the xml source.
        /// </summary>
        public XElement XmlSource => this.xmlSource;

        /// <summary>
        /// Gets the quamevikParamFormatVersionController version.
        /// </summary>
        public string TargetVersion => "V1.0.01";
        /// <summary>
        /// The unit whose groups Save writes and Load updates; set only by the constructor.
        /// </summary>
        private IQuamevikParameterSetting parameterSettingUnit;
        /// <summary>
        /// The element Save appends to and Load reads from. A second Save into the same element
        /// throws on the duplicate DeviceName attribute, and the catch returns false.
        /// </summary>
        private XElement xmlSource;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes the QuamevikParamFormatVersionController_V1001
        /// </summary>
        public QuamevikParamFormatVersionController_V1001(IQuamevikParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            // No null checks; a null element is reported by Save or Load through their "XmlSource
            // is null" branch.
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;
        }

        /// <summary>
        /// 完成器
        /// </summary>
        ~QuamevikParamFormatVersionController_V1001()
        {
            // The finalizer runs the same Dispose, which only sets both fields to null.
            this.Dispose();
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {

            // Only the references are dropped; the unit and element themselves are untouched.
            this.parameterSettingUnit = null;
            this.xmlSource = null;
        }



        #endregion

        #region Member Function

        /// <summary>
        /// The save.
        /// </summary>
        /// <returns> The System.Boolean. </returns>
        public bool Save()
        {
            // An exception is logged and gives false, and anything already appended to XmlSource
            // stays there.
            try
            {
                if (this.XmlSource != null)
                {
                    //Device Name
                    this.XmlSource.Add(new XAttribute("DeviceName", this.ParameterSettingUnit.DeviceName), new XAttribute("FormatVersion",this.TargetVersion));

                    //Parameter Setting
                    if (this.ParameterSettingUnit.Groups != null)
                    {
                        // The foreach casts each group to QuamevikParameterGroup, so another group
                        // type throws and lands in the catch.
                        foreach (QuamevikParameterGroup groupItem in this.ParameterSettingUnit.Groups)
                        {
                            // Groups are keyed by Id in this format, unlike the Name key of the
                            // pre-release format.
                            XElement xmlGroupNode = new XElement("ParameterGroup", new XAttribute("Id", groupItem.Id));
                            this.XmlSource.Add(xmlGroupNode);

                            foreach (QuamevikParameter paraItem in groupItem.Parameters)
                            {
                                XElement xmlParaNode = new XElement("Param", new XAttribute("Id", paraItem.Id));
                                xmlGroupNode.Add(xmlParaNode);

                                string value;
                                // Only string and password fields store their display text.
                                if (paraItem.Configure.IsFieldTypeString || paraItem.Configure.IsFieldTypePassword)
                                {
                                    value = paraItem.BufferValueText;
                                }
                                else
                                {
                                    // All other types, including combo box, IP address and both
                                    // register combo kinds, store BufferValue in the invariant
                                    // culture, e.g. 2 becomes "2" and 0.5 becomes "0.5".
                                    value = paraItem.BufferValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }

                                // Both text and numeric values go into the BufferValue attribute,
                                // and Load picks the conversion by field type.
                                xmlParaNode.Add(new XAttribute("BufferValue", value));
                            }
                        }
                    }


                    /////選取項目群組/////
                    if (this.ParameterSettingUnit.CustomerParameterGroup != null)
                    {
                        // Each customer group becomes a named element whose content comes from the
                        // group's own AppendXml, written in the collection's enumeration order.
                        foreach (ParameterCustomerGroup item in this.ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            XElement customerNode = new XElement("CustomerParameterGroup", new XAttribute("Name", item.Name));

                            //Parameter 順序
                            item.AppendXml(customerNode);
                            this.XmlSource.Add(customerNode);
                        }
                    }



                    // True only when every group and customer group was appended without an
                    // exception.
                    return true;
                }
                else
                {
                    // With no element, the error is logged and execution falls through to the
                    // false return below.
                    LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - QuamevikParameterSetting - QuamevikParamFormatVersionController_V1001.Save(): XmlSource is null, the File Version is: " + this.TargetVersion);
                }
            }
            catch (Exception ex)
            {
                LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - QuamevikParameterSetting - QuamevikParamFormatVersionController_V1001.Save(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + ex);
            }

            return false;
        }

        /// <summary>
        /// The load.
        /// </summary>
        /// <returns> The System.Boolean. </returns>
        public bool Load()
        {
            try
            {
                if (this.XmlSource != null)
                {
                    // Descendants finds ParameterGroup elements at any depth below the source.
                    var quamevikParameterNodes = this.XmlSource?.Descendants("ParameterGroup");
                    if (quamevikParameterNodes != null)
                    {
                        foreach (XElement groupNode in quamevikParameterNodes)
                        {
                            var groupIdAttribute = groupNode.Attribute("Id");
                            if (groupIdAttribute != null)
                            {
                                // The first unit group with a matching Id is used; file groups
                                // with unknown Ids are ignored along with their parameters.
                                IParameterGroup group = this.ParameterSettingUnit.Groups.FirstOrDefault(g => g.Id == groupIdAttribute.Value);
                                if (group != null)
                                {
                                    var paraNodes = groupNode?.Descendants("Param");
                                    if (paraNodes != null)
                                    {
                                        foreach (XElement paraNode in paraNodes)
                                        {
                                            var paraIdAttribute = paraNode.Attribute("Id");
                                            string id = paraIdAttribute.Value;
                                            if (id != null)
                                            {
                                                // Params with an unknown Id, or whose match is not a
                                                // QuamevikParameter, are skipped.
                                                QuamevikParameter para = group.Parameters.FirstOrDefault(par => par.Id == id) as QuamevikParameter;
                                                if (para != null)
                                                {
                                                    var bufferAttribute = paraNode.Attribute("BufferValue");
                                                    if (bufferAttribute != null)
                                                    {
                                                        // String and password fields take the text directly,
                                                        // and BufferValue is not set here.
                                                        if (para.Configure.IsFieldTypeString || para.Configure.IsFieldTypePassword)
                                                        {
                                                            para.BufferValueText = bufferAttribute.Value;
                                                        }
                                                        else if (para.Configure.IsFieldTypeComboBox || para.Configure.IsFieldTypeIPAddress ||
                                                                    para.Configure.IsFieldTypeRegisterComboBox || para.Configure.IsFieldTypeRegisterStateComboBox)
                                                        {
                                                            // Combo box, IP address and register combo kinds
                                                            // convert the saved value with ParseStringValue,
                                                            // including combo boxes, which the pre-release
                                                            // format sends through ParseComboBoxValue.
                                                            para.BufferValue = para.Configure.ParseStringValue(bufferAttribute.Value);
                                                        }
                                                        else
                                                        {
                                                            double valueNum;
                                                            // Numeric types parse with the invariant culture to
                                                            // match Save; on failure BufferValue keeps its
                                                            // previous value. BufferValueText is not set in this
                                                            // branch or the one above.
                                                            if(double.TryParse(bufferAttribute.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out valueNum))
                                                            {
                                                                para.BufferValue = valueNum;
                                                            }
                                                        }
                                                    }
                                                    // Called for each matched parameter, whether or not
                                                    // its Param element carried a BufferValue attribute.
                                                    para.ResetPropertiesAfterLoadFile();
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }



                    // The existing customer groups are cleared and rebuilt only when the file has
                    // at least one CustomerParameterGroup element.
                    var analogNodes = this.XmlSource?.Descendants("CustomerParameterGroup");
                    if (analogNodes != null && analogNodes.Count() > 0)
                    {
                        //清除跟初始化
                        this.ParameterSettingUnit.CustomerParameterGroup.Clear();

                        foreach (XElement groupNode in analogNodes)
                        {
                            string groupName = groupNode?.Attribute("Name").Value;
                            // "Selected List" reuses the unit's SelectedParameterGroup object: it
                            // parses the element in place and is added back under that key.
                            if (groupName == "Selected List")
                            {
                                ((ParameterCustomerGroup)this.ParameterSettingUnit.SelectedParameterGroup).ParserXml(groupNode);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", (ParameterCustomerGroup)this.ParameterSettingUnit.SelectedParameterGroup);
                                continue;
                            }

                            // Any other name becomes a new group tied to this unit, stored under
                            // its Name once parsing finishes.
                            ParameterCustomerGroup customerGroup = new ParameterCustomerGroup((IParametersUnit)this.ParameterSettingUnit, groupName);
                            customerGroup.ParserXml(groupNode);
                            this.ParameterSettingUnit.CustomerParameterGroup.Add(customerGroup.Name, customerGroup);
                        }
                    }


                    // True once the source was read; unmatched groups or parameters do not change
                    // the result.
                    return true;
                }
                else
                {
                    LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - QuamevikParameterSetting - QuamevikParamFormatVersionController_V1001.Load(): XmlSource is null, the File Version is: " + this.TargetVersion);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - QuamevikParameterSetting - QuamevikParamFormatVersionController_V1001.Load(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + ex);
                return false;
            }
        }

        #endregion
    }
}
