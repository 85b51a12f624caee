/*
 * Holds one named group of VfdParameter objects and builds it from one of three sources: a device
 * description XML element plus a title index, an existing group paired with its list of
 * configurations, or an uploaded configuration XML element. Each route clears the internal list,
 * creates VfdParameter objects in document or list order with this group as their owner, and sets
 * Id, Name and a hex Attribute whose low two bits drive the hidden and half-hidden flags. Once
 * built, AppendXml writes each parameter under a new Param element, and ParserXml routes Param
 * elements back to the parameter with the matching Id. DeepCopy rebuilds a fresh group from the
 * shared configuration table using the stored id and firmware. The parsing methods log failures
 * through ParametersUnitLib instead of throwing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public class VfdParameterGroup : NotifyPropertyChanged, IParameterGroup
    {
        public const string NODE_NAME = "ParameterGroup";
        public const string CUSTOMER_NODE_NAME = "CustomerParameterGroup";

        public const string PARAMGROUP_NAME_SPILITOR = ".";
        #region Variables

        private string _displayName;
        private string _id;
        private string _name;

        public string Name
        {
            get => _name;
            internal set => Set(ref _name, value);
        }

        public string Id
        {
            get => _id;
            set => Set(ref _id, value);
        }

        public string DisplayName
        {
            get => _displayName;
            set => Set(ref _displayName, value);
        }

        /// <summary>
        /// Backing list that every parser clears and refills; parameters keep their insertion
        /// order, which matches the running index handed to each VfdParameter.
        /// </summary>
        List<VfdParameter> parameters = new List<VfdParameter>();
        public IParameterItem[] Parameters
        {
            get
            {
                // Returns a new array on each call, so callers that change the array do not change
                // the group; AddParameters and SetParameter are the ways to change its contents.
                var result = parameters.ToArray();
                return result;
            }
        }

        /// <summary>
        /// Kept apart from the Id property: this id and firmware are the keys DeepCopy uses to look
        /// up the configuration table, and they are passed to each VfdParameter built from
        /// description XML.
        /// </summary>
        private string id;
        private string firmware;
        private short attribute;
        private XElement source;
        /// <summary>
        /// Bit masks over Attribute: bit 0 marks the group hidden and bit 1 marks it half hidden,
        /// so an Attribute of 3 sets both flags.
        /// </summary>
        private const ushort HIDE = 0x1;
        private const ushort HALF_HIDE = 0x2;

        public short Attribute
        {
            get => this.attribute;
            // Raises change notifications for the two derived flags instead of for Attribute
            // itself, and only when the value actually changes, so setting the same value again is
            // silent.
            internal set
            {
                if (attribute != value)
                {
                    attribute = value;
                    RaisePropertyChanged(nameof(IsHiddenParameterGroup));
                    RaisePropertyChanged(nameof(IsHalfHiddenParameterGroup));
                }
            }
        }
        public bool IsHiddenParameterGroup { get => (this.Attribute & HIDE) != 0; }
        public bool IsHalfHiddenParameterGroup { get => (this.Attribute & HALF_HIDE) != 0; }

        #endregion

        public event EventHandler OnDataChanged;


        #region Constructors

        /// <summary>
        /// Parse xml string to initial 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="firmware"></param>
        /// <param name="source"></param>
        public VfdParameterGroup(string id, string firmware, XElement source, string groupTitleIndex, bool hasSubGroup, bool doWidestRange)
        {
            try
            {
                // The comparisons are against string.Empty only; parsing runs when both strings
                // are non-empty and source is present. Otherwise each missing input is logged
                // separately and the group stays empty.
                if (id != string.Empty && firmware != string.Empty && source != null)
                {
                    this.id = id;
                    this.firmware = firmware;
                    this.source = source;
                    // Any exception from parsing is caught below and logged, so the constructor
                    // still returns an object, possibly with only some of its parameters filled.
                    ParserDdfXml(source, groupTitleIndex, hasSubGroup, doWidestRange);
                }
                else
                {
                    if (id == string.Empty)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "id is empty");
                    }

                    if (firmware == string.Empty)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "firmware is empty");
                    }

                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }


            
        }

        /// <summary>
        /// Constructed only if there are existing configurations
        /// </summary>
        /// <param name="id"></param>
        /// <param name="firmware"></param>
        /// <param name="source"></param>
        public VfdParameterGroup(string id, string firmware, KeyValuePair<VfdParameterGroup, List<VfdConfiguration>> source)
        {
            this.id = id;
            this.firmware = firmware;

            // Used by DeepCopy. Name, Attribute and Id come from source.Key, and one parameter is
            // created for each configuration in source.Value.
            ParserExistedConfiguration(source);
        }

        public VfdParameterGroup(XElement source)
        {
            ParserUploadConfigurationsXml(source);
        }

        public VfdParameterGroup DeepCopy()
        {
            // Looks up the table by current culture name, then id, then firmware, and takes the
            // first entry whose group Id matches this one. If nothing matches, FirstOrDefault
            // yields a pair with null Key and Value, and the new group logs both and stays empty.
            KeyValuePair<VfdParameterGroup, List<VfdConfiguration>> source = VfdConfiguration.TotalConfiguration[UIFrameworkManager.LanguageManager.CurrentCulture.ToString()][id][firmware].FirstOrDefault(x => x.Key.Id == this.Id);
            return new VfdParameterGroup(this.id, this.firmware, source);
        }

        #endregion

        private string SetIdFormat(string groupIndex)
        {
            try
            {
                // Prefixes the index with "P", so "03" becomes "P03".
                string ID = "P" + groupIndex;
                return ID;
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                return string.Empty;
            }

        }

        private string SetNumberFormat(string groupIndex, string groupName)
        {
            string result = null;

            try
            {
                // Handles backslash-separated paths by pairing each index segment with the title
                // segment at the same position. For example, "01\\02" with "Basic\\Speed" gives
                // "01.Basic\\02.Speed". With fewer title segments than index segments the indexing
                // throws, and the catch returns an empty string.
                if (groupIndex.Contains("\\"))
                {
                    string[] indexSection = groupIndex.Split('\\');
                    string[] titleSection = groupName.Split('\\');

                    for (int i = 0; i < indexSection.Length; i++)
                    {
                        result = result + indexSection[i] + "." + titleSection[i];
                        if (i < indexSection.Length - 1)
                        {
                            result = result + "\\";
                        }
                    }
                }
                else
                {
                    // Single-level case: "03" with "Digital Input" becomes "03.Digital Input".
                    result = groupIndex + "." + groupName;
                }

                return result;
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                return string.Empty;
            }

        }

        /// <summary>
        /// Save VfdParameter to XML.
        /// </summary>
        /// <param name="source"></param>
        internal void AppendXml(XElement source)
        {
            try
            {
                if (source != null && this.Parameters != null)
                {
                    foreach (IParameterItem vfdParameter in this.Parameters)
                    {
                        // The Param element is attached to source before it is filled, so an
                        // element is added even when the item is not a VfdParameter and only the
                        // error is logged.
                        XElement xmlParaItemNode = new XElement("Param");
                        source.Add(xmlParaItemNode);
                        VfdParameter parameter = vfdParameter as VfdParameter;
                        if (parameter != null)
                        {
                            parameter.AppendXml(xmlParaItemNode);
                        }
                        else
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdParameter is null");
                        }

                    }
                }
                else
                {
                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                    }

                    if (this.Parameters == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "Parameters is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            
        }

        internal void ParserXml(XElement source)
        {
            try
            {
                if (source != null && this.Parameters != null)
                {
                    // Descendants searches the whole subtree, so Param elements nested at any
                    // depth are visited.
                    IEnumerable<XElement> xmlParaItemNodes = source?.Descendants("Param");
                    if (xmlParaItemNodes != null && xmlParaItemNodes.Count() > 0)
                    {
                        foreach (XElement xmlParaItemNode in xmlParaItemNodes)
                        {
                            // Reading Value throws when a Param element has no Id attribute. The
                            // catch then logs it and the remaining elements are skipped.
                            string number = xmlParaItemNode.Attribute("Id").Value;

                            if (number != null)
                            {
                                // The first parameter whose Id equals the element's Id receives
                                // the element. Elements with no matching parameter are logged and
                                // ignored, and parameters with no matching element keep their
                                // current state.
                                VfdParameter vfdParameter = this.Parameters.FirstOrDefault(par => par.Id == number) as VfdParameter;

                                if (vfdParameter != null)
                                {
                                    vfdParameter.ParserXml(xmlParaItemNode);
                                }
                                else
                                {
                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdParameter is null");
                                }
                            }
                        }
                    }
                    else
                    {
                        if (xmlParaItemNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlParaItemNodes is null");
                        }
                    }
                }
                else
                {
                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                    }

                    if (this.Parameters == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "Parameters is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        private void ParserDdfXml(XElement source, string groupTitleIndex, bool hasSubGroup, bool doWidestRange)
        {
            try
            {
                if (source != null)
                {
                    XAttribute xmlAttribute = source.Attribute("Attribute");
                    if (xmlAttribute != null)
                        Attribute = string.IsNullOrEmpty(xmlAttribute.Value) ? (short)0x0 : Convert.ToInt16(xmlAttribute.Value, 16);

                    XAttribute groupId = source.Attribute("Id");
                    if (groupId != null)
                    {
                        // Only the presence of the Id attribute is checked. The group Id is then
                        // taken from groupTitleIndex, not from the attribute's value.
                        Id = groupTitleIndex;
                    }

                    XAttribute groupName = source.Attribute("Name");
                    if ((groupName != null) && (groupId != null))
                    {
                        // Name is built only when both Id and Name attributes exist, combining the
                        // title index with the XML name through SetNumberFormat.
                        Name = SetNumberFormat(groupTitleIndex, groupName.Value);
                    }

                    IEnumerable<XElement> xmlParaItemNodes = source?.Descendants("Param");
                    int paramIdx = 0;
                    // Clearing first makes repeated parsing rebuild the list instead of appending
                    // duplicates.
                    this.parameters.Clear();
                    if (xmlParaItemNodes != null && xmlParaItemNodes.Count() > 0)
                    {
                        foreach (XElement xmlParaItemNode in xmlParaItemNodes)
                        {
                            // Indices start at 0 and follow document order, so the third Param
                            // element gets index 2.
                            VfdParameter ParamItem = new VfdParameter(paramIdx, this.id, this.firmware, this, xmlParaItemNode, hasSubGroup, doWidestRange);
                            this.parameters.Add(ParamItem);
                            paramIdx++;
                        }
                    }

                    //---- parent-child relationship

                    IEnumerable<XElement> xmlParentParamItemNodes = source?.Descendants("ParentParam");

                    // ParentParam elements are appended after all Param elements.
                    if (xmlParentParamItemNodes.Count() > 0)
                    {
                        foreach (XElement xmlParentParamItemNode in xmlParentParamItemNodes)
                        {
                            
                            // paramIdx is not advanced in this loop, so every ParentParam item
                            // receives the same index, equal to the number of Param elements read
                            // above.
                            VfdParameter XmlParameter = new VfdParameter(
                                paramIdx,
                                this.id,
                                this.firmware,
                                this,
                                xmlParentParamItemNode,                                
                                hasSubGroup,
                                doWidestRange);

                            this.parameters.Add(XmlParameter);
                        }

                    }
                    else
                    {
                        if (xmlParaItemNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlParaItemNodes is null");
                        }
                    }
                }
                else
                {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            
        }

        private void ParserExistedConfiguration(KeyValuePair<VfdParameterGroup, List<VfdConfiguration>> source)
        {
            try
            {
                if (source.Key != null && source.Value != null)
                {
                    // Copying Attribute through its setter raises the hidden-flag notifications
                    // whenever the value differs from the current one.
                    Name = source.Key.Name;
                Attribute = source.Key.Attribute;
                Id = source.Key.Id;
                    int paramIdx = 0;
                    this.parameters.Clear();
                    // One parameter per configuration in list order, indexed from 0. An empty list
                    // gives an empty group without any log message.
                    foreach (VfdConfiguration configuration in source.Value)
                    {
                        VfdParameter ParamItem = new VfdParameter(paramIdx, configuration, this);
                        this.parameters.Add(ParamItem);
                        paramIdx++;
                    }
                }
                else
                {
                    if (source.Key == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source.Key is null");
                    }

                    if (source.Value == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source.Value is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            
        }

        /// <summary>
        /// For configurations read back from DMP, the system has to reproduce the functional parameters because they are not presented in the register map. 
        /// The functional parameters can be reproduced from configurations.
        /// </summary>
        /// <param name="source"></param>
        private void ParserUploadConfigurationsXml(XElement source)
        {
            try
            {
                if (source != null)
                {
                    XAttribute xmlAttribute = source.Attribute("Attribute");
                    if (xmlAttribute != null)
                        Attribute = string.IsNullOrEmpty(xmlAttribute.Value) ? (short)0x0 : Convert.ToInt16(xmlAttribute.Value, 16);

                    XAttribute groupId = source.Attribute("Id");
                    if (groupId != null)
                    {
                        // An Id that already starts with "P" is kept as is, and any other Id is
                        // prefixed, so "P05" and "05" both end up as "P05". An empty Id makes
                        // Substring throw into the catch.
                        if (groupId.Value.Substring(0, 1) == "P")
                        {
                            Id = groupId.Value;
                        }
                        else
                        {
                            Id = SetIdFormat(groupId.Value);
                        }
                    }

                    XAttribute groupName = source.Attribute("Name");
                    if (groupName != null)
                    {
                        // Description: If the name attribute is Communication Parameters.Z Const RS-485/Modbus
                        // We need to take groupName.Value
                        // Instead of SetNumberFormat

                        char firstChar = '.';
                        // The split character is '.'.
                        char[] charFirstChar = firstChar.ToString().ToCharArray();

                        // A name containing exactly one '.' splits into two parts and is treated
                        // as already numbered. Any other name is combined with the raw Id
                        // attribute value, not the prefixed Id, so Id "05" with name "Motor" gives
                        // "05.Motor".
                        if(groupName.Value.Split(charFirstChar.FirstOrDefault()).Count() == 2)
                        {
                            Name = groupName.Value;
                        }
                        else
                        {
                            Name = SetNumberFormat(groupId.Value, groupName.Value);
                        }
                    }

                    IEnumerable<XElement> xmlParaItemNodes = source?.Descendants("Param");
                    int paramIdx = 0;
                    // Clearing first lets a repeated upload replace the previous contents.
                    this.parameters.Clear();
                    if (xmlParaItemNodes != null && xmlParaItemNodes.Count() > 0)
                    {
                        foreach (XElement xmlParaItemNode in xmlParaItemNodes)
                        {
                            if (xmlParaItemNode.Attribute("Address") != null)
                            {
                                String address = "";
                                // Takes two characters as the hex index. For "0x0A05", characters
                                // 4 and 5 give "05", which is 5. For a value such as "0A05H",
                                // Substring(2, 2) also gives "05".
                                if (xmlParaItemNode.Attribute("Address").Value.Contains("0x"))
                                {
                                    address = xmlParaItemNode.Attribute("Address").Value.Substring(4, 2);
                                }

                                else if (xmlParaItemNode.Attribute("Address").Value.Contains("H"))
                                {
                                    address = xmlParaItemNode.Attribute("Address").Value.Substring(2, 2);
                                }

                                // When the address matches neither form, address stays empty,
                                // Convert.ToInt32 throws, and the catch ends the loop, leaving
                                // only the parameters added so far.
                                VfdParameter ParamItem = new VfdParameter(Convert.ToInt32(address, 16), this, xmlParaItemNode);
                                this.parameters.Add(ParamItem);
                            }
                            //所有型號上傳的Configuration個數和DDFParaItemNodes,通常會不同個
                            else
                            {
                                // Param elements without an Address are numbered by their own
                                // running counter, which only advances on this branch.
                                VfdParameter ParamItem = new VfdParameter(paramIdx, this, xmlParaItemNode);
                                this.parameters.Add(ParamItem);
                                paramIdx++;
                            }

                        }
                    }
                    else
                    {
                        if (xmlParaItemNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlParaItemNodes is null");
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            
        }


        /// <summary>要求 VfdParameterGroup 提供一個方法，AddParameters(List<VfdParameter>)，能夠加入 VfdParameter 到目前 (自己) 的集合 (是一個內部的 List) 之中。</summary>
        public void AddParameters(List<VfdParameter> paramList)
        {
            // Appends after the existing items without renumbering them. A null list makes
            // AddRange throw, and this method does not catch it.
            this.parameters.AddRange(paramList);
        }


        /// <summary>要求 VfdParameterGroup 還要提供一個方法，SetParameter(idx, VfdParameter)，指定 idx 取代參數集合之中特定的 VfdParameter。</summary>
        public void SetParameter(int idx, VfdParameter newParam)
        {
            // Updates the existing object at idx in place rather than replacing it, so anything
            // already holding that parameter sees the new values. An idx outside the list throws
            // from the List indexer.
            this.parameters[idx].UpdateConfigure(newParam.Configure);

            // Buffer text and value are copied before the displayed text and value, in the order
            // shown.
            this.parameters[idx].BufferValueText = newParam.BufferValueText;
            this.parameters[idx].BufferValue = newParam.BufferValue;
            this.parameters[idx].ValueText = newParam.ValueText;
            this.parameters[idx].Value = newParam.Value;

            // Selection can only be switched on here. A parameter that is already selected stays
            // selected even when newParam is not.
            if(this.parameters[idx].IsSelectedParameter == false && newParam.IsSelectedParameter == true)
                this.parameters[idx].IsSelectedParameter = newParam.IsSelectedParameter;
            this.parameters[idx].IsReadOnly = newParam.IsReadOnly;
            this.parameters[idx].IsCommunicationParameter = newParam.IsCommunicationParameter;
        }


        internal void InvokeDataChanged(object sender, EventArgs e)
        {
            // Forwards the original sender and event args unchanged to subscribers. Nothing
            // happens when there are none.
            OnDataChanged?.Invoke(sender, e);
        }

    }

}
