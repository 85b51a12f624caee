/*
 * Models an input-variable node of a CFC diagram. It holds an expression text, negation, edge and
 * storage modifiers, monitoring flags, a pin type and two comment lists, and acts as its own
 * single output pin. Property setters do nothing when the value is unchanged and otherwise raise a
 * property-change notification; Expression also tells the shared ProgramModified object that data
 * changed. AppendXml and ParseXml write and read the node as one XML element. Handlers on both
 * comment collections set each added comment's Owner to this node, so comments must be added
 * through the collections after the handlers are attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.MultiLanguage;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.Xml;
using Newtonsoft.Json;
using IPinBase = SolsaVel.Programming.CFC.GraphicObject.IPinBase;

namespace SolsaVel.Programming.CFC.GraphicObject
{
    /// <summary>
    /// The node is its own output pin: Parent and FBDObject return this, and PinDirection is always
    /// Right_OutPin.
    /// </summary>
    public class InVariable : BaseGraphObject, IFBDObject, IGraphObjWithComment, IPinBase, IOutPinBase, IPinCanSetNegated, IPinDrawRectangleType
    {
        /// <summary>
        /// Forced back to false whenever CanSetNegated is switched off.
        /// </summary>
        private bool negated = false;

        private bool canSetNegated;

        private MonitorAttribute canSetValue;

        private MonitorAttribute canSetOnOff;

        private string className = String.Empty;

        private EdgeModifierType edgeModifier;

        private StorageModifierType storageModifier;

        private string expression = String.Empty;

        private ExpressionDef expressionDefine;

        private string symbolComment = String.Empty;

        private string devName = String.Empty;

        private string realdevName = String.Empty;

        private string devComment = String.Empty;

        private DrawRectangleType drawRectType;

        private ConnectionPointOut connectionOut;

        /// <summary>
        /// AddPinType keeps this at zero or one entry; the copy constructor copies whatever the
        /// source holds.
        /// </summary>
        private List<PelreLin.DranoVel.Tag.Type.BaseType> typeList = new List<PelreLin.DranoVel.Tag.Type.BaseType>();

        private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();

        private ObservableCollection<Comment> connectorCommentList = new ObservableCollection<Comment>();

        /// <summary>
        /// Pins wired to this node's output; ConnectPinTypeList gathers their types.
        /// </summary>
        private ObservableCollectionEx<IPinBase> connectionList = new ObservableCollectionEx<IPinBase>();

        /// <summary>
        /// May be null, for example after the parameterless constructor, so every use must tolerate
        /// null; it is also handed to comments created in ParseXml.
        /// </summary>
        private ProgramModified pProgramModified;

        /// <summary>
        /// Monitor radiobutton and textbox Graphic Pos
        /// </summary>
        public Position MoniGraphicPos { get; set; } = new Position(-100, -100);

        #region  Class - Constructor


        /// <summary>
        /// Used by Json.NET deserialization. No ProgramModified is set here, so Expression changes
        /// send no data-changed notice until ProjectModiied is assigned.
        /// </summary>
        [JsonConstructor]
        public InVariable()
        {
            this.Height = 16;
            RegisterEvent();
        }

        public InVariable(ProgramModified projectModified)
        {
            this.Height = 16;
            this.pProgramModified = projectModified;
            RegisterEvent();
        }

        public InVariable(int localId, ProgramModified projectModified)
        {
            this.Height = 16;
            this.pProgramModified = projectModified;
            this.LocalId = localId;
            RegisterEvent();
        }

        /// <summary>
        /// Detaches the handlers from whichever collections the fields hold when the finalizer
        /// runs.
        /// </summary>
        ~InVariable()
        {
            UnRegisterEvent();
        }

        /// <summary>
        /// Position, types and comments are deep-copied; fields not assigned here (OutPinId,
        /// LocalId, class and device names, symbol and device comments, monitor flags,
        /// CanSetNegated, connections, ConnectionOut, DrawRectType) keep their defaults in the
        /// copy.
        /// </summary>
        public InVariable(InVariable copy)
        {
            this.Height = copy.Height;
            this.Width = copy.Width;
            this.GraphPosition = copy.GraphPosition.DeepCopy();
            this.negated = copy.negated;
            this.edgeModifier = copy.edgeModifier;
            this.storageModifier = copy.storageModifier;
            this.expression = copy.expression;
            this.expressionDefine = copy.expressionDefine;
            List<PelreLin.DranoVel.Tag.Type.BaseType> list = copy.typeList.Select(type => type.DeepCopy()).ToList();
            this.typeList = new List<PelreLin.DranoVel.Tag.Type.BaseType>(list);
            List<Comment> comments = copy.commentList.Select(comment => comment.DeepCopy()).ToList();
            this.commentList = new ObservableCollection<Comment>(comments);
            // The copy constructor does not call RegisterEvent, so the handlers are attached here
            // on the fresh collections. The comments passed in raise no Add event, so their Owner
            // is set here.
            comments.ForEach(comment => comment.Owner = this);
            this.commentList.CollectionChanged += Comment_CollectionChanged;
            List<Comment> connectorComments = copy.connectorCommentList.Select(comment => comment.DeepCopy()).ToList();
            this.connectorCommentList = new ObservableCollection<Comment>(connectorComments);
            connectorComments.ForEach(comment => comment.Owner = this);
            this.connectorCommentList.CollectionChanged += ConnectorComment_CollectionChanged;
            this.pProgramModified = copy.pProgramModified;
        }
        #endregion



        #region public properties

        public int OutPinId { get; set; }

        /// <summary>
        /// Assigning a new collection does not move the Owner handler, so comments later added to
        /// the new collection get no Owner from this class.
        /// </summary>
        public ObservableCollection<Comment> CommentList
        {
            get { return this.commentList; }
            set { this.commentList = value; }
        }

        public ObservableCollection<Comment> ConnectorCommentList
        {
            get { return this.connectorCommentList; }
            set { this.connectorCommentList = value; }
        }

        public ObservableCollectionEx<IPinBase> ConnectionList
        {
            get { return this.connectionList; }
            set { this.connectionList = value; }
        }

        public IEnumerable<PelreLin.DranoVel.Tag.Type.BaseType> TypeList
        {
            get { return this.typeList; }
        }

        /// <summary>
        /// Builds the union of the TypeList of every connected pin, with duplicates removed by
        /// default equality. Example: pins with types [A] and [A, B] yield [A, B]; no connections
        /// yield an empty sequence.
        /// </summary>
        public IEnumerable<PelreLin.DranoVel.Tag.Type.BaseType> ConnectPinTypeList
        {
            get
            {
                List<PelreLin.DranoVel.Tag.Type.BaseType> list = new List<PelreLin.DranoVel.Tag.Type.BaseType>();
                foreach (IPinBase pin in this.connectionList)
                {
                    list.AddRange(pin.TypeList);
                }
                return list.Distinct();
            }
        }

        /// <summary>
        /// Besides PropertyChanged, a real change sends a rename-expression action to
        /// ProgramModified if one is set. ParseXml writes the field directly, so loading raises
        /// neither.
        /// </summary>
        public string Expression
        {
            get
            {
                return this.expression;
            }
            set
            {
                if (this.expression == value)
                {
                    return;
                }
                this.expression = value;
                this.OnPropertyChanged("Expression");
                this.pProgramModified?.InformApplicationDataChanged(new DataChangedAction.CfcRenameSelectedVariableExpressionAction());
            }
        }

        public string ClassName
        {
            get
            {
                return this.className;
            }
            set
            {
                if (this.className == value)
                {
                    return;
                }
                this.className = value;
                this.OnPropertyChanged("ClassName");
            }
        }

        public string SymbolComment
        {
            get
            {
                return this.symbolComment;
            }
            set
            {
                if (this.symbolComment == value)
                {
                    return;
                }
                this.symbolComment = value;
                this.OnPropertyChanged("SymbolComment");
            }
        }

        public string DevName
        {
            get
            {
                return this.devName;
            }
            set
            {
                if (this.devName == value)
                {
                    return;
                }
                this.devName = value;
                this.OnPropertyChanged("DevName");
            }
        }

        /// <summary>
        /// The getter returns the stored text upper-cased, but the setter compares against the raw
        /// stored text and raises no PropertyChanged. Example: after setting "x0" the getter
        /// returns "X0", and setting "X0" then counts as a change and stores it.
        /// </summary>
        public string RealDevName
        {
            get
            {
                return this.realdevName.ToUpper();
            }
            set
            {
                if (this.realdevName == value)
                {
                    return;
                }
                this.realdevName = value;
            }
        }

        public string DevComment
        {
            get
            {
                return this.devComment;
            }
            set
            {
                if (this.devComment == value)
                {
                    return;
                }
                this.devComment = value;
                this.OnPropertyChanged("DevComment");
            }
        }

        public bool Negated
        {
            get { return this.negated; }
            set
            {
                if (this.negated.Equals(value))
                {
                    return;
                }

                this.negated = value;
                this.OnPropertyChanged("Negated");
            }
        }

        /// <summary>
        /// Switching this off first forces Negated to false, so the Negated notification is raised
        /// before the CanSetNegated one.
        /// </summary>
        public bool CanSetNegated
        {
            get { return this.canSetNegated; }
            set
            {
                if (this.canSetNegated.Equals(value))
                {
                    return;
                }

                this.canSetNegated = value;

                if (!value)
                {
                    this.Negated = false;
                }

                this.OnPropertyChanged("CanSetNegated");
            }
        }

        public MonitorAttribute CanSetOnOff
        {
            get { return this.canSetOnOff; }
            set
            {
                if (this.canSetOnOff.Equals(value))
                {
                    return;
                }

                this.canSetOnOff = value;
                this.OnPropertyChanged("CanSetOnOff");
            }
        }

        public MonitorAttribute CanSetValue
        {
            get { return this.canSetValue; }
            set
            {
                if (this.canSetValue.Equals(value))
                {
                    return;
                }

                this.canSetValue = value;
                this.OnPropertyChanged("CanSetValue");
            }
        }

        public EdgeModifierType EdgeModifier
        {
            get
            {
                return this.edgeModifier;
            }
            set
            {
                if (this.edgeModifier.Equals(value))
                {
                    return;
                }
                this.edgeModifier = value;
                this.OnPropertyChanged("EdgeModifier");
            }
        }

        public StorageModifierType StorageModifier
        {
            get { return this.storageModifier; }
            set
            {
                if (this.storageModifier.Equals(value))
                {
                    return;
                }

                this.storageModifier = value;
                this.OnPropertyChanged("StorageModifier");
            }
        }

        public ExpressionDef ExpressionDefine
        {
            get { return this.expressionDefine; }
            set
            {
                if (this.expressionDefine.Equals(value))
                {
                    return;
                }
                this.expressionDefine = value;
                this.OnPropertyChanged("ExpressionDefine");
            }
        }
        #endregion



        #region IDrawRectangleType, IConnectPoint, IFBDObject Members
        public DrawRectangleType DrawRectType
        {
            get { return this.drawRectType; }
            set { this.drawRectType = value; }
        }

        public ConnectionPointOut ConnectionOut
        {
            get { return this.connectionOut; }
            set { this.connectionOut = value; }
        }

        /// <summary>
        /// Fixed; this node only ever offers an output pin on its right side.
        /// </summary>
        public PinDirection PinDirection
        {
            get { return PinDirection.Right_OutPin; }
        }

        public BaseGraphObject Parent
        {
            get { return this; }
        }

        public IFBDObject FBDObject
        {
            get { return this; }
        }

        /// <summary>
        /// Gets or sets the same ProgramModified object used for change notices and for comments
        /// created while parsing.
        /// </summary>
        public ProgramModified ProjectModiied
        {
            get { return this.pProgramModified; }
            set
            {
                pProgramModified = value;
            }
        }

        #endregion


        #region public mwthods
        public InVariable DeepCopy()
        {
            return new InVariable(this);
        }

        /// <summary>
        /// Replaces rather than appends: the list is cleared first, so passing null leaves the node
        /// with no type.
        /// </summary>
        public void AddPinType(PelreLin.DranoVel.Tag.Type.BaseType type)
        {
            this.typeList.Clear();
            if (type != null)
            {
                this.typeList.Add(type);
            }
        }

        /// <summary>
        /// Writes one element with negated as "true" or "false" (the bool's text lower-cased), edge
        /// and storage as enum member names, and OutPinId in decimal. Comment blocks appear only
        /// when their list is non-empty; the Expression element is always written, even when empty.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.InVariable);
            AppendBaseGraphObjectXmlInfo(element);
            element.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(this.negated).ToLower()));
            element.Add(new XAttribute(PLCopenXMLTag.Edge, this.edgeModifier.ToString()));
            element.Add(new XAttribute(PLCopenXMLTag.Storage, this.storageModifier.ToString()));
            element.Add(new XAttribute(PLCopenXMLTag.OutPinId, Convert.ToString(this.OutPinId)));

            if (this.commentList.Count != 0)
            {
                XElement comment = new XElement(PLCopenXMLTag.Comments);
                // LocalId is renumbered from 0 in list order, so three comments get 0, 1 and 2;
                // IndexOf returns the first match, so a Comment object listed twice gets the lower
                // index both times.
                foreach (Comment lo in this.commentList)
                {
                    //因為變動Comment Collection的時候沒有針對他內部的LocalId做更改，所以在此補上
                    lo.LocalId = this.commentList.IndexOf(lo);
                    lo.AppendXml(comment);
                }
                element.Add(comment);
            }

            if (this.connectorCommentList.Count != 0)
            {
                // Connector comments are nested as Connector, then Comments, then one child per
                // comment, which is the shape ParseXml reads back.
                XElement connector = new XElement(PLCopenXMLTag.Connector);
                XElement comment = new XElement(PLCopenXMLTag.Comments);
                connector.Add(comment);
                foreach (Comment lo in this.connectorCommentList)
                {
                    // Same renumbering as for the main comment list, counted within this list
                    // only.
                    lo.LocalId = this.connectorCommentList.IndexOf(lo);
                    lo.AppendXml(comment);
                }
                element.Add(connector);
            }

            XElement expression = new XElement(PLCopenXMLTag.Expression);
            expression.Add(this.expression);
            element.Add(expression);

            source.Add(element);
        }

        /// <summary>
        /// Attributes go through the property setters, so changed values raise PropertyChanged;
        /// missing attributes leave current values. Parsed comments are appended to the existing
        /// lists without clearing them, so parsing twice into one object duplicates them.
        /// </summary>
        public override void ParseXml(XElement source)
        {
            this.ParseBaseGraphicObjectXmlInfo(source);
            XAttribute negated = source.Attribute(PLCopenXMLTag.Negated);
            if (negated != null)
            {
                bool result;

                // If the text is not a valid bool, TryParse yields false and Negated is set to
                // false.
                bool.TryParse(negated.Value, out result);
                this.Negated = result;
            }
            XAttribute edgeModifier = source.Attribute(PLCopenXMLTag.Edge);
            if (edgeModifier != null)
            {
                EdgeModifierType mode;

                // An unrecognised name makes TryParse yield the enum's zero value, which is still
                // assigned.
                Enum.TryParse(edgeModifier.Value, out mode);
                this.EdgeModifier = mode;
            }
            XAttribute storageModifier = source.Attribute(PLCopenXMLTag.Storage);
            if (storageModifier != null)
            {
                StorageModifierType mode;
                Enum.TryParse(storageModifier.Value, out mode);
                this.StorageModifier = mode;
            }
            XAttribute outputPinFormalParameterId = source.Attribute(PLCopenXMLTag.OutPinId);
            if (outputPinFormalParameterId != null)
            {
                int id;

                // Non-numeric text yields 0, which becomes the OutPinId.
                int.TryParse(outputPinFormalParameterId.Value, out id);
                this.OutPinId = id;
            }


            foreach (XElement childElement in source.Elements())
            {
                if (childElement.Name.LocalName.Equals(PLCopenXMLTag.Comments))
                {
                    foreach (XElement element in childElement.Elements())
                    {
                        // Each comment starts with LocalId 0; adding it to CommentList fires the
                        // handler that sets its Owner to this node.
                        Comment comment = new Comment(0, this.pProgramModified);
                        comment.ParseXml(element);
                        this.CommentList.Add(comment);
                    }
                }
                else if (childElement.Name.LocalName.Equals(PLCopenXMLTag.Connector))
                {
                    // Only the Comments child of the connector is read; a connector element
                    // without one adds nothing.
                    XElement comments = childElement.Element(PLCopenXMLTag.Comments);
                    if (comments != null && comments.Name.LocalName.Equals(PLCopenXMLTag.Comments))
                    {
                        foreach (XElement element in comments.Elements())
                        {
                            Comment comment = new Comment(0, this.pProgramModified);
                            comment.ParseXml(element);
                            this.connectorCommentList.Add(comment);
                        }
                    }
                }
                else if (childElement.Name.LocalName.Equals(PLCopenXMLTag.Expression))
                {
                    // Written to the field, so no PropertyChanged and no data-changed notice is
                    // raised during load.
                    this.expression = childElement.Value;
                }
            }
        }
        #endregion



        #region Registered event (for CollectionChanged)

        /// <summary>
        /// Hooks the handlers onto the collections the fields hold at that moment; the three
        /// non-copy constructors call it, and the copy constructor attaches them itself.
        /// </summary>
        private void RegisterEvent()
        {
            this.commentList.CollectionChanged += Comment_CollectionChanged;
            this.connectorCommentList.CollectionChanged += ConnectorComment_CollectionChanged;
        }

        private void UnRegisterEvent()
        {
            this.commentList.CollectionChanged -= Comment_CollectionChanged;
            this.connectorCommentList.CollectionChanged -= ConnectorComment_CollectionChanged;
        }

        /// <summary>
        /// Only Add assigns Owner. Removed comments keep this node as Owner, and Replace or Reset
        /// actions are not handled, so a replacing item gets no Owner here.
        /// </summary>
        private void Comment_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (Comment tempComment in e.NewItems)
                    {
                        tempComment.Owner = this;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    break;
            }
        }

        /// <summary>
        /// Mirrors Comment_CollectionChanged for the connector comment list, with the same Add-only
        /// behaviour.
        /// </summary>
        private void ConnectorComment_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (Comment tempComment in e.NewItems)
                    {
                        tempComment.Owner = this;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    break;
            }
        }

        #endregion
    }
}
