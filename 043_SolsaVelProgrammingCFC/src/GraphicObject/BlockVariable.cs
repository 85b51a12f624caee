/*
 * Abstract base for a block pin. It holds the formal parameter name, negation, edge and storage
 * modifiers, accepted data types, comments, connected pins and optional connection points, and
 * raises property-change notifications through PropertyObservable. Negation and the modifiers are
 * gated by CanSetNegated, which AddPinType recomputes from the first type in the list; turning it
 * off clears all three. A handler on the comment collection points each added Comment back to this
 * pin as Owner, and the copy constructor restores that link for copied comments. AppendXml writes
 * the whole pin as a PLCopen Variable element, and subclasses may override it.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml.Linq;
    using Command;
    using Common.Utility;

    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag.Type;

    using Newtonsoft.Json;

    /// <summary>
    /// The debugger shows each pin as "Var" followed by its GlobalId, through the private
    /// DebuggerDisplay property.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public abstract class BlockVariable : PropertyObservable, IXMLObject, IGraphObjWithComment, IPinBase, INotifyPropertyChanged, IPinCanSetNegated
    {
        private bool negated;
        private bool canSetNegated;
        private EdgeModifierType edgeModifier;
        private StorageModifierType storageModifier;
        private bool hidden;

        private string formalParameter = string.Empty;
        /// <summary>
        /// Each new instance gets a fresh random id, which the GlobalId setter or a subclass
        /// ParseXml can overwrite.
        /// </summary>
        private Guid globalId = Guid.NewGuid();
        private string classType = string.Empty;

        private List<BaseType> typeList = new List<BaseType>();
        private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();

        /// <summary>
        /// Pins attached to this one; in BlockOutVariable its change events drive the
        /// execution-order renumbering.
        /// </summary>
        private ObservableCollectionEx<IPinBase> connectionList =
            new ObservableCollectionEx<IPinBase>();

        private string pinComment = string.Empty;

        private ConnectionPointIn connectionIn;
        private ConnectionPointOut connectionOut;

        private Block _parentBlock;

        /// <summary>
        /// Context passed on to comments that subclasses create for this pin; the parameterless
        /// constructor leaves it unset, and ProjectModiied can assign it.
        /// </summary>
        protected ProgramModified pProgramModified;

        [JsonConstructor]
        public BlockVariable()
        {
            this.commentList.CollectionChanged += CommentCollectionChanged;
        }

        public BlockVariable(ProgramModified projectModified)
        {
            this.commentList.CollectionChanged += CommentCollectionChanged;
            this.pProgramModified = projectModified;
        }

        protected BlockVariable(string formalParameter, ProgramModified projectModified)
        {
            this.formalParameter = formalParameter;
            this.commentList.CollectionChanged += CommentCollectionChanged;
            this.pProgramModified = projectModified;
        }

        /// <summary>
        /// Copies the name, negation and modifiers and deep-copies the types and comments, so edits
        /// to the copy leave the source untouched. GlobalId, connections, connection points, parent
        /// block, ClassType, PinComment, PinDirection, IsLabelPin and CanSetNegated are not copied
        /// and keep their initial values.
        /// </summary>
        protected BlockVariable(BlockVariable copy)
        {
            formalParameter = copy.formalParameter;
            negated = copy.negated;
            edgeModifier = copy.edgeModifier;
            storageModifier = copy.storageModifier;
            hidden = copy.hidden;

            var typeList = copy.typeList.Select(type => type.DeepCopy()).ToList();
            this.typeList = new List<BaseType>(typeList);

            var commentList = copy.commentList.Select(comment => comment.DeepCopy()).ToList();
            // The new collection needs its own handler. Owner of the copied comments is set
            // here, since handing items to the constructor raises no Add event.
            this.commentList = new ObservableCollection<Comment>(commentList);
            foreach (var comment in this.commentList)
                comment.Owner = this;
            this.commentList.CollectionChanged += CommentCollectionChanged;

            pProgramModified = copy.pProgramModified;
        }

        public Block ParentBlock
        {
            get => this._parentBlock;
            set => this._parentBlock = value;
        }

        public ObservableCollection<Comment> CommentList
        {
            get => this.commentList;
            set => this.commentList = value;
        }

        public ObservableCollectionEx<IPinBase> ConnectionList
        {
            get => this.connectionList;
            set => this.connectionList = value;
        }

        public Guid GlobalId
        {
            get => this.globalId;
            set => this.globalId = value;
        }

        public string FormalParameter
        {
            get => formalParameter;
            set
            {
                if (formalParameter == value)
                    return;
                formalParameter = value;
                OnPropertyChanged(nameof(FormalParameter));
            }
        }

        public bool Negated
        {
            get => negated;
            set
            {
                if (negated.Equals(value))
                    return;
                negated = value;
                OnPropertyChanged(nameof(Negated));
            }
        }

        public bool CanSetNegated
        {
            get => canSetNegated;
            set
            {
                if (canSetNegated.Equals(value))
                    return;
                canSetNegated = value;
                // Turning this off clears Negated and both modifiers through their setters, so
                // each raises its own change notification before CanSetNegated's does.
                if (!value)
                {
                    Negated = false;
                    EdgeModifier = EdgeModifierType.none;
                    StorageModifier = StorageModifierType.none;

                }
                OnPropertyChanged(nameof(CanSetNegated));
            }
        }

        public EdgeModifierType EdgeModifier
        {
            get => edgeModifier;
            set
            {
                if (edgeModifier.Equals(value))
                    return;
                edgeModifier = value;
                OnPropertyChanged(nameof(EdgeModifier));
            }
        }

        public StorageModifierType StorageModifier
        {
            get => storageModifier;
            set
            {
                if (storageModifier.Equals(value))
                    return;
                storageModifier = value;
                OnPropertyChanged(nameof(StorageModifier));
            }
        }

        public IEnumerable<BaseType> TypeList => typeList;

        public string ClassType
        {
            get => classType;
            set
            {
                if (classType.Equals(value))
                    return;
                classType = value;
                OnPropertyChanged(nameof(ClassType));
            }
        }

        public bool Hidden
        {
            get => hidden;
            set
            {
                // Unlike the other setters, this one raises the notification even when the value
                // is unchanged.
                hidden = value;
                OnPropertyChanged(nameof(Hidden));
            }
        }

        public ConnectionPointIn ConnectionIn
        {
            get => connectionIn;
            set => connectionIn = value;
        }
        public ConnectionPointOut ConnectionOut
        {
            get => connectionOut;
            set => connectionOut = value;
        }
        public PinDirection PinDirection { get; set; }

        #region IBaseGraphObject

        /// <summary>
        /// Both views return the parent block, so a pin without a ParentBlock has neither.
        /// </summary>
        public BaseGraphObject Parent => this._parentBlock;
        public IFBDObject FBDObject => this._parentBlock;

        #endregion

        public ProgramModified ProjectModiied
        {
            get => this.pProgramModified;
            set => this.pProgramModified = value;
        }
        public string PinComment
        {
            get => this.pinComment;
            set
            {
                if (this.pinComment == value) return;
                this.pinComment = value;
                this.OnPropertyChanged(nameof(this.PinComment));
            }
        }
        public bool IsLabelPin { get; set; }

        /// <summary>
        /// Upper-casing makes the match case-insensitive, so "en", "En" and "EN" all count as the
        /// enable pin.
        /// </summary>
        public bool IsEnPin => this.FormalParameter.ToUpper().Equals("EN");
        public bool IsEnoPin => this.FormalParameter.ToUpper().Equals("ENO");

        #region IXmlObject
        public virtual void AppendXml(XElement source)
        {
            XElement xe = new XElement(PLCopenXMLTag.Variable);
            xe.Add(new XAttribute(PLCopenXMLTag.FormalParameter, formalParameter));
            // Negated is written as "True" or "False" and both modifiers by enum name; connection
            // points follow the comments as child elements when they are set.
            xe.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(negated)));
            xe.Add(new XAttribute(PLCopenXMLTag.Edge, Convert.ToString(edgeModifier)));
            xe.Add(new XAttribute(PLCopenXMLTag.Storage, Convert.ToString(storageModifier)));
            if (BaseObjectSettings.IsSaveXmlUseGlobalId)
            {
                xe.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(globalId)));
            }

            if (this.commentList.Count != 0)
            {
                XElement comments = new XElement(PLCopenXMLTag.Comments);
                foreach (var comment in this.commentList)
                {
                    comment.AppendXml(comments);
                }

                xe.Add(comments);
            }

            if (connectionIn != null)
            {
                connectionIn.AppendXml(xe);
            }
            if (connectionOut != null)
            {
                connectionOut.AppendXml(xe);
            }

            source.Add(xe);
        }

        public virtual void ParseXml(XElement source)
        {
        }
        #endregion

        /// <summary>
        /// Clearing does not change CanSetNegated, which is recomputed only by the next AddPinType.
        /// </summary>
        public void ClearPinType()
        {
            typeList.Clear();
        }

        public void AddPinType(BaseType type)
        {
            typeList.Add(type);
            // The result follows the first type in the list, not the one just added: adding a
            // non-BOOL type and then a BOOL type leaves it false. It is true only when the first
            // type's text parses to ElementaryDataType.BOOL, and setting it false also clears
            // Negated and the modifiers.
            CanSetNegated = Enum.TryParse(typeList.FirstOrDefault().ToString(),
                                          out ElementaryDataType gg) &&
                            gg.Equals(ElementaryDataType.BOOL);
        }

        private void CommentCollectionChanged(
            object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add sets Owner; removed comments keep their Owner, and Replace or Reset events
            // leave ownership as it is.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                    ((Comment)item).Owner = this;
            }
        }

        #region DebuggerDisplay

        private string DebuggerDisplay => string.Format("Var {0}", this.GlobalId);
        #endregion
    }
}
