using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig.GUI
{
    /// <summary>
    /// DS 機種設定 ToolBar View 的 ViewModel
    /// </summary>
    /// <seealso cref="PelreLin.DranoVel.UIFramework.Modules.Layout.DocumentPanelViewModel" />
    /// <seealso cref="System.IDisposable" />
    public class VfdCardSettingToolBarViewModel : DocumentPanelViewModel, IDisposable
    {
        /// <summary>
        /// 通訊卡管理員
        /// </summary>
        private VfdHWCardManager vfdCardManager = null;

        /// <summary>
        /// The ioscan command
        /// </summary>
        private ICommand ioScanCommand;

        /// <summary>
        /// Gets the io scan command.
        /// </summary>
        /// <value>
        /// The io scan command.
        /// </value>
        public ICommand IOScanCommand
        { get { return ioScanCommand ?? (ioScanCommand = DelegateCommandFactory.Create(IOScan, CanIOScanCommadExecute)); } }

        /// <summary>
        /// DS 機種設定 ToolBar View 的 View Model
        /// </summary>
        /// <param name="cardManager">The card manager</param>
        public VfdCardSettingToolBarViewModel(VfdHWCardManager cardManager)
        {
            // The card settings panel passes this same manager in. This class only drops its
            // reference on dispose and never disposes the manager.
            vfdCardManager = cardManager;
        }

        /// <summary>
        /// Executes on execute broadcast command.
        /// </summary>
        protected void IOScan()
        {
            // Needs the manager. After Dispose the field is null, so the command must not run once
            // this view model is disposed.
            vfdCardManager.IOScan();
        }

        /// <summary>
        /// manager function of command controling.
        /// Determinate command can execute .
        /// </summary>
        /// <returns>true is can execute, else is not</returns>
        protected bool CanIOScanCommadExecute()
        {
            // Enable state comes straight from the manager. This also needs the manager to be
            // non-null.
            return vfdCardManager.CanIOScanCommadExecute();
        }

        #region IDisposable Support

        /// <summary>
        /// 此程式碼加入正確的實作以進行處置模式
        /// </summary>
        /// <param name="disposing">true 表示會處置受控狀態 (受控物件)。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // Close runs before the manager reference is dropped.
                Close();

                if(null != vfdCardManager)
                {
                    vfdCardManager = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// This code added to implement Dispose pattern.
        /// </summary>
        ~VfdCardSettingToolBarViewModel()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing)。
            Dispose(false);
        }

        /// <summary>
        /// 加入此程式碼的目的在正確實作處置模式
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing)。
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Dispose() does not suppress finalization, so the finalizer still runs later. This flag
        /// makes that second Dispose(false) call do nothing.
        /// </summary>
        private bool disposedValue = false;

    }
}
