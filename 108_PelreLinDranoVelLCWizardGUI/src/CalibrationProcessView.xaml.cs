/*
 * Hosts a calibration-process screen whose state lives in a view model built from the given
 * channel list and wizard resource. The constructor loads the XAML layout, then creates the view
 * model and sets it as the data context so bindings resolve against it. Disposing the view
 * disposes that view model and drops the reference.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// CalibrationProcessView.xaml 的互動邏輯
    /// </summary>
    public partial class CalibrationProcessView : UserControl, IDisposable
    {
        private bool disposedValue = false;

        public CalibrationProcessViewModel VM { get; private set; } = null;

        public CalibrationProcessView(List<ICalibrationChannel> calibrationChannelList, ILCWizardResource lcResource)
        {
            InitializeComponent();
            VM = new CalibrationProcessViewModel(calibrationChannelList, lcResource);
            DataContext = VM;
        }

        public void SetSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            // Only the first call disposes the view model; later calls see the flag and do
            // nothing.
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
