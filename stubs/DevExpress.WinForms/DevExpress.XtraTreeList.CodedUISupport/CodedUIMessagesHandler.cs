// Stand-in for DevExpress XtraTreeList.CodedUISupport: answers UI-test tool messages; no such tool talks to the stand-in, so nothing is answered.
using System.Windows.Forms;

namespace DevExpress.XtraTreeList.CodedUISupport
{
    public static class CodedUIMessagesHandler
    {
        public static void ProcessCodedUIMessage(ref Message m, TreeList treeList)
        {
        }
    }
}
