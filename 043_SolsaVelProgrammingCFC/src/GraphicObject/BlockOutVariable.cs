/*
 * Models an output pin on a block and keeps an execution order for the OutVariable objects
 * connected to it. Each constructor hooks a ConnectionList change handler. On removal it sets the
 * removed OutVariables to ExecutionOrderId -1, and after any change it renumbers the remaining
 * ones from 0 in list order. ReOrderWithTopology reorders that list by drawing position. AppendXml
 * and ParseXml write and read the pin as a PLCopen Variable element holding its formal parameter,
 * negation, optional global id, OutPinId and comments.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Xml.Linq;

    using Command;

    using PelreLin.DranoVel.Programming.Utility.Xml;

    using Newtonsoft.Json;

    public class BlockOutVariable : BlockVariable, IOutPinBase
    {
        [JsonConstructor]
        public BlockOutVariable()
        {
            this.ConnectionList.CollectionChanged += this.OnOutVariableConnectListChange;
        }

        public BlockOutVariable(ProgramModified projectModified)
            : base(projectModified)
        {
            this.ConnectionList.CollectionChanged += this.OnOutVariableConnectListChange;
        }

        public int OutPinId { get; set; }

        /// <summary>
        /// Only this constructor and the copy constructor set PinDirection to Right_OutPin; the
        /// other two leave it at its default.
        /// </summary>
        public BlockOutVariable(string formalParameter, ProgramModified projectModified)
            : base(formalParameter, projectModified)
        {
            this.PinDirection = PinDirection.Right_OutPin;
            this.ConnectionList.CollectionChanged += this.OnOutVariableConnectListChange;
        }

        /// <summary>
        /// The copy gets a fresh GlobalId and an empty ConnectionList, because the base copy
        /// constructor copies neither.
        /// </summary>
        public BlockOutVariable(BlockOutVariable copy)
            : base(copy)
        {
            this.PinDirection = PinDirection.Right_OutPin;
            this.ConnectionList.CollectionChanged += this.OnOutVariableConnectListChange;
        }

        public BlockOutVariable DeepCopy()
        {
            return new BlockOutVariable(this);
        }

        public override void AppendXml(XElement source)
        {
            XElement xe = new XElement(PLCopenXMLTag.Variable);
            xe.Add(new XAttribute(PLCopenXMLTag.FormalParameter, this.FormalParameter));
            // Negated is written in lower case, unlike in the base AppendXml; ParseXml reads
            // either form because bool.TryParse ignores case.
            xe.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(this.Negated).ToLower()));
            if (BaseObjectSettings.IsSaveXmlUseGlobalId)
            {
                xe.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(this.GlobalId)));
            }

            xe.Add(new XAttribute(PLCopenXMLTag.OutPinId, Convert.ToString(this.OutPinId)));
            if (this.CommentList.Count != 0)
            {
                XElement comments = new XElement(PLCopenXMLTag.Comments);
                foreach (Comment comment in this.CommentList)
                {
                    comment.AppendXml(comments);
                }

                xe.Add(comments);
            }

            source.Add(xe);
        }

        public override void ParseXml(XElement source)
        {
            XAttribute attFormalParameter = source.Attribute(PLCopenXMLTag.FormalParameter);
            if (attFormalParameter != null)
            {
                this.FormalParameter = attFormalParameter.Value;
            }

            // An attribute that is present but unparsable sets false, Guid.Empty or 0, since
            // TryParse writes the default to its out variable on failure; an absent attribute
            // leaves the current value.
            XAttribute attNegated = source.Attribute(PLCopenXMLTag.Negated);
            if (attNegated != null)
            {
                bool.TryParse(attNegated.Value, out var isNegated);
                this.Negated = isNegated;
            }

            var attGlobalId = source.Attribute(PLCopenXMLTag.GlobalID);
            if (attGlobalId != null)
            {
                Guid.TryParse(attGlobalId.Value, out var globalId);
                this.GlobalId = globalId;
            }

            var attOutPinId = source.Attribute(PLCopenXMLTag.OutPinId);
            if (attOutPinId != null)
            {
                int.TryParse(attOutPinId.Value, out var outPinId);
                this.OutPinId = outPinId;
            }

            // Parsed comments are appended to the existing CommentList rather than replacing it,
            // and each Add runs the base handler that sets the comment's Owner to this pin.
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

        /// <summary>
        /// 重排輸出端Variable的執行順序ID,為了配合連線時binding的IndexOf(),所以需要寫成動態
        /// 產生的方式,不可以先計算好ExcuteId
        /// </summary>
        public void ReOrdertheExcuteId()
        {
            // 走訪ConnectionList底下所有的OutVariable,並依序設定他們的ExecutionOrderId
            var i = 0;
            // Only OutVariable entries get a number, and other pin kinds do not use one up: for
            // [OutVariable A, other pin, OutVariable B], A gets 0 and B gets 1.
            foreach (var pin in this.ConnectionList)
            {
                if (pin is OutVariable outVar)
                {
                    outVar.ExecutionOrderId = i++;
                }
            }
        }
        public void ReOrderWithTopology()
        {
            // Sorts top to bottom, then left to right; OrderBy is stable, so pins at the same
            // position keep their current relative order.
            var pinObjList = this.ConnectionList.OfType<OutVariable>().OrderBy(
                    outVar0 => outVar0.GraphPosition.Y).ThenBy(
                    outVar1 => outVar1.GraphPosition.X).ToList();
            // Change events are off during the moves so the handler does not renumber after every
            // Move; ResetBindings is called once events are back on.
            ConnectionList.RaiseCollectionChangedEvents = false;
            int targetIndex = 0;
            // Moving each sorted pin to the next front slot packs the OutVariables at the front in
            // sorted order, with other pins after them: [X, B(Y=5), A(Y=1)] becomes [A, X, B] and
            // then [A, B, X].
            foreach (var currentPinObj in pinObjList)
            {
                int sourceIndex = this.ConnectionList.IndexOf(currentPinObj);
                this.ConnectionList.Move(sourceIndex,targetIndex);
                targetIndex++;
            }
            ConnectionList.RaiseCollectionChangedEvents = true;
            ConnectionList.ResetBindings();

        }

        private void OnOutVariableConnectListChange(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed OutVariables get -1 so they keep no stale position; the renumbering below
            // runs for every action, including Add and Move.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is OutVariable variable)
                    {
                        variable.ExecutionOrderId = -1;
                    }
                }
            }

            this.ReOrdertheExcuteId();
        }
    }
}
