/*
 * Walks an SFC node's macro grid column by column and row by row, linking top-row elements to the
 * connection point of the level above. Divergence cells recurse into their own grids depth first,
 * passing either the caller's point (top row) or a new one keyed by the divergence's GlobalId.
 */
using System;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Converter.ISP;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Address;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// SFC 樹狀結構處理
    /// </summary>
    public partial class SFCParser
    {
        /// <summary>
        /// 找出SFC中的所有macro類
        /// </summary>
        /// <param name="sfcNode"></param>
        private void SearchMacroBlock(ISFCObject sfcNode, ConnectionPointIn parentConnectionPointIn = null)
        {
            // Macro is reached through dynamic, so a node lacking Macro, content, ColumnCount or
            // RowCount fails at run time, outside the try below.
            var macro = ((dynamic)sfcNode).Macro.content;
            for (int x = 0; x < ((dynamic)sfcNode).Macro.ColumnCount; ++x)
            {
                for (int y = 0; y < ((dynamic)sfcNode).Macro.RowCount; ++y)
                {
                    // Vertical line cells get neither recursion nor a connection point.
                    if (!(macro[x, y] is VerticalLine))
                    {
                        // Any exception is swallowed so the scan goes on with the next cell; a
                        // null top-row cell, for example, makes the cast yield null and the
                        // assignment throw.
                        try
                        {
                            // A top-row divergence passes the parent point to its children and has
                            // its own ConnectionIn cleared after that recursion returns.
                            if (macro[x, y] is SimultaneousDivergence || macro[x, y] is SelectionDivergence)
                            {
                                //找到分歧，移到下一階
                                if (y == 0)
                                {
                                    //設定上一階的轉出點
                                    this.SearchMacroBlock(macro[x, y], parentConnectionPointIn);
                                    (macro[x, y] as IConnectionPointIn).ConnectionIn = null;
                                }
                                else
                                {
                                    //設定上一階的轉出點
                                    this.SearchMacroBlock(macro[x, y], new ConnectionPointIn()
                                    {
                                         GlobalId = macro[x, y].GlobalId
                                    });
                                }
                            }
                            else
                            {
                                // Only top-row cells are linked to the parent; lower cells keep
                                // their ConnectionIn.
                                if (y == 0)
                                {
                                    (macro[x, y] as IConnectionPointIn).ConnectionIn = new ConnectionPointIn(parentConnectionPointIn);
                                }
                            }
                            
                        }
                        catch (Exception)
                        {
                            //不應進到此區
                        }
                    }
                }
            }
        }
    }
}
