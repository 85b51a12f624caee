/*
 * Keeps a ladder network's objects in step with variable renames and function-block changes, and
 * gathers the network's address usage. Nearly every method walks the block tree the same way:
 * top-level Blocks are visited, normal blocks (BlockCanvasData) are handled directly, and branch
 * blocks are recursed into through a private overload that takes a BlockBase, which also descends
 * into parallel first-or blocks below the top level. Renames flow from RefreshVariableUsage into
 * per-object handling and SyncVariableUsage, which rewrites symbol text and then appends
 * visible-device and register-usage records on the block. The AllRegisterUsageList getter
 * refreshes every canvas with Index and Args and caches the result in a field that
 * AllRegisterUsageListRef returns, so Args must be set before the getter is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject,INumberOfDecimalPlaceEventObject 
    {
        #region -- Method

        /// <summary>
        /// Binds objects whose full text equals the variable's name to VariableID across the whole
        /// network, summing the counts returned per block. At this top level only normal and branch
        /// blocks are visited, so a parallel first-or block is reached only when it sits inside a
        /// branch.
        /// </summary>
        public int InitialSyncVariableUsage(long VariableID, Variable variable, int networkIndex)
        {
            int counter = 0;
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        counter += InitialSyncVariableUsage(block as BlockCanvasData, VariableID, variable, networkIndex);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        counter += InitialSyncVariableUsage(block, VariableID, variable, networkIndex);
                        break;
                }
            }
            return counter;
        }

        /// <summary>
        /// Recurses through a branch's parts; below the top level parallel first-or blocks are
        /// descended into as well, so a normal block nested at any depth is reached.
        /// </summary>
        private int InitialSyncVariableUsage(BlockBase block, long VariableID, Variable variable, int networkIndex)
        {
            int counter = 0;
            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        counter += InitialSyncVariableUsage(subBlock as BlockCanvasData, VariableID, variable, networkIndex);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        counter += InitialSyncVariableUsage(subBlock, VariableID, variable, networkIndex);
                        break;
                }
            }

            return counter;
        }

        /// <summary>
        /// Only contacts, horizontal variables and block in/out variable editors are examined, each
        /// cast to ObjectSymbolBase; every other object type is passed over.
        /// </summary>
        private int InitialSyncVariableUsage(BlockCanvasData block, long VariableID, Variable variable, int networkIndex)
        {
            int counter = 0;
            foreach (IObject obj in block.BlockParts)
            {
                switch (obj.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_PARA_CONTACT_N:
                    case OBJECT_TYPE.OBJ_PARA_CONTACT_P:
                    case OBJECT_TYPE.OBJ_HORIZONTAL_VARIABLE:
                    case OBJECT_TYPE.OBJ_BLOCK_IN_VAR_EDITOR:
                    case OBJECT_TYPE.OBJ_BLOCK_OUT_VAR_EDITOR:
                        {
                            ObjectSymbolBase objSymbol = obj as ObjectSymbolBase;
                            // The match is exact and case-sensitive on the full text; a match sets
                            // VarID, while the displayed text is left as it is.
                            if (objSymbol.FullText == variable.Name)
                            {
                                objSymbol.VarID = VariableID;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return counter;
        }

        /// <summary>
        /// Pushes a change of one variable property into every block of the network and returns how
        /// many objects were updated. propertyName is compared with nameof(Variable.Address) and
        /// nameof(Variable.Name) further down; any other name takes the general rename path. As in
        /// InitialSyncVariableUsage, only normal and branch blocks are visited at this level.
        /// </summary>
        public int RefreshVariableUsage(long VariableID, Variable variable, string propertyName, int networkIndex)
        {
            int counter = 0;
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        counter += RefreshVariableUsage(block as BlockCanvasData, VariableID, variable, propertyName, networkIndex);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        counter += RefreshVariableUsage(block, VariableID, variable, propertyName, networkIndex);
                        break;
                }
            }
            return counter;
        }

        /// <summary>
        /// Same recursion as the other BlockBase overloads, summing what each nested normal block
        /// reports.
        /// </summary>
        private int RefreshVariableUsage(BlockBase block, long VariableID, Variable variable, string propertyName, int networkIndex)
        {
            int counter = 0;
            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        counter += RefreshVariableUsage(subBlock as BlockCanvasData, VariableID, variable, propertyName, networkIndex);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        counter += RefreshVariableUsage(subBlock, VariableID, variable, propertyName, networkIndex);
                        break;
                }
            }

            return counter;
        }

        /// <summary>
        /// Handles one normal block in a single pass over its parts in their stored order. Several
        /// locals carry state from one part to the parts after it, so the order of BlockParts
        /// decides which online object, block object and guid a later part sees.
        /// </summary>
        private int RefreshVariableUsage(BlockCanvasData block, long VariableID, Variable variable, string propertyName, int networkIndex)
        {
            int counter = 0;
            string currentBlockName = string.Empty;
            string blockAddress = string.Empty;
            // Last address, coil or online-value object seen; it is handed to SyncVariableUsage
            // for contacts and editors that come after it, and stays null if none came first.
            ObjOnlineObjBase objOnline = null;
            // Last FB or FC block object seen; an OBJ_BLOCK_TYPE part compares against it, and pin
            // records are written at the end only if one was found.
            ObjBlock blockObj = null;
            // Pin addresses queued by online-value parts; they are written to the block's register
            // usage after the loop, once blockObj is known.
            List<BlockPinAddressInfo> blockPinAddressInfo = new List<BlockPinAddressInfo>();
            // CompilerRefGuid of the most recent block in/out variable editor, attached to the
            // next online-value pin record; it stays 0 if no editor came before.
            long varGuid = 0;
            //讀取Block內容的標註資訊
            foreach (IObject obj in block.BlockParts)
            {
                switch (obj.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_PARA_ADDRESS:
                    case OBJECT_TYPE.OBJ_PARA_COIL:
                    case OBJECT_TYPE.OBJ_PARA_COIL_SET:
                        {
                            objOnline = obj as ObjOnlineObjBase;
                        }
                        break;
                    case OBJECT_TYPE.OBJ_INLINE_TEXT:
                        {
                            // Inline text holds an expression; every variable token naming the old
                            // variable is renamed in place, keeping its index and member suffixes.
                            ObjInlineText inlineText = obj as ObjInlineText;
                            if (inlineText != null)
                            {
                                string oldReferenceName = inlineText.ReferenceName;
                                string oldFullName = variable?.OldName;
                                string newFullName = variable?.Name;

                                StringBuilder updatedReferenceName = new StringBuilder(oldReferenceName);

                                string variableToken = "";
                                // Runs only on a real rename: all three strings must be present
                                // and the names must differ other than by letter case, so changing
                                // only the case of a name leaves the expression untouched.
                                if (!string.IsNullOrWhiteSpace(oldReferenceName) &&
                                    !string.IsNullOrWhiteSpace(oldFullName) &&
                                    !string.IsNullOrWhiteSpace(newFullName) &&
                                    !oldFullName.Equals(newFullName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // The scanner yields candidate variable tokens, each with its
                                    // text and its start index in the original expression.
                                    var tokenList = new StScanner().ScanAddVariableCandiate(oldReferenceName);
                                    if (tokenList != null && tokenList.Any())
                                    {
                                        // Tokens are replaced from last to first so that changing
                                        // the length of a later token does not shift the
                                        // StartIndex of earlier tokens still to be handled.
                                        for (int i = tokenList.Count - 1; i >= 0; i--)
                                        {
                                            // The base name is the text before the first dot, then
                                            // before any '['; for a token 'Motor[2].Speed' this
                                            // gives 'Motor', and for 'Motor[2]' also 'Motor'.
                                            if (tokenList[i].Text.Contains('.'))
                                            {
                                                var arrays = tokenList[i].Text.Split('.');
                                                variableToken = arrays[0].IndexOf('[') > -1 ? arrays[0].Remove(arrays[0].IndexOf('[')) : arrays[0];
                                            }
                                            else
                                            {
                                                variableToken = tokenList[i].Text.IndexOf('[') > -1 ? tokenList[i].Text.Remove(tokenList[i].Text.IndexOf('[')) : tokenList[i].Text;
                                            }
                                            // On a case-insensitive match, oldFullName.Length
                                            // characters at the token's start are swapped for the
                                            // new name, so with old 'Motor' and new 'Pump' the
                                            // token 'Motor[2].Speed' becomes 'Pump[2].Speed'.
                                            if (variableToken.Equals(oldFullName, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                updatedReferenceName.Remove(tokenList[i].StartIndex, oldFullName.Length)
                                                    .Insert(tokenList[i].StartIndex, newFullName);
                                            }
                                        }
                                    }
                                    var replacedExpression = updatedReferenceName.ToString();
                                    // Only a changed expression is written back and counted, so a
                                    // scan that finds no matching token leaves ReferenceName and
                                    // the count unchanged.
                                    if (!replacedExpression.Equals(oldReferenceName))
                                    {
                                        inlineText.ReferenceName = replacedExpression;  
                                        counter += 1;
                                    }
                                }
                            }
                        }
                        break;
                    case OBJECT_TYPE.OBJ_PARA_CONTACT_N:
                    case OBJECT_TYPE.OBJ_PARA_CONTACT_P:
                    case OBJECT_TYPE.OBJ_HORIZONTAL_VARIABLE:
                        {
                            // On an address change the contact is not renamed; if its text equals
                            // the variable's address, every register usage record of the block is
                            // cleared at once.
                            if (propertyName == nameof(Variable.Address))
                            {
                                // address 改變時, object上的field會被clear掉, 讀不到這個值
                                if (variable.Address == (obj as ObjectTextBase).Text)
                                {
                                    block.ClearAllRegisterUsageInRecord();
                                }
                            }
                            else
                            {
                                // Any other property change renames the symbol through
                                // SyncVariableUsage with both visible-device and register-usage
                                // records enabled.
                                var objParaBoolean = obj as ObjectSymbolBase;
                                counter += SyncVariableUsage(networkIndex, block, variable, VariableID, objOnline, objParaBoolean, true, true);
                            }
                        }
                        break;

                    case OBJECT_TYPE.OBJ_COMMENT_CANVAS:
                        {
                            //更新註解名稱
                            ObjAddressInfo comment = obj as ObjAddressInfo;
                            // The comment's symbol is compared with the variable's new name, and
                            // only on a match is the sync handler called with that name by
                            // reference.
                            currentBlockName = variable.Name;
                            if (comment.SymbolName.Equals(currentBlockName))
                            {
                                comment.OnSyncSymbolAndAddressHandler(ref currentBlockName);
                            }
                        }
                        break;
                    case OBJECT_TYPE.OBJ_BLOCK_FB:
                    case OBJECT_TYPE.OBJ_BLOCK_FC:
                    case OBJECT_TYPE.OBJ_BLOCK_INLINE_FB:
                    case OBJECT_TYPE.OBJ_BLOCK_INLINE_FC:
                        {
                            // Remembered so that a following OBJ_BLOCK_TYPE part can tell whether
                            // this block is an instance of the renamed type, by comparing
                            // BlockName with the variable's data type name.
                            blockObj = obj as ObjBlock;
                        }
                        break;
                    case OBJECT_TYPE.OBJ_BLOCK_TYPE:
                        {
                            // 修改trace編輯器的block type名稱時,原本的block物件需要reset
                            if ((variable != null) && (blockObj != null) && (variable.DataType.ToString() == blockObj.BlockName))
                            {
                                // Only a Name change is handled here; the part is either already
                                // bound to VariableID, in which case its text is set to the new
                                // name before syncing, or unbound (VarID 0) with the old name
                                // still as its text.
                                if (propertyName == nameof(Variable.Name))
                                {
                                    ObjectSymbolBase objSymbol = obj as ObjectSymbolBase;
                                    if (objSymbol.VarID == VariableID)
                                    {
                                        objSymbol.Text = variable.Name;
                                        currentBlockName = objSymbol.Text;
                                        counter += SyncVariableUsage(networkIndex, block, variable, VariableID, objOnline, objSymbol);
                                    }
                                    else if (objSymbol.VarID == 0 && objSymbol.Text == variable.OldName)
                                    {
                                        // Binding the ID leaves the old name in the text, so
                                        // SyncVariableUsage then finds its first word equal to
                                        // OldName, rewrites it to the new name and counts one.
                                        objSymbol.VarID = VariableID;
                                        currentBlockName = objSymbol.Text;
                                        counter += SyncVariableUsage(networkIndex, block, variable, VariableID, objOnline, objSymbol);
                                    }
                                }
                            }
                        }
                        break;
                    case OBJECT_TYPE.OBJ_BLOCK_IN_VAR_EDITOR:
                    case OBJECT_TYPE.OBJ_BLOCK_OUT_VAR_EDITOR:
                        {
                            // On an address change a matching address has only its own register
                            // usage record removed, rather than clearing the whole block as
                            // contacts do; the editor's text is also kept in blockAddress for a
                            // following online value.
                            if (propertyName == nameof(Variable.Address))
                            {
                                blockAddress = (obj as ObjectSymbolBase).Text;
                                if (variable.Address == blockAddress)
                                {
                                    block.RemoveRegisterUsageInRecord(variable.Address);
                                }
                                var objSymbol = obj as ObjectSymbolBase;
                                if (obj.ObjectType == OBJECT_TYPE.OBJ_BLOCK_IN_VAR_EDITOR)
                                {
                                    // The editor's CompilerRefGuid becomes varGuid on both
                                    // branches, so the online value that follows this editor is
                                    // tied to this pin.
                                    varGuid = (objSymbol as ObjBlockInVarEditor).CompilerRefGuid.GuidToLong();
                                }
                                else
                                {
                                    varGuid = (objSymbol as ObjBlockOutVarEditor).CompilerRefGuid.GuidToLong();
                                }
                            }
                            else
                            {
                                // Any other property change renames the editor symbol, with
                                // neither visible-device nor register-usage records appended.
                                var objSymbol = obj as ObjectSymbolBase;
                                counter += SyncVariableUsage(networkIndex, block, variable, VariableID, objOnline, objSymbol);
                                if (obj.ObjectType == OBJECT_TYPE.OBJ_BLOCK_IN_VAR_EDITOR)
                                {
                                    varGuid = (objSymbol as ObjBlockInVarEditor).CompilerRefGuid.GuidToLong();
                                }
                                else
                                {
                                    varGuid = (objSymbol as ObjBlockOutVarEditor).CompilerRefGuid.GuidToLong();
                                }
                            }
                        }
                        break;

                    case OBJECT_TYPE.OBJ_ONLINE_VALUE:
                        {
                            objOnline = obj as ObjOnlineObjBase;
                            // The handler receives blockAddress by reference; it is empty unless
                            // an address change set it from a preceding editor or an earlier
                            // online value left a value in it.
                            objOnline.OnSyncSymbolAndAddressHandler(ref blockAddress);
                            //藍色標記
                            block.AppendVisibleDeviceInRecord(objOnline.Address, objOnline);
                            //藍色標記
                            if (objOnline.Address != string.Empty)
                            {
                                // A pin record carries the online value's address and the varGuid
                                // of the preceding editor; an empty address is not queued.
                                BlockPinAddressInfo blockInfo = new BlockPinAddressInfo(obj, new List<string> { objOnline.Address }, varGuid);
                                blockPinAddressInfo.Add(blockInfo);
                            }
                            // Redrawn in every case so the synced address shows without waiting
                            // for another refresh.
                            objOnline.InvalidateVisual();
                        }
                        break;
                    default:
                        break;
                }

            }

            // Pin records are written only when the block holds an FB or FC object, using that
            // object's BlockName as the tip text.
            if (blockObj != null && blockPinAddressInfo.Count > 0)
            {
                foreach (BlockPinAddressInfo blockInfo in blockPinAddressInfo)
                {
                    block.AppendRegisterUsageInRecord(blockInfo.PinObject, networkIndex, blockInfo.PinID, blockObj.BlockName, blockInfo.PinAddresses);
                }
            }

            return counter;
        }

  

        /// <summary>
        /// UI操作修改NODE, 非 trace編輯器 開block表格, 非程式檔案重新讀取/compile 時使用
        /// </summary>
        private int SyncVariableUsage(int networkIndex, BlockCanvasData block, Variable variable, long VariableID, ObjOnlineObjBase objOnline, ObjectSymbolBase edt, bool isCheckVisibleDevice = false, bool isCheckRegisterUsage = false)
        {
            // Returns 1 when edt was renamed and 0 otherwise; the visible-device and
            // register-usage records are appended only after a rename.
            int counter = 0;

            string varName = string.Empty;
            //訊號更名
            if (edt.Text == variable.Address)
            {
                // A symbol whose text is the variable's address is bound to it by ID and instance
                // even when no rename follows.
                edt.VarID = VariableID;
                edt.VarInstance = variable;
            }
            // The text before the first of singleVariableSplitChars is taken as the variable name
            // to compare with OldName, case-insensitively.
            string[] words = edt.Text.Split(singleVariableSplitChars);

            if (words.Length > 0)
            {
                varName = words[0];
            }
            // 依照trace編輯器的當前ID來進行比對, 避免更改完名稱後,沒有存檔直接重新讀取檔案內容出現跟檔案不一致的狀況(如A改B,B改A,但B A或A B都沒存檔)
            if (!string.IsNullOrWhiteSpace(varName) && varName.Equals(variable.OldName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Records whether a suffix was kept; if not, the whole text is replaced by the new
                // name.
                bool hasReplaced = false;
                // replace complex type case
                if (variable.DataType is ArrayType)
                {
                    // (只替換訊號名稱前段, 訊號名稱後方有[]的部分不替換)
                    if (edt.Text.Contains("["))
                    {
                        // edt.Text = xxxxx[n]
                        string postFix = edt.Text.Substring(edt.Text.IndexOf("["));
                        // With old name 'Arr', new name 'Buf' and text 'Arr[3]', postFix is '[3]'
                        // and the text becomes 'Buf[3]'; an array symbol without '[' falls through
                        // to a full replacement.
                        edt.Text = variable.Name + postFix;
                        hasReplaced = true;
                    }
                }
                else if (variable.DataType is DerivedType)
                {
                    DataType currentStruct;
                    // The suffix after a dot is kept only when the type name resolves through one
                    // of the event handlers as an FB, a function or a DUT; otherwise the whole
                    // text is replaced.
                    if (EventObject.OnTryGetFbPouByNameHandler(variable.DataType.ToString()) ||
                        EventObject.OnTryGetFunctionPouByNameHandler(variable.DataType.ToString()) ||
                        EventObject.TryGetDutHandler(variable.DataType.ToString(),out currentStruct))
                    {
                        // (只替換訊號名稱前段, 訊號名稱後方有.xxx的部分不替換)
                        if (edt.Text.Contains("."))
                        {
                            // edt.Text = xxxxx.x
                            string postFix = edt.Text.Substring(edt.Text.IndexOf("."));
                            // For the same names, text 'Arr.x' becomes 'Buf.x'.
                            edt.Text = variable.Name + postFix;
                            hasReplaced = true;
                        }
                    }
                }
                if (!hasReplaced)
                {
                    edt.Text = variable.Name;
                }
                // Binds through the variable's GlobalId converted to long rather than through the
                // VariableID argument, then redraws the symbol.
                edt.VarID = variable.GlobalId.GuidToLong();
                edt.VarInstance = variable;
                edt.InvalidateVisual();
                counter++;
            }
            // Nothing is recorded when no rename happened, so an unmatched symbol leaves the
            // block's records untouched.
            if (counter > 0)
            {
                //在網路上是第一行起第二行尾，出現可視區用
                if (isCheckVisibleDevice && objOnline != null)
                {
                    // The renamed text is passed by reference to the online object's handler, and
                    // the block records the online object under the Address that results.
                    string blockAddress = edt.Text;
                    objOnline.OnSyncSymbolAndAddressHandler(ref blockAddress);
                    block.AppendVisibleDeviceInRecord(objOnline.Address, objOnline);
                }

                //在網路上是第一行起第二行尾，出現暫存器使用用
                if (isCheckRegisterUsage)
                {
                    var obj = edt as IObject;
                    // The tip text comes from the edited object's type, and the record uses that
                    // object's own ID together with the online object's address.
                    string tipValue = TextPattern.GetBlockTipValueString(obj.ObjectType);
                    block.AppendRegisterUsageInRecord(obj, networkIndex, obj.ID, tipValue, objOnline.Address);
                }
            }
            return counter;
        }
        /// <summary>
        /// Collects every FB or inline FB block in the network whose name matches FBname, plus
        /// inline FC blocks already flagged as invalid usage. Results go into the FBusages field,
        /// which is cleared on each call, so the same list instance is returned every time and an
        /// earlier result is emptied by a later call.
        /// </summary>
        public List<BlockLocation> FindAllBlocksByFBname(string FBname)
        {
            if (FBusages == null)
                FBusages = new List<BlockLocation>();

            FBusages.Clear();

            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData canvas = block as BlockCanvasData;
                        // Only FB and inline FB canvases are matched by name here; the comparison
                        // itself is left to EqualFBName.
                        if (canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FB || canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_FB)
                        {
                            if (canvas.EqualFBName(FBname))
                            {
                                // EN/ENO flags and the hide state are copied from the block shape,
                                // and the block's input and output variable lists are copied as
                                // well, which happens only at this top level.
                                var vblock = canvas.FindBlockShapePart() as ObjBlock;
                                var blockinfo = new BlockInfo(vblock.EN_Enabled, vblock.ENO_Enabled);
                                blockinfo.IsHideEneno = vblock.IsHideEnEno;
                                FBusages.Add(new BlockLocation(ID, canvas.ID, blockinfo));

                                // 掃描FB內的input / output 參數
                                var info = canvas.GetBlockInfo();
                                if (info != null)
                                {
                                    if (info.InputVariableList.Any())
                                        blockinfo.InputVariableList.AddRange(info.InputVariableList.ToArray());
                                    if (info.OutputVariableList.Any())
                                        blockinfo.OutputVariableList.AddRange(info.OutputVariableList.ToArray());
                                }
                            }
                        }
                        else if (canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_FC)
                        {
                            var vblock = canvas.FindBlockShapePart() as ObjBlock;
                            // Inline FC blocks count only when their shape exists and is flagged
                            // IsValidUsage false; a missing shape makes the null-conditional
                            // comparison false.
                            if (vblock?.IsValidUsage == false && canvas.EqualFBName(FBname))
                            {
                                var blockinfo = new BlockInfo(vblock.EN_Enabled, vblock.ENO_Enabled);
                                blockinfo.IsHideEneno = vblock.IsHideEnEno;
                                FBusages.Add(new BlockLocation(ID, canvas.ID, blockinfo));

                                var info = canvas.GetBlockInfo();
                                if (info != null)
                                {
                                    if (info.InputVariableList.Any())
                                        blockinfo.InputVariableList.AddRange(info.InputVariableList.ToArray());
                                    if (info.OutputVariableList.Any())
                                        blockinfo.OutputVariableList.AddRange(info.OutputVariableList.ToArray());
                                }
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // Matches inside a branch are gathered into a fresh list and appended to
                        // FBusages.
                        FBusages.AddRange(FindAllBlocksByFBname(block, FBname));
                        break;
                }
            }

            return FBusages;
        }
        
        /// <summary>
        /// Nested search: matches FB and inline FB blocks at any depth under a branch or parallel
        /// first-or, building BlockInfo with FBname; inline FC blocks and the input/output lists
        /// are not included here.
        /// </summary>
        public List<BlockLocation> FindAllBlocksByFBname(BlockBase block, string FBname)
        {
            List<BlockLocation> allblocks = new List<BlockLocation>();

            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData canvas = subBlock as BlockCanvasData;
                        if (canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FB || canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_FB)
                        {
                            if (canvas.EqualFBName(FBname))
                            {
                                var vblock = canvas.FindBlockShapePart() as ObjBlock;
                                var blockinfo = new BlockInfo(FBname, vblock.EN_Enabled, vblock.ENO_Enabled);
                                blockinfo.IsHideEneno = vblock.IsHideEnEno;
                                allblocks.Add(new BlockLocation(ID, canvas.ID, blockinfo));
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        allblocks.AddRange(FindAllBlocksByFBname(subBlock, FBname));
                        break;
                }
            }

            return allblocks;
        }

        /// <summary>
        /// Flags every FB or inline FB block named FBname as invalid usage and redraws it,
        /// returning how many were flagged.
        /// </summary>
        public int RefreshInvalidBlocks(string FBname)
        {
            int counter = 0;

            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData canvas = block as BlockCanvasData;
                        if (canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FB || canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_FB)
                        {
                            if (canvas.EqualFBName(FBname))
                            {

                                // The standard FB part is looked up first and the inline FB part
                                // only if that fails; a canvas with neither is skipped without
                                // counting.
                                var vblock = (canvas.FindBlockPart(OBJECT_TYPE.OBJ_BLOCK_FB) as ObjBlock);
                                if (vblock == null)
                                    vblock = canvas.FindBlockPart(OBJECT_TYPE.OBJ_BLOCK_INLINE_FB) as ObjBlock;

                                if (vblock != null)
                                {
                                    vblock.IsValidUsage = false;
                                    vblock.InvalidateVisual();
                                    counter++;
                                }
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        counter += RefreshInvalidBlocks(block, FBname);
                        break;
                }
            }

            return counter;
        }

        /// <summary>
        /// Recursive part of RefreshInvalidBlocks for the contents of branch and parallel first-or
        /// blocks.
        /// </summary>
        private int RefreshInvalidBlocks(BlockBase block, string FBname)
        {
            int counter = 0;

            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData canvas = subBlock as BlockCanvasData;
                        if (canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FB || canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_FB)
                        {
                            if (canvas.EqualFBName(FBname))
                            {
                                var vblock = (canvas.FindBlockPart(OBJECT_TYPE.OBJ_BLOCK_FB) as ObjBlock);
                                if (vblock == null)
                                    vblock = canvas.FindBlockPart(OBJECT_TYPE.OBJ_BLOCK_INLINE_FB) as ObjBlock;

                                if (vblock != null)
                                {
                                    vblock.IsValidUsage = false;
                                    vblock.InvalidateVisual();
                                    counter++;
                                }
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        counter += RefreshInvalidBlocks(subBlock, FBname);
                        break;
                }
            }

            return counter;
        }

        /// <summary>
        /// 用於確認操作是否可以執行
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public bool OnIsToolExisted(LDToolPattern operation)
        {
            return eventObject.OnIsToolExisted(operation);
        }

        #endregion

        #region Implementation of IGraphicLangAddressUsages

        /// <summary>
        /// 網路編號
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Scan arguments passed to each canvas's RefreshAddressUsage while AllRegisterUsageList is
        /// read.
        /// </summary>
        public ScanUsageEventArgs Args { get; set; }

        /// <summary>
        /// 此網路「所有」Address使用的資訊
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            // Reading this property refreshes every canvas's address usage before collecting it,
            // so each read does a full scan of the network.
            get
            {
                // Counts inline text blocks in walk order and is shared by reference with canvases
                // and nested branches; it is raised before the canvas refresh, so the first inline
                // text block is refreshed with 1.
                int inlineBlockIndex = 0;
                List<IGraphicLangAddressUsageInfo> allRegisterUsage = new List<IGraphicLangAddressUsageInfo>();
                foreach (BlockBase block in Blocks)
                {
                    switch (block.BlockType)
                    {
                        case BLOCK_TYPE.BLOCK_NORMAL:
                            BlockCanvasData canvas = block as BlockCanvasData;
                            if (canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_TEXT)
                            {
                                inlineBlockIndex += 1;
                            }

                            canvas.RefreshAddressUsage(Index, Args, ref inlineBlockIndex);
                            allRegisterUsage.AddRange(canvas.AllRegisterUsageList);
                            break;
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            List<IGraphicLangAddressUsageInfo> registerUsage = GetRegistersUsage(block, ref inlineBlockIndex);
                            allRegisterUsage.AddRange(registerUsage);
                            break;
                    }
                }

                // Cached here so AllRegisterUsageListRef returns this list until the getter is
                // read again.
                allRegisterUsageList = allRegisterUsage;
                return allRegisterUsage;
            }
        }
        /// <summary>
        /// Returns the list built by the last read of AllRegisterUsageList without scanning again.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageListRef
        {
            get { return allRegisterUsageList; }
        }
        #endregion

        /// <summary>
        /// Recursive gathering for a branch or parallel first-or, passing the same inline block
        /// counter along so numbering continues across nesting levels.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> GetRegistersUsage(BlockBase block, ref int inlineBlockIndex)
        {
            List<IGraphicLangAddressUsageInfo> allRegisterUsage = new List<IGraphicLangAddressUsageInfo>();
            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData canvas = subBlock as BlockCanvasData;
                        if (canvas != null && canvas.ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_TEXT)
                        {
                            inlineBlockIndex += 1;
                        }
                        canvas.RefreshAddressUsage(Index, Args, ref inlineBlockIndex);
                        allRegisterUsage.AddRange(canvas.AllRegisterUsageList);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        List<IGraphicLangAddressUsageInfo> registerUsage = GetRegistersUsage(subBlock, ref inlineBlockIndex);
                        allRegisterUsage.AddRange(registerUsage);
                        break;
                }
            }

            return allRegisterUsage;
        }

        /// <summary>
        /// Asks each normal block to refresh its address comments for displayArea; unlike most
        /// walks here, parallel first-or blocks are followed at the top level too.
        /// </summary>
        public void RefreshAddressComments(Rect displayArea)
        {
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (block as BlockCanvasData).RefreshAddressComments(displayArea);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        RefreshAddressComments(block, displayArea);
                        break;
                }
            }
        }

        /// <summary>
        /// Recurses through branch and parallel first-or contents with the same display area.
        /// </summary>
        private void RefreshAddressComments(BlockBase block, Rect displayArea)
        {
            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (subBlock as BlockCanvasData).RefreshAddressComments(displayArea);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        RefreshAddressComments(subBlock, displayArea);
                        break;
                }
            }
        }


        /// <summary>
        /// Pushes a decimal place setting to every normal block reachable at the top level or
        /// through branches.
        /// </summary>
        public void RefreshDecimalPlace(int decimalPlace)
        {
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (block as BlockCanvasData).RefreshDecimalPlace(decimalPlace);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        RefreshDecimalPlace(block, decimalPlace);
                        break;
                }
            }
        }

        /// <summary>
        /// Recursive part of RefreshDecimalPlace; nested parallel first-or blocks are descended
        /// into as well.
        /// </summary>
        private void RefreshDecimalPlace(BlockBase block, int decimalPlace)
        {
            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (subBlock as BlockCanvasData).RefreshDecimalPlace(decimalPlace);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        RefreshDecimalPlace(subBlock, decimalPlace);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the caller's dictionary from each block for the given visible area; the same
        /// dictionary is passed down, so all blocks add to one collection.
        /// </summary>
        public void UpdateVisibleDeviceList(Rect visibleArea, ref Dictionary<string, List<IObject>> visibleDeviceList)
        {
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (block as BlockCanvasData).UpdateVisibleDevice(visibleArea, ref visibleDeviceList);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        UpdateVisibleDeviceList(block, visibleArea, ref visibleDeviceList);
                        break;
                }
            }
        }

        /// <summary>
        /// Lets each block rebuild its own visible device list for the area, with nothing returned
        /// to the caller.
        /// </summary>
        public void RefreshVisibleDeviceList(Rect visibleArea)
        {
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (block as BlockCanvasData).RefreshVisibleDeviceList(visibleArea);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        RefreshVisibleDeviceList(block, visibleArea);
                        break;
                }
            }
        }

        /// <summary>
        /// Recursive part of UpdateVisibleDeviceList, handing the same dictionary to nested blocks.
        /// </summary>
        private void UpdateVisibleDeviceList(BlockBase block, Rect visibleArea, ref Dictionary<string, List<IObject>> visibleDeviceList)
        {
            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (subBlock as BlockCanvasData).UpdateVisibleDevice(visibleArea, ref visibleDeviceList);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        UpdateVisibleDeviceList(subBlock, visibleArea, ref visibleDeviceList);
                        break;
                }
            }
        }

        /// <summary>
        /// Recursive part of RefreshVisibleDeviceList for branch and parallel first-or contents.
        /// </summary>
        private void RefreshVisibleDeviceList(BlockBase block, Rect visibleArea)
        {
            foreach (BlockBase subBlock in block.BlockParts)
            {
                switch (subBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (subBlock as BlockCanvasData).RefreshVisibleDeviceList(visibleArea);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL_FIRST_OR:
                        RefreshVisibleDeviceList(subBlock, visibleArea);
                        break;
                }
            }
        }

        /// <summary>
        /// 接收模擬線上傳入值，找尋到對應物件來確認是否為物件，若是則寫入傳入值後刷新
        /// </summary>
        /// <param name="objID"></param>
        /// <param name="objRect"></param>
        /// <param name="lastEditValue"></param>
        public bool SyncOnlineValueSettingToOnlineValueObj(long objID, Rect objRect, string lastEditValue)
        {
            // True is returned only when the block is found by its UUID and the part covering
            // objRect is an online value object, whose LastEditValue is then set.
            bool hasFound = false;
            var block = FindBlockByUUID(objID) as BlockBase;
            if (block != null)
            {
                IObject obj = block.FindBlockPartByObjectArea(objRect);
                if (obj.ObjectType == OBJECT_TYPE.OBJ_ONLINE_VALUE)
                {
                    (obj as ObjOnlineValue).LastEditValue = lastEditValue;
                    hasFound = true;
                }
            }
            return hasFound;
        }

        /// <summary>
        /// Delegates to the event object and returns its answer unchanged.
        /// </summary>
        public bool OnIsDeviceDisplayOctHandler()
        {
            return eventObject.OnIsDeviceDisplayOctHandler();
        }
    }
}
