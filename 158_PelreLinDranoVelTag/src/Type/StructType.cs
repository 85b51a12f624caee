namespace PelreLin.DranoVel.Tag.Type
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag.InitialValue;

    /// <summary>
    /// Represent the IecType (STRUCT).
    /// </summary>
    public class StructType : BaseType
    {
        /// <summary>
        /// Member variable.
        /// </summary>
        private ObservableCollection<Variable> structBody = new ObservableCollection<Variable>();

        /// <summary>
        /// Member variable.
        /// </summary>
        private BaseInitialValue initialValue = new StructValue();

        /// <summary>
        /// Initializes a new instance of the <see cref="StructType"/> class.
        /// </summary>
        public StructType()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StructType"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public StructType(StructType copy)
        {
            foreach (Variable variable in copy.structBody)
            {
                // Each member variable is deep-copied into a new collection, so edits to the
                // copy's members do not reach the source.
                structBody.Add(variable.DeepCopy());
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
        /// Gets or sets the struct body.
        /// </summary>
        /// <value>The struct body.</value>
        public ObservableCollection<Variable> StructBody
        {
            get
            {
                return structBody;
            }

            set
            {
                // Replaces the collection instance; handlers attached to the old collection's
                // change events do not see the new one.
                structBody = value;
            }
        }

        /// <summary>
        /// Adds the variable.
        /// </summary>
        /// <param name="var">The var.</param>
        public void AddVariable(Variable var)
        {
            // There is no check for duplicate names; TryGetElement returns the first match.
            structBody.Add(var);
        }

        public bool TryGetElement(string name, out Variable element)
        {
            bool result = false;
            element = structBody.FirstOrDefault(
                            (var) =>
                            {
                                // Names compare ignoring case with invariant culture, so "Speed"
                                // finds "SPEED". Every member needs a non-null Name or this call
                                // throws.
                                return var.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase);
                            });
            if (element != null)
            {
                result = true;
            }

            return result;
        }

        /// <inheritdoc/>
        public override void AppendXml(XElement source)
        {
            // Create <struct>
            XElement structTypeXml = new XElement(PLCopenXMLTag.Struct);

            // Append variable xml information under struct element of <struct>
            foreach (Variable info in this.structBody)
            {
                // Members are written in collection order; an empty struct gives an empty <struct>
                // element.
                info.AppendXml(structTypeXml);
            }

            // add <struct> under <type>
            source.Add(structTypeXml);
        }

        /// <inheritdoc/>
        public override void ParseXml(XElement source)
        {
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "STRUCT";
        }

        /// <inheritdoc/>
        public override BaseType DeepCopy()
        {
            return new StructType(this);
        }
    }
}
