/*
 * Holds the state shared by block input, output and in-out variables: formal parameter, modifiers,
 * type, comments and optional connection points. It writes that state as a PLCopen-style variable
 * element. Comments live in an observable list, and each Add event sets the new comment's Owner to
 * this variable. The copy constructor duplicates the type and the comments, but it gets a fresh
 * global id from the field initializer and leaves the parent block and both connections unset.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public abstract class BlockVariable : ViewModelBase, IXMLObject, IGraphObjWithComment
    {
        /// <summary>
        /// Both constructors attach the handler, so comments added later receive this variable as
        /// their Owner.
        /// </summary>
        protected BlockVariable(string formalParameter)
        {
            this.formalParameter = formalParameter;
            CommentList.CollectionChanged += CommentCollectionChanged;
        }

        protected BlockVariable(BlockVariable copy)
        {
            formalParameter = copy.formalParameter;
            negated = copy.negated;
            edgeModifier = copy.edgeModifier;
            storageModifier = copy.storageModifier;
            hidden = copy.hidden;
            // A null Type stays null in the copy; otherwise the copy gets its own BaseType
            // instance from DeepCopy.
            if(copy.type != null)
            {
                type = copy.type.DeepCopy();
            }
            // Each comment is deep-copied and given this copy as Owner by hand, because an
            // ObservableCollection built from a list raises no Add events for its initial items.
            List<Comment> list = copy.commentList.Select(comment => comment.DeepCopy()).ToList();
            list.ForEach(comment => comment.Owner = this);
            commentList = new ObservableCollection<Common.Comment>(list);
            // The handler is attached only after the collection is filled, so the copied comments
            // get this copy as owner above.
            CommentList.CollectionChanged += CommentCollectionChanged;
        }

        private Block parentBlock;
        public Block ParentBlock
        {
            get { return parentBlock; }
            set
            {
                this.parentBlock = value;
            }
        }

        /// <summary>
        /// Each constructor attaches its handler to whichever collection this field holds when that
        /// constructor ends.
        /// </summary>
        private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();
        /// <summary>
        /// Get value of variable comment list.
        /// </summary>
        public ObservableCollection<Comment> CommentList
        {
            get { return commentList; }
            set
            {
                commentList = value;
            }
        }

        /// <summary>
        /// Each instance draws a new random id when it is created; the copy constructor does not
        /// copy it, so a copy never shares its source's id.
        /// </summary>
        private Guid globalId = Guid.NewGuid();
        /// <summary>
        /// Get or set value of global id.
        /// </summary>
        public Guid GlobalId
        {
            get { return globalId; }
            set
            {
                globalId = value;
            }
        }

        private BaseType type;
        /// <summary>
        /// Get or set value of type that the block var belongs to.
        /// </summary>
        public BaseType Type
        {
            get { return this.type; }
            set
            {
                this.type = value;
                RaisePropertyChanged("Type");
            }
        }

        private string formalParameter = string.Empty;
        /// <summary>
        /// Get or set value of formal parameter.
        /// </summary>
        public string FormalParameter
        {
            get { return formalParameter; }
            set
            {
                this.formalParameter = value;
                RaisePropertyChanged("FormalParameter");
            }
        }

        private bool negated;
        /// <summary>
        /// Get or set value of negate flag.
        /// </summary>
        public bool Negated
        {
            get { return negated; }
            set
            {
                negated = value;
                RaisePropertyChanged("Negated");
            }
        }

        private EdgeModifierType edgeModifier;
        /// <summary>
        /// Get or set value of edge modifier.
        /// </summary>
        public EdgeModifierType EdgeModifier
        {
            get { return edgeModifier; }
            set
            {
                edgeModifier = value;
                RaisePropertyChanged("EdgeModifier");
            }
        }

        private StorageModifierType storageModifier;
        /// <summary>
        /// Get or set value of storage modifier.
        /// </summary>
        public StorageModifierType StorageModifier
        {
            get { return storageModifier; }
            set
            {
                storageModifier = value;
                RaisePropertyChanged("StorageModifier");
            }
        }

        private bool hidden;
        /// <summary>
        /// Get or set value of hide flag for ST.
        /// </summary>
        public bool Hidden
        {
            get { return hidden; }
            set
            {
                this.hidden = value;
                RaisePropertyChanged("Hidden");
            }
        }

        /// <summary>
        /// ConnectionIn and ConnectionOut raise no change notification when set, unlike the
        /// modifier and flag properties.
        /// </summary>
        private ConnectionPointIn connectionIn;
        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }

        private ConnectionPointOut connectionOut;
        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        /// <summary>
        /// Writes one variable element with its attributes first, then a comments child only when
        /// comments exist, then the connection points, and finally adds it to source.
        /// Convert.ToString turns the bool flag into "True" or "False", turns the enum modifiers
        /// into their member names, and writes the id as hyphenated Guid text.
        /// </summary>
        public virtual void AppendXml(XElement source)
        {
            XElement inVarElement = new XElement(PLCopenXMLTag.Variable);
            inVarElement.Add(new XAttribute(PLCopenXMLTag.FormalParameter, formalParameter));
            inVarElement.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(negated)));
            inVarElement.Add(new XAttribute(PLCopenXMLTag.Edge, Convert.ToString(edgeModifier)));
            inVarElement.Add(new XAttribute(PLCopenXMLTag.Storage, Convert.ToString(storageModifier)));
            inVarElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(globalId)));

            //Comment
            if (commentList.Count != 0)
            {
                // An empty comment list produces no comments element at all, rather than an empty
                // one.
                XElement commentsElement = new XElement(PLCopenXMLTag.Comments);
                foreach (var comment in commentList)
                {
                    comment.AppendXml(commentsElement);
                }
                inVarElement.Add(commentsElement);
            }

            if (connectionIn != null)
                connectionIn.AppendXml(inVarElement);

            if (connectionOut != null)
                connectionOut.AppendXml(inVarElement);

            source.Add(inVarElement);
        }

        public void ParseXml(XElement source)
        {

        }

        /// <summary>
        /// Only Add actions are handled; removing, replacing or resetting comments leaves their
        /// Owner values as they are.
        /// </summary>
        private void CommentCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var comment in e.NewItems)
                    {
                        ((Comment)comment).Owner = this;
                    }
                    break;
            }
        }
    }
}
