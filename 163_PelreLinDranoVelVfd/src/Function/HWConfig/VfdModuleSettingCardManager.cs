/*
 * Supplies the card-setting view for a module, creating it only when the module has at least one
 * card slot. GetView builds the view on first use, passing this manager to it, and keeps both the
 * view and its DataContext view model. Later calls return that same instance.
 * ReadCardSettingFromCommunicationIOScan reads nothing; it raises a CardList change notification
 * and returns false. CardList has a private setter and is never assigned in this class.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    public class VfdModuleSettingCardManager : NotifyPropertyChangedModel, ICardManager, IDisposable
    {
        private bool isAvailable = false;

        private PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.View.CardSettingView moduleCardSettingView = null;

        private PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel.CardSettingViewModel moduleCardSettingViewModel = null;

        /// <summary>
        /// 獲得內部儲存的卡片模型清單
        /// </summary>
        public List<ICard> CardList { get; private set; }


        public VfdModuleSettingCardManager(uint cardSlotQuan)
        {
            // For example, 0 slots gives false and GetView keeps returning null, while 2 slots
            // gives true.
            this.isAvailable = cardSlotQuan != 0;
        }

        /// <summary>
        /// 通知CardList已變更。
        /// </summary>
        /// <returns>目前沒有卡片清單可以讀取，固定回傳False</returns>
        public bool ReadCardSettingFromCommunicationIOScan()
        {
            // 目前卡片清單讀取寫在CardSettingViewModel的初始化裡面
            // 因此目前沒有卡片清單可以讀取

            var result = false;

            // Listeners are notified even though CardList itself has not been replaced.
            this.RaisePropertyChanged(() => CardList);

            return result;
        }

        /// <summary>
        /// 獲得供使用者檢視的物件
        /// </summary>
        /// <returns>
        /// 若沒有卡片槽，則回傳null;
        /// 反之則傳回視圖物件。
        /// </returns>
        public Object GetView()
        {
            // The view is created at most once. When no slots exist, the field stays null and that
            // null is returned.
            if (isAvailable && moduleCardSettingView == null)
            {
                moduleCardSettingView = new PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.View.CardSettingView(this);
                // The result is null if the view's DataContext is not a CardSettingViewModel.
                moduleCardSettingViewModel = moduleCardSettingView.DataContext as PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel.CardSettingViewModel;
            }

            return moduleCardSettingView;
        }

        private bool disposedValue = false;

        /// <summary>
        /// Only the view is disposed, and a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (moduleCardSettingView != null)
                {
                    this.moduleCardSettingView.Dispose();
                    this.moduleCardSettingView = null;
                }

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
