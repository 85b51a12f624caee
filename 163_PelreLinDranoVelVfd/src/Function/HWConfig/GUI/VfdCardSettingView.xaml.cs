using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using DevExpress.Xpf.Core;
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig.GUI
{
    /// <summary>
    /// DS 機種設定 View 的 UserController
    /// </summary>
    public partial class VfdCardSettingView : UserControl, IDisposable
    {
        /// <summary>
        /// 控制 View 顯示內容
        /// </summary>
        private VfdCardSettingViewModel vm;

        /// <summary>
        /// DS 機種設定 View 的 UserController 的建構子
        /// </summary>
        public VfdCardSettingView(VfdHWCardManager cardManager)
        {
            // Here the XAML loads first and DataContext is set afterwards. Bindings re-evaluate
            // when DataContext is assigned.
            InitializeComponent();
            vm = new VfdCardSettingViewModel(cardManager);
            DataContext = vm;
        }

        #region IDisposable Support

        /// <summary>
        /// 此程式碼加入正確的實作以進行處置模式。
        /// </summary>
        /// <param name="disposing">true 表示會處置受控狀態 (受控物件)。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (null != vm)
                {
                    // The view owns the view model it created. It disposes it once, guarded by
                    // disposedValue.
                    vm.Dispose();
                    vm = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// 處置復原管理員控制項
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// No finalizer exists, so only Dispose() reaches Dispose(bool).
        /// </summary>
        private bool disposedValue = false;
    }
}
