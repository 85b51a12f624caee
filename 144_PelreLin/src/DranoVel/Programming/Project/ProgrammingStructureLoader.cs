/*
 * Builds graphic ladder networks on a canvas from parsed program data, and keeps that data for
 * later edits. IspConvertData items arrive through SaveConvertData into ConvertDataList and
 * through SaveConvertTempData into tempConvertDataList. The PaserXmlData overloads cut a list into
 * runs that each start at a NetWorkData, hand every run and this instance to the ladder parser,
 * and refresh the canvas after each run. The Add… methods place one element at a time: each finds
 * a method on the current network by name and exact signature through reflection, invokes it,
 * stores the updated parent block in ParentBlock and stamps compiler GUIDs taken from the tail of
 * ExtraData, or fresh GUIDs on a forced insert. Other methods rename coils, function blocks and
 * variables, or collect variable names, across both stored lists; a subscribed handler supplies
 * compare-command details for logic blocks.
 */
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Model;
using System.Windows;
using System.Drawing;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Reflection;
using PelreLin.DranoVel.Programming.Project.IspProject;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using System.Net;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Core;
using System.Runtime.InteropServices;
using System.Security.Principal;
using PelreLin.DranoVel.Programming.Address.Usage;

namespace PelreLin.DranoVel.Programming.Project
{
    /// <summary>
    /// One instance holds the state of one load: the two lists, the isConvertData and
    /// isNetworkParserError flags, and the last parent block. ClearLDWorkSheetData empties the
    /// lists but leaves the flags and ParentBlock as they are, so a parser error flagged during one
    /// load still makes ShowErrorMessage report on the same instance.
    /// </summary>
    public class ProgrammingStructureLoader : IAddressUsageFunction
    {
        /// <summary>
        /// Default text for contacts, coils, inline blocks and jumps. When a caller omits value,
        /// the reflected network method receives a single space rather than an empty string.
        /// </summary>
        private const string EMPTY_STR = " ";
        /// <summary>
        /// Backing field for ParentBlock. After a successful insertion, the Add… methods overwrite
        /// it with the by-ref first argument the reflected call left behind, so it holds only the
        /// parent from the latest insertion, not a stack of parents.
        /// </summary>
        private BlockBase parentBlock = null;
        /// <summary>
        /// Row data appended by SaveConvertData. The public rename, coil and scan methods cast each
        /// entry here to NetWorkData and walk its List, so every top-level entry must be a
        /// NetWorkData. PaserXmlData(Object, bool) consumes the list and then clears it.
        /// </summary>
        private List<IspConvertData> ConvertDataList = new List<IspConvertData>();
        /// <summary>
        /// Flat items appended under onLock by SaveConvertTempData and exposed by
        /// GetConvertDataList. Unlike ConvertDataList, its items are searched directly, not through
        /// a NetWorkData wrapper.
        /// </summary>
        private List<IspConvertData> tempConvertDataList = new List<IspConvertData>();
        /// <summary>
        /// Set to true by the PaserXmlData overloads that walk a whole list; nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool isConvertData;
        private bool isTransition;
        /// <summary>
        /// Set when the first item of a batch passed to SaveConvertTempData is a NetWorkData whose
        /// IsXmlParserError is true, and read by ShowErrorMessage. No later batch clears it.
        /// </summary>
        private bool isNetworkParserError;
        /// <summary>
        /// Always a ParserLadderXml, since this initializer is its only assignment. The
        /// IsTransition setter relies on that when it casts the field.
        /// </summary>
        private IXmlParser ladderParser = new ParserLadderXml();
        private IApiManager apiManager = null;
        private IPouLibraryManager pouLibManager = null;
        /// <summary>
        /// Lock taken when clearing both lists, when appending to tempConvertDataList and when
        /// handing out either list reference.
        /// </summary>
        private Object onLock = new Object();
        public List<String> BookmarkList = new List<String>();
        /// <summary>
        /// The jump calls and functions of the worksheet; their counts number the next one converted.
        /// </summary>
        public List<String> JumpCall = new List<String>();
        public List<String> FunctionList = new List<String>();

        /// <summary>
        /// Parses only the networks from startNetworkIndex to endNetworkIndex, passing
        /// ConvertDataList and this instance to the parser. Unlike the overload further down, it
        /// neither sets isConvertData nor clears ConvertDataList, so the same rows can be parsed
        /// again for another range.
        /// </summary>
        public void PaserXmlData(Object GraphicCanvasData, int startNetworkIndex, int endNetworkIndex)
        {
            LadderParser.ParserXmlData(ConvertDataList, this, GraphicCanvasData, startNetworkIndex, endNetworkIndex); 
        }

        public ProgrammingStructureLoader()
        {
        }

        /// <summary>The new parent block.</summary>
        public BlockBase ParentBlock
        { get { return this.parentBlock; } set { this.parentBlock = value; } }
        /// <summary>
        /// True once a whole-list PaserXmlData call has run on this instance.
        /// </summary>
        public bool IsConvertData
        { get { return this.isConvertData; } }

        public IXmlParser LadderParser
        { get { return this.ladderParser; } }
        /// <summary>
        /// Setting this also pushes the value into the parser. While it is true, AddCoilRight and
        /// AddCoilBottom pass the fixed coil-type number 6 to the network instead of parsing
        /// ExtraData[0].
        /// </summary>
        public bool IsTransition
        {
            get { return this.isTransition; }
            set
            {
                this.isTransition = value;
                (this.ladderParser as ParserLadderXml).IsTransition = value;
            }
        }
        public bool IsNetworkParserError
        { get { return this.isNetworkParserError; } }
        /// <summary>
        /// Source of pin names for CreateAPI. When it is null, CreateAPI falls back to
        /// PouLibraryManager for every block kind.
        /// </summary>
        public IApiManager ApiManager
        { get { return this.apiManager; } set { this.apiManager = value; } }
        /// <summary>
        /// Library lookup that CreateAPI uses for function blocks, and for every block when
        /// ApiManager is null. When both are null, the block gets no library pin names and IsBool
        /// stays false.
        /// </summary>
        public IPouLibraryManager PouLibraryManager
        { get { return this.pouLibManager; } set { this.pouLibManager = value; } }

        /// <summary>
        /// Returns the block the parser currently points at; this class keeps no copy of it.
        /// </summary>
        public BlockBase GetCurrentBlock() { return LadderParser.GetCurrentBlock(); }

        /// <summary>
        /// The lists are cleared in place, so a reference handed out earlier by GetConvertDataList
        /// or GetConvertRowDataList is emptied as well.
        /// </summary>
        public void ClearLDWorkSheetData()
        {
            lock (onLock)
            {
                ConvertDataList.Clear();
                tempConvertDataList.Clear();
            }

        }
        /// <summary>
        /// Returns the live tempConvertDataList, not a copy. The lock covers only taking the
        /// reference, so later appends by SaveConvertTempData show up in the caller's list.
        /// </summary>
        public List<IspConvertData> GetConvertDataList()
        {
            lock (onLock)
            {
                return tempConvertDataList;
            }
        }

        /// <summary>
        /// Returns the live ConvertDataList. After PaserXmlData(Object, bool) has run it is empty,
        /// because that method clears it.
        /// </summary>
        public List<IspConvertData> GetConvertRowDataList()
        {
            lock (onLock)
            {
                return ConvertDataList;
            }
        }

        /// <summary>
        /// Flags items inside each top-level NetWorkData of ConvertDataList through
        /// checkMpsDatainNetwork. Top-level BranchData entries are skipped here; the overload below
        /// handles them.
        /// </summary>
        public void markMpsObject()
        {
            foreach (IspConvertData item in ConvertDataList)
            {
                if (item is NetWorkData)
                {
                    checkMpsDatainNetwork((item as NetWorkData).List);
                }
            }
        }

        /// <summary>
        /// Same walk over a caller's list, with one difference: a top-level BranchData marks its
        /// own contents through MarkMpsObjList with its Type. The third PaserXmlData overload calls
        /// this before parsing.
        /// </summary>
        public void markMpsObject(List<IspConvertData> ConvertDataList)
        {
            foreach (IspConvertData item in ConvertDataList)
            {
                if (item is NetWorkData)
                {
                    checkMpsDatainNetwork((item as NetWorkData).List);
                }
                else if (item is BranchData)
                {
                    (item as BranchData).MarkMpsObjList((item as BranchData).Type);
                }
            }
        }

        /// <summary>
        /// Flags everything that follows the first LinkData in a network's list; that LinkData and
        /// every item before it stay as they are. Example: [contact, link, coil, branch] leaves
        /// contact and link alone, sets coil.IsMpsObj to true and lets branch mark its own list by
        /// its Type. A list with no LinkData changes nothing, and any later LinkData is flagged
        /// like other items.
        /// </summary>
        private void checkMpsDatainNetwork(List<IspConvertData> List)
        {
            bool IsAfterLinkdata = false;
            foreach (IspConvertData item in List)
            {
                if (IsAfterLinkdata)
                {
                    if (item is BranchData)
                    {
                        (item as BranchData).MarkMpsObjList((item as BranchData).Type);
                    }
                    else
                    {
                        item.IsMpsObj = true;
                    }
                }
                else
                {
                    if (item is LinkData)
                    {
                        IsAfterLinkdata = true;
                    }
                }
            }
        }

        /// <summary>
        /// Position-independent variant: every BranchData in the list marks its own contents by its
        /// Type, and all other items, LinkData included, are left untouched.
        /// </summary>
        private void checkMpsDatainNetworkNoLinkData(List<IspConvertData> List)
        {
            foreach (IspConvertData item in List)
            {
                if (item is BranchData)
                {
                    (item as BranchData).MarkMpsObjList((item as BranchData).Type);
                }
            }
        }

