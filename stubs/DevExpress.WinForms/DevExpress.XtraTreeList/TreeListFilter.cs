// Stand-in for DevExpress XtraTreeList: the tree list's active filter: whether it applies, and the find text.
using System;

namespace DevExpress.XtraTreeList
{
    public class TreeListFilter
    {
        bool enabled = true;
        string findText = string.Empty;

        public event EventHandler Changed;

        public bool Enabled
        {
            get { return enabled; }
            set { if (enabled == value) return; enabled = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public string FindText
        {
            get { return findText; }
            set { value = value ?? string.Empty; if (findText == value) return; findText = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }
}
