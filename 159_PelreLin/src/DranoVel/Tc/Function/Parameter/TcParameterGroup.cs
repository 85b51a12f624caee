/*
 * Models one parameter group and the parameters it contains. A group is built either from a DDF
 * XML element or by copying another group's name, attribute and id and wrapping its configuration
 * list. Either constructor finishes by deriving the hidden, half-hidden and orphan flags from the
 * parsed state. AppendXml and ParserXml save and restore parameter values in a project file,
 * pairing each parameter by its Id. Flag changes raise property-changed notifications for UI
 * binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    public class TcParameterGroup : NotifyPropertyChangedModel, IParameterGroup, IDisposable
    {
        #region Constant variables
        public const string NODE_NAME = "ParameterGroup";
        public const string ITEM_NAME = "ParameterItems";
        public const string CUSTOMER_NODE_NAME = "CustomerParameterGroup";
        public const string ORPHAN_NODE_NAME = "OrphanParameterGroup";
        public const string GROUP_NAME = "Group";
        public const string ORPHAN_NAME = "Orphans";
        private const ushort HIDE = 0x0001;
        private const ushort HALF_HIDE = 0x0002;
        private const ushort SUB_GROUP = 0x0004;
        private const ushort AXIS_GROUP = 0x0008;
        public const ushort RTU_SETTING_GROUP = 0x0011;
        public const ushort RTU_ETHERNET_GROUP = 0x0012;
        #endregion

        #region Properties
        /// <summary>
        /// Name of this parameter group in DDF
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// The Parameter Group Id -> [Id]Group
        /// </summary>
        public string Id { get; internal set; }
        /// <summary>
        /// Holds the id passed to the first constructor and forwards it to every TcParameter built
        /// from DDF. The Id property is set separately by ParserDdfXml, so the two can differ.
        /// </summary>
        private string id;

        /// <summary>
        /// The current firmware
        /// </summary>
        private string firmware;

        /// <summary>
        /// The Parameter Group Display Name for UI association
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A half-hidden group always shows "PM", ignoring Name and Id.
                if (IsHalfHiddenParameterGroup) return "PM";
                if (Name != null && Id != null)
                {
                    // Only the last backslash segment of Name is shown. For example, Name "A\B\C"
                    // with Id "Group-3" gives "[Group-3]C".
                    string[] idSplit = Name.Split('\\');
                    return "[" + Id + "]" + idSplit[idSplit.Length - 1];
                }
                if (Name != null)
                {
                    string[] idSplit = Name.Split('\\');
                    return idSplit[idSplit.Length - 1];
                }
                else return "[" + Id + "]";
            }
        }

        /// <summary>
        /// The collection of the parameters within the group
        /// <para>For the sub-group, it is current sub-group only</para>
        /// </summary>
        public IParameterItem[] Parameters
        {
            get
            {
                // Each call returns a new array, so callers cannot add or remove items in the
                // internal list through it.
                IParameterItem[] itemArray = parameters.ToArray();
                return itemArray;
            }
        }
        /// <summary>
        /// Parameter items in this group
        /// </summary>
        private List<TcParameter> parameters = new List<TcParameter>();

        public short Attribute { get; internal set; }

        public bool IsHiddenParameterGroup
        {
            get
            {
                return isHiddenParameterGroup;
            }
            set
            {
                if (value != isHiddenParameterGroup)
                {
                    isHiddenParameterGroup = value;
                    // Notification is raised only when the value actually changes. Setting a flag
                    // to its current value is silent.
                    base.RaisePropertyChanged(() => this.IsHiddenParameterGroup);
                }
            }
        }
        private bool isHiddenParameterGroup;

        public bool IsHalfHiddenParameterGroup
        {
            get
            {
                return isHalfHiddenParameterGroup;
            }
            set
            {
                if (value != isHalfHiddenParameterGroup)
                {
                    isHalfHiddenParameterGroup = value;
                    base.RaisePropertyChanged(() => this.IsHalfHiddenParameterGroup);
                }
            }
        }
        private bool isHalfHiddenParameterGroup;

        public bool IsOrphanParameterGroup
        {
            get
            {
                return isOrphanParameterGroup;
            }
            set
            {
                if (value != isOrphanParameterGroup)
                {
                    isOrphanParameterGroup = value;
                    base.RaisePropertyChanged(() => this.IsOrphanParameterGroup);
                }
            }
        }
        private bool isOrphanParameterGroup;
        #endregion

        #region Constructor
        public TcParameterGroup(string id, string firmware, XElement source)
        {
            this.id = id;
            this.firmware = firmware;
            if (source != null)
            {
                // Parsing must come before InitialAttributeProperties, because the flags are read
                // from the Attribute and Name values it fills in.
                ParserDdfXml(source);
            }
            InitialAttributeProperties();
        }

        /// <summary>
        /// Builds a group from a key group and its configurations, one TcParameter for each
        /// configuration. The id and firmware fields stay unset here.
        /// </summary>
        public TcParameterGroup(KeyValuePair<TcParameterGroup, List<TcConfiguration>> source)
        {
            ParserExistedConfiguration(source);
            InitialAttributeProperties();
        }
        #endregion

        /// <summary>
        /// Initial the 'Is***' properties depending on the value of field 'Attribute'
        /// </summary>
        private void InitialAttributeProperties()
        {
            // Attribute is tested bit by bit. For example, a value of 0x0003 sets both the hidden
            // and the half-hidden flag.
            IsHiddenParameterGroup = (Attribute & HIDE) != 0;
            IsHalfHiddenParameterGroup = (Attribute & HALF_HIDE) != 0;
            // The orphan flag depends only on the name matching ORPHAN_NAME, not on any attribute
            // bit.
            IsOrphanParameterGroup = Name == ORPHAN_NAME;
        }
        public TcParameterGroup ShallowCopy()
        {
            // MemberwiseClone shares the same parameters list with the original. The parameters'
            // parent references also still point to the original group.
            return (TcParameterGroup)this.MemberwiseClone();
        }

        #region Destructor
        /// <summary>
        /// The finalizer runs the public Dispose, which only drops the list reference.
        /// </summary>
        ~TcParameterGroup()
        {
            Dispose();
        }
        public void Dispose()
        {
            parameters = null;
        }
        #endregion

        /// <summary>
        /// Outputs the parameter values for saving the project
        /// </summary>
        /// <param name="source">The root that incorporates all needed values</param>
        public void AppendXml(XElement source)
        {
            if (source != null)
            {
                foreach (var par in parameters)
                {
                    // The Param element is attached to source before the parameter writes into it.
                    // Its Id attribute is the key that ParserXml later uses to find the matching
                    // parameter.
                    var parSubNode = new XElement("Param", new XAttribute("Id", par.Id));
                    source.Add(parSubNode);
                    par.AppendXml(parSubNode);
                }
            }
        }

        /// <summary>
        /// Parser the parameter values from saved project
        /// </summary>
        /// <param name="source">The root that incorporates only current parameter group</param>
        public void ParserXml(XElement source)
        {
            if (source != null)
            {
                // Descendants matches Param elements at any depth under source, not only direct
                // children.
                IEnumerable<XElement> parElements = source?.Descendants("Param");
                if (parElements != null)
                {
                    foreach (XElement parEle in parElements)
                    {
                        string id = parEle.Attribute("Id")?.Value;
                        if (id != null)
                        {
                            // Saved values whose Id matches no parameter in this group are
                            // ignored. If several Param elements share an Id, each one is passed
                            // to the same parameter in document order.
                            TcParameter parItem = parameters.FirstOrDefault((par) => par.Id == id);
                            if (parItem != null)
                            {
                                parItem.ParserXml(parEle);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Parser DDF data -> name, id, attribute
        /// </summary>
        /// <param name="source">The root that incorporates all needed values</param>
        public void ParserDdfXml(XElement source)
        {
            if (source != null)
            {
                XAttribute nameAtt = source.Attribute("Name");
                XAttribute attrAtt = source.Attribute("Attribute");
                if (attrAtt != null)
                {
                    // The attribute text is read as hexadecimal. An empty value gives 0, which
                    // means no flags are set.
                    this.Attribute = string.IsNullOrEmpty(attrAtt.Value) ? (short)0 : Convert.ToInt16(attrAtt.Value, 16);
                }
                XAttribute idAtt = source.Attribute("Id");
                if (idAtt != null)
                {
                    Id = GROUP_NAME + "-" + idAtt.Value;
                    // Name is assigned only when an Id attribute exists. Without one, Name keeps
                    // its previous value, which is null for a fresh group.
                    Name = nameAtt?.Value ?? string.Empty;
                }
                IEnumerable<XElement> paramEles = source?.Descendants("Param");
                int i = 0;
                // Clearing first lets the group be re-parsed without duplicating parameters.
                // Indices restart at 0 in document order.
                parameters.Clear();
                if (paramEles != null)
                {
                    foreach (XElement parEle in paramEles)
                    {
                        // The index i gives each parameter its position within the group. It
                        // continues past the Param elements into any ParentParam.
                        TcParameter parItem = new TcParameter(i, id, firmware, this, parEle);
                        parameters.Add(parItem);
                        i++;
                    }
                }
                IEnumerable<XElement> parentParams = source?.Descendants("ParentParam");
                if (parentParams.Count() > 0)
                {
                    foreach (var item in parentParams)
                    {
                        // Only the first ParentParam is added, and the break stops after it. Its
                        // index follows the last Param, so with three Params it gets index 3.
                        TcParameter parItem = new TcParameter(i, id, firmware, this, item);
                        parameters.Add(parItem);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Parser existing configurations
        /// </summary>
        /// <param name="source">The thread safe dictionary incorporates all needed values</param>
        public void ParserExistedConfiguration(KeyValuePair<TcParameterGroup, List<TcConfiguration>> source)
        {
            // If either the key group or the configuration list is null, the group is left
            // untouched. In that case Name stays null, so the orphan flag will be false.
            if (source.Key != null && source.Value != null)
            {
                Name = source.Key.Name;
                Attribute = source.Key.Attribute;
                // Id is copied as it stands, so the new group shows the same DisplayName as the
                // key group.
                Id = source.Key.Id;
                int i = 0;
                parameters.Clear();
                foreach (var item in source.Value)
                {
                    // Configurations become parameters in list order, numbered from 0.
                    TcParameter parItem = new TcParameter(i, item, this);
                    parameters.Add(parItem);
                    i++;
                }
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;
        /// <summary>
        /// This only records that disposal happened. It does not release the parameters list.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
        /// <summary>
        /// Calls made through an IDisposable reference, such as a using statement, reach this
        /// method rather than the public Dispose. The parameters list therefore stays intact in
        /// that case.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
