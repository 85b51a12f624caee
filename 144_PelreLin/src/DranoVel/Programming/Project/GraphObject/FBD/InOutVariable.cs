/*
 * Models an in/out variable box of a graphical diagram and writes it as PLCopen XML. Its state
 * sits in private fields behind plain get/set properties, and AppendXml serializes that state into
 * a new element added to a caller-supplied parent. Both constructors subscribe
 * CommentCollectionChanged to the comment collection, so comments added afterwards get this
 * variable as their Owner. DeepCopy goes through the copy constructor, which duplicates size,
 * position, modifiers, expression, type and comments into a new instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    /// <summary>
    /// InOutVariable is an FBD box element. It is a explicitly defined at top level of ProgramPou program, can define the behavior of the input/output
    /// variables relatively easier than variables defined in var_in_out block. As it is an expression defined within a box that has no input pin; this
    /// expression is intended to put a variable or constant onto a wire. The expression must be one of the data names which are defined within the current
    /// programming unit, or a constant of any type.
    /// </summary>
    public class InOutVariable : BaseGraphObject, ILDObject, IFBDObject, ISFCObject, IGraphObjWithComment
    {
        /// <summary>
        /// AppendXml writes these comments inside one Comments child, and only when the list holds
        /// at least one item.
        /// </summary>
        public ObservableCollection<Comment> CommentList
        {
            get
            { return commentList; }
            set
            { commentList = value; }
        }

        #region Public methods

        /// <summary>
        /// AppendXml does not write the type; the copy constructor deep-copies it when it is not
        /// null.
        /// </summary>
        public BaseType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Zero counts as unset: AppendXml leaves out the executionOrderId attribute for 0, while
        /// for example 3 is written as "3".
        /// </summary>
        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        /// <summary>
        /// This flag and the five modifier properties after it are always written as attributes,
        /// whatever their values.
        /// </summary>
        public bool NegatedIn
        {
            get { return negatedIn; }
            set { negatedIn = value; }
        }

        public EdgeModifierType EdgeModifierIn
        {
            get { return edgeModifierIn; }
            set { edgeModifierIn = value; }
        }

        public StorageModifierType StorageModifierIn
        {
            get { return storageModifierIn; }
            set { storageModifierIn = value; }
        }

        public bool NegatedOut
        {
            get { return negatedOut; }
            set { negatedOut = value; }
        }

        public EdgeModifierType EdgeModifierOut
        {
            get { return edgeModifierOut; }
            set { edgeModifierOut = value; }
        }

        public StorageModifierType StorageModifierOut
        {
            get { return storageModifierOut; }
            set { storageModifierOut = value; }
        }



        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }

        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        #endregion

        #region override methods
        /// <summary>
        /// Children are added in a fixed order: base info, attributes, input connection, output
        /// connection, comments, then expression.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            var inOutVariableElement = new XElement(PLCopenXMLTag.InOutVariable);
            // Append the base object info
            AppendBaseGraphObjectXmlInfo(inOutVariableElement);
            if (executionOrderId != 0)
                inOutVariableElement.Add(new XAttribute("executionOrderId",
                    Convert.ToString(executionOrderId)));
            //modifiers
            inOutVariableElement.Add(new XAttribute(PLCopenXMLTag.NegatedIn,
                Convert.ToString(negatedIn).ToLower()));
            // Convert.ToString on an enum value gives the member name, so the edge and storage
            // attributes carry the enum member names unchanged.
            inOutVariableElement.Add(new XAttribute(PLCopenXMLTag.EdgeIn,
                Convert.ToString(edgeModifierIn)));
            inOutVariableElement.Add(new XAttribute(PLCopenXMLTag.StorageIn,
                Convert.ToString(storageModifierIn)));
            // Convert.ToString on a bool gives "True" or "False", and ToLower turns that into
            // "true" or "false".
            inOutVariableElement.Add(new XAttribute(PLCopenXMLTag.NegatedOut,
                Convert.ToString(negatedOut).ToLower()));
            inOutVariableElement.Add(new XAttribute(PLCopenXMLTag.EdgeOut,
                Convert.ToString(edgeModifierOut)));
            inOutVariableElement.Add(new XAttribute(PLCopenXMLTag.StorageOut,
                Convert.ToString(storageModifierOut)));

            // Each connection point writes its own child element and is skipped when null, so a
            // box with no wires has neither child.
            if (connectionIn != null)
                connectionIn.AppendXml(inOutVariableElement);
            if (connectionOut != null)
                connectionOut.AppendXml(inOutVariableElement);
            //comments
            if (commentList.Count != 0)
            {
                // Built only for a non-empty list, so an empty Comments element is never written.
                var commentsElement=new XElement(PLCopenXMLTag.Comments);
                foreach (var comment in commentList)
                    comment.AppendXml(commentsElement);
                inOutVariableElement.Add(commentsElement);
            }
            // expression
            var expressionElement = new XElement(PLCopenXMLTag.Expression);
            // The expression element is always written; with the default empty expression it comes
            // out as an empty element.
            expressionElement.Add(expression);
            inOutVariableElement.Add(expressionElement);

            // The element is attached to the parent only after all of its content has been added.
            source.Add(inOutVariableElement);
        }

        public override void ParseXml(XElement source)
        {

        }

        #endregion

        #region Constructor

        /// <summary>
        /// InOutVariable
        /// </summary>
        /// <param name="localId"></param>
        public InOutVariable(int localId)
        {
            LocalId = localId;
            // Hooks the field-initialized collection so that every later Add stamps this variable
            // as the comment's Owner.
            commentList.CollectionChanged += CommentCollectionChanged;
        }

        /// <summary>
        /// Copy external
        /// </summary>
        /// <param name="copy"></param>
        public InOutVariable(InOutVariable copy)
        {
            // Copies size and position; GraphPosition is deep-copied, so moving the copy does not
            // move the source.
            Height = copy.Height;
            Width = copy.Width;
            GraphPosition = copy.GraphPosition.DeepCopy();
            executionOrderId = copy.executionOrderId;
            negatedIn = copy.negatedIn;
            edgeModifierIn = copy.edgeModifierIn;
            storageModifierIn = copy.storageModifierIn;
            negatedOut = copy.negatedOut;
            edgeModifierOut = copy.edgeModifierOut;
            storageModifierOut = copy.storageModifierOut;
            expression = copy.expression;
            // A null type stays null on the copy.
            if (copy.type != null)
                type = copy.type.DeepCopy();
            // Comments are deep-copied so the two variables never share Comment objects. The
            // handler is attached after the collection is built, so these initial items do not
            // pass through it and get this copy as Owner here.
            var list = copy.commentList.Select(comment => comment.DeepCopy()).ToList();
            list.ForEach(comment => comment.Owner = this);
            commentList = new ObservableCollection<Comment>(list);
            commentList.CollectionChanged += CommentCollectionChanged;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Only the Add action is handled: removed or replaced comments keep whatever Owner they
        /// already had.
        /// </summary>
        private void CommentCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // NewItems can hold several items when a single change adds more than one, so
                    // every new item is given this Owner.
                    foreach (var comment in e.NewItems)
                        (comment as Comment).Owner = this;
                    break;
            }
        }


        #endregion Private methods

        #region Internal methods

        /// <summary>
        /// Deep copy
        /// </summary>
        /// <returns></returns>
        public InOutVariable DeepCopy()
        {
            // Goes through the copy constructor, so the new comment list is deep-copied and
            // already hooked to the handler.
            return new InOutVariable(this);
        }

        #endregion Internal methods

        #region Private fields


        /// <summary>
        /// These default to 0, false and the enums' default members until they are set through the
        /// properties.
        /// </summary>
        private int executionOrderId;
        private bool negatedIn;
        private EdgeModifierType edgeModifierIn;
        private StorageModifierType storageModifierIn;
        private bool negatedOut;
        private EdgeModifierType edgeModifierOut;
        private StorageModifierType storageModifierOut;

        private ConnectionPointOut connectionOut;
        private ConnectionPointIn connectionIn;
        private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();
        /// <summary>
        /// Starts empty rather than null, so the expression element gets empty content when none is
        /// assigned.
        /// </summary>
        private string expression = string.Empty;
        private BaseType type;
        #endregion
    }
}
