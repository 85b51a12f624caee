namespace PelreLin.DranoVel.Tag.Type
{
    using System;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag.InitialValue;

    /// <summary>
    /// Represent STRING type.
    /// </summary>
    public class StringType : ElementaryType
    {
        /// <summary>
        /// Member variable.
        /// </summary>
        private int length;

        /// <summary>
        /// Member variable.
        /// </summary>
        private int defaultLength;

        /// <summary>
        /// Member variable.
        /// </summary>
        private StringUnit baseUnit;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringType"/> class.        
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="baseUnit">Base unit of string type.</param>
        public StringType(int length, StringUnit baseUnit)
        : base(ElementaryDataType.STRING)
        {
            // With defaultLength 0, ToString shows the length in brackets unless the length is
            // also 0.
            defaultLength = 0;
            this.length = length;
            this.baseUnit = baseUnit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringType"/> class.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="defaultlength">The default length.</param>
        /// <param name="baseUnit">Base unit of string type.</param>
        public StringType(int length, int defaultlength, StringUnit baseUnit)
        : base(ElementaryDataType.STRING)
        {
            defaultLength = defaultlength;
            this.length = length;
            this.baseUnit = baseUnit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringType"/> class.
        /// </summary>
        /// <param name="defaultlength">The defaultlength.</param>
        public StringType(int defaultlength)
        : base(ElementaryDataType.STRING)
        {
            defaultLength = defaultlength;
            // Length starts at the default, so new StringType(80) prints "STRING" until Length is
            // changed.
            length = defaultLength;
            baseUnit = StringUnit.STRING;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringType"/> class.
        /// </summary>        
        public StringType()
        : base(ElementaryDataType.STRING)
        {
            defaultLength = 0;
            length = 0;
            baseUnit = StringUnit.STRING;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringType"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public StringType(StringType copy)
        {
            // This constructor chains to the parameterless ElementaryType constructor, so dataType
            // must be copied here explicitly.
            this.defaultLength = copy.defaultLength;
            this.dataType = copy.dataType;
            this.IsRefTo = copy.IsRefTo;
            length = copy.length;
            baseUnit = copy.baseUnit;
            // The initial value is deep-copied, so the copy and the source do not share it.
            initialValue = copy.initialValue.DeepCopy();
        }

        /// <summary>
        /// Gets or sets the length of string.
        /// </summary>
        /// <value>The length of string.</value>
        public int Length
        {
            get
            {
                return length;
            }

            set
            {
                length = value;
            }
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

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (obj is StringType)
            {
                StringType otherStringType = obj as StringType;

                // A string type whose text starts with "REF_TO " never compares equal to a
                // non-reference string type.
                if (!this.IsRefTo && System.Text.RegularExpressions.Regex.Match(otherStringType.ToString(), "^REF_TO\\ ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success == true)
                {
                    return false;
                }

                // defaultLength and the initial value are ignored: two types with length 20 and
                // different defaults are equal.
                return this.baseUnit == otherStringType.baseUnit
                        && this.length == otherStringType.length
                        && this.IsRefTo == otherStringType.IsRefTo;
            }

            return result;
        }

        /// <inheritdoc/>
        public override void AppendXml(XElement source)
        {
            // add xml element that tells base unit type
            XElement variableTypeXml = new XElement(Convert.ToString(baseUnit).ToLower());

            // add length xml element
            XAttribute lengthXML = new XAttribute(PLCopenXMLTag.Length, Convert.ToString(length));

            // append xml element variable type xml
            variableTypeXml.Add(lengthXML);

            // append xml infor into source XElement
            source.Add(variableTypeXml);
        }

        /// <inheritdoc/>
        public override void ParseXml(XElement source)
        {
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // The length is shown only when it differs from defaultLength, e.g. length 20 with
            // default 80 gives "STRING(20)", and length 80 gives "STRING".
            if (length == defaultLength)
            {
                if (IsRefTo)
                {
                    return "REF_TO " + Convert.ToString(baseUnit);
                }

                return Convert.ToString(baseUnit);
            }

            if (IsRefTo)
            {
                return "REF_TO " + Convert.ToString(baseUnit) + "(" + length + ")";
            }

            return Convert.ToString(baseUnit) + "(" + length + ")";
        }

        public override BaseType DeepCopy()
        {
            return new StringType(this);
        }
    }
}
