/*
 * Provides shared tree-list cell handlers for setting-row controls, each handler asking a view
 * controller about the cell's data record and column. A subclass supplies the tree list by
 * overriding ___treeList, assigns _viewController, and wires these handlers to the tree list's
 * events. Color answers come back as CellForeColor/CellBackColor values and are turned into skin
 * colors here. Editing is gated twice: cells that are not selectable never open an editor, and
 * cells that are selectable but not editable open one that is tinted and has no visible caret.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.Utils;
using DevExpress.XtraTreeList;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.DataExchange.Table.Setting.Row {
    internal class CommonParameter : XtraUserControl {
        /// <summary>
        /// Never assigned in this class: a subclass must set it before the tree list raises any
        /// event wired to these handlers, because each handler calls it without a null check.
        /// </summary>
        protected CommonParameter_ViewController _viewController;

        /// <summary>
        /// Null in this base class. The editor handlers compare the sender against it, so they act
        /// only for the subclass's own tree list.
        /// </summary>
        protected virtual TreeList ___treeList => null;

        /// <summary>
        /// Win32 call that hides the blinking text caret of the given window, used on editors that
        /// should look read-only.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);

        protected void Common_TreeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e) {
            // The controller may return null for either color, and a null leaves that part of the
            // cell's appearance unchanged.
            _viewController.GetCellColor(___treeList.GetDataRecordByNode(e.Node),
                e.Column.FieldName,
                out CellForeColor? cellForeColor,
                out CellBackColor? cellBackColor);
            Color? fore = GetColorFromEnum(cellForeColor);
            if (fore.HasValue) e.Appearance.ForeColor = fore.Value;
            Color? back = GetColorFromEnum(cellBackColor);
            if (back.HasValue) e.Appearance.BackColor = back.Value;
        }

        protected void Common_TreeList_ShowingEditor(object sender, CancelEventArgs e) {
            TreeList tl=(sender as TreeList);
            if (tl!=___treeList) return;

            // Cancelling keeps the editor from opening at all, so the cell's text cannot be
            // selected or copied.
            if (!_viewController.IsCellContentSelectable(tl.GetDataRecordByNode(tl.FocusedNode), tl.FocusedColumn.FieldName)) e.Cancel = true;
        }

        protected void Common_TreeList_ShownEditor(object sender, EventArgs e) {
            TreeList tl = (sender as TreeList);
            if (tl != ___treeList) return;

            var record = tl.GetDataRecordByNode(tl.FocusedNode);
            // A cell can be selectable without being editable, so the editor still opens here and
            // is then dressed to look read-only.
            if (!_viewController.IsCellEditable(record,tl.FocusedColumn.FieldName)) {//如果是false
                if(tl.ActiveEditor is TextEdit input) {//而且是起始資訊可以調色
                    _viewController.GetCellColor(record,
                        tl.FocusedColumn.FieldName,
                        out _,
                        out var back);
                    Color? backColor = GetColorFromEnum(back);
                    if (backColor.HasValue) input.BackColor = backColor.Value;
                    // MaskBox is the inner text box of the TextEdit, so hiding the caret on its
                    // handle removes the cursor while selection still works.
                    HideCaret(input.MaskBox.Handle);
                }
            }
        }

        /// <summary>
        /// Only Edited maps to a color; None, null and any other value return null so the caller
        /// keeps its default.
        /// </summary>
        protected Color? GetColorFromEnum(CellForeColor? c) {
            if(!c.HasValue) return null;
            if (c.HasValue) {
                switch (c.Value) {
                    case CellForeColor.Edited:return AutoColorDefine.FromSkin.HAS_EDITED;
                    case CellForeColor.None:
                    default:return null;
                }
            }
            return null;
        }

        /// <summary>
        /// LeafEnabled and any value without a case return null, keeping the default back color.
        /// </summary>
        protected Color? GetColorFromEnum(CellBackColor? c) {
            if (!c.HasValue) return null;
            if (c.HasValue) {
                switch (c.Value) {
                    case CellBackColor.Heading1:return AutoColorDefine.FromSkin.TREE_HEADING1_BACK;
                    case CellBackColor.LeafDisabled:return AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                    case CellBackColor.LeafEnabled:return null;
                    case CellBackColor.LeafDisabledButInteractive:return AutoColorDefine.FromSkin.PROGRESS_BAR_START;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies to every selected node, whatever the controller reports for the cell.
        /// </summary>
        protected void Common_TreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e) {
            //暫時跟選取顯示共用
            if (e.Node.Selected) e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
        }
    }
}
