/*
 * Wraps a single IsActive flag for a properties editor. The setter stores the value via
 * SetProperty and then always calls FlagPropChangedAction with true, even for an unchanged value.
 * The constructor sets the field directly, so the initial value triggers nothing.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;

    public class PropertiesActiveViewModel : ViewModelBase
    {
        private bool isActive;
        public PropertiesActiveViewModel(bool isActive)
        {
            this.isActive = isActive;
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                SetProperty(ref isActive, value, () => IsActive);
                this.FlagPropChangedAction?.Invoke(true);
            }
        }

        /// <summary>
        /// Update Attribute Value Property Changed when Cell Value Changed.
        /// </summary>
        public Action<bool> FlagPropChangedAction { get; set; }
    }
}
