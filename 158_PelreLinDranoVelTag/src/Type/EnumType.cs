namespace PelreLin.DranoVel.Tag.Type
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag.InitialValue;

    /// <summary>
    /// Represent the IecType (ENUM).
    /// </summary>
    public class EnumType : BaseType
    {
        /// <summary>
        /// Member variable.
        /// </summary>
        private List<EnumValue> enumBody = new List<EnumValue>();

        /// <summary>
        /// Member variable.
        /// </summary>
        private BaseInitialValue initialValue = new SimpleValue();

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumType"/> class.
        /// </summary>
        public EnumType()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumType"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public EnumType(EnumType copy)
        {
            foreach (EnumValue enumValue in copy.enumBody)
            {
                // Each value is deep-copied, so the copy's values can be renamed or renumbered
                // without touching the source.
                enumBody.Add(enumValue.DeepCopy());
            }

            initialValue = copy.initialValue.DeepCopy();
        }

        /// <inheritdoc/>
        public override bool IsRefTo { get; set; }

        /// <inheritdoc/>
        public override BaseInitialValue InitialValue
        {
            get
            {
                return initialValue;
            }

            set
            {
                initialValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the enum body.
        /// </summary>
        /// <value>The enum body.</value>
        public List<EnumValue> EnumBody
        {
            get
            {
                return enumBody;
            }

            set
            {
                // The given list is stored as is, not copied; later changes by the caller show up
                // in this type.
                enumBody = value;
            }
        }

        /// <summary>
        /// Adds the value.
        /// </summary>
        /// <param name="val">The value.</param>
        public void AddValue(EnumValue val)
        {
            // There is no check for duplicate names; duplicates are all written out, and lookups
            // find the first.
            enumBody.Add(val);
        }

        public bool TryGetEnumValueByName(string name, out EnumValue element)
        {
            bool result = false;
            // Exact, case-sensitive name match; the first match wins, and element is null when
            // nothing matches.
            element = enumBody.Find(item => item.Name == name);
            if (element != null)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Remove all value.
        /// </summary>
        public void RemoveAll()
        {
            // Clears the same list instance, so anyone holding EnumBody sees it empty.
            enumBody.Clear();
        }

        /// <inheritdoc/>
        public override void AppendXml(XElement source)
        {
            // <enum>
            XElement enumTypeXml = new XElement(PLCopenXMLTag.Enum);

            // <values>
            XElement variableTypeXml = new XElement(PLCopenXMLTag.Values);

            // append varibale type xml information under data element of <values>
            foreach (EnumValue info in enumBody)
            {
                // Values are written in list order inside <enum><values>; an empty body gives an
                // empty <values> element.
                info.AppendXml(variableTypeXml);
            }

            // add <values> under <enum>
            enumTypeXml.Add(variableTypeXml);

            // add <enum> under <type>
            source.Add(enumTypeXml);
        }

        /// <inheritdoc/>
        public override void ParseXml(XElement source)
        {
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Fixed text whatever the values or IsRefTo.
            return "ENUM";
        }

        public override BaseType DeepCopy()
        {
            return new EnumType(this);
        }
    }
}
