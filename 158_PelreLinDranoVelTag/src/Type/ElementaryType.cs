namespace PelreLin.DranoVel.Tag.Type
{
    using System;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag.InitialValue;

    /// <summary>
    /// Represent IAPLC elementary types and IecTypes
    /// </summary>
    public class ElementaryType : BaseType
    {
        /// <summary>
        /// Member variable.
        /// </summary>
        protected ElementaryDataType dataType;

        /// <summary>
        /// Member variable.
        /// </summary>
        protected BaseInitialValue initialValue = new SimpleValue();

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementaryType"/> class.
        /// </summary>
        /// <param name="dataType">The data type.</param>
        public ElementaryType(ElementaryDataType dataType)
        {
            this.dataType = dataType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementaryType"/> class.
        /// </summary>
        public ElementaryType()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementaryType"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public ElementaryType(ElementaryType copy)
        {
            dataType = copy.dataType;
            // The initial value is deep-copied, so the copy and the source do not share it.
            initialValue = copy.initialValue.DeepCopy();
            IsRefTo = copy.IsRefTo;
        }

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
        /// Gets the data type.
        /// </summary>
        /// <value>The data type.</value>
        public ElementaryDataType DataType
        {
            get { return dataType; }
        }

        /// <summary>
        /// Gets a value indicating whether [is reference to].
        /// </summary>
        /// <value><c>true</c> if [is reference to]; otherwise, <c>false</c>.</value>
        public override bool IsRefTo { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (IsRefTo)
            {
                // The text is the enum member name, e.g. "INT", or "REF_TO INT" for a reference.
                return "REF_TO " + Convert.ToString(dataType);
            }

            return Convert.ToString(dataType);
        }

        /// <inheritdoc/>
        public override void AppendXml(XElement source)
        {
            // The element is named after the enum member, e.g. <INT/>; IsRefTo and the initial
            // value are not written.
            XElement variableTypeXml = new XElement(Convert.ToString(dataType));
            source.Add(variableTypeXml);
        }

        /// <inheritdoc/>
        public override void ParseXml(XElement source)
        {
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (obj is ElementaryType)
            {
                // Equal only for the same data type and the same IsRefTo; the initial value is
                // ignored.
                if ((obj as ElementaryType).DataType == this.DataType && (obj as ElementaryType).IsRefTo == this.IsRefTo)
                {
                    result = true;
                }

                // An obj whose text starts with "REF_TO " is unequal unless this text starts with
                // "REF_TO " too, and the reverse. ToString is virtual, so a
                // subclass's own text is tested here.
                if (System.Text.RegularExpressions.Regex.Match(obj.ToString(), "^REF_TO\\ ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success != System.Text.RegularExpressions.Regex.Match(this.ToString(), "^REF_TO\\ ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <inheritdoc/>
        public override BaseType DeepCopy()
        {
            return new ElementaryType(this);
        }
    }
}
