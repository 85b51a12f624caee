/*
 * Wires the in and out connection points of SFC objects when a macro is spliced into a chain, and
 * lays out node positions down a single column. Both link methods send any link that touches a
 * selection or simultaneous divergence to the convergence stored for it in ConvergenceList under
 * the divergence's GlobalId. The divergence and its convergence therefore act as the entry and
 * exit of one block. Each link records the target's GlobalId and its LocalId as a string
 * Expression. CalculatePositionWeight then gives each node a Y from a running weight times offset,
 * placing branch nodes and their convergences half a step earlier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// SFC圖形解析器，負責將SFC圖形物件解析為dynamic物件
    /// </summary>
    public partial class SFCParser
    {
        /// <summary>
        /// 配置到Dynamic物件
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="current"></param>
        private void SetMacroOuterLinkState(ISFCObject parentItem, ISFCObject current)
        {
            // When the parent is a divergence, the link to current leaves from its paired
            // convergence, not from the divergence itself.
            if (parentItem is SelectionDivergence || parentItem is SimultaneousDivergence)
            {
                dynamic convergence = ConvergenceList[((IBaseGraphObject)parentItem).GlobalId];
                convergence.ConnectionOut = new ConnectionPointOut() { GlobalId = ((IBaseGraphObject)current).GlobalId, Expression = ((IBaseGraphObject)current).LocalId.ToString() };
            }
            else
            {
                ((dynamic)parentItem).ConnectionOut = new ConnectionPointOut() { GlobalId = ((IBaseGraphObject)current).GlobalId, Expression = ((IBaseGraphObject)current).LocalId.ToString() };
            }
        }

        /// <summary>
        /// 配置到Dynamic物件
        /// </summary>
        /// <param name="current"></param>
        /// <param name="parentItem"></param>
        private void SetMacroInnerLinkState(ISFCObject current, ISFCObject parentItem)
        {
            // A divergence takes its incoming link from the parent, or from the parent's paired
            // convergence when the parent is another divergence.
            if (current is SelectionDivergence || current is SimultaneousDivergence)
            {
                object source = (parentItem is SelectionDivergence || parentItem is SimultaneousDivergence) ? (object)ConvergenceList[((IBaseGraphObject)parentItem).GlobalId] : parentItem;
                ((dynamic)current).ConnectionIn = new ConnectionPointIn() { GlobalId = ((IBaseGraphObject)source).GlobalId, Expression = ((IBaseGraphObject)source).LocalId.ToString() };
            }
            else if (parentItem is SelectionDivergence || parentItem is SimultaneousDivergence)
            {
                // A non-divergence under a divergence parent is fed from the parent's convergence,
                // so it follows the whole branch block.
                var convergence = ConvergenceList[((IBaseGraphObject)parentItem).GlobalId];
                ((dynamic)current).ConnectionIn = new ConnectionPointIn() { GlobalId = ((IBaseGraphObject)convergence).GlobalId, Expression = ((IBaseGraphObject)convergence).LocalId.ToString() };
            }
            else
            {
                //如果current是EmptyObject，這是一個專為巨集編輯設計的物件，不應該讓巨集切進去
                if (!(current is EmptyObject))
                    ((dynamic)current).ConnectionIn = new ConnectionPointIn() { GlobalId = ((IBaseGraphObject)parentItem).GlobalId, Expression = ((IBaseGraphObject)parentItem).LocalId.ToString() };
            }
        }

        /// <summary>
        /// 計算圖形位置權重
        /// </summary>
        /// <param name="sfcNodesList"></param>
        /// <param name="XWeight"></param>
        /// <param name="YWeight"></param>
        /// <param name="offset"></param>
        private void CalculatePositionWeight(List<ISFCObject> sfcNodesList, int XWeight, int YWeight, int offset)
        {
            // Only the Y weight advances; tempXWeight never changes and is only passed to the
            // macro layout, so every node placed here gets X = 0.
            int tempXWeight = XWeight;
            int tempYWeight = YWeight;
            // Set after a branch node so that its convergence is placed at the next node that is
            // not a VerticalLine; if the list ends first, that convergence gets no position here.
            bool isLastObjectIsParallel = false;
            BaseGraphObject ParallelGraphObject = null;
            for (var i = 0; i < sfcNodesList.Count; i++)
            {
                if (sfcNodesList[i] is SelectionConvergence || sfcNodesList[i] is SimultaneousDivergence
                    || sfcNodesList[i] is SelectionDivergence || sfcNodesList[i] is SelectionConvergence)
                {
                   
                    // Macro is read through dynamic; its content is recomputed against the current
                    // weights and written back.
                    var macro = ((dynamic)sfcNodesList[i]).Macro;
                    int resultWeight = 0;
                    //更新巨集後將位置存回來
                    macro.content = this.calculateMacroPosition(tempYWeight, tempXWeight, macro.ColumnCount, macro.RowCount, macro.content, offset, out resultWeight);
                    (sfcNodesList[i] as BaseGraphObject).GraphPosition = new Position(0, (int)((tempYWeight - 0.5) * offset));
                    // Kept so its convergence can be found by GlobalId once any run of vertical
                    // lines after it ends.
                    ParallelGraphObject = sfcNodesList[i] as BaseGraphObject;
                    tempYWeight++;
                    isLastObjectIsParallel = true;
                }
                else
                {
                    //前一次的物件是一個平行巨集，且現有物件不是一個垂直線，將平行線生成到畫面上
                    if (isLastObjectIsParallel && !(sfcNodesList[i] is VerticalLine))
                    {
                        (ConvergenceList[ParallelGraphObject.GlobalId] as BaseGraphObject).GraphPosition = new Position(0, (int)((tempYWeight - 0.5) * offset));
                        // Clearing the flag places the convergence only once, using the weight
                        // before this node's increment: weight 4 and offset 40 give Y = 140.
                        isLastObjectIsParallel = false;
                    }
                    (sfcNodesList[i] as BaseGraphObject).GraphPosition = new Position(0, tempYWeight * offset);
                    tempYWeight++;
                }
            }
        }
    }
}
