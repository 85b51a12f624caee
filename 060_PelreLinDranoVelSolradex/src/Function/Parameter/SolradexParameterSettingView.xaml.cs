using System;
using System.Windows;
using System.Windows.Controls;
namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// Interaction logic for Solradex parameter setting view.
    /// </summary>
    public partial class SolradexParameterSettingView : UserControl, IDisposable
    {
        #region Constructor
        /// <summary>
        /// Constructor of the solradex parameter view
        /// </summary>
        public SolradexParameterSettingView()
        {
            InitializeComponent();
        }
        #endregion

        private bool disposedValue = false; // To detect redundant calls

        // This code added to correctly implement the disposable pattern.
        /// <summary>
        /// Disposed
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Each control is disposed and its field set to null, so a later call cannot reach it
            // again. The disposing flag is checked, so the finalizer leaves the controls alone.
            // There is no GC.SuppressFinalize, and the finalizer's call does nothing after
            // Dispose() thanks to disposedValue.
            if (disposedValue == false && disposing)
            {
                if (this.ParameterCustomToolbar != null)
                {
                    this.ParameterCustomToolbar.Dispose();
                    this.ParameterCustomToolbar = null;
                }
                if (ParameterView != null)
                {
                    this.ParameterView.Dispose();
                    this.ParameterView = null;
                }
                disposedValue = true;
            }
        }

        ~SolradexParameterSettingView()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to implement the disposable pattern.
        /// <summary>
        /// Disposed
        /// </summary>
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
    }
}
