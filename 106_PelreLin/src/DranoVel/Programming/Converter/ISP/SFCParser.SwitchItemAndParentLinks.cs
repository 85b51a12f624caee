/*
 * Builds the internal links of SFC macro items. SwitchItem lays a flat item list out as a
 * column-by-row grid and chains the non-vertical-line items of each column to one another,
 * starting from the parent item. It then registers each column's last item with the parent's outer
 * links and with the parent's convergence entry in ConvergenceList. SetParentLinkState does a
 * simpler chaining over a flat list, linking each node to the one before it.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    public partial class SFCParser
    {
        /// <summary>
        /// items must hold at least maxColumn * maxRow entries; they are read sequentially into the
        /// grid, which is returned as the result.
        /// </summary>
        private dynamic SwitchItem(dynamic parentItem, int maxColumn, int maxRow, ref List<ISFCObject> items)
        {
            int offset = 0;
            ISFCObject[,] macroItmeArray = new ISFCObject[maxColumn, maxRow];
            // Holds, per column, the last non-vertical-line item seen, which becomes that column's
            // exit toward the convergence.
            ISFCObject[] nextItmeArray = new ISFCObject[maxColumn];
            ISFCObject PreviousItem = null;

            // Columns are filled from the last one down to 0, rows top to bottom: with maxColumn 2
            // and maxRow 3, items[0..2] fill column 1 and items[3..5] fill column 0.
            for (int tempColumn = maxColumn - 1; tempColumn >= 0; tempColumn--)
            {
                // Each column starts a fresh chain, so its first real item links to the parent
                // rather than to the previous column.
                PreviousItem = null;
                for (int tempRow = 0; tempRow < maxRow; tempRow++)
                {
                    macroItmeArray[tempColumn, tempRow] = items[offset];

                    // Vertical lines take up a grid cell but never join the chain or become a
                    // column's exit.
                    if (!(macroItmeArray[tempColumn, tempRow] is VerticalLine))
                    {
                        // The first real item in a column gets a ConnectionIn that points at the
                        // parent; divergences and other items get the same link.
                        if (PreviousItem == null)
                        {
                            PreviousItem = macroItmeArray[tempColumn, tempRow];

                            if (macroItmeArray[tempColumn, tempRow] is SelectionDivergence
                                || macroItmeArray[tempColumn, tempRow] is SimultaneousDivergence)
                            {
                                ((dynamic)macroItmeArray[tempColumn, tempRow]).ConnectionIn = new ConnectionPointIn()
                                {
                                    GlobalId = parentItem.GetGuidForInnerLink(macroItmeArray[tempColumn, tempRow].GlobalId, macroItmeArray[tempColumn, tempRow].LocalId.ToString()),
                                    Expression = parentItem.LocalId.ToString()
                                };
                            }
                            else
                            {
                                ((dynamic)macroItmeArray[tempColumn, tempRow]).ConnectionIn = new ConnectionPointIn()
                                {
                                    GlobalId = parentItem.GetGuidForInnerLink(macroItmeArray[tempColumn, tempRow].GlobalId,macroItmeArray[tempColumn, tempRow].LocalId.ToString()),
                                    Expression = parentItem.LocalId.ToString()
                                };
                            }
                        }
                        else if (tempRow == maxRow - 1)
                        {
                            // On the last row PreviousItem is not advanced because the column ends
                            // here.
                            SetMacroInnerLinkState(macroItmeArray[tempColumn, tempRow], PreviousItem);
                        }
                        else
                        {
                            SetMacroInnerLinkState(macroItmeArray[tempColumn, tempRow], PreviousItem);
                            PreviousItem = macroItmeArray[tempColumn, tempRow];
                        }
                        nextItmeArray[tempColumn] = macroItmeArray[tempColumn, tempRow];
                    }
                    offset++;
                }
            }

            // Every column needs at least one non-vertical-line item, since a null entry here
            // would be dereferenced.
            foreach (var nextItem in nextItmeArray)
            {

                parentItem.AddOuterLinkInfo(nextItem.GlobalId, nextItem.LocalId.ToString());

                // The parent's GlobalId must be present in ConvergenceList.
                dynamic convergenceItem = ConvergenceList[parentItem.GlobalId];

                if (nextItem is SelectionDivergence
                    || nextItem is SimultaneousDivergence)
                {
                    // A divergence exit feeds its own convergence into the parent's, so nested
                    // branches join through their convergence rather than directly.
                    ISFCObject nextConvergence = ConvergenceList[nextItem.GlobalId];
                    convergenceItem.ConnectionInList.Add(new ConnectionPointIn
                    {
                        GlobalId = nextConvergence.GlobalId,
                        Expression = nextConvergence.LocalId.ToString()
                    });
                }
                else if (!(nextItem is JumpStep) && !(nextItem is EmptyObject))
                {
                    // Jump steps and empty objects are skipped here and add no input to the
                    // convergence.
                    convergenceItem.ConnectionInList.Add(new ConnectionPointIn
                    {
                        GlobalId = nextItem.GlobalId,
                        Expression = nextItem.LocalId.ToString()
                    });
                }
            }
            return macroItmeArray;
        }

        /// <summary>
        /// Chains the list in order: each non-vertical-line node links to the nearest preceding
        /// non-vertical-line node, starting from element 0.
        /// </summary>
        private void SetParentLinkState(ref List<ISFCObject> sfcNodesList)
        {
            // An empty list makes this index throw ArgumentOutOfRangeException.
            ISFCObject parentItem = sfcNodesList[0];
            for (int i = 1; i < sfcNodesList.Count; i++)
            {
                if (!(sfcNodesList[i] is VerticalLine))
                {
                    if (i == sfcNodesList.Count - 1)
                    {
                        SetMacroInnerLinkState((ISFCObject)sfcNodesList[i], parentItem);
                    }
                    else
                    {
                        SetMacroInnerLinkState((ISFCObject)sfcNodesList[i], parentItem);
                    }

                    // Only real nodes become the link source, so vertical lines between two nodes
                    // are bridged.
                    parentItem = sfcNodesList[i];
                }
            }
        }
    }
}
