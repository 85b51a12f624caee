/*
 * Tree node contract with setters only, for the paste check, the paste action and the copy action.
 */
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.TreeNode
{
    public interface IProgramTreeNode
    {
        Func<bool> CanPaste { set; }

        Action PasteAction { set; }

        Action CopyAction { set;  }
    }
}
