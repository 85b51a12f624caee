using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DIAStudio.Configuration.ModuleSetting.Base
{
    /// <summary>
    /// The function card slots of a module: each slot's combo box holds a pending choice
    /// (ComboxSelectItem); OK applies the choices to the module, Cancel (or closing the window)
    /// puts each slot's combo box back to the card that is applied.
    /// </summary>
    public class FuncCardBaseViewModel : ICloseable, IDisposable
    {
        private IControllerModuleBase module;

        public event EventHandler<EventArgs> RequestClose;

        public FuncCardBaseViewModel(IControllerModuleBase selModule)
        {
            module = selModule;
            OKCommand = DelegateCommandFactory.Create(OnOkBtnClick);
            CancelCommand = DelegateCommandFactory.Create(OnCancelBtnClick);
        }

        public string ModuleName
        {
            get { return module?.ModuleName; }
        }

        public ObservableCollection<FuncCardPortInfo> FCList
        {
            get { return module?.FunctionCardManager?.FCList; }
        }

        public ICommand OKCommand { get; }

        public ICommand CancelCommand { get; }

        private void OnOkBtnClick()
        {
            module?.FunctionCardManager?.ApplyFCSettingByComboBoxValueInView();
            module?.FunctionCardManager?.TriggerNofifyEachFunctionCardSetting();
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        private void OnCancelBtnClick()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each slot's combo box goes back to the card applied to that slot.
        /// </summary>
        public void OnCancelBtnClick_RevertData()
        {
            if (FCList == null)
            {
                return;
            }
            foreach (FuncCardPortInfo port in FCList)
            {
                port.ComboxSelectItem = port.UserSelectItem;
            }
        }

        public void Dispose()
        {
            module = null;
        }
    }
}
