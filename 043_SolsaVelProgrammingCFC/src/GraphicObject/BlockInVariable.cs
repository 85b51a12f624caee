namespace SolsaVel.Programming.CFC.GraphicObject
{
    using System;
    using System.Xml.Linq;

    using Command;

    using PelreLin.DranoVel.Programming.Utility.Xml;

    using Newtonsoft.Json;

    /// <summary>
    /// Input pin of a block; ConnectedOutPinId names the output pin wired to it.
    /// </summary>
    public class BlockInVariable : BlockVariable, IInPinBase
    {
        [JsonConstructor]
        public BlockInVariable()
        {
        }

        public BlockInVariable(ProgramModified projectModified)
            : base(projectModified)
        {
        }

        public BlockInVariable(string formalParameter, ProgramModified projectModified)
            : base(formalParameter, projectModified)
        {
            this.PinDirection = PinDirection.Left_InPin;
        }

        public BlockInVariable(BlockInVariable copy)
            : base(copy)
        {
            this.PinDirection = PinDirection.Left_InPin;
            this.ConnectedOutPinId = copy.ConnectedOutPinId;
            this.InOut = copy.InOut;
        }

        public int ConnectedOutPinId { get; set; } = -1;

        /// <summary>
        /// True for a VAR_IN_OUT pin of the block's definition.
        /// </summary>
        public bool InOut { get; set; }

        public BlockInVariable DeepCopy()
        {
            return new BlockInVariable(this);
        }

        public override void AppendXml(XElement source)
        {
            var pins = new XElement(PLCopenXMLTag.InVariables);
            base.AppendXml(pins);
            var xe = (XElement)pins.FirstNode;
            xe.Add(new XAttribute(PLCopenXMLTag.ConnectedOutPinId, Convert.ToString(this.ConnectedOutPinId)));
            source.Add(xe);
        }

        public override void ParseXml(XElement source)
        {
            XAttribute attFormalParameter = source.Attribute(PLCopenXMLTag.FormalParameter);
            if (attFormalParameter != null)
            {
                this.FormalParameter = attFormalParameter.Value;
            }
            XAttribute attNegated = source.Attribute(PLCopenXMLTag.Negated);
            if (attNegated != null)
            {
                bool.TryParse(attNegated.Value, out var isNegated);
                this.Negated = isNegated;
            }
            XAttribute attEdge = source.Attribute(PLCopenXMLTag.Edge);
            if (attEdge != null)
            {
                Enum.TryParse(attEdge.Value, out EdgeModifierType edge);
                this.EdgeModifier = edge;
            }
            XAttribute attStorage = source.Attribute(PLCopenXMLTag.Storage);
            if (attStorage != null)
            {
                Enum.TryParse(attStorage.Value, out StorageModifierType storage);
                this.StorageModifier = storage;
            }
            var attGlobalId = source.Attribute(PLCopenXMLTag.GlobalID);
            if (attGlobalId != null)
            {
                Guid.TryParse(attGlobalId.Value, out var globalId);
                this.GlobalId = globalId;
            }
            var attConnectedOutPinId = source.Attribute(PLCopenXMLTag.ConnectedOutPinId);
            if (attConnectedOutPinId != null && int.TryParse(attConnectedOutPinId.Value, out var outPinId))
            {
                this.ConnectedOutPinId = outPinId;
            }
            foreach (var xe in source.Elements())
            {
                if (xe.Name.LocalName.Equals(PLCopenXMLTag.Comments))
                {
                    foreach (var x in xe.Elements())
                    {
                        var comment = new Comment(0, this.pProgramModified);
                        comment.ParseXml(x);
                        this.CommentList.Add(comment);
                    }
                }
            }
        }
    }
}
