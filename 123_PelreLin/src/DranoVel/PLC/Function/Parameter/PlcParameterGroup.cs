using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Function.Parameter;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// A group of PLC parameters, read from a ParameterGroup (or OrphanParameterGroup) element of the
    /// device description, or rebuilt from the configurations cached for an earlier group.
    /// The element gives Name, Id (kept as "Group-{Id}") and Attribute (hex: bit 0 hidden, bit 1
    /// half hidden); its Param descendants are the parameters, numbered by their position.
    /// The orphan group has no Id.
    /// </summary>
    public class PlcParameterGroup : IParameterGroup
    {
        private const short HIDE = 0x1;
        private const short HALF_HIDE = 0x2;

        private readonly string prodCode;
        private readonly string firmware;
        private readonly List<PlcParameter> parameters = new List<PlcParameter>();

        protected PlcParameterGroup()
        {
        }

        public PlcParameterGroup(string id, string firmware, XElement source, List<RegisterUnit> registerList, Dictionary<int, List<int>> paramRW_Dic)
        {
            this.prodCode = id;
            this.firmware = firmware;
            RegisterList = registerList;
            ParamRW_Dic = paramRW_Dic;
            if (source != null)
            {
                ParserDdfXml(source);
            }
            InitialAttributeProperties();
        }

        public PlcParameterGroup(KeyValuePair<PlcParameterGroup, List<PlcConfiguration>> source)
        {
            if (source.Key != null && source.Value != null)
            {
                Name = source.Key.Name;
                Id = source.Key.Id;
                Attribute = source.Key.Attribute;
                RegisterList = source.Key.RegisterList;
                ParamRW_Dic = source.Key.ParamRW_Dic;
                int idx = 0;
                foreach (PlcConfiguration item in source.Value)
                {
                    parameters.Add(new PlcParameter(idx++, item, this));
                }
            }
            InitialAttributeProperties();
        }

        public string Name { get; set; }

        public string Id { get; protected set; }

        public string DisplayName { get; protected set; }

        public short Attribute { get; protected set; }

        public virtual IParameterItem[] Parameters => parameters.ToArray();

        /// <summary>Set from Attribute when the group is read; the parameter setting may change it after.</summary>
        public bool IsHiddenParameterGroup { get; set; }

        public bool IsHalfHiddenParameterGroup { get; set; }

        public bool IsOrphanParameterGroup => string.IsNullOrEmpty(Id);

        /// <summary>The device's registers, given to each parameter's configuration.</summary>
        public List<RegisterUnit> RegisterList { get; protected set; }

        /// <summary>Read/write groups of parameter numbers (ParamNo lists of the description), by position.</summary>
        public Dictionary<int, List<int>> ParamRW_Dic { get; protected set; }

        /// <summary>Empties the group's parameter list; the parameters themselves are disposed by the parameter setting.</summary>
        public virtual void Dispose()
        {
            parameters.Clear();
        }

        /// <summary>The clone shares the parameter list.</summary>
        public PlcParameterGroup ShallowCopy()
        {
            return (PlcParameterGroup)MemberwiseClone();
        }

        public virtual void ParserDdfXml(XElement source)
        {
            if (source == null)
            {
                return;
            }

            XAttribute attribute = source.Attribute(nameof(Attribute));
            if (attribute != null)
            {
                Attribute = string.IsNullOrEmpty(attribute.Value) ? (short)0 : System.Convert.ToInt16(attribute.Value, 16);
            }

            XAttribute id = source.Attribute("Id");
            if (id != null)
            {
                Id = $"Group-{id.Value}";
                Name = source.Attribute(nameof(Name))?.Value;
            }

            parameters.Clear();
            int idx = 0;
            foreach (XElement node in source.Descendants("Param"))
            {
                parameters.Add(new PlcParameter(idx++, prodCode, firmware, this, node));
            }
        }

        /// <summary>The name shown is the group's name; the hidden flags follow Attribute.</summary>
        protected void InitialAttributeProperties()
        {
            DisplayName = Name;
            IsHiddenParameterGroup = (Attribute & HIDE) != 0;
            IsHalfHiddenParameterGroup = (Attribute & HALF_HIDE) != 0;
        }
    }
}
