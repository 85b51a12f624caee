/*
 * Keeps the editing state of a graphic program canvas made of a list of networks, and routes most
 * work to those networks, to LayoutCalculator or to the event object. Variable generation binds
 * pins that still show the placeholder text to variables from the event object, and the matching
 * un-generate call resets pins by name. Inline block insertion goes through the undo manager
 * unless an undo action, a paste or a content-only load is in progress. Find next and replace walk
 * the networks in a circle. They share findNetworkIndex, endFindNetworkIndex, startObjectID and
 * isFirstFound, which StartSearching sets up and InitializeSearching clears. Bookmark, focus,
 * online-data and colour calls look up a network by ID and pass the request on.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// GraphicProgEditor Data
    /// </summary>
    public partial class GraphicProgCanvasData : GraphicProgBase,IFindReplace, IAddressUsageFunction,IGraphicLangAddressUsages, INetworkEventObject, IDisposable
    {
        #region Properties

        /// <summary>
        /// Target of Copy, which forwards to it directly, so it must be assigned before Copy is
        /// called.
        /// </summary>
        public NetworkCanvasData DestAreaSelectionNetworkData;
        private List<NetworkCanvasData.BlockLocation> FBusages;
        private List<IGraphicLangAddressUsageInfo> allRegisterUsageList;

        private bool IsTakeSnapshotAfterModifiedNetworkSuccess = false;
        private UndoableActionManager undoableActionManager;
        private IGraphicEventObject eventObject;
        public long LastSelectedNetworkID = 0;

        private TempLabelNameController tempLabelNameController;
        private IGraphicProgEditingRules rules;
        /// <summary>
        /// Per-canvas colour table. When it is null, the Colors property falls back to the event
        /// object's table.
        /// </summary>
        private Dictionary<int, System.Drawing.Color> colors;
        public bool IsOpenEditing = false;

        /// <summary>
        /// Current network index used by the search code. InitializeSearching wraps it to the first
        /// or last network when a search runs off either end.
        /// </summary>
        private int currNetworkIndex = -1;

        private bool isRegisterCmnt = false;
        private bool isShowNetworkComment = false;

        protected SYMBOL_MODE symbolMode = SYMBOL_MODE.SHORT;

        private ObjCommentsTooltip commentToolTip = null;

        #endregion Properties

        //FindReplace
        #region FindReplace
        private const int INIT_SEARCH_NETWORK_INDEX = -1;
        /// <summary>
        /// Passed by ref into each network's FindNext so the network can record whether a first
        /// match has been reached. StartSearching resets it to false.
        /// </summary>
        private bool isFirstFound = false;  
        /// <summary>
        /// Set to the current network index each time a search is anchored by StartSearching.
        /// </summary>
        private int startFindNetworkIndex;  //搜尋開始網路index
        /// <summary>
        /// Set in StartSearching from the event object's current object ID and passed to every
        /// network during the search. Replace passes it by ref, so a network can move the anchor.
        /// </summary>
        private long startObjectID;         //搜尋開始ObjectID,再回到此id時停止
        #endregion FindReplace
        #region NetworkEventObject

        /// <summary>
        /// 產生Variables回呼函數
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="blockID"></param>
        /// <returns></returns>
        public int GenVariablesByPrefixHandler(long networkID, long blockID, string prefix, ref List<string> pinReferenceNames, ref List<string> varNames)
        {
            // Counts only pins that actually received a variable, which is what the method
            // returns.
            int count = 0;
            // Both output lists are cleared and then filled together, so pinReferenceNames[i] and
            // varNames[i] always describe the same pin. A pin is added only when the callback
            // returns a variable.
            pinReferenceNames.Clear();
            varNames.Clear();

            BlockCanvasData block = this.FindBlockByUUID(networkID, blockID) as BlockCanvasData;
            if (block != null)
            {
                // Only variable input and output pins are candidates. Instance-name and other
                // parts of the block are ignored.
                var inVarObjs = block.BlockParts.Where(obj => (obj is ObjBlockInVarEditor || obj is ObjBlockOutVarEditor));

                if (inVarObjs != null)
                {
                    string customVarPrefix = prefix;

                    // Decides the naming scheme. Only FB blocks get a per-pin prefix; other blocks
                    // pass the caller's prefix unchanged for every pin.
                    bool isFBBlock = CheckIsFBBlock(block);
                    
                    string instanceName;
                    // Fills instanceName only for an FB block called with an empty prefix that has
                    // an instance editor part. Otherwise it stays null. The return value is not
                    // used here.
                    TryGetFBInstanceName(prefix, block, isFBBlock, out instanceName);

                    foreach (ObjectSymbolBase pin in inVarObjs)
                    {
                        // Pins already bound to a name are skipped. Only pins still showing the FB
                        // or FC placeholder text get a generated variable.
                        if (pin.Text == GraphicProgCommon.FB_DEFAULT_STR || pin.Text == GraphicProgCommon.FC_DEFAULT_STR)
                        {
                            List<BaseType> pinbasetypes = pin.AcceptVarTypeList;

                            // Example: prefix "" with instance text "Inst1" and pin "IN" gives
                            // "Inst1_IN", and prefix "P" gives "P_IN". A null instanceName
                            // concatenates as empty in C#, giving "_IN".
                            if (isFBBlock)
                            {
                                //customVarPrefix prefix_block name_pin name
                                customVarPrefix = string.IsNullOrEmpty(prefix) ? instanceName + "_" + pin.ReferenceName : prefix + "_" + pin.ReferenceName;
                            }

                            // The event object decides whether a variable is created or reused,
                            // and returns null for none. A null result leaves the pin untouched
                            // and uncounted.
                            Variable systemVar = this.EventObject.OnCheckAutoGenSymbolHandler(block.BlockName(), customVarPrefix,pinbasetypes,isFBBlock);
                            if (systemVar != null)
                            {
                                // Binds the pin in three places: the shown text, the variable
                                // object and a long ID derived from the variable's GlobalId.
                                pin.Text = systemVar.Name;
                                pin.VarInstance = systemVar;
                                pin.VarID = Utilities.GuidToLong(systemVar.GlobalId);

                                pinReferenceNames.Add(pin.ReferenceName);
                                varNames.Add(systemVar.Name);
                                count++;
                            }
                        }
                    }
                }
            }

            return count;
        }

        public int UnGenVariablesByPrefixHandler(long networkID, long blockID, List<string> pinReferenceNames, List<string> varNames)
        {
            // This local counts pins that are reset. The value actually returned is delcount.
            int count = 0;
            //Function Delete Symbol Var
            int delcount = this.EventObject.OnCheckUnGenSymbolsHandler(varNames);

            //UnReplace Symbol
            BlockCanvasData block = FindBlockByUUID(networkID, blockID) as BlockCanvasData;
            if (block != null)
            {
                var inVarObjs = block.BlockParts.Where(obj => (obj is ObjBlockInVarEditor || obj is ObjBlockOutVarEditor));
                if (inVarObjs != null)
                {
                    // The placeholder restored depends on block type. User and system FC blocks
                    // get the FC placeholder; every other type gets the FB placeholder.
                    string defaultSymbol = (block.ObjectType == OBJECT_TYPE.BLOCK_FC_USER || block.ObjectType == OBJECT_TYPE.BLOCK_FC_SYSTEM) ? GraphicProgCommon.FC_DEFAULT_STR : GraphicProgCommon.FB_DEFAULT_STR;

                    foreach (ObjectSymbolBase pin in inVarObjs)
                    {
                        // Pins are matched by their shown text. Any input or output pin whose text
                        // appears in varNames is reset, whichever call bound it.
                        if (varNames.Contains(pin.Text))
                        {
                            // Clears the binding in the same three places that
                            // GenVariablesByPrefixHandler set: text, variable object and ID.
                            pin.Text = defaultSymbol;
                            pin.VarInstance = null;
                            pin.VarID = 0;
                            count++;
                        }
                    }
                }
            }

            // Returns the event object's deletion count, not the number of pins reset. The two can
            // differ.
            return delcount;
        }

        /// <summary>
        ///  嘗試取使用者自行輸入的FB的instance名稱
        /// </summary>
        /// <param name="isFBBlock"></param>
        /// <returns></returns>
        static bool TryGetFBInstanceName(string prefix,BlockCanvasData block, bool isFBBlock, out string instanceName)
        {
            // instanceName is null unless the FB and empty-prefix case finds an instance editor
            // part.
            instanceName = null;
            if(isFBBlock &&  string.IsNullOrEmpty(prefix))
            {
                // Takes the first instance editor part of the block. Its Text is the name the user
                // typed.
                ObjectBase instObj = block.BlockParts.FirstOrDefault(p => p is ObjBlockInstEditor);
                if (instObj != null)
                {
                    instanceName = (instObj as ObjBlockInstEditor).Text;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 檢查是不是FB的Block
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        static bool CheckIsFBBlock(BlockCanvasData block)
        {
            bool isFBBlock = false;

            // Looks at the first ObjBlock part only. A block without one, or whose ObjBlock part
            // has any type other than BLOCK_FB_USER, is treated as not FB.
            ObjectBase funcNameobj = block.BlockParts.FirstOrDefault(p => p is ObjBlock);
            if(funcNameobj != null && funcNameobj.ObjectType == OBJECT_TYPE.BLOCK_FB_USER)//is FB
            {
                isFBBlock = true;
            }

            return isFBBlock;
        }

        #endregion NetworkEventObject

        #region Clone

        /// <summary>
        /// Copies each source network in order, using this canvas's Colors, which may come from the
        /// event object. An empty input gives an empty list.
        /// </summary>
        public List<NetworkCanvasData> CopyNetworks(List<NetworkCanvasData> srcNetworks)
        {
            List<NetworkCanvasData> networks = new List<NetworkCanvasData>();
            for (int networkIndex = 0; networkIndex < srcNetworks.Count; networkIndex++)
            {
                NetworkCanvasData newNetwork = srcNetworks[networkIndex].Copy(Colors);

                networks.Add(newNetwork);
            }

            return networks;
        }

        /// <summary>
        /// Single-network form of CopyNetworks, with the same colour source.
        /// </summary>
        public NetworkCanvasData CopiedNetwork(NetworkCanvasData srcNetwork)
        {
            return srcNetwork.Copy(Colors);
        }

        #endregion Clone

        #region InsertBlock

        /// <summary>
        /// Records the insertion as an undoable action when no undo action is executing, no paste
        /// is running and the event object does not report a content-only load. In any of those
        /// three cases it calls InsertInlineBlock directly, with nothing recorded and no
        /// start-position list.
        /// </summary>
        public BlockBase InsertInlineBlockUseUndoRedo(NetworkCanvasData nw, BlockInfo api, long currHitObjID, HIT_TYPE currHitType, INLINE_BLOCK_TYPE instr = INLINE_BLOCK_TYPE.ST, bool isCalcuateCanvas = true, Guid blockID = default(Guid))
        {
            BlockBase block = null;

            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun && !eventObject.OnIsLoadContentOnlyHandler())
            {
                // startPosIndexList stays null unless the click was on a branch or on the network
                // itself.
                List<int> startPosIndexList = null;
                // A branch hit type, or a hit object that is a branch block, uses the branch's
                // absolute index list in the direction given by the hit type.
                if (Utilities.IsBranchHitType(currHitType) || nw.FindBranchBlockByUUID(currHitObjID) != null)
                {
                    startPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(currHitObjID, Utilities.GetDirection(currHitType));
                }
                else if (currHitObjID == nw.ID)
                {
                    // A hit on the network itself uses the network's default insertion position.
                    startPosIndexList = nw.FindAbsoluteDefaultIndex();
                }


                // Packs every insertion input, including EN and ENO from the API info, so the
                // undoable action can rebuild the block on redo.
                CreateBlockParameter param = new CreateBlockParameter();
                param.Api = api;
                param.CurrHitObjID = currHitObjID;
                param.CurrHitType = currHitType;
                param.InstructionType = INSTRUCTION_TYPE.INSTR_INLINE_BLOCK;
                param.InlineBlockType = instr;
                param.IsCalcuateCanvas = isCalcuateCanvas;
                param.BlockGUID = blockID;
                param.GlobalStartPosIndexList = startPosIndexList;
                param.EN = api.EN;
                param.ENO = api.ENO;

                AddInlineBlockUndoableAction action = new AddInlineBlockUndoableAction(this, nw.ID, param);
                UndoableActionManager.RecordAction(action);
                // When the recorded action produced no block, the entry is removed so the undo
                // history gets no empty step.
                if (action.Block == null)
                {
                    UndoableActionManager.RemoveLastAction();
                }

                block = action.Block;
            }
            else
            {
                block = InsertInlineBlock(nw, api, currHitObjID, currHitType, instr, isCalcuateCanvas, blockID);
            }


            return block;
        }

        public  BlockBase InsertInlineBlock(NetworkCanvasData nw, BlockInfo api, long currHitObjID, HIT_TYPE currHitType, INLINE_BLOCK_TYPE instr = INLINE_BLOCK_TYPE.ST, bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
        {
            // currHitType is passed by ref to the network, but any change it makes is not returned
            // to this method's caller.
            return nw.InsertInlineBlock(api, currHitObjID, ref currHitType, instr, isCalcuateCanvas, blockID, posIndexList);
        }


        public void SetCurrentObjInlineText(ObjInlineText currentObjInlineText)
        {
            // Does nothing when no event object is attached.
            eventObject?.SetCurrentObjInlineText(currentObjInlineText);
        }

        public void ResetOffsetDisplayFormatDic()
        {
            // Clears the offset display format dictionary on every inline text object in every
            // network.
            InlineTextObjs?.ForEach(x => x.OffsetDisplayFormatDic = null);
        }
        /// <summary>
        /// Builds a new list on every get by walking all blocks of all networks. The cost grows
        /// with program size, and changes to the list do not affect the canvas.
        /// </summary>
        public List<ObjInlineText> InlineTextObjs
        {
            get
            {
                List<ObjInlineText> InlineStringObjList = new List<ObjInlineText>();

                foreach (INetwork network in networks)
                {
                    foreach (ObjectBase block in (network as NetworkCanvasData).Blocks)
                    {

                        // A block that is not a BlockBase becomes null here, and GetinlineTextObjs
                        // returns an empty list for null.
                        InlineStringObjList.AddRange(GetinlineTextObjs(block as BlockBase));
                    }
                }

                return InlineStringObjList;
            }
        }

        private List<ObjInlineText> GetinlineTextObjs(BlockBase block)
        {
            List<ObjInlineText> inlineTextObjects = new List<ObjInlineText>();
            if (block!=null)
            {
                // Branch and continuous blocks are containers and are searched recursively. The
                // foreach casts each of their parts to BlockBase.
                if (block.BlockType == BLOCK_TYPE.BLOCK_BRANCH || block.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    foreach (BlockBase blocks in block.BlockParts)
                    {
                        inlineTextObjects.AddRange(GetinlineTextObjs(blocks));
                    }
                }
                else if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    // Only normal blocks hold inline text parts directly. Other block types
                    // contribute nothing.
                    inlineTextObjects.AddRange(block.BlockParts.OfType<ObjInlineText>());
                }
            }

            return inlineTextObjects;
        }

        /// <summary>
        /// Lays out networks startNetworkIndex through endNetworkIndex, both inclusive. Each
        /// network is stacked under the previous one and renumbered, then the networks after the
        /// range are shifted by the change. When endNetworkIndex is out of range no layout happens,
        /// but the size is still recomputed and reported.
        /// </summary>
        public void RefreshNetworksData(int startNetworkIndex, int endNetworkIndex)
        {
            if (endNetworkIndex < networks.Count)
            {
                double prevEndPos = 0;
                NetworkCanvasData currNetwork = null;
                for (int index = startNetworkIndex; index <= endNetworkIndex; index++)
                {
                    currNetwork = networks[index] as NetworkCanvasData;
                    // The first network in the range keeps its own Y. Only the ones after it are
                    // moved.
                    if (index != startNetworkIndex)
                    {
                        currNetwork.Y = prevEndPos;
                    }

                    // Layout runs before prevEndPos is taken, so the stacking uses each network's
                    // height after layout.
                    LayoutCalculator.CalculateNetworkBlocksCanvasData(this, currNetwork.ID);

                    // Sequence numbers are 1-based. The network at index 2 shows number 3.
                    currNetwork.SetSequenceNumber(index + 1);

                    prevEndPos = currNetwork.Y + currNetwork.Height;
                }

                //Update additional Network Height
                if (networks.Count > (endNetworkIndex + 1))
                {
                    // Example: networks 2 and 3 were laid out, network 3 now ends at 190, and
                    // network 4 starts at 200. yOffSet is -10, so every later network moves up 10.
                    double yOffSet = prevEndPos - (networks[endNetworkIndex + 1] as NetworkCanvasData).Y;
                    if (yOffSet != 0)
                    {
                        // Passes the last laid-out network, so only networks after it are shifted.
                        LayoutCalculator.UpdateRemainingYPosition(this, currNetwork.ID, yOffSet);
                    }
                }
            }

            // Recomputes the canvas height from all networks and reports it together with
            // RealBoundary.
            Size newSize = LayoutCalculator.CheckGetGraphicalSizeHeight(this);
            eventObject?.OnGraphicalSizeChangedHandler(newSize, RealBoundary);

        }
        #endregion InsertBlock

        public bool GetFocusElementArea(long networkID, long blockID, OBJECT_TYPE objType, PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE hitType, ref Rect focusArea)
        {
            // Returns false and leaves focusArea unchanged when the network ID is unknown.
            bool isGetFocusArea = false;
            NetworkCanvasData network = FindNetworkByUUID( networkID) as NetworkCanvasData;
            if (network != null)
            {
                isGetFocusArea = network.GetFocusElementArea(blockID, objType, hitType, ref focusArea);
            }

            return isGetFocusArea;
        }

        private void RefreshSelection()
        {
            // Clears every selection first so that exactly the chosen network ends up selected.
            UnSelectAllNetworks();

            // -1 means no current network here, so the first network is selected instead.
            if (CurrentNetworkIndex == INIT_SEARCH_NETWORK_INDEX)
            {
                SelectNetworkByIndex(0);
            }
            else
            {
                SelectNetworkByIndex(this.CurrentNetworkIndex);
            }
        }

        public Dictionary<int, System.Drawing.Color> Colors
        {
            // Uses the canvas's own table when it has one. Otherwise it uses the event object's
            // table, and null when there is no event object.
            get
            {
                if (eventObject != null && this.colors == null)
                {
                    return eventObject.Colors;
                }

                return this.colors;
            }
        }

        #region Default Block Width and Symbol Width
        /// <summary>
        /// These getters and setters forward to LayoutCalculator. This class stores none of the
        /// widths or character counts itself.
        /// </summary>
        public double GetSymbolWidth()
        {
            return LayoutCalculator.GetSymbolWidth();
        }

        public void SetSymbolWidth(double width)
        {
            LayoutCalculator.SetSymbolWidth(width);
        }

        public int GetOperandChars()
        {
            return LayoutCalculator.GetOperandChars();
        }

        public void SetOperandChars(int charsAmount)
        {
            LayoutCalculator.SetOperandChars(charsAmount);
        }

        public double GetBlockWidth()
        {
            return LayoutCalculator.GetBlockWidth();
        }

        public void SetBlockWidth(double width)
        {
            LayoutCalculator.SetBlockWidth(width);
        }

        public int GetBlockChars()
        {
            return LayoutCalculator.GetBlockChars();
        }

        public void SetBlockChars(int charsAmount)
        {
            LayoutCalculator.SetBlockChars(charsAmount);
        }

        #endregion

        public void ShowAllowedDraggingArrow(long networkID = 0, long blockID = 0, bool isHover = true)
        {
            // The default networkID of 0 normally finds nothing, and the first network is used.
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (network == null)
            {
                network = networks.Count > 0 ? networks[0] as NetworkCanvasData : null;
            }

            if (network != null)
            {
                // The arrow is shown above the network's first block only when blockID is not in
                // that network, for example the default 0.
                if (network.FindBlockByUUID(blockID) == null)
                {
                    (FindFirstBlock(network) as BlockCanvasData).ShowAllowedDraggingArrow(INSERT_DIRECTION.ABOVE, isHover);
                }
            }
        }


        public bool UpdateBlockOnlineData(long networkID, long blockID, OBJECT_TYPE objType, String pinName, String value)
        {
            bool isUpdate = false;
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            // An unknown network ID falls back to the first network, so the update goes to network
            // 0 rather than failing.
            if (network == null)
            {
                network = FindNetworkByIndex(0) as NetworkCanvasData;
            }

            if (network != null)
            {
                isUpdate = network.UpdateBlockOnlineData(blockID, objType, pinName, value);
            }

            return isUpdate;
        }

        public bool RefreshNetworkColor(OBJECT_TYPE objType)
        {
            bool isColorUpdated = false;
            // Only the connection, bus-bar and inverted continuous types listed below affect
            // network colours. Any other type returns false without touching a network.
            switch (objType)
            {
                case OBJECT_TYPE.BLOCK_CONTINUOUS_INVERT:
                case OBJECT_TYPE.BLOCK_CONTINUOUS_AND_INVERT:
                case OBJECT_TYPE.BLOCK_CONTINUOUS_OR_INVERT:
                case OBJECT_TYPE.BLOCK_CONTINUOUS_XOR_INVERT:
                case OBJECT_TYPE.OBJ_CONNECTION:
                case OBJECT_TYPE.OBJ_RUNG_INPUT_BS:
                case OBJECT_TYPE.VIRTUAL_BUS_BAR_Object:
                    {
                        // Every network is refreshed, even after one has reported a change. The
                        // result is true if any of them changed.
                        foreach (NetworkCanvasData network in networks)
                        {
                            if (network.RefreshNetworkColor(objType))
                            {
                                isColorUpdated = true;
                            }
                        }
                    }
                    break;
            }

            return isColorUpdated;
        }


        #region Find

        /// <summary>
        /// 尋找所有符合尋找條件的資料
        /// </summary>
        /// <param name="info">尋找條件</param>
        /// <returns>符合尋找條件的資料</returns>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> findResultInfoList = new List<IFindResultInfo>();

            // Network numbers passed to each network are 1-based and follow list order.
            int networkNo = 1;
            foreach (NetworkCanvasData network in networks)
            {
                IEnumerable<IFindResultInfo> networkFindResultInfoList = network.FindAll(info, networkNo, SymbolMode);
                findResultInfoList.AddRange(networkFindResultInfoList);
                networkNo++;
            }

            if (info.SearchDocumentMode == SearchDocumentMode.CurrentDocument)
            {
                // In current-document mode each result is given this canvas's POU name, member
                // name and global ID. Each result is cast to ProgrammingFindResultInfo.
                foreach (IFindResultInfo ret in findResultInfoList)
                {
                    ProgrammingFindResultInfo findResult = ret as ProgrammingFindResultInfo;
                    findResult.ProgramLocation.SourceName = POUName;
                    findResult.ProgramLocation.MemberName = MemberName;
                    if (findResult.ElementType != ElementType.outBlockOrInlineText)
                    {
                        // MainLocation is zero-based. A match in network index 0 is labelled with
                        // the localized network word followed by "(1)".
                        string targetPosition = UIFrameworkManager.LanguageManager.GetString("PRG_Network") + " (" + (findResult.ProgramLocation.MainLocation + 1).ToString() + ")";
                        findResult.TargetPosition = targetPosition;
                    }
                    // An empty member name marks a normal program view. Any other name marks a POU
                    // member view.
                    findResult.ProgrammingViewManagerType = MemberName == string.Empty ? ProgrammingViewManagerType.NORMAL : ProgrammingViewManagerType.POUMEMBER;
                    findResult.ProgramLocation.SourceGlobalId = GlobalId;
                }
            }


            return findResultInfoList;
        }

        /// <summary>
        /// 尋找下一個符合尋找條件的資料
        /// </summary>
        /// <param name="info">尋找條件</param>
        /// <returns>符合尋找條件的資料</returns>
        public bool FindNext(IFindReplaceInfo info)
        {
            bool isFindSuccess = false;

            // A change of direction discards the current walk, so StartSearching re-anchors on the
            // current network with new end bounds.
            if (previousSearchDirection != info.SearchDirection)
            {
                findNetworkIndex = INIT_SEARCH_NETWORK_INDEX;
            }
            previousSearchDirection = info.SearchDirection;


            // Downward search walks forward from the current network and wraps from the last
            // network to the first. It stops after the end network, which is the one before the
            // start. With 4 networks and current 2, the end is 1 and the order is 2, 3, 0, 1.
            if (info.SearchDirection == SearchDirection.BOTTOM)
            {
                if (findNetworkIndex == INIT_SEARCH_NETWORK_INDEX)
                {
                    StartSearching(info.SearchDirection);
                }

                // Not yet at the end network: search this network, and on a miss move to the next
                // network and recurse. Recursion depth grows with the number of networks without a
                // match.
                if (findNetworkIndex != endFindNetworkIndex)
                {
                    if (findNetworkIndex < 0)
                    {
                        findNetworkIndex = 0;
                    }

                    if (findNetworkIndex >= networks.Count)
                    {
                        findNetworkIndex = 0;
                    }

                    // Passes the 1-based network number, the anchor object and the isFirstFound
                    // flag, so the network can stop when the search returns to the starting
                    // object.
                    if ((networks[findNetworkIndex] as NetworkCanvasData).FindNext(info, findNetworkIndex + 1, startObjectID, ref isFirstFound, SymbolMode))
                    {
                        isFindSuccess = true;
                    }
                    else
                    {
                        findNetworkIndex++;
                        if (findNetworkIndex >= networks.Count)
                        {
                            findNetworkIndex = 0;
                        }

                        isFindSuccess = FindNext(info);
                    }
                }
                else if (findNetworkIndex == endFindNetworkIndex)
                {
                    if (findNetworkIndex < 0)
                    {
                        findNetworkIndex = 0;
                    }

                    if (findNetworkIndex >= networks.Count)
                    {
                        findNetworkIndex = 0;
                    }

                    if ((networks[findNetworkIndex] as NetworkCanvasData).FindNext(info, findNetworkIndex + 1, startObjectID, ref isFirstFound, SymbolMode))
                    {
                        isFindSuccess = true;
                    }
                    else
                    {
                        // InitializeSearching only wraps currNetworkIndex when CurrentNetworkIndex
                        // + 1 runs past the last network. It always clears findNetworkIndex to -1.
                        InitializeSearching(this.CurrentNetworkIndex+1);
                        isFindSuccess = false;
                    }
                }
                else
                {
                    InitializeSearching(CurrentNetworkIndex + 1);
                    isFindSuccess = false;
                }
            }
            else if (info.SearchDirection == SearchDirection.TOP)
            {
                if (findNetworkIndex == INIT_SEARCH_NETWORK_INDEX)
                {
                    StartSearching(info.SearchDirection);
                }

                if (findNetworkIndex != endFindNetworkIndex)
                {
                    if (findNetworkIndex < 0)
                    {
                        findNetworkIndex = networks.Count - 1;
                    }

                    if ((networks[findNetworkIndex] as NetworkCanvasData).FindNext(info, findNetworkIndex + 1, startObjectID, ref isFirstFound, SymbolMode))
                    {
                        isFindSuccess = true;
                    }
                    else
                    {
                        findNetworkIndex--;
                        if (findNetworkIndex < 0)
                        {
                            // Wraps to the last network using NetworkCount rather than
                            // networks.Count.
                            findNetworkIndex = (int)NetworkCount - 1;
                        }

                        isFindSuccess = FindNext(info);
                    }
                }
                else if (findNetworkIndex == endFindNetworkIndex)
                {
                    if (findNetworkIndex < 0)
                    {
                        findNetworkIndex = networks.Count - 1;
                    }

                    if ((networks[findNetworkIndex] as NetworkCanvasData).FindNext(info, findNetworkIndex + 1, startObjectID, ref isFirstFound, SymbolMode))
                    {
                        isFindSuccess = true;
                    }
                    else
                    {
                        InitializeSearching(this.CurrentNetworkIndex - 1);
                        isFindSuccess = false;
                    }
                }
                else
                {
                    InitializeSearching(this.CurrentNetworkIndex - 1);
                    isFindSuccess = false;
                }
            }

            return isFindSuccess;
        }

        /// <summary>
        /// 取代尋找到的資料
        /// </summary>
        /// <param name="info">尋找條件</param>
        /// <returns>是否取代成功</returns>
        public bool Replace(IFindReplaceInfo info)
        {
            bool ret = false;

            // Replace walks networks in the same circle as FindNext, but each network's Replace
            // takes startObjectID by ref, so a replacement can move the anchor.
            if (previousSearchDirection != info.SearchDirection)
            {
                findNetworkIndex = INIT_SEARCH_NETWORK_INDEX;
            }
            previousSearchDirection = info.SearchDirection;

            if (info.SearchDirection == SearchDirection.BOTTOM)
            {
                if (findNetworkIndex == INIT_SEARCH_NETWORK_INDEX)
                {
                    StartSearching(info.SearchDirection);
                }

                if (findNetworkIndex != endFindNetworkIndex)
                {
                    if (findNetworkIndex < 0)
                    {
                        findNetworkIndex = 0;
                    }

                    if (findNetworkIndex >= networks.Count)
                    {
                        findNetworkIndex = 0;
                    }

                    // A successful replace stops the walk here. The next call continues from the
                    // same network.
                    if ((networks[findNetworkIndex] as NetworkCanvasData).Replace(info, findNetworkIndex + 1, ref startObjectID, SymbolMode))
                    {
                        ret = true;
                    }
                    else
                    {
                        findNetworkIndex++;
                        if (findNetworkIndex >= networks.Count)
                        {
                            findNetworkIndex = 0;
                        }

                        ret = Replace(info);
                    }
                }
                else if (findNetworkIndex == endFindNetworkIndex)
                {
                    if (findNetworkIndex < 0)
                    {
                        findNetworkIndex = 0;
                    }

                    if (findNetworkIndex >= networks.Count)
                    {
                        findNetworkIndex = 0;
                    }

                    if ((networks[findNetworkIndex] as NetworkCanvasData).Replace(info, findNetworkIndex + 1, ref startObjectID, SymbolMode))
                    {
                        ret = true;
                    }
                    else
                    {
                        InitializeSearching(this.CurrentNetworkIndex + 1);
                        ret = false;
                    }
                }
                else
                {
                    InitializeSearching(this.CurrentNetworkIndex + 1);
                    ret = false;
                }
            }
            else if (info.SearchDirection == SearchDirection.TOP)
            {
                if (findNetworkIndex == INIT_SEARCH_NETWORK_INDEX)
                {
                    StartSearching(info.SearchDirection);
                }

                if (findNetworkIndex != endFindNetworkIndex)
                {
                    if (findNetworkIndex < 0)
                    {
                        findNetworkIndex = networks.Count - 1;
                    }

                    if ((networks[findNetworkIndex] as NetworkCanvasData).Replace(info, findNetworkIndex + 1, ref startObjectID, SymbolMode))
                    {
                        ret = true;
                    }
                    else
                    {
                        findNetworkIndex--;
                        // Only the upward walk hides active editors before moving to the previous
                        // network.
                        OnHideActiveEditors();
                        if (findNetworkIndex < 0)
                        {
                            findNetworkIndex = (int)NetworkCount - 1;
                        }

                        ret = Replace(info);
                    }
                }
                else if (findNetworkIndex == endFindNetworkIndex)
                {
                    if (findNetworkIndex < 0)
                    {
                        findNetworkIndex = networks.Count - 1;
                    }

                    if ((networks[findNetworkIndex] as NetworkCanvasData).Replace(info, findNetworkIndex + 1, ref startObjectID, SymbolMode))
                    {
                        ret = true;
                    }
                    else
                    {
                        InitializeSearching(this.CurrentNetworkIndex - 1);
                        ret = false;
                    }
                }
                else
                {
                    InitializeSearching(this.CurrentNetworkIndex - 1);
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// 取代所有符合搜尋條件的資料
        /// </summary>
        /// <param name="info">搜尋條件</param>
        /// <returns>取代成功資料</returns>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Replaces in every network in order. In current-document mode only the global ID is
            // stamped on the results, unlike FindAll, which also sets names and positions.
            List<IFindResultInfo> findResultInfoList = new List<IFindResultInfo>();
            int networkNo = 1;

            foreach (NetworkCanvasData network in networks)
            {
                IEnumerable<IFindResultInfo> networkFindResultInfoList = network.ReplaceAll(info, networkNo, SymbolMode);
                findResultInfoList.AddRange(networkFindResultInfoList);
                networkNo++;
            }

            if (info.SearchDocumentMode == SearchDocumentMode.CurrentDocument)
            {
                foreach (IFindResultInfo ret in findResultInfoList)
                {
                    ProgrammingFindResultInfo findResult = ret as ProgrammingFindResultInfo;
                    findResult.ProgramLocation.SourceGlobalId = GlobalId;
                }
            }

            return findResultInfoList;
        }

		#region EventHandler

        public void OnTrySetCommentHandler(string address, string comment)
        {
            // Forwards to the event object without a null check, so an event object must be
            // attached.
            eventObject.OnTrySetCommentHandler(address, comment);
        }

        public void OnTrySetVariableCommentHandler(string varName, string comment)
        {
            eventObject.OnTrySetVariableCommentHandler(varName, comment);
        }

        #endregion EventHandler


        /// <summary>
        /// The gotoNetworkIndex argument is only checked against the range. An index inside the
        /// range leaves currNetworkIndex unchanged. Example with 4 networks: 4 wraps
        /// currNetworkIndex to 0, -1 wraps it to 3, and 2 changes nothing.
        /// </summary>
        private void InitializeSearching(int gotoNetworkIndex = INIT_SEARCH_NETWORK_INDEX)
        {
            if (gotoNetworkIndex < 0)
            {
                currNetworkIndex = networks.Count - 1;
            }
            if (gotoNetworkIndex >= networks.Count)
            {
                currNetworkIndex = 0;
            }

            // Clearing findNetworkIndex makes the next FindNext or Replace call StartSearching
            // again.
            findNetworkIndex = INIT_SEARCH_NETWORK_INDEX;
        }

        private void StartSearching(SearchDirection direction)
        {
            // Anchors the search on the current network and restarts first-match tracking.
            startFindNetworkIndex = CurrentNetworkIndex;

            findNetworkIndex = CurrentNetworkIndex;
            isFirstFound = false;

            if (direction == SearchDirection.BOTTOM)
            {
                // Downward, the end is the network before the start. Starting at 0, the end wraps
                // to the last network.
                endFindNetworkIndex = findNetworkIndex - 1;
                if (endFindNetworkIndex < 0)
                {
                    endFindNetworkIndex = networks.Count - 1;
                }
            }
            else if (direction == SearchDirection.TOP)
            {
                // Upward, the end is the network after the start. With 4 networks and current 3,
                // the end wraps to 0.
                endFindNetworkIndex = findNetworkIndex + 1;
                if (endFindNetworkIndex >= networks.Count)
                {
                    endFindNetworkIndex = 0;
                }
            }

            // With one network, findNetworkIndex goes back to -1 and end is 0. The first pass
            // normalizes -1 to 0 and searches it; a miss wraps back to 0, which now equals end, so
            // network 0 gets a second and final try.
            if (networks.Count == 1)
            {
                findNetworkIndex = INIT_SEARCH_NETWORK_INDEX;
            }

            // The object that is current when the search starts becomes the stop marker passed to
            // each network.
            startObjectID = eventObject.OnGetCurrentObjectID();
        }

        public string GetReplaceAllDisplayName(IFindReplaceInfo info)
        {
            return eventObject.GetReplaceAllDisplayName(info);
        }

        public string GetReplaceAllSourceName()
        {
            return eventObject.GetReplaceAllSourceName();
        }

        public string GetReplaceAllMemberName()
        {
            return eventObject.GetReplaceAllMemberName();
        }
        #endregion FindReplace


        #region Copy/Cut/Paste

        /// <summary>
        /// Returns null, not an empty list, when the network ID is unknown.
        /// </summary>
        public List<ObjectBase> GetCurrentAreaSelection(long networkID)
        {
            List<ObjectBase> blocks = null;

            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (network != null)
            {
                blocks = network.SelectedAreaBlocks;
            }

            return blocks;
        }

        /// <summary>
        /// Notifies the event object only when the network returns a non-empty rectangle. The
        /// method itself always returns false.
        /// </summary>
        public bool RefreshActiveAreaSelection(long networkID)
        {
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (network != null)
            {
                Rect areaRect = network.RefreshActiveAreaSelection();
                if (areaRect != Rect.Empty)
                {
                    eventObject.OnUpdateActiveAreaShapeHandler(networkID, areaRect);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false when the network ID is unknown. Otherwise it returns whether the network
        /// accepted the new shape.
        /// </summary>
        public bool RefreshActiveAreaSelection(long networkID, Rect areaRect)
        {
            bool isRefreshed = false;
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (network != null)
            {
                isRefreshed = network.UpdateActiveAreaShape(areaRect);
            }

            return isRefreshed;
        }

        /// <summary>
        /// Uses the current network index directly, so that index must point at an existing
        /// network.
        /// </summary>
        public long GetCurrentBlockByHitType(long currBlockID, HIT_TYPE hitType)
        {
            return (FindNetworkByIndex(this.CurrentNetworkIndex) as NetworkCanvasData).GetCurrentBlockByHitType(currBlockID, hitType);
        }

      
        #endregion

        /// <summary>
        /// Flattens a block list into the IDs of normal blocks only. Branch and continuous
        /// containers contribute their nested normal blocks' IDs, not their own. Example: [A,
        /// branch{C, continuous{E}}] gives [A, C, E]. Each list item is cast to BlockBase.
        /// </summary>
        public List<long> GetBlocks(List<ObjectBase> blockList)
        {
            List<long> uuidList = new List<long>();
            foreach (BlockBase obj in blockList)
            {
                switch (obj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        uuidList.Add(obj.ID);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        List<long> targetList = GetBlocks(obj.BlockParts);
                        uuidList.AddRange(targetList);
                        break;
                }
            }

            return uuidList;
        }

        #region Copy
        /// <summary>
        /// GetAreaSelection to Copy Handler
        /// 進行選取內容區域的複製
        /// </summary>
        /// <returns>複製的內容</returns>
        public List<ObjectBase> Copy(List<ObjectBase> blocks,bool isCreateNewID = true)
        {
            // Forwards to DestAreaSelectionNetworkData with the caller's isCreateNewID choice.
            return DestAreaSelectionNetworkData.Copy(blocks, isCreateNewID);
        }
        #endregion Copy

        #region Bookmark

        /// <summary>
        /// 切換Network的書籤狀態.
        /// </summary>
        /// <param name="networkID"></param>
        public bool ToggleBookmark(long networkID, ref long disabledObjID)
        {
            bool isEnable = false;
            // An ID of 0 is rejected and disabledObjID is left untouched.
            if (networkID == 0)
            {
                return false;
            }

            // Flips the bookmark. disabledObjID is only written when an existing bookmark is
            // turned off. The return value is the new state.
            if (IsBookmarkEnabled(networkID))
            {
                disabledObjID = DisableBookmark(networkID);
                isEnable = false;
            }
            else
            {
                EnableBookmark(networkID);
                isEnable = true;
            }

            return isEnable;
        }


        public NetworkCanvasData EnableBookmark(long networkID)
        {
            // Sets the flag and adds the bookmark on the network. Returns null and changes nothing
            // when the ID is unknown.
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (network != null)
            {
                network.IsBookmark = true;
                network.AddBookmark();
            }

            return network;
        }

        public long DisableBookmark(long networkID)
        {
            // There is no null check here, so the network ID must exist. The returned ID comes
            // from the network's HideBookmark.
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            network.IsBookmark = false;

            return network.HideBookmark();
        }


        #endregion Bookmark

    }
}
