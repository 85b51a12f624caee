/*
 * Builds a Variable from one variable XML element. ReadVariable reads the required name, scope and
 * type first, because the Variable constructor needs them. It then reads each optional part:
 * alias, base tag, address, initial value, qualifiers and comments, and sets a property only when
 * its element or attribute is present. Type reading goes to the imported VarTypeReader and initial
 * values to the injected InitialValueReader. MEF composition supplies both and must finish before
 * ReadVariable is called.
 */
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Tag.Parser
{
    [Export(typeof(VariableReader))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VariableReader
    {
        /// <summary>
        /// Keys are compared with the attribute's full name string, so they must match the
        /// qualifier attribute names exactly.
        /// </summary>
        public static readonly Dictionary<string, VarQualifier> VarQualifierXmlTagMapping
            = new Dictionary<string, VarQualifier>()
                {
                    { PLCopenXMLTag.Retain, VarQualifier.RETAIN },
                    { PLCopenXMLTag.Static, VarQualifier.STATIC },
                    { PLCopenXMLTag.Constant, VarQualifier.CONSTANT },
                    { PLCopenXMLTag.Persistent, VarQualifier.PERSISTENT },
                };

        private InitialValueReader initialValueReader;

        [ImportingConstructor]
        public VariableReader(InitialValueReader initialValueReader)
        {
            this.initialValueReader = initialValueReader;
        }

        [Import]
        public VarTypeReader VarTypeReader
        {
            get;
            set;
        }

        public Variable ReadVariable(XElement variableNode)
        {
            // The Name attribute, the Scope element and the Type element are required; if one is
            // missing, or has no descendant element, this throws.
            var name = variableNode.Attribute(PLCopenXMLTag.Name).Value;
            VarScope varScope = ReadVarScope(variableNode);
            XElement varTypeNode = variableNode.Element(PLCopenXMLTag.Type);
            var varTypeNodeDescendant = varTypeNode.Descendants().First();
            var type = VarTypeReader.ReadVariableType(varTypeNodeDescendant);
            // RefTo is set on the type object before the Variable is built around it.
            ReadRefTo(varTypeNode, type);
            Variable variable = new Variable(name, type, varScope);
            
            ReadAliasFor(variableNode, variable);
            ReadBaseTag(variableNode, variable);
            ReadVarAddress(variableNode, variable);
            ReadInitialValue(variableNode, variable);
            ReadVarQualifiers(variableNode, variable);
            ReadComment(variableNode, variable);
            ReadSubComment(variableNode, variable);
            return variable;
        }

        private void ReadRefTo(XElement typeElement, BaseType type)
        {
            if (typeElement.Attribute(PLCopenXMLTag.RefTo) != null)
            {
                // Convert.ToBoolean accepts only true or false, in any case, and throws a
                // FormatException for other text such as 1.
                type.IsRefTo = Convert.ToBoolean(typeElement.Attribute(PLCopenXMLTag.RefTo).Value);
            }
        }


        private void ReadAliasFor(XElement variableNode, Variable variable)
        {
            XElement aliasForNode = variableNode.Element(PLCopenXMLTag.AliasFor);
            if (aliasForNode != null)
            {
                // The alias is the name of the first descendant element, not its text; an AliasFor
                // element that is present but empty throws.
                var baseAlias= aliasForNode.Descendants().First();
                variable.AliasFor =  Convert.ToString(baseAlias.Name);
                
            }
        }

        private void ReadBaseTag(XElement variableNode, Variable variable)
        {
            XElement baseTagNode = variableNode.Element(PLCopenXMLTag.BaseTag);
            if (baseTagNode != null)
            {
                // As with the alias, the stored value is the first descendant's element name.
                var baseTag = baseTagNode.Descendants().First();
                variable.BaseTag = Convert.ToString(baseTag.Name);
            }
        }

        private void ReadComment(XElement variableNode, Variable variable)
        {
            XElement documentationNode = variableNode.Element(PLCopenXMLTag.Documentation);
            if (documentationNode != null)
            {
                // Value joins the text of all descendants, so any nested markup is flattened into
                // the comment.
                variable.Comment = documentationNode.Value;
            }
        }
        private void ReadSubComment(XElement variableNode, Variable variable)
        {
            XElement documentationNode = variableNode.Element(PLCopenXMLTag.SubComment);
            if (documentationNode != null)
            {
                variable.SubComment = documentationNode.Value;
            }
        }

        private void ReadVarAddress(XElement variableNode, Variable variable)
        {
            if (variableNode.Attribute(PLCopenXMLTag.Address) != null)
            {
                variable.Address = variableNode.Attribute(PLCopenXMLTag.Address).Value;
            }
        }

        private void ReadInitialValue(XElement variableNode, Variable variable)
        {
            XElement initialValueNode = variableNode.Element(PLCopenXMLTag.InitialValue);
            if (initialValueNode != null)
            {
                // The whole InitialValue element is passed, and the reader decides from its
                // children what kind of value it holds.
                variable.InitialValue = initialValueReader.ReadInitialValue(initialValueNode);
            }
        }

        private void ReadVarQualifiers(XElement variableNode, Variable variable)
        {
            XElement qualifiersNode = variableNode.Element(PLCopenXMLTag.Qualifier);
            if (qualifiersNode != null)
            {
                var qualifiers = qualifiersNode.Attributes();
                foreach (var qulifierAttr in qualifiers)
                {
                    VarQualifier qualifier;
                    // The match is case-sensitive on exactly true, so True or 1 are skipped, as
                    // are attributes missing from the mapping. For example, Retain set to true
                    // with Constant set to false adds only RETAIN.
                    if (qulifierAttr.Value == "true"
                        && VarQualifierXmlTagMapping.TryGetValue(qulifierAttr.Name.ToString(), out qualifier))
                    {
                        variable.VariableQualifiers.Add(qualifier);
                    }
                }
            }
        }

        private VarScope ReadVarScope(XElement variableNode)
        {
            VarScope varscope;
            
            var Scopex = variableNode.Element(PLCopenXMLTag.Scope).Descendants().First();
            // The scope is the first descendant's element name parsed as a VarScope name. The
            // TryParse result is ignored, so a name that does not parse leaves default(VarScope).
            Enum.TryParse(Convert.ToString(Scopex.Name), out varscope);
                       
            return varscope;
        }
    }
}
