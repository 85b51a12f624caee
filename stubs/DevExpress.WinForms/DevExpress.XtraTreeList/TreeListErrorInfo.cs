// Stand-in for DevExpress XtraTreeList: the cell errors of the tree list; nothing in the code sets one, so the stand-in holds none.
using System;

namespace DevExpress.XtraTreeList
{
    public class TreeListErrorInfo
    {
        public event EventHandler Changed;

        public void ClearErrors()
        {
        }
    }
}
