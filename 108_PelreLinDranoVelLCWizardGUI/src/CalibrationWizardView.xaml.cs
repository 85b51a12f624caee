/*
 * Hosts the calibration wizard for one channel: after the XAML layout loads, a view model built
 * from the channel and the wizard resource becomes the data context for all bindings. Disposal
 * passes down to that view model once, after which VM is null.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// CalibrationWizardView.xaml 的互動邏輯
    /// </summary>
    public partial class CalibrationWizardView : UserControl, IDisposable
    {
        private bool disposedValue = false;

        public CalibrationWizardViewModel VM { get; private set; } = null;

        public CalibrationWizardView(ICalibrationChannel calChannel, ILCWizardResource lcResource)
        {
            InitializeComponent();
            // The view model is created before DataContext is set, so bindings pick up a fully
            // built object when it is assigned here.
            VM = new CalibrationWizardViewModel(calChannel, lcResource);
            DataContext = VM;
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
