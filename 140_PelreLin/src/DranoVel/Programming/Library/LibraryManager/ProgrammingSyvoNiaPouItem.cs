/*
 * Wraps a POU as a leaf in the library tree; its display name follows the POU's Name and renames
 * write through to the POU. Key presses are re-raised as KeyDownEvent, which FolderItem and
 * ProgrammingSyvoNiaProjectItem subscribe to when the item is added under them.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using System;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class ProgrammingSyvoNiaPouItem : PLCLibraryItem
    {
        private POU pou;
        /// <summary>
        /// The POU must not be null; its Name is read immediately.
        /// </summary>
        public ProgrammingSyvoNiaPouItem(POU pou)
        {
            this.pou = pou;
            this.SetDisplayName(pou.Name );
            this.KeyDown = this.KeyDownHandler;
        }
        public POU Pou
        {
            get { return pou; }
        }
        /// <summary>
        ///於Rename按下Enter時，重新refresh display name。
        /// </summary>
        public override string EditName
        {
            get { return pou.Name; }
            set {
                pou.Name = value;
                // The display is refreshed from the getter, so it matches the name the POU holds
                // after the assignment.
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
            if(KeyDownEvent != null)
                KeyDownEvent(this, key);
        }
        /// <summary>
        /// 綁定在library-item-keydown事件上
        /// </summary>
        public event Action<ProgrammingSyvoNiaPouItem, System.Windows.Input.Key> KeyDownEvent;
    }
}
