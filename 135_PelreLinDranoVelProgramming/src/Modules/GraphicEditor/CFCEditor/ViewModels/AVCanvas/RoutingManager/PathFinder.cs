/*
 * Routes wires across a grid of cells with an A*-style search over a min-heap, where each cell's
 * value tells the search how to treat it: the current search's marks (below 50000), a finished
 * line's mark (50000 and up) or blocked (65534 and up). GetPath runs a short probe from the end
 * point toward the start, then a full search from the start; on arrival it walks back along the
 * direction each cell was entered by, writes corner points into ansLines and stamps the route with
 * a new line mark while recording its cells. GetBranch seeds the search with those recorded trunk
 * cells at zero cost, so a branch leaves the trunk wherever that is cheapest, and reports the
 * junction through a callback. The map, heap and mark counters are shared across calls, so
 * GetBranch depends on the cells recorded by an earlier successful search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.RoutingManager
{
    /// <summary>
    /// Each instance owns one map for its whole life, and line marks and visited marks left by
    /// earlier calls shape later searches.
    /// </summary>
    public class PathFinder
    {
        #region 对象参数
        private int mapWidth;                               //地图x长度
        private int mapHeight;                              //地图y长度
        private Grid[,] map;                                //地图
        private Heap openList;                              //估价值小顶堆
        /// <summary>
        /// Advances by 2 per search, so a search uses the pair openValue and openValue + 1, and
        /// marks left by earlier searches no longer match.
        /// </summary>
        private ushort openValue;                           //开启列表标记
        /// <summary>
        /// Mark given to the next route stamped on the map; it grows by one per successful full
        /// search, so each route carries its own value at 50000 or above.
        /// </summary>
        private ushort finishedLine;                        //成品线标记
        /// <summary>
        /// Cells stamped during backtracking; GetPath clears it, but GetBranch adds to it, so later
        /// branches can also start from earlier branches.
        /// </summary>
        List<Grid> m_MainPathGrids = new List<Grid>();      //主干线所经过的网格，在没有成功之前，这个列表一直都是空的
        /// <summary>
        /// Mark of the last stamped route; GetBranch writes it back onto every recorded cell.
        /// </summary>
        private uint m_MainLineValue = 0;                   //主干线的标记值
        #endregion
        #region 常量
        /// <summary>
        /// Index pairs are opposites when they sum to 3 (0 with 3, 1 with 2), which the search uses
        /// to forbid stepping straight back.
        /// </summary>
        private int[] xDirection = { -1, 0, 0, 1 };         //x坐标偏移量，得到邻接顶点
        private int[] yDirection = { 0, -1, 1, 0 };         //y坐标偏移量
        private const int BASIC_COST = 120;                 //基本代价
        private const int CROSS_COST = 122;                 //格线交叉代价
        /// <summary>
        /// H is 128 per unit of Manhattan distance, e.g. a cell 3 columns and 4 rows from the
        /// target gets H = 128 * 7 = 896.
        /// </summary>
        private const int H_BASIC_COST = 128;               //计算H值的基本代价
        private const int CORNER_COST = 100;                //拐弯代价
        private const int BEHIND_PIN_COST = 110;            //经过符号排引脚后处时布线的代价
        /// <summary>
        /// A probe stops after 9 expansions, because steps is incremented before the limit test.
        /// </summary>
        private const int SIMPLE_GIRDS_LIMIT = 10;          //一键成路第一次寻路的限度
        private const int SEARCH_GRIDS_LIMIT = 1000;        //寻路时，最多搜索的格子数量
        /// <summary>
        /// Cell where the last backtrack met a zero-G cell; X = -999999 means none found yet.
        /// </summary>
        private Point m_DotPoint = new Point(0, 0);         //打点坐标，线段的起点
        #endregion

        //构造函数
        public PathFinder(int width, int height)
        {
            this.mapWidth = width;
            this.mapHeight = height;
            // Sized to the cell count plus 2, enough for every cell to be queued at once.
            this.openList = new Heap(mapWidth * mapHeight + 2);
            this.openValue = 0;
            // Line marks start at 50000, above every possible openValue, so the two ranges never
            // meet.
            this.finishedLine = 50000;
            //生成地图
            this.map = new Grid[mapWidth, mapHeight];
            for (ushort x = 0; x < mapWidth; x++)
            {
                for (ushort y = 0; y < mapHeight; y++)
                {
                    this.map[x, y] = new Grid();
                    this.map[x, y].x = x;
                    this.map[x, y].y = y;
                    this.map[x, y].value = 0;
                    // The 65534 border ring keeps neighbor lookups at x ± 1 and y ± 1 inside the
                    // array for any interior cell.
                    if (x == 0 || x == mapWidth - 1 || y == 0 || y == mapHeight - 1)
                    {
                        //最外侧的一圈OOB
                        this.map[x, y].value = 65534;
                    }
                }
            }

        }

        public Grid[,] GetMapArray()
        {
            return this.map;
        }
        /// <summary>
        /// 方法说明：①寻路方法，从beginPoint走向endPoint
        /// </summary>
        /// <param name="ansLines"></param>
        /// <param name="beginPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        public bool GetPath(ref List<Point> ansLines, ref Point beginPoint, ref Point endPoint)
        {
            // Cleared only here, so a new trunk replaces the cells GetBranch would seed from.
            m_MainPathGrids.Clear();
            //如果起点坐标超出了地图的范围或在OOB里面，返回false
            if (beginPoint.X < 1 || beginPoint.X >= mapWidth - 1 || beginPoint.Y < 1 || beginPoint.Y >= mapHeight - 1 ||
                 map[beginPoint.X, beginPoint.Y].value == 65534)
            {
                return false;
            }
            else if (endPoint.X < 1 || endPoint.X >= mapWidth - 1 || endPoint.Y < 1 || endPoint.Y >= mapHeight - 1 ||
                 map[endPoint.X, endPoint.Y].value == 65534)
            {
                return false;
            }
            //把终点放入openList，然后根据F值去拓展（获得一级障碍线）
            Grid endPointGrid = map[endPoint.X, endPoint.Y];
            endPointGrid.Gcost = 0;
            endPointGrid.Fcost = endPointGrid.Gcost + H_BASIC_COST *
                (Math.Abs(beginPoint.X - endPointGrid.x) + Math.Abs(beginPoint.Y - endPointGrid.y));
            // Direction 0 forbids the first step in direction 3 (+x), the reverse of 0.
            endPointGrid.direction = 0;
            openList.Clear();
            // Wrapping at 50000 back to 0 keeps the pair at most 49998/49999, below the line
            // marks.
            openValue += 2;
            if (openValue == 50000)
                openValue = 0;
            openList.SetOpenValue(openValue);
            openList.Insert(ref endPointGrid);
            // Probe runs from the end point toward the start; it fails only if the heap empties
            // before 9 expansions without reaching the start, and it leaves ansLines untouched.
            // Its last step marks the real end point 65535.
            bool success = AStar(ref ansLines, ref endPoint, ref beginPoint, SIMPLE_GIRDS_LIMIT);
            if (success == false)
            {
                //如果第一次寻路失败，立即返回
                return success;
            }
            //一级障碍线代表的区域是不可以占用的
            //第一次寻路成功，那么以起点为基础，再构建一个新的openList
            Grid beginPointGrid = map[beginPoint.X, beginPoint.Y];
            beginPointGrid.Gcost = 0;
            beginPointGrid.Fcost = (ushort)(beginPointGrid.Gcost + H_BASIC_COST *
                (Math.Abs(endPoint.X - beginPointGrid.x) + Math.Abs(endPoint.Y - beginPointGrid.y)));
            // Direction 3 forbids a first move in direction 0 (-x).
            beginPointGrid.direction = 3;
            openList.Clear();
            openValue += 2;
            if (openValue == 50000)
                openValue = 0;
            openList.SetOpenValue(openValue);
            openList.Insert(ref beginPointGrid);
            // Only this full search backtracks and stamps the route, because backtracking is
            // skipped when maxStep is the probe limit.
            success = AStar(ref ansLines, ref beginPoint, ref endPoint, SEARCH_GRIDS_LIMIT);
            return success;
        }


        /// <summary>
        /// 这是一个分支线的搜索方法，起点就是要单击选择的线，终点是dotPoint
        /// </summary>
        /// <param name="ansLines"></param>
        /// <param name="beginPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        public bool GetBranch(ref List<Point> ansLines, Action<Point> dotPoint, ref Point beginPoint, ref Point endPoint)
        {
            //如果起点坐标超出了地图的范围或在OOB里面，返回false
            if (beginPoint.X < 1 || beginPoint.X >= mapWidth - 1 || beginPoint.Y < 1 || beginPoint.Y >= mapHeight - 1 ||
                 map[beginPoint.X, beginPoint.Y].value == 65534)
            {
                return false;
            }
            else if (endPoint.X < 1 || endPoint.X >= mapWidth - 1 || endPoint.Y < 1 || endPoint.Y >= mapHeight - 1 ||
                 map[endPoint.X, endPoint.Y].value == 65534)
            {
                return false;
            }
            //先创建openList，OOB节点不参与计算
            openList.Clear();
            openValue += 2;
            if (openValue == 50000)
                openValue = 0;
            // No starting cell is inserted here; the seeds are the recorded trunk cells, so with
            // none recorded the heap is empty and the search fails at once.
            openList.SetOpenValue(openValue);
            //先把主干线跑过的区域压入openList
            for (int i = 0; i < m_MainPathGrids.Count; i++)
            {
                Grid grid = m_MainPathGrids[i];
                // Zero G lets the backtrack recognize any trunk cell as the junction and stop
                // there.
                grid.Gcost = 0;
                grid.Fcost = grid.Gcost + H_BASIC_COST *
                    (Math.Abs(endPoint.X - grid.x) + Math.Abs(endPoint.Y - grid.y));
                openList.Insert(ref grid);
            }
            //打点
            map[beginPoint.X, beginPoint.Y].value = openValue + 1;
            bool success = AStar(ref ansLines, ref beginPoint, ref endPoint, SEARCH_GRIDS_LIMIT);
            // Called whatever the result; m_DotPoint holds the junction found by the last
            // successful backtrack.
            dotPoint(m_DotPoint);
            for (int i = 0; i < m_MainPathGrids.Count; i++)
            {
                // Writes the trunk's mark back onto every recorded cell, whatever the search left
                // in it. After a successful branch, m_MainLineValue is the branch's new mark, so
                // trunk and branch end up sharing one value.
                m_MainPathGrids[i].value = (int)m_MainLineValue;
            }
            return success;
        }

        /// <summary>
        /// 主干线路由
        /// </summary>
        /// <param name="ansLines"></param>
        /// <param name="beginPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="maxStep"></param>
        /// <returns></returns>
        private bool AStar(ref List<Point> ansLines, ref Point beginPoint, ref Point endPoint, uint maxStep)
        {
            //拓展一级障碍线
            bool success = false;
            int steps = 0;
            while (!success && openList.IsNotEmpty())
            {
                steps++;
                // Hitting the limit counts as success only for the probe; a full search that hits
                // 1000 returns false.
                if (steps >= maxStep)
                {
                    if (maxStep == SIMPLE_GIRDS_LIMIT)
                    {
                        success = true;
                    }
                    break;
                }
                Grid tmpGrid = openList.PopMin();
                for (int i = 0; i < 4; i++)
                {
                    // Skips the move that reverses the direction this cell was entered by.
                    if ((tmpGrid.direction + i) != 3)
                    {
                        Grid adjGrid = map[tmpGrid.x + xDirection[i], tmpGrid.y + yDirection[i]];
                        int tmp1 = BASIC_COST;
                        bool canMove = true;
                        // Tracks the value of the last line cell stepped over. A line may be
                        // crossed one cell wide at 122 extra per cell, e.g. 120 + 122 = 242 to
                        // land two cells away, but meeting the same value twice means running
                        // along the line, which is refused.
                        int OOBValue = -1;
                        //如果以前走过这个方向，那么不允许回头
                        while (adjGrid.value >= 50000)
                        {
                            //如果有经过这个节点，或者经过了已经固定下来的成品线，不允许通过
                            if (adjGrid.value == OOBValue || adjGrid.value >= 65534)
                            {
                                canMove = false;
                                break;
                            }
                            OOBValue = adjGrid.value;
                            adjGrid = map[adjGrid.x + xDirection[i], adjGrid.y + yDirection[i]];
                            tmp1 += CROSS_COST;
                        }
                        //到达终点
                        if (adjGrid.x == endPoint.X && adjGrid.y == endPoint.Y)
                        {
                            // The end test comes after the blocked check without moving adjGrid,
                            // so a 65534 or 65535 end cell is still reached.
                            if (maxStep != SIMPLE_GIRDS_LIMIT)
                            {
                                adjGrid.direction = i;
                                adjGrid.parent = tmpGrid;
                                //成品线标记
                                adjGrid.Gcost = 0;
                                ansLines.Add(endPoint);
                                // Sentinel meaning no junction yet; the backtrack loop ends at the
                                // first zero-G cell or at the start, whichever comes first.
                                m_DotPoint.X = -999999;
                                while ((adjGrid.x != beginPoint.X || adjGrid.y != beginPoint.Y) && m_DotPoint.X == -999999)
                                {
                                    // Zero-G cells are the end cell itself and the search's seeds,
                                    // so neither is stamped or recorded.
                                    if (adjGrid.Gcost != 0)
                                    {
                                        adjGrid.value = (ushort)(this.finishedLine);
                                        m_MainPathGrids.Add(adjGrid);
                                    }
                                    int newDirection = adjGrid.direction;
                                    adjGrid = map[adjGrid.x - xDirection[newDirection], adjGrid.y - yDirection[newDirection]];
                                    while (adjGrid.value >= 50000)
                                    {
                                        // Line cells this route jumped over become 65534, so later
                                        // routes can no longer cross at that point.
                                        adjGrid.value = 65534;
                                        adjGrid = map[adjGrid.x - xDirection[newDirection], adjGrid.y - yDirection[newDirection]];
                                    }
                                    //寻找打点坐标  
                                    if (m_DotPoint.X == -999999 && adjGrid.Gcost == 0)
                                    {
                                        m_DotPoint.X = (int)adjGrid.x;
                                        m_DotPoint.Y = (int)adjGrid.y;
                                    }
                                    // A point is added only where the direction changes, at the
                                    // start or at the seed cell where the backtrack stops, so
                                    // ansLines holds corners from end to start, not every cell.
                                    if (adjGrid.direction != newDirection || (adjGrid.x == beginPoint.X && adjGrid.y == beginPoint.Y) || adjGrid.Gcost == 0)
                                    {
                                        ansLines.Add(new Point((int)adjGrid.x, (int)adjGrid.y));
                                    }
                                }
                                // Only a full search that reached its end point gets here, so
                                // failed searches do not use up a mark.
                                m_MainLineValue = (uint)this.finishedLine;
                                this.finishedLine += 1;
                            }
                            success = true;
                            break;
                        }
                        if (canMove == true)
                        {
                            //拐弯代价
                            if (i != tmpGrid.direction)
                            {
                                tmp1 += CORNER_COST;
                            }
                            //在左边的符号排引脚后处布线时，的拐弯代价
                            if (i == 3 && adjGrid.y != endPoint.Y)
                            {
                                // On a +x move away from the end row, 110 is added when the three
                                // cells in the next column (rows y - 1 to y + 1) all hold 65535.
                                if (map[adjGrid.x + 1, adjGrid.y].value == 65535 &&
                                 map[adjGrid.x + 1, adjGrid.y - 1].value == 65535 && map[adjGrid.x + 1, adjGrid.y + 1].value == 65535)
                                {
                                    tmp1 += BEHIND_PIN_COST;
                                }
                            }
                            //更新F值，G值
                            int tmp2 = tmpGrid.Gcost + tmp1;
                            int tmp3 = tmp2 + H_BASIC_COST *
                               (Math.Abs(endPoint.X - adjGrid.x) + Math.Abs(endPoint.Y - adjGrid.y));
                            // && binds before ||: a cell carrying neither of this search's marks
                            // is always taken, while a marked cell is updated only if the new F is
                            // lower.
                            if (adjGrid.value != openValue && adjGrid.value != openValue + 1 || tmp3 < adjGrid.Fcost)
                            {
                                adjGrid.Gcost = (ushort)tmp2;
                                adjGrid.Fcost = (ushort)tmp3;
                                adjGrid.direction = i;
                                adjGrid.parent = tmpGrid;
                                // A cell carrying the first mark gets its heap position adjusted,
                                // and any other cell is inserted again.
                                if (adjGrid.value == openValue)
                                {
                                    openList.Adjust(ref adjGrid);
                                }
                                else
                                {
                                    openList.Insert(ref adjGrid);
                                }
                            }
                        }
                    }
                }
            }
            // Runs after every search, so the real end point gets 65535 after GetPath's probe and
            // the start point after each full search, and later crossings count that cell as
            // blocked.
            map[beginPoint.X, beginPoint.Y].value = 65535;
            return success;
        }
    }
}
