/*
 * Wraps a data type as a leaf in the library tree. Its display name and renames both go through
 * the wrapped object's Name. Key presses on the node are re-raised through KeyDownEvent together
 * with the item itself.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using System;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class ProgrammingSyvoNiaDutItem : PLCLibraryItem
    {
        private PelreLin.DranoVel.Tag.DataType dut;
        /// <summary>
        /// The data type must not be null, because its Name is read at once for the initial display
        /// name.
        /// </summary>
        public ProgrammingSyvoNiaDutItem(PelreLin.DranoVel.Tag.DataType dut)
        {
            this.dut = dut;
            this.SetDisplayName(dut.Name);
            // Assigned, not added, so it replaces any handler already stored in the base KeyDown.
            this.KeyDown = this.KeyDownHandler;
        }
        public ProgrammingProject programmingProject { get; set; }
        /// <summary>
        /// For SyvoNia DUT
        /// </summary>
        public PelreLin.DranoVel.Tag.DataType Dut
        {
            get 
            {
                return dut;
            }
        }
        /// <summary>
        ///於Rename按下Enter時，重新refresh display name。
        /// </summary>
        public override string EditName
        {
            get { return dut.Name; }
            set
            {
                dut.Name = value;
                // Reads the name back through the getter, so the display shows whatever the data
                // type kept after the assignment.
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
        public event Action<ProgrammingSyvoNiaDutItem, System.Windows.Input.Key> KeyDownEvent;
    }
}
