/*
 * Models one block of a CFC diagram: a type name, an optional instance name, ordered input and
 * output pin collections and attached comments, saved to and loaded from PLCopen-style XML. Every
 * constructor calls RegisterEvent, which hooks collection-changed handlers so that each added or
 * removed pin gets or loses its ParentBlock and grows or shrinks Height by one grid width. EN and
 * ENO pins are recognised only as the first input and first output, and both the height rules and
 * the pin-count checks depend on that position. ParseXml turns pin collection events off with
 * DisablePinChangedEvent while it loads pins and back on with EnablePinChangedEvent at the end.
 * Changing the type or instance name also reports a rename action to the ProgramModified object,
 * when one is attached.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Collections.Specialized;
using SolsaVel.Programming.CFC.Command;
using PelreLin.DranoVel.Tag.Type;
using SolsaVel.Common.Utility;

namespace SolsaVel.Programming.CFC.GraphicObject
{
     public class Block : BaseGraphObject, IFBDObject, IGraphObjWithComment
     {
         #region data member

         private string typeName = string.Empty;

         private string instanceName = string.Empty;

         private bool isSupportEn = true;

         private bool canEnSetVisible = false;

         private int executionOrderId = 0;

         private string instanceComment = string.Empty;

         private string blockComment = string.Empty;

         private bool m_bNotExist = false;

         /// <summary>
         /// Limits count only the non-EN inputs. CanAddInputVariable and CanRemoveInputVariable
         /// compare against them, but AddInputVariable and RemoveInputVariable do not check them.
         /// </summary>
         private bool m_canEditInPinNumber = false;
         private int m_minInPinNumber = 2;
         private int m_maxInPinNumber = 2;
         /// <summary>
         /// Height changes by this amount for each pin row. The three-argument and copy
         /// constructors replace the default of 16.
         /// </summary>
         [Newtonsoft.Json.JsonProperty]
         private readonly int _gridWidth = 16;
         /// <summary>
         /// Floor that AdjustHeightAfterDeletingPin never goes below. Every constructor overwrites
         /// this initializer, with twice the grid width or with the copied block's value.
         /// </summary>
         private readonly int _minBlockHeight = 32;

         private bool m_bDebugPoint = false;

         private bool isActivate = true;
         private ExpressionDef expressionDefine;
         /// <summary>
         /// May be null. Rename reports are then skipped, and ParseXml passes the same reference
         /// into every pin and comment it creates.
         /// </summary>
         private ProgramModified pProgramModified = null;
         private ObservableCollectionEx<BlockInVariable> inputVariables = new ObservableCollectionEx<BlockInVariable>();
         private ObservableCollectionEx<BlockOutVariable> outputVariables = new ObservableCollectionEx<BlockOutVariable>();
         private ObservableCollection<Comment> commentList = new ObservableCollection<Comment>();

         #endregion

         #region Property

         public ObservableCollection<Comment> CommentList
         {
             get { return commentList; }
             // Assigning a new collection does not move the CommentCollectionChanged handler to
             // it, so comments added to the new list get no Owner from this block.
             set { commentList = value; }
         }

         public bool IsActivate
         {
             get { return isActivate; }
             set
             {
                 if (isActivate == value) return;

                 isActivate = value;
                 this.OnPropertyChanged("IsActivate");
             }
         }

         public bool CanEditInPinNumber
         {
             get { return m_canEditInPinNumber; }
             set
             {
                 if (m_canEditInPinNumber == value) return;

                 m_canEditInPinNumber = value;
                 this.OnPropertyChanged("CanEditInPinNumber");
             }
         }

         public int MinInPinNumber
         {
             get { return m_minInPinNumber; }
             set
             {
                 if (m_minInPinNumber == value) return;

                 m_minInPinNumber = value;
                 this.OnPropertyChanged("MinInPinNumber");
             }
         }

         public int MaxInPinNumber
         {
             get { return m_maxInPinNumber; }
             set
             {
                 if (m_maxInPinNumber == value) return;

                 m_maxInPinNumber = value;
                 this.OnPropertyChanged("MaxInPinNumber");
             }
         }

         public string TypeName
         {
             get
             {
                 return typeName;
             }

             set
             {
                 if (typeName == value) return;

                 typeName = value;
                 OnPropertyChanged("TypeName");

                 // The rename is reported after the property change and only when a
                 // ProgramModified is attached. ParseXml writes typeName directly, so loading
                 // reports nothing.
                 if (this.pProgramModified != null)
                     this.pProgramModified.InformApplicationDataChanged(new DataChangedAction.CfcRenameSelectedFbTypeNameAction());
             }
         }

         public string InstanceName
         {
             get
             {
                 return instanceName;
             }

             set
             {
                 if (instanceName == value) return;

                 instanceName = value;
                 OnPropertyChanged("InstanceName");

                 if (this.pProgramModified != null)
                     this.pProgramModified.InformApplicationDataChanged(new DataChangedAction.CfcRenameSelectedFbInstanceNameAction());
             }
         }

         public bool IsEnableInstanceName
         {
             // Used by IsLabel: a block with an instance name is never treated as a label.
             get { return !string.IsNullOrEmpty(instanceName); }
         }

         public bool CanEnSetVisible
         {
             get
             {
                 return canEnSetVisible;
             }

             set
             {
                 canEnSetVisible = value;
             }
         }

         public bool IsSupportEn
         {
             get
             {
                 return isSupportEn;
             }

             set
             {
                 isSupportEn = value;
             }
         }

         /// <summary> 是否有 EN pin </summary>
         public bool HaveEn
         {
             get
             {
                 // Only the first input is inspected, so an EN pin at any other index does not
                 // count.
                 var oFirst = this.inputVariables.FirstOrDefault();
                 return (oFirst != null && oFirst.IsEnPin);
             }
         }

         /// <summary> 是否有 ENO pin </summary>
         public bool HaveEno
         {
             get
             {
                 var oFirst = this.outputVariables.FirstOrDefault();
                 return (oFirst != null && oFirst.IsEnoPin);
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
                 if (executionOrderId == value)
                 {
                     return;
                 }

                 executionOrderId = value;
                 this.OnPropertyChanged("ExecutionOrderId");
             }
         }

         /// <summary>
         /// This setter and DebugPoint's raise no property change, unlike the other setters in this
         /// class.
         /// </summary>
         public bool IsNotExist
         {
             get { return m_bNotExist; }
             set
             {
                 if (m_bNotExist == value)
                     return;

                 m_bNotExist = value;
             }
         }

         public bool DebugPoint
         {
             get { return m_bDebugPoint; }
             set
             {
                 if (m_bDebugPoint == value)
                     return;

                 m_bDebugPoint = value;
             }
         }



         /// <summary>
         /// for cfc debug 解析表达式使用
         /// </summary>
         public ExpressionDef ExpressionDefine
         {
             get
             {
                 return expressionDefine;
             }

             set
             {
                 // do not update block expression define while block has no instance name
                 if (string.IsNullOrEmpty(this.instanceName))
                 {
                     return;
                 }

                 // An equal value is ignored, so listeners are notified only of real changes.
                 if (this.expressionDefine.Equals(value))
                 {
                     return;
                 }
                 this.expressionDefine = value;
                 OnPropertyChanged("ExpressionDefine");
             }
         }

         public ObservableCollectionEx<BlockInVariable> InputVariables
         {
             get
             {
                 return inputVariables;
             }
         }

         public ObservableCollectionEx<BlockOutVariable> OutputVariables
         {
             get
             {
                 return outputVariables;
             }
         }

         public string InstanceComment
         {
             get
             {
                 return instanceComment;
             }

             set
             {
                 if (instanceComment == value) return;

                 instanceComment = value;
                 OnPropertyChanged("InstanceComment");
             }
         }

         public string BlockComment
         {
             get
             {
                 return blockComment;
             }

             set
             {
                 if (blockComment == value) return;

                 blockComment = value;
                 OnPropertyChanged("BlockComment");
             }
         }

         public bool CanAddInputVariable
         {
             get
             {
                 if (m_canEditInPinNumber == false)
                     return false;

                 // The EN pin is excluded from the count. Example with max 2: inputs EN, IN1, IN2
                 // give 3 - 1 = 2, and 2 < 2 is false, so no pin can be added.
                 var currInPinNumber = (HaveEn ? this.inputVariables.Count - 1 : this.inputVariables.Count);

                 return (currInPinNumber < this.m_maxInPinNumber ? true : false);
             }
         }

         public bool CanRemoveInputVariable
         {
             get
             {
                 if (m_canEditInPinNumber == false)
                     return false;

                 // Example with min 2: inputs EN, IN1, IN2, IN3 give 3 non-EN pins, and 3 > 2
                 // allows a removal. Removing one more would leave 2, which is not above 2.
                 var currInPinNumber = (HaveEn ? this.inputVariables.Count - 1 : this.inputVariables.Count);

                 return (currInPinNumber > this.m_minInPinNumber ? true : false);
             }
         }

         public ProgramModified ProjectModiied
         {
             get
             {
                 return this.pProgramModified;
             }

             set
             {
                 this.pProgramModified = value;
             }
         }

         public bool IsLabel
         {
             get
             {
                 // Example: a block typed "Loop:" with no pins, no visible EN and no instance name
                 // is a label. TypeName must not be null, because LastOrDefault throws on a null
                 // source.
                 if (this.inputVariables.Count == 0
                     && this.outputVariables.Count == 0
                     && this.canEnSetVisible == false
                     && this.IsEnableInstanceName == false
                     && this.TypeName.LastOrDefault() == ':')
                 {
                     return true;
                 }

                 return false;
             }
         }

         #endregion

         public void AddInputVariable(BlockInVariable var)
         {
             // Adding goes through the collection, so the change handler sets ParentBlock and may
             // grow Height.
             inputVariables.Add(var);
         }

         public void InsertInputVariable(int index, BlockInVariable var)
         {
             // Inserting at index 0 changes which pin HaveEn and HaveEno inspect, so it can hide
             // an existing EN or ENO pin.
             inputVariables.Insert(index, var);
         }

         public void RemoveInputVariable(BlockInVariable var)
         {
             // The handler clears ParentBlock and may shrink Height, but never below
             // _minBlockHeight.
             inputVariables.Remove(var);
         }

         public void AddOutputVariable(BlockOutVariable var)
         {
             outputVariables.Add(var);
         }

         public void RemoveOutputVariable(BlockOutVariable var)
         {
             outputVariables.Remove(var);
         }

         public void InsertOutputVariable(int index, BlockOutVariable var)
         {
             outputVariables.Insert(index, var);
         }

         [Newtonsoft.Json.JsonConstructor]
         public Block()
         {
             // _minBlockHeight is computed from _gridWidth as it stands when the constructor runs:
             // 16 * 2 = 32.
             _minBlockHeight = _gridWidth * 2;

             this.RegisterEvent();
         }

         public Block(ProgramModified projectModified)
         {
             _minBlockHeight = _gridWidth * 2;
             this.pProgramModified = projectModified;

             this.RegisterEvent();
         }

         public Block(int localId, string typeName, int gridWidth, ProgramModified projectModified)
         {
             this._gridWidth = gridWidth;
             this._minBlockHeight = gridWidth * 2;

             this.LocalId = localId;
             this.typeName = typeName;
             // With no pins yet, the starting height depends only on whether the type name ends in
             // ':'. Example with gridWidth 16: "Loop:" gives 16, and any other name gives 32.
             this.Height = (this.IsLabel == true) ? _gridWidth : _minBlockHeight;

             this.pProgramModified = projectModified;
             this.RegisterEvent();
         }

         /// <summary>
         /// Fields this constructor does not assign keep their defaults in the copy: both comment
         /// strings, the pin-count limits, DebugPoint, IsNotExist and expressionDefine.
         /// </summary>
         public Block(Block copy)
         {
             this._gridWidth = copy._gridWidth;
             this._minBlockHeight = copy._minBlockHeight;
             // Height is copied rather than rebuilt, because no handler is attached yet to grow it
             // as the copied pins are added.
             this.Height = copy.Height;
             this.Width = copy.Width;
             this.GraphPosition = copy.GraphPosition.DeepCopy();

             this.typeName = copy.typeName;
             this.instanceName = copy.instanceName;
             this.canEnSetVisible = copy.canEnSetVisible;
             this.isSupportEn = copy.isSupportEn;
             this.executionOrderId = copy.executionOrderId;
             this.isActivate = copy.isActivate;

             // deep copy input variables            
             var listInVar = copy.inputVariables.Select((inVar) => inVar.DeepCopy()).ToList();
             // The pins are copied, not shared, so editing the copy leaves the source's pins
             // untouched. These adds happen before RegisterEvent, so ParentBlock is set by hand
             // rather than by the handler here.
             this.inputVariables.Clear();
             this.inputVariables.AddRange(listInVar);
             listInVar.ForEach((inVar) => inVar.ParentBlock = this);

             // deep copy output variables
             var listOutVar = copy.outputVariables.Select((outVar) => outVar.DeepCopy()).ToList();
             this.outputVariables.Clear();
             this.outputVariables.AddRange(listOutVar);
             listOutVar.ForEach((outVar) => outVar.ParentBlock = this);

             // deep copy comments
             var commentList = copy.commentList.Select((comment) => comment.DeepCopy()).ToList();
             // commentList is replaced before RegisterEvent, so the handler is attached to the new
             // collection; the copied comments raise no Add event, so their Owner is set by hand.
             this.commentList = new ObservableCollection<Comment>(commentList);
             commentList.ForEach((comment) => comment.Owner = this);

             // The ProgramModified reference is shared with the source, so renames on the copy are
             // reported to the same object.
             this.pProgramModified = copy.pProgramModified;

             this.RegisterEvent();
         }

         public Block DeepCopy()
         {
             return new Block(this);
         }

         public override void AppendXml(XElement source)
         {
             XElement xElementBlock = new XElement(PLCopenXMLTag.Block);
             // Writes one Block element under source. Attributes come first, then the InVariables,
             // OutVariables and Comments containers in that order, which ParseXml reads back by
             // name.
             this.AppendBaseGraphObjectXmlInfo(xElementBlock);

             xElementBlock.Add(new XAttribute(PLCopenXMLTag.TypeName, this.typeName));
             xElementBlock.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, this.executionOrderId));
             // Booleans are written in lower case, as "true" or "false". bool.TryParse in ParseXml
             // accepts that form.
             xElementBlock.Add(new XAttribute(PLCopenXMLTag.Enable, this.IsEnable.ToString().ToLower()));
             xElementBlock.Add(new XAttribute(PLCopenXMLTag.Active, this.isActivate.ToString().ToLower()));

             // An empty instance name is left out entirely, so on load instanceName keeps whatever
             // it held before.
             if (!string.IsNullOrEmpty(this.instanceName))
             {
                 xElementBlock.Add(new XAttribute(PLCopenXMLTag.InstanceName, this.instanceName));
             }

             // Empty collections produce no container element at all.
             if (this.inputVariables.Count != 0)
             {
                 XElement inVariablesElement = new XElement(PLCopenXMLTag.InVariables);
                 foreach (BlockInVariable varInput in this.inputVariables)
                 {
                     varInput.AppendXml(inVariablesElement);
                 }

                 xElementBlock.Add(inVariablesElement);
             }

             if (this.outputVariables.Count != 0)
             {
                 XElement outVariablesElement = new XElement(PLCopenXMLTag.OutVariables);
                 foreach (BlockOutVariable varOutput in this.outputVariables)
                 {
                     varOutput.AppendXml(outVariablesElement);
                 }

                 xElementBlock.Add(outVariablesElement);
             }

             if (this.commentList.Count != 0)
             {
                 XElement commentsElement = new XElement(PLCopenXMLTag.Comments);
                 foreach (Comment comment in this.commentList)
                 {
                     comment.AppendXml(commentsElement);
                 }

                 xElementBlock.Add(commentsElement);
             }

             source.Add(xElementBlock);
         }

         public override void ParseXml(XElement source)
         {
             // Missing attributes leave the current values untouched. Fields are written directly,
             // so no property change or rename report is raised while loading.
             this.ParseBaseGraphicObjectXmlInfo(source);

             XAttribute typeNameAttribute = source.Attribute(PLCopenXMLTag.TypeName);
             if (typeNameAttribute != null)
             {
                 typeName = typeNameAttribute.Value;
             }

             XAttribute instanceIDAttribute = source.Attribute(PLCopenXMLTag.ExecutionOrderID);
             if (instanceIDAttribute != null)
             {
                 int id;
                 // A value that is not an integer parses to 0 and is still stored.
                 int.TryParse(instanceIDAttribute.Value, out id);
                 executionOrderId = id;
             }

             XAttribute instanceNameAttribute = source.Attribute(PLCopenXMLTag.InstanceName);
             if (instanceNameAttribute != null)
             {
                 instanceName = instanceNameAttribute.Value;
             }

             XAttribute enableAttribute = source.Attribute(PLCopenXMLTag.Enable);
             if (enableAttribute != null)
             {
                 bool isEnable;
                 // An unreadable value becomes false and is stored.
                 bool.TryParse(enableAttribute.Value, out isEnable);
                 this.IsEnable = isEnable;
             }

             XAttribute activateAttribute = source.Attribute(PLCopenXMLTag.Active);
             if (activateAttribute != null)
             {
                 bool isActivate;
                 bool.TryParse(activateAttribute.Value, out isActivate);
                 this.isActivate = isActivate;
             }


             // Must be paired with EnablePinChangedEvent at the end. If a pin or comment parse
             // throws in between, the pin collections stay with events off.
             this.DisablePinChangedEvent();

             // Child elements are matched by local name only, and any other element is ignored.
             // Pins are appended to whatever the collections already hold; nothing is cleared
             // first.
             foreach (XElement xmlElement in source.Elements())
             {
                 if (xmlElement.Name.LocalName.Equals(PLCopenXMLTag.InVariables))
                 {
                     foreach (XElement inVariableItem in xmlElement.Elements())
                     {
                         BlockInVariable varInput = new BlockInVariable(this.pProgramModified);
                         varInput.ParseXml(inVariableItem);
                         // ParentBlock is assigned here explicitly, so the block does not rely on
                         // the collection handler for it.
                         varInput.ParentBlock = this;
                         this.AddInputVariable(varInput);
                     }
                 }
                 else if (xmlElement.Name.LocalName.Equals(PLCopenXMLTag.OutVariables))
                 {
                     foreach (XElement outVariableItem in xmlElement.Elements())
                     {
                         BlockOutVariable varOutput = new BlockOutVariable(this.pProgramModified);
                         varOutput.ParseXml(outVariableItem);
                         varOutput.ParentBlock = this;
                         this.AddOutputVariable(varOutput);
                     }
                 }
                 else if (xmlElement.Name.LocalName.Equals(PLCopenXMLTag.Comments))
                 {
                     foreach (XElement commentItem in xmlElement.Elements())
                     {
                         // Comments are added with events still on, so CommentCollectionChanged
                         // sets each Owner.
                         Comment comment = new Comment(0, this.pProgramModified);
                         comment.ParseXml(commentItem);
                         this.commentList.Add(comment);
                     }
                 }
             }

             // Runs after every pin is loaded, so the EN and ENO checks see the final first pins
             // and add BOOL to their pin types.
             if (this.HaveEn == true)
                 this.inputVariables.FirstOrDefault().AddPinType(new ElementaryType(ElementaryDataType.BOOL));

             if (this.HaveEno == true)
                 this.outputVariables.FirstOrDefault().AddPinType(new ElementaryType(ElementaryDataType.BOOL));

             this.EnablePinChangedEvent();
         }

         /// <summary>
         /// Disable Pin Changed Event
         /// </summary>
         public void DisablePinChangedEvent()
         {
             // Affects only the two pin collections. The comment collection keeps raising events.
             this.inputVariables.RaiseCollectionChangedEvents = false;
             this.outputVariables.RaiseCollectionChangedEvents = false;
         }

         /// <summary>
         /// Enable Pin Changed Event
         /// </summary>
         public void EnablePinChangedEvent()
         {
             this.inputVariables.RaiseCollectionChangedEvents = true;
             this.outputVariables.RaiseCollectionChangedEvents = true;
         }

         /// <summary>
         /// Both pin collections share this handler. On Add the counts already include the new pin,
         /// and on Remove they already exclude the old one. Only Add and Remove are handled; a
         /// Reset from Clear changes neither ParentBlock nor Height.
         /// </summary>
         private void BlockVarialbeCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
         {
             if (e.Action == NotifyCollectionChangedAction.Add)
             {
                 foreach (BlockVariable obj in e.NewItems)
                 {
                     obj.ParentBlock = this;
                     this.AdjustHeightAfterAddingPin(obj);
                 }
             }
             else if (e.Action == NotifyCollectionChangedAction.Remove)
             {
                 foreach (BlockVariable obj in e.OldItems)
                 {
                     obj.ParentBlock = null;
                     this.AdjustHeightAfterDeletingPin(obj);
                 }
             }
         }

         /// <summary>
         /// Only additions are handled, so a removed comment keeps this block as its Owner.
         /// </summary>
         private void CommentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
         {
             if (e.Action == NotifyCollectionChangedAction.Add)
             {
                 foreach (Comment var in e.NewItems)
                 {
                     var.Owner = this;
                 }
             }
         }

         /// <summary>
         /// Each call adds another subscription, so it must run once per instance. Every
         /// constructor calls it exactly once, after any collection replacement.
         /// </summary>
         private void RegisterEvent()
         {
             this.inputVariables.CollectionChanged += new NotifyCollectionChangedEventHandler(this.BlockVarialbeCollectionChanged);
             this.outputVariables.CollectionChanged += new NotifyCollectionChangedEventHandler(this.BlockVarialbeCollectionChanged);
             this.commentList.CollectionChanged += new NotifyCollectionChangedEventHandler(this.CommentCollectionChanged);
         }

         /// <summary>
         /// "In" means the side of the added pin and "Out" the opposite side, so a single set of
         /// rules serves both EN/input and ENO/output. The effect is to keep Height at the grid
         /// width times one more than the taller pin column. EN and ENO share a row, and a side
         /// without its enable pin still reserves that row when the opposite side has one.
         /// </summary>
         private void AdjustHeightAfterAddingPin(BlockVariable blockVar)
         {
             string formalParameter = string.Empty;
             bool hasOperatorPin = false, hasOperatorOption = false;
             int currInPinNumber = 0, currOutPinNumber = 0;

             if (blockVar is BlockInVariable)
             {
                 formalParameter = "EN";
                 hasOperatorPin = this.HaveEn;
                 hasOperatorOption = this.HaveEno;

                 currInPinNumber = this.InputVariables.Count;
                 currOutPinNumber = this.OutputVariables.Count;
             }
             else if (blockVar is BlockOutVariable)
             {
                 formalParameter = "ENO";
                 hasOperatorPin = this.HaveEno;
                 hasOperatorOption = this.HaveEn;

                 currInPinNumber = this.OutputVariables.Count;
                 currOutPinNumber = this.InputVariables.Count;
             }

             // A lone first pin with nothing opposite fits in the starting height. Example: adding
             // IN1 to an empty block gives 1 and 0, so there is no growth.
             if (currInPinNumber >= 2 || (currInPinNumber >= 1 && currOutPinNumber >= 1))
             {
                 // Compared without regard to case. Adding EN or ENO grows the block only when the
                 // opposite enable pin is absent, because otherwise that shared row already
                 // exists.
                 if (blockVar.FormalParameter.ToUpper().Equals(formalParameter) == true)
                 {
                     if (hasOperatorOption == false)
                     {
                         this.Height += this._gridWidth;
                     }
                     return;
                 }

                 // Both sides have enable pins, or neither does. Example: no EN or ENO, and adding
                 // IN2 gives 2 inputs against 1 output; 2 > 1, so Height grows from 32 to 48.
                 if (hasOperatorPin == hasOperatorOption)
                 {
                     if (currInPinNumber > currOutPinNumber)
                     {
                         this.Height += this._gridWidth;
                     }
                 }
                 else
                 {
                     // When only this side has its enable pin, the other side counts as one pin
                     // longer. Example: EN, IN1, IN2 against OUT1 gives 3 - 1 >= 2, so Height
                     // grows.
                     if ((hasOperatorPin == true && (currInPinNumber - currOutPinNumber >= 2))
                     || (hasOperatorOption == true && currInPinNumber >= currOutPinNumber))
                     {
                         this.Height += this._gridWidth;
                     }
                 }
             }
         }

         private void AdjustHeightAfterDeletingPin(BlockVariable blockVar)
         {
             // Mirrors AdjustHeightAfterAddingPin with counts taken after the removal. It has no
             // lone-pin gate, so the _minBlockHeight floor stops a too-small result instead.
             string formalParameter = string.Empty;
             bool hasOperatorPin = false, hasOperatorOption = false;
             int currInPinNumber = 0, currOutPinNumber = 0;

             if (blockVar is BlockInVariable)
             {
                 formalParameter = "EN";
                 hasOperatorPin = this.HaveEn;
                 hasOperatorOption = this.HaveEno;

                 currInPinNumber = this.InputVariables.Count;
                 currOutPinNumber = this.OutputVariables.Count;
             }
             else if (blockVar is BlockOutVariable)
             {
                 formalParameter = "ENO";
                 hasOperatorPin = this.HaveEno;
                 hasOperatorOption = this.HaveEn;

                 currInPinNumber = this.OutputVariables.Count;
                 currOutPinNumber = this.InputVariables.Count;
             }

             bool needToAdjust = false;
             // Removing EN or ENO frees its row only if the opposite enable pin is absent.
             if (blockVar.FormalParameter.ToUpper().Equals(formalParameter) == true)
             {
                 if (hasOperatorOption == false)
                 {
                     needToAdjust = true;
                 }
             }
             else if (hasOperatorPin == hasOperatorOption)
             {
                 // Example: no enable pins; removing IN2 leaves 1 input against 1 output. 1 >= 1,
                 // so Height shrinks from 48 to 32.
                 if (currInPinNumber >= currOutPinNumber)
                 {
                     needToAdjust = true;
                 }
             }
             else
             {
                 // This mirrors the add rule with the removed pin restored: when only the other
                 // side has its enable pin, this side is counted one longer, hence the + 1.
                 if ((hasOperatorPin == true && currInPinNumber > currOutPinNumber)
                 || (hasOperatorOption == true && (currInPinNumber + 1) >= currOutPinNumber))
                 {
                     needToAdjust = true;
                 }
             }

             // Example with gridWidth 16: at Height 32, 32 - 16 = 16 is below 32, so the block
             // stays at 32.
             if (needToAdjust == true && (this.Height - this._gridWidth) >= _minBlockHeight)
             {
                 this.Height -= this._gridWidth;
             }
         }
     }
}
