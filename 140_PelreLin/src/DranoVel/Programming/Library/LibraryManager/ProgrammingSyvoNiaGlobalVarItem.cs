/*
 * Wraps a global variable worksheet as a leaf in the library tree. It shows the worksheet's Name,
 * writes renames back to the worksheet, and re-raises key presses as KeyDownEvent with the item
 * itself.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using System;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class ProgrammingSyvoNiaGlobalVarItem : PLCLibraryItem
    {
        private GlobalVarWorkSheet varWorkSheet;
        /// <summary>
        /// The worksheet must not be null, because its Name is read here for the initial display
        /// name.
        /// </summary>
        public ProgrammingSyvoNiaGlobalVarItem(GlobalVarWorkSheet varWorkSheet)
        {
            this.varWorkSheet = varWorkSheet;
            this.SetDisplayName(varWorkSheet.Name);
            // Assignment replaces, rather than adds to, the handler stored in the base KeyDown.
            this.KeyDown = this.KeyDownHandler;
        }

        public GlobalVarWorkSheet VarWorkSheet
        {
            get
            {
                return varWorkSheet;
            }
        }

        /// <summary>
        ///於Rename按下Enter時，重新refresh display name。
        /// </summary>
        public override string EditName
        {
            get { return varWorkSheet.Name; }
            set
            {
                varWorkSheet.Name = value;
                SetDisplayName(this.EditName);
            }
        }
        private void SetDisplayName(string name)
        {
            this.DisplayName = name;
        }
        /// <summary>
        /// 向上層事件root更新KeyDown事件
        /// </summary>
        /// <param name="key"></param>
        private void KeyDownHandler(System.Windows.Input.Key key)
        {
            // With no subscriber the key press is dropped; a parent only hears it if it subscribed
            // to this item's own event type.
            if (KeyDownEvent != null)
                KeyDownEvent(this, key);
        }
        /// <summary>
        /// 綁定在library-item-keydown事件上
        /// </summary>
        public event Action<ProgrammingSyvoNiaGlobalVarItem, System.Windows.Input.Key> KeyDownEvent;
    }
}
