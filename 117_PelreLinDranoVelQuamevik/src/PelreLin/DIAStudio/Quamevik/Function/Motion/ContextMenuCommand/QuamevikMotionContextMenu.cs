using PelreLin.DranoVel.CommonComponentAdapter;

namespace PelreLin.DIAStudio.Quamevik.Function.Motion.ContextMenuCommand
{
    /// <summary>
    /// Base for motion context menus: every Can* query returns false and every action is a no-op,
    /// so a subclass enables a menu action only by overriding both its Can* method and the action
    /// itself.
    /// </summary>
    public class QuamevikMotionContextMenu:IContextMenu,IEdit
    {
        /// <summary>
        /// Starts false, so a new instance reports CanEnable true and CanDisable false until Enable
        /// is called.
        /// </summary>
        private bool isEnable;

        #region IContextMenu; 操作菜单訊息

        /// <summary>
        /// 新增
        /// </summary>
        public virtual void Add()
        {
        }
        /// <summary>
        /// 是否可以使用新增
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanAdd()
        {
            // Default for all Can* members below; an override of Add without this override still
            // leaves the action unavailable.
            return false;
        }
        /// <summary>
        /// 複制
        /// </summary>
        public virtual void Copy()
        {
        }
        /// <summary>
        /// 是否可以使用複制
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanCopy()
        {
            return false;
        }
        /// <summary>
        /// 剪下
        /// </summary>
        public virtual void Cut()
        {
        }
        /// <summary>
        /// 是否可以使用剪下
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanCut()
        {
            return false;
        }
        /// <summary>
        /// 删除
        /// </summary>
        public virtual void Delete()
        {
        }
        /// <summary>
        /// 是否可以使用删除
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanDelete()
        {
            return false;
        }
        /// <summary>
        /// 导出
        /// </summary>
        public virtual void Export()
        {
        }
        /// <summary>
        /// 是否可以使用导出
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanExport()
        {
            return false;
        }
        /// <summary>
        /// 导入
        /// </summary>
        public virtual void Import()
        {
        }
        /// <summary>
        /// 是否可以使用导入
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanImport()
        {
            return false;
        }
        /// <summary>
        /// 粘贴
        /// </summary>
        public virtual void Paste()
        {
        }
        /// <summary>
        /// 是否可以使用粘贴
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanPaste()
        {
            return false;
        }
        /// <summary>
        /// 重做
        /// </summary>
        public virtual void Redo()
        {
        }
        /// <summary>
        /// 是否可以使用重做
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanRedo()
        {
            return false;
        }
        /// <summary>
        /// 属性
        /// </summary>
        public virtual void ShowProperty()
        {
        }
        /// <summary>
        /// 是否可以使用属性
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanShowProperty()
        {
            return false;
        }
        /// <summary>
        /// 撤销
        /// </summary>
        public virtual void Undo()
        {
        }
        /// <summary>
        /// 是否可以使用撤销
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanUndo()
        {
            return false;
        }


        #endregion IContextMenu Members

        #region IEdit Members

        /// <summary>
        /// 启用
        /// </summary>
        public virtual void Enable()
        {
            // Enable and Disable only flip this flag; CanEnable and CanDisable are always
            // opposites of each other.
            isEnable = true;
        }
        /// <summary>
        /// 是否可以使用启用
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanEnable()
        {
            // Enabling is offered only while disabled, so calling Enable twice leaves the state
            // unchanged but the second call is not offered.
            return !this.isEnable;
        }
        /// <summary>
        /// 禁止
        /// </summary>
        public virtual void Disable()
        {
            isEnable = false;
        }
        /// <summary>
        /// 是否可以使用禁止
        /// </summary>
        /// <returns>TRUE/FALSE:可以/不可以</returns>
        public virtual bool CanDisable()
        {
            // Disabling is offered only after Enable, so the two actions alternate.
            return this.isEnable;
        }

        #endregion IEdit Members
    }
}
