using PelreLin.DIAStudio.Quamevik.Function.Motion.ContextMenuCommand;
using System;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    /// <summary>
    /// AXIS SETTING的右鍵選單
    /// </summary>
    public class QuamevikAxisItemContextMenu : QuamevikMotionContextMenu, IDisposable
    {
        /// <summary>
        /// 軸Item
        /// </summary>
        private QuamevikAxisItem axisItem;

        /// <summary>
        /// 軸元件的Package物件
        /// </summary>
        private PelreLin.Designer.Application.Package.Axis.DevicePackageAxis axisPackage;

        /// <summary>
        /// 軸資料
        /// </summary>
        private PelreLin.Component.Motion.Axis.Model.IAxisSetting axisItemData;

        /// <summary>
        /// 是否已釋放資源
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// 刪除Axis的委派
        /// </summary>
        public Func<IQuamevikAxisItem, bool> RemoveAxisItemEvent { get; set; }

        /// <summary>
        /// 是否為可選取狀態
        /// </summary>
        private bool isEnable = true;

        /// <summary>
        /// 初始化 QuamevikAxisItemContextMenu. 的新執行個體。
        /// </summary>
        /// <param name="axisPackage"></param>
        /// <param name="axisItem">The axis item.</param>
        public QuamevikAxisItemContextMenu(PelreLin.Designer.Application.Package.Axis.DevicePackageAxis axisPackage, QuamevikAxisItem axisItem)
        {
            // axisItem must not be null. AxisItemData is read once here, so the menu keeps the
            // data object it had at construction.
            this.axisItem = axisItem;
            this.axisItemData = axisItem.AxisItemData;
            this.axisPackage = axisPackage;
        }

        #region IDisposable成員
        /// <summary>
        /// 內部釋放物件資源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // No resources are held, so disposing only sets the flag.
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// 主釋放物件資源
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 Dispose(bool disposing) 多載中
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Override

        /// <summary>
        /// 刪除功能
        /// </summary>
        public override void Delete()
        {
            // Does nothing when no handler is attached, and the handler's result is ignored.
            if (RemoveAxisItemEvent != null)
            {
                RemoveAxisItemEvent(this.axisItem);
            }
        }

        /// <summary>
        /// 刪除功能是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanDelete()
        {
            // Delete, Export, Import and ShowProperty are gated by isEnable, which starts true.
            // Copy, Cut, Paste, Undo and Redo always report false.
            return isEnable;
        }

        /// <summary>
        /// 複製功能
        /// </summary>
        public override void Copy()
        {
        }

        /// <summary>
        /// 複製功能是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanCopy()
        {
            return false;
        }

        /// <summary>
        /// 剪下功能
        /// </summary>
        public override void Cut()
        {
        }

        /// <summary>
        /// 剪下是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanCut()
        {
            return false;
        }

        /// <summary>
        /// 貼上功能
        /// </summary>
        public override void Paste()
        {
        }

        /// <summary>
        /// 貼上是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanPaste()
        {
            return false;
        }

        /// <summary>
        /// 匯出
        /// </summary>
        public override void Export()
        {
        }

        /// <summary>
        /// 匯出是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanExport()
        {
            return isEnable;
        }

        /// <summary>
        /// 匯入
        /// </summary>
        public override void Import()
        {
        }

        /// <summary>
        /// 匯入是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanImport()
        {
            return isEnable;
        }

        /// <summary>
        /// 顯示屬性功能
        /// </summary>
        public override void ShowProperty()
        {
            // ShowProperty does not check isEnable itself; only CanShowProperty applies that gate.
            this.axisPackage.ShowPropertiesDialogOnAxisSettingNode(this.axisItemData);

        }

        /// <summary>
        /// 顯示屬性功能可用性
        /// </summary>
        /// <returns></returns>
        public override bool CanShowProperty()
        {
            return isEnable;
        }

        /// <summary>
        /// 還原功能
        /// </summary>
        public override void Undo()
        {
        }

        /// <summary>
        /// 還原是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanUndo()
        {
            return false;
        }

        /// <summary>
        /// 重作功能
        /// </summary>
        public override void Redo()
        {
        }

        /// <summary>
        /// 重作是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanRedo()
        {
            return false;
        }

        /// <summary>
        /// 啟用功能
        /// </summary>
        public override void Enable()
        {
            // Enable and Disable only flip isEnable, which the Can* checks for delete, export,
            // import and properties read.
            this.isEnable = true;
        }

        /// <summary>
        /// 停用功能
        /// </summary>
        public override void Disable()
        {
            this.isEnable = false;
        }

        #endregion
    }
}
