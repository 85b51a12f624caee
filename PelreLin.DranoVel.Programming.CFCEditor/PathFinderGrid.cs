using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.RoutingManager
{
    /// <summary>
    /// One cell of the routing map: its place, its mark (open/closed/line/blocked), its A* costs and
    /// the heading it was reached with.
    /// </summary>
    public class Grid
    {
        public int x;
        public int y;
        public int value;
        public int Gcost;
        public int Fcost;
        public int direction;
        public Grid parent;
    }

    /// <summary>
    /// Open list of the path finder: a min-heap on Fcost. Cells in it carry the open value;
    /// a popped cell carries the open value + 1 (closed).
    /// </summary>
    public class Heap
    {
        private readonly List<Grid> items;
        private int openValue;

        public Heap(int capacity)
        {
            items = new List<Grid>(capacity);
        }

        public void Clear()
        {
            items.Clear();
        }

        public void SetOpenValue(int value)
        {
            openValue = value;
        }

        public bool IsNotEmpty()
        {
            return items.Count > 0;
        }

        public void Insert(ref Grid grid)
        {
            grid.value = openValue;
            items.Add(grid);
            SiftUp(items.Count - 1);
        }

        /// <summary>Restores the order after the cell's Fcost fell.</summary>
        public void Adjust(ref Grid grid)
        {
            int i = items.IndexOf(grid);
            if (i >= 0)
            {
                SiftUp(i);
            }
        }

        public Grid PopMin()
        {
            Grid min = items[0];
            int last = items.Count - 1;
            items[0] = items[last];
            items.RemoveAt(last);
            int i = 0;
            while (true)
            {
                int l = 2 * i + 1, r = l + 1, m = i;
                if (l < items.Count && items[l].Fcost < items[m].Fcost) m = l;
                if (r < items.Count && items[r].Fcost < items[m].Fcost) m = r;
                if (m == i) break;
                Swap(i, m);
                i = m;
            }
            min.value = openValue + 1;
            return min;
        }

        private void SiftUp(int i)
        {
            while (i > 0)
            {
                int p = (i - 1) / 2;
                if (items[p].Fcost <= items[i].Fcost) break;
                Swap(i, p);
                i = p;
            }
        }

        private void Swap(int a, int b)
        {
            Grid t = items[a];
            items[a] = items[b];
            items[b] = t;
        }
    }
}
