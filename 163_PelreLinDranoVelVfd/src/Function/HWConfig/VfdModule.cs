/*
 * Connects a hardware module model to the views that edit it. The constructor hooks two handlers
 * onto the module's view-opening events and builds a card manager sized by the module's card
 * count. Unless a setting is passed in or the module type is DO, it also creates a parameter
 * setting. That setting can be swapped later through SetParameterSetting. Dispose releases the
 * card manager and the current parameter setting once, then clears the module reference.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Vfd.Function.Parameter;
using System;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    public class VfdModule: IVfdModule, IDisposable
    {
        private ICardManager cardManager;

        public IModule Module { get; private set; }

        public IVfdParameterSetting ParameterSetting { get; private set; }

        private bool disposedValue = false;

        public VfdModule(IVfdResource vfdResource, IModule module, IVfdParameterSetting parameterUnit = null)
        {
            this.Module = module;
            this.ParameterSetting = parameterUnit;

            //訂閱Model的事件
            module.OpenParameterView += ShowParameterView;
            module.OpenCardSettingView += ShowCardSettingView;

            // A card count of zero makes the manager's GetView return null, so the card window
            // then opens with no content.
            cardManager = new VfdModuleSettingCardManager(module.CardAmount);

            // If the module is DO module, don't generate VfdModuleParameterSetting
            if (module.ModuleType != PelreLin.DranoVel.ProjectFile.Latest.HWProductFunction.DO && this.ParameterSetting == null)
            {
                // Built from the resource plus the module's device description and slot index.
                // This happens only when no setting was supplied and the module is not DO.
                this.ParameterSetting = new VfdModuleParameterSetting(vfdResource, module.DeviceDescription, module.SlotIndex);
            }
        }

        /// <summary>
        /// Dispose releases only the setting held at that time, so any setting replaced here is no
        /// longer disposed by this object.
        /// </summary>
        public void SetParameterSetting(IVfdParameterSetting paraSetting)
        {
            this.ParameterSetting = paraSetting;
        }

        #region Private Method

        /// <summary>
        /// For a DO module created without a setting, ParameterSetting is null and this handler
        /// does nothing.
        /// </summary>
        private void ShowParameterView()
        {
            // 顯示Slave模組的參數設定
            this.ParameterSetting?.GetView();
        }

        private void ShowCardSettingView()
        {
            // The result is null when there are no card slots or the view is not a
            // FrameworkElement. The dialog still opens in either case.
            var viewContent = this.cardManager?.GetView() as System.Windows.FrameworkElement;

            var cardSettingWindow = new PelreLin.DranoVel.UIFramework.Modules.WindowView.PopupWindowView();
            cardSettingWindow.Title = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("super_slave_card_set_title");
            cardSettingWindow.CustomContent = viewContent;
            cardSettingWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
            cardSettingWindow.Width = 300;
            cardSettingWindow.Height = 600;

            // With the main window as owner and ShowDialog, the popup is modal and centered over
            // it. The handler returns only after the popup closes.
            cardSettingWindow.Owner = System.Windows.Application.Current.MainWindow;
            cardSettingWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

            cardSettingWindow.ShowDialog();
        }

        #endregion

        /// <summary>
        /// The disposedValue guard makes repeated calls no-ops. The disposing flag is not
        /// consulted, so cleanup is the same on either path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (cardManager != null)
                {
                    cardManager.Dispose();
                    cardManager = null;
                }

                if (ParameterSetting != null)
                {
                    ParameterSetting.Dispose();
                    ParameterSetting = null;
                }

                Module = null;

                disposedValue = true;
            }
        }

        // 程式碼加入這個程式碼的目的在於正確實做一次處置模式
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
