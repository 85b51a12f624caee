using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig.GUI
{
    /// <summary>
    /// DS 機種設定 ToolBar View 的 UserController
    /// </summary>
    public partial class VfdCardSettingToolBarView : UserControl, IDisposable
    {
        /// <summary>
        /// 控制 View 顯示內容
        /// </summary>
        private VfdCardSettingToolBarViewModel vm;

        /// <summary>
        /// DS 機種設定 ToolBar View
        /// </summary>
        /// <param name="cardManager">The card manager</param>
        public VfdCardSettingToolBarView(VfdHWCardManager cardManager)
        {
            // The view model is created and set as DataContext before InitializeComponent, so the
            // XAML bindings resolve against it from the first load.
            vm = new VfdCardSettingToolBarViewModel(cardManager);
            DataContext = vm;
            InitializeComponent();
        }

        /// <summary>
        /// Event listener - 當工具列按鈕被點選時觸發
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DevExpress.Xpf.Bars.ItemClickEventArgs"/> instance containing the event data.</param>
        private void BarButtonItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {

        }

        #region IDisposable Support

        /// <summary>
        /// 此程式碼加入正確的實作以進行處置模式。
        /// </summary>
        /// <param name="disposing">true 表示會處置受控狀態 (受控物件)。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing, so the view model is disposed at most once.
            if (!disposedValue)
            {
                if (null != vm)
                {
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
        /// There is no finalizer, so Dispose(bool) is only ever reached with true.
        /// </summary>
        private bool disposedValue = false;

    }
}
