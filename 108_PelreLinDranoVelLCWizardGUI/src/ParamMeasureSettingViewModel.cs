/*
 * Shows one measurement item's tare weight and parameter table as a tab, and passes the tare and
 * zero button presses on to that item. The constructor builds its own view and sets itself as that
 * view's data context. It then creates a parameter table view model from the item's parameters and
 * subscribes to the resource's online-status event and the item's tare-weight event. Those events
 * raise property-change notifications, and going offline also overwrites the tare weight with a
 * localized "not available" text. Dispose removes the handlers and disposes the child view model
 * and the view.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Text;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    public class ParamMeasureSettingViewModel
        : UIViewModelBase, ITabItemViewModel, IKeyword
    {
        ILCModuleInfo module;
        ILCWizardResource lcResource;

        public bool IsOnline => lcResource != null && lcResource.IsOnline;

        #region ViewModel

        public ParameterTableView ParameterTableView { get; private set; }

        public ParameterTableViewModel ParameterTableViewModel { get; private set; }

        #endregion
        #region property

        public object Content { get; private set; }

        public object ContentId { get; }

        IParamMeasurementItem paramMeasureItem;

        /// <summary>
        /// Read from the item on every get, with no copy kept here, so bindings refresh only when
        /// TareWeightChanged or ResetTareWeight raises PropertyChanged for it.
        /// </summary>
        public string TareWeight => paramMeasureItem.TareWeight;

        #endregion

        #region Buttons

        ICommand subtractTareCommand;
        /// <summary>
        /// Each command is created on first get and the same instance is returned afterwards.
        /// </summary>
        public ICommand SubtractTareCommand
        {
            get
            {
                return subtractTareCommand ?? (subtractTareCommand = DelegateCommandFactory.Create(SubtractTareWeightExecution));
            }
        }

        ICommand clearsubtractTareCommand;
        public ICommand ClearsubtractTareCommand
        {
            get
            {
                return clearsubtractTareCommand ?? (clearsubtractTareCommand = DelegateCommandFactory.Create(ClearSubtractTareWeightExecution));
            }
        }

        ICommand zeroCommand;
        public ICommand ZeroCommand
        {
            get
            {
                return zeroCommand ?? (zeroCommand = DelegateCommandFactory.Create(ZeroExecution));
            }
        }

        #endregion

        ParamMeasureSettingView paramMeasureSettingView;

        public ParamMeasureSettingViewModel(string headrName, IParamMeasurementItem paramMeasureItem, ILCWizardResource lcResource)
        {
            this.lcResource = lcResource;
            this.paramMeasureItem = paramMeasureItem;

            DisplayName = headrName;
            paramMeasureSettingView = new ParamMeasureSettingView();
            Content = paramMeasureSettingView;
            paramMeasureSettingView.SetDataContext(this);



            ParameterTableViewModel = new ParameterTableViewModel(paramMeasureItem.Parameters, lcResource);
            ParameterTableView = ParameterTableViewModel.ParameterTableView;

            // These subscriptions make the resource and item hold references to this view model
            // until Dispose removes them.
            this.lcResource.OnlineStatusChangedEvent += OnlineStatusChanged;
            paramMeasureItem.TareWeightChanged += TareWeightChanged;
        }
        private void OnlineStatusChanged(bool isOnline)
        {
            RaisePropertyChanged(nameof(IsOnline));
            // Only the offline transition resets the tare text; coming back online just refreshes
            // IsOnline and leaves the text until the item raises TareWeightChanged.
            if (isOnline == false)
            {
                ResetTareWeight();
            }

        }
        void ZeroExecution()
        {
            paramMeasureItem.OnZeroBtnClick();
        }
        void ClearSubtractTareWeightExecution()
        {
            paramMeasureItem.OnClearSubstructionTareBtnClick();


        }
        void SubtractTareWeightExecution()
        {
            paramMeasureItem.OnSubstructTareBtnClick();

        }

        /// <summary>
        /// Stores the text in the item itself, because TareWeight reads from the item; the
        /// notification then makes bindings pick it up.
        /// </summary>
        void ResetTareWeight()
        {
            var text = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_NOT_AVAILABLE");
            paramMeasureItem.SetTareWeight(text);
            RaisePropertyChanged(nameof(TareWeight));
        }

        void TareWeightChanged()
        {
            RaisePropertyChanged(nameof(TareWeight));

        }


        #region IDisposable Support
        /// <summary>
        /// Set at the end of the first Dispose so that any later call does nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (lcResource != null)
                {
                    lcResource.OnlineStatusChangedEvent -= OnlineStatusChanged;
                    // Besides removing this handler, the member is set to null, which also drops
                    // any other subscribers.
                    lcResource.OnlineStatusChangedEvent = null;
                }
                if (paramMeasureItem != null)
                {
                    paramMeasureItem.TareWeightChanged -= TareWeightChanged;
                    paramMeasureItem.TareWeightChanged = null;
                }

                // The child view model is disposed and released before its view reference is
                // cleared.
                if (ParameterTableViewModel != null)
                {
                    ParameterTableViewModel.Dispose();
                    ParameterTableViewModel = null;
                }
                ParameterTableView = null;
                if (paramMeasureSettingView != null)
                {
                    paramMeasureSettingView.Dispose();
                    paramMeasureSettingView = null;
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
