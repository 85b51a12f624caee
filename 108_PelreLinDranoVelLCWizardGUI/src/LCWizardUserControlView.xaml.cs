/*
 * Hosts the top-level wizard control, whose view model combines parameter measurement channels,
 * calibration channels, a monitor item and the wizard resource. After the XAML layout loads, that
 * view model becomes the data context. When the selection in the DevExpress tree list changes, the
 * handler asks the view model to switch the content view to match the selected parameter group.
 * Disposing the control disposes the view model once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using PelreLin.DranoVel.LCWizard.Interface;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// LCWizardUserControlView.xaml 的互動邏輯
    /// </summary>
    public partial class LCWizardUserControlView : UserControl, IDisposable
    {
        private bool disposedValue = false;

        public LCWizardUserControlViewModel VM { get; private set; } = null;

        public LCWizardUserControlView(List<IParamMeasurementItem> paramMeasurementChList, List<ICalibrationChannel> calibrationChList, IMonitorItem monitorItem, ILCWizardResource lcResource)
        {
            InitializeComponent();
            VM = new LCWizardUserControlViewModel(paramMeasurementChList, calibrationChList, monitorItem, lcResource);
            DataContext = VM;
        }

        private void TreeListCtrl_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            // The event arguments go unused; the view model decides the new content on its own.
            VM.ChangeContentViewBySelectedParamGroup();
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

        #endregion
    }
}
