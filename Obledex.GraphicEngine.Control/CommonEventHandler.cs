using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.Control
{
    /// <summary>
    /// Handlers the editors of the graphic engines share.
    /// </summary>
    public static class CommonEventHandler
    {
        /// <summary>
        /// Shows the standard commands of an editor's context menu (undo, cut, copy, paste, delete,
        /// select all) in the program's language.
        /// </summary>
        public static void Object_BeforeShowMenu(object sender, BeforeShowMenuEventArgs e)
        {
            if (e?.Menu == null)
            {
                return;
            }

            foreach (DXMenuItem item in e.Menu.Items)
            {
                string caption = item.Caption?.Replace("&", string.Empty).Trim();
                switch (caption)
                {
                    case "Undo":
                        item.Caption = ResourceProgramminigEditor.Undo;
                        break;
                    case "Cut":
                        item.Caption = ResourceProgramminigEditor.Cut;
                        break;
                    case "Copy":
                        item.Caption = ResourceProgramminigEditor.Copy;
                        break;
                    case "Paste":
                        item.Caption = ResourceProgramminigEditor.Paste;
                        break;
                    case "Delete":
                        item.Caption = ResourceProgramminigEditor.Delete;
                        break;
                    case "Select All":
                        item.Caption = ResourceProgramminigEditor.SelectAll;
                        break;
                }
            }
        }
    }
}
