/*
 * Turns parsed ladder data (networks holding contacts, coils, triggers, inline blocks and nested
 * branch grids) into drawn ladder objects, and estimates their heights beforehand. The height
 * passes walk each network's item list and branch grids, ask a layout calculator for the size of
 * each symbol, and store the results on the data items. The creation passes add networks through
 * reflection and insert series items one after another on the canvas model. Each branch is then
 * filled in a second pass: its first cell inline, then column 0 downward, the remaining columns
 * rightward, then nested branches. Insert anchors travel through the
 * RowParentBlock/RowCurrentBlock arrays and the CurrentBlockData field, and IsCreate flags stop
 * items from being added twice.
 */
using SolsaVel.Programming.CFC;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using Option = PelreLin.DranoVel.Programming.Utility.Option;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    #region 轉換XML元件
    /// <summary>
    /// 轉換XML元件
    /// </summary>
    public class ParserLadderXml : IXmlParser
    {
        /// <summary>
        /// Last block created by any parse or branch call on this instance. GetCurrentBlock hands
        /// it out, and each insert path overwrites it, so it only reflects the latest insert.
        /// </summary>
        private PelreLin.DranoVel.Programming.Model.BlockBase CurrentBlockData = null;
        /// <summary>
        /// Read when coils are created. The first ParserXmlData overload then forces
        /// CT_OUT_TRANSITION, while the overload taking a network ID hands the flag on to
        /// InsertCoilUseUndoRedo.
        /// </summary>
        private bool isTransition = false;

        #region 取得繪製圖形的高度座標
        /// <summary>
        /// 取得繪製圖形的高度座標
        /// </summary>
        /// <param name="ConvertDataList">資料</param>
        /// <param name="element">建立物件</param>
        /// <param name="startIdx">起始網路編號</param>
        /// <param name="endIdx">結束網路編號</param>
        /// <returns></returns>
        public double CalculateGraphicDataCoordinate(List<IspConvertData> ConvertDataList, object element
                                                     , int startIdx = -1, int endIdx = -1)
        {
            // Holds the height of the network measured most recently, so the value returned is the
            // last network's height, or 0 when the list has no NetWorkData. Each network's own
            // height is stored on its entry instead.
            double csHeight = 0;
            bool isCompensateBlock = false;

            // The symbol mode is fixed to CHINESE for every network measured here.
            Option.SYMBOL_MODE currentSymbolMode = Option.SYMBOL_MODE.CHINESE;
            for (int i = 0; i < ConvertDataList.Count; i++)
            {
                // Only NetWorkData entries are measured; other entries keep whatever Height they
                // already had.
                if (ConvertDataList[i] is NetWorkData)
                {
                    NetWorkData rowData = ConvertDataList[i] as NetWorkData;
                    // A folded network is measured without its header rows, and an empty Label
                    // means no label row.
                    bool isShowNetwork = !rowData.IsFoldingIn;
                    bool isShowLabel = rowData.Label != string.Empty;
                    bool isShowNetworkComment = rowData.IsShowComment;

                    // isCompensateBlock is never changed in this method, so it reaches the
                    // register-comment parameter as false and register comments add no height in
                    // this pass.
                    csHeight = CalculateNwSectionDataCoordinate(rowData, element, isShowNetwork, isShowLabel,
                                                                isShowNetworkComment, rowData.Comment,
                                                                isCompensateBlock, currentSymbolMode);
                    ConvertDataList[i].Height = csHeight;
                }
            }

            return csHeight;
        }
        #endregion

        #region 初始物件
        /// <summary>
        /// 初始物件
        /// </summary>
        public void InitialBaseXmlData(List<IspConvertData> ConvertDataList, object element, object graphModel, params object[] SourceObj)
        {
            // Builds one empty network for each NetWorkData entry, in list order, without parsing
            // its children. The network object returned by the call is not kept.
            for (int i = 0; i < ConvertDataList.Count; i++)
            {
                if (ConvertDataList[i] is NetWorkData)
                {
                    dynamic csNewWork = null;
                    // Eight network settings are packed into one array. Because other arguments
                    // come before it in the params list, it travels as a single argument and is
                    // not expanded.
                    var _ = new Object[] {
                        ConvertDataList[i].Active
                        , (ConvertDataList[i] as NetWorkData).IsShowComment
                        , ConvertDataList[i].Comment
                        , ConvertDataList[i].GlobalID
                        , ConvertDataList[i].IsOutLink
                        , (ConvertDataList[i] as NetWorkData).IsFoldingIn
                        , ConvertDataList[i].Height
                        , (ConvertDataList[i] as NetWorkData).IsCreate
                    };
                    // InvokeAssembly receives four parameters here (graphModel, Label, Title and
                    // the settings array), so only an AddEmptyNetworkLast with exactly four
                    // parameters is called. Its bool result is not examined.
                    this.InvokeAssembly(element, "AddEmptyNetworkLast", out csNewWork,
                                graphModel, (ConvertDataList[i] as NetWorkData).Label, ConvertDataList[i].Title, _);
                }
            }
        }
        #endregion

        #region 解析XML
        /// <summary>
        /// 解析XML
        /// </summary>
        /// <param name="ConvertDataList">XML資料</param> 
        /// <param name="element">新建元件</param>
        /// <param name="graphModel">ladder 模組</param>
        /// <param name="startNwIdx">起始網路編號</param>
        /// <param name="endNwIdx">結束網路編號</param>
        public void ParserXmlData(List<IspConvertData> ConvertDataList, object element, object graphModel
                                  , int startNwIdx = -1, int endNwIdx = -1)
        {
            //考慮ST 物件的存在，需考慮網路編號去指定解析
            int netWorkIdx = 0;
            // Fills the children of canvas networks that already exist, whose position falls in
            // startNwIdx..endNwIdx. With both bounds left at -1 no entry qualifies, because the
            // counter starts at 0.
            for (int j = 0; j < ConvertDataList.Count; j++)
            {
                // netWorkIdx advances for every list entry, not only for networks, so the bounds
                // and FindNetworkByIndex count positions in ConvertDataList. Example: entries
                // [Network, Network] with bounds 1..1 parse only the second network.
                if (netWorkIdx >= startNwIdx && netWorkIdx <= endNwIdx && ConvertDataList[j] is NetWorkData)
                {
                    // All three slots stay null. _[1] is passed below as the parent block, so each
                    // network's first items are inserted straight into the network, with no parent
                    // or current block.
                    object[] _ = new object[3];

                    //取得第j筆網路的子物件
                    NetworkCanvasData newRung = ((graphModel as GraphicProgCanvasData).FindNetworkByIndex(netWorkIdx) as NetworkCanvasData);
                    //未load前，不解析物件，避免字串ST無法parser而badimageon
                    if (!newRung.IsLoad)
                    {
                        // The flag is set before parsing, so a repeated call over the same range
                        // leaves an already loaded network alone.
                        newRung.IsLoad = true;
                        //陌生物件xml解析需在初始網路xml parse时解析，否則在畫圖時後期解析將會無法導入網路物件清單中
                        newRung.GetNetworkBackgroundElements((graphModel as GraphicProgCanvasData).Colors); // update NW&Status position

                        // Calls the overload without a network ID, with forced insert off and
                        // SourceObj = [newRung, null, null], so each child item is created through
                        // the canvas model.
                        this.ParserXmlData(false, (ConvertDataList[j] as NetWorkData).List, element, graphModel, newRung, _[1], null);
                    }
                }
                netWorkIdx += 1;
            }
        }
        #endregion

        #region 計算座標
        /// <summary>
        /// Network座標大小計算
        /// </summary>
        /// <param name="nwData">初始點</param>
        /// <param name="element">初始點</param>
        /// <param name="isShowNetwork">網路顯示狀態 預設值:true</param>
        /// <param name="isShowLabel">標籤顯示狀態 預設值:false</param>
        /// <param name="isShowNetworkComment">網路顯示狀態 預設值:false</param>
        /// <param name="networkComment"></param>
        /// <param name="isShowRegisterComment">暫存器顯示狀態 預設值:false</param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private double CalculateNwSectionDataCoordinate(NetWorkData nwData, object element, bool isShowNetwork = true
            , bool isShowLabel = false, bool isShowNetworkComment = false, string networkComment = "", bool isShowRegisterComment = false
            , Option.SYMBOL_MODE mode = Option.SYMBOL_MODE.CHINESE)
        {
            // Network height is the header rows plus the tallest branch content plus compensation
            // rows. An empty item list returns only the CHART_EMPTY height, with no header.
            double totalHeight = 0;
            double maxHeight = 0;
            List<IspConvertData> m_dataList = nwData.List;
            if (m_dataList.Count == 0)
            {
                totalHeight = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_EMPTY, true, false, Option.SYMBOL_MODE.CHINESE).Height;
            }
            else
            {

                // blockHeight keeps only the height of the most recent branch. Contacts and coils
                // placed directly in the network never change it.
                double blockHeight = 0;
                maxHeight = 0;
                // columnCount belongs to the most recent branch and drives the end-of-row check on
                // the non-branch items that follow it.
                int columnCount = 0;
                // Counts branches that asked for a compensation row since the last LinkData.
                // CalculateBranchBlockCoordinate increments it through ref.
                int compensateCount = 0;
                bool isCompensateBlock = false;
                double buffer;
                int i = 0;
                int continueBranchBlockCount = 0;
                for (; i < m_dataList.Count; i++)
                {
                    if (m_dataList[i] is BranchData)
                    {
                        BranchData branchData = m_dataList[i] as BranchData;
                        // Example: a branch grid of 6 cells with RowCount 2 gives columnCount 3.
                        // RowCount must be non-zero.
                        columnCount = (branchData.DataArray.Length) / branchData.RowCount;
                        // isCompensateBlock only becomes true after a LinkData meets pending
                        // compensation. From then on, every later branch in this network is
                        // measured with the continue-block check on.
                        blockHeight = CalculateBlockDataCoordinate(branchData, ref compensateCount, isShowRegisterComment, mode, isCompensateBlock);
                        continueBranchBlockCount++;

                        // A single-column branch is a plain vertical stack, so its height counts
                        // at once and the run counter restarts.
                        if (columnCount == 1 && maxHeight < blockHeight)
                        {
                            maxHeight = blockHeight;
                            continueBranchBlockCount = 0;
                        }
                    }
                    else if (m_dataList[i] is LinkData)
                    {
                        // A link closes the pending compensation: the count drops to 0 and the
                        // check is switched on for later branches. Only compensation still pending
                        // when the loop ends adds buffer rows below.
                        if (compensateCount > 0)
                        {
                            compensateCount = 0;
                            isCompensateBlock = true;
                        }
                    }
                    else
                    {
                        // For other items, a branch's height is taken when the run counter sits on
                        // that branch's last column. Example: columnCount 3 and counter 5 give 5 %
                        // 3 == 2, so a taller blockHeight replaces maxHeight. Before any branch,
                        // columnCount is 0 and the check is skipped.
                        if (columnCount != 0 && continueBranchBlockCount % columnCount == columnCount - 1 && maxHeight < blockHeight)
                        {
                            maxHeight = blockHeight;
                            continueBranchBlockCount = 0;
                        }
                        else
                        {
                            continueBranchBlockCount++;
                        }
                    }
                }

                //當最大高度不是在一行分支時，也能正確計算高度
                if (maxHeight < blockHeight)
                {
                    maxHeight = blockHeight;
                }

                // Each branch still counted in compensateCount adds one
                // CHART_CONTINUE_BLOCK_COMPENSATE row. With a count of 0 the buffer is 0.
                buffer = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_CONTINUE_BLOCK_COMPENSATE, true, false, Option.SYMBOL_MODE.CHINESE).Height * compensateCount;
                maxHeight += buffer;
                // The header height is asked for with isShowNetwork, and the label and comment
                // rows are added only when that flag is true.
                totalHeight = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_NETWORK, isShowNetwork, false, Option.SYMBOL_MODE.CHINESE).Height;
                if (isShowNetwork)
                {
                    if (isShowLabel)
                    {
                        totalHeight += LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_NETWORK_LABEL, isShowNetwork, false, Option.SYMBOL_MODE.CHINESE).Height;
                    }
                    // The comment row height is added for every shown network.
                    totalHeight += LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_NETWORK_COMMENT, isShowNetwork, false, Option.SYMBOL_MODE.CHINESE).Height;
                }
            }

            // Example: header 30, label 20, comment 20 and a tallest branch of 60 with one
            // compensation row of 10 give 30 + 20 + 20 + 70 = 140.
            return totalHeight + maxHeight;
        }

        /// <summary>
        /// 計算分支物件的所需欄位數
        /// </summary>
        /// <param name="ConvertData"></param>
        /// <returns></returns>
        private int GetBranchBlockColumnCount(BranchData ConvertData)
        {
            // Counts the grid width of a branch's first row. Contacts, coils and region logic
            // commands take 1 column, a nested branch takes 3, and any other cell takes 0.
            int nColCount = 0;

            // Cells per row, taking RowCount as the number of rows; for example, 6 cells and
            // RowCount 2 give 3.
            int nColMax = (ConvertData.DataArray.Length / ConvertData.RowCount);     // 最大的欄數

            int nVerCount = 0;
            for (int nRowIdx = ConvertData.DataArray.GetLowerBound(0); nRowIdx <= ConvertData.DataArray.GetUpperBound(0); nRowIdx++)
            {
                for (int nColIdx = ConvertData.DataArray.GetLowerBound(1); nColIdx <= ConvertData.DataArray.GetUpperBound(1); nColIdx++)
                {
                    IspConvertData item = ConvertData.DataArray[nRowIdx, nColIdx];

                    // PLD-2512 解析XML Link線會橫切Block
                    if (item is ContactData || item is CoilData || item is RegionLogicCommandData)
                        nColCount += 1;
                    else if (item is BranchData)
                    {
                        nColCount += 3;
                    }

                    // nVerCount counts cells visited in row-major order, so after nColMax cells
                    // the first row is done and its total is returned. Example: a first row
                    // [Contact, Branch, Link] gives 1 + 3 + 0 = 4.
                    nVerCount++;

                    // 已完成當前分支的欄數計算則跳離
                    if (nVerCount == nColMax)
                        return nColCount;
                }
            }

            return nColCount;
        }

        /// <summary>
        /// Block座標大小計算
        /// </summary>
        /// <param name="block"></param>
        /// <param name="element">GraphicBlockBase</param>
        /// <param name="isShowRegisterComment">暫存器註解 預設值:false</param>
        /// <returns></returns>
        private double CalculateBlockDataCoordinate(IspConvertData ConvertData, ref int isCompensateCount, bool isShowRegisterComment = false, Option.SYMBOL_MODE mode = Option.SYMBOL_MODE.CHINESE, bool isCheckContinueBlock = false)
        {
            // Returns a cell's height and also writes it to the cell's Height. Links only receive
            // a width and return 0, like spaces, null cells and unlisted types.
            double totalMaxHeight = 0;
            if (ConvertData is BranchData)
            {
                // Branches are measured with the network shown, register comments off and CHINESE
                // mode, whatever arguments this method received. Compensation counting still flows
                // back through the ref counter.
                ConvertData.Height = this.CalculateBranchDataCoordinate(ConvertData as BranchData, ref isCompensateCount, isCheckContinueBlock, true, false, Option.SYMBOL_MODE.CHINESE);
                totalMaxHeight = ConvertData.Height;
            }
            else if (ConvertData is LinkData)
            {
                // A link adds width but no height, so it never raises a row's maximum.
                Size size = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_DEVICE_LINK, true, isShowRegisterComment, mode);
                ConvertData.Width = size.Width;
            }
            else if (ConvertData is SpaceData)
            {
            }
            else if (ConvertData is ContactData)
            {
                Size size = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_DEVICE_NORMALCONTACT, true, isShowRegisterComment, mode);
                ConvertData.Height = size.Height;
                totalMaxHeight = size.Height;
            }
            else if (ConvertData is CoilData)
            {
                Size size = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_DEVICE_NORMALCOIL, true, isShowRegisterComment, mode);
                ConvertData.Height = size.Height;
                totalMaxHeight = size.Height;
            }
            else if (ConvertData is RegionLogicCommandData)
            {
                Size size = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_DEVICE_REGIONLOGICCMD, true, isShowRegisterComment, mode);
                ConvertData.Height = size.Height;
                totalMaxHeight = size.Height;
            }

            return totalMaxHeight;
        }


        /// <summary>
        ///分支Block高度大小計算
        /// </summary>
        /// <param name="m_data"></param>
        /// <param name="isShowNetwork">網路顯示狀態 預設值:true</param>
        /// <param name="isShowRegisterComment">暫存器顯示狀態 預設值:false</param>
        /// <returns></returns>
        public double CalculateBranchDataCoordinate(BranchData m_data, ref int isCompensateCount, bool isCheckContinueBlock = false
            , bool isShowNetwork = true, bool isShowRegisterComment = false, Option.SYMBOL_MODE mode = Option.SYMBOL_MODE.CHINESE)
        {
            // Only branches named "marco" get a height. Other names, or types other than normal,
            // mps and fb, return 0.
            double totalMaxHeight = 0;

            if (m_data.Name == "marco")
            {
                if (m_data.Type == "normal")
                {
                    // A normal branch asks for continue-block compensation when its grid has more
                    // cells than rows, that is, more than one column. For example, RowCount 2 with
                    // 4 cells sets the flag and RowCount 2 with 2 cells clears it. This replaces
                    // the caller's flag.
                    isCheckContinueBlock = (m_data.RowCount != m_data.DataArray.Length) ? true : false;
                    totalMaxHeight = CalculateBranchBlockCoordinate(m_data.DataArray, m_data.RowCount, ref isCompensateCount, isShowNetwork, isShowRegisterComment, mode, isCheckContinueBlock);
                }
                else if (m_data.Type == "mps")
                {
                    // An mps branch keeps the caller's flag, so it only counts compensation once
                    // CalculateNwSectionDataCoordinate has passed a link.
                    totalMaxHeight = CalculateBranchBlockCoordinate(m_data.DataArray, m_data.RowCount, ref isCompensateCount, isShowNetwork, isShowRegisterComment, mode, isCheckContinueBlock);

                }
                else if (m_data.Type == "fb")
                {
                    // An fb branch is sized as a function block with input and output pins and
                    // never touches the compensation counter.
                    totalMaxHeight = CalculateBlockPartsCoordinate(m_data.DataArray, isShowNetwork, isShowRegisterComment, mode);
                }
            }

            return totalMaxHeight;
        }

        /// <summary>
        /// Block高度大小計算
        /// </summary>
        /// <param name="dataArray"></param>
        /// <param name="rowCount"></param>
        /// <param name="isShowNetwork">網路顯示狀態 預設值:true</param>
        /// <param name="isShowRegisterComment">暫存器顯示狀態 預設值:false</param>
        /// <returns></returns>
        private double CalculateBranchBlockCoordinate(IspConvertData[,] dataArray, int rowCount, ref int isCompensateCount, bool isShowNetwork = true, bool isShowRegisterComment = false, Option.SYMBOL_MODE mode = Option.SYMBOL_MODE.CHINESE, bool isCheckContinueBlock = false)
        {
            // Sums the row heights of a branch grid plus a bottom line between rows, and may raise
            // the shared compensation counter by one.
            double totalMaxHeight = 0;
            double maxHeight = 0;
            // Cells per row. rowCount must be non-zero and must divide the cell count for the
            // end-of-row test below to line up.
            int columnCount = (dataArray.Length / rowCount);
            int totalColumnCount = 0;
            bool isFbBlock = false;

            // foreach over a two-dimensional array visits the rows in order, left to right within
            // each row, so the end-of-row test can work on the visit count alone.
            foreach (IspConvertData blockData in dataArray)
            {
                // Called without the continue-block flag. Nested normal branches still set their
                // own flag from their shape, and any count they add comes back through the shared
                // ref counter.
                double nextHeight = CalculateBlockDataCoordinate(blockData, ref isCompensateCount, isShowRegisterComment, mode);

                // maxHeight is not reset per row, so each row adds the tallest cell seen so far in
                // the whole grid, not only in that row.
                if (maxHeight < nextHeight)
                {
                    maxHeight = nextHeight;
                }

                //Branch 物件須計算為單欄時使用
                if (blockData is BranchData && ((blockData as BranchData).Type == "fb"))
                {
                    isFbBlock = true;
                }

                //計算全部分支是否有回溯高度值
                if (totalColumnCount % columnCount == columnCount - 1)
                {
                    // Adds at the last cell of each row. Example: a 2x2 grid with heights [10, 20]
                    // then [5, 5] adds 20 after row one and 20 again after row two, giving 40. One
                    // bottom-line height is then added for the single gap between the two rows.
                    totalMaxHeight += maxHeight;
                }

                totalColumnCount++;
            }


            //每個分支Block bottom Y座標值
            totalMaxHeight += (LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_BLOCK_BOTTOMLINE, isShowNetwork, isShowRegisterComment, mode).Height * (rowCount - 1));


            // Compensation is counted only when the caller's flag, or the shape of a normal
            // branch, enables it.
            if (isCheckContinueBlock)
            {
                //FB物件需作連續Block運算
                if (isFbBlock)
                {
                    // With an fb cell inside, the grid needs more cells than three times rowCount
                    // before it counts. For example, rowCount 1 with 4 cells gives 4 - 3 = 1, so
                    // one compensation is added, while 3 cells add none.
                    if ((dataArray.Length - (rowCount * 3)) > 0)
                    {
                        isCompensateCount = isCompensateCount + 1;
                    }
                }
                else if (dataArray.Length > 1)
                {
                    // Without fb cells, any grid of more than one cell adds one compensation.
                    isCompensateCount = isCompensateCount + 1;
                }

            }

            return totalMaxHeight;
        }

        /// <summary>
        /// 方塊物件座標值計算
        /// </summary>
        /// <param name="dataArray"></param>
        /// <param name="isShowNetwork">網路顯示狀態 預設值:true</param>
        /// <param name="isShowRegisterComment">暫存器顯示狀態 預設值:false</param>
        /// <returns></returns>
        private double CalculateBlockPartsCoordinate(IspConvertData[,] dataArray, bool isShowNetwork = true, bool isShowRegisterComment = false, Option.SYMBOL_MODE mode = Option.SYMBOL_MODE.CHINESE)
        {
            // Sizes a function-block grid whose cells are visited as input pins, block body,
            // output pins. The order matters because the output step compares against the input
            // height held in maxHeight.
            double totalMaxHeight = 0;
            double maxHeight = 0;
            foreach (IspConvertData blockPart in dataArray)
            {
                if (blockPart is InVariablesMacro)
                {
                    Size size = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_INVARIABLE, true, isShowRegisterComment, mode);
                    // Input pins stack vertically, one CHART_INVARIABLE row per entry in
                    // InVarList.
                    blockPart.Height = (size.Height * (blockPart as InVariablesMacro).InVarList.Count);
                    maxHeight = blockPart.Height;
                }
                else if (blockPart is Block)
                {
                    // CJ_IEC and JMP_IEC use a fixed compensation height that replaces anything
                    // summed before. break ends the loop, so output pins after it are not sized.
                    if ((blockPart as Block).TypeName == "CJ_IEC" || (blockPart as Block).TypeName == "JMP_IEC")
                    {
                        Size size = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_LIBBLOCK_COMPENSATE, true, isShowRegisterComment, mode);
                        blockPart.Height = size.Height;
                        totalMaxHeight = size.Height;
                        break;
                    }
                    else
                    {
                        Size size = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_BLOCK_LIB, true, isShowRegisterComment, mode);
                        blockPart.Height = size.Height;
                        // Any other library block adds its body height to the total.
                        totalMaxHeight += size.Height;
                    }
                }
                else if (blockPart is OutVariablesMacro)
                {
                    Size size = LadderLayoutPreCalculator.Instance().GetObjectSize(GraphicDefition.OBJECT_TYPE.CHART_OUTVARIABLE, true, isShowRegisterComment, mode);
                    // The taller of the input and output pin columns is added once. Example: 3
                    // inputs of 20 (60), a body of 40 and 2 outputs of 20 (40) give 40 + 60 = 100.
                    blockPart.Height = (size.Height * (blockPart as OutVariablesMacro).OutVarList.Count);
                    if (maxHeight < blockPart.Height)
                    {
                        maxHeight = blockPart.Height;
                    }
                    totalMaxHeight += maxHeight;
                }
            }
            return totalMaxHeight;
        }
        #endregion

        #region 解析XML
        /// <summary>
        /// 取得Block物件
        /// </summary>
        /// <returns></returns>
        public BlockBase GetCurrentBlock()
        {
            // Returns the block recorded by the latest insert, or null before any insert.
            return CurrentBlockData;
        }

        /// <summary>
        /// 取得或設定轉移物件
        /// </summary>
        public bool IsTransition
        {
            // The value stays as set until a caller changes it, so it applies to every later coil
            // insert on this instance.
            get { return isTransition; }
            set { isTransition = value; }
        }

        /// <summary>
        /// 取得ladderJson Object 的Create順序
        /// </summary>
        /// <param name="sourceData"></param>
        public void GetCreateOrder(List<IspConvertData> sourceData)
        {
            #region local variable define
            // Orders the items of a ladder connection graph: the first network, then a depth-first
            // walk along ConnectionPointIn links, with side branches parked in BranchRankOrder and
            // resumed when a path ends. Items are moved out of tempData, so the loop ends once
            // every item has been placed; sourceData itself is only read.
            List<IspConvertData> tempData = new List<IspConvertData>(sourceData.ToArray());
            List<IspConvertData> MotherRankOrder = new List<IspConvertData>();
            List<IspConvertData> BranchRankOrder = new List<IspConvertData>();
            // Maps a node reached from an earlier branch to the successor still waiting on it.
            // When the walk reaches that node, the waiting successor is put back at the front of
            // BranchRankOrder.
            Dictionary<int, int> next = new Dictionary<int, int>();
            int firstkey__DIA = 0;
            // Set by ToMove once the first coil has been placed.
            bool firstLine = false;
            #endregion


            #region 1. index 最小的nw必須先建立
            for (int i = 0; i < tempData.Count; i++)
            {
                if (tempData[i] is NetWorkData)
                {
                    // Starts from the first NetWorkData in list order. With no network,
                    // firstkey__DIA stays 0 and ToMove below looks for LocalID 0, which throws if
                    // no item has it.
                    firstkey__DIA = tempData[i].LocalID;
                    break;
                }
            }
            #endregion

            #region 2. 將index最小的nw給Nextindex
            ToMove(tempData, MotherRankOrder, firstkey__DIA, ref firstLine);
            #endregion

            #region search all BranchNode( if CoilNode(NextNodelist.Count==0))
            // NextKeyList holds the LocalIDs whose ConnectionPointIn names the first network. They
            // serve as fresh starting points whenever a walk has nothing left to follow.
            List<int> NextKeyList = GetNextNode(tempData, firstkey__DIA);
            int firstkey = -1;
            #endregion
            while (tempData.Count > 0)
            {
                #region 3 index最小的nw沒有接續Node的時候，X則選下一個index最小的nw給Nextindex
                if (firstkey == -1)
                {
                    // First() throws InvalidOperationException if no start points remain while
                    // items are still unplaced.
                    firstkey = NextKeyList.First();
                    ToMove(tempData, MotherRankOrder, NextKeyList.First(), ref firstLine);
                    NextKeyList.RemoveAt(0);
                }
                #endregion

                #region 4 取得Nextindex關聯的Node
                // Successors are looked up only among unplaced items, so a node already placed is
                // never followed twice.
                List<int> Nextindex = GetNextNode(tempData, firstkey);
                //補上Branch的線，擺到BranchOrder
                if (next.ContainsKey(firstkey))
                {
                    // A successor parked for this node goes to the front of BranchRankOrder, which
                    // makes it the next branch resumed.
                    ToInsert(tempData, BranchRankOrder, next[firstkey], ref firstLine);
                }
                #endregion

                #region 5. 確認是Branch則依照Branch子規則順序，直到最後一個Node是Colis為止，然後記下還未完成的連線
                if (Nextindex.Count > 0)
                {
                    // The first successor continues the main path; any further successors are
                    // parallel branches handled below.
                    ToMove(tempData, MotherRankOrder, Nextindex.First(), ref firstLine);
                    if (Nextindex.Count > 1)
                    {
                        // GetNextNode returns a list index, and ElementAt turns it into the item
                        // where the path from the first successor passes the last successor's
                        // position. Its LocalID is taken as the closing item of the branch.
                        int TargetKey = (sourceData.ElementAt(GetNextNode(sourceData
                                                                        , Nextindex.First()
                                                                        , Nextindex.Last()))
                                                            ).LocalID;
                        #region 補最後一條線
                        // The closing item is placed only once, and is also kept in
                        // BranchRankOrder so the walk can resume from it.
                        if (MotherRankOrder.FindIndex(c => c.LocalID == TargetKey) == -1)
                        {
                            ToMove(tempData, MotherRankOrder, TargetKey, ref firstLine);
                            var temp = sourceData.ElementAt(sourceData.FindIndex(c => c.LocalID == TargetKey));
                            BranchRankOrder.Add(temp);
                        }
                        #endregion
                        List<int> buffer = new List<int>();
                        for (int i = 1; i < Nextindex.Count; i++)
                        {
                            IspConvertData next2Data = (sourceData.ElementAt(GetNextNode(sourceData
                                                                                         , Nextindex[i - 1]
                                                                                         , Nextindex[i])));

                            // If the path between two neighbouring successors lands on an item
                            // already placed, the later successor is placed now and remembered in
                            // buffer. Otherwise it is parked in next under the item the path
                            // reached; Dictionary.Add throws if that item already has a parked
                            // successor.
                            if (MotherRankOrder.Contains(next2Data))
                            {
                                ToMove(tempData, MotherRankOrder, Nextindex[i], ref firstLine);
                                buffer.Add(Nextindex[i]);
                            }
                            else
                            {
                                IspConvertData nextData = sourceData.ElementAt(GetNextNode(sourceData
                                                                                           , Nextindex[i - 1]
                                                                                           , Nextindex[i]));

                                if (!MotherRankOrder.Contains(nextData))
                                {
                                    next.Add(nextData.LocalID, Nextindex[i]);
                                }
                            }
                        }

                        #region 將沒有處理的Cont補進BranchRankOrder

                        // Walking buffer backwards while inserting at index 0 leaves the buffered
                        // items at the front of BranchRankOrder in their original order.
                        for (int j = buffer.Count - 1; j >= 0; j--)
                        {
                            IspConvertData temp = sourceData.ElementAt(sourceData.FindIndex(c => c.LocalID == buffer[j]));
                            BranchRankOrder.Insert(0, temp);
                        }

                        #endregion

                        // The walk goes on from the first successor.
                        firstkey = Nextindex.First();
                    }
                    else
                    {
                        firstkey = Nextindex.First();
                    }
                    // OK!!! Create線KEY值繼續往下找
                }
                #endregion
                else if (BranchRankOrder.Count > 0)//有另一條單線還沒Create
                {
                    #region 6. 此為branch=Coil的狀態所以轉換為下一BranchRankOrder中的branch起始Key值，
                    // The current path has no unplaced successor. Every parked item not yet in
                    // MotherRankOrder is appended there, and the walk resumes from the first
                    // parked item, which is removed from the parked list.
                    for (int i = 0; i < BranchRankOrder.Count; i++)
                    {
                        if (!MotherRankOrder.Contains(BranchRankOrder[i]))
                        {
                            MotherRankOrder.Add(BranchRankOrder[i]);
                        }
                    }
                    firstkey = BranchRankOrder.First().LocalID;
                    BranchRankOrder.RemoveAt(0);
                    #endregion
                }
                else//下一網路
                {
                    #region 7. 下一網路
                    // Nothing is parked: the walk restarts from the next start point in
                    // NextKeyList, which throws if that list is empty.
                    firstkey = NextKeyList.First();
                    ToMove(tempData, MotherRankOrder, NextKeyList.First(), ref firstLine);
                    NextKeyList.RemoveAt(0);
                    #endregion
                }
            }
        }

        private void ToMove(List<IspConvertData> Source, List<IspConvertData> Target, int index, ref bool firstLine)
        {
            // Moves the item with LocalID index from Source to the end of Target. FindIndex yields
            // -1 for a missing ID, and ElementAt then throws ArgumentOutOfRangeException.
            var temp = Source.ElementAt(Source.FindIndex(c => c.LocalID == index));
            Target.Add(temp);
            Source.Remove(temp);
            // firstLine flips only once, on the first CoilData moved.
            if (!firstLine && temp is CoilData)
            {
                firstLine = true;
            }
        }

        private void ToInsert(List<IspConvertData> Source, List<IspConvertData> Target, int index, ref bool firstLine)
        {
            // Same lookup as ToMove, but the item goes to the front of Target and firstLine is
            // left unchanged.
            var temp = Source.ElementAt(Source.FindIndex(c => c.LocalID == index));
            Target.Insert(0, temp);
            Source.Remove(temp);
        }

        private string GetGoalNode(List<IspConvertData> SourceData, int key)
        {
            // Returns the LocalID, as text, of the first item whose ConnectionPointIn contains
            // key. The empty string means no item is connected to key.
            string result = "";
            for (int i = 0; i < SourceData.Count; i++)
            {
                if (SourceData[i].ConnectionPointIn != null)
                {
                    foreach (string _keyres in SourceData[i].ConnectionPointIn)
                    {
                        if (key.ToString() == _keyres)
                        {
                            return SourceData[i].LocalID.ToString();
                        }
                    }
                }
            }
            return result;
        }

        private int GetNextNode(List<IspConvertData> SourceData, int firstkey, int lastkey)
        {
            // Returns a list index, not a LocalID. It follows first successors from firstkey until
            // it reaches an item placed after lastkey in the list; both positions come from
            // FindIndex.
            int FirstNodeIndex = SourceData.FindIndex(c => c.LocalID == firstkey);
            int LastNodeIndex = SourceData.FindIndex(c => c.LocalID == lastkey);

            if (FirstNodeIndex == -1)
            {
                // An unknown firstkey gives -1.
                return -1;
            }

            // Once the walk has passed lastkey's position, the current index is the answer. If
            // lastkey is not in the list its position is -1, so the first step already returns.
            if (FirstNodeIndex > LastNodeIndex)
            {
                return FirstNodeIndex;
            }

            List<int> T = GetNextNode(SourceData, SourceData.ElementAt(FirstNodeIndex).LocalID);
            // Recurses through the first successor, and T.First() throws if the current item has
            // none. Example: A at index 0, B at 1, C at 2, with A→C and lastkey B. A at 0 is not
            // past 1, so the walk moves to C at 2, which is past 1, and 2 is returned.
            FirstNodeIndex = GetNextNode(SourceData, T.First(), lastkey);

            return FirstNodeIndex;
        }

        public List<int> GetNextNode(List<IspConvertData> tempData, int key)
        {
            // Collects the LocalIDs of items whose ConnectionPointIn lists key as text, in list
            // order. An item naming key twice appears twice, and items without ConnectionPointIn
            // are skipped.
            List<int> result = new List<int>();

            for (int i = 0; i < tempData.Count; i++)
            {
                if (tempData[i].ConnectionPointIn != null)
                {
                    foreach (string _keyres in tempData[i].ConnectionPointIn)
                    {
                        if (_keyres == key.ToString())
                        {
                            result.Add(tempData[i].LocalID); ;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 使用新物件取代原圖形物件
        /// </summary>
        /// <param name="isForceInsert">採強制插入</param>
        /// <param name="ConvertDataList">XML資料</param> 
        /// <param name="element">新建元件</param>
        /// <param name="graphModel">圖形</param>
        /// <param name="SourceObj">原物件</param>
        public void ParserXmlData(bool isForceInsert, List<IspConvertData> ConvertDataList, object element, object graphModel, params object[] SourceObj)
        {
            // SourceObj needs at least three items: [0] the network canvas object, [1] the parent
            // block, and [2] the block to insert after, or null to start at the network. Series
            // items are inserted one after another, and each becomes the anchor for the next.
            object currBlock = SourceObj[2];
            // Branches are only started in the first pass. Their remaining cells are built after
            // every series item in the list exists.
            List<IspConvertData> branchDataList = new List<IspConvertData>();

            for (int i = 0; i < ConvertDataList.Count; i++)
            {
                #region Branch
                if (ConvertDataList[i] is BranchData)
                {
                    // Creates only the branch's first cell, to the right of currBlock, and records
                    // it as the anchor of row 0.
                    object[] objectResult = SearchBranchFirstData(
                                                ConvertDataList[i] as BranchData, element, SourceObj[0], SourceObj[1], currBlock, "Right", 0, isForceInsert, default(GraphicDefition.INSERT_DIRECTION));

                    (ConvertDataList[i] as BranchData).RowCurrentBlock[0] = objectResult[1];
                    // The Add methods on element leave their container in its ParentBlock
                    // property, read here through reflection. element must expose a public
                    // ParentBlock property.
                    object _block = element.GetType().GetProperty("ParentBlock").GetValue(element, null);
                    (ConvertDataList[i] as BranchData).RowParentBlock[0] = _block;
                    currBlock = objectResult[1];

                    this.CurrentBlockData = currBlock as BlockBase;
                    // Kept for CreateBranchShell, which runs after the loop.
                    branchDataList.Add(ConvertDataList[i]);
                }
                #endregion

                #region Network
                else if (ConvertDataList[i] is NetWorkData)
                {
                    dynamic csNewWork = null;
                    // Same settings as InitialBaseXmlData, but with label and comment IDs in place
                    // of the height and the create flag.
                    var _ = new Object[] {
                        ConvertDataList[i].Active
                        , (ConvertDataList[i] as NetWorkData).IsShowComment
                        , ConvertDataList[i].Comment
                        , ConvertDataList[i].GlobalID
                        , ConvertDataList[i].IsOutLink
                        , (ConvertDataList[i] as NetWorkData).IsFoldingIn
                        , (ConvertDataList[i] as NetWorkData).LabelId
                        , (ConvertDataList[i] as NetWorkData).CommentId
                    };
                    // The new network comes back through csNewWork and becomes SourceObj[0] for
                    // its children. Those children start after currBlock, under the outer parent
                    // block.
                    this.InvokeAssembly(element, "AddNetworkLast",
                                out csNewWork, graphModel, (ConvertDataList[i] as NetWorkData).Label, ConvertDataList[i].Title, _);

                    this.ParserXmlData(isForceInsert, (ConvertDataList[i] as NetWorkData).List,
                                      element, graphModel, csNewWork, SourceObj[1], currBlock);
                }
                #endregion
                else
                {
                    #region one column block
                    // Links and spaces create nothing, and items already flagged IsCreate are
                    // skipped, so running the list again adds only items whose insert returned
                    // null before.
                    if ((!(ConvertDataList[i] is LinkData) && !(ConvertDataList[i] is SpaceData)) && !ConvertDataList[i].IsCreate)
                    {
                        var graphModelBase = graphModel as GraphicProgCanvasData;
                        var networkCanvasData = SourceObj[0] as NetworkCanvasData;

                        GraphicDefition.HIT_TYPE hitType = GraphicDefition.HIT_TYPE.UNKOWN;

                        // With no anchor block, the item is inserted into the network itself with
                        // an UNKOWN hit type. Otherwise it goes to the right of the anchor,
                        // addressed by the anchor's ID.
                        long networkId = networkCanvasData.ID;
                        if (currBlock != null)
                        {
                            hitType = Model.Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, GraphicDefition.INSERT_DIRECTION.CONTACT_INSERT_RIGHT);
                            networkId = (currBlock as BlockCanvasData).ID;
                        }

                        Guid csUid = Guid.Empty;
                        // A GlobalID that is not a GUID leaves csUid empty. The
                        // GuidToLong/LongToGuid round trip passes the ID through its long form
                        // before it is used.
                        Guid.TryParse(ConvertDataList[i].GlobalID, out csUid);
                        csUid = Model.Utilities.LongToGuid(Model.Utilities.GuidToLong(csUid));

                        if (isForceInsert)
                        {
                            // A forced insert drops the saved ID and passes Guid.Empty.
                            csUid = Guid.Empty;
                        }
                        if (ConvertDataList[i] is ContactData)
                        {
                            // The contact type is the integer text from ToString(); int.Parse
                            // throws FormatException if that text is not a number.
                            dynamic csNewBlock = graphModelBase.InsertSeriesSwitchUseUndoRedo(networkCanvasData
                                                                   , (CONTACT_TYPE)(int.Parse(ConvertDataList[i].ToString()))
                                                                   , networkId, hitType, ConvertDataList[i].Variable
                                                                   , false, csUid);

                            // On success the new block becomes both the anchor and the shared
                            // current block, and its container is written back to the data item.
                            if (csNewBlock != null)
                            {
                                currBlock = csNewBlock;
                                this.CurrentBlockData = currBlock as BlockBase;
                                (currBlock as BlockBase).IsMpsObj = ConvertDataList[i].IsMpsObj;
                                ConvertDataList[i].ParentBlock = this.CurrentBlockData.Parent;
                                ConvertDataList[i].IsCreate = true;
                            }
                        }
                        else if (ConvertDataList[i] is CoilData)
                        {
                            COIL_TYPE CoilType = COIL_TYPE.CT_OUT;

                            // IsTransition overrides the stored coil type with CT_OUT_TRANSITION.
                            if (this.IsTransition)
                            {
                                CoilType = COIL_TYPE.CT_OUT_TRANSITION;
                            }
                            else
                            {
                                CoilType = (COIL_TYPE)(int.Parse(ConvertDataList[i].ToString()));
                            }

                            dynamic csNewBlock = graphModelBase.InsertCoilUseUndoRedo(networkCanvasData
                                                                 , CoilType
                                                                 , networkId, hitType, ConvertDataList[i].Variable, false, false, csUid);

                            if (csNewBlock != null)
                            {
                                currBlock = csNewBlock;
                                this.CurrentBlockData = currBlock as BlockBase;
                                (currBlock as BlockBase).IsMpsObj = ConvertDataList[i].IsMpsObj;
                                ConvertDataList[i].ParentBlock = this.CurrentBlockData.Parent;
                                ConvertDataList[i].IsCreate = true;
                            }
                        }
                        else if (ConvertDataList[i] is InlineBlockData)
                        {
                            InlineBlockData STObj = ConvertDataList[i] as InlineBlockData;
                            dynamic csNewBlock = graphModelBase.InsertInlineBlockUseUndoRedo(networkCanvasData
                                                                    , networkId, hitType, STObj.TypeName, STObj.STCode, false, csUid); // PLD-2094 STObj.TypeName已經在解析時給值，不需加入其他判斷
                            if (csNewBlock != null)
                            {
                                currBlock = csNewBlock;
                                this.CurrentBlockData = currBlock as BlockBase;
                                (currBlock as BlockBase).IsMpsObj = ConvertDataList[i].IsMpsObj;
                                ConvertDataList[i].ParentBlock = this.CurrentBlockData.Parent;
                                ConvertDataList[i].IsCreate = true;
                            }
                        }
                        else //(ConvertDataList[i] is BlockBase)
                        {
                            List<string> typeProperty = new List<string>();
                            // GetDataType returns comma-separated fields. The second field, when
                            // present and numeric, is the trigger type; otherwise TT_ASCEND is
                            // kept. Example: fields [A, 2] yield (TRIGGER_TYPE)2.
                            typeProperty.AddRange(ConvertDataList[i].GetDataType().Split(','));

                            TRIGGER_TYPE triggerType = TRIGGER_TYPE.TT_ASCEND;

                            if (typeProperty != null && typeProperty.Count > 1)
                            {
                                int type = -1;
                                if (int.TryParse(typeProperty[1], out type))
                                    triggerType = (TRIGGER_TYPE)type;
                            }

                            bool function = false;

                            // The item is inserted as a function trigger when its text starts with
                            // OnFB, or when the model reports a function block and the trigger is
                            // TT_ASCEND.
                            if (ConvertDataList[i].ToString().StartsWith("OnFB")) { function = true; }

                            // Bug #37884 修改CFC IsOnFnClicked 狀態陳述方式
                            if (graphModelBase.OnIsFunctionBlockHandler() && triggerType == TRIGGER_TYPE.TT_ASCEND)
                            {
                                // Trigger Box右鍵選單新增On FB (Program code)
                                function = true;
                            }

                            dynamic csNewBlock = graphModelBase.InsertTriggerUseUndoRedo(networkCanvasData, triggerType
                                                                    , networkId, hitType, ConvertDataList[i].Variable, function, false, csUid);

                            if (csNewBlock != null)
                            {
                                currBlock = csNewBlock;
                                this.CurrentBlockData = currBlock as BlockBase;
                                (currBlock as BlockBase).IsMpsObj = ConvertDataList[i].IsMpsObj;
                                ConvertDataList[i].ParentBlock = this.CurrentBlockData.Parent;
                                ConvertDataList[i].IsCreate = true;
                            }
                        }
                    }
                    #endregion
                }
            }

            // Second pass: each branch is filled out from its row-0 anchor, once all series items
            // and networks in this list exist.
            foreach (IspConvertData data in branchDataList)
            {
                this.CreateBranchShell(data as BranchData, element, SourceObj[0], SourceObj[1], (data as BranchData).RowCurrentBlock[0], isForceInsert, default(GraphicDefition.INSERT_DIRECTION));
            }
        }

        /// <summary>
        /// 使用新物件取代原圖形物件
        /// </summary>
        /// <param name="isForceInsert">採強制插入</param>
        /// <param name="ConvertDataList">XML資料</param> 
        /// <param name="element">新建元件</param>
        /// <param name="graphModel">圖形</param>
        /// <param name="SourceObj">原物件</param>
        public void ParserXmlData(bool isForceInsert, List<IspConvertData> ConvertDataList, object element, object graphModel, long newNetworkID, GraphicDefition.INSERT_DIRECTION direction, params object[] SourceObj)
        {
            // Works like the overload above with three differences: networks come from
            // GetNetworkData for newNetworkID, the insert direction is passed along, and forced
            // inserts use that direction for hit types.
            object currBlock = SourceObj[2];
            List<IspConvertData> branchDataList = new List<IspConvertData>();

            for (int i = 0; i < ConvertDataList.Count; i++)
            {
                #region Branch
                if (ConvertDataList[i] is BranchData)
                {
                    object[] objectResult = SearchBranchFirstData(
                                            ConvertDataList[i] as BranchData,
                                            element,
                                            SourceObj[0],
                                            SourceObj[1],
                                            currBlock,
                                            "Right",
                                            0, isForceInsert, direction);

                    (ConvertDataList[i] as BranchData).RowCurrentBlock[0] = objectResult[1];
                    object _block = element.GetType().GetProperty("ParentBlock").GetValue(element, null);
                    (ConvertDataList[i] as BranchData).RowParentBlock[0] = _block;
                    currBlock = objectResult[1];

                    this.CurrentBlockData = currBlock as BlockBase;
                    branchDataList.Add(ConvertDataList[i]);
                }
                #endregion

                #region Network
                else if (ConvertDataList[i] is NetWorkData)
                {
                    dynamic csNewWork = null;
                    var _ = new Object[] {
                        ConvertDataList[i].Active
                        , (ConvertDataList[i] as NetWorkData).IsShowComment
                        , ConvertDataList[i].Comment
                        , ConvertDataList[i].GlobalID
                        , ConvertDataList[i].IsOutLink
                        , (ConvertDataList[i] as NetWorkData).IsFoldingIn
                        , (ConvertDataList[i] as NetWorkData).LabelId
                        , (ConvertDataList[i] as NetWorkData).CommentId
                    };

                    // GetNetworkData receives five parameters here (graphModel, newNetworkID,
                    // Label, Title and the array), so only a method with exactly five is called.
                    this.InvokeAssembly(element, "GetNetworkData",
                                out csNewWork, graphModel, newNetworkID, (ConvertDataList[i] as NetWorkData).Label, ConvertDataList[i].Title, _);

                    this.ParserXmlData(isForceInsert, (ConvertDataList[i] as NetWorkData).List,
                                      element, graphModel, newNetworkID, direction, csNewWork, SourceObj[1], currBlock);

                }
                #endregion
                else
                {
                    #region one column block
                    if ((!(ConvertDataList[i] is LinkData) && !(ConvertDataList[i] is SpaceData)) && !ConvertDataList[i].IsCreate)
                    {
                        var graphModelBase = graphModel as GraphicProgCanvasData;
                        var networkCanvasData = SourceObj[0] as NetworkCanvasData;

                        GraphicDefition.HIT_TYPE hitType = GraphicDefition.HIT_TYPE.UNKOWN;

                        long networkId = networkCanvasData.ID;
                        if (currBlock != null)
                        {
                            if (isForceInsert)
                            {
                                // Only forced inserts use the given direction; otherwise items go
                                // to the right of the anchor.
                                hitType = Model.Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);
                            }
                            else
                            {
                                hitType = Model.Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType,
                                                                                  GraphicDefition.INSERT_DIRECTION.CONTACT_INSERT_RIGHT);
                            }
                            networkId = (currBlock as BlockCanvasData).ID;
                        }

                        Guid csUid = Guid.Empty;
                        Guid.TryParse(ConvertDataList[i].GlobalID, out csUid);
                        csUid = Model.Utilities.LongToGuid(Model.Utilities.GuidToLong(csUid));

                        if (isForceInsert)
                        {
                            csUid = Guid.Empty;
                        }
                        if (ConvertDataList[i] is ContactData)
                        {
                            dynamic csNewBlock = graphModelBase.InsertSeriesSwitchUseUndoRedo(networkCanvasData
                                                                                   , (CONTACT_TYPE)(int.Parse(ConvertDataList[i].ToString()))
                                                                                   , networkId, hitType, ConvertDataList[i].Variable
                                                                                   , false, csUid);

                            if (csNewBlock != null)
                            {
                                currBlock = csNewBlock;
                                this.CurrentBlockData = currBlock as BlockBase;
                                (currBlock as BlockBase).IsMpsObj = ConvertDataList[i].IsMpsObj;
                                ConvertDataList[i].ParentBlock = this.CurrentBlockData.Parent;
                                ConvertDataList[i].IsCreate = true;
                            }
                        }
                        else if (ConvertDataList[i] is CoilData)
                        {
                            // Here the coil type always comes from the data text, and IsTransition
                            // is passed to the model as a separate argument.
                            dynamic csNewBlock = graphModelBase.InsertCoilUseUndoRedo(networkCanvasData
                                                                   , (COIL_TYPE)(int.Parse(ConvertDataList[i].ToString()))
                                                                   , networkId, hitType, ConvertDataList[i].Variable, this.IsTransition, false, csUid);

                            if (csNewBlock != null)
                            {
                                currBlock = csNewBlock;
                                this.CurrentBlockData = currBlock as BlockBase;
                                (currBlock as BlockBase).IsMpsObj = ConvertDataList[i].IsMpsObj;
                                ConvertDataList[i].ParentBlock = this.CurrentBlockData.Parent;
                                ConvertDataList[i].IsCreate = true;
                            }
                        }
                        else if (ConvertDataList[i] is InlineBlockData)
                        {
                            InlineBlockData STObj = ConvertDataList[i] as InlineBlockData;
                            dynamic csNewBlock = graphModelBase.InsertInlineBlockUseUndoRedo(networkCanvasData
                                                                    , networkId, hitType, STObj.TypeName, STObj.STCode, false, csUid); // PLD-2094 STObj.TypeName已經在解析時給值，不需加入其他判斷
                            if (csNewBlock != null)
                            {
                                currBlock = csNewBlock;
                                this.CurrentBlockData = currBlock as BlockBase;
                                (currBlock as BlockBase).IsMpsObj = ConvertDataList[i].IsMpsObj;
                                ConvertDataList[i].ParentBlock = this.CurrentBlockData.Parent;
                                ConvertDataList[i].IsCreate = true;
                            }
                        }
                        else //(ConvertDataList[i] is BlockBase)
                        {
                            // Unlike the first overload, the second comma field is required. A
                            // missing field throws IndexOutOfRangeException and non-numeric text
                            // throws FormatException. The model's function-block state is not
                            // consulted here.
                            TRIGGER_TYPE triggerType = (TRIGGER_TYPE)(int.Parse(ConvertDataList[i].GetDataType().Split(',')[1]));

                            bool function = false;

                            if (ConvertDataList[i].ToString().StartsWith("OnFB")) { function = true; }

                            dynamic csNewBlock = graphModelBase.InsertTriggerUseUndoRedo(networkCanvasData, triggerType
                                                                    , networkId, hitType, ConvertDataList[i].Variable, function, false, csUid);

                            if (csNewBlock != null)
                            {
                                currBlock = csNewBlock;
                                this.CurrentBlockData = currBlock as BlockBase;
                                (currBlock as BlockBase).IsMpsObj = ConvertDataList[i].IsMpsObj;
                                ConvertDataList[i].ParentBlock = this.CurrentBlockData.Parent;
                                ConvertDataList[i].IsCreate = true;
                            }
                        }
                    }
                    #endregion
                }
            }

            foreach (IspConvertData data in branchDataList)
            {
                // The direction also reaches the branch passes.
                this.CreateBranchShell(data as BranchData, element, SourceObj[0], SourceObj[1], (data as BranchData).RowCurrentBlock[0], isForceInsert, direction);
            }
        }

        #region 建構分支物件
        /// <summary>
        /// 建構分支物件
        /// </summary>
        /// <param name="BranchData">分支資料</param>
        /// <param name="element">新建元件</param>
        /// <param name="currNetwork"></param>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        private void CreateBranchShell(BranchData BranchData, object element
            , object currNetwork, object parentBlock, object currBlock
            , bool isForceInsert, GraphicDefition.INSERT_DIRECTION direction)
        {

            IspConvertData[,] dataArray = BranchData.DataArray;
            // IsCreate on the branch skips the whole shell. The four steps must run in this order:
            // the vertical pass fills the per-row anchors, the horizontal pass extends each row
            // from them, nested branches then receive their row's parent, and only then are nested
            // grids built.
            if (!BranchData.IsCreate)
            {
                this.Vertical_Search(BranchData, element, currNetwork, parentBlock, currBlock, isForceInsert, direction);
                // The horizontal pass starts row 0 from the anchors the vertical pass left in slot
                // 0.
                this.Horizontal_Search(BranchData, element, currNetwork, BranchData.RowParentBlock[0], BranchData.RowCurrentBlock[0], isForceInsert, direction);
                this.SetSubBranchDataParentBlock(BranchData);
                this.GetSubBranchData(BranchData, element, currNetwork, parentBlock, currBlock, isForceInsert, direction);
            }
        }

        /// <summary>
        /// 設定子分支的Parent Block
        /// </summary>
        /// <param name="BranchData"></param>
        private void SetSubBranchDataParentBlock(BranchData BranchData)
        {
            // Every slot of a nested branch's RowParentBlock is set to the parent of the row the
            // nested branch sits in.
            IspConvertData[,] dataArray = BranchData.DataArray;
            for (int i = 0; i < dataArray.GetLength(0); i++)
            {
                for (int j = 0; j < dataArray.GetLength(1); j++)
                {
                    if (dataArray[i, j] is BranchData)
                    {
                        object[] _branchParentBlock = (dataArray[i, j] as BranchData).RowParentBlock;
                        for (int n = 0; n < _branchParentBlock.Length; n++)
                        {
                            _branchParentBlock[n] = BranchData.RowParentBlock[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 垂直掃瞄
        /// </summary>
        /// <param name="BranchData"></param>
        private object Vertical_Search(BranchData BranchData
            , object element, object currNetwork, object parentBlock, object currBlock
            , bool isForceInsert, GraphicDefition.INSERT_DIRECTION direction)
        {
            // Builds column 0 from top to bottom, each cell added below the previous one, and
            // stores each row's container and last block in RowParentBlock/RowCurrentBlock.
            IspConvertData[,] dataArray = BranchData.DataArray;
            object _currBlock = currBlock;
            object _parentBlock = parentBlock;
            // Returns the parent and block of the last cell handled; rows with nothing new leave
            // it unchanged.
            object[] objectResult = new object[2];
            for (int i = 0; i < dataArray.GetLength(0); i++)
            {                
                if (dataArray[i, 0] is BranchData)
                {
                    // A nested branch in column 0 has its own first cell placed below the running
                    // anchor.
                    objectResult = this.SearchBranchFirstData(dataArray[i, 0] as BranchData, element, currNetwork, _parentBlock
                                                              , _currBlock, "Bottom", 0, isForceInsert, direction);

                    #region Parent Block設定
                    object _block = null;

                    // Row 0 keeps the incoming parent; for later rows the container is read from
                    // element after the add.
                    if (i == 0)
                        _block = _parentBlock;
                    else
                    {
                        _block = element.GetType().GetProperty("ParentBlock").GetValue(element, null);
                        (dataArray[i, 0] as BranchData).RowParentBlock[0] = _block;
                    }
                    #endregion

                    // In row 0, the nested branch's anchor is the block it was added below, not
                    // its new first cell.
                    if (i == 0)
                    {
                        (dataArray[i, 0] as BranchData).RowCurrentBlock[0] = _currBlock;
                    }
                    else
                    {
                        if (i == 1)
                        {
                            // Once a second row exists, row 0's anchors move into the new branch
                            // container: its parent becomes that container and its current block
                            // becomes the container's first part.
                            BranchData.RowParentBlock[0] = _block;
                            BranchData.RowCurrentBlock[0] = (_block as BlockBranchData).BlockParts.First();
                        }
                        BranchData.RowParentBlock[i] = _block;

                        BranchData.RowCurrentBlock[i] = objectResult[1];
                        (dataArray[i, 0] as BranchData).RowCurrentBlock[0] = objectResult[1];
                    }

                    _parentBlock = _block;
                    _currBlock = objectResult[1];
                }
                else if (!(dataArray[i, 0] is NetWorkData) && !(dataArray[i, 0] is SpaceData) && !(dataArray[i, 0] is LinkData))
                {
                    if (!dataArray[i, 0].IsCreate)
                    {
                        dynamic _addResult;
                        // Row 0 cells are added below the branch's own row-0 anchors; later rows
                        // chain below the cell created just before.
                        if (i == 0)
                        {
                            if (dataArray[i, 0] is RegionLogicCommandData)
                            {
                                // For region logic commands, GetDataType holds a name and a number
                                // separated by a comma. The name picks the Add…Bottom method and
                                // the number is passed as an int, making nine arguments in all.
                                string[] typeProperty = dataArray[i, 0].GetDataType().Split(',');
                                object[] others = new object[] { dataArray[i, 0].GlobalID, dataArray[i, 0].IsOutLink };

                                this.InvokeAssembly(element, "Add" + typeProperty[0] + "Bottom",
                                                 out _addResult, isForceInsert, dataArray[i, 0].IsMpsObj, direction, currNetwork, BranchData.RowParentBlock[0], BranchData.RowCurrentBlock[0], int.Parse(typeProperty[1]), dataArray[i, 0].Variable, others);
                            }
                            else
                            {
                                object[] others = null;
                                // Contacts, coils and inline blocks pass their type text, GlobalID
                                // and IsOutLink; other items pass null in that slot.
                                if ((dataArray[i, 0] is ContactData) | (dataArray[i, 0] is CoilData) | (dataArray[i, 0] is InlineBlockData))
                                    others = new object[] { dataArray[i, 0].ToString(), dataArray[i, 0].GlobalID, dataArray[i, 0].IsOutLink };

                                // PLD-2094
                                if (dataArray[i, 0] is InlineBlockData)
                                {
                                    // An inline block passes its ST code as the variable, or null
                                    // when the code is empty.
                                    dataArray[i, 0].Variable = (dataArray[i, 0] as InlineBlockData).STCode!= string.Empty ? (dataArray[i, 0] as InlineBlockData).STCode : null;
                                }

                                // The method name is "Add" plus the data type plus "Bottom",
                                // called with eight arguments. The target must take exactly eight,
                                // or InvokeAssembly calls nothing and _addResult stays null.
                                this.InvokeAssembly(element, "Add" + dataArray[i, 0].GetDataType() + "Bottom",
                                                 out _addResult, isForceInsert, dataArray[i, 0].IsMpsObj, direction, currNetwork, BranchData.RowParentBlock[0], BranchData.RowCurrentBlock[0], dataArray[i, 0].Variable, others);
                            }

                        }
                        else
                        {
                            if (dataArray[i, 0] is RegionLogicCommandData)
                            {
                                string[] typeProperty = dataArray[i, 0].GetDataType().Split(',');
                                object[] others = new object[] { dataArray[i, 0].GlobalID, dataArray[i, 0].IsOutLink };

                                this.InvokeAssembly(element, "Add" + typeProperty[0] + "Bottom",
                                                 out _addResult, isForceInsert, dataArray[i, 0].IsMpsObj, direction, currNetwork, _parentBlock, _currBlock, int.Parse(typeProperty[1]), dataArray[i, 0].Variable, others);
                            }
                            else
                            {
                                object[] others = null;
                                if ((dataArray[i, 0] is ContactData) | (dataArray[i, 0] is CoilData) | (dataArray[i, 0] is InlineBlockData))
                                    others = new object[] { dataArray[i, 0].ToString(), dataArray[i, 0].GlobalID, dataArray[i, 0].IsOutLink };

                                // PLD-2094
                                if (dataArray[i, 0] is InlineBlockData)
                                {
                                    dataArray[i, 0].Variable = (dataArray[i, 0] as InlineBlockData).STCode != string.Empty ? (dataArray[i, 0] as InlineBlockData).STCode : null;
                                }

                                this.InvokeAssembly(element, "Add" + dataArray[i, 0].GetDataType() + "Bottom",
                                                 out _addResult, isForceInsert, dataArray[i, 0].IsMpsObj, direction, currNetwork, _parentBlock, _currBlock, dataArray[i, 0].Variable, others);
                            }

                        }

                        // The container is read after the add, as in the other passes, and the
                        // row's anchors move to the new cell.
                        object _block = element.GetType().GetProperty("ParentBlock").GetValue(element, null);
                        dataArray[i, 0].ParentBlock = _block;
                        dataArray[i, 0].CurrentBlock = _addResult;

                        BranchData.RowParentBlock[i] = _block;
                        BranchData.RowCurrentBlock[i] = _addResult;

                        objectResult[0] = _block;
                        objectResult[1] = _addResult;
                        
                        // Same row-0 relocation as for nested branches. The current-block change
                        // is skipped when the container is null.
                        if (i == 1)
                        {
                            BranchData.RowParentBlock[0] = _block;
                            if (_block != null)
                                BranchData.RowCurrentBlock[0] = (_block as BlockBranchData).BlockParts[0];
                        }

                        // Marked as created so later passes over the same data skip it.
                        dataArray[i, 0].IsCreate = true;

                        _parentBlock = _block;
                        _currBlock = _addResult;

                        this.CurrentBlockData = _currBlock as BlockBase;
                    }
                    else
                    {
                        // An already-created cell in column 0 only refreshes row 0's current block
                        // from the cell, and takes row i's stored block as the running anchor.
                        BranchData.RowCurrentBlock[0] = dataArray[i, 0].CurrentBlock;
                        _currBlock = BranchData.RowCurrentBlock[i];
                        parentBlock = BranchData.RowParentBlock[i];
                    }
                }

            }
            
            return objectResult;
        }

        /// <summary>
        /// 水平掃描
        /// </summary>
        /// <param name="BranchData"></param>
        private void Horizontal_Search(BranchData BranchData
            , object element, object currNetwork, object parentBlock, object currBlock
            , bool isForceInsert, GraphicDefition.INSERT_DIRECTION direction)
        {
            // Builds columns 1 onward of each row, left to right, each cell added to the right of
            // the previous one.
            IspConvertData[,] dataArray = BranchData.DataArray;
            object _currBlock = currBlock;
            object _parentBlock = parentBlock;
            for (int i = 0; i < dataArray.GetLength(0); i++)
            {
                // Row 0 starts from the given anchors; every other row starts from what the
                // vertical pass stored for it.
                if (i > 0)
                {
                    _parentBlock = BranchData.RowParentBlock[i];
                    _currBlock = BranchData.RowCurrentBlock[i];
                }
                for (int j = 1; j < dataArray.GetLength(1); j++)
                {
                    // A nested branch contributes only its first cell here and becomes the row's
                    // new anchor. The rest of it is built later by GetSubBranchData.
                    if (dataArray[i, j] is BranchData)
                    {
                        object[] objectResult = this.SearchBranchFirstData(dataArray[i, j] as BranchData,
                                                                           element, currNetwork, _parentBlock, _currBlock,
                                                                           "Right",
                                                                            0, isForceInsert, direction);

                        BranchData.RowParentBlock[i] = objectResult[0];
                        BranchData.RowCurrentBlock[i] = objectResult[1];

                        _parentBlock = objectResult[0];
                        _currBlock = objectResult[1];
                    }
                    else if (!(dataArray[i, j] is NetWorkData) && !(dataArray[i, j] is SpaceData) && !dataArray[i, j].IsCreate)
                    {
                        // Unlike the vertical pass, LinkData cells are not filtered out here, so
                        // an uncreated link also goes through an Add…Right call. Cells must be
                        // non-null, because IsCreate is read.
                        object _addResult;
                        if (dataArray[i, j] is RegionLogicCommandData)
                        {
                            string[] typeProperty = dataArray[i, j].GetDataType().Split(',');
                            object[] others = new object[] { dataArray[i, j].GlobalID, dataArray[i, j].IsOutLink };

                            this.InvokeAssembly(element, "Add" + typeProperty[0] + "Right",
                                                 out _addResult, isForceInsert, dataArray[i, j].IsMpsObj, direction, currNetwork, _parentBlock, _currBlock, int.Parse(typeProperty[1]), dataArray[i, j].Variable, others);
                        }
                        else
                        {
                            object[] others = null;
                            if ((dataArray[i, j] is ContactData) | (dataArray[i, j] is CoilData) | (dataArray[i, j] is InlineBlockData))
                                others = new object[] { dataArray[i, j].ToString(), dataArray[i, j].GlobalID, dataArray[i, j].IsOutLink };

                            // PLD-2094
                            if (dataArray[i, j] is InlineBlockData)
                            {
                                dataArray[i, j].Variable = (dataArray[i, j] as InlineBlockData).STCode != string.Empty ? (dataArray[i, j] as InlineBlockData).STCode : null;
                            }

                            this.InvokeAssembly(element, "Add" + dataArray[i, j].GetDataType() + "Right",
                                                 out _addResult, isForceInsert, dataArray[i, j].IsMpsObj, direction, currNetwork, _parentBlock, _currBlock, dataArray[i, j].Variable, others);
                        }
                        object _block = element.GetType().GetProperty("ParentBlock").GetValue(element, null);
                        dataArray[i, j].ParentBlock = _block;
                        dataArray[i, j].CurrentBlock = _addResult;
                        // The row anchors advance so that the next column, and any nested branch
                        // in this row, attach after this cell.
                        BranchData.RowParentBlock[i] = _block;
                        BranchData.RowCurrentBlock[i] = _addResult;

                        _parentBlock = _block;
                        _currBlock = _addResult;

                        

                        this.CurrentBlockData = _currBlock as BlockBase;
                        dataArray[i, j].IsCreate = true;
                    }

                }

            }
        }

        /// <summary>
        /// 取得子分支資料
        /// </summary>
        /// <param name="BranchData"></param>
        /// <param name="element"></param>
        /// <param name="currNetwork"></param>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        private void GetSubBranchData(BranchData BranchData
            , object element, object currNetwork, object parentBlock, object currBlock
            , bool isForceInsert, GraphicDefition.INSERT_DIRECTION direction)
        {
            // Recurses into nested branches with the anchors of their row. fb branches are skipped
            // because SearchBranchFirstData already built them whole.
            IspConvertData[,] dataArray = BranchData.DataArray;
            for (int i = 0; i < dataArray.GetLength(0); i++)
            {
                for (int j = 0; j < dataArray.GetLength(1); j++)
                {
                    if (dataArray[i, j] is BranchData && !(dataArray[i, j].Type == "fb"))
                    {
                        this.CreateBranchShell(dataArray[i, j] as BranchData, element, currNetwork, BranchData.RowParentBlock[i], BranchData.RowCurrentBlock[i], isForceInsert, direction);
                    }
                }
            }
        }

        /// <summary>
        /// 分支掃瞄
        /// </summary>
        /// <param name="BranchData"></param>
        /// <param name="element"></param>
        /// <param name="currNetwork"></param>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="methodName"></param>
        private object[] SearchBranchFirstData(BranchData m_data, object element
                                               , object currNetwork, object parentBlock, object currBlock
                                               , string methodName, int i
                                               , bool isForceInsert, GraphicDefition.INSERT_DIRECTION direction)
        {
            // Creates the first cell of a branch and returns [container, block]. Both stay null
            // when that cell is a network, space or link. Every caller in this class passes 0 for
            // i.
            object[] objectResult = new object[2] { null, null };

            if (m_data.Type != "fb")
            {
                // Non-fb branches start at cell [0,0]. A nested branch there is followed down
                // recursively, and its result becomes this branch's row-0 anchor.
                IspConvertData data = m_data.DataArray[0, 0];
                if (data is BranchData)
                {
                    objectResult = SearchBranchFirstData((data as BranchData), element, currNetwork, parentBlock, currBlock,
                                                         methodName, i, isForceInsert, direction);

                    m_data.RowParentBlock[0] = objectResult[0];
                    m_data.RowCurrentBlock[0] = objectResult[1];
                }
                else if (!(data is NetWorkData) && !(data is SpaceData) && !(data is LinkData))
                {
                    if (!data.IsCreate)
                    {
                        dynamic _addResult;
                        if (data is RegionLogicCommandData)
                        {
                            string[] typeProperty = data.GetDataType().Split(',');
                            // Here the region logic arguments also include ToString(), three items
                            // instead of the two used by the row passes.
                            object[] others = new object[] { data.ToString(), data.GlobalID, data.IsOutLink };

                            this.InvokeAssembly(element, "Add" + typeProperty[0] + methodName,
                                                 out _addResult, isForceInsert, data.IsMpsObj, direction, currNetwork, parentBlock, currBlock, int.Parse(typeProperty[1]), data.Variable, others);
                        }
                        else
                        {
                            object[] others = null;
                            if ((data is ContactData) | (data is CoilData) | (data is InlineBlockData))
                                others = new object[] { data.ToString(), data.GlobalID, data.IsOutLink };

                            // PLD-2094
                            if (data is InlineBlockData)
                            {
                                data.Variable = (data as InlineBlockData).STCode != string.Empty ? (data as InlineBlockData).STCode : null;
                            }

                            this.InvokeAssembly(element, "Add" + data.GetDataType() + methodName,
                                                 out _addResult, isForceInsert, data.IsMpsObj, direction, currNetwork, parentBlock, currBlock, data.Variable, others);
                        }
                        object _block = element.GetType().GetProperty("ParentBlock").GetValue(element, null);
                        // The branch's slot i and the cell itself both record the new block and
                        // its container.
                        m_data.RowParentBlock[i] = _block;
                        m_data.RowCurrentBlock[i] = _addResult;

                        data.CurrentBlock = _addResult;


                        CurrentBlockData = _addResult as BlockBase;
                        data.ParentBlock = _block;
                        data.IsCreate = true;

                        objectResult[0] = _block;
                        objectResult[1] = _addResult;
                    }
                    else
                    {
                        // An already-created cell returns its block but a null container.
                        objectResult[1] = data.CurrentBlock;
                    }
                }
            }
            else
            {
                // An fb branch is built as one unit. Cells [0,0] and [2,0] are pin macros and
                // [1,0] is the Block body; any other layout throws on the member access below.
                if (!m_data.IsCreate)
                {
                    dynamic _addResult;

                    object[] others = null;

                    #region varaible parameter

                    // variableArray[0] and [2] hold the pin expressions of the left and right
                    // macros. variableArray[1] holds the body's TypeName, ApiNum, InstanceName,
                    // EN, ENO and OwnerName as text.
                    string[][] variableArray = new string[3][];
                    variableArray[0] = GetVariableinBlock(m_data.DataArray[0, 0]);
                    variableArray[1] = new string[] { (m_data.DataArray[1, 0] as Block).TypeName
                                                      , (m_data.DataArray[1, 0] as Block).ApiNum.ToString()
                                                      , (m_data.DataArray[1, 0] as Block).InstanceName
                                                      , (m_data.DataArray[1, 0] as Block).EN.ToString()
                                                      , (m_data.DataArray[1, 0] as Block).ENO.ToString()
                                                      , (m_data.DataArray[1, 0] as Block).OwnerName
                                                    };
                    variableArray[2] = GetVariableinBlock(m_data.DataArray[2, 0]);

                    object leftVariabe, rightVariable;
                    if (m_data.DataArray[0, 0] is InVariablesMacro)
                        leftVariabe = (m_data.DataArray[0, 0] as InVariablesMacro).GetInVariable();
                    else
                        leftVariabe = (m_data.DataArray[0, 0] as OutVariablesMacro).GetOutVariable();

                    if (m_data.DataArray[2, 0] is InVariablesMacro)
                        rightVariable = (m_data.DataArray[2, 0] as InVariablesMacro).GetInVariable();
                    else
                        rightVariable = (m_data.DataArray[2, 0] as OutVariablesMacro).GetOutVariable();

                    // The leading "fb" tags the extra arguments, and the full pin lists travel
                    // after the block IDs.
                    others = new object[] { "fb"
                                            , (m_data.DataArray[1, 0] as Block).NameId
                                            , (m_data.DataArray[1, 0] as Block).InstanceId
                                            , leftVariabe
                                            , rightVariable
                                            , (m_data.DataArray[1, 0] as Block).GlobalID
                                            , m_data.DataArray[1, 0].IsOutLink
                                          };
                    #endregion

                    // The method name comes from the body cell's data type plus methodName. The
                    // results are stored on the branch itself, and the branch's IsCreate then
                    // makes CreateBranchShell skip it.
                    this.InvokeAssembly(element, "Add" + m_data.DataArray[1, 0].GetDataType() + methodName,
                                         out _addResult, isForceInsert, m_data.DataArray[1, 0].IsMpsObj, direction, currNetwork, parentBlock, currBlock, variableArray, others);

                    object _block = element.GetType().GetProperty("ParentBlock").GetValue(element, null);
                    m_data.RowParentBlock[i] = _block;
                    m_data.RowCurrentBlock[i] = _addResult;

                    m_data.CurrentBlock = _addResult;

                    CurrentBlockData = _addResult as BlockBase;
                    m_data.ParentBlock = _block;
                    m_data.IsCreate = true;

                    objectResult[0] = _block;
                    objectResult[1] = _addResult;
                }
                else
                {
                    objectResult[1] = m_data.CurrentBlock;
                }
            }

            return objectResult;
        }
        #endregion

        #region GetVariableinBlock

        /// <summary>
        /// 取得輸入輸出值
        /// </summary>
        /// <param name="data">輸入輸出資料</param>
        /// <returns></returns>
        private string[] GetVariableinBlock(IspConvertData data)
        {
            // Reads input pins from an InVariablesMacro and output pins otherwise, then copies
            // each entry's Expression. A cell that is neither throws on the null cast.
            dynamic inOutData = null;
            if (data is InVariablesMacro)
                inOutData = (data as InVariablesMacro).GetInVariable();
            else
                inOutData = (data as OutVariablesMacro).GetOutVariable();

            string[] lists = new string[inOutData.Count];
            for (int k = 0; k < lists.Length; k++)
            {
                lists[k] = inOutData[k].Expression;
            }

            return lists;
        }
        #endregion

        #region InVokeMethoud
        /// <summary>
        /// 執行指定方法
        /// </summary>
        /// <param name="element">物件</param>
        /// <param name="MethodName">方法名稱</param>
        /// <param name="OutPutData">方法輸出值</param>
        /// <param name="Parameters">參數</param>
        public bool InvokeAssembly(object element, string MethodName, out object OutPutData, params object[] Parameters)
        {
            // Calls a public instance method by name through reflection. Success needs a non-null
            // return value, so a method returning void or null reports false.
            dynamic foundMehodResult = null;
            bool isInvokeSuccess = false;

            try
            {
                if (element != null)
                {
                    // Only the first method with a matching name is tried. If its parameter count
                    // differs from Parameters, the search stops instead of trying other overloads.
                    // MethodInfo.Invoke wraps the method's own exceptions in
                    // TargetInvocationException.
                    foreach (MethodInfo _invokeMethod in element.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (_invokeMethod.Name == MethodName)
                        {
                            ParameterInfo[] parameterInfo = _invokeMethod.GetParameters();
                            // A parameterless method is called even when Parameters were given.
                            if (parameterInfo.Count() == 0)
                            {
                                foundMehodResult = _invokeMethod.Invoke(element, null);
                                if (foundMehodResult == null)
                                    break;

                                isInvokeSuccess = true;
                                break;
                            }
                            else
                            {
                                // Parameters are matched by count only. Types are left to Invoke,
                                // which throws ArgumentException on a mismatch.
                                if (Parameters == null || Parameters.Length != parameterInfo.Count())
                                    break;

                                foundMehodResult = _invokeMethod.Invoke(element, Parameters);
                                if (foundMehodResult == null)
                                    break;

                                isInvokeSuccess = true;
                                break;

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }

            OutPutData = foundMehodResult;

            return isInvokeSuccess;

        }

        /// <summary>
        /// 干涉Dll方法
        /// </summary>
        /// <param name="DllFilePath">路徑</param>
        /// <param name="Namespace">Namespace</param>
        /// <param name="MethodName">方法</param>
        /// <param name="invokeParameters">參數</param>
        public void ExecuteAssemblyMethod(string _DllFilePath, string _Namespace, string MethodName, params object[] invokeParameters)
        {
            // Loads the DLL at the given path and looks up a type by its full name, so _Namespace
            // must name a type. Assembly.LoadFile needs an absolute path.
            System.Type findAssemblyClass = Assembly.LoadFile(_DllFilePath).GetType(_Namespace);
            if (findAssemblyClass != null)
            {
                // GetMethod by name alone throws AmbiguousMatchException if the type has overloads
                // of that name.
                MethodInfo invoke = findAssemblyClass.GetMethod(MethodName);
                if (invoke != null)
                {
                    ParameterInfo[] param_list = invoke.GetParameters();
                    // A fresh instance is made with the parameterless constructor on every call.
                    // Return values are not kept, and a missing type or method simply returns.
                    var targetInstance = Activator.CreateInstance(findAssemblyClass, null);
                    if (param_list.Length == 0)
                    {
                        invoke.Invoke(targetInstance, null);
                        return;
                    }

                    invoke.Invoke(targetInstance, invokeParameters);
                    return;
                }
            }

            return;
        }

        #endregion

        /// <summary>
        /// 取得Tag屬性資訊
        /// </summary>
        /// <param name="doc">xml文件</param>
        /// <param name="AssignTag">tag名稱</param>
        /// <param name="AttributeType">屬性</param>
        /// <returns></returns>
        public string[] GetAttributesValueFromXml(XmlDocument doc, string AssignTag, string AttributeType)
        {
            // Collects the AttributeType value of every element named AssignTag at any depth, in
            // document order. An element without that attribute makes Attributes[...] null and
            // throws.
            List<string> tempList = new List<string>();
            XmlNodeList nodeList = doc.GetElementsByTagName(AssignTag);

            for (int i = 0; i < nodeList.Count; i++)
            {

                tempList.Add(nodeList[i].Attributes[AttributeType].Value);
            }
            return tempList.ToArray();
        }
        #endregion
    }
    #endregion
}
