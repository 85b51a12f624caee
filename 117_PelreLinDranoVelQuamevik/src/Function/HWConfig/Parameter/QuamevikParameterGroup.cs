/*
 * Models a group of device parameters that is built either from a DDF XML group element or by
 * copying an existing group's identity and pairing it with a list of configurations. Both
 * construction paths fill the name, attribute bits and parameter list first, and only then derive
 * the hidden, half-hidden and orphan flags. AppendXml writes each parameter's value under a
 * "Param" element. ParserXml reads such elements back into the matching existing parameters by Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function.Parameter;
using System;

using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    public class QuamevikParameterGroup : NotifyPropertyChangedModel, IParameterGroup
    {
        #region Const Definition

        public const string NODE_NAME = "ParameterGroup";
        public const string ITEM_NAME = "ParameterItems";
        public const string CUSTOMER_NODE_NAME = "CustomerParameterGroup";
        public const string ORPHAN_NODE_NAME = "OrphanParameterGroup";
        public const string GROUP_NAME = "Group";
        public const string ORPHAN_NAME = "Orphans";
        /// <summary>
        /// Bit flags tested against Attribute in InitialAttributeProperties.
        /// </summary>
        private const ushort HIDE = 0x0001;
        private const ushort HALF_HIDE = 0x0002; //半屏蔽
        private const ushort SUB_GROUP = 0x0004; // 子Group
        private const ushort AXIS_GROUP = 0x0008; // 轴Group
        public const ushort RTU_SETTING_GROUP = 0x0011; // RTU SettingGroup
        public const ushort RTU_ETHERNET_GROUP = 0x0012; // RTU InteTag Group

        #endregion

        /// <summary>
        /// Raw id from the constructor, passed to every parameter built by ParserDdfXml; unlike the
        /// Id property, it has no "Group-" prefix.
        /// </summary>
        private string id;

        private string firmware;

        private List<QuamevikParameter> parameters = new List<QuamevikParameter>();

        private List<PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit> registerList;

        public string Name { get; internal set; }
        public string Id { get; internal set; }
        /// <summary>
        /// Uses the text after the last backslash of Name. For example, Name "Motor\Speed" with Id
        /// "Group-3" gives "[Group-3]Speed". A half-hidden group always shows "PM", and a group
        /// with neither Name nor Id shows "[]".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (IsHalfHiddenParameterGroup)
                {
                    return "PM";
                }

                if (null != Name && null != Id)
                {
                    var strs = this.Name.Split('\\');
                    return "[" + Id + "]" + strs[strs.Length - 1];
                }
                else if (null != Name)
                {
                    var strs = this.Name.Split('\\');
                    return strs[strs.Length - 1];
                }
                else
                    return "[" + Id + "]";
            }
        }

        public List<PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit> RegisterList
        {
            get { return registerList; }
        }
        /// <summary>
        /// Returns a new array on each read, so changing the array does not change the group's
        /// list.
        /// </summary>
        public IParameterItem[] Parameters
        {
            get { IParameterItem[] parameterItems = parameters.ToArray(); return parameterItems; }
        }
        /// <summary>
        /// Bit field parsed from hexadecimal text in ParserDdfXml, or copied from another group.
        /// </summary>
        public short Attribute { get; internal set; }

        private bool isHiddenParameterGroup;
        public bool IsHiddenParameterGroup
        {
            get { return this.isHiddenParameterGroup; }
            set
            {
                // Raises PropertyChanged only when the value really changes; the two flag
                // properties below follow the same pattern.
                if (value != this.isHiddenParameterGroup)
                {
                    this.isHiddenParameterGroup = value;
                    this.RaisePropertyChanged(() => this.IsHiddenParameterGroup);
                }
            }
        }

        private bool isHalfHiddenParameterGroup;
        public bool IsHalfHiddenParameterGroup
        {
            get { return this.isHalfHiddenParameterGroup; }
            set
            {
                if (value != this.isHalfHiddenParameterGroup)
                {
                    this.isHalfHiddenParameterGroup = value;
                    this.RaisePropertyChanged(() => this.IsHalfHiddenParameterGroup);
                }
            }
        }

        private bool isOrphanParameterGroup;
        public bool IsOrphanParameterGroup
        {
            get { return this.isOrphanParameterGroup; }
            set
            {
                if (value != this.isOrphanParameterGroup)
                {
                    this.isOrphanParameterGroup = value;
                    this.RaisePropertyChanged(() => this.IsOrphanParameterGroup);
                }
            }
        }

        /// <summary>
        /// Parsing must come before InitialAttributeProperties, because the flags are derived from
        /// the Attribute and Name that parsing sets.
        /// </summary>
        public QuamevikParameterGroup(string id, string firmware, XElement source, List<PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit> registerList)
        {
            this.id = id;
            this.firmware = firmware;
            this.registerList = registerList;
            if (null != source)
                this.ParserDdfXml(source);
            InitialAttributeProperties();
        }

        /// <summary>
        /// Takes Name, Attribute and Id from the key group and builds one parameter per
        /// configuration in the value list.
        /// </summary>
        public QuamevikParameterGroup(KeyValuePair<QuamevikParameterGroup, List<QuamevikConfiguration>> source)
        {
            this.ParserExistedConfiguration(source);
            InitialAttributeProperties();
        }

        private void InitialAttributeProperties()
        {
            // Attribute 0x0003 sets both this flag and the half-hidden one, while 0x0004 sets
            // neither.
            this.IsHiddenParameterGroup = ((Attribute & HIDE) != 0);
            this.IsHalfHiddenParameterGroup = ((Attribute & HALF_HIDE) != 0);
            // Orphan status depends only on Name equaling "Orphans", not on any attribute bit.
            this.IsOrphanParameterGroup = (Name == ORPHAN_NAME);
        }


        public QuamevikParameterGroup ShallowCopy()
        {

            // MemberwiseClone copies references, so the copy shares the same parameter list and
            // register list with the original, and clearing one clears the other.
            return (QuamevikParameterGroup)MemberwiseClone();
        }

        ~QuamevikParameterGroup()
        {
            this.Dispose();
        }

        /// <summary>
        /// 显示的dispose, 释放参数、缓存等
        /// </summary>
        public void Dispose()
        {
            // After this the list is null, so Parameters, AppendXml and the parsers must not be
            // used on the group again.
            this.parameters = null;
            this.registerList = null;
        }

        public void AppendXml(XElement source)
        {
            if (source != null)
            {
                foreach (QuamevikParameter parameter in this.parameters)
                {
                    // The child is added to the source before the parameter fills it, so the
                    // parameter writes into an element that is already attached.
                    XElement dp = new XElement("Param", new XAttribute("Id", parameter.Id));
                    source.Add(dp);
                    parameter.AppendXml(dp);
                }
            }
        }

        public void ParserXml(XElement source)
        {
            if (source != null)
            {
                // Descendants also finds nested "Param" elements, not only direct children.
                IEnumerable<XElement> paramSource = source?.Descendants("Param");

                if (paramSource != null)
                {
                    foreach (XElement e in paramSource)
                    {
                        string paramNumber = e.Attribute("Id")?.Value;
                        if (paramNumber != null)
                        {
                            // Elements without an Id, or whose Id matches no parameter, are
                            // skipped. If several elements share an Id, each is passed to the same
                            // parameter in document order.
                            QuamevikParameter parameter = this.parameters.FirstOrDefault((par) => par.Id == paramNumber);
                            if (parameter != null) parameter.ParserXml(e);
                        }
                    }
                }
            }
        }

        public void ParserDdfXml(XElement source)
        {
            if (source != null)
            {
                XAttribute name = source.Attribute("Name");
                XAttribute attr = source.Attribute("Attribute");
                if (attr != null)
                    this.Attribute = string.IsNullOrEmpty(attr.Value) ? (short)0 : Convert.ToInt16(attr.Value, 16);
                XAttribute paramGroupId = source.Attribute("Id");
                // Id and Name are set only when an Id attribute exists; Id="5" becomes "Group-5".
                if (paramGroupId != null)
                {
                    this.Id = "Group-" + paramGroupId.Value;
                    this.Name = name.Value;
                }

                IEnumerable<XElement> paramSource = source?.Descendants("Param");
                // Each parameter's index is its position in the order the elements are found.
                int i = 0;
                // Clearing first means that a second parse replaces the parameters instead of
                // adding to them.
                this.parameters.Clear();
                if (null != paramSource)
                {
                    foreach (XElement e in paramSource)
                    {
                        QuamevikParameter parameter = new QuamevikParameter(i, this.id, this.firmware, this, e);
                        this.parameters.Add(parameter);
                        i++;
                    }
                }

                //参数树形结构序列化文件没有子结点。
                var paramSources = source?.Descendants("ParentParam");

                // Only the first ParentParam is added, and its index continues after the Param
                // elements; with three Params it gets index 3.
                if (paramSources.Count() > 0)
                {
                    foreach (XElement e in paramSources)
                    {
                        QuamevikParameter parameter = new QuamevikParameter(i, this.id, this.firmware, this, e);
                        this.parameters.Add(parameter);
                        break;
                    }
                }
            }
        }

        public void ParserExistedConfiguration(KeyValuePair<QuamevikParameterGroup, List<QuamevikConfiguration>> source)
        {
            // If the key or the value is null, nothing is changed, and Name and Attribute keep
            // their defaults.
            if (source.Key != null && source.Value != null)
            {
                this.Name = source.Key.Name;
                this.Attribute = source.Key.Attribute;
                this.Id = source.Key.Id;
                int i = 0;
                this.parameters.Clear();
                foreach (QuamevikConfiguration e in source.Value)
                {
                    // Each configuration becomes a parameter numbered by its position in the list.
                    QuamevikParameter parameter = new QuamevikParameter(i, e, this);
                    this.parameters.Add(parameter);
                    i++;
                }
            }
        }
    }
}
