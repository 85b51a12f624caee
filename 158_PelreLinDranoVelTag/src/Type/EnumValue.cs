namespace PelreLin.DranoVel.Tag.Type
{
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.Xml;

    /// <summary>
    /// Define the ENUM value for Type.
    /// </summary>
    public class EnumValue : IXMLObject
    {
        /// <summary>
        /// Member variable.
        /// </summary>
        private string name;

        /// <summary>
        /// Member variable.
        /// </summary>
        private int? itemValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumValue"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public EnumValue(string name)
        {
            // ItemValue starts unset (null), so a new value writes no Value attribute.
            this.name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumValue"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public EnumValue(EnumValue copy)
        {
            name = copy.name;
            // Both fields are immutable values (string and int?), so this field copy is a full
            // copy.
            itemValue = copy.itemValue;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets or sets the item value.
        /// </summary>        
        /// <value>The item value.</value>
        public int? ItemValue
        {
            get
            {
                return itemValue;
            }

            set
            {
                itemValue = value;
            }
        }

        /// <inheritdoc/>
        public void AppendXml(XElement source)
        {
            XElement valueXML = new XElement(PLCopenXMLTag.Value);
            XAttribute xName = new XAttribute(PLCopenXMLTag.Name, name);
            // The Value attribute appears only when an explicit value is set; otherwise only the
            // name is written.
            if (itemValue.HasValue)
            {
                valueXML.Add(new XAttribute(PLCopenXMLTag.Value, System.Convert.ToString(this.ItemValue)));
            }

            // The name is added after the optional value, so the attributes come out as value,
            // then name.
            valueXML.Add(xName);
            source.Add(valueXML);
        }

        /// <inheritdoc/>
        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// Deep copy method
        /// </summary>
        /// <returns>object of the same type</returns>
        public EnumValue DeepCopy()
        {
            return new EnumValue(this);
        }
    }
}
