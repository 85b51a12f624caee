using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// SolradexInertiaEstimationInfomView xmal
    /// </summary>
    public partial class SolradexInertiaEstimationInfomView : UserControl, IDisposable
    {
        /// <summary>
        /// This flag is set on the first Dispose call and never cleared.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// init SolradexInertiaEstimationInfomView
        /// </summary>
        public SolradexInertiaEstimationInfomView()
        {
            InitializeComponent();
        }

        #region Dispose

        /// <summary>
        /// 釋放物件使用的資源。
        /// </summary>
        /// <param name="disposing">如果要釋放 Managed 與 Unmanaged 資源則為 True，只要釋放 Unmanaged 資源則為 False。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls are no-ops. No resources are released in either branch.
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// DisPose event.
        /// </summary>
        public void Dispose()
        {
            // There is no finalizer, so disposing is always true on this path.
            this.Dispose(true);
        }

        #endregion
    }
}
