/*
 * Reveals and then runs an upload-configurations command on a bar button through a click sequence:
 * four clicks inside the time window are counted, the fifth shows and enables the button, and
 * later clicks upload through the view model or report an error. The click count and stopwatch
 * live in fields shared across clicks. Dispose releases the toolbar and parameter view.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    /// <summary>
    /// VfdParameterSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class VfdParameterSettingView : UserControl, IDisposable
    {
        /// <summary>
        /// The fifth click (count equal to this value) reveals the button, and every click after it
        /// attempts the upload.
        /// </summary>
        private readonly int UploadConfigAvailiableCount = 4;
        /// <summary>
        /// The counting window in milliseconds, measured from the first click or from the last
        /// restart.
        /// </summary>
        private readonly int UploadConfigAvailiableMiliSecond = 5000;
        public VfdParameterSettingView()
        {
            this.InitializeComponent();
            this.stopwatch = new Stopwatch();
            this.errorListManager = UIFrameworkManager.ErrorListManager;
        }

        /// <summary>
        /// Climbs from 0 to 4 by plain clicks, becomes 5 on the reveal click, and after that is
        /// never reset or increased again.
        /// </summary>
        private int ClickCount = 0;
        private Stopwatch stopwatch;
        private IErrorListManager errorListManager;

        #region IDisposable

        private bool disposedValue = false;
        /// <summary>
        /// Only a call with disposing set to true releases the controls, and only the first such
        /// call does so.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                // Setting each control to null after disposing it makes a later call skip it.
                if (this.ParameterCustomToolbar != null)
                {
                    this.ParameterCustomToolbar.Dispose();
                    this.ParameterCustomToolbar = null;
                }
                if (this.ParameterView != null)
                {
                    this.ParameterView.Dispose();
                    this.ParameterView = null;
                }
                disposedValue = true;
            }
        }

        ~VfdParameterSettingView()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }

        #endregion

        #region IDisposable Support
        // 加入此程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion

        private void BarButtonItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Start has no effect while the stopwatch is already running, so elapsed time keeps
            // counting from the first click.
            this.stopwatch.Start();
            if (this.stopwatch.ElapsedMilliseconds > UploadConfigAvailiableMiliSecond && ClickCount < UploadConfigAvailiableCount)
            {
                this.stopwatch.Restart();
                ClickCount = 0;
            }
            if (this.DataContext is VfdParameterSettingViewModel)
            {
                var vm = this.DataContext as VfdParameterSettingViewModel;
                var barItem = sender as DevExpress.Xpf.Bars.BarButtonItem;

                if (ClickCount == UploadConfigAvailiableCount)
                {
                    barItem.IsVisible = true;
                    barItem.IsEnabled = true;
                    barItem.ShowScreenTip = true;
                    barItem.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/ParameterSetting/CMS_UploadConfigurations.ico"));
                    ClickCount++;
                }
                else if (ClickCount > UploadConfigAvailiableCount && sender is DevExpress.Xpf.Bars.BarButtonItem)
                {
                    // If the view model refuses the upload, an error item is added instead and the
                    // main error list is shown.
                    if (vm.CanUploadConfigurationsCommandExecute())
                    {
                        vm.OnUploadConfigurations();
                    }
                    else
                    {
                        var errorCode = UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                        errorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, errorCode, ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                    }
                }
                else
                {
                    ClickCount += 1;
                }
            }
        }
    }
}
