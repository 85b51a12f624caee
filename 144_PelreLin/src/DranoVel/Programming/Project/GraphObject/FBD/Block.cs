namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.Xml;

    /// <summary>
    /// The block.
    /// </summary>
    public class Block : BaseGraphObject, ILDObject, IFBDObject, ISFCObject, IGraphObjWithComment
    {
        /// <summary>
        /// The type name.
        /// </summary>
        private string typeName = string.Empty;

        /// <summary>
        /// The instance name.
        /// </summary>
        private string instanceName = string.Empty;

        /// <summary>
        /// The execution order id.
        /// </summary>
        private int executionOrderId;

        /// <summary>
        /// The api num.
        /// </summary>
        private int? apiNum;

        /// <summary>
        /// The input variables.
        /// </summary>
        private ObservableCollection<BlockInVariable> inputVariables = new ObservableCollection<BlockInVariable>();

        /// <summary>
        /// The in out variables.
        /// </summary>
        private ObservableCollection<BlockInOutVariable> inOutVariables = new ObservableCollection<BlockInOutVariable>();

        /// <summary>
        /// The output variables.
        /// </summary>
        private ObservableCollection<BlockOutVariable> outputVariables = new ObservableCollection<BlockOutVariable>();

        /// <summary>
        /// The comment list.
        /// </summary>
        private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();

        /// <summary>
        /// 是否激活块，用于失效功能操作
        /// </summary>
        private bool isActivate = true;

        /// <summary>
        /// Gets or sets the global id.
        /// </summary>
        public override Guid globalId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Block"/> class.
        /// </summary>
        /// <param name="localId">
        /// The local id.
        /// </param>
        /// <param name="typeName">
        /// The type name.
        /// </param>
        public Block(int localId, string typeName)
        {
            this.LocalId = localId;
            this.typeName = typeName;
            // The handlers are hooked right after construction so that pins and comments added
            // from now on get this block as their parent or owner.
            this.RegisterEvent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Block"/> class.
        /// </summary>
        /// <param name="copy">
        /// The copy.
        /// </param>
        public Block(Block copy)
        {
            this.Height = copy.Height;
            this.Width = copy.Width;
            // The position is deep-copied so that moving the copy does not move the source.
            this.GraphPosition = copy.GraphPosition.DeepCopy();
            this.typeName = copy.typeName;
            this.instanceName = copy.instanceName;
            this.executionOrderId = copy.executionOrderId;
            // The api number is nullable. A copy of a block with no api number also writes no API
            // element.
            this.apiNum = copy.apiNum;
            // The activation flag is copied, so a copy of a deactivated block is deactivated as
            // well.
            this.isActivate = copy.isActivate;
            this.EN = copy.EN;
            this.ENO = copy.ENO;
            this.OwnerName = copy.OwnerName;

            // Each pin list is deep-copied item by item, so editing the copy's pins leaves the
            // source's pins unchanged.
            List<BlockInVariable> listIn = copy.inputVariables.Select(inVar => inVar.DeepCopy()).ToList();
            this.inputVariables = new ObservableCollection<BlockInVariable>(listIn);

            List<BlockInOutVariable> listInOut = copy.inOutVariables.Select(inOutVar => inOutVar.DeepCopy()).ToList();
            this.inOutVariables = new ObservableCollection<BlockInOutVariable>(listInOut);

            List<BlockOutVariable> listOut = copy.outputVariables.Select(outVar => outVar.DeepCopy()).ToList();
            this.outputVariables = new ObservableCollection<BlockOutVariable>(listOut);

            // Comments are deep-copied the same way as the pins.
            List<Comment> cLst = copy.commentList.Select(comment => comment.DeepCopy()).ToList();
            this.commentList = new ObservableCollection<Comment>(cLst);

            // Handlers are hooked only after the collections are filled. The copied pins and
            // comments raise no Add event here, so their parent and owner are set directly.
            this.RegisterEvent();

            foreach (BlockVariable var in listIn.Cast<BlockVariable>().Concat(listInOut).Concat(listOut))
            {
                var.ParentBlock = this;
            }

            foreach (Comment comment in cLst)
            {
                comment.Owner = this;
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

            set
            {
                // The setter swaps the collection without moving the comment handler, so comments
                // added to the new collection do not get this block as their owner.
                this.commentList = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is activate.
        /// </summary>
        public bool IsActivate
        {
            get
            {
                return this.isActivate;
            }

            set
            {
                this.isActivate = value;
                this.RaisePropertyChanged("IsActivate");
            }
        }

        /// <summary>
        /// Gets or sets the type name.
        /// </summary>
        public string TypeName
        {
            get
            {
                return this.typeName;
            }

            set
            {
                this.typeName = value;
                this.RaisePropertyChanged("TypeName");
            }
        }

        /// <summary>
        /// Gets or sets the instance name.
        /// </summary>
        public string InstanceName
        {
            get
            {
                return this.instanceName;
            }

            set
            {
                this.instanceName = value;
                this.RaisePropertyChanged("InstanceName");
            }
        }

        /// <summary>
        /// Gets or sets the en.
        /// </summary>
        public bool EN { get; set; }

        /// <summary>
        /// Gets or sets the eno.
        /// </summary>
        public bool ENO { get; set; }

        /// <summary>
        /// Gets or sets the Owner name.
        /// </summary>
        public string OwnerName { get; set; }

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
                // The change notice is raised under "executionOrderId", not under the property
                // name ExecutionOrderId.
                this.RaisePropertyChanged("executionOrderId");
            }
        }

        /// <summary>
        /// Gets or sets the api num.
        /// </summary>
        public int? ApiNum
        {
            get
            {
                return this.apiNum;
            }

            set
            {
                this.apiNum = value;
            }
        }

        /// <summary>
        /// Gets the input variables.
        /// </summary>
        public ObservableCollection<BlockInVariable> InputVariables
        {
            get
            {
                return this.inputVariables;
            }
        }

        /// <summary>
        /// Gets the in out variables.
        /// </summary>
        public ObservableCollection<BlockInOutVariable> InOutVariables
        {
            get
            {
                return this.inOutVariables;
            }
        }

        /// <summary>
        /// Gets the output variables.
        /// </summary>
        public ObservableCollection<BlockOutVariable> OutputVariables
        {
            get
            {
                return this.outputVariables;
            }
        }

        /// <summary>
        /// The add input variable.
        /// </summary>
        /// <param name="var">
        /// The var.
        /// </param>
        public void AddInputVariable(BlockInVariable var)
        {
            this.inputVariables.Add(var);
        }

        /// <summary>
        /// The add in out variable.
        /// </summary>
        /// <param name="var">
        /// The var.
        /// </param>
        public void AddInOutVariable(BlockInOutVariable var)
        {
            this.inOutVariables.Add(var);
        }

        /// <summary>
        /// The add output variable.
        /// </summary>
        /// <param name="var">
        /// The var.
        /// </param>
        public void AddOutputVariable(BlockOutVariable var)
        {
            this.outputVariables.Add(var);
        }

        /// <summary>
        /// The deep copy.
        /// </summary>
        /// <returns>
        /// The <see cref="Block"/>.
        /// </returns>
        public Block DeepCopy()
        {
            return new Block(this);
        }

        /// <summary>
        /// Append Xml information
        /// </summary>
        /// <param name="source">the source Xml Node</param>
        public override void AppendXml(XElement source)
        {
            XElement blockElement = new XElement(PLCopenXMLTag.Block);
            // Base attributes come first, then the type name and execution order, which are always
            // written.
            this.AppendBaseGraphObjectXmlInfo(blockElement);
            blockElement.Add(new XAttribute(PLCopenXMLTag.TypeName, this.typeName));
            blockElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, this.executionOrderId));

            // The instance name is optional. An empty or null name writes no attribute.
            if (!string.IsNullOrEmpty(this.instanceName))
            {
                blockElement.Add(new XAttribute(PLCopenXMLTag.InstanceName, this.instanceName));
            }

            // EN and ENO are always written. XAttribute writes a bool as lowercase "true" or
            // "false".
            blockElement.Add(new XAttribute(PLCopenXMLTag.EN, this.EN));
            blockElement.Add(new XAttribute(PLCopenXMLTag.ENO, this.ENO));

            // The owner name is written only when it is non-empty.
            if (!string.IsNullOrEmpty(this.OwnerName))
            {
                blockElement.Add(new XAttribute(PLCopenXMLTag.OwnerName, this.OwnerName));
            }

            // Pin groups are written in a fixed order: inputs, in-outs, outputs. A group's wrapper
            // element is written only when that group has at least one pin.
            if (this.inputVariables.Count != 0)
            {
                XElement inputVarsElement = new XElement(PLCopenXMLTag.InVariables);
                foreach (BlockInVariable var in this.inputVariables)
                {
                    var.AppendXml(inputVarsElement);
                }

                blockElement.Add(inputVarsElement);
            }

            if (this.inOutVariables.Count != 0)
            {
                XElement inOutVarsElement = new XElement(PLCopenXMLTag.InOutVariables);
                foreach (BlockInOutVariable var in this.inOutVariables)
                {
                    var.AppendXml(inOutVarsElement);
                }

                blockElement.Add(inOutVarsElement);
            }
 
            if (this.outputVariables.Count != 0)
            {
                XElement outputVarsElement = new XElement(PLCopenXMLTag.OutVariables);
                foreach (BlockOutVariable var in this.outputVariables)
                {
                    var.AppendXml(outputVarsElement);
                }

                blockElement.Add(outputVarsElement);
            }

            // add all comment element information
            if (this.commentList.Count != 0)
            {
                XElement commentListElement = new XElement(PLCopenXMLTag.Comments);
                foreach (Comment comment in this.commentList)
                {
                    comment.AppendXml(commentListElement);
                }

                blockElement.Add(commentListElement);
            }

            // The API child is written only when an api number is set. For example, an api number
            // of 12 is written as the string "12".
            if (this.apiNum.HasValue)
            {
                XElement idlAPiElement = new XElement(PLCopenXMLTag.API);
                idlAPiElement.Add(new XAttribute(PLCopenXMLTag.Number, Convert.ToString(this.apiNum)));
                blockElement.Add(idlAPiElement);
            }

            // The block is added to the parent only after all of its children are built.
            source.Add(blockElement);
        }

        /// <summary>
        /// Parse Xml information
        /// </summary>
        /// <param name="source">Parent Xml Node</param>
        public override void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// The block varialbe collection changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BlockVarialbeCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add sets the parent. Removed or replaced pins keep this block as their parent.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Every item in all three pin collections is treated as a BlockVariable, so each
                // pin type must derive from it or the cast fails at run time.
                foreach (BlockVariable var in e.NewItems)
                {
                    var.ParentBlock = this;
                }
            }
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
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Comment comment in e.NewItems)
                {
                    // The comment's owner becomes this block. Removing the comment does not clear
                    // it.
                    comment.Owner = this;
                }
            }
        }

        /// <summary>
        /// The register event.
        /// </summary>
        private void RegisterEvent()
        {
            // One handler serves all three pin collections. This must run exactly once per
            // collection instance, or each Add would be handled more than once.
            this.inputVariables.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.BlockVarialbeCollectionChanged);
            this.inOutVariables.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.BlockVarialbeCollectionChanged);
            this.outputVariables.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.BlockVarialbeCollectionChanged);
            this.commentList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.CommentCollectionChanged);
        }
    }
}
