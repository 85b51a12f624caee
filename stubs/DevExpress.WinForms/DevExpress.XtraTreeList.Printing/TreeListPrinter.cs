// Stand-in for DevExpress XtraTreeList.Printing: the tree list's printing; nothing in the code prints, so it holds nothing.
using System;

namespace DevExpress.XtraTreeList.Printing
{
    public class TreeListPrinter : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