        #region 建立對外的委派函數

        /// <summary>
        /// Signature a subscriber implements to describe a compare command. Given instructionName,
        /// it fills in the input count, pin names, per-input type lists and an OR-block flag
        /// through the ref parameters, and returns whether it knows the name.
        /// </summary>
        public delegate Boolean GraphicLangTryGetCompareCommandByNameHandler(
                     String instructionName, ref Int32 inputAmount,
                     ref List<String> pinsName, ref List<List<BaseType>> inputTypes,
                      ref Boolean isOrBlock);

        /// <summary>
        /// Consulted by GetLogicCommandAPI. With several subscribers, the ref arguments pass from
        /// one handler to the next, and only the last handler's return value decides the result.
        /// </summary>
        public event GraphicLangTryGetCompareCommandByNameHandler OnGraphicLangTryGetCompareCommandByNameEvent;

        /// <summary>Graphics the language try get compare command by name count.</summary>
        /// <value>The graphic language try get compare command by name count.</value>
        public int GraphicLangTryGetCompareCommandByNameCount
        {
            get
            {
                if (this.OnGraphicLangTryGetCompareCommandByNameEvent == null)
                    return 0;

                // Counts subscribed handlers. A handler added twice counts twice, since += appends
                // to the invocation list.
                return OnGraphicLangTryGetCompareCommandByNameEvent.GetInvocationList().Length;
            }
        }

        /// <summary>Bindings the try get compare command by name.</summary>
        /// <param name="action">The action.</param>
        public void BindingTryGetCompareCommandByName(GraphicLangTryGetCompareCommandByNameHandler action)
        {
            this.OnGraphicLangTryGetCompareCommandByNameEvent += action;
        }

        /// <summary>Uns the binding try get compare command by name.</summary>
        /// <param name="action">The action.</param>
        public void UnBindingTryGetCompareCommandByName(GraphicLangTryGetCompareCommandByNameHandler action)
        {
            // Removes one occurrence, the last one added. Removing a handler that is not
            // subscribed changes nothing.
            this.OnGraphicLangTryGetCompareCommandByNameEvent -= action;
        }

        #endregion

        /// <param name="GraphicCanvasData"></param>
        public int InitialBaseXmlData(Object GraphicCanvasData)
        {
            // startIdx is never changed, so the method always returns 0.
            int startIdx = 0;
            // Coordinates for the whole of ConvertDataList are worked out first, with -1 passed
            // for both index arguments. Only then does the parser build the base data from the
            // same list.
            LadderParser.CalculateGraphicDataCoordinate(ConvertDataList, this, -1, -1);
            // GraphicCanvasData must be a GraphicProgCanvasData. The refresh that follows casts it
            // with as, so any other type yields null there and a NullReferenceException.
            LadderParser.InitialBaseXmlData(ConvertDataList, this, GraphicCanvasData, new object[3]);

            (GraphicCanvasData as GraphicProgCanvasData).UpdateCanvas(true);
            return startIdx;
        }

        /// <summary>
        /// Splits ConvertDataList into runs that each start at a NetWorkData and parses them one at
        /// a time. Example: [N1, a, b, N2, c] is parsed as [N1, a, b] inside the loop and as [N2,
        /// c] after it. Items ahead of the first NetWorkData form a run of their own: [x, N1, a]
        /// gives [x], then [N1, a]. GraphicCanvasData must be a GraphicProgCanvasData.
        /// </summary>
        public void PaserXmlData(Object GraphicCanvasData, bool isLoad = false)
        {
            isConvertData = true;
            List<IspConvertData> subConvertDataList = new List<IspConvertData>();
            foreach (IspConvertData item in ConvertDataList)
            {
                // A new NetWorkData closes the run collected so far. The Count check keeps an
                // empty run from being parsed when the list starts with a network.
                if (item is NetWorkData && subConvertDataList.Count > 0)
                {
                    // Each run is parsed without forcing insertion. The refresh that follows gets
                    // the inverse of isLoad, so during a load it is called with false.
                    LadderParser.ParserXmlData(false, subConvertDataList, this, GraphicCanvasData, new object[3]);
                    (GraphicCanvasData as GraphicProgCanvasData).UpdateCanvas(!isLoad);
                    subConvertDataList.Clear();
                    subConvertDataList.Add(item);
                }
                else
                {
                    subConvertDataList.Add(item);
                }
            }
            // The last run is flushed here. This happens even when ConvertDataList is empty: the
            // parser then gets an empty list and the canvas is still refreshed.
            LadderParser.ParserXmlData(false, subConvertDataList, this, GraphicCanvasData, new object[3]);
            (GraphicCanvasData as GraphicProgCanvasData).UpdateCanvas(!isLoad);
            subConvertDataList = null;
            // The rows are consumed. A second call without new SaveConvertData input parses only
            // an empty run.
            ConvertDataList.Clear();
        }
        /// <summary>
        /// Calls ResetClearFlag on every item and descends only into NetWorkData lists; items
        /// nested in BranchData or other containers are not visited.
        /// </summary>
        private void ClearCreateState(List<IspConvertData> convertDataList)
        {
            foreach (IspConvertData item in convertDataList)
            {
                item.ResetClearFlag();
                if (item is NetWorkData)
                {
                    ClearCreateState((item as NetWorkData).List);
                }
            }
        }
        /// <summary>
        /// Inserts a caller-supplied list next to currNetwork instead of loading ConvertDataList.
        /// The parameters ConvertDataList and parentBlock hide the fields of the same names, so the
        /// field list is neither read nor cleared. Runs are cut at each NetWorkData as in the
        /// overload above, and each run goes to the parser with the insert position and context.
        /// </summary>
        public void PaserXmlData(bool isForceInsert, GraphicProgCanvasData GraphicCanvasData, List<IspConvertData> ConvertDataList, long newNetworkID,
                             PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, BlockBase parentBlock, BlockBase currBlock, bool isFromPaste)
        {
            isConvertData = true;
            List<IspConvertData> subConvertDataList = new List<IspConvertData>();

            // Flags are set on the whole list before any run reaches the parser.
            markMpsObject(ConvertDataList);
            foreach (IspConvertData item in ConvertDataList)
            {
                if (item is NetWorkData && subConvertDataList.Count > 0)
                {
                    // newNetworkID and direction are passed unchanged for every run. The object
                    // array carries currNetwork, parentBlock and currBlock, in that order.
                    LadderParser.ParserXmlData(isForceInsert, subConvertDataList, this, GraphicCanvasData,
                         newNetworkID, direction, new Object[] { currNetwork, parentBlock, currBlock });
                    // When isFromPaste is true, the per-run refresh is skipped, and so is the
                    // final one below.
                    if (!isFromPaste)
                    {
                        GraphicCanvasData.UpdateCanvas(true);
                    }
                    subConvertDataList.Clear();
                    subConvertDataList.Add(item);
                }
                else
                {
                    subConvertDataList.Add(item);
                }
            }
            LadderParser.ParserXmlData(isForceInsert, subConvertDataList, this, GraphicCanvasData,
                 newNetworkID, direction, new Object[] { currNetwork, parentBlock, currBlock });
            if (!isFromPaste)
            {
                // The final refresh uses the overload that takes newNetworkID instead of a flag.
                GraphicCanvasData.UpdateCanvas(newNetworkID);
            }
            subConvertDataList = null;
        }
        /// <summary>
        /// Ensures a transition coil named name in every network of ConvertDataList and in
        /// tempConvertDataList. Each top-level item of ConvertDataList must be a NetWorkData;
        /// otherwise the as cast yields null and reading List throws.
        /// </summary>
        public void AddTransitionCoil(String name)
        {
            for (int i = 0; i < ConvertDataList.Count; i++)
            {
                AddTransitionCoil((ConvertDataList[i] as NetWorkData).List, name);

            }
            AddTransitionCoil(tempConvertDataList, name);
        }

