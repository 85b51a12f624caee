/*
 * Writes a parameter setting unit into a supplied XML element and reads it back, for the format
 * whose TargetVersion is an empty string. Save adds a DeviceName attribute, then one
 * ParameterGroup element per group, keyed by group Name, with a Param child per parameter holding
 * its value in a BufferValueText attribute, then one CustomerParameterGroup element per customer
 * group, filled by that group's AppendXml. Load walks the same element names and matches groups by
 * Name and parameters by Id against the unit's existing objects. It updates only the matched
 * objects and then rebuilds the customer group collection through ParserXml. Both methods work on
 * the unit and element given to the constructor, and Dispose drops both references.
 */
namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter.Utility.FileFormatManager
{
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Product.Function.Parameter;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The quamevikParamFormatVersionController version pre release.
    /// </summary>
    internal class QuamevikParamFormatVersionController_PreRelease : IQuamevikParamFormatVersionController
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
        public string TargetVersion => string.Empty;
        /// <summary>
        /// The unit whose groups Save writes out and Load updates in place; set only by the
        /// constructor.
        /// </summary>
        private IQuamevikParameterSetting parameterSettingUnit;
        /// <summary>
        /// The element Save appends to and Load reads from. Save never clears it, so a second Save
        /// into the same element throws when it adds a DeviceName attribute that already exists,
        /// and the catch turns that into false.
        /// </summary>
        private XElement xmlSource;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes the QuamevikParamFormatVersionController_PreRelease
        /// </summary>
        public QuamevikParamFormatVersionController_PreRelease(IQuamevikParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            // Neither argument is checked for null here; a null element shows up later as the
            // logged "XmlSource is null" branch of Save or Load.
            this.parameterSettingUnit = parameterSettingUnit;
            this.xmlSource = xmlSource;
        }

        /// <summary>
        /// 完成器
        /// </summary>
        ~QuamevikParamFormatVersionController_PreRelease()
        {
            // The finalizer calls the same Dispose, which only sets the two fields to null.
            this.Dispose();
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {

            // Nothing else is released; the unit and the element stay usable by whoever else holds
            // them.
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
            // Any exception while writing is logged and gives false, but elements already added to
            // XmlSource before the failure remain there.
            try
            {
                if (this.XmlSource != null)
                {
                    //Device Name
                    this.XmlSource.Add(new XAttribute("DeviceName", this.ParameterSettingUnit.DeviceName));

                    //Parameter Setting
                    if (this.ParameterSettingUnit.Groups != null)
                    {
                        // Each group is cast to QuamevikParameterGroup by the foreach, so a group
                        // of another type throws InvalidCastException, which the catch below
                        // handles.
                        foreach (QuamevikParameterGroup groupItem in this.ParameterSettingUnit.Groups)
                        {
                            // In this format a group is identified by its Name, and Load looks it
                            // up by that same attribute.
                            XElement xmlGroupNode = new XElement("ParameterGroup", new XAttribute("Name", groupItem.Name));
                            this.XmlSource.Add(xmlGroupNode);

                            foreach (QuamevikParameter paraItem in groupItem.Parameters)
                            {
                                XElement xmlParaNode = new XElement("Param", new XAttribute("Id", paraItem.Id));
                                xmlGroupNode.Add(xmlParaNode);

                                // Text-like types keep their display text as written: combo box,
                                // IP address, password, register combo, register state combo and
                                // string.
                                string value = paraItem.BufferValueText;
                                if (!paraItem.Configure.IsFieldTypeComboBox && !paraItem.Configure.IsFieldTypeIPAddress &&
                                    !paraItem.Configure.IsFieldTypePassword && !paraItem.Configure.IsFieldTypeRegisterComboBox &&
                                    !paraItem.Configure.IsFieldTypeRegisterStateComboBox && !paraItem.Configure.IsFieldTypeString)
                                {
                                    // Every other field type counts as numeric and writes
                                    // BufferValue with the invariant culture, so 1.5 becomes "1.5"
                                    // even where the local decimal separator is a comma.
                                    value = paraItem.BufferValue.ToString(CultureInfo.InvariantCulture);
                                }

                                // Numeric and text values both go into the attribute named
                                // BufferValueText; Load tells them apart by the parameter's field
                                // type, not by the attribute.
                                xmlParaNode.Add(new XAttribute("BufferValueText", value));
                            }
                        }
                    }


                    /////選取項目群組/////
                    if (this.ParameterSettingUnit.CustomerParameterGroup != null)
                    {
                        // Customer groups are written in the order the collection's Values
                        // enumerate, and each one must be a ParameterCustomerGroup for the cast to
                        // succeed.
                        foreach (ParameterCustomerGroup item in this.ParameterSettingUnit.CustomerParameterGroup.Values)
                        {
                            XElement customerNode = new XElement("CustomerParameterGroup", new XAttribute("Name", item.Name));
                            //Parameter 順序
                            item.AppendXml(customerNode);
                            this.XmlSource.Add(customerNode);
                        }
                    }

                    // True is returned only after all groups and customer groups have been
                    // appended without an exception.
                    return true;
                }
                else
                {
                    // With no element to write into, the error is logged and control falls through
                    // to the shared false return.
                    LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - QuamevikParameterSetting - QuamevikParamFormatVersionController_PreRelease.Save(): XmlSource is null, the File Version is: " + this.TargetVersion);
                }
            }
            catch (Exception ex)
            {
                LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - QuamevikParameterSetting - QuamevikParamFormatVersionController_PreRelease.Save(): Expection occured, the File Version is: " + this.TargetVersion +"\n" + ex);
            }

            // Reached both on the null-source branch and after a caught exception.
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
                    // Descendants matches ParameterGroup elements at any depth under the source,
                    // not only direct children.
                    var quamevikParameterNodes = this.XmlSource?.Descendants("ParameterGroup");
                    if (quamevikParameterNodes != null)
                    {
                        foreach (XElement groupNode in quamevikParameterNodes)
                        {
                            var groupName = groupNode.Attribute("Name");
                            if (groupName != null)
                            {
                                // The first unit group with the same Name wins; a file group with
                                // no matching name is skipped entirely, and its parameters keep
                                // their current values.
                                IParameterGroup group = this.ParameterSettingUnit.Groups.FirstOrDefault(g => g.Name == groupName.Value);
                                if (group != null)
                                {
                                    // Param elements are also gathered at any depth below this
                                    // group element.
                                    var paraNodes = groupNode?.Descendants("Param");
                                    if (paraNodes != null)
                                    {
                                        foreach (XElement paraNode in paraNodes)
                                        {
                                            var paraIdAttribute = paraNode.Attribute("Id");
                                            string id = paraIdAttribute.Value;
                                            if (id != null)
                                            {
                                                // A Param whose Id matches no parameter in the
                                                // group, or whose match is not a QuamevikParameter,
                                                // is skipped.
                                                QuamevikParameter para = group.Parameters.FirstOrDefault(par => par.Id == id) as QuamevikParameter;
                                                if (para != null)
                                                {
                                                    var bufferAttribute = paraNode.Attribute("BufferValueText");
                                                    if (bufferAttribute != null)
                                                    {

                                                        // Combo box values go through ParseComboBoxValue,
                                                        // which turns the saved display text into a buffer
                                                        // value.
                                                        if (para.Configure.IsFieldTypeComboBox)
                                                        {
                                                            para.BufferValue = para.Configure.ParseComboBoxValue(bufferAttribute.Value);
                                                        }
                                                        else if (!para.Configure.IsFieldTypeComboBox && !para.Configure.IsFieldTypeIPAddress &&
                                                            !para.Configure.IsFieldTypePassword && !para.Configure.IsFieldTypeRegisterComboBox
                                                            && !para.Configure.IsFieldTypeRegisterStateComboBox && !para.Configure.IsFieldTypeString)
                                                        {
                                                            double valueNum;
                                                            // Numeric types parse with the invariant culture,
                                                            // mirroring Save, so "3.25" gives 3.25; if parsing
                                                            // fails, BufferValue keeps its previous value.
                                                            if (double.TryParse(bufferAttribute.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out valueNum))
                                                            {
                                                                para.BufferValue = valueNum;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The remaining text-like types (IP address,
                                                            // password, register combos, string) are converted
                                                            // by ParseStringValue.
                                                            para.BufferValue = para.Configure.ParseStringValue(bufferAttribute.Value);
                                                        }
                                                        // The raw attribute text is stored in all three
                                                        // branches, even when the numeric parse failed and
                                                        // BufferValue was left unchanged.
                                                        para.BufferValueText = bufferAttribute.Value;
                                                    }

                                                    // Runs for every matched parameter, including one
                                                    // whose Param element has no BufferValueText
                                                    // attribute.
                                                    para.ResetPropertiesAfterLoadFile();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }



                    // Customer groups are replaced only when the file holds at least one
                    // CustomerParameterGroup; otherwise the unit's existing ones are kept as they
                    // are.
                    var analogNodes = this.XmlSource?.Descendants("CustomerParameterGroup");
                    if (analogNodes != null && analogNodes.Count() > 0)
                    {
                        //清除跟初始化
                        this.ParameterSettingUnit.CustomerParameterGroup.Clear();

                        foreach (XElement groupNode in analogNodes)
                        {
                            string groupName = groupNode?.Attribute("Name").Value;
                            // The group named "Selected List" is not rebuilt: the unit's existing
                            // SelectedParameterGroup object parses the element and is registered
                            // under that key, so other references to it see the loaded content.
                            if (groupName == "Selected List")
                            {
                                ((ParameterCustomerGroup)this.ParameterSettingUnit.SelectedParameterGroup).ParserXml(groupNode);
                                this.ParameterSettingUnit.CustomerParameterGroup.Add("Selected List", (ParameterCustomerGroup)this.ParameterSettingUnit.SelectedParameterGroup);
                                continue;
                            }

                            // Every other name gets a new group bound to this unit and is stored
                            // under its Name after parsing.
                            ParameterCustomerGroup customerGroup = new ParameterCustomerGroup((IParametersUnit)this.ParameterSettingUnit, groupName);
                            customerGroup.ParserXml(groupNode);
                            this.ParameterSettingUnit.CustomerParameterGroup.Add(customerGroup.Name, customerGroup);
                        }
                    }

                    // True means the source was read; groups or parameters that found no match are
                    // not reported.
                    return true;
                }
                else
                {
                    LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - QuamevikParameterSetting - QuamevikParamFormatVersionController_PreRelease.Load(): XmlSource is null, the File Version is: " + this.TargetVersion);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogService.Error("[" + this.ParameterSettingUnit.DeviceName + "] - QuamevikParameterSetting - QuamevikParamFormatVersionController_PreRelease.Load(): Expection occured, the File Version is: " + this.TargetVersion + "\n" + ex);
                return false;
            }
        }

        #endregion
    }
}
