/*
 * Models an input-variable box for function block diagrams that can also sit in ladder diagrams.
 * It holds an expression, a type, negation, edge and storage modifiers, an output connection and a
 * comment list. Comments added to the list get this object as Owner through a CollectionChanged
 * handler. AppendXml writes these values as one element under a parent the caller supplies.
 * AllRegisterUsageList exposes the expression as a single address-usage entry for callers that
 * scan a whole network.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    public class InVariable : BaseGraphObject, ILDObject, IFBDObject, IGraphicLangAddressUsages, IGraphObjWithComment
    {
        private int executionOrderId;

        private bool negated;
        private EdgeModifierType edgeModifier;
        private StorageModifierType storageModifier;

        private string expression = string.Empty;

        private ConnectionPointOut connectionOut;

        private BaseType type;

        /// <summary>
        /// Both constructors attach CommentCollectionChanged to the collection they create; the
        /// CommentList setter swaps in a collection without attaching that handler.
        /// </summary>
        private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();


        /// <summary>
        /// Builds a new one-element list on every read, so no two callers share it. The entry
        /// carries GlobalId converted to a long and the Expression current at the time of the read.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get
            {
                var info = new RegisterUsageInfo(null, 0, PelreLin.DranoVel.Programming.Model.Utilities.GuidToLong(GlobalId), string.Empty, Expression);
                return new List<IGraphicLangAddressUsageInfo>() { info };
            }
        }

        /// <summary>
        /// Sets only LocalId and the comment hook; Type and ConnectionOut stay null, and Expression
        /// starts as an empty string.
        /// </summary>
        public InVariable(int localId)
        {
            this.LocalId = localId;
            this.commentList.CollectionChanged += CommentCollectionChanged;
        }
        public ObservableCollection<Comment> CommentList
        {
            get { return commentList; }
            set { commentList = value; }
        }
        public BaseType Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        public bool Negated
        {
            get { return negated; }
            set { negated = value; }
        }

        public EdgeModifierType EdgeModifier
        {
            get { return edgeModifier; }
            set { edgeModifier = value; }
        }

        public StorageModifierType StorageModifier
        {
            get { return storageModifier; }
            set { storageModifier = value; }
        }

        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        /// <summary>
        /// Builds a deep copy: size and scalar fields are copied, GraphPosition and Type are
        /// deep-copied, and each comment is deep-copied. LocalId and ConnectionOut are not taken
        /// from the source, so the copy starts with no output connection.
        /// </summary>
        public InVariable(InVariable copy)
        {
            Height = copy.Height;
            Width = copy.Width;
            GraphPosition = copy.GraphPosition.DeepCopy();
            executionOrderId = copy.executionOrderId;
            negated = copy.negated;
            edgeModifier = copy.edgeModifier;
            storageModifier = copy.storageModifier;
            expression = copy.expression;
            // A null Type stays null in the copy rather than being passed to DeepCopy.
            if (copy.type != null)
            {
                type = copy.type.DeepCopy();
            }
            // Comments are passed in through the constructor, which raises no Add event, so the
            // copied comments get this copy as Owner here.
            List<Comment> list = copy.commentList.Select(comment => comment.DeepCopy()).ToList();
            list.ForEach(comment => comment.Owner = this);
            this.commentList = new ObservableCollection<Comment>(list);
            // Attached after the collection is built, so later Add operations on the copy also set
            // Owner.
            this.commentList.CollectionChanged += CommentCollectionChanged;
        }

        public InVariable DeepCopy()
        {
            return new InVariable(this);
        }

        /// <summary>
        /// Writes one element under source in this order: base graph-object info, ExecutionOrderID,
        /// Negated as lowercase true or false, Edge and Storage as enum member names, the optional
        /// connection, the optional comments wrapper, and the Expression element last.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement inVariableElement = new XElement(PLCopenXMLTag.InVariable);
            AppendBaseGraphObjectXmlInfo(inVariableElement);

            inVariableElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(this.executionOrderId)));
            inVariableElement.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(negated).ToLower()));
            inVariableElement.Add(new XAttribute(PLCopenXMLTag.Edge, Convert.ToString(edgeModifier)));
            inVariableElement.Add(new XAttribute(PLCopenXMLTag.Storage, Convert.ToString(storageModifier)));

            if (connectionOut != null)
            {
                connectionOut.AppendXml(inVariableElement);
            }

            // The comments wrapper is left out entirely when the list is empty, rather than
            // written with no children.
            if (commentList.Count != 0)
            {
                XElement commentsElement = new XElement(PLCopenXMLTag.Comments);
                foreach (Comment comment in commentList)
                {
                    comment.AppendXml(commentsElement);
                }

                inVariableElement.Add(commentsElement);
            }

            // The Expression element is always written, and it holds empty text when Expression is
            // an empty string.
            XElement expressionElement = new XElement(PLCopenXMLTag.Expression);

            expressionElement.Add(expression);

            inVariableElement.Add(expressionElement);

            source.Add(inVariableElement);
        }

        public override void ParseXml(XElement source)
        {
        }
        /// <summary>
        /// Sets Owner on each newly added comment. Removed comments keep their Owner, and Replace,
        /// Move and Reset do nothing here, so an item put in by Replace is not given this object as
        /// Owner.
        /// </summary>
        private void CommentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (Comment comment in e.NewItems)
                        {
                            comment.Owner = this;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                default:
                    {
                    }
                    break;
            }
        }
    } // InVariable
}
