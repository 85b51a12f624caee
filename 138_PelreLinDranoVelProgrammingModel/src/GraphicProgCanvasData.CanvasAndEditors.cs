/*
 * Holds the canvas model's network list and current-network index, keeps the ladder layout
 * calculator's computed size reported to the graphic event object, and turns committed editor text
 * into undoable text changes on block parts and labels. Layout runs through UpdateCanvas: the
 * calculator repositions networks and the resulting size and RealBoundary go to the event object.
 * Editing runs through the UpdateEditorValue overloads, which locate the target part, pick a
 * placeholder name, skip writes that change nothing, record a SetTextUndoableAction and then
 * refresh register usage. The constructor binds the calculator's events and creates the temporary
 * destination network. Init adds the comment tooltip, and Dispose removes both sets of
 * subscriptions.
 */
namespace PelreLin.DranoVel.Programming.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using PelreLin.DranoVel.Programming.Address.Usage;
    using PelreLin.DranoVel.Programming.GraphicLangModel;
    using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
    using PelreLin.DranoVel.Programming.Utility.Option;
    using PelreLin.DranoVel.Programming.Utility.Pattern;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
    using PelreLin.DranoVel.Undo;
    
    /// <summary>
    /// Graphic Programming Canvas Data Model
    /// </summary>
    public partial class GraphicProgCanvasData : GraphicProgBase, IFindReplace, IAddressUsageFunction, IGraphicLangAddressUsages, INetworkEventObject, IDisposable
    {
        /// <summary> The network layout calculator </summary>
        private LadderLayoutCalculator LayoutCalculator = new LadderLayoutCalculator();

        /// <summary> The foreground items </summary>
        public List<ObjectBase> ForegroundItems = new List<ObjectBase>();

        private List<INetwork> networkCanvasDataArray = new List<INetwork>();

        private Dictionary<string, List<IObject>> visibleDeviceList = new Dictionary<string, List<IObject>>();

        /// <summary>
        /// Passed together with the computed graphical size to OnGraphicalSizeChangedHandler by
        /// both layout-running UpdateCanvas overloads.
        /// </summary>
        public Point RealBoundary = new Point(0d, 0d);

        public bool IsLoadingDecoratorManager { get; set; } = true;
        
        /// <summary>
        /// Gets the block objects(Block branch | Block continuous) in the canvas ref items. </summary>
        ///
        /// <param name="items">"The object list get from networks."</param>
        ///
        /// <returns>
        /// True if succeed.
        /// </returns>
        private bool GetBlockCanvasItem(ref List<ObjectBase> items) {
            // Expands block branch and block continuous objects into their BlockParts so the list
            // ends up holding only non-block items. Parts can contain further blocks, so the
            // method calls itself until a pass finds none. Example: [A, Branch{C, Cont{E}}]
            // becomes [A, C, Cont], then [A, C, E], then returns true. Expanded parts are appended
            // at the end of the list. The method has no false path.
            var objects = items.Where(item => item is BlockBranchData || item is BlockContinuousData);
            if (!objects.Any()) {
                return true;
            }

            // ToList takes a snapshot because the loop adds to and removes from items, and the
            // Where query reads that same list lazily.
            foreach (var b in objects.ToList()) {
                items.AddRange((b as BlockBase).BlockParts);
                items.Remove(b);
            }

            return GetBlockCanvasItem(ref items);
        }
        
        /// <summary>
        /// Adds an empty network to 'posFlag'. </summary>
        ///
        /// <param name="currNetworkID"> "Index of the network."</param>
        /// <param name="posFlag">"Flag describing the position."</param>
        ///
        /// <returns>
        /// An added NetworkCanvasData.
        /// </returns>
        public NetworkCanvasData AddEmptyNetwork(long currNetworkID, INSERT_DIRECTION posFlag, Guid networkID = default(Guid)) {
            // An empty Guid gets a freshly generated UUID; any other Guid is converted to the long
            // ID. The width is the canvas's current GraphicalSize width. The network is appended
            // at the end of the list without an undo record, and currNetworkID and posFlag are not
            // read.
            var newNetwork = new NetworkCanvasData(networkID == Guid.Empty ? Utilities.GetUUID() : Utilities.GuidToLong(networkID), this.GraphicalSize.Width, this);

            this.networks.Add(newNetwork);

            return newNetwork;
        }
        
        /// <summary>
        /// Adds a network. </summary>
        ///
        /// <param name="currNetworkID"> "Identifier for the curent network."</param>
        /// <param name="posFlag">    "The position flag."</param>
        ///
        /// <returns>
        /// The NetworkCanvasData added.
        /// </returns>
        public NetworkCanvasData AddNetwork(long currNetworkID, INSERT_DIRECTION posFlag, Guid networkID = default(Guid)) {
            var newNetwork = new NetworkCanvasData(networkID == Guid.Empty ? Utilities.GetUUID() : Utilities.GuidToLong(networkID), this.GraphicalSize.Width, this);
            
            // Unlike AddEmptyNetwork, the insertion goes through the undo/redo path, which
            // receives posFlag for placement.
            InsertNetworkUseUndoRedo(newNetwork, posFlag, false, true, false);

            return newNetwork;
        }

        /// <summary>
        /// Updates the canvas. </summary>
        ///
        /// <param name="networkID">Identifier for the network.</param>
        public void UpdateCanvas(long networkID) {
            NetworkCanvasData networkCanvasData = null;
            // An ID of 0 selects the current network by CurrentNetworkIndex instead of looking up
            // an ID.
            if (networkID != 0) {
                networkCanvasData = this.FindNetworkByUUID(networkID) as NetworkCanvasData;
            }
            else {
                networkCanvasData = this.FindNetworkByIndex(CurrentNetworkIndex) as NetworkCanvasData;
            }

            this.UpdateCanvas(networkCanvasData);
        }
        
        /// <summary>
        /// Updates the canvas described by nwData. </summary>
        ///
        /// <param name="nwData">Information describing the nw.</param>
        public void UpdateCanvas(NetworkCanvasData nwData) {
            // Nothing is laid out while no event object is attached, for example after
            // DisposeRenderingReference has cleared it.
            if (this.eventObject == null) {
                return;
            }

            // While the view only loads content, layout is skipped and no size change is reported.
            if (this.eventObject.OnIsLoadContentOnlyHandler()) {
                return;
            }

            // Only this network is recalculated. The change in its height is then applied to the
            // networks after it. Example: a network that grows from 120 to 160 gives heightDiff
            // 40, and the later networks move down by 40.
            double originalNwHeight = nwData.Height;
            Size graphicalSize = this.LayoutCalculator.CalculateNetworkBlocksCanvasData(this, nwData.ID, false);
            double heightDiff = nwData.Height - originalNwHeight;

            this.LayoutCalculator.UpdateRemainingYPosition(this, nwData.ID, heightDiff, 1);

            // The size returned by the single-network calculation goes to the view together with
            // RealBoundary.
            this.eventObject.OnGraphicalSizeChangedHandler(graphicalSize, this.RealBoundary);
        }

        /// <summary>
        /// Updates the canvas. </summary>
        ///
        /// <param name="isCalcuateCanvas">(Optional) True if this object is calcuate canvas.</param>
        /// <param name="isViewLoaded">(Optional) True if this object is view loaded.</param>
        public void UpdateCanvas(bool isCalcuateCanvas = true, bool isViewLoaded = false) {
            // Runs a full recalculation of all networks. isCalcuateCanvas is not read.
            if (this.eventObject == null) {
                return;
            }

            bool onlyLoadContent = this.eventObject.OnIsLoadContentOnlyHandler();
            if (!onlyLoadContent) {
                // Inside this branch onlyLoadContent is always false, so the calculator always
                // receives false for that argument.
                Size graphicalSize = this.LayoutCalculator.CalculateNetworkBlocksCanvasData(this, onlyLoadContent, isViewLoaded);
                this.eventObject.OnGraphicalSizeChangedHandler(graphicalSize, RealBoundary);
            }
        }
        
        /// <summary>
        /// Executes the is load content only handler action. </summary>
        ///
        /// <returns>
        /// .
        /// </returns>
        public bool OnIsLoadContentOnlyHandler() {
            // Forwards directly to the event object, so EventObject has to be set before this is
            // called.
            return this.eventObject.OnIsLoadContentOnlyHandler();
        }

        public bool OnIsPasteNetworkIsRunHandler() {
            return PasteNetworkIsRun;
        }

        /// <summary>
        /// Executes the activate document handler action. </summary>
        public void OnActivateDocumentHandler() {
            this.eventObject.OnActivateDocumentHandler();
        }
        
        /// <summary>
        /// Executes the is tool existed handler action. </summary>
        ///
        /// <param name="operation">The operation.</param>
        ///
        /// <returns>
        /// .
        /// </returns>
        public bool OnIsToolExisted(LDToolPattern operation) {
            return this.eventObject.OnIsToolExisted(operation);
        }

        public IGraphicProgEditingRules Rules {
            get {
                // The default rules are built on first read. CONTACT, COIL, BLOCK, the terminators
                // and Jump_To_Label go in the horizontal list, and inverted contact, inverted
                // coil, pulse and generic vertical wire go in the vertical list.
                if (this.rules == null) {
                    List<OBJECT_TYPE> horizontalRules = new List<OBJECT_TYPE>() {
                        OBJECT_TYPE.CONTACT,
                        OBJECT_TYPE.COIL,
                        OBJECT_TYPE.BLOCK,
                        OBJECT_TYPE.TERMINATOR,
                        OBJECT_TYPE.INTERNAL_TERMINATOR,
                        OBJECT_TYPE.Jump_To_Label
                    };

                    List<OBJECT_TYPE> verticalRules = new List<OBJECT_TYPE>() {
                        OBJECT_TYPE.INVERTED_CONTACT,
                        OBJECT_TYPE.INVERTED_COIL,
                        OBJECT_TYPE.PULSE,
                        OBJECT_TYPE.GENERIC_VERTICAL_WIRE
                    };

                    this.rules = new LdProgEditingRules(horizontalRules, verticalRules);
                }

                return this.rules;
            }

            set {
                // Assigning null is ignored, so the getter never returns null.
                if (value != null) {
                    this.rules = value;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the event object handler for ProgrammeManager. </summary>
        ///
        /// <value>
        /// The graphic event object.
        /// </value>
        public IGraphicEventObject EventObject {
            get => this.eventObject;
            set => this.eventObject = value;
        }

        public IProjectEventObject ProjectEventObject { get; set; }

        /// <summary>
        /// Gets an object list. </summary>
        ///
        /// <returns>
        /// The networks.
        /// </returns>
        public List<INetwork> Networks() {
            // Returns the live list rather than a copy. Changes made by callers change the model
            // directly.
            return this.networks;
        }
        
        /// <summary>
        /// Gets the foreground objs. </summary>
        ///
        /// <returns>
        /// The foreground objs.
        /// </returns>
        public List<ObjectBase> ForegroundObjs() {
            return this.ForegroundItems;
        }

        /// <summary>
        /// Gets the is network hit. </summary>
        ///
        /// <value>
        /// true if this object is network hit, false if not.
        /// </value>
        public bool IsNetworkHit {
            get {
                // With no network at the current index, such as index -1 right after construction,
                // the canvas counts as hit. Otherwise the network's own hit state decides.
                var network = this.FindNetworkByIndex(CurrentNetworkIndex);
                if (network != null) {
                    if ((network as NetworkCanvasData).IsNetworkHit()) {
                        return true;
                    }
                    
                    return false;
                }

                return true;
            }
        }
        
        /// <summary>
        /// Network hit. </summary>
        ///
        /// <param name="networkID">Index of the in network.</param>
        public void NetworkHit(long networkID) {
            // Marks the network as hit and then makes it current. The lookup can also find the
            // temporary destination network through the FindNetworkByUUID override.
            INetwork network = this.FindNetworkByUUID(networkID);
            if (network != null) {
                (network as NetworkCanvasData).HitNetwork();
            }

            this.currNetworkIndex = FindNetworkIndexByID(networkID);
        }
        
        /// <summary>
        /// Network miss. </summary>
        public void NetworkMiss() {
        }

        /// <summary>
        /// Gets the graphic layout calculator. </summary>
        ///
        /// <value>
        /// The graphic layout calculator.
        /// </value>
        public LadderLayoutCalculator GraphicLayoutCalculator {
            get {
                return this.LayoutCalculator;
            }
        }

        public bool IsShowRegisterComment {
            get {
                return isRegisterCmnt;
            }
            set {
                // The field is written only when the value actually changes.
                if (isRegisterCmnt != value) {
                    isRegisterCmnt = value;
                }
            }
        }

        public bool IsShowNetworkComment {
            get { return isShowNetworkComment; }
            set { isShowNetworkComment = value; }
        }

        public bool IsShowVarComment { get; set; }

        public virtual SYMBOL_MODE SymbolMode {
            get {
                // NONE means the mode has not been read yet, so the program setting is fetched. A
                // non-NONE result is kept and served from then on.
                if (symbolMode == SYMBOL_MODE.NONE) {
                    symbolMode = ProgrammingSettingOption.Instance().SymbolMode;
                }

                return symbolMode;
            }
        }

        public ObjCommentsTooltip CommentToolTip
        {
            get { return commentToolTip; }
        }

        /// <summary> Provides a mechanism to determine whether this object can print document
        /// </summary>
        public bool CanPrintDocument { get; set; }

        /// <summary> Name of the last block
        /// </summary>
        public string LastBlockName { get; set; }

        /// <summary> true if the object is print canvas data, false if not
        /// </summary>
        public bool IsPrintingCanvasData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicProgCanvasData"/> class.
        /// </summary>
        ///
        /// <param name="colors">The colors.</param>
        public GraphicProgCanvasData(Dictionary<int, System.Drawing.Color> colors = null) {
            // currNetworkIndex -1 means no network is current. The calculator events are bound
            // before the temporary network is built, because that build can lay out through the
            // calculator.
            this.colors = colors;

            this.currNetworkIndex = -1;

            this.BindingGraphicalModelEvents();

            this.tempLabelNameController = new TempLabelNameController();
            // Label names are checked for duplicates against every network's label through
            // CheckLabelName.
            this.tempLabelNameController.CheckNameDuplicated = this.CheckLabelName;

            // The temporary network is stored in DestAreaSelectionNetworkData, which
            // FindNetworkByUUID uses as a fallback when an ID is not found among the networks.
            this.DestAreaSelectionNetworkData = this.AddTmpNetwork(Guid.NewGuid());
        }

        public void Init() {
            // Binding again is harmless because each subscription is guarded by its handler count.
            // The tooltip is created only once.
            this.BindingGraphicalModelEvents();
            if (this.commentToolTip == null)
            {
                this.commentToolTip = new ObjCommentsTooltip();
            }

            // The handler is attached only while the count is zero, so repeated Init calls leave a
            // single subscription.
            if (this.commentToolTip.IsValidUserKeyinVarAddressEventCount == 0)
                this.commentToolTip.OnIsValidUserKeyinVarAddressEvent += OnIsValidUserKeyinVarAddressHandler;
        }

        /// <summary>
        /// Adds a temporary network. </summary>
        ///
        /// <param name="networkID"></param>
        /// <returns>
        /// A NetworkCanvasData.
        /// </returns>
        private NetworkCanvasData AddTmpNetwork(Guid networkID = default(Guid)) {
            // The width comes from the fixed NetworkSize rather than the canvas's GraphicalSize.
            // IsLoad is set before the network's events are bound and its canvas data is created.
            var newNetwork = new NetworkCanvasData(networkID == Guid.Empty ? Utilities.GetUUID() : Utilities.GuidToLong(networkID), NetworkSize.SIZE.Width, this) { IsLoad = true };
            this.BindingNetworkModelEvents(newNetwork);
            this.CreateNetworkCanvasData(newNetwork, null, 0);

            return newNetwork;
        }

        private int decimalPlace = 3;
        public string POUName = string.Empty;
        public string MemberName = string.Empty;
        public void Dispose() {
            // Detaches the tooltip handler before dropping the tooltip, then unbinds the
            // calculator events, then disposes each network in the list.
            if (this.commentToolTip != null && this.commentToolTip.IsValidUserKeyinVarAddressEventCount > 0)
                this.commentToolTip.OnIsValidUserKeyinVarAddressEvent -= OnIsValidUserKeyinVarAddressHandler;
            this.commentToolTip = null;
            
            this.UnbindingGraphicalModelEvents();
            
            foreach (var network in this.networks) {
                network.Dispose();
            }
        }

        public void DisposeRenderingReference() {
            // Runs the full Dispose first, then each network's rendering references are released.
            // Clearing both event objects makes later UpdateCanvas calls return early.
            this.Dispose();

            foreach (var network in this.networks) {
                (network as NetworkCanvasData).DisposeRenderingReference();
            }

            this.ProjectEventObject = null;
            this.EventObject = null;
        }

        public void AddNetwork(NetworkCanvasData network) {
            // Appends the network as given, with no undo record and no event binding.
            this.networks.Add(network);
        }

        private bool isShowBookmarks = true;

        private bool isIecDecimalPlace = true;
        
        /// <summary>
        /// Executes the get symbol mode handler action. </summary>
        ///
        /// <returns>
        /// The get symbol mode handler.
        /// </returns>
        public SYMBOL_MODE OnGetSymbolModeHandler() {
            return this.SymbolMode;
        }
        
        /// <summary>
        /// Returns true when any network's label, with every colon removed, equals name ignoring
        /// case. For example, a label "Start:" matches "start". With no networks, the query is
        /// never built and the result is false.
        /// </summary>
        private bool CheckLabelName(string name) {
            IEnumerable<INetwork> networks = null;

            if (this.networks.Any()) {
                networks = this.networks.Where(network => ((network as NetworkCanvasData).FindBackgroundObject(OBJECT_TYPE.Label) as ObjNetworkLabelEditor).Text.Replace(":", "").EqualsIgnoreCase(name));
            }

            if (networks != null && networks.Any()) {
                return true;
            }

            return false;
        }

        public override INetwork FindNetworkByUUID(long ID) {
            // When the base lookup fails, the temporary destination network is returned if its ID
            // matches.
            var network = base.FindNetworkByUUID(ID);
            if (network == null) {
                if (this.DestAreaSelectionNetworkData.ID == ID)
                    network = this.DestAreaSelectionNetworkData;
            }
            return network;
        }
        
        private void BindingGraphicalModelEvents() {
            // Each event is subscribed only while its handler count is zero, so the constructor
            // and Init together still leave one handler per event.
            if (LayoutCalculator.GetSymbolModeEventCount == 0)
                LayoutCalculator.OnGetSymbolModeEvent += OnGetSymbolModeHandler;

            if (LayoutCalculator.DeleteNetworkBranchCount == 0)
                LayoutCalculator.OnDeleteNetworkBranchEvent += OnDeleteNetworkBranchHandler;

            if (LayoutCalculator.IsOutLinkBlockEventCount == 0)
                LayoutCalculator.OnIsOutLinkBlockEvent += IsOutLinkBlockHandler;

            if (LayoutCalculator.IsOnlineEventCount == 0)
                this.LayoutCalculator.OnIsOnlineEvent += this.OnIsOnlineHandler;

            if (LayoutCalculator.IsOnGetViewportHorizontalInfoEventCount == 0)
                this.LayoutCalculator.OnGetViewportHorizontalInfoEvent += this.OnGetViewportHorizontalInfoHandler;
        }

        private void UnbindingGraphicalModelEvents() {
            // Each unsubscribe runs only when a handler is counted, so calling this twice does
            // nothing the second time.
            if (LayoutCalculator.GetSymbolModeEventCount > 0)
                LayoutCalculator.OnGetSymbolModeEvent -= OnGetSymbolModeHandler;

            if (LayoutCalculator.DeleteNetworkBranchCount > 0)
                LayoutCalculator.OnDeleteNetworkBranchEvent -= OnDeleteNetworkBranchHandler;

            if (LayoutCalculator.IsOutLinkBlockEventCount > 0)
                this.LayoutCalculator.OnIsOutLinkBlockEvent -= this.IsOutLinkBlockHandler;

            if (LayoutCalculator.IsOnlineEventCount > 0)
                this.LayoutCalculator.OnIsOnlineEvent -= this.OnIsOnlineHandler;

            if (LayoutCalculator.IsOnGetViewportHorizontalInfoEventCount > 0)
                this.LayoutCalculator.OnGetViewportHorizontalInfoEvent -= this.OnGetViewportHorizontalInfoHandler;
        }
        #region Update Editor
        /// <summary>
        /// Commits text from a title, comment, inline-text, label or bookmark editor to its model
        /// object. Returns true when an undoable change was recorded, which tells the caller to
        /// refresh its edit controller.
        /// </summary>
        public bool UpdateEditorValue(object srcEditor, ObjectTextBase obj) {
            bool refreshEditController = false;
            string defaultName = string.Empty;
            OBJECT_TYPE objType = (srcEditor as IObject).ObjectType;
            // Title, comment and inline FBD/CFC editors get a localized placeholder as their
            // default name. The other listed types keep an empty default.
            switch (objType) {
                case OBJECT_TYPE.NETWORK_TITLE_EDITOR:
                    defaultName = UIFrameworkManager.LanguageManager.GetString("PRG_TYPE_TITLE_TIP");
                    break;
                case OBJECT_TYPE.COMMENT_TEXT_EDITOR:
                    defaultName = UIFrameworkManager.LanguageManager.GetString("PRG_TYPE_COMMENT_TIP");
                    break;
                case OBJECT_TYPE.ST_INLINE_TEXT_EDITOR:
                    defaultName = UIFrameworkManager.LanguageManager.GetString("PRG_INLINE_FBD_TIP");
                    break;
                case OBJECT_TYPE.ST_INLINE_TEXT_SHC_EDITOR:
                    defaultName = UIFrameworkManager.LanguageManager.GetString("PRG_INLINE_CFC_TIP");
                    break;
                case OBJECT_TYPE.Label:
                    break;
                case OBJECT_TYPE.NETWORK_COMMENT_EDITOR:
                    break;
                case OBJECT_TYPE.BOOKMARK_EDITOR:
                    break;
                case OBJECT_TYPE.ST_INLINE_TEXT_ESHC_EDITOR:
                    break;
            }

            INetwork nwData;
            nwData = this.FindNetworkByIndex(this.CurrentNetworkIndex);

            string newVar = (srcEditor as IActiveEditor)?.Text;

            // An editor on the current network records a text change only when the new text
            // differs from the object's text.
            if ((srcEditor as IActiveEditor)?.NetworkID == nwData.ID) {
                if (newVar != obj.Text) {
                    IBoundary boundary = srcEditor as IBoundary;
                    this.UndoableActionManager.RecordAction(new SetTextUndoableAction(this, nwData.ID, obj, newVar, defaultName, boundary));
                    refreshEditController = true;
                }
                else if (newVar == "") {
                    if (srcEditor is IObject && (srcEditor as IObject).ObjectType == OBJECT_TYPE.Label) {
                        if ((nwData as NetworkCanvasData)?.bLabeled ?? false ) {
                            this.SetEmptyLabel(srcEditor, obj, defaultName, nwData, newVar);
                        }
                    }
                }
            }
            else {
                // An editor on a different network writes into that network's label instead.
                refreshEditController = this.SetHiddenLabelText(srcEditor, defaultName, newVar);
            }
            // The object is redrawn whether or not anything was recorded.
            obj.InvalidateVisual();
            return refreshEditController;
        }

        /// <summary>
        /// Commits text from a block editor to the matching part of destBlock. The switch picks the
        /// part whose text may be written (textObject), the part whose register usage is refreshed
        /// (destSymbolObject), and the placeholder text for the part (defaultName).
        /// </summary>
        public bool UpdateEditorValue(long networkIndex, IActiveEditor srcEditor, BlockCanvasData destBlock, bool isSyncVariable = false, bool IsFBPou = false) {
            // A null editor records nothing and returns false.
            if (srcEditor == null) {
                return false;
            }

            bool refreshEditController = false;
            IObject destSymbolObject = null;
            ObjectTextBase textObject = null;
            string defaultName = string.Empty;
            bool IsSameVariableWithAddressMode = false;
            OBJECT_TYPE? objType = srcEditor?.ObjectType;
            if (objType.HasValue) {
                switch (objType.GetValueOrDefault()) {

                    // Address editors sync the symbol and the address through the reference name.
                    // destSymbolObject stays null, so no usage update follows.
                    case OBJECT_TYPE.ADDRESS:
                        ObjSymbolAddressComment destAddressObject = destBlock?.FindBlockPart(srcEditor.ObjectType, HIT_TYPE.DEFAULT) as ObjSymbolAddressComment;
                        var strPreSymbolToSymbolMode = srcEditor?.ReferenceName;
                        destAddressObject?.OnSyncSymbolAndAddressHandler(ref strPreSymbolToSymbolMode);
                        textObject = destAddressObject;
                        break;
                    case OBJECT_TYPE.ST_INLINE_TEXT_EDITOR_Output:
                    case OBJECT_TYPE.ST_CALC_TEXT_EDITOR_Output:
                    // Parts are found by editor type at HIT_TYPE.DEFAULT. In address mode, an
                    // editor that shows the address of the part's current variable is treated as
                    // unchanged.
                    case OBJECT_TYPE.BLOCK_NAME_EDITOR:
                        ObjSymbolEditor srcSymbolObject = srcEditor as ObjSymbolEditor;
                        ObjectSymbolBase destSObject = destBlock?.FindBlockPart(srcSymbolObject.ObjectType, HIT_TYPE.DEFAULT) as ObjectSymbolBase;
                        destSymbolObject = destSObject;
                        textObject = destSObject;
                        defaultName = GraphicProgCommon.UNKNOWN_STR;
                        IsSameVariableWithAddressMode = this.CheckIsSameVariableWithAddressMode(srcSymbolObject?.Text, textObject?.Text);
                        if (isSyncVariable) {
                            this.SyncSymbolChangedEvent(srcSymbolObject, destSObject);
                        }

                        break;
                    case OBJECT_TYPE.INLINE_TEXT_EDITOR:
                        ObjectTextBase destTextObject = destBlock?.FindBlockPart(srcEditor.ObjectType, HIT_TYPE.DEFAULT) as ObjectTextBase;
                        destSymbolObject = destTextObject;
                        textObject = destTextObject;
                        defaultName = GraphicProgCommon.UNKNOWN_STR;
                        break;
                    // Placeholder choice: API, command and function bodies use FC_DEFAULT_STR,
                    // function blocks use FB_DEFAULT_STR, and anything else keeps UNKNOWN_STR.
                    // Only an ObjBlockInstEditor target is synced.
                    case OBJECT_TYPE.FUNCTION_NAME_EDITOR:
                    case OBJECT_TYPE.FB_INSTANCE_NAME_EDITOR:
                        ObjectTextBase objTextObject = destBlock?.FindBlockPart(srcEditor.ObjectType, HIT_TYPE.DEFAULT) as ObjectTextBase;
                        textObject = objTextObject;
                        INSTRUCTION_TYPE blockBodyType = INSTRUCTION_TYPE.INSTR_EMPTY;
                        if (srcEditor != null && srcEditor.ObjectType == OBJECT_TYPE.FUNCTION_NAME_EDITOR) {
                            blockBodyType = (objTextObject as ObjBlockInstEditor).InstructionType;
                        }
                        else if (srcEditor != null && srcEditor.ObjectType == OBJECT_TYPE.FB_INSTANCE_NAME_EDITOR) {
                            blockBodyType = (objTextObject as ObjBlockNameEditor).InstructionType;
                        }

                        defaultName = GraphicProgCommon.UNKNOWN_STR;
                        if (blockBodyType == INSTRUCTION_TYPE.INSTR_API_BLOCK || blockBodyType == INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK || blockBodyType == INSTRUCTION_TYPE.INSTR_FUNCTION) {
                            defaultName = GraphicProgCommon.FC_DEFAULT_STR;
                        }
                        else if (blockBodyType == INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK) {
                            defaultName = GraphicProgCommon.FB_DEFAULT_STR;
                        }
                        if (isSyncVariable) {
                            if (objTextObject is ObjBlockInstEditor) {
                                ObjBlockInstEditor srcFnInst = (objTextObject as ObjBlockInstEditor);
                                ObjSymbolEditor srcSymbol = srcEditor as ObjSymbolEditor;
                                this.SyncSymbolChangedEvent(srcSymbol, srcFnInst);
                            }
                        }
                        break;
                    case OBJECT_TYPE.VARIABLE_IN_EDITOR:
                    case OBJECT_TYPE.VARIABLE_OUT_EDITOR:
                        ObjSymbolEditor srcVariableObject = srcEditor as ObjSymbolEditor;
                        // Pins are found by the editor's ReferenceName instead of HIT_TYPE, since
                        // one block carries several input and output pins.
                        var destObject = destBlock?.FindBlockPart(srcEditor.ObjectType, srcEditor?.ReferenceName) as ObjectSymbolBase;
                        IsSameVariableWithAddressMode = this.CheckIsSameVariableWithAddressMode(srcVariableObject?.Text, destObject?.Text);
                        textObject = destObject;
                        destSymbolObject = destObject;

                        // For an input pin outside an FB POU, the pin's online value part is set
                        // to show the forced enum value, using the pin's current text.
                        if (srcEditor != null && srcEditor.ObjectType == OBJECT_TYPE.VARIABLE_IN_EDITOR) {
                            ObjOnlineValue onlineValue = destBlock?.FindBlockPart(OBJECT_TYPE.AddressText_INFO, srcVariableObject.ReferenceName) as ObjOnlineValue;
                            if (onlineValue != null && !IsFBPou) {
                                onlineValue.IsShowForceEnumValue = true;
                                onlineValue.SourceEnumString = textObject.text;
                            }
                        }
                        defaultName = GraphicProgCommon.UNKNOWN_STR;
                        INSTRUCTION_TYPE instructionType = INSTRUCTION_TYPE.INSTR_EMPTY;
                        // The in and out placeholders follow the same FC/FB split by instruction
                        // type as the block name case.
                        if (srcVariableObject.ObjectType == OBJECT_TYPE.VARIABLE_IN_EDITOR) {
                            instructionType = (destObject as ObjBlockInVarEditor).InstructionType;
                            if (instructionType == INSTRUCTION_TYPE.INSTR_API_BLOCK || instructionType == INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK || instructionType == INSTRUCTION_TYPE.INSTR_FUNCTION) {
                                defaultName = GraphicProgCommon.FC_DEFAULT_IN_STR;
                            }
                            else if (instructionType == INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK) {
                                defaultName = GraphicProgCommon.FB_DEFAULT_IN_STR;
                            }
                        }
                        else if (srcVariableObject.ObjectType == OBJECT_TYPE.VARIABLE_OUT_EDITOR) {
                            instructionType = (destObject as ObjBlockOutVarEditor).InstructionType;
                            if (instructionType == INSTRUCTION_TYPE.INSTR_API_BLOCK || instructionType == INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK || instructionType == INSTRUCTION_TYPE.INSTR_FUNCTION) {
                                defaultName = GraphicProgCommon.FC_DEFAULT_OUT_STR;
                            }
                            else if (instructionType == INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK) {
                                defaultName = GraphicProgCommon.FB_DEFAULT_OUT_STR;
                            }
                        }

                        if (isSyncVariable) {
                            this.SyncSymbolChangedEvent(srcVariableObject, destObject);
                        }

                        break;
                    case OBJECT_TYPE.ST_INLINE_TEXT_ESHC_EDITOR:
                        // Only the usage target is set here, so this editor type never writes text
                        // in this method.
                        destSymbolObject = destBlock?.FindBlockPart(OBJECT_TYPE.ST_INLINE_TEXT_ESHC_EDITOR_TEXT, HIT_TYPE.DEFAULT) as ObjInlineText;
                        break;
                    default:
                        break;
                }
            }

            INetwork destNetwork = this.FindNetworkByIndex((int)networkIndex);
            // Nothing is written when the part already holds the editor's value.
            if (textObject != null && textObject.text != srcEditor?.EditValue?.ToString()) {
                // An address info part is written only when the editor was opened on that same
                // part, matched by PreSymbolID. Otherwise the method returns early and skips the
                // usage update.
                if (textObject is ObjAddressInfo && (srcEditor as ObjCommonEditor)?.PreSymbolID != textObject.ID) {
                    return refreshEditController;
                }
                // Block names are uppercased. LastBlockName stops the same new name from
                // triggering the focused-block change twice. This path changes the block instead
                // of recording a text undo.
                if (textObject is ObjBlockNameEditor) {
                    string newVar = srcEditor?.Text.ToUpper();
                    if (textObject?.Text != newVar && newVar != LastBlockName) {
                        LastBlockName = newVar;
                        this.OnChangeFocusedBlock(newVar, destBlock);
                        refreshEditController = true;
                    }
                }
                else {
                    // Leaves the part untouched when the editor only shows the address of the
                    // variable it already holds.
                    if (IsSameVariableWithAddressMode) {
                        return refreshEditController;
                    }

                    // An editor still showing its placeholder text does not overwrite the part.
                    if (this.CheckIsSyncEditorValueToDefaultText(srcEditor as ObjCommonEditor, textObject, defaultName)) {
                        return refreshEditController;
                    }

                    // The undo action carries the destination network's ID and the placeholder
                    // name.
                    this.UndoableActionManager.RecordAction(new SetTextUndoableAction(this, destNetwork.ID, textObject, srcEditor?.EditValue?.ToString(), defaultName, null));
                    refreshEditController = true;
                }
            }

            // Register usage is refreshed whether or not the text was rewritten, unless an earlier
            // return skipped it.
            if (destSymbolObject != null) {
                this.UpdateRegisterUsageInfo(destBlock, destSymbolObject, networkIndex, destSymbolObject.ID, srcEditor?.Text);
            }

            textObject?.InvalidateVisual();
            srcEditor?.InvalidateVisual();

            return refreshEditController;
        }

        /// <summary>
        /// Records an undoable text change with an empty default name. Returns false when textObj
        /// is null or its text already equals editText.
        /// </summary>
        public bool UpdateVariableText(long networkID, ObjectTextBase textObj, string editText) {
            if (textObj != null && textObj.Text != editText) {
                UndoableActionManager.RecordAction(new SetTextUndoableAction(this, networkID, textObj, editText, "", null));
                return true;
            }
            return false;
        }
        #endregion

        public void HideActiveEditor() {
            this.EventObject?.HideActiveEditor();
        }

        public bool NotifyInlineSTFindNext(IFindReplaceInfo info, ObjInlineText obj) {
            // The null-conditional result is cast to bool, so a missing EventObject raises
            // InvalidOperationException instead of returning false.
            bool result = (bool)this.EventObject?.NotifyInlineSTFindNext(info, obj);
            return result;
        }

        /// <summary>
        /// The label of a labelled network was emptied: the network no longer keeps a label row.
        /// </summary>
        private void SetEmptyLabel(object srcEditor, ObjectTextBase obj, string defaultName, INetwork nwData, string newVar)
        {
            (nwData as NetworkCanvasData).bLabeled = false;
        }

        /// <summary>
        /// Writes the label editor's text into the label of the network that the editor stands on,
        /// when that is not the current network. True when the text was recorded.
        /// </summary>
        private bool SetHiddenLabelText(object srcEditor, string defaultName, string newVar)
        {
            // An editor without a network ID looks up ID 0.
            NetworkCanvasData network = FindNetworkByUUID((srcEditor as IActiveEditor)?.NetworkID ?? 0) as NetworkCanvasData;
            ObjectTextBase label = network?.FindBackgroundObject(OBJECT_TYPE.Label) as ObjectTextBase;
            // Nothing is recorded when that network has no label, the text is null, or the label
            // already holds the text.
            if (label == null || newVar == null || newVar == label.Text)
                return false;
            this.UndoableActionManager.RecordAction(new SetTextUndoableAction(this, network.ID, label, newVar, defaultName, srcEditor as IBoundary));
            return true;
        }

        /// <summary>
        /// In address mode the editor shows the address of the symbol that the part holds: the
        /// editor text names the same variable when it is that address.
        /// </summary>
        private bool CheckIsSameVariableWithAddressMode(string editorText, string currentText)
        {
            // Applies only in address symbol mode with both texts present. Any other case counts
            // as a different variable.
            if (OnGetSymbolModeHandler() != SYMBOL_MODE.SM_ADDRESS || string.IsNullOrEmpty(editorText) || string.IsNullOrEmpty(currentText))
                return false;
            string address = string.Empty;
            // The part's variable is resolved to its address in local and then global scope, and
            // compared to the editor text ignoring case. For example, a resolved "M10" matches an
            // editor text of "m10".
            return OnTryGetVarAddressInLocalAndGlobalScopeHandler(currentText, ref address)
                && string.Equals(address, editorText, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when the editor holds only the placeholder text.
        /// </summary>
        private bool CheckIsSyncEditorValueToDefaultText(ObjCommonEditor editor, ObjectTextBase textObject, string defaultName)
        {
            // An empty placeholder never matches, so parts without a default name are always
            // written.
            return editor != null && !string.IsNullOrEmpty(defaultName) && editor.EditValue?.ToString() == defaultName;
        }

        /// <summary>
        /// A find or replace is under way: it has set where it stops and has not been cleared.
        /// </summary>
        public bool IsFindReplacingContent()
        {
            // -1 is the cleared value of the search end index.
            return endFindNetworkIndex != -1;
        }

        /// <summary>
        /// A search starts in the downward direction.
        /// </summary>
        private SearchDirection previousSearchDirection = SearchDirection.Down;

        /// <summary>
        /// -1 means no search position has been set.
        /// </summary>
        private int findNetworkIndex = -1;

        /// <summary>
        /// -1 means no search end has been set. IsFindReplacingContent reads this value.
        /// </summary>
        private int endFindNetworkIndex = -1;
    }
}
