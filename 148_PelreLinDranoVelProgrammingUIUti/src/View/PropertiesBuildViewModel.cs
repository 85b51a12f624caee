/*
 * Wraps a single IsExternalImplement flag for a properties editor. Each assignment stores the
 * value via SetProperty and then unconditionally calls FlagPropChangedAction with true, if one is
 * set. The constructor writes the field directly, so the initial value raises no notification and
 * no callback.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;

    public class PropertiesBuildViewModel : ViewModelBase
    {
        private bool isExternalImplement;
        public PropertiesBuildViewModel(bool isExternalImplement)
        {
            this.isExternalImplement = isExternalImplement;
        }

        public bool IsExternalImplement
        {
            get { return isExternalImplement; }
            set
            {
                SetProperty(ref isExternalImplement, value, () => IsExternalImplement);
                this.FlagPropChangedAction?.Invoke(true);
            }
        }

        /// <summary>
        /// Update Attribute Value Property Changed when Cell Value Changed.
        /// </summary>
        public Action<bool> FlagPropChangedAction { get; set; }
    }
}
