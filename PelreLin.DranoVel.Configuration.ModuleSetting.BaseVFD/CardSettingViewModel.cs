using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using System;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel
{
    /// <summary>
    /// The model of the card setting dialog: the card manager of one module, let go when the dialog closes.
    /// </summary>
    public class CardSettingViewModel : IDisposable
    {
        private ICardManager cardManager;

        public CardSettingViewModel(ICardManager cardManager)
        {
            this.cardManager = cardManager;
        }

        public void Dispose()
        {
            cardManager = null;
        }
    }
}
