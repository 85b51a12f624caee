using System;
using System.Collections.Generic;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// View model of a parameter table: the parameter items of one channel, shown by its own
    /// ParameterTableView. The table is editable only while the wizard is offline.
    /// </summary>
    public class ParameterTableViewModel : ViewModelBase, IDisposable
    {
        private ILCWizardResource lcResource;

        public ParameterTableViewModel(List<ILCParameterItem> parameters, ILCWizardResource lcResource)
        {
            this.lcResource = lcResource;
            Parameters = parameters;
            ParameterTableView = new ParameterTableView();
            ParameterTableView.SetDataContext(this);
            this.lcResource.OnlineStatusChangedEvent += OnlineStatusChanged;
        }

        public List<ILCParameterItem> Parameters { get; private set; }

        public ParameterTableView ParameterTableView { get; private set; }

        public bool IsOnline => lcResource != null && lcResource.IsOnline;

        private void OnlineStatusChanged(bool isOnline)
        {
            RaisePropertyChanged(nameof(IsOnline));
        }

        public void Dispose()
        {
            if (lcResource != null)
            {
                lcResource.OnlineStatusChangedEvent -= OnlineStatusChanged;
                lcResource = null;
            }
            Parameters = null;
            ParameterTableView = null;
        }
    }
}
