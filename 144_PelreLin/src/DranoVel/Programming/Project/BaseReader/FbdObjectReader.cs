/*
 * Turns PLCopen XML elements of a function block diagram into graph objects: blocks with their
 * input, in-out and output pins, and standalone input, in-out and output variables. Each reader
 * builds its object with id 0 or with a formal parameter name. It fills size, position, negation
 * and modifiers through the shared ElementObjectReader and parses the global id. It then appends
 * comments through CommonObjectReader. ReadBlockElement is the only caller of the private pin
 * readers, and it sends each child of the three pin lists to the reader for that kind.
 */
using System;

using System.Xml.Linq;

using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class FbdObjectReader
    {
        /// <summary>
        /// One helper instance per reader, shared by every read call on it; it supplies width,
        /// height, position, negation and the edge and storage modifiers.
        /// </summary>
        private ElementObjectReader elementObjectReader = new ElementObjectReader();
        private CommonObjectReader commonObjectReader = new CommonObjectReader();

        public FbdObjectReader()
        {
        }

        /// <summary>
        /// Convert a XElement object to a Block object
        /// </summary>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        public Block ReadBlockElement(XElement blockElement)
        {
            // TypeName, ExecutionOrderID and GlobalID are read through .Value with no null check,
            // so a block element missing any of them throws NullReferenceException.
            // Convert.ToInt32 throws FormatException on a non-numeric order id.
            var typeName = blockElement.Attribute(PLCopenXMLTag.TypeName).Value;
            var block = new Block(0, typeName)
            {
                ExecutionOrderId = Convert.ToInt32(blockElement.Attribute(PLCopenXMLTag.ExecutionOrderID).Value),
                Height = this.elementObjectReader.ReadHeight(blockElement),
                Width = this.elementObjectReader.ReadWidth(blockElement),
                GraphPosition = this.elementObjectReader.ReadPositionElement(blockElement.Element(PLCopenXMLTag.Position))
            };

            // Guid.TryParse sets globalId to Guid.Empty when the text is not a valid GUID, so an
            // id like "abc" yields Guid.Empty instead of stopping the read.
            Guid globalId = Guid.Empty;
            Guid.TryParse(blockElement.Attribute(PLCopenXMLTag.GlobalID).Value, out globalId);
            block.GlobalId = globalId;

            // Each of the three pin lists is optional. When a list is present, every child element
            // is read in document order and added, so pin order on the block follows the XML.
            if (blockElement.Element(PLCopenXMLTag.InVariables) != null)
            {
                foreach (XElement blockInVariableElement in blockElement.Element(PLCopenXMLTag.InVariables).Elements())
                {
                    block.AddInputVariable(this.ReadBlockInVariableElement(blockInVariableElement));
                }
            }

            if (blockElement.Element(PLCopenXMLTag.InOutVariables) != null)
            {
                foreach (XElement blockInOutVariableElement in blockElement.Element(PLCopenXMLTag.InOutVariables).Elements())
                {
                    block.AddInOutVariable(this.ReadBlockInOutVariableElement(blockInOutVariableElement));
                }
            }

            if (blockElement.Element(PLCopenXMLTag.OutVariables) != null)
            {
                foreach (XElement blockOutVariableElement in blockElement.Element(PLCopenXMLTag.OutVariables).Elements())
                {
                    block.AddOutputVariable(this.ReadBlockOutVariableElement(blockOutVariableElement));
                }
            }

            // Comments go into the block's existing CommentList, which the common reader fills in
            // place rather than replacing.
            this.commonObjectReader.ReadCommentListElement(block.CommentList, blockElement);

            return block;
        }

        /// <summary>
        /// Convert a XElement object to a InVariable object
        /// </summary>
        /// <param name="inVariableElement"></param>
        /// <returns></returns>
        public InVariable ReadInVarialbeElement(XElement inVariableElement)
        {
            // The expression element is required; if it is missing, reading its Value throws
            // NullReferenceException.
            var inVariable = new InVariable(0)
            {
                Negated = this.elementObjectReader.ReadNegated(inVariableElement),
                EdgeModifier = this.elementObjectReader.ReadEdgeModifierType(inVariableElement),
                StorageModifier = this.elementObjectReader.ReadStorageModifierType(inVariableElement),
                Width = this.elementObjectReader.ReadWidth(inVariableElement),
                Height = this.elementObjectReader.ReadHeight(inVariableElement),
                GraphPosition = this.elementObjectReader.ReadPositionElement(inVariableElement.Element(PLCopenXMLTag.Position)),
                Expression = inVariableElement.Element(PLCopenXMLTag.Expression).Value
            };

            Guid globalId = Guid.Empty;
            Guid.TryParse(inVariableElement.Attribute(PLCopenXMLTag.GlobalID).Value, out globalId);
            inVariable.GlobalId = globalId;

            this.commonObjectReader.ReadCommentListElement(inVariable.CommentList, inVariableElement);

            return inVariable;
        }

        /// <summary>
        /// Convert a XElement object to a InOutVariable object
        /// </summary>
        /// <param name="inOutVariableElement"></param>
        /// <returns></returns>
        public InOutVariable ReadInOutVarialbeElement(XElement inOutVariableElement)
        {
            // Only size, position, expression and comments are read for this kind. Unlike the
            // input and output readers, it reads no negation, modifiers or global id.
            InOutVariable inOutVariable = new InOutVariable(0)
            {
                Width = this.elementObjectReader.ReadWidth(inOutVariableElement),
                Height = this.elementObjectReader.ReadHeight(inOutVariableElement),
                GraphPosition = this.elementObjectReader.ReadPositionElement(inOutVariableElement.Element(PLCopenXMLTag.Position)),
                Expression = inOutVariableElement.Element(PLCopenXMLTag.Expression).Value
            };

            this.commonObjectReader.ReadCommentListElement(inOutVariable.CommentList, inOutVariableElement);

            return inOutVariable;
        }

        /// <summary>
        /// Convert a XElement object to a outVariable object
        /// </summary>
        /// <param name="outVariableElement"></param>
        /// <returns></returns>
        public OutVariable ReadOutVarialbeElement(XElement outVariableElement)
        {
            var outVariable = new OutVariable(0)
            {
                Negated = this.elementObjectReader.ReadNegated(outVariableElement),
                EdgeModifier = this.elementObjectReader.ReadEdgeModifierType(outVariableElement),
                StorageModifier = this.elementObjectReader.ReadStorageModifierType(outVariableElement),
                Width = this.elementObjectReader.ReadWidth(outVariableElement),
                Height = this.elementObjectReader.ReadHeight(outVariableElement),
                GraphPosition = this.elementObjectReader.ReadPositionElement(outVariableElement.Element(PLCopenXMLTag.Position)),
                Expression = outVariableElement.Element(PLCopenXMLTag.Expression).Value
            };

            Guid globalId = Guid.Empty;
            Guid.TryParse(outVariableElement.Attribute(PLCopenXMLTag.GlobalID).Value, out globalId);
            outVariable.GlobalId = globalId;

            // The connected object id comes from an attribute named "test". If that attribute is
            // absent, ?.Value yields null, TryParse fails and ConnectObject becomes Guid.Empty.
            // Reusing globalId here is harmless because a failed TryParse resets it, so
            // ConnectObject never inherits the element's own id.
            Guid.TryParse(outVariableElement.Attribute(@"test")?.Value, out globalId);
            outVariable.ConnectObject = globalId;

            this.commonObjectReader.ReadCommentListElement(outVariable.CommentList, outVariableElement);

            return outVariable;
        }

        /// <summary>
        /// Convert a XElement object to a Block's inVariable object
        /// </summary>
        /// <param name="blockInVariableElement"></param>
        /// <returns></returns>
        private BlockInVariable ReadBlockInVariableElement(XElement blockInVariableElement)
        {
            // The formal parameter names the pin on its block. It is required, and a missing
            // attribute throws.
            var formalParameter = blockInVariableElement.Attribute(PLCopenXMLTag.FormalParameter).Value;

            var blockInVariable = new BlockInVariable(formalParameter)
            {
                EdgeModifier = this.elementObjectReader.ReadEdgeModifierType(blockInVariableElement),
                StorageModifier = this.elementObjectReader.ReadStorageModifierType(blockInVariableElement),
                Negated = this.elementObjectReader.ReadNegated(blockInVariableElement)
            };

            Guid globalId = Guid.Empty;
            Guid.TryParse(blockInVariableElement.Attribute(PLCopenXMLTag.GlobalID).Value, out globalId);
            blockInVariable.GlobalId = globalId;

            // Same rule as for output variables: a missing or malformed "test" attribute leaves
            // ConnectObject as Guid.Empty.
            Guid.TryParse(blockInVariableElement.Attribute(@"test")?.Value, out globalId);
            blockInVariable.ConnectObject = globalId;

            this.commonObjectReader.ReadCommentListElement(blockInVariable.CommentList, blockInVariableElement);

            return blockInVariable;
        }

        /// <summary>
        /// Convert a XElement object to a Block's inOutVariable object
        /// </summary>
        /// <param name="blockInOutVariableElement"></param>
        /// <returns></returns>
        private BlockInOutVariable ReadBlockInOutVariableElement(XElement blockInOutVariableElement)
        {
            var formalParameter = blockInOutVariableElement.Attribute(PLCopenXMLTag.FormalParameter).Value;

            var blockInOutVariable = new BlockInOutVariable(formalParameter)
            {
                EdgeModifier = this.elementObjectReader.ReadEdgeModifierType(blockInOutVariableElement),
                StorageModifier = this.elementObjectReader.ReadStorageModifierType(blockInOutVariableElement),
                Negated = this.elementObjectReader.ReadNegated(blockInOutVariableElement)
            };

            Guid globalId = Guid.Empty;
            Guid.TryParse(blockInOutVariableElement.Attribute(PLCopenXMLTag.GlobalID).Value, out globalId);
            blockInOutVariable.GlobalId = globalId;

            Guid.TryParse(blockInOutVariableElement.Attribute(@"test")?.Value, out globalId);
            blockInOutVariable.ConnectObject = globalId;

            this.commonObjectReader.ReadCommentListElement(blockInOutVariable.CommentList, blockInOutVariableElement);

            return blockInOutVariable;
        }

        /// <summary>
        /// Convert a XElement object to a Block's outVariable object
        /// </summary>
        /// <param name="blockOutVariableElement"></param>
        /// <returns></returns>
        private BlockOutVariable ReadBlockOutVariableElement(XElement blockOutVariableElement)
        {
            // Of the three pin readers, only the input and in-out readers take a connected object
            // id; output pins carry just their own global id.
            var formalParameter = blockOutVariableElement.Attribute(PLCopenXMLTag.FormalParameter).Value;

            var blockOutVariable = new BlockOutVariable(formalParameter)
            {
                EdgeModifier = this.elementObjectReader.ReadEdgeModifierType(blockOutVariableElement),
                StorageModifier = this.elementObjectReader.ReadStorageModifierType(blockOutVariableElement),
                Negated = this.elementObjectReader.ReadNegated(blockOutVariableElement)
            };

            Guid globalId = Guid.Empty;
            Guid.TryParse(blockOutVariableElement.Attribute(PLCopenXMLTag.GlobalID).Value, out globalId);
            blockOutVariable.GlobalId = globalId;

            this.commonObjectReader.ReadCommentListElement(blockOutVariable.CommentList, blockOutVariableElement);

            return blockOutVariable;
        }
    }
}
