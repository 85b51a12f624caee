namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    using System.ComponentModel.Composition;
    using PelreLin.DranoVel.Tag;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.Xml;

    /// <summary>
    /// GlobalVarWorkSheet class represents global variables.
    /// </summary>
    [Export(typeof(GlobalVarWorkSheet)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class GlobalVarWorkSheet : VarWorkSheet
    {
        private string comment;

        /// <summary>
        /// Gets type of worksheet.
        /// </summary>
        public virtual GlobalVarSheetType Type { get { return GlobalVarSheetType.Global; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalVarWorkSheet" /> class.
        /// </summary>
        public GlobalVarWorkSheet()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalVarWorkSheet" /> class.
        /// </summary>
        /// <param name="other">The object that deep copies.</param>
        public GlobalVarWorkSheet(GlobalVarWorkSheet other) : base()
        {
            // Name is set before any variable is added, so every copied variable receives the
            // copied sheet name from the collection handler.
            Name = other.Name;
            IsHidden = other.IsHidden;
            IsSystemDefault = other.IsSystemDefault;
            this.comment = other.comment;
            Constant = other.Constant;
            Retain = other.Retain;
            // The duplicate-name check delegate is shared with the source rather than copied, so
            // both sheets consult the same checker.
            this.CheckNameDuplicated = other.CheckNameDuplicated;
            // Each variable is deep copied so that editing the copy leaves the source worksheet
            // untouched; adding them raises ProjectModified and stamps this sheet's name on each
            // variable.
            foreach (Tag.Variable variable in other.VariableWorkSheet)
            {
                VariableWorkSheet.Add(variable.DeepCopy());
            }
        }

        /// <summary>
        /// Gets or sets comment to explain usage of the variables worksheet.
        /// </summary>
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                if (this.comment != value)
                {
                    this.comment = value;
                    RaisePropertyChanged("Comment");
                    // A comment change marks the project modified without asking for a recompile,
                    // unlike a rename or a change to the variable list.
                    InvokeProjectModified(false);
                }
            }
        }

        /// <summary>
        /// Deep copies object.
        /// </summary>
        /// <returns>The instance deep copies from objec</returns>
        public GlobalVarWorkSheet DeepCopy()
        {
            return new GlobalVarWorkSheet(this);
        }


        /// <summary>
        /// Appends XML format by using compile XML format.
        /// </summary>
        /// <param name="source">XML element which XML format data is appended into.</param>
        public override void AppendCompileXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.GlobalVars);
            // An empty name writes no name attribute, so an unnamed sheet yields a bare GlobalVars
            // element.
            if (this.Name != string.Empty)
            {
                element.Add(new XAttribute(PLCopenXMLTag.Name, this.Name));
            }

            foreach (Variable variable in VariableWorkSheet)
            {
                variable.AppendCompileXml(element);
            }

            source.Add(element);
        }

        /// <summary>
        /// Get xml element;
        /// </summary>
        public XElement GetXElement()
        {
            XElement element = new XElement(PLCopenXMLTag.GlobalVars);

            if (this.Name != string.Empty)
            {
                element.Add(new XAttribute(PLCopenXMLTag.Name, this.Name));
            }

            foreach (Variable variable in VariableWorkSheet)
            {
                variable.AppendXml(element);
            }

            // The documentation element is written only for a non-empty comment, wrapped in CDATA
            // so markup characters in the comment are kept verbatim.
            if (!string.IsNullOrEmpty(this.comment))
            {
                XElement xDocumentation = new XElement(PLCopenXMLTag.Documentation);
                xDocumentation?.Add(new XCData(this.comment));
                element.Add(xDocumentation);
            }

            return element;
        }

        /// <summary>
        /// Appends XML format by using project serialization XML format.
        /// </summary>
        /// <param name="source">XML element which XML format data is appended into.</param>
        public override void AppendXml(XElement source)
        {
            XElement element = GetXElement();

            source.Add(element);
        }

        /// <summary>
        /// Parses XML format.
        /// </summary>
        /// <param name="source">XML element which XML format data is appended into.</param>
        public override void ParseXml(XElement source)
        {
        }
    }
}
