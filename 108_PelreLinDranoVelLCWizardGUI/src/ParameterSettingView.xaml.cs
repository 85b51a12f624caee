/*
 * Hosts the parameter-setting screen, whose view model is built from the parameter measurement
 * channel list and the wizard resource and set as the data context after the XAML layout loads.
 * SetSize lets the host resize it, and disposing it disposes the view model.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// ParameterSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class ParameterSettingView : UserControl, IDisposable
    {
        private bool disposedValue = false;

        public ParameterSettingViewModel VM { get; private set; } = null;

        public ParameterSettingView(List<IParamMeasurementItem> paramMeasurementChList, ILCWizardResource lcResource)
        {
            InitializeComponent();
            VM = new ParameterSettingViewModel(paramMeasurementChList, lcResource);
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
            // The first call disposes the view model and sets the flag, so any repeat call skips
            // straight past.
            if (!disposedValue)
            {
                VM.Dispose();
                VM = null;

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
