namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag;
    using System.Xml.Linq;

    /// <summary>
    /// LocalVarWorkSheet class represents local variables.
    /// </summary>
    [Export(typeof(LocalVarWorkSheet)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class LocalVarWorkSheet : VarWorkSheet
    {
        /// <summary>
        /// The transfer from variable scope to xml tag name.
        /// </summary>
        private static readonly Dictionary<VarScope, string> varListXMLTagMapping = new Dictionary<VarScope, string>()
                                                            {
                                                                { VarScope.VAR, PLCopenXMLTag.LocalVars },
                                                                { VarScope.VAR_INPUT, PLCopenXMLTag.InputVars },
                                                                { VarScope.VAR_IN_OUT, PLCopenXMLTag.InOutVars },
                                                                { VarScope.VAR_OUTPUT, PLCopenXMLTag.OutputVars },
                                                                { VarScope.VAR_GLOBAL, PLCopenXMLTag.GlobalVars },
                                                                { VarScope.VAR_TEMP, PLCopenXMLTag.TempVars },
                                                                { VarScope.VAR_ACCESS, PLCopenXMLTag.AccessVars },
                                                                { VarScope.VAR_EXTERNAL, PLCopenXMLTag.ExternalVars },
                                                                { VarScope.VAR_CONFIG, PLCopenXMLTag.ConfigVars }
                                                            };

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalVarWorkSheet" /> class.
        /// </summary>
        public LocalVarWorkSheet()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalVarWorkSheet" /> class.
        /// </summary>
        /// <param name="copy">It copies the information form this param</param>
        public LocalVarWorkSheet(LocalVarWorkSheet copy)
            : base()
        {
            // Only the variables are copied; name, flags and comment keep their defaults.
            foreach (Variable variable in copy.VariableWorkSheet)
            {
                this.VariableWorkSheet.Add(new Variable(variable));
            }
        }


        /// <summary>
        /// Appends XML format by using compile XML format.
        /// </summary>
        /// <param name="source">XML element which XML format data is appended into.</param>
        public override void AppendCompileXml(XElement source)
        {
            // An empty sheet writes nothing at all, not even an empty variable list element.
            if (VariableWorkSheet.Count == 0)
            {
                return;
            }

            foreach (var variable in VariableWorkSheet)
            {
                // Each variable gets its own list element tagged by its scope, so three variables
                // produce three sibling elements even when they share a scope. A scope absent from
                // the mapping throws KeyNotFoundException.
                XElement varListElement = new XElement(varListXMLTagMapping[variable.VariableClass]);
                // Qualifiers go in before the variable so they come first inside the list element.
                variable.AppendVarQualifiersXml(varListElement);
                variable.AppendCompileXml(varListElement);
                source.Add(varListElement);
            }
        }

        /// <summary>
        /// Appends XML format by using project serialization XML format.
        /// </summary>
        /// <param name="source">XML element which XML format data is appended into.</param>
        public override void AppendXml(XElement source)
        {
            if (VariableWorkSheet.Count == 0)
            {
                return;
            }

            foreach (var variable in VariableWorkSheet)
            {
                // Same one-element-per-variable layout as the compile output, with project
                // serialization data in place of compile data.
                XElement varListElement = new XElement(varListXMLTagMapping[variable.VariableClass]);
                variable.AppendVarQualifiersXml(varListElement);
                variable.AppendXml(varListElement);
                source.Add(varListElement);
            }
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
