/*
 * Holds a block input variable together with the Guid of an object it links to, and writes itself
 * as a PLCopen-style variable element. The base BlockVariable constructor copies all the shared
 * state. The XML layout matches the base one plus one extra attribute that carries the link Guid.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public class BlockInVariable : BlockVariable
    {
        public BlockInVariable(string formalParameter) : base(formalParameter) { }

        public BlockInVariable(BlockInVariable copy) : base(copy)
        {
            // Only the link Guid is copied here; the base constructor handles the formal
            // parameter, modifiers, type and comments.
            connectObject = copy.connectObject;
        }

        /// <summary>
        /// Stays Guid.Empty until ConnectObject is assigned; the setter raises a change
        /// notification.
        /// </summary>
        private Guid connectObject = Guid.Empty;
        public Guid ConnectObject
        {
            get { return connectObject; }
            set
            {
                connectObject = value;
                RaisePropertyChanged("ConnectObject");
            }
        }

        public BlockInVariable DeepCopy()
        {
            return new BlockInVariable(this);
        }

        public override void AppendXml(XElement source)
        {
            XElement inVarElement = new XElement(PLCopenXMLTag.Variable);
            inVarElement.Add(new XAttribute(PLCopenXMLTag.FormalParameter, FormalParameter));
            inVarElement.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(Negated)));
            inVarElement.Add(new XAttribute(PLCopenXMLTag.Edge, Convert.ToString(EdgeModifier)));
            inVarElement.Add(new XAttribute(PLCopenXMLTag.Storage, Convert.ToString(StorageModifier)));
            inVarElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(GlobalId)));
            // The link Guid is written as text under the literal attribute name "test".
            inVarElement.Add(new XAttribute("test", connectObject));

            //Comment
            if (CommentList.Count != 0)
            {
                XElement commentsElement = new XElement(PLCopenXMLTag.Comments);
                foreach (var comment in CommentList)
                {
                    comment.AppendXml(commentsElement);
                }
                inVarElement.Add(commentsElement);
            }

            // A null connection point writes nothing, so the element may have neither, either or
            // both.
            if (ConnectionIn != null)
                ConnectionIn.AppendXml(inVarElement);

            if (ConnectionOut != null)
                ConnectionOut.AppendXml(inVarElement);

            source.Add(inVarElement);
        }
    }
}
