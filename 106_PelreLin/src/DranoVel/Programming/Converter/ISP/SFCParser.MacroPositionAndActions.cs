/*
 * Lays out parsed SFC graph objects on a grid by giving each a GraphPosition, recursing into the
 * nested macro content of branch objects, and builds an ActionBlock from an action-list XML
 * element. For each branch object it also positions the paired object found in ConvergenceList by
 * GlobalId.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility;
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    public partial class SFCParser
    {
        /// <summary>
        /// Visits items with t up to maxColumn and x up to maxRow. The first coordinate is
        /// (row+t+j) times twice offset, and the second is (cloumn+x) times offset. Returns items,
        /// and reports through OffsetX how far the content reached in t.
        /// </summary>
        object calculateMacroPosition(int cloumn, int row, int maxColumn, int maxRow, dynamic items, int offset, out int OffsetX)
        {
            int i = 0, j = 0, k = 0;
            bool isTargetX = false;
            for (int t = 0; t < maxColumn; t++)
            {
                for (int x = 0; x < maxRow; x++)
                {
                    if (items[t, x] is SelectionConvergence || items[t, x] is SimultaneousDivergence || items[t, x] is SelectionDivergence || items[t, x] is SelectionConvergence)
                    {
                        var m = items[t, x].Macro;
                        int offsetX = 0;
                        // Nested content starts at this object's own cell, so its positions carry
                        // on from the parent's origin plus the current shift j.
                        m.content = calculateMacroPosition(cloumn + x, row + t + j, m.ColumnCount, m.RowCount, m.content, offset, out offsetX);
                        if (k <= k + offsetX)
                        {
                            k = k + offsetX;
                            isTargetX = true;
                        }
                        (items[t, x] as BaseGraphObject).GraphPosition = new Position((row + t + j) * (offset * 2), (int)((cloumn + x - 0.5) * offset));
                        (ConvergenceList[((BaseGraphObject)items[t, x]).GlobalId] as BaseGraphObject).GraphPosition=new Position((row+t+j)*(offset*2),(int)((cloumn+x+m.RowCount-1+0.5)*offset));
                    }
                    else
                    {
                        (items[t, x] as BaseGraphObject).GraphPosition = new Position((row + t + j) * (offset * 2), (cloumn + x) * offset);
                    }
                    i++;
                }
                // After a t step that held a branch, j takes the accumulated k, which pushes later
                // steps past the nested content; otherwise k grows by one.
                if (isTargetX)
                {
                    j = k;
                    isTargetX = false; 
                }
                else
                {
                    k++;
                }
            }
            // With no branch found, OffsetX is maxColumn-1.
            if (j == 0)
            {
                j = maxColumn - 1;
            }
            else
            {
                j = k;
            }
            OffsetX = j;
            return items;
        }

        private ActionBlock ParsingActionBloack(XElement actionListElement)
        {
            var actionBlock = new ActionBlock(localIdManager.GetLocalId());
            foreach (var item in actionListElement.Elements())
            {
                var action = new ActionGraphObject(localIdManager.GetLocalId());
                var actname = item.Attribute("ACTNAME").Value;
                var time = item.Attribute("TIME").Value;
                ActionQualifier qualifier;
                // An unrecognised QUALIFIER value stops the conversion, and the exception carries
                // that raw value.
                if (!Enum.TryParse<ActionQualifier>(item.Attribute("QUALIFIER").Value, out qualifier))
                {
                    throw new ConvertErrorException(item.Attribute("QUALIFIER").Value);
                }
                action.Reference = actname;
                action.Duration = time;
                action.Qualifier = qualifier;
                actionBlock.AddAction(action);
            }
            return actionBlock;
        }
    }
}
