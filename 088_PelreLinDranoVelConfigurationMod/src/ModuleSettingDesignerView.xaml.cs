/*
 * Wraps the designer view in a user control. The constructor loads the XAML, creates a
 * ModuleSettingDesignerViewModel from the hardware info and manager, and makes it the DataContext.
 * Dispose hands cleanup to that view model once and then drops the reference, with the
 * disposedValue flag stopping repeat calls.
 */
using System;
using System.Windows.Controls;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.Base;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Designer
{
    /// <summary>
    /// Interaction logic for ModuleSettingDesignerView.xaml
    /// </summary>
    public partial class ModuleSettingDesignerView : UserControl, IDisposable
    {
        #region Member
        // Manage ViewModel
        private ModuleSettingDesignerViewModel vm;

        private bool disposedValue = false; // To detect redundant calls
        #endregion

        public ModuleSettingDesignerView(CommonHWinfo commonHWinfo,
                                         ModuleSettingManager moduleSettingManager)
        {
            InitializeComponent();
            // Initialize ViewModel
            vm = new ModuleSettingDesignerViewModel(commonHWinfo,
                                                    moduleSettingManager);
            this.DataContext = vm;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The disposing flag is ignored, so every first call disposes the view model
                // whichever argument is passed.
                if (vm != null)
                {
                    vm.Dispose();
                    vm = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
