namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    using PelreLin.DranoVel.Programming.Model;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.Xml;

    /// <summary>
    /// Output variable object
    /// </summary>
    public class OutVariable : BaseGraphObject, IGraphicLangAddressUsages, ILDObject, IFBDObject, ISFCObject, IGraphObjWithComment
    {
        #region 私有成员
        /// <summary>
        /// The expression.
        /// </summary>
        private string expression = string.Empty;

        /// <summary>
        /// The execution order id.
        /// </summary>
        private int executionOrderId;

        /// <summary>
        /// The negated.
        /// </summary>
        private bool negated;

        /// <summary>
        /// The edge modifier.
        /// </summary>
        private EdgeModifierType edgeModifier;

        /// <summary>
        /// The storage modifier.
        /// </summary>
        private StorageModifierType storageModifier;

        /// <summary>
        /// The connection.
        /// </summary>
        private ConnectionPointIn connectionIn;

        /// <summary>
        /// The type.
        /// </summary>
        private Tag.Type.BaseType type;

        /// <summary>
        /// The comment list.
        /// </summary>
        private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();

        /// <summary>
        /// The connect object.
        /// </summary>
        private Guid connectObject = Guid.Empty;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OutVariable"/> class.
        /// </summary>
        /// <param name="localId">
        /// The local id.
        /// </param>
        public OutVariable(int localId)
        {
            // The local id is set here only, so copies made through the copy constructor keep the
            // base default instead of the source's local id.
            this.LocalId = localId;
            // Hooking the handler makes every comment added later take this variable as its owner.
            // Items present before the hook would not be reached, since only Add events are
            // handled.
            this.commentList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CommentCollectionChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutVariable"/> class.
        /// </summary>
        /// <param name="copy">
        /// The copy.
        /// </param>
        public OutVariable(OutVariable copy)
        {
            // The copy takes size, position, modifiers, expression, type, comments and the connect
            // object from the source. The connection point, local id and global id are not set
            // here.
            this.Height = copy.Height;
            this.Width = copy.Width;
            // The position is deep-copied so that moving the copy on the diagram leaves the source
            // where it is.
            this.GraphPosition = copy.GraphPosition.DeepCopy();
            this.executionOrderId = copy.executionOrderId;
            this.negated = copy.negated;
            this.edgeModifier = copy.edgeModifier;
            this.storageModifier = copy.storageModifier;
            this.expression = copy.expression;

            // The type may be null, so it is deep-copied only when present. Otherwise the copy's
            // type stays null.
            if (copy.type != null)
            {
                this.type = copy.type.DeepCopy();
            }
            
            // Each comment is deep-copied so that editing a comment on the copy leaves the
            // source's comments unchanged.
            List<Comment> cLst = copy.commentList.Select(comment => comment.DeepCopy()).ToList();
            // The new collection is filled from the list before the handler is attached. No Add
            // event fires for these comments, so their owner is set to the copy here.
            cLst.ForEach(comment => comment.Owner = this);
            this.commentList = new ObservableCollection<Comment>(cLst);
            // Attaching the handler to the new collection makes comments added to the copy later
            // take the copy as their owner.
            this.commentList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.CommentCollectionChanged);
            this.connectObject = copy.connectObject;
        }

        /// <summary>
        /// The register usage list.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            // A variable reports exactly one usage: its expression, keyed by its global id
            // converted to a long. A new list is built on every read, so changing it has no effect
            // on this object.
            get
            {
                RegisterUsageInfo registerUseInfo = new RegisterUsageInfo(null, 0, PelreLin.DranoVel.Programming.Model.Utilities.GuidToLong(this.GlobalId), string.Empty, this.Expression);
                return new List<IGraphicLangAddressUsageInfo> { registerUseInfo };
            }
        }

        #region 属性

        /// <summary>
        /// Gets or sets the connect object.
        /// </summary>
        public Guid ConnectObject
        {
            get
            {
                return this.connectObject;
            }

            set
            {
                // Only this setter and the ones for Block's name and activation raise a change
                // notice. Other setters here change state silently, so bound views do not refresh
                // on them.
                this.connectObject = value;
                RaisePropertyChanged("ConnectObject");
            }
        }

        /// <summary>
        /// Gets or sets the comment list.
        /// </summary>
        public ObservableCollection<Comment> CommentList
        {
            get
            {
                return this.commentList;
            }

            // Replacing the collection does not move the owner handler over to the new one.
            // Comments added to the new collection keep whatever owner they had.
            set
            {
                this.commentList = value;
            }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public Tag.Type.BaseType Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Gets or sets the expression.
        /// </summary>
        public string Expression
        {
            get
            {
                return this.expression;
            }

            set
            {
                this.expression = value;
            }
        }

        /// <summary>
        /// Gets or sets the execution order id.
        /// </summary>
        public int ExecutionOrderId
        {
            get
            {
                return this.executionOrderId;
            }

            set
            {
                this.executionOrderId = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether negated.
        /// </summary>
        public bool Negated
        {
            get
            {
                return this.negated;
            }

            set
            {
                this.negated = value;
            }
        }

        /// <summary>
        /// Gets or sets the edge modifier.
        /// </summary>
        public EdgeModifierType EdgeModifier
        {
            get
            {
                return this.edgeModifier;
            }

            set
            {
                this.edgeModifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the storage modifier.
        /// </summary>
        public StorageModifierType StorageModifier
        {
            get
            {
                return this.storageModifier;
            }

            set
            {
                this.storageModifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        public ConnectionPointIn ConnectionIn
        {
            get
            {
                return this.connectionIn;
            }

            set
            {
                this.connectionIn = value;
            }
        }

        #endregion

        /// <summary>
        /// The deep copy.
        /// </summary>
        /// <returns>
        /// The <see cref="OutVariable"/>.
        /// </returns>
        public OutVariable DeepCopy()
        {
            return new OutVariable(this);
        }

        /// <summary>
        /// Append Xml information
        /// </summary>
        /// <param name="source">parent Xml Node</param>
        public override void AppendXml(XElement source)
        {
            // The element is built in full and added to the parent last, so the parent never holds
            // a half-written variable.
            XElement varElement = new XElement(PLCopenXMLTag.OutVariable);

            // Base attributes are written first so that they come before this element's own
            // attributes and children.
            this.AppendBaseGraphObjectXmlInfo(varElement);

            // add out variable information
            varElement.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(this.negated).ToLower()));

            // Enum values are written by member name, not by number.
            varElement.Add(new XAttribute(PLCopenXMLTag.Edge, Convert.ToString(this.edgeModifier)));

            varElement.Add(new XAttribute(PLCopenXMLTag.Storage, Convert.ToString(this.storageModifier)));
            // The connect object is written as a Guid string under an attribute named "test". It
            // is written even when it is Guid.Empty.
            varElement.Add(new XAttribute("test", this.connectObject));

            // The connection point is optional. When it is null, no connection child is written.
            if (this.connectionIn != null)
            {
                this.connectionIn.AppendXml(varElement);
            }

            // add out variable comment collection information
            if (this.commentList.Count != 0)
            {
                // The comments wrapper is written only when there is at least one comment, so an
                // empty list leaves no element behind.
                XElement commentListElement = new XElement(PLCopenXMLTag.Comments);
                foreach (Comment comment in this.commentList)
                {
                    comment.AppendXml(commentListElement);
                }

                varElement.Add(commentListElement);
            }

            // The expression element is always written, even for an empty expression. It comes
            // after the connection and comments.
            XElement expressionElement = new XElement(PLCopenXMLTag.Expression);
            expressionElement.Add(this.expression);
            varElement.Add(expressionElement);
            source.Add(varElement);
        }

        /// <summary>
        /// Parse Xml information
        /// </summary>
        /// <param name="source">Parent Xml Node</param>
        public override void ParseXml(XElement source)
        {

        }

        /// <summary>
        /// The comment collection changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CommentCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled. Removed or replaced comments keep this variable as their owner.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Comment comment in e.NewItems)
                {
                    comment.Owner = this;
                }
            }
        }
    }
}