        /// <summary>
        /// In each network list and in tempConvertDataList, the first item whose exact type is
        /// CoilData gets its Variable set to name. Its Name keeps the old value, whereas
        /// AddTransitionCoil sets both.
        /// </summary>
        public void ModifyTransitionCoil(String name)
        {
            for (int i = 0; i < ConvertDataList.Count; i++)
            {
                ModifyTransitionCoil((ConvertDataList[i] as NetWorkData).List, name);

            }
            ModifyTransitionCoil(tempConvertDataList, name);
        }
        /// <summary>
        /// A list that is empty or has no CoilData is left unchanged.
        /// </summary>
        private void ModifyTransitionCoil(List<IspConvertData> list, String name)
        {
            int index;
            if (list.Count > 0)
            {
                if (TryGetConvertData(list, typeof(CoilData), out index))
                {
                    (list[index] as CoilData).Variable = name;
                }
            }
        }
        /// <summary>
        /// Applies the rename to every network's list in ConvertDataList and to
        /// tempConvertDataList. Only the top-level items of each list are examined.
        /// </summary>
        public void ModifyFunctionBlockName(BaseType dataType, String oldName, String newName, string changeContent)
        {
            for (int i = 0; i < ConvertDataList.Count; i++)
            {
                ChangeFunctionBlockName((ConvertDataList[i] as NetWorkData).List, dataType, oldName, newName, changeContent);

            }
            ChangeFunctionBlockName(tempConvertDataList, dataType, oldName, newName, changeContent);
        }
        /// <summary>
        /// changeContent picks the kind of rename: "FunctionBlock" renames block types, "Var" lets
        /// each item rename its variables through VarChange, and any other value changes nothing.
        /// All name matching is exact and case-sensitive.
        /// </summary>
        private void ChangeFunctionBlockName(List<IspConvertData> list, BaseType dataType,
                                             String oldName, String newName, string changeContent)
        {
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (changeContent == "FunctionBlock")
                    {
                        // A BranchData of Type "fb" keeps its block at DataArray[1, 0]. That
                        // element must be a Block, or the as cast yields null and reading TypeName
                        // throws.
                        if (list[i] is BranchData && ((list[i] as BranchData).Type == "fb"))
                        {
                            if (((list[i] as BranchData).DataArray[1, 0] as Block).TypeName == oldName)
                            {
                                ((list[i] as BranchData).DataArray[1, 0] as Block).TypeName = newName;
                            }
                        }
                        else if (list[i] is Block)
                        {
                            // A Block standing directly in the list is renamed when its TypeName
                            // equals oldName.
                            if ((list[i] as Block).TypeName == oldName)
                            {
                                (list[i] as Block).TypeName = newName;
                            }
                        }
                    }
                    else
                    {
                        if (changeContent == "Var")
                        {
                            list[i].VarChange(dataType, oldName, newName);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Appends the variable names each item reports to ScanList, networks first and
        /// tempConvertDataList last. ScanList is not cleared and duplicates are kept, so a name
        /// used twice appears twice.
        /// </summary>
        public void SearchUsageVariables(List<String> ScanList)
        {
            for (int i = 0; i < ConvertDataList.Count; i++)
                GetUsageVariables((ConvertDataList[i] as NetWorkData).List, ScanList);
            GetUsageVariables(tempConvertDataList, ScanList);
        }
        private void GetUsageVariables(List<IspConvertData> list, List<String> ScanList)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ScanList.AddRange(list[i].GetUsageVariables());
            }
        }
        /// <summary>
        /// Adds a coil only when no item's exact type is CoilData. If a LinkData is present, the
        /// coil is appended after everything else; otherwise an out-link LinkData is appended first
        /// and the coil after it. Example: [contact] becomes [contact, out-link, coil], and
        /// [contact, link] becomes [contact, link, coil]. An empty list stays empty.
        /// </summary>
        private void AddTransitionCoil(List<IspConvertData> list, String name)
        {
            int index;
            if (list.Count > 0)
            {
                if (!TryGetConvertData(list, typeof(CoilData), out index))
                {
                    if (TryGetConvertData(list, typeof(LinkData), out index))
                    {//link coil
                        // The new coil gets Storage "none", name as both Name and Variable, and a
                        // fresh GlobalID.
                        CoilData coildata = new CoilData();
                        coildata.Storage = "none";
                        coildata.Name = name;
                        coildata.Variable = name;
                        coildata.GlobalID = Guid.NewGuid().ToString();
                        list.Add(coildata);
                    }
                    else
                    {// link out coil
                        LinkData outlink = new LinkData();
                        outlink.IsOutLink = true;
                        CoilData coildata = new CoilData();
                        coildata.Storage = "none";
                        coildata.Name = name;
                        coildata.Variable = name;
                        coildata.GlobalID = Guid.NewGuid().ToString();
                        list.Add(outlink);
                        list.Add(coildata);

                    }
                }

            }
        }

        /// <summary>
        /// Finds the first item whose runtime type equals type exactly; subclasses do not match.
        /// index is -1 when nothing matches or the list is empty.
        /// </summary>
        private bool TryGetConvertData(List<IspConvertData> list, System.Type type, out int index)
        {
            bool isFind = false;
            int i = -1;
            if (list.Count > 0)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].GetType() == type)
                    {
                        i = j;
                        isFind = true;
                        break;
                    }
                }
            }
            index = i;
            return isFind;
        }

        /// <summary>
        /// Builds a BlockInfo for a logic command from what the subscribed handler reports. It
        /// returns null when no handler is subscribed or the handler does not know instructionName;
        /// AddBlockRight and AddBlockBottom then fall back to CreateAPI.
        /// </summary>
        private BlockInfo GetLogicCommandAPI(string instructionName, string[] parseStrings = null)
        {
            Int32 inputAmount = 0;
            List<String> pinsName = new List<String>();
            List<List<BaseType>> inputTypes = new List<List<BaseType>>();
            bool isOrBlock = false;
            // The null check is needed because invoking an event that has no subscribers throws
            // NullReferenceException.
            if (this.OnGraphicLangTryGetCompareCommandByNameEvent != null &&
                this.OnGraphicLangTryGetCompareCommandByNameEvent(instructionName, ref inputAmount,
                        ref pinsName, ref inputTypes, ref isOrBlock))
            {
                // InstructionUtil receives the input count and type lists the handler filled in,
                // together with parseStrings.
                return InstructionUtil.Instance().GetLogicBlockInfo(instructionName, inputAmount, inputTypes, parseStrings);
            }
            else
            {
                return null;
            }
        }

        #region 建立元件使用函數
        /// <summary>
        /// Builds a BlockInfo from a record of three rows: BlockData[0] holds input values,
        /// BlockData[2] output values, and BlockData[1] the header with name, number, instance
        /// name, EN, ENO and owner, in that order, so the header needs at least six entries. Pin
        /// names come from the API manager for API and logic blocks when it is set, and otherwise
        /// from the POU library manager.
        /// </summary>
        private BlockInfo CreateAPI(string[][] BlockData, string BlockType)
        {
            /********取出相應Block的Coil數據********/
            bool IsBool = false;
            string[] InputCoil = null;
            string[] OutputCoil = null;
            // The API manager is asked with both the name and the number; the POU library only
            // with the name.
            if (apiManager != null
                && BlockType != "AddFBBlock"
                )
            { apiManager?.GetApiFormXml(BlockData[1][0], BlockData[1][1], out IsBool, out InputCoil, out OutputCoil); }
            else { pouLibManager?.GetLibraryFormXml(BlockData[1][0], out IsBool, out InputCoil, out OutputCoil); }
            // IsBool comes from the library lookup; the second constructor argument is always
            // false here.
            BlockInfo block = new BlockInfo(IsBool, false);
            if (BlockData != null)
            {
                // Names are stored HTML-encoded in the source, so "A&amp;B" becomes "A&B".
                block.Name = WebUtility.HtmlDecode(BlockData[1][0]);
                // The number must be numeric, or int.Parse throws FormatException. Function blocks
                // and logic commands carry "-1" here.
                block.Number = int.Parse(BlockData[1][1]);
                string[][] FixData = null;
                // Only API blocks get the swap check. When IsVaildBlockInfo returns false, FixData
                // holds the rows reversed, so input values are treated as outputs and vice versa.
                // Example: the library reports no input pins and two output pins, while the record
                // has two inputs and no outputs; the two values then become outputs.
                if (BlockType == "AddAPIBlock" && !IsVaildBlockInfo(BlockData, InputCoil, OutputCoil, out FixData))
                {
                    // For the output side, the library's output names are the primary list and the
                    // input names the fallback, the reverse of the input call.
                    SetBlockParameter(ref block, BlockType, FixData[0], InputCoil, OutputCoil, false);
                    SetBlockParameter(ref block, BlockType, FixData[2], OutputCoil, InputCoil, true);
                }
                else
                {
                    SetBlockParameter(ref block, BlockType, BlockData[0], InputCoil, OutputCoil, false);
                    SetBlockParameter(ref block, BlockType, BlockData[2], OutputCoil, InputCoil, true);
                }
                
                // Empty header fields leave the BlockInfo defaults in place.
                if (!String.IsNullOrEmpty(BlockData[1][2]))
                    block.VarName = BlockData[1][2];
                if (!String.IsNullOrEmpty(BlockData[1][3]))
                    block.EN = BlockData[1][3].ToUpper() == "TRUE" ? true : false;
                if (!String.IsNullOrEmpty(BlockData[1][4]))
                    block.ENO = BlockData[1][4].ToUpper() == "TRUE" ? true : false;
                if (!String.IsNullOrEmpty(BlockData[1][5]))
                    block.OwnerName = BlockData[1][5];
            }

            return block;
        }
        #endregion

        /// <summary>
        /// Appends a parser batch under the lock. Only the first element is checked for a parser
        /// error. A null array passes the guard, but AddRange then throws ArgumentNullException.
        /// </summary>
        public void SaveConvertTempData(IspConvertData[] tempData)
        {
            lock (onLock)
            {
                if (tempData != null && tempData.Length > 0)
                {
                    IspConvertData icData = tempData[0];
                    if (icData is NetWorkData)
                    {
                        NetWorkData networkData = icData as NetWorkData;
                        if (networkData.IsXmlParserError)
                        {
                            isNetworkParserError = true;
                        }
                    }
                }

                tempConvertDataList.AddRange(tempData);
            }
        }

        /// <summary>
        /// Appends row data for the next whole-list PaserXmlData call; the parameter hides the
        /// field, hence this.
        /// </summary>
        public void SaveConvertData(IspConvertData[] ConvertDataList)
        {
            this.ConvertDataList.AddRange(ConvertDataList);
        }

        /// <summary>
        /// Shows a localized file-format error with PouName appended after " : ". It appears only
        /// when a batch stored through SaveConvertTempData was flagged as a parser error.
        /// </summary>
        public void ShowErrorMessage(String PouName)
        {
            if (isNetworkParserError)
            {
                String sErrorMessage = DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG");
                String sCaption = DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                MessageBoxService.Show(sErrorMessage + " : " + PouName, sCaption, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Appends an empty network and configures it from ExtraData: [0] the enabled flag and [1]
        /// the show-comment flag as booleans, [3] a GUID string for the network, [5] a flag that
        /// hides the network when true, and [6] the height as a boxed double. The unboxing casts
        /// throw InvalidCastException when a slot holds another type, such as an int height. The
        /// network is marked as not loaded.
        /// </summary>
        public NetworkCanvasData AddEmptyNetworkLast(GraphicProgCanvasData InputGraphicCanvasData,
                                        string Label, string Title, params object[] ExtraData)
        {
            NetworkCanvasData newNetwork = InputGraphicCanvasData.AddEmptyNetwork(Guid.Empty);

            newNetwork.Enabled = (bool)ExtraData[0];
            newNetwork.IsShowNetworkComment = (bool)ExtraData[1];
            Guid networkGuid;
            // A missing or unparsable GUID leaves the network's CompilerRefGuid as created.
            if (Guid.TryParse(ExtraData[3] as String, out networkGuid))
            {
                newNetwork.CompilerRefGuid = networkGuid;
            }
            newNetwork.IsShowNetwork = !(bool)ExtraData[5];
            newNetwork.Height = (double)ExtraData[6];
            newNetwork.IsLoad = false;

            return newNetwork;
        }

        /// <summary>
        /// Appends a full network and fills its label, title and comment editors. Here ExtraData
        /// means [0] enabled, [1] show comment, [2] comment text, [3] title GUID, [5] hide flag,
        /// [6] label GUID and [7] comment GUID. Slots 6 and 7 differ from AddEmptyNetworkLast, and
        /// at least eight entries are required. The network is marked as loaded.
        /// </summary>
        public NetworkCanvasData AddNetworkLast(GraphicProgCanvasData InputGraphicCanvasData,
                                        string Label, string Title, params object[] ExtraData)
        {
            GraphicProgCanvasData parentData = InputGraphicCanvasData;

            NetworkCanvasData newNetwork = parentData.AddNetwork(Guid.Empty);

            // A new network must contain a label, a comment and a title editor among its
            // background objects; ElementAt(0) throws ArgumentOutOfRangeException when one is
            // absent.
            ObjNetworkLabelEditor labelEditor = newNetwork.BackgroundObjs(false).OfType<ObjNetworkLabelEditor>().ElementAt(0);
            ObjNetworkCommentEditor commentEditor = newNetwork.BackgroundObjs(false).OfType<ObjNetworkCommentEditor>().ElementAt(0);
            ObjNetworkTitleEditor titleEditor = newNetwork.BackgroundObjs(false).OfType<ObjNetworkTitleEditor>().ElementAt(0);
            // An empty Label keeps the label editor's existing text, as does a null or empty Title
            // for the title editor.
            if (Label != "")
                labelEditor.Text = Label;
            if (!String.IsNullOrEmpty(Title))
                titleEditor.Text = Title;
            newNetwork.Enabled = (bool)ExtraData[0];
            newNetwork.IsShowNetworkComment = (bool)ExtraData[1];
            if (!String.IsNullOrEmpty((string)ExtraData[2]))
                commentEditor.Text = (string)ExtraData[2];
            // The canvas is refreshed before the GUIDs below are assigned.
            parentData.UpdateCanvas(false);

            Guid titleGuid;
            if (Guid.TryParse(ExtraData[3] as String, out titleGuid))
                titleEditor.CompilerRefGuid = titleGuid;
            Guid labelGuid;
            if (Guid.TryParse(ExtraData[6] as String, out labelGuid))
                labelEditor.CompilerRefGuid = labelGuid;
            Guid commentGuid;
            if (Guid.TryParse(ExtraData[7] as String, out commentGuid))
                commentEditor.CompilerRefGuid = commentGuid;

            newNetwork.IsShowNetwork = !(bool)ExtraData[5];
            newNetwork.IsLoad = true;

            return newNetwork;
        }

        /// <summary>Gets the network data.</summary>
        /// <param name="InputGraphicCanvasData">The input graphic canvas data.</param>
        /// <param name="newNetworkID">The new network identifier.</param>
        /// <param name="Label">The label.</param>
        /// <param name="Title">The title.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public NetworkCanvasData GetNetworkData(GraphicProgCanvasData InputGraphicCanvasData, long newNetworkID, string Label, string Title, params object[] ExtraData)
        {
            // Reconfigures an existing network, found by newNetworkID, using the same ExtraData
            // meaning as AddNetworkLast. Slots 6 and 7 are optional here, so six entries suffice;
            // the canvas is not refreshed and IsLoad is left unchanged. If no network has that ID,
            // the as cast yields null and the next line throws.
            NetworkCanvasData networkData = (InputGraphicCanvasData.FindNetworkByUUID(newNetworkID) as NetworkCanvasData);
            ObjNetworkLabelEditor labelEditor = networkData.BackgroundObjs(false).OfType<ObjNetworkLabelEditor>().ElementAt(0);
            ObjNetworkCommentEditor commentEditor = networkData.BackgroundObjs(false).OfType<ObjNetworkCommentEditor>().ElementAt(0);
            ObjNetworkTitleEditor titleEditor = networkData.BackgroundObjs(false).OfType<ObjNetworkTitleEditor>().ElementAt(0);
            if (Label != "")
                labelEditor.Text = Label;
            if (!String.IsNullOrEmpty(Title))
                titleEditor.Text = Title;
            networkData.Enabled = (bool)ExtraData[0];
            networkData.IsShowNetworkComment = (bool)ExtraData[1];
            if (!String.IsNullOrEmpty((string)ExtraData[2]))
                commentEditor.Text = (string)ExtraData[2];

            Guid titleGuid;
            if (Guid.TryParse(ExtraData[3] as String, out titleGuid))
                titleEditor.CompilerRefGuid = titleGuid;
            Guid labelGuid;
            if (ExtraData.Length > 6 && Guid.TryParse(ExtraData[6] as String, out labelGuid))
                labelEditor.CompilerRefGuid = labelGuid;
            Guid commentGuid;
            if (ExtraData.Length > 7 && Guid.TryParse(ExtraData[7] as String, out commentGuid))
                commentEditor.CompilerRefGuid = commentGuid;

            networkData.IsShowNetwork = !(bool)ExtraData[5];
            return networkData;
        }

        /// <summary>Adds the contact right.</summary>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="isMpsObj">if set to <c>true</c> [is MPS object].</param>
        /// <param name="direction">The direction.</param>
        /// <param name="currNetwork">The current network.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <param name="currBlock">The current block.</param>
        /// <param name="value">The value.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public BlockBase AddContactRight(bool isForceInsert, bool isMpsObj,
              Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String value = EMPTY_STR, params object[] ExtraData)
        {
            // Places a contact through the network's AddSeriesSwitch method, found by reflection
            // with the exact parameter types listed below. When the network type has no such
            // method, nothing changes and null is returned. ExtraData[0] holds the contact type as
            // a number, and the second-last entry holds the GUID string.
            BlockBase newBlock = null;
            // The first entry is BlockBase by reference, matching the method's ref parameter;
            // GetMethod finds the method only with that by-ref type.
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                        typeof(PelreLin.DranoVel.Programming.Model.CONTACT_TYPE), typeof(string), typeof(Guid), typeof(bool) };
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddSeriesSwitch", typelist, out method))
            {
                // The second-last ExtraData entry is the GUID to reuse. When it does not parse,
                // pasteguid stays Guid.Empty; a forced insert always gets a fresh GUID instead.
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_RIGHT;

                // A direction whose numeric value is 0 falls back to IDIR_RIGHT; any other value
                // is passed through.
                if (direction != 0)
                    setdirection = direction;

                // ExtraData[0] is turned into text and parsed, so both a number and a numeric
                // string work; anything else throws FormatException.
                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection,Int32.Parse(ExtraData[0].ToString()), value, pasteguid, isForceInsert };

                // Invoke writes the value the method left in its ref parameter back into slot 0 of
                // the argument array, which is where the new parent is read from below.
                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                // Only the ParentBlock property receives the new parent; the caller's ref
                // parentBlock keeps the value it passed in.
                ParentBlock = method_paramters[0] as BlockBase;

                // On a normal insert SetGuid reads ExtraData again; on a forced insert it uses
                // pasteguid.
                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);

                newBlock.IsMpsObj = isMpsObj;
            }
            return newBlock;
        }

        /// <summary>Adds the contact bottom.</summary>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="isMpsObj">if set to <c>true</c> [is MPS object].</param>
        /// <param name="direction">The direction.</param>
        /// <param name="currNetwork">The current network.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <param name="currBlock">The current block.</param>
        /// <param name="value">The value.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public BlockBase AddContactBottom(bool isForceInsert, bool isMpsObj,
              Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String value = EMPTY_STR, params object[] ExtraData)
        {
            // Same as AddContactRight, except that a zero direction falls back to IDIR_DOWN.
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                        typeof(PelreLin.DranoVel.Programming.Model.CONTACT_TYPE), typeof(string), typeof(Guid), typeof(bool)};
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddSeriesSwitch", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as string, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_DOWN;

                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection,Int32.Parse(ExtraData[0].ToString()), value, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);

                newBlock.IsMpsObj = isMpsObj;
            }
            return newBlock;
        }

        /// <summary>Adds the coil right.</summary>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="isMpsObj">if set to <c>true</c> [is MPS object].</param>
        /// <param name="direction">The direction.</param>
        /// <param name="currNetwork">The current network.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <param name="currBlock">The current block.</param>
        /// <param name="value">The value.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public BlockBase AddCoilRight(bool isForceInsert, bool isMpsObj,
                              Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock,
                              String value = EMPTY_STR, params object[] ExtraData)
        {
            // Places a coil through the network's AddCoil method, with the same lookup, GUID
            // handling and parent update as AddContactRight.
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                typeof(PelreLin.DranoVel.Programming.Model.COIL_TYPE), typeof(string), typeof(Guid), typeof(bool)};
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddCoil", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_RIGHT;

                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters=null;
                // In transition mode the coil type is fixed at 6 and ExtraData[0] is not read.
                if (IsTransition)
                {
                    method_paramters = new object[] { parentBlock, currBlock, setdirection, 6, value, pasteguid, isForceInsert };
                }
                else
                {
                    method_paramters = new object[] { parentBlock, currBlock, setdirection, Int32.Parse(ExtraData[0].ToString()), value, pasteguid, isForceInsert };
                }

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);

                newBlock.IsMpsObj = isMpsObj;
            }
            return newBlock;
        }

        /// <summary>Adds the coil bottom.</summary>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="isMpsObj">if set to <c>true</c> [is MPS object].</param>
        /// <param name="direction">The direction.</param>
        /// <param name="currNetwork">The current network.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <param name="currBlock">The current block.</param>
        /// <param name="value">The value.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public BlockBase AddCoilBottom(bool isForceInsert, bool isMpsObj,
              Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String value = EMPTY_STR, params object[] ExtraData)
        {
            // Coil counterpart of AddContactBottom: a zero direction becomes IDIR_DOWN, and
            // transition mode fixes the coil type at 6.
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                        typeof(PelreLin.DranoVel.Programming.Model.COIL_TYPE), typeof(string), typeof(Guid), typeof(bool)};
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddCoil", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_DOWN;
                if (direction != 0)
                    setdirection = direction;
                object[] method_paramters = null;
                if (IsTransition)
                {
                    method_paramters = new object[] { parentBlock, currBlock, setdirection, 6, value, pasteguid, isForceInsert };
                }
                else
                {
                    method_paramters = new object[] { parentBlock, currBlock, setdirection, Int32.Parse(ExtraData[0].ToString()), value, pasteguid, isForceInsert };
                }

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);

                newBlock.IsMpsObj = isMpsObj;
            }
            return newBlock;
        }

        /// <summary>Adds the inline block right.</summary>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="isMpsObj">if set to <c>true</c> [is MPS object].</param>
        /// <param name="direction">The direction.</param>
        /// <param name="currNetwork">The current network.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <param name="currBlock">The current block.</param>
        /// <param name="value">The value.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public BlockBase AddInlineBlockRight(bool isForceInsert, bool isMpsObj,
              Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String value = EMPTY_STR, params object[] ExtraData)
        {
            // Places an inline block through AddInlineBlock. Its signature has no type argument,
            // so ExtraData[0] is not read, but the second-last entry is still taken as the GUID.
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                        typeof(string), typeof(Guid), typeof(bool)};
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddInlineBlock", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_RIGHT;
                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, value, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);

                newBlock.IsMpsObj = isMpsObj;
            }
            return newBlock;
        }

        /// <summary>Adds the inline block bottom.</summary>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="isMpsObj">if set to <c>true</c> [is MPS object].</param>
        /// <param name="direction">The direction.</param>
        /// <param name="currNetwork">The current network.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <param name="currBlock">The current block.</param>
        /// <param name="value">The value.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public BlockBase AddInlineBlockBottom(bool isForceInsert, bool isMpsObj,
              Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String value = EMPTY_STR, params object[] ExtraData)
        {
            // Down-direction twin of AddInlineBlockRight.
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                        typeof(string), typeof(Guid), typeof(bool)};
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddInlineBlock", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_DOWN;
                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, value, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);

                newBlock.IsMpsObj = isMpsObj;
            }
            return newBlock;
        }

        /// <summary>
        /// Places a block described by a BlockData record. The header picks the kind: CJ_IEC and
        /// JMP_IEC become jumps; number "-1" with a non-empty instance name is a function block;
        /// "-1" with an empty instance name is a logic command; any other number is an API block.
        /// Example: header ["X", "7", …] goes to AddAPIBlock, while ["X", "-1", "", …] goes to
        /// AddLogicCommandBlock. The kind string is also the name of the network method invoked.
        /// </summary>
        public BlockBase AddBlockRight(bool isForceInsert, bool isMpsObj,
            Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String[][] BlockData, params object[] ExtraData)
        {
            BlockBase newBlock = null;
            Guid pasteguid = Guid.Empty;
            if (BlockData != null)
            {
                if (BlockData[1][0] != "CJ_IEC" && BlockData[1][0] != "JMP_IEC")
                {
                    String blockType = "AddAPIBlock";
                    if (BlockData[1][1] == "-1")
                    {
                        if (BlockData[1][2] != "")
                            blockType = "AddFBBlock";
                        else
                            blockType = "AddLogicCommandBlock";
                    }

                    BlockInfo block = null;
                    if (blockType != "AddLogicCommandBlock")
                    {
                        block = CreateAPI(BlockData, blockType);
                    }
                    else
                    {
                        // For a logic command, the handler receives the name followed by all input
                        // and output values. If no handler knows the name, CreateAPI builds the
                        // block with S1, S2… input names.
                        List<String> str = new List<string>();
                        str.Add(BlockData[1][0]);
                        str.AddRange(BlockData[0]);
                        str.AddRange(BlockData[2]);
                        block = GetLogicCommandAPI(BlockData[1][0], str.ToArray());
                        if (block == null)
                            block = CreateAPI(BlockData, blockType);
                    }

                    MethodInfo method = null;
                    System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                                    typeof(BlockInfo), typeof(Guid), typeof(bool) };

                    // When the network has no method for this kind, null is returned at once,
                    // before any GUID or tag handling.
                    if (IsMethodExist(currNetwork, blockType, typelist, out method))
                    {
                        Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);
                        if (isForceInsert)
                        {
                            pasteguid = Guid.NewGuid();
                        }
                        PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_RIGHT;
                        if (direction != 0)
                            setdirection = direction;



                        object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, block, pasteguid, isForceInsert };

                        newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;
                        // Unlike the contact and coil methods, this also writes the new parent
                        // back to the caller's ref argument; ParentBlock is updated further down.
                        parentBlock = method_paramters[0] as BlockBase;
                    }
                    else
                        return null;
                }
                else if (BlockData[1][0] == "CJ_IEC" | BlockData[1][0] == "JMP_IEC")
                {
                    // For jump records, the first input value is passed as the jump's text, and
                    // the header number becomes the ObjJump Tag. CJ_IEC gives JumpType 0 and
                    // JMP_IEC gives JumpType 1.
                    newBlock = AddJumpRight(isForceInsert, isMpsObj, direction, currNetwork, ref parentBlock, currBlock, BlockData[0][0], ExtraData);
                    (newBlock.BlockParts[0] as ObjJump).Tag = Int32.Parse(BlockData[1][1]);
                    if (BlockData[1][0] == "CJ_IEC")
                    {
                        (newBlock.BlockParts[0] as ObjJump).JumpType = 0;
                    }
                    else
                    {
                        (newBlock.BlockParts[0] as ObjJump).JumpType = 1;
                    }
                }

                // A non-null instance name goes into the first block part: into its Text when that
                // part is an instance editor, otherwise into its Tag.
                if (BlockData[1][2] != null)
                {
                    if (newBlock != null)
                    {
                        if (newBlock.BlockParts[0].ObjectType == GraphicDefition.OBJECT_TYPE.OBJ_BLOCK_INSTANCE_EDITOR)
                        {
                            ObjBlockInstEditor blockInst = (newBlock.BlockParts.OfType<ObjBlockInstEditor>().ToList().First());
                            if (blockInst != null)
                                blockInst.Text = BlockData[1][2];
                        }
                        else
                        {
                            newBlock.BlockParts[0].Tag = BlockData[1][2];
                        }
                    }
                }
                else
                {
                    // Without an instance name, a "-1" record clears the first part's Tag. Any
                    // other record stores its number in the Tag of the second part, which must be
                    // an ObjBlockNameEditor.
                    if (BlockData[1][0] != "CJ" && BlockData[1][0] != "JMP")
                    {
                        if (BlockData[1][1] == "-1")
                        {
                            newBlock.BlockParts[0].Tag = "";
                        }
                        else
                        {
                            (newBlock.BlockParts[1] as ObjBlockNameEditor).Tag = Int32.Parse(BlockData[1][1]);
                        }
                    }
                }

            }

            if (newBlock != null)
            {
                // The last ExtraData entry becomes the block's Tag only on a normal insert; a
                // forced insert keeps whatever the network method set.
                if (!isForceInsert)
                {
                    newBlock.Tag = ExtraData.Last();
                }
                ParentBlock = parentBlock;

                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);

                // Jumps get only input GUIDs; every other block also has its output pins stamped.
                if (BlockData[1][0] != "CJ" && BlockData[1][0] != "CJ_IEC" && BlockData[1][0] != "JMP" && BlockData[1][0] != "JMP_IEC")
                {
                    // Input GUIDs are set before output GUIDs, and SetOutVarGuid can also match
                    // input editors when its list holds InVariable items.
                    SetInVarGuid(ref newBlock, ExtraData, isForceInsert);
                    SetOutVarGuid(ref newBlock, ExtraData, isForceInsert);
                }
                else if (BlockData[1][0] == "CJ" || BlockData[1][0] == "CJ_IEC" || BlockData[1][0] == "JMP" || BlockData[1][0] == "JMP_IEC")
                {
                    SetInVarGuid(ref newBlock, ExtraData, isForceInsert);
                }
                newBlock.IsMpsObj = isMpsObj;
            }

            return newBlock;
        }

        /// <summary>Adds the block bottom.</summary>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="direction">The direction.</param>
        /// <param name="currNetwork">The current network.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <param name="currBlock">The current block.</param>
        /// <param name="BlockData">The block data.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public BlockBase AddBlockBottom(bool isForceInsert, bool isMpsObj,
                   Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String[][] BlockData, params object[] ExtraData)
        {
            // Down-direction version of AddBlockRight, with the same classification of the header
            // and the same tag and GUID handling afterwards.
            BlockBase newBlock = null;
            Guid pasteguid = Guid.Empty;
            if (BlockData != null)
            {
                if (BlockData[1][0] != "CJ_IEC" && BlockData[1][0] != "JMP_IEC")
                {
                    String blockType = "AddAPIBlock";
                    if (BlockData[1][1] == "-1")
                    {
                        if (BlockData[1][2] != "")
                            blockType = "AddFBBlock";
                        else
                            blockType = "AddLogicCommandBlock";
                    }

                    BlockInfo block = null;
                    if (blockType != "AddLogicCommandBlock")
                    {
                        block = CreateAPI(BlockData, blockType);
                    }
                    else
                    {
                        List<String> str = new List<string>();
                        str.Add(BlockData[1][0]);
                        str.AddRange(BlockData[0]);
                        str.AddRange(BlockData[2]);
                        block = GetLogicCommandAPI(BlockData[1][0], str.ToArray());
                        if (block == null)
                            block = CreateAPI(BlockData, blockType);
                    }

                    MethodInfo method = null;
                    System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                                    typeof(BlockInfo), typeof(Guid), typeof(bool) };

                    if (IsMethodExist(currNetwork, blockType, typelist, out method))
                    {
                        Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);
                        if (isForceInsert)
                        {
                            pasteguid = Guid.NewGuid();
                        }
                        PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_DOWN;
                        if (direction != 0)
                            setdirection = direction;

                        object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, block, pasteguid, isForceInsert };

                        newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;
                        parentBlock = method_paramters[0] as BlockBase;
                    }
                }
                else if(BlockData[1][0]=="CJ_IEC" | BlockData[1][0] == "JMP_IEC")
                {
                    newBlock = AddJumpBottom(isForceInsert, isMpsObj, direction, currNetwork, ref parentBlock, currBlock, BlockData[0][0], ExtraData);
                    (newBlock.BlockParts[0] as ObjJump).Tag = Int32.Parse(BlockData[1][1]);
                    if (BlockData[1][0] == "CJ_IEC")
                    {
                        (newBlock.BlockParts[0] as ObjJump).JumpType = 0;
                    }
                    else
                    {
                        (newBlock.BlockParts[0] as ObjJump).JumpType = 1;
                    }
                }

                if (BlockData[1][2] != null)
                {

                    if (newBlock.BlockParts[0].ObjectType == GraphicDefition.OBJECT_TYPE.OBJ_BLOCK_INSTANCE_EDITOR)
                    {
                        (newBlock.BlockParts.OfType<ObjBlockInstEditor>().ToList().First()).Text = BlockData[1][2];
                    }
                    else
                    {
                        newBlock.BlockParts[0].Tag = BlockData[1][2];
                    }
                }
                else
                {
                    if (BlockData[1][0] != "CJ" && BlockData[1][0] != "CJ_IEC" && BlockData[1][0] != "JMP" && BlockData[1][0] != "JMP_IEC")
                    {
                        if (BlockData[1][1] == "-1")
                        {
                            newBlock.BlockParts[0].Tag = "";
                        }
                        else
                        {
                            (newBlock.BlockParts[1] as ObjBlockNameEditor).Tag = Int32.Parse(BlockData[1][1]);
                        }
                    }
                }

            }

            if (newBlock != null)
            {
                if (!isForceInsert)
                {
                    newBlock.Tag = ExtraData.Last();
                }
                ParentBlock = parentBlock;

                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);

                if (BlockData[1][0] != "CJ" && BlockData[1][0] != "JMP")
                {
                    SetInVarGuid(ref newBlock, ExtraData, isForceInsert);
                    SetOutVarGuid(ref newBlock, ExtraData, isForceInsert);
                }
                else if (BlockData[1][0] == "CJ" || BlockData[1][0] == "JMP")
                {
                    SetInVarGuid(ref newBlock, ExtraData, isForceInsert);
                }
                newBlock.IsMpsObj = isMpsObj;
            }

            return newBlock;
        }

        /// <summary>Sets the in variable GUID.</summary>
        /// <param name="newBlock">The new block.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        private void SetInVarGuid(ref BlockBase newBlock, object[] ExtraData, bool isForceInsert)
        {
            // ExtraData is read from its end: the fourth-last entry is a List<InVariable>, the
            // third-last the output list, the second-last the block GUID and the last the tag. At
            // least five entries are needed, and a fourth-last entry that is null or not that list
            // skips the pass.
            if (ExtraData.Length >= 5 && ExtraData[ExtraData.Length - 4] != null)//<abstract><completed><link>
            {
                List<InVariable> in_variablelist = ExtraData[ExtraData.Length - 4] as List<InVariable>;
                List<InVariable> founded_invariablelist = new List<InVariable>();
                // For each input-editor or jump-editor part, the first matching InVariable wins:
                // its Expression must equal the part's Text and its GlobalID must parse as a GUID.
                // Each InVariable is used once, so two pins that both read X take the first and
                // the second X entries, in list order.
                for (int j = 0; j < newBlock.BlockParts.Count; j++)
                {
                    if (newBlock.BlockParts[j] is ObjBlockInVarEditor || newBlock.BlockParts[j] is ObjJumpEditor)
                    {
                        if (in_variablelist != null)
                        {
                            foreach (InVariable invar in in_variablelist)
                            {
                                // On a forced insert no matching is done: the part is re-stamped
                                // with a fresh GUID once per list entry, ending with the last one.
                                // An empty list leaves the part unchanged.
                                if (!isForceInsert)
                                {
                                    if (founded_invariablelist.Contains(invar))
                                        continue;
                                    if (newBlock.BlockParts[j] is ObjBlockInVarEditor && (newBlock.BlockParts[j] as ObjBlockInVarEditor).Text == invar.Expression)
                                    {
                                        Guid guid;
                                        if (Guid.TryParse(invar.GlobalID, out guid))
                                        {
                                            UpdateGuid(newBlock, j, guid);
                                            founded_invariablelist.Add(invar);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (newBlock.BlockParts[j] is ObjJumpEditor && (newBlock.BlockParts[j] as ObjJumpEditor).Text == invar.Expression)
                                        {
                                            Guid guid;
                                            if (Guid.TryParse(invar.GlobalID, out guid))
                                            {
                                                UpdateGuid(newBlock, j, guid);
                                                founded_invariablelist.Add(invar);
                                                break;

                                            }
                                        }
                                    }
                                }
                                else
                                    UpdateGuid(newBlock, j, Guid.NewGuid());
                            }


                        }

                    }

                }
                founded_invariablelist.Clear();
            }
        }

        /// <summary>
        /// Moves every IPinGuid part that shares the GUID of the part at idx to the new GUID, so
        /// parts linked by a common GUID stay linked. If several parts still share one value, such
        /// as Guid.Empty, they all receive the new GUID. The part at idx must implement IPinGuid.
        /// </summary>
        private void UpdateGuid(BlockBase newBlock, int idx, Guid guid)
        {
            Guid id = (newBlock.BlockParts[idx] as IPinGuid).CompilerRefGuid;
            // id is read before the query runs, so changing parts' GUIDs during the loop does not
            // change which parts match.
            IEnumerable<ObjectBase> idees = (newBlock.BlockParts.Where((obj) => obj is IPinGuid).Where((temp) => (temp as IPinGuid).CompilerRefGuid.Equals(id)));

            if (idees.Any())
            {
                foreach (ObjectBase idee in idees)
                {
                    (idee as IPinGuid).CompilerRefGuid = guid;
                }
            }
        }

        /// <summary>Sets the out variable GUID.</summary>
        /// <param name="newBlock">The new block.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        private void SetOutVarGuid(ref BlockBase newBlock, object[] ExtraData, bool isForceInsert)
        {
            // The third-last ExtraData entry decides the pass. A List<OutVariable> is matched
            // against output-editor parts; anything else is read as a List<InVariable> and matched
            // against input-editor parts. Matching follows SetInVarGuid: equal Expression and
            // Text, a parsable GlobalID, and each entry used once. Forced inserts get fresh GUIDs.
            if (ExtraData.Length >= 5)//<abstract><completed><link>
            {
                if (ExtraData[ExtraData.Length - 3] is List<OutVariable>)
                {
                    List<OutVariable> out_variablelist = ExtraData[ExtraData.Length - 3] as List<OutVariable>;
                    List<OutVariable> founded_outvariablelist = new List<OutVariable>();
                    for (int j = 0; j < newBlock.BlockParts.Count; j++)
                    {
                        if (newBlock.BlockParts[j] is ObjBlockOutVarEditor)
                        {
                            foreach (OutVariable invar in out_variablelist)
                            {
                                if (!isForceInsert)
                                {
                                    Guid guid;
                                    if (!founded_outvariablelist.Contains(invar) && (newBlock.BlockParts[j] as ObjBlockOutVarEditor).Text == invar.Expression
                                        && Guid.TryParse(invar.GlobalID, out guid))
                                    {
                                        UpdateGuid(newBlock, j, guid);
                                        founded_outvariablelist.Add(invar);
                                        break;
                                    }
                                }
                                else
                                    UpdateGuid(newBlock, j, Guid.NewGuid());
                            }
                        }
                    }
                    founded_outvariablelist.Clear();
                }
                else
                {
                    List<InVariable> out_variablelist = ExtraData[ExtraData.Length - 3] as List<InVariable>;
                    List<InVariable> founded_invariablelist = new List<InVariable>();
                    for (int j = 0; j < newBlock.BlockParts.Count; j++)
                    {
                        if (newBlock.BlockParts[j] is ObjBlockInVarEditor)
                        {
                            foreach (InVariable invar in out_variablelist)
                            {
                                if (!isForceInsert)
                                {
                                    Guid guid;
                                    if (!founded_invariablelist.Contains(invar) && (newBlock.BlockParts[j] as ObjBlockInVarEditor).Text == invar.Expression
                                        && Guid.TryParse(invar.GlobalID, out guid))
                                    {
                                        (newBlock.BlockParts[j] as ObjBlockInVarEditor).CompilerRefGuid = guid;
                                        UpdateGuid(newBlock, j, guid);

                                        founded_invariablelist.Add(invar);
                                        break;
                                    }
                                }
                                else
                                    UpdateGuid(newBlock, j, Guid.NewGuid());
                            }
                        }
                    }
                    founded_invariablelist.Clear();
                }
            }
        }

        /// <summary>
        /// Places a jump through the network's AddJump method. Unlike the block methods, it sets
        /// the tag from the last ExtraData entry on forced inserts too, and it updates both
        /// ParentBlock and the caller's ref parentBlock.
        /// </summary>
        public BlockBase AddJumpRight(bool isForceInsert, bool isMpsObj,
              Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String value = EMPTY_STR, params object[] ExtraData)
        {
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                         typeof(string), typeof(Guid), typeof(bool) };
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddJump", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }


                PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_RIGHT;
                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, value, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                parentBlock = method_paramters[0] as BlockBase;
            }
            if (newBlock != null)
            {
                newBlock.Tag = ExtraData.Last();
                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);
                newBlock.IsMpsObj = isMpsObj;
            }
            return newBlock;
        }

        /// <summary>Adds the jump bottom.</summary>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="isMpsObj">if set to <c>true</c> [is MPS object].</param>
        /// <param name="direction">The direction.</param>
        /// <param name="currNetwork">The current network.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <param name="currBlock">The current block.</param>
        /// <param name="value">The value.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <returns></returns>
        public BlockBase AddJumpBottom(bool isForceInsert, bool isMpsObj,
              Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, String value = EMPTY_STR, params object[] ExtraData)
        {
            // Down-direction twin of AddJumpRight.
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                         typeof(string), typeof(Guid), typeof(bool) };
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddJump", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_DOWN;
                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, value, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                parentBlock = method_paramters[0] as BlockBase;

            }

            if (newBlock != null)
            {
                newBlock.Tag = ExtraData.Last();
                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);
                newBlock.IsMpsObj = isMpsObj;
            }

            return newBlock;
        }
        /// <summary>
        /// Places a trigger through AddTrigger. triggerType is converted to TRIGGER_TYPE with a
        /// plain cast, so any int is accepted, including values with no named member.
        /// </summary>
        public BlockBase AddTriggerBottom(bool isForceInsert, bool isMpsObj,
       Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, int triggerType, string variable, params object[] ExtraData)
        {
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                         typeof(PelreLin.DranoVel.Programming.Model.TRIGGER_TYPE), typeof(Guid), typeof(bool) };
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddTrigger", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_DOWN;
                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, (PelreLin.DranoVel.Programming.Model.TRIGGER_TYPE)triggerType, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                parentBlock = method_paramters[0] as BlockBase;

            }


            if (newBlock != null)
            {

                newBlock.Tag = ExtraData.Last();
                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);
                newBlock.IsMpsObj = isMpsObj;
            }

            return newBlock;
        }
        /// <summary>
        /// Right-direction twin of AddTriggerBottom.
        /// </summary>
        public BlockBase AddTriggerRight(bool isForceInsert, bool isMpsObj,
      Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, int triggerType, string variable, params object[] ExtraData)
        {
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                         typeof(PelreLin.DranoVel.Programming.Model.TRIGGER_TYPE), typeof(Guid), typeof(bool) };
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddTrigger", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_RIGHT;
                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, (PelreLin.DranoVel.Programming.Model.TRIGGER_TYPE)triggerType, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;

                ParentBlock = method_paramters[0] as BlockBase;

                parentBlock = method_paramters[0] as BlockBase;

            }
            if (newBlock != null)
            {
                newBlock.Tag = ExtraData.Last();
                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);
                newBlock.IsMpsObj = isMpsObj;

            }
            return newBlock;
        }


        /// <summary>Sets the global unique identifier.</summary>
        /// <param name="newBlock">The new block.</param>
        /// <param name="ExtraData">The extra data.</param>
        /// <param name="isForceInsert">if set to <c>true</c> [is force insert].</param>
        /// <param name="pasteguid">The pasteguid.</param>
        private void SetGuid(ref BlockBase newBlock, object[] ExtraData, bool isForceInsert, Guid pasteguid)
        {
            // On a normal insert, the GUIDs come from ExtraData counted from its end: the
            // second-last entry for the block, the sixth-last for the name editor and the
            // fifth-last for the instance editor. A forced insert only sets the block GUID to
            // pasteguid and leaves the parts alone.
            if (!isForceInsert)
            {
                Guid guid;

                // When the string does not parse, guid becomes Guid.Empty and the block keeps its
                // own GUID.
                if (Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out guid))
                {
                    newBlock.CompilerRefGuid = guid;
                }

                // With more than five entries, the name editor first takes the block GUID, or
                // Guid.Empty when that failed to parse. With more than six, the sixth-last entry
                // then overrides it. Example: with seven entries, [1] is the name-editor GUID, [2]
                // the instance-editor GUID and [5] the block GUID.
                if (ExtraData.Length > 5)
                {
                    ObjBlockNameEditor blockname_editor = null;
                    if (newBlock.BlockParts.OfType<ObjBlockNameEditor>().Any())
                    {
                        blockname_editor = newBlock.BlockParts.OfType<ObjBlockNameEditor>()?.ElementAt(0);
                        blockname_editor.CompilerRefGuid = guid;

                        Guid so_guid; //<so>

                        if (ExtraData.Length > 6 && Guid.TryParse(ExtraData[ExtraData.Length - 6] as String, out so_guid) && blockname_editor != null)
                        {
                            blockname_editor.CompilerRefGuid = so_guid;
                        }
                    }

                    ObjBlockInstEditor blockinst_editor = null;
                    if (newBlock.BlockParts.OfType<ObjBlockInstEditor>().Any())
                    {
                        blockinst_editor = newBlock.BlockParts.OfType<ObjBlockInstEditor>()?.ElementAt(0);
                    }

                    Guid linkguid;  //<link>
                    // The instance editor, when the block has one, takes the fifth-last entry only
                    // if it parses.
                    if (Guid.TryParse(ExtraData[ExtraData.Length - 5] as String, out linkguid))
                    {
                        if (blockinst_editor != null)
                        {
                            blockinst_editor.CompilerRefGuid = linkguid;
                        }
                    }
                }
            }
            else
            {
                newBlock.CompilerRefGuid = pasteguid;
            }
        }

        /// <summary>Sets the block parameter.</summary>
        /// <param name="block">The block.</param>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="sourceData">The source data.</param>
        /// <param name="type">The type.</param>
        /// <param name="otherType">Type of the other.</param>
        /// <param name="isOutPut">if set to <c>true</c> [is out put].</param>
        private void SetBlockParameter(ref BlockInfo block, string blockType, string[] sourceData, string[] type, string[] otherType, bool isOutPut)
        {
            // Routes by block kind. Any kind other than AddAPIBlock and AddFBBlock, the logic
            // command included, uses S1, S2… naming and ignores the name lists.
            if (blockType == "AddAPIBlock")
            {
                SetApiParameter(ref block, sourceData, type, otherType, isOutPut);
            }
            else if (blockType == "AddFBBlock")
            {
                SetFbParameter(ref block, sourceData, type, isOutPut);
            }
            else
                SetLogicCommandBlockParameter(ref block, sourceData, type, isOutPut);


        }

        /// <summary>Determines whether the specified block data is vaild.</summary>
        /// <param name="sourceData">The block data.</param>
        /// <returns>
        ///   <c>true</c> if the specified block data is vaild; otherwise, <c>false</c>.
        /// </returns>
        private bool IsVaildBlockInfo(string[][] sourceData, string[] inType, string[] outType, out string[][] FixData)
        {
            // Returns false, with FixData holding the rows in reverse order, in two cases. The
            // first is a library with no input names but as many output names as the record has
            // inputs; the second is a library with no output names but as many input names as the
            // record has outputs. Example: library inputs [A, B, C], outputs null, and a record
            // with no inputs and three outputs; the three values are then read as inputs.
            // Otherwise it returns true and FixData is null.
            bool flag = true;
            string[][] data = null;
            if (sourceData != null)
            {
                if (inType == null && sourceData[0].Length != 0)
                {
                    if (outType != null && outType.Length == sourceData[0].Length)
                    {
                        data = new string[][] { sourceData[2], sourceData[1], sourceData[0] };
                        flag = false;
                    }
                }
                else
                {
                    if (outType == null && sourceData[2].Length != 0)
                    {
                        if (inType != null && inType.Length == sourceData[2].Length)
                        {
                            data = new string[][] { sourceData[2], sourceData[1], sourceData[0] };
                            flag = false;
                        }
                    }
                }
            }
            FixData = data;
            return flag;
        }

        /// <summary>Sets the API parameter.</summary>
        /// <param name="block">The block.</param>
        /// <param name="sourceData">The source data.</param>
        /// <param name="type">The type.</param>
        /// <param name="otherType">Type of the other.</param>
        /// <param name="isOutPut">if set to <c>true</c> [is out put].</param>
        private void SetApiParameter(ref BlockInfo block, string[] sourceData, string[] type, string[] otherType, bool isOutPut)
        {
            // Pairs values with pin names and adds them to the input or output list. The first
            // branch runs only when type is non-null and holds exactly as many names as there are
            // values; names and values are then paired index by index. A null sourceData adds
            // nothing.
            string text = "???";
            if (sourceData == null)
            {
                return;
            }
            //檢查API Library的參數和Block參數是否有誤差
            //例如目前的Block參數為A,B,C,但是它與Library對應參數為D,E,如果是一般的情況,會以Library的為準,使用D,E兩個參數
            //但是如果此時有使用Library的覆蓋功能時,Library就會更新為A,B,C,造成檔案存到後來出現預期外的數據
            //所以在此增加判斷,如果type參數的長度和sourceData相同時,就會將sourceData的內容蓋過type的內容
            if (sourceData.Length == (type?.Length))
            {
                for (int i = 0; i < sourceData.Length; i++)
                {
                    if (type != null)
                    {
                        if (type.Length != 0 && type.Length - 1 >= i)
                        {
                            text = type[i];
                        }
                    }
                    else
                    {
                        if (otherType != null && otherType.Length != 0 && otherType.Length - 1 >= i)
                        {
                            text = otherType[i];
                        }
                    }

                    if (!isOutPut)
                    {
                        block.InputVariableList.Add(new BlockParameter
                        {
                            Value = sourceData[i],
                            Name = text
                        });
                    }
                    else
                    {
                        block.OutputVariableList.Add(new BlockParameter
                        {
                            Value = sourceData[i],
                            Name = text
                        });
                    }
                }
            }
            else
            {
                // Here the library names decide the count. Type [D, E, F] with values [a] gives
                // (D, a), (E, ???), (F, ???), while values [a, b, c] with type [D] give only (D,
                // a).
                if (type != null)
                {
                    for (int i = 0; i < type.Length; i++)
                    {
                        text = type[i];
                        string value = (i < sourceData.Length) ? sourceData[i] : "???";
                        if (!isOutPut)
                        {
                            block.InputVariableList.Add(new BlockParameter
                            {
                                Value = value,
                                Name = text
                            });
                        }
                        else
                        {
                            block.OutputVariableList.Add(new BlockParameter
                            {
                                Value = value,
                                Name = text
                            });
                        }
                    }
                }
                else if (otherType != null)
                {
                    // With no names for this side, the other side's names label the values index
                    // by index. An otherType shorter than sourceData throws
                    // IndexOutOfRangeException; when both lists are null, nothing is added.
                    for (int i = 0; i < sourceData.Length; i++)
                    {
                        text = otherType[i];
                        string value = (i < sourceData.Length) ? sourceData[i] : "???";
                        if (!isOutPut)
                        {
                            block.InputVariableList.Add(new BlockParameter
                            {
                                Value = value,
                                Name = text
                            });
                        }
                        else
                        {
                            block.OutputVariableList.Add(new BlockParameter
                            {
                                Value = value,
                                Name = text
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Variant that always follows the values: one parameter per value, named from type, or
        /// from otherType when type is null. When the chosen list runs out, the previous name is
        /// reused, so type [D] with values [a, b] gives (D, a) and (D, b). With no names at all,
        /// every value is named ???.
        /// </summary>
        private void SetApiParameter1(ref BlockInfo block, string[] sourceData, string[] type, string[] otherType, bool isOutPut)
        {
            string text = "???";
            if (sourceData == null)
            {
                return;
            }
            for (int i = 0; i < sourceData.Length; i++)
            {
                if (type != null)
                {
                    if (type.Length != 0 && type.Length - 1 >= i)
                    {
                        text = type[i];
                    }
                }
                else
                {
                    if (otherType != null && otherType.Length != 0 && otherType.Length - 1 >= i)
                    {
                        text = otherType[i];
                    }
                }

                if (!isOutPut)
                {
                    block.InputVariableList.Add(new BlockParameter
                    {
                        Value = sourceData[i],
                        Name = text
                    });
                }
                else
                {
                    block.OutputVariableList.Add(new BlockParameter
                    {
                        Value = sourceData[i],
                        Name = text
                    });
                }
            }
        }

        /// <summary>
        /// One parameter per value, named from type by index. Past the end of type the last name is
        /// repeated, and with no names at all every value is named ???. Example: type [IN, PT] with
        /// values [a, b, c] gives (IN, a), (PT, b), (PT, c).
        /// </summary>
        private void SetFbParameter(ref BlockInfo block, string[] sourceData, string[] type, bool isOutPut)
        {
            string text = "???";
            if (sourceData == null)
            {
                return;
            }
            for (int i = 0; i < sourceData.Length; i++)
            {
                if (type != null && type.Length != 0 && type.Length - 1 >= i)
                {
                    text = type[i];
                }
                if (!isOutPut)
                {
                    block.InputVariableList.Add(new BlockParameter
                    {
                        Value = sourceData[i],
                        Name = text
                    });
                }
                else
                {
                    block.OutputVariableList.Add(new BlockParameter
                    {
                        Value = sourceData[i],
                        Name = text
                    });
                }
            }
        }

        /// <summary>
        /// Logic commands name their inputs by position (S1, S2 and so on) and ignore type, and the
        /// output side adds nothing. Example: values [x, y] give (S1, x) and (S2, y).
        /// </summary>
        private void SetLogicCommandBlockParameter(ref BlockInfo block, string[] sourceData, string[] type, bool isOutPut)
        {
            if (sourceData == null)
            {
                return;
            }

            if (!isOutPut)
            {
                for (int i = 0; i < sourceData.Length; i++)
                {
                    block.InputVariableList.Add(new BlockParameter
                    {
                        Value = sourceData[i],
                        Name = $"S{(i + 1).ToString()}",
                    });
                }
            }
        }
        #region Trigger
        /// <summary>
        /// Places a function-block trigger through AddTriggerFb, which receives variable. The same
        /// text is then written to the block's first ObjFbTriggerEditor, and First() throws when
        /// the block has none.
        /// </summary>
        public BlockBase AddTriggerFBRight(bool isForceInsert, bool isMpsObj,
      Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, int triggerType, string variable, params object[] ExtraData)
        {
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                         typeof(PelreLin.DranoVel.Programming.Model.TRIGGER_TYPE), typeof(string), typeof(Guid), typeof(bool) };
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddTriggerFb", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);

                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }

                PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_RIGHT;
                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, (PelreLin.DranoVel.Programming.Model.TRIGGER_TYPE)triggerType, variable, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;
                (newBlock.BlockParts.OfType<ObjFbTriggerEditor>().ToList().First()).Text = variable;

                ParentBlock = method_paramters[0] as BlockBase;

                parentBlock = method_paramters[0] as BlockBase;

            }
            if (newBlock != null)
            {
                newBlock.Tag = ExtraData.Last();
                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);
                newBlock.IsMpsObj = isMpsObj;

            }
            return newBlock;
        }
        /// <summary>
        /// Down-direction twin of AddTriggerFBRight.
        /// </summary>
        public BlockBase AddTriggerFBBottom(bool isForceInsert, bool isMpsObj,
    Utility.GraphicDefition.INSERT_DIRECTION direction, NetworkCanvasData currNetwork, ref BlockBase parentBlock, BlockBase currBlock, int triggerType, string variable, params object[] ExtraData)
        {
            BlockBase newBlock = null;
            System.Type[] typelist = new System.Type[] { typeof(BlockBase).MakeByRefType(), typeof(BlockBase), typeof(Utility.GraphicDefition.INSERT_DIRECTION),
                         typeof(PelreLin.DranoVel.Programming.Model.TRIGGER_TYPE), typeof(string), typeof(Guid), typeof(bool) };
            Guid pasteguid = Guid.Empty;
            MethodInfo method;
            if (IsMethodExist(currNetwork, "AddTriggerFb", typelist, out method))
            {
                Guid.TryParse(ExtraData[ExtraData.Length - 2] as String, out pasteguid);
               
                if (isForceInsert)
                {
                    pasteguid = Guid.NewGuid();
                }
                PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION setdirection = Utility.GraphicDefition.INSERT_DIRECTION.IDIR_DOWN;
                if (direction != 0)
                    setdirection = direction;

                object[] method_paramters = new object[] { parentBlock, currBlock, setdirection, (PelreLin.DranoVel.Programming.Model.TRIGGER_TYPE)triggerType, variable, pasteguid, isForceInsert };

                newBlock = method.Invoke(currNetwork, method_paramters) as BlockBase;
                (newBlock.BlockParts.OfType<ObjFbTriggerEditor>().ToList().First()).Text = variable;

                ParentBlock = method_paramters[0] as BlockBase;

                parentBlock = method_paramters[0] as BlockBase;
            }
            if (newBlock != null)
            {

                newBlock.Tag = ExtraData.Last();
                SetGuid(ref newBlock, ExtraData, isForceInsert, pasteguid);
                newBlock.IsMpsObj = isMpsObj;
            }

            return newBlock;
        }
        #endregion

        #region Reflection helpers
        /// <summary>
        /// Looks up a public method on the runtime type of content, by name and with parameter
        /// types exactly matching typeList, so a subclass of the network type can supply the
        /// method. A ref parameter matches only a by-ref entry in typeList, and content must not be
        /// null.
        /// </summary>
        private bool IsMethodExist(Object content, String methodName, System.Type[] typeList, out MethodInfo method)
        {
            bool isFind = false;
            MethodInfo tmp = content.GetType().GetMethod(methodName, typeList);
            if (tmp != null)
            {
                isFind = true;
            }
            method = tmp;
            return isFind;
        }

        /// <summary>
        /// Reads the last dash-separated group of the GUID's text, twelve hex digits, as a base-16
        /// number, so the result always fits in a long. Example: a last group of 0000000001ff gives
        /// 511.
        /// </summary>
        private long GuidToLong(Guid guid)
        {
            int pos_ = guid.ToString().LastIndexOf('-');

            return Convert.ToInt64(guid.ToString().Substring(pos_ + 1), 16);
        }
        #endregion

        public void ScanUsingInfoEvent(object sender, DranoVel.Programming.Address.Usage.ScanUsageEventArgs args)
        {
            List<AddressUsingInfo> infoList = new List<AddressUsingInfo>();

            foreach (IspConvertData networkData in ConvertDataList)
            {
            }
        }
    }                            
}
