/*
 * Hosts a monitor screen driven by a view model built from one monitor item, which is set as the
 * data context once the XAML layout has loaded. Callers can resize the control through SetSize,
 * and disposing it disposes the view model once and clears the reference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.LCWizard.Interface;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// MonitorView.xaml 的互動邏輯
    /// </summary>
    public partial class MonitorView : UserControl, IDisposable
    {
        private bool disposedValue = false;

        public MonitorViewModel VM { get; private set; } = null;

        public MonitorView(IMonitorItem monitorItem)
        {
            InitializeComponent();
            VM = new MonitorViewModel(monitorItem);
            DataContext = VM;
        }

        /// <summary>
        /// Width and Height are WPF device-independent units, so the integers given are not
        /// physical pixels on scaled displays.
        /// </summary>
        public void SetSize(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        private void GridTableView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (VM != null)
                {
                    VM.Dispose();
                    VM = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion Dispose
    }
}
