/*
 * Fills the interface part of a POU from its interface XML node. Variables from every variable
 * section are added first, then the return type is set if the node has one. Parsing of each
 * variable and of the return type is handed to the injected VariableReader and VarTypeReader,
 * which are the only state the class keeps.
 */
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag.Parser;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Xml = PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    /// <summary>
    /// MEF builds a fresh instance for each import because of the NonShared policy, and both
    /// readers arrive through the importing constructor.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(PouInterfaceReader))]
    public class PouInterfaceReader
    {
        [ImportingConstructor]
        public PouInterfaceReader(VariableReader variableReader, VarTypeReader varTypeReader)
        {
            this.variableReader = variableReader;
            this.varTypeReader = varTypeReader;
        }

        public void ReadPouInterface(Type.POU pou, XElement interfaceNode)
        {
            // An interface node with no return type element leaves the POU's existing return type
            // untouched.
            ReadLocalVarWorkSheet(pou, interfaceNode);
            ReadReturnType(pou, interfaceNode);
        }

        private void ReadReturnType(Type.POU pou, XElement interfaceNode)
        {
            var returnTypeNode = interfaceNode.Element(Xml.PLCopenXMLTag.ReturnType);
            if (returnTypeNode != null)
            {
                pou.PouInterface.ReturnType = ReadReturnType(returnTypeNode);
            }
        }

        private void ReadLocalVarWorkSheet(Type.POU pou, XElement interfaceNode)
        {
            // Every child other than the return type and documentation is taken as a variable
            // section, and each of its variable elements is read; a section with no variable
            // element adds nothing.
            var varElements = interfaceNode.Elements().Where(varElement => varElement.Name != Xml.PLCopenXMLTag.ReturnType && varElement.Name != Xml.PLCopenXMLTag.Documentation).SelectMany(varElement => varElement.Elements(Xml.PLCopenXMLTag.Variable));
            foreach (var element in varElements)
            {
                var variable = variableReader.ReadVariable(element);
                pou.AddVariable(variable);
            }
        }

        private Tag.Type.BaseType ReadReturnType(XElement returnTypeNode)
        {
            // Only the first descendant of the return type node is handed on, so the type reader
            // gets the outermost type element and must walk any nested elements itself. First
            // throws InvalidOperationException when the node has no child elements.
            return varTypeReader.ReadVariableType(returnTypeNode.Descendants().First());
        }

        private VariableReader variableReader;
        private VarTypeReader varTypeReader;
    }
}
