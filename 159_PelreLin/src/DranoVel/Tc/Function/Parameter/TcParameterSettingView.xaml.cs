/*
 * Hosts the parameter-setting UI and, on explicit disposal, disposes its custom toolbar and
 * parameter view once, then clears both references.
 */
using System;
using System.Windows.Controls;
using PelreLin.DranoVel.Product.Function.Parameter;
namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    /// <summary>
    /// TcParameterSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class TcParameterSettingView : UserControl, IDisposable
    {        
        private bool disposedValue = false;
        public TcParameterSettingView()
        {
            this.InitializeComponent();            
        }

        #region IDisposable Support
        /// <summary>
        /// Cleanup runs only once and only on the Dispose() path; the finalizer passes false, so it
        /// never touches the child controls.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                if (ParameterCustomToolbar != null)
                {
                    ParameterCustomToolbar.Dispose();
                    this.ParameterCustomToolbar = null;
                }

                if (ParameterView != null)
                {
                    ParameterView.Dispose();
                    this.ParameterView = null;
                }

                disposedValue = true;
            }
        }

        ~TcParameterSettingView()
        {
            Dispose(false);
        }

        // 加入這個 code 的目的在正確實作可處置的模式。
        public void Dispose()
        {
            Dispose(true);
            // After cleanup the finalizer is suppressed, so it will not later run a Dispose(false)
            // that would do nothing.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
