/*
 * Turns flat lists of SFC nodes into nested divergence and convergence blocks. CopySFCObject picks
 * or builds the divergence object for a branch and registers a matching convergence through
 * CreateConvergence. AdjustmentPosition later walks a node list and moves each block's cells out
 * of the list into that block's Macro.content, leaving vertical-line filler behind. For
 * divergences it also copies the finished Macro onto the convergence stored in ConvergenceList
 * under the same GlobalId.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    public partial class SFCParser
    {
        /// <summary>
        /// Returns the divergence to use for currentItem. A Step or SimultaneousDivergence parent
        /// gives a simultaneous divergence and any other parent gives a selection divergence. If
        /// currentItem is already of the chosen kind it is reused as is. Otherwise a new divergence
        /// is built with currentItem's LocalId and grid size. Either way, a convergence keyed by
        /// the divergence's GlobalId is created.
        /// </summary>
        private ISFCObject CopySFCObject(ISFCObject parentItem, ISFCObject currentItem)
        {
            if (parentItem is Step || parentItem is SimultaneousDivergence)
            {
                if (currentItem is SimultaneousDivergence)
                {
                    CreateConvergence(currentItem, currentItem.GlobalId);
                    return currentItem;
                }
                else
                {
                    // The dynamic access binds at runtime, so currentItem must expose
                    // Macro.ColumnCount and Macro.RowCount or a binder exception is thrown.
                    SimultaneousDivergence simDivergence = new SimultaneousDivergence(currentItem.LocalId)
                    {
                        Macro = new Macro(MacroType.sfc)
                        {
                            ColumnCount = (currentItem as dynamic).Macro.ColumnCount,
                            RowCount = (currentItem as dynamic).Macro.RowCount,
                        }
                    };
                    CreateConvergence(simDivergence, simDivergence.GlobalId);
                    return simDivergence;
                }
            }
            else if (currentItem is SelectionDivergence)
            {
                CreateConvergence(currentItem, currentItem.GlobalId);
                return currentItem;
            }
            else
            {
                SelectionDivergence selDivergence = new SelectionDivergence(currentItem.LocalId)
                {
                    Macro = new Macro(MacroType.sfc)
                    {
                        ColumnCount = (currentItem as dynamic).Macro.ColumnCount,
                        RowCount = (currentItem as dynamic).Macro.RowCount,
                    }
                };
                CreateConvergence(selDivergence, selDivergence.GlobalId);
                return selDivergence;
            }
        }

        /// <summary>
        /// Goes from the end of the list to the start. A block's range after i is therefore cut
        /// down before any block at a lower index takes its own range, and edits after i leave the
        /// indices below i unchanged.
        /// </summary>
        private void AdjustmentPosition(ref List <ISFCObject> sfcNodesList)
        {
            for (int i = sfcNodesList.Count - 1; i >= 0; i--)
            {
                if (sfcNodesList[i] is SimultaneousDivergence)
                {
                    SimultaneousDivergence obj = sfcNodesList[i] as SimultaneousDivergence;
                    // The ColumnCount * RowCount nodes right after the block are its cells.
                    // GetRange throws if fewer remain.
                    List<ISFCObject> content = sfcNodesList.GetRange(i + 1, obj.Macro.ColumnCount * obj.Macro.RowCount);
                    obj.Macro.content = SwitchItem(obj, obj.Macro.ColumnCount, obj.Macro.RowCount, ref content);
                    (ConvergenceList[obj.GlobalId] as dynamic).Macro = obj.Macro;
                    // For example, a 2-column, 3-row block removes 6 nodes and then inserts 2
                    // VerticalLine nodes, so the list gets 4 shorter.
                    sfcNodesList.RemoveRange(i + 1, obj.Macro.ColumnCount * obj.Macro.RowCount);
                    // Adds RowCount - 1 vertical lines. A single-row block leaves no filler.
                    for (int j = 0;j < obj.Macro.RowCount - 1;j++)
                        sfcNodesList.Insert(i + 1, new VerticalLine());
                }
                else if (sfcNodesList[i] is SelectionDivergence)
                {
                    SelectionDivergence obj = sfcNodesList[i] as SelectionDivergence;
                    List<ISFCObject> content = sfcNodesList.GetRange(i + 1, obj.Macro.ColumnCount * obj.Macro.RowCount);
                    obj.Macro.content = SwitchItem(obj, obj.Macro.ColumnCount, obj.Macro.RowCount, ref content);
                    (ConvergenceList[obj.GlobalId] as dynamic).Macro = obj.Macro;
                    sfcNodesList.RemoveRange(i + 1, obj.Macro.ColumnCount * obj.Macro.RowCount);
                    for (int j = 0; j < obj.Macro.RowCount - 1; j++)
                        sfcNodesList.Insert(i + 1, new VerticalLine());
                }
                else if (sfcNodesList[i] is SelectionConvergence)
                {
                    // Convergences get the same cell extraction, but no ConvergenceList entry is
                    // updated for them.
                    SelectionConvergence obj = sfcNodesList[i] as SelectionConvergence;
                    List<ISFCObject> content = sfcNodesList.GetRange(i + 1, obj.Macro.ColumnCount * obj.Macro.RowCount);
                    obj.Macro.content = SwitchItem(obj, obj.Macro.ColumnCount, obj.Macro.RowCount, ref content);
                    sfcNodesList.RemoveRange(i + 1, obj.Macro.ColumnCount * obj.Macro.RowCount);
                    for (int j = 0; j < obj.Macro.RowCount - 1; j++)
                        sfcNodesList.Insert(i + 1, new VerticalLine());
                }
                else if (sfcNodesList[i] is SimultaneousConvergence)
                {
                    SimultaneousConvergence obj = sfcNodesList[i] as SimultaneousConvergence;
                    List<ISFCObject> content = sfcNodesList.GetRange(i + 1, obj.Macro.ColumnCount * obj.Macro.RowCount);
                    obj.Macro.content = SwitchItem(obj, obj.Macro.ColumnCount, obj.Macro.RowCount, ref content);
                    sfcNodesList.RemoveRange(i + 1, obj.Macro.ColumnCount * obj.Macro.RowCount);
                    for (int j = 0; j < obj.Macro.RowCount - 1; j++)
                        sfcNodesList.Insert(i + 1, new VerticalLine());
                }
            }
        }
    }
}
