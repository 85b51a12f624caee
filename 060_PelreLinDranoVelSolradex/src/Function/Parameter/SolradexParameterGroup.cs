/*
 * Builds and holds one ordered group of SolradexParameter items from one of three sources: a
 * parameter definition XML element, an existing group paired with its configuration list, or an
 * uploaded configuration XML element. The two XML paths read the hex "Attribute" value before the
 * "Id" attribute, because the hidden and half-hidden flags decide whether the group is named "PM"
 * or "P" plus its number. Each path then creates one parameter per source entry, with a running
 * index, this group's device code and its firmware. AppendXml writes the parameters back out as
 * "Param" elements, and ParserXml matches such elements to parameters by Id. Failures are logged
 * through ParametersUnitLib and not rethrown, so a constructor can leave a group with no name or
 * parameters.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Product.Function.Parameter;
using Convert = System.Convert;
using PelreLin.DranoVel.Solradex.Product;

namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// Solradex module parameter group.
    /// 2018/08/21
    /// </summary>
    public class SolradexParameterGroup : NotifyPropertyChangedModel, IParameterGroup, IDisposable
    {
        #region XML  Node
        public const string NODE_NAME = "ParameterGroup";
        public const string CUSTOMER_NODE_NAME = "CustomerParameterGroup";
        #endregion

        #region const
        public const String PARAMGROUP_NAME_SPILITOR = ".";
        #endregion

        #region Field

        /// <summary>
        /// Device code and firmware are passed to every SolradexParameter this group creates.
        /// </summary>
        private SolradexDeviceTypeCode id;
        /// <summary>
        /// In the definition-XML constructor this is stored only when firmware is not empty and
        /// source is not null.
        /// </summary>
        private string firmware;
        /// <summary>
        /// A bit field read as hexadecimal text: bit 0 (HIDE) hides the group, and bit 1
        /// (HALF_HIDE) makes its Id and Name "PM".
        /// </summary>
        private short attribute;
        /// <summary>
        /// Kept in source order, so a parameter's index is also its position in this list. Dispose
        /// sets this field to null, after which Parameters throws on ToArray.
        /// </summary>
        private List<SolradexParameter> parameters = new List<SolradexParameter>();
        private bool disposedValue = false;

        #endregion

        #region Properties

        public string Name
        {
            get { return GetProperty(() => Name); }
            internal set { SetProperty(() => Name, value); }
        }
        public string Id
        {
            get { return GetProperty(() => Id); }
            internal set { SetProperty(() => Id, value); }
        }

        public string DisplayName
        {
            get { return GetProperty(() => DisplayName); }
            internal set { SetProperty(() => DisplayName, value); }
        }

        /// <summary>
        /// Builds a new array from the list on each read. Replacing entries in the returned array
        /// does not change the group, but the elements are the same SolradexParameter objects the
        /// group holds.
        /// </summary>
        public IParameterItem[] Parameters
        {
            get
            {
                IParameterItem[] parItemList = parameters.ToArray();
                return parItemList;
            }
        }

        /// <summary>
        /// Raised only through InvokeDataChanged, with null event arguments. Dispose removes all
        /// handlers.
        /// </summary>
        public event EventHandler OnDataChanged;

        public short Attribute
        {
            get { return attribute; }
            internal set
            {
                // Both flag properties are computed from attribute and have no storage of their
                // own, so both are notified whenever the stored value changes. Setting the same
                // value again raises nothing.
                if (attribute != value)
                {
                    attribute = value;
                    RaisePropertyChanged(() => IsHiddenParameterGroup);
                    RaisePropertyChanged(() => IsHalfHiddenParameterGroup);
                }
            }
        }

        private const ushort HIDE = 0x0001;

        public bool IsHiddenParameterGroup
        {
            get
            {
                // For example, Attribute 0x0003 makes both IsHiddenParameterGroup and
                // IsHalfHiddenParameterGroup true, and 0x0002 makes only the half-hidden flag
                // true.
                return (Attribute & HIDE) != 0;
            }
        }

        private const ushort HALF_HIDE = 0x002;

        public bool IsHalfHiddenParameterGroup
        {
            get
            {
                return (Attribute & HALF_HIDE) != 0;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// SolradexParameterGroup method
        /// </summary>
        /// <param name="id">The value is SolradexDeviceTypeCode</param>
        /// <param name="firmware">Firmware code</param>
        /// <param name="source">All the parameters XElement</param>
        public SolradexParameterGroup(SolradexDeviceTypeCode id, string firmware, XElement source)
        {
            try
            {
                // A null firmware passes this check, because only the empty string is rejected.
                // When firmware is empty or source is null, id and firmware are left at their
                // defaults and the group stays empty and unnamed.
                if (firmware != string.Empty && source != null)
                {
                    this.id = id;
                    this.firmware = firmware;
                    ParserDdfXml(source);
                }
                else
                {
                    if (firmware == string.Empty)
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "firmware is empty");

                    if (source == null)
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while parsing is logged here, and the object is kept with
                // whatever Attribute, Id, Name and parameters were set before the failure.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// SolradexParameterGroup method
        /// </summary>
        /// <param name="id">The value is SolradexDeviceTypeCode</param>
        /// <param name="firmware">Firmware code</param>
        /// <param name="source">All the parameters carriage dictionary key-value pairs</param>
        public SolradexParameterGroup(SolradexDeviceTypeCode id, string firmware, KeyValuePair<SolradexParameterGroup, List<SolradexConfiguration>> source)
        {
            this.id = id;
            this.firmware = firmware;
            // No null check is made here, because ParserExistedConfiguration checks the pair's Key
            // and Value itself.
            ParserExistedConfiguration(source);
        }

        /// <summary>
        /// SolradexParameterGroup method
        /// </summary>
        /// <param name="source">All the parameters XElement</param>
        /// <param name="id">The value is SolradexDeviceTypeCode</param>
        /// <param name="firmware">Firmware code</param>
        public SolradexParameterGroup(XElement source, SolradexDeviceTypeCode id, string firmware)
        {
            this.id = id;
            this.firmware = firmware;
            // Unlike the definition-XML constructor, this one stores firmware without checking for
            // an empty string, and leaves the null check on source to the parser.
            ParserUploadConfigurationsXml(source);
        }

        #endregion

        #region Method

        /// <summary>
        /// ShallowCopy
        /// </summary>
        /// <returns></returns>
        public SolradexParameterGroup ShallowCopy()
        {
            // MemberwiseClone copies field references, so the copy shares the same parameters
            // List, the same SolradexParameter objects and the same event handlers. A ParserXml
            // call on either group changes parameter values seen by both.
            return (SolradexParameterGroup)this.MemberwiseClone();
        }

        /// <summary>
        /// Disposed
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // This runs the same way whether disposing is true or false, so the finalizer also
            // clears the fields. Dispose() does not suppress finalization, but the later finalizer
            // call does nothing because disposedValue is already true. The contained parameters
            // are dropped, not disposed.
            if (disposedValue == false)
            {
                parameters = null;
                firmware = null;
                Name = null;
                Id = null;
                DisplayName = null;
                OnDataChanged = null;
                disposedValue = true;
            }
        }

        //// <summary>
        /// Destructor function
        /// </summary>
        ~SolradexParameterGroup()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        /// <summary>
        /// Disposed
        /// </summary>
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #region private Method

        /// <summary>
        /// Set Parameter ID.
        /// The format is "P" + "(Parameter group number)"
        /// </summary>
        /// <param name="groupIndex">parameter group number</param>
        /// <returns>parameter group id</returns>
        private string SetIdFormat(string groupIndex)
        {
            try
            {
                // Every half-hidden group gets the same Id "PM", whatever its number. This is why
                // ParserDdfXml sets Attribute before it calls this method.
                if (this.IsHalfHiddenParameterGroup)
                {
                    return "PM";
                }

                // For example, a group index of "3" gives "P3".
                return "P" + groupIndex;
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Set Parmeter Name.
        /// The format is "P" + "(Parmeter group number)" + "."
        /// </summary>
        /// <param name="groupIndex">parmeter group number</param>
        /// <returns>parmeter group name</returns>
        private string SetNumberFormat(string groupIndex)
        {
            try
            {
                if (this.IsHalfHiddenParameterGroup)
                {
                    return "PM";
                }

                // For example, "3" gives "P3.XXX", while a half-hidden group gives "PM".
                return "P" + groupIndex + ".XXX";
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// AppendXml
        /// </summary>
        /// <param name="source">the XElement before storing xml file</param>
        internal void AppendXml(XElement source)
        {
            try
            {
                // Parameters is null only after Dispose, and in that case reading it throws before
                // the null comparison, so the exception is logged by the catch below.
                if (source != null && this.Parameters != null)
                {
                    foreach (IParameterItem parameter in this.Parameters)
                    {
                        // One "Param" element is added per item, in list order, even when the item
                        // is not an SolradexParameter; in that case the element stays empty.
                        XElement xElement = new XElement("Param");
                        source.Add(xElement);

                        SolradexParameter solradexParameter = parameter as SolradexParameter;
                        if (solradexParameter != null)
                        {
                            // The parameter fills the element that is already attached to source,
                            // so the output keeps the same order as the parameters list.
                            solradexParameter.AppendXml(xElement);
                        }
                        else
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "solradexParameter is null");
                        }
                    }
                }
                else
                {
                    if (source == null)
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");

                    if (this.Parameters == null)
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "Parameters is null");

                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

        }

        /// <summary>
        /// Update Xml
        /// </summary>
        /// <param name="source">the XElement you want to update</param>
        internal void ParserXml(XElement source)
        {
            try
            {
                if (source != null && this.Parameters != null)
                {
                    // Descendants finds "Param" elements at any depth below source, not only its
                    // direct children. The query is lazy, so Count() and the foreach below each
                    // walk the tree again.
                    IEnumerable<XElement> xmlParaItemNodes = (from xele in source?.Descendants()
                                                              where xele.Name == "Param"
                                                              select xele);

                    if (xmlParaItemNodes != null && xmlParaItemNodes.Count() > 0)
                    {

                        foreach (XElement paraItemNode in xmlParaItemNodes)
                        {
                            XAttribute xAttribute = null;
                            // When a Param element has no Id attribute, xAttribute is null and the
                            // next line throws. The catch below logs the exception, and the
                            // elements after it are not processed.
                            xAttribute = paraItemNode.Attribute("Id");
                            var number = xAttribute.Value;

                            if (number != null)
                            {
                                // The first parameter with the matching Id is updated. Elements
                                // whose Id matches no parameter are logged and skipped, and
                                // elements that repeat an Id update the same parameter once for
                                // each element.
                                IParameterItem paraItem = this.Parameters.FirstOrDefault(par => par.Id == number);
                                SolradexParameter solradexParameter = paraItem as SolradexParameter;

                                if (solradexParameter != null)
                                {
                                    solradexParameter.ParserXml(paraItemNode);
                                }
                                else
                                {
                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "solradexParameter is null");
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty match produces no log entry and leaves all parameters
                        // unchanged.
                        if (xmlParaItemNodes == null)
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlParaItemNodes is null");
                    }
                }
                else
                {
                    if (source == null)
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");

                    if (this.Parameters == null)
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "Parameters is null");
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// ParserDdfXml
        /// </summary>
        /// <param name="source">all the parameters XElement</param>
        private void ParserDdfXml(XElement source)
        {
            try
            {
                if (source != null)
                {

                    var xAttributeA = source.Attribute("Attribute");
                    if (xAttributeA != null)
                    {
                        // The text is parsed as base 16: "10" gives 16, and "FFFF" gives -1, which
                        // sets both flag bits. Text that is not valid hex throws, the catch logs
                        // it, and the group is left without Id or parameters.
                        Attribute = string.IsNullOrEmpty(xAttributeA.Value) ? (short)0 : Convert.ToInt16(xAttributeA.Value, 16);
                    }

                    var xAttributeB = source.Attribute("Id");
                    if (xAttributeB != null)
                    {
                        // Attribute was set above, so SetIdFormat and SetNumberFormat already see
                        // the half-hidden flag. Without an "Id" attribute, the Id, Name and
                        // DisplayName properties are left unset.
                        Id = SetIdFormat(xAttributeB.Value);
                        Name = SetNumberFormat(xAttributeB.Value);
                        DisplayName = Name;
                    }

                    IEnumerable<XElement> xmlParaItemNodes = (from xele in source?.Descendants()
                                                              where xele.Name == "Param"
                                                              select xele);

                    int index = 0;
                    // The list is cleared before new items are added, so parsing replaces the
                    // group's contents instead of appending to them.
                    parameters.Clear();
                    if (xmlParaItemNodes != null && xmlParaItemNodes.Count() > 0)
                    {
                        foreach (XElement paraItemNode in xmlParaItemNodes)
                        {
                            // index counts Param elements from 0 in document order. Each parameter
                            // receives this group as its owner, along with the device code and
                            // firmware.
                            SolradexParameter solradexParameter = new SolradexParameter(index, id, this.firmware, this, paraItemNode);
                            parameters.Add(solradexParameter);
                            index++;
                        }
                    }
                    else
                    {
                        if (xmlParaItemNodes == null)
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlParaItemNodes is null");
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

        /// <summary>
        /// ParserExistedConfiguration
        /// </summary>
        /// <param name="source">the all the parameters carriage dictionary key-value pairs</param>
        private void ParserExistedConfiguration(KeyValuePair<SolradexParameterGroup, List<SolradexConfiguration>> source)
        {
            try
            {
                if (source.Key != null && source.Value != null)
                {
                    // Name, Attribute and Id are copied from the key group, and DisplayName is not
                    // assigned on this path. The key group's Attribute is copied after Name, and
                    // nothing here derives Name from it.
                    Name = source.Key.Name;
                    this.Attribute = source.Key.Attribute;
                    this.Id = source.Key.Id;

                    int index = 0;
                    parameters.Clear();
                    // One parameter is created per configuration, and its index is the
                    // configuration's position in the list. A null entry is passed to the
                    // SolradexParameter constructor as it is.
                    foreach (SolradexConfiguration configuration in source.Value)
                    {
                        SolradexParameter solradexParameter = new SolradexParameter(index, configuration, id, this.firmware);
                        parameters.Add(solradexParameter);
                        index++;
                    }
                }
                else
                {
                    if (source.Key == null)
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source.Key is null");

                    if (source.Value == null)
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source.Value is null");
               
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// ParserUploadConfiguratationsXml
        /// </summary>
        /// <param name="source">the  XElement you upload</param>
        private void ParserUploadConfigurationsXml(XElement source)
        {
            try
            {
                if (source != null)
                {
                    var xAttributeA = source.Attribute("Attribute");
                    if (xAttributeA != null)
                    {
                        Attribute = string.IsNullOrEmpty(xAttributeA.Value) ? (short)0 : Convert.ToInt16(xAttributeA.Value, 16);
                    }

                    var xAttributeB = source.Attribute("Id");
                    if (xAttributeB != null)
                    {
                        // This repeats the rules in SetIdFormat and SetNumberFormat inline. For
                        // example, Id "4" gives Id "P4" and Name "P4.XXX", or "PM" for both when
                        // the group is half-hidden.
                        if (this.IsHalfHiddenParameterGroup)
                        {
                            Id = "PM";
                            Name = "PM";
                            DisplayName = Name;
                        }
                        else
                        {
                            Id = "P" + xAttributeB.Value;
                            Name = "P" + xAttributeB.Value + ".XXX";
                            DisplayName = Name;
                        }
                    }
                    IEnumerable<XElement> xmlParaItemNodes = (from xele in source?.Descendants()
                                                              where xele.Name == "Param"
                                                              select xele);

                    int index = 0;
                    parameters.Clear();
                    if (xmlParaItemNodes != null && xmlParaItemNodes.Count() > 0)
                    {
                        foreach (XElement paraItemNode in xmlParaItemNodes)
                        {
                            // This calls a different SolradexParameter constructor from the
                            // definition path, with this group passed second.
                            SolradexParameter solradexParameter = new SolradexParameter(index, this, paraItemNode, id, this.firmware);
                            parameters.Add(solradexParameter);
                            index++;
                        }
                    }
                    else
                    {
                        if (xmlParaItemNodes == null)
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlParaItemNodes is null");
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

        #endregion

        internal void InvokeDataChanged()
        {
            // When no handler is attached, nothing happens. Handlers receive this group as the
            // sender and null as the event arguments.
            OnDataChanged?.Invoke(this, null);
        }

        #endregion
    }
}
