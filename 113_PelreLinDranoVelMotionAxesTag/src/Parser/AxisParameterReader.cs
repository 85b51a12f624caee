/*
 * Turns one PLCopen XML variable element into a Variable by reading its name, scope and type, then
 * attaching address, initial value, qualifiers and documentation. MEF exports a single shared
 * instance. The initial-value reader comes through the constructor and the type reader through a
 * property import, so composition must set both before ReadVariable runs. Optional parts are
 * applied only when their element or attribute exists, so missing ones leave the Variable's
 * defaults untouched.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Motion.AxesTag.Parser {
    #region MEF port
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(AxisParameterReader))]
    #endregion
    /// <summary>
    /// Parse PLCopen XML variable nodes to variables
    /// </summary>
    public class AxisParameterReader : VariableReader {
        /// <summary>
        /// Holds the same instance that is handed to the base constructor, and is used by
        /// ReadInitialValue.
        /// </summary>
        InitialValueReader initialValueReader;

        [ImportingConstructor]
        public AxisParameterReader(InitialValueReader initialValueReader) : base(initialValueReader) {
            this.initialValueReader = initialValueReader;
        }

        #region MEF port
        /// <summary>
        /// Property-injected by MEF, so it stays null until composition has run.
        /// </summary>
        [Import]
        public VarTypeReader VarTypeReader { set; get; }
        #endregion

        /// <summary>
        /// A qualifier is added only when its XML attribute name appears here; other attribute
        /// names are skipped.
        /// </summary>
        static readonly Dictionary<String, VarQualifier> varQualifierXmlTagMapping = new Dictionary<String, VarQualifier>()
        {
            { PLCopenXMLTag.Retain, VarQualifier.RETAIN },
            { PLCopenXMLTag.Static, VarQualifier.STATIC },
            { PLCopenXMLTag.Constant, VarQualifier.CONSTANT},
            { PLCopenXMLTag.Persistent, VarQualifier.PERSISTENT },
        };

        /// <summary>
        /// reads a variable definition
        /// </summary>
        public Variable ReadVariable(XElement variableNode) {
            // A missing name attribute raises a NullReferenceException here.
            String variableName = variableNode.Attribute(PLCopenXMLTag.Name).Value;
            VarScope varScope = ReadVarScope(variableNode);
            // Only the first element below the type node is used; a type node with no descendants
            // makes First throw.
            BaseType type = VarTypeReader.ReadVariableType(variableNode.Element(PLCopenXMLTag.Type).Descendants().First());

            Variable variable = new Variable(variableName, type, varScope);

            // Each helper below writes into the Variable just built, so the name, type and scope
            // must already be set.
            ReadVarAddress(variableNode, variable);
            ReadInitialValue(variableNode, variable);
            ReadVarQualifiers(variableNode, variable);
            ReadComment(variableNode, variable);

            return variable;
        }

        private void ReadComment(XElement variableNode, Variable variable) {
            XElement commentNode = variableNode.Element(PLCopenXMLTag.Documentation);
            if (commentNode != null) {
                variable.Comment = commentNode.Value;
            }
        }

        private void ReadVarAddress(XElement variableNode, Variable variable) {
            if (variableNode.Attribute(PLCopenXMLTag.Address) != null) {
                variable.Address = variableNode.Attribute(PLCopenXMLTag.Address).Value;
            }
        }

        private void ReadInitialValue(XElement variableNode, Variable variable) {
            XElement initialValueNode = variableNode.Element(PLCopenXMLTag.InitialValue);
            if (initialValueNode != null) {
                variable.InitialValue = initialValueReader.ReadInitialValue(initialValueNode);
            }
        }

        private void ReadVarQualifiers(XElement variableNode, Variable variable) {
            XElement qualifierNode = variableNode.Element(PLCopenXMLTag.Qualifier);
            if (qualifierNode != null) {
                foreach (XAttribute xAttribute in qualifierNode.Attributes()) {
                    VarQualifier qualifier;
                    // The value must be exactly "true", so "True" or "1" adds nothing. For
                    // example, a qualifier node carrying the Retain attribute set to "true" and
                    // the Constant attribute set to "false" adds only RETAIN.
                    if (xAttribute.Value == "true" && varQualifierXmlTagMapping.TryGetValue(xAttribute.Name.ToString(), out qualifier)) {
                        variable.VariableQualifiers.Add(qualifier);
                    }
                }
            }
        }

        private VarScope ReadVarScope(XElement variableNode) {
            VarScope varScope;

            // The scope is taken from the name of the first element under the scope node, not from
            // its text.
            var node = variableNode.Element(PLCopenXMLTag.Scope).Descendants().First();
            // The parse is case-sensitive and its result is not checked, so a name matching no
            // VarScope member leaves varScope at the enum's default value.
            Enum.TryParse(Convert.ToString(node.Name), out varScope);

            return varScope;
        }

    }
}
