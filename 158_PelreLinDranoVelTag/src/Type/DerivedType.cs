namespace PelreLin.DranoVel.Tag.Type
{
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag.InitialValue;

    /// <summary>
    /// Represent FB and function as variable type
    /// </summary>
    public class DerivedType : BaseType
    {
        /// <summary>
        /// Member variable.
        /// </summary>
        protected string name = string.Empty;

        /// <summary>
        /// Member variable.
        /// </summary>
        protected BaseInitialValue initialValue = new SimpleValue();

        /// <summary>
        /// Initializes a new instance of the <see cref="DerivedType"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public DerivedType(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DerivedType"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public DerivedType(DerivedType copy)
        {
            name = copy.name;
            // The initial value is deep-copied, so edits to the copy's value never reach the
            // source.
            initialValue = copy.initialValue.DeepCopy();
            IsRefTo = copy.IsRefTo;
        }

        /// <summary>
        /// Gets the InitialValue.
        /// </summary>
        /// <value>The InitialValue.</value>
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
        /// Gets the name.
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

        /// <inheritdoc/>
        public override bool IsRefTo { get; set; }

        /// <summary>
        /// To the string.
        /// </summary>
        /// <returns>The derived name.</returns>
        public override string ToString()
        {
            // A reference prints as "REF_TO " plus the name, e.g. "REF_TO MyFb"; otherwise it is
            // the bare name.
            if (IsRefTo)
            {
                return "REF_TO " + name;
            }

            return name;
        }

        /// <inheritdoc/>
        public override void AppendXml(XElement source)
        {
            // Writes only a Derived element with the Name attribute; IsRefTo and the initial value
            // are not written here.
            XElement xElement = new XElement(PLCopenXMLTag.Derived);
            XAttribute xName = new XAttribute(PLCopenXMLTag.Name, name);
            xElement.Add(xName);
            source.Add(xElement);
        }

        /// <inheritdoc/>
        public override void ParseXml(XElement source)
        {
        }

        /// <inheritdoc/>
        public override BaseType DeepCopy()
        {
            return new DerivedType(this);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (obj is DerivedType)
            {
                // Names compare ignoring case, so "Fb1" equals "FB1"; IsRefTo and the initial
                // value play no part.
                if ((obj as DerivedType).name.EqualsIgnoreCase(name))
                {
                    result = true;
                }

                // A name on obj that itself starts with "REF_TO " (any case) is never equal, even
                // when the names match.
                if (System.Text.RegularExpressions.Regex.Match((obj as DerivedType).name, "^REF_TO\\ ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success == true)
                {
                    result = false;
                }
            }

            return result;
        }
    }
}
