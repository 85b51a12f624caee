/*
 * A WPF user control that releases its toolbar and parameter view children through the standard
 * dispose pattern, with a finalizer as fallback.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Windows.Controls;
namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Interaction logic for PlcParameterSettingView.xaml
    /// </summary>
    public partial class PlcParameterSettingView : UserControl, IDisposable
    {
        #region IDisposable Pattern Member
        private bool disposedValue = false; //偵測發現多餘的函數

        protected virtual void Dispose(bool disposing)
        {
            // Children are released only on the explicit Dispose path, once; a finalizer call
            // passes false and does nothing.
            if (!disposedValue && disposing)
            {
                if (ParameterCustomToolbar != null)
                {
                    ParameterCustomToolbar.Dispose();
                    ParameterCustomToolbar = null;
                }
                if (ParameterView != null)
                {
                    ParameterView.Dispose();
                    ParameterView = null;
                }

                disposedValue = true;
            }
        }

        ~PlcParameterSettingView()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        	// After an explicit dispose, the finalizer would have nothing left to release, so it
        	// is suppressed.
        	GC.SuppressFinalize(this);
        }
        #endregion

        public PlcParameterSettingView()
        {
            InitializeComponent();
        }
    }
}
