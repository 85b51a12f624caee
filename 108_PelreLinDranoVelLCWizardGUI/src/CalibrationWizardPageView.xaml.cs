/*
 * Hosts one calibration wizard page, backed by a view model built from a single calibration
 * process item and set as the data context after the XAML layout loads. Disposing the page
 * disposes that view model once and clears the reference.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// CalibrationWizardPageView.xaml 的互動邏輯
    /// </summary>
    public partial class CalibrationWizardPageView : UserControl, IDisposable
    {
        private bool disposedValue = false;

        public CalibrationWizardPageViewModel VM { get; private set; } = null;

        public CalibrationWizardPageView(ICalibrationProcessItem calItem)
        {
            InitializeComponent();
            VM = new CalibrationWizardPageViewModel(calItem);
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
                    // The public getter returns null from here on, so callers must not use VM
                    // after disposal.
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
