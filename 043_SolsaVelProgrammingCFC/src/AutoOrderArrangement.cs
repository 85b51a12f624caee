/*
 * Splits the worksheet's blocks into groups of blocks linked through their connections, then
 * rewrites the block list so that each group's blocks sit next to each other. Execute first calls
 * OrderDataFlow, wraps every block in a Graph marker held in searchList, and starts a recursive
 * search from each unvisited block. It then sorts the groups by their top-left corner, smallest Y
 * first and then smallest X. Finally it moves the blocks into that order with change notifications
 * switched off, and refreshes the bindings once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC.GraphicObject;

namespace SolsaVel.Programming.CFC
{
    /// <summary>
    /// 物件滿版面自動重排
    /// </summary>
    internal class AutoOrderArrangement
    {
        /// <summary>
        /// Holds the groups built by Execute, in the order in which their search started.
        /// </summary>
        internal class GroupContainner : List<Group>
        {
            internal GroupContainner()
            {
            }

            /// <summary>
            /// 影響位置的重排方式
            /// </summary>
            internal IEnumerable<Group> GetArrangeByPosition()
            {
                foreach (Group group1 in this)
                {
                    // MinX and MinY must be worked out before sorting because they start at
                    // int.MaxValue. ComputeRectangle can only lower these values.
                    group1.ComputeRectangle();
                }
                // A tie on MinY is settled by MinX. For example, groups at (50,10) and (0,10) come
                // out with the (0,10) group first. ToList captures the sorted order before the
                // block list is changed.
                return this.OrderBy(group => group.MinY).ThenBy(group1 => group1.MinX).ToList();
            }
        }

        internal class Group : List<Block>
        {
            /// <summary>
            /// Starting at int.MaxValue means a group with no blocks keeps that value and sorts
            /// last.
            /// </summary>
            internal int MinX { get; private set; } = int.MaxValue;

            internal int MinY { get; private set; } = int.MaxValue;

            internal Group()
            {
            }

            internal void ComputeRectangle()
            {
                foreach (Block block in this)
                {
                    if (this.MinX > block.GraphPosition.X)
                    {
                        this.MinX = block.GraphPosition.X;
                    }
                    if (this.MinY > block.GraphPosition.Y)
                    {
                        this.MinY = block.GraphPosition.Y;
                    }
                }
            }
        }

        /// <summary>
        /// 集合
        /// </summary>
        internal class Graph<T>
        {
            /// <summary>
            /// Wraps one block together with a flag that marks whether the search has already
            /// reached it.
            /// </summary>
            internal Graph(T obj)
            {
                this.Obj = obj;
            }

            internal T Obj { get; private set; }
            internal bool IsSearch { get; set; }
        }

        private CFCWorkSheetEx workSheet;

        private GroupContainner mGroupContainer = new GroupContainner();

        /// <summary>
        /// Maps each block to its visit marker. Adding the same block twice would throw when
        /// Execute fills this dictionary.
        /// </summary>
        private Dictionary<Block, Graph<Block>> searchList = new Dictionary<Block, Graph<Block>>();

        /// <summary>
        /// 自動編排元件順序
        /// </summary>
        internal AutoOrderArrangement(CFCWorkSheetEx cfcworkSheet)
        {
            this.workSheet = cfcworkSheet;
        }

        /// <summary>
        /// 執行自動搜尋重新排列物件順序
        /// </summary>
        internal void Execute()
        {
            /* 先對區塊編號排序 */
            this.workSheet.OrderDataFlow();
            ObservableCollectionEx<Block> cfcList = this.workSheet.CfcBlockList;
            foreach (Block block in cfcList)
            {
                this.searchList.Add(block, new Graph<Block>(block));
            }
            Group curGroup = null;
            /* 列舉集合內容 */
            foreach (KeyValuePair<Block, Graph<Block>> keyValuePair in this.searchList)
            {
                // Skips blocks that an earlier search has already placed in a group.
                if (keyValuePair.Value.IsSearch)
                {
                    continue;
                }
                keyValuePair.Value.IsSearch = true; //將搜尋狀態設定為True
                curGroup = new Group();
                curGroup.Add(keyValuePair.Key);//儲存起點物件參考
                this.SearchConnectGraphics(keyValuePair.Value, ref curGroup); //執行搜尋
                //將搜尋到的元素巢狀群組 加入集合
                this.mGroupContainer.Add(curGroup);
            }
            /* 依照位置幾何重排結果 */
            IEnumerable<Group> result = this.mGroupContainer.GetArrangeByPosition();
            // Notifications are switched off here so that the many moves below do not each raise
            // an event. ResetBindings then refreshes the view once.
            cfcList.RaiseCollectionChangedEvents = false;
            int j = 0;
            foreach (Group groupItem in result)
            {
                foreach (var temp in groupItem)
                {
                    /* 重新排序 */
                    int index = cfcList.IndexOf(temp);
                    // j is the next target slot, counting across all groups. For example, with
                    // groups [C,A] and [B], C moves to 0, A to 1 and B to 2.
                    cfcList.Move(index, j);
                    j++;
                }
            }
            cfcList.RaiseCollectionChangedEvents = true;
            cfcList.ResetBindings();
        }

        /// <summary>
        /// 遞迴方式搜尋物件是否具有相連物件
        /// </summary>
        private void SearchConnectGraphics(Graph<Block> graph, ref Group curGroup)
        {
            // Only the first connection of each input is followed here, while every connection of
            // each output is followed below.
            foreach (var input in graph.Obj.InputVariables)
            {
                if (input.ConnectionList.Count > 0)
                {
                    object obj = input.ConnectionList.FirstOrDefault().Parent;
                    // A connection whose parent is not a Block is skipped.
                    if (!(obj is Block connectParent))
                    {
                        continue;
                    }
                    //搜尋該集合內是否存在
                    if (this.searchList.TryGetValue(connectParent, out Graph<Block> findGraph))
                    {
                        //沒被搜尋過才會再呼叫自己
                        if (!findGraph.IsSearch)
                        {
                            // The marker is set before recursing, so a cycle of connections stops
                            // instead of looping.
                            findGraph.IsSearch = true;
                            curGroup.Add(connectParent);
                            this.SearchConnectGraphics(findGraph, ref curGroup);
                        }
                    }
                }
            }
            foreach (var iOutPut in graph.Obj.OutputVariables)
            {
                foreach (var output in iOutPut.ConnectionList)
                {
                    if (!(output.Parent is Block connectParent))
                    {
                        continue;
                    }
                    //搜尋該集合內是否存在
                    if (this.searchList.TryGetValue(connectParent, out Graph<Block> findGraph))
                    {
                        //沒被搜尋過才會再呼叫自己
                        if (!findGraph.IsSearch)
                        {
                            // The same marking rule applies on the output side, so a block reached
                            // from both sides is added to the group only once.
                            findGraph.IsSearch = true;
                            curGroup.Add(connectParent);
                            this.SearchConnectGraphics(findGraph, ref curGroup);
                        }
                    }
                }
            }
        }
    }
}
