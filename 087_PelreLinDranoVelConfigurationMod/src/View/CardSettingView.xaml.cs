/*
 * Builds the card-settings view model from the supplied card manager and sets it as this control's
 * data context. Disposing the control disposes that view model once and then drops the reference.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.View
{
    /// <summary>
    /// CardSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class CardSettingView : UserControl, IDisposable
    {
        private CardSettingViewModel vm;
        private bool disposedValue;

        public CardSettingView(ICardManager cardMgr)
        {
            InitializeComponent();
            vm = new CardSettingViewModel(cardMgr);
            this.DataContext = vm;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any later Dispose call a no-op, so the view model is never disposed
            // twice.
            if (!disposedValue)
            {
                // The null check covers a constructor that threw before the view model was
                // assigned.
                vm?.Dispose();
                vm = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
