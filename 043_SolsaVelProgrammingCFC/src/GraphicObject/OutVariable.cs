/*
 * Models an output variable in a CFC diagram: a graphic object that is also its own input pin,
 * carrying an expression, a type list, edge and storage modifiers, monitoring capabilities and two
 * comment collections. Property setters skip equal values and raise PropertyChanged, and the
 * Expression setter also reports a CfcRenameSelectedVariableExpressionAction to the attached
 * ProgramModified, if there is one. Both comment collections are watched so that each comment
 * added is given this object as its Owner, which every constructor sets up. AppendXml writes the
 * attributes, comments, connector comments and expression into one element, and ParseXml reads
 * that element back, adding comments through Add so the ownership hook runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.DataChangedAction;
using PelreLin.Component.Common.Utils;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;
using Newtonsoft.Json;

namespace SolsaVel.Programming.CFC.GraphicObject
{
    public class OutVariable : BaseGraphObject, IFBDObject, IGraphObjWithComment, IPinBase, IInPinBase, IGraphObjWithMonitoringRect, IPinCanSetNegated, IPinCanSeOrReset, IPinDrawRectangleType
    {
        #region Private Fields
        /// <summary>
        /// Stays -1 until an order is assigned, and AppendXml writes it as it is, so an unordered
        /// variable is saved with the value -1.
        /// </summary>
        private int executionOrderId = -1;
        private bool negated = false;
        private bool canSetOrReset = false;
        private bool canSetNegated = false;
        private MonitorAttribute canSetValue;
        private MonitorAttribute canSetOnOff;
        private EdgeModifierType edgeModifier;
        private StorageModifierType storageModifier;
        private ExpressionDef expressionDefine;
        private string expression = string.Empty;
        private DrawRectangleType drawRectType;
        private ConnectionPointIn connectionIn;
        private string symbolComment = string.Empty;
        /// <summary>
        /// AddPinType keeps at most one entry here, while the copy constructor copies every entry
        /// through BaseType.DeepCopy.
        /// </summary>
        private List<BaseType> typeList = new List<BaseType>();
        private string className = string.Empty;
        private string devName = string.Empty;
        private string realdevName = string.Empty;
        private string devComment = string.Empty;
        private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();
        private ObservableCollection<Comment> connectorCommentList = new ObservableCollection<Comment>();
        /// <summary>
        /// Pins connected to this input; ConnectPinTypeList merges their types. AppendXml does not
        /// write this list, and the copy constructor leaves the copy's list empty.
        /// </summary>
        private ObservableCollectionEx<IPinBase> connectionList = new ObservableCollectionEx<IPinBase>();
        /// <summary>
        /// May be null. Every use goes through ?., so a variable without it raises no application
        /// data-changed actions. The copy constructor shares the same instance.
        /// </summary>
        private ProgramModified pProgramModified = null;
        private Guid connectObject = Guid.Empty;
        #endregion Private Fields

        /// <summary>
        /// Written by AppendXml; ParseXml stores 0, not -1, when the stored text is not an integer.
        /// </summary>
        public int ConnectedOutPinId { get; set; } = -1;

        // 監控用圖示位置, x-y 都=-100, 代表「不設定」
        public Position MoniGraphicPos { get; set; } = new Position(-100, -100);

        /// <summary>
        /// Newtonsoft.Json uses this constructor. It leaves pProgramModified null, so Expression
        /// changes report nothing until ProjectModiied is set.
        /// </summary>
        [JsonConstructor]
        public OutVariable()
        {
            Height = 16;
            RegisterEvent();
        }

        public OutVariable(ProgramModified projectModified)
        {
            Height = 16;
            pProgramModified = projectModified;
            RegisterEvent();
        }

        /// <summary>
        /// Same as the constructor above, with LocalId also set from the given id.
        /// </summary>
        public OutVariable(int localId, ProgramModified projectModified)
        {
            Height = 16;
            pProgramModified = projectModified;
            LocalId = localId;
            RegisterEvent();
        }

        ~OutVariable()
        {
            UnRegisterEvent();
        }

        /// <summary>
        /// Copies the geometry, execution order, negation, modifiers and expression. The type list
        /// and both comment lists are copied element by element through DeepCopy, while
        /// connectObject and pProgramModified are shared values. Fields it does not assign (the
        /// CanSet flags, class, device and symbol strings, connectionList) keep their initial
        /// values.
        /// </summary>
        public OutVariable(OutVariable copy)
        {
            Height = copy.Height;
            Width = copy.Width;
            GraphPosition = copy.GraphPosition.DeepCopy();
            executionOrderId = copy.executionOrderId;
            negated = copy.negated;
            edgeModifier = copy.edgeModifier;
            storageModifier = copy.storageModifier;
            expression = copy.expression;
            List<BaseType> tempTypeList = copy.typeList.Select(type => type.DeepCopy()).ToList();
            typeList = new List<BaseType>(tempTypeList);

            // Building the collection from an existing list does not raise Add events, so the
            // copied comments are given this object as Owner here.
            List<Comment> tempCommentList = copy.commentList.Select(comment => comment.DeepCopy()).ToList();
            // The collections built here replace the ones created by the field initializers, so
            // the handlers are attached to these new instances directly instead of through
            // RegisterEvent.
            commentList = new ObservableCollection<Comment>(tempCommentList);
            foreach (Comment comment in commentList)
                comment.Owner = this;
            commentList.CollectionChanged += Comment_CollectionChanged;

            List<Comment> tempConnectorCommentList = copy.connectorCommentList.Select(comment => comment.DeepCopy()).ToList();
            connectorCommentList = new ObservableCollection<Comment>(tempConnectorCommentList);
            foreach (Comment comment in connectorCommentList)
                comment.Owner = this;
            connectorCommentList.CollectionChanged += ConnectorComment_CollectionChanged;

            connectObject = copy.connectObject;
            pProgramModified = copy.pProgramModified;
        }

        #region Public
        public Guid ConnectObject
        {
            get
            {
                return connectObject;
            }
            // Raises PropertyChanged on every assignment, even when the Guid is unchanged.
            set
            {
                connectObject = value;
                OnPropertyChanged("ConnectObject");
            }
        }

        public ObservableCollection<Comment> CommentList
        {
            get { return commentList; }
            set { commentList = value; }
        }

        public ObservableCollection<Comment> ConnectorCommentList
        {
            get { return connectorCommentList; }
            set { connectorCommentList = value; }
        }

        public ObservableCollectionEx<IPinBase> ConnectionList
        {
            get { return connectionList; }
            set { connectionList = value; }
        }

        public IEnumerable<BaseType> TypeList
        {
            get { return typeList; }
        }

        /// <summary>
        /// Builds a new list on each read: it concatenates every connected pin's TypeList and then
        /// removes duplicates using BaseType's equality. With two pins typed {A} and {A, B} the
        /// result is {A, B}; with no connections the result is empty.
        /// </summary>
        public IEnumerable<BaseType> ConnectPinTypeList
        {
            get
            {
                List<BaseType> allTypeList = new List<BaseType>();
                foreach (IPinBase pin in connectionList)
                {
                    allTypeList.AddRange(pin.TypeList);
                }
                return allTypeList.Distinct();
            }
        }

        public string Expression
        {
            get
            {
                return expression;
            }
            set
            {
                // Assigning the same text returns before PropertyChanged and before the rename
                // action is sent, so only real edits reach ProgramModified.
                if (expression == value)
                    return;

                expression = value;
                OnPropertyChanged("Expression");
                pProgramModified?.InformApplicationDataChanged(new CfcRenameSelectedVariableExpressionAction());
            }
        }

        public string ClassName
        {
            get
            {
                return className;
            }

            set
            {
                if (className == value)
                    return;

                className = value;
                OnPropertyChanged("ClassName");
            }
        }

        public string SymbolComment
        {
            get
            {
                return symbolComment;
            }

            set
            {
                if (symbolComment == value)
                    return;

                symbolComment = value;
                OnPropertyChanged("SymbolComment");
            }
        }

        public string DevName
        {
            get
            {
                return devName;
            }

            set
            {
                if (devName == value)
                    return;

                devName = value;
                OnPropertyChanged("DevName");
            }
        }

        public string RealDevName
        {
            get
            {
                return realdevName;
            }

            set
            {
                if (realdevName == value)
                    return;

                realdevName = value;
            }
        }

        public string DevComment
        {
            get
            {
                return devComment;
            }

            set
            {
                if (devComment == value)
                    return;

                devComment = value;
                OnPropertyChanged("DevComment");
            }
        }

        public int ExecutionOrderId
        {
            get
            {
                return executionOrderId;
            }

            set
            {
                if (executionOrderId.Equals(value))
                {
                    return;
                }

                executionOrderId = value;
                OnPropertyChanged("ExecutionOrderId");
            }
        }

        public bool Negated
        {
            get
            {
                return negated;
            }

            set
            {
                if (negated.Equals(value))
                {
                    return;
                }

                negated = value;
                OnPropertyChanged("Negated");
            }
        }

        public bool CanSetOrReset
        {
            get
            {
                return canSetOrReset;
            }

            set
            {
                if (canSetOrReset.Equals(value))
                {
                    return;
                }

                canSetOrReset = value;
                OnPropertyChanged("CanSetOrReset");
            }
        }

        public bool CanSetNegated
        {
            get
            {
                return canSetNegated;
            }

            set
            {
                if (canSetNegated.Equals(value))
                {
                    return;
                }

                canSetNegated = value;
                // Turning the capability off also clears Negated and resets StorageModifier to
                // none, and those setters raise their own notifications before CanSetNegated's is
                // raised.
                if(value==false)
                {
                    Negated = false;
                    StorageModifier = StorageModifierType.none;
                }
                OnPropertyChanged("CanSetNegated");
            }
        }

        public MonitorAttribute CanSetOnOff
        {
            get
            {
                return canSetOnOff;
            }

            set
            {
                if (canSetOnOff.Equals(value))
                {
                    return;
                }

                canSetOnOff = value;
                OnPropertyChanged("CanSetOnOff");
            }
        }

        public MonitorAttribute CanSetValue
        {
            get
            {
                return canSetValue;
            }

            set
            {
                if (canSetValue.Equals(value))
                {
                    return;
                }

                canSetValue = value;
                OnPropertyChanged("CanSetValue");
            }
        }

        public EdgeModifierType EdgeModifier
        {
            get
            {
                return edgeModifier;
            }

            set
            {
                if (edgeModifier.Equals(value))
                {
                    return;
                }

                edgeModifier = value;
                OnPropertyChanged("EdgeModifier");
            }
        }

        public StorageModifierType StorageModifier
        {
            get
            {
                return storageModifier;
            }

            set
            {
                if (storageModifier.Equals(value))
                {
                    return;
                }

                storageModifier = value;
                OnPropertyChanged("StorageModifier");
            }
        }

        public ExpressionDef ExpressionDefine
        {
            get
            {
                return expressionDefine;
            }

            set
            {
                if (expressionDefine.Equals(value))
                {
                    return;
                }

                expressionDefine = value;
                OnPropertyChanged("ExpressionDefine");
            }
        }

        public DrawRectangleType DrawRectType
        {
            get { return drawRectType; }
            set { drawRectType = value; }
        }

        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }

        #endregion Public

        public OutVariable DeepCopy()
        {
            return new OutVariable(this);
        }

        #region IFBDObject 成員

        /// <summary>
        /// An out variable is always a left-side input pin.
        /// </summary>
        public PinDirection PinDirection
        {
            get { return PinDirection.Left_InPin; }
        }

        /// <summary>
        /// Parent and FBDObject both return this, because the variable acts as both the graphic
        /// object and the pin.
        /// </summary>
        public BaseGraphObject Parent
        {
            get { return this; }
        }

        public IFBDObject FBDObject
        {
            get { return this; }
        }

        #endregion

        public ProgramModified ProjectModiied
        {
            get
            {
                return pProgramModified;
            }
            set
            {
                pProgramModified = value;
            }
        }

        /// <summary>
        /// Replaces the list instead of appending, so after a call it holds exactly the given type,
        /// or nothing when type is null.
        /// </summary>
        public void AddPinType(BaseType type)
        {
            typeList.Clear();
            if (type != null)
                typeList.Add(type);
        }

        /// <summary>
        /// Serializes this variable as one PLCopen OutVariable element: the base graphic attributes
        /// first, then this class's attributes, then the optional Comments and Connector children,
        /// and finally the Expression child.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement localDataElement = new XElement(PLCopenXMLTag.OutVariable);
            //append the common attribute of graphical object
            this.AppendBaseGraphObjectXmlInfo(localDataElement);

            // Convert.ToString(bool) gives "True" or "False", so it is lowercased; bool.TryParse
            // in ParseXml accepts either form.
            localDataElement.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(negated).ToLower()));

            // The edge and storage modifiers are written by enum name, the form Enum.TryParse
            // reads back in ParseXml.
            localDataElement.Add(new XAttribute(PLCopenXMLTag.Edge, Convert.ToString(this.edgeModifier)));

            localDataElement.Add(new XAttribute(PLCopenXMLTag.Storage, Convert.ToString(this.storageModifier)));
            localDataElement.Add(new XAttribute(PLCopenXMLTag.ConnectedOutPinId, Convert.ToString(ConnectedOutPinId)));
            localDataElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(executionOrderId)));

            //append the comments if commentList.count greater than 0
            if (commentList.Count != 0)
            {
                XElement commentsElment = new XElement(PLCopenXMLTag.Comments);
                foreach (Comment comment in commentList)
                {
                    // Renumbers comments by position before writing them; with three comments the
                    // LocalIds become 0, 1 and 2. IndexOf returns the first match, so the same
                    // instance listed twice gets the index of its first entry.
                    comment.LocalId = commentList.IndexOf(comment);
                    comment.AppendXml(commentsElment);
                }
                localDataElement.Add(commentsElment);
            }

            //append the connector comments if connectorCommentList.count greater than 0
            if (connectorCommentList.Count != 0)
            {
                // Connector comments are nested as Connector > Comments, the shape ParseXml looks
                // for when it reads them back.
                XElement connectorElement = new XElement(PLCopenXMLTag.Connector);
                XElement commentsElement = new XElement(PLCopenXMLTag.Comments);
                connectorElement.Add(commentsElement);
                foreach (Comment comment in connectorCommentList)
                {
                    comment.LocalId = connectorCommentList.IndexOf(comment);
                    comment.AppendXml(commentsElement);
                }
                localDataElement.Add(connectorElement);
            }
            // Written even when the expression is empty, so a saved variable always has an
            // Expression child.
            XElement outputVarExpElm = new XElement(PLCopenXMLTag.Expression);//添加這個來保存變數名
            outputVarExpElm.Add(expression);
            localDataElement.Add(outputVarExpElm);

            
            //append localDataElement to the target xmlelement
            source.Add(localDataElement);
        }

        /// <summary>
        /// Reads the element AppendXml writes. Attributes that are missing leave the current values
        /// unchanged, and the comments parsed here are appended to any already in the lists, not
        /// replacing them.
        /// </summary>
        public override void ParseXml(XElement source)
        {
            //get the attribute of the base graphic object first
            this.ParseBaseGraphicObjectXmlInfo(source);
            
            XAttribute negatedAttr = source.Attribute(PLCopenXMLTag.Negated);
            if (null != negatedAttr)
            {
                bool negated;
                // An unparsable value gives false, which is still assigned to Negated.
                bool.TryParse(negatedAttr.Value, out negated);
                this.Negated = negated;
            }
            
            XAttribute edgeAttr = source.Attribute(PLCopenXMLTag.Edge);
            if (null != edgeAttr)
            {
                EdgeModifierType edgeModifier;
                // An unknown name leaves edgeModifier at the enum's default (zero) value, which is
                // then assigned.
                Enum.TryParse<EdgeModifierType>(edgeAttr.Value, out edgeModifier);
                this.EdgeModifier = edgeModifier;
            }

            XAttribute storageAttr = source.Attribute(PLCopenXMLTag.Storage);
            if (null != storageAttr)
            {
                StorageModifierType storageModifier;
                Enum.TryParse<StorageModifierType>(storageAttr.Value, out storageModifier);
                this.StorageModifier = storageModifier;
            }

            XAttribute ConnectedOutPinIdAttr = source.Attribute(PLCopenXMLTag.ConnectedOutPinId);
            if (null != ConnectedOutPinIdAttr)
            {
                int id = 0;
                int.TryParse(ConnectedOutPinIdAttr.Value, out id);
                ConnectedOutPinId=id;
            }

            XAttribute executionOrderIdAttr = source.Attribute(PLCopenXMLTag.ExecutionOrderID);
            if (null != executionOrderIdAttr)
            {
                int id = 0;
                int.TryParse(executionOrderIdAttr.Value, out id);
                // Assigned to the field directly, so loading raises no ExecutionOrderId
                // PropertyChanged.
                executionOrderId = id;
            }

            //parse the comment info and connection info
            foreach (XElement element in source.Elements())
            {
                //parser the internal comment info
                if (element.Name.LocalName.Equals(PLCopenXMLTag.Comments))
                {
                    foreach (XElement commentElement in element.Elements())
                    {
                        // Each parsed comment starts with LocalId 0 and the same ProgramModified;
                        // adding it to CommentList triggers Comment_CollectionChanged, which sets
                        // its Owner to this variable.
                        Comment comment = new Comment(0,pProgramModified);
                        comment.ParseXml(commentElement);
                        this.CommentList.Add(comment);
                    }
                }
                else if (element.Name.LocalName.Equals(PLCopenXMLTag.Connector))
                {
                    //find the comment element
                    XElement commentElement = element.Element(PLCopenXMLTag.Comments);
                    // Element returns null when the Connector has no Comments child, and in that
                    // case nothing is added.
                    if (null != commentElement && commentElement.Name.LocalName.Equals(PLCopenXMLTag.Comments))
                    {
                        foreach (XElement element2 in commentElement.Elements())
                        {
                            Comment comment = new Comment(0,pProgramModified);
                            comment.ParseXml(element2);
                            this.connectorCommentList.Add(comment);
                        }
                    }
                }
                else if(element.Name.LocalName.Equals(PLCopenXMLTag.Expression))
                {
                    // Sets the field rather than the Expression property, so loading raises
                    // neither PropertyChanged nor the rename action.
                    this.expression = element.Value;
                }
            }
        }

        /// <summary>
        /// Ties Owner assignment to the current collection instances; it must run once per instance
        /// to avoid double subscriptions.
        /// </summary>
        private void RegisterEvent()
        {
            commentList.CollectionChanged += Comment_CollectionChanged;
            connectorCommentList.CollectionChanged += ConnectorComment_CollectionChanged;
        }

        private void UnRegisterEvent()
        {
            commentList.CollectionChanged -= Comment_CollectionChanged;
            connectorCommentList.CollectionChanged -= ConnectorComment_CollectionChanged;
        }

        #region Event Handling
        private void ExpressionPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            pProgramModified?.InformApplicationDataChanged(new CfcRenameSelectedVariableExpressionAction());
        }

        /// <summary>
        /// Only Add is handled: removed or replaced comments keep whatever Owner they had.
        /// </summary>
        private void Comment_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Comment comment in e.NewItems)
                {
                    comment.Owner = this;
                }
            }
        }

        private void ConnectorComment_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Comment comment in e.NewItems)
                {
                    comment.Owner = this;
                }
            }
        }

        private void MonitorRecList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (MonitoringRect m in e.NewItems)
                {
                    m.Owner = this;
                }
            }
        }
        #endregion Event Handling


    }
}
