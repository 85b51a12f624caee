/*
 * Generates variables for block pins as one undoable step, and removes them again on undo. When
 * the network has an area selection, each selected object is processed. Branch and continuous
 * containers are walked recursively through their BlockParts, and plain blocks go to the canvas's
 * GenVariablesByPrefixHandler with the stored prefix. Without an area selection, only the block
 * given at construction is processed. The pin reference names and variable names collected by the
 * handlers are kept in fields, and UnExecuteCore passes those same lists to
 * UnGenVariablesByPrefixHandler for each block it revisits.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Model
{
    public class AutoGenVariablesUndoableAction : AbstractUndoableAction
    { 
        /// <summary>
        /// Canvas that owns the network; every network lookup and every generate or remove call
        /// goes through it.
        /// </summary>
        private GraphicProgCanvasData mainGraphicCanvas;
        private long networkID;
        private long blockID;
        string prefix = string.Empty;
        /// <summary>
        /// Filled through the ref arguments of the generate handler and later passed to the remove
        /// handler, so undo receives everything collected while generating.
        /// </summary>
        List<string> pinReferenceNames = new List<string>();
        /// <summary>
        /// Names of generated variables gathered over the whole run, across all processed blocks.
        /// </summary>
        List<string> varNames = new List<string>();
        /// <summary>
        /// The area blocks processed by the last generate run, or null if the single block was used.
        /// </summary>
        List<ObjectBase> processedAreaBlocks;

        /// <summary>
        /// blockID is used only when the network has no area selection at the time ExecuteCore
        /// runs.
        /// </summary>
        public AutoGenVariablesUndoableAction(GraphicProgCanvasData graphCanvas, long networkID, long blockID, string prefixStr = "", bool IsSelectArea = false)
        {
            this.mainGraphicCanvas = graphCanvas;
            this.networkID = networkID;
            this.blockID = blockID;
            this.prefix = prefixStr;
        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData networkCanvas = mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            // Reset on every run so that undo can tell which path the latest execute took; null
            // means the single-block path was used.
            processedAreaBlocks = null;
            // An area selection with at least one entry takes priority over blockID.
            if (networkCanvas.SelectedAreaBlocks != null && networkCanvas.SelectedAreaBlocks.Count > 0)
            {
                List<string> selectedBlockVarNames = new List<string>();
                processedAreaBlocks = new List<ObjectBase>();
                foreach (ObjectBase obj in networkCanvas.SelectedAreaBlocks)
                {
                    // Every selected object is recorded, including ones that are neither
                    // containers nor blocks, so undo walks the same set.
                    processedAreaBlocks.Add(obj);
                    if (obj is BlockBranchData || obj is BlockContinuousData)
                        varNames.AddRange(searchBlockPart_GenVariables(obj));
                    else if (obj is BlockBase)
                    {
                        // selectedBlockVarNames is created once before the loop and passed to each
                        // call, and its contents after the call are appended to varNames.
                        mainGraphicCanvas.GenVariablesByPrefixHandler(networkID, obj.ID, prefix, ref pinReferenceNames, ref selectedBlockVarNames);
                        varNames.AddRange(selectedBlockVarNames);
                    }
                }
            }
            else
            mainGraphicCanvas.GenVariablesByPrefixHandler(networkID, blockID, prefix, ref pinReferenceNames, ref varNames);
        }
        /// <summary>
        /// Collects variable names for one object. A branch or continuous container hands each of
        /// its BlockParts back to this method, so nesting of any depth is followed down to the
        /// blocks, and a plain BlockBase is generated directly.
        /// </summary>
        List<string> searchBlockPart_GenVariables(ObjectBase blocks)
        {        
            List<string> tmp = new List<string>();
            if (blocks is BlockBranchData)
            {
                List<string> branchUngen = new List<string>();
                foreach (ObjectBase block in (blocks as BlockBranchData).BlockParts)
                {
                    if (blocks is BlockBranchData || blocks is BlockContinuousData)
                        tmp.AddRange(searchBlockPart_GenVariables(block));
                    else if (blocks is BlockBase)
                    {
                        mainGraphicCanvas.GenVariablesByPrefixHandler(networkID, block.ID, prefix, ref pinReferenceNames, ref branchUngen);
                        tmp.AddRange(branchUngen);
                    }
                }
            }
            else if (blocks is BlockContinuousData)
            {
                List<string> contUngen = new List<string>();
                foreach (ObjectBase block in (blocks as BlockContinuousData).BlockParts)
                {
                    if (blocks is BlockBranchData || blocks is BlockContinuousData)
                        tmp.AddRange(searchBlockPart_GenVariables(block));
                    else if (blocks is BlockBase)
                    {
                        mainGraphicCanvas.GenVariablesByPrefixHandler(networkID, block.ID, prefix, ref pinReferenceNames, ref contUngen);
                        tmp.AddRange(contUngen);
                    }
                }

            }
            else
                if (blocks is BlockBase)
            {
                List<string> blockUngen = new List<string>();
                // A fresh list for a single block means the names returned here come from this
                // block's handler call only.
                mainGraphicCanvas.GenVariablesByPrefixHandler(networkID, blocks.ID, prefix, ref pinReferenceNames, ref blockUngen);
                tmp.AddRange(blockUngen);
            }
            return tmp;
        }

        /// <summary>
        /// Undo acts on the area blocks recorded when generating, or on the single block if no
        /// area selection was used.
        /// </summary>
        protected override void UnExecuteCore()
        {
            NetworkCanvasData networkCanvas = mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            // Follows the choice execute made: the recorded area objects if there were any,
            // otherwise the single block.
            if (processedAreaBlocks != null)
            {
                foreach (ObjectBase obj in processedAreaBlocks)
                {
                    if (obj is BlockBranchData || obj is BlockContinuousData)
                        searchBlockPart_UnGenVariables(obj);
                    else if (obj is BlockBase)
                        mainGraphicCanvas.UnGenVariablesByPrefixHandler(networkID, obj.ID, pinReferenceNames, varNames);
                }
            }
            else
            mainGraphicCanvas.UnGenVariablesByPrefixHandler(networkID, blockID, pinReferenceNames, varNames);
        }
        /// <summary>
        /// Walks the same container structure as searchBlockPart_GenVariables and calls the remove
        /// handler for each plain block it reaches, passing the full collected name lists each
        /// time.
        /// </summary>
        void searchBlockPart_UnGenVariables(ObjectBase blocks)
        {
            if (blocks is BlockBranchData)
            {
                foreach (ObjectBase block in (blocks as BlockBranchData).BlockParts)
                {
                    if (blocks is BlockBranchData || blocks is BlockContinuousData)
                        searchBlockPart_UnGenVariables(block);
                    else if (blocks is BlockBase)
                        mainGraphicCanvas.UnGenVariablesByPrefixHandler(networkID, blocks.ID, pinReferenceNames, varNames);
                }
            }
            else if (blocks is BlockContinuousData)
            {
                foreach (ObjectBase block in (blocks as BlockContinuousData).BlockParts)
                {
                    if (blocks is BlockBranchData || blocks is BlockContinuousData)
                        searchBlockPart_UnGenVariables(block);
                    else if (blocks is BlockBase)
                        mainGraphicCanvas.UnGenVariablesByPrefixHandler(networkID, blocks.ID, pinReferenceNames, varNames);
                }

            }
            else
                if (blocks is BlockBase)
                mainGraphicCanvas.UnGenVariablesByPrefixHandler(networkID, blocks.ID, pinReferenceNames, varNames);
        }
    }
}
