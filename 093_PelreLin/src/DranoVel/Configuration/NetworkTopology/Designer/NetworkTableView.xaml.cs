/*
 * Shows the network table with a NetworkTableViewModel it creates itself as DataContext, and
 * releases that model through Dispose.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.Device;
using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Interaction logic for NetworkTableView.xaml
    /// </summary>
    public partial class NetworkTableView : UserControl, IDisposable
    {
        private bool disposedValue = false; // 偵測多餘的呼叫

        public NetworkTableView()
        {
            InitializeComponent();
            DataContext = new NetworkTableViewModel();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing, so the model is disposed at most
            // once.
            if (!disposedValue)
            {
                (DataContext as NetworkTableViewModel)?.Dispose();
                // Clearing DataContext after disposing the model detaches the view's bindings from
                // it.
                DataContext = null;

                disposedValue = true;
            }
        }

        #region IDisposable Support

        // 加入這個程式碼的目的在正確實作可處置的模式。
        #endregion IDisposable Support

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
