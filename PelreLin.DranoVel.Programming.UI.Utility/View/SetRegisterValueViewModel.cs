using System;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// The set-register panel: shows the model of the current online document.
    /// </summary>
    public class SetRegisterValueViewModel : LayoutPanelViewModel
    {
        /// <summary>
        /// Raised when the shown model asks for its input to be validated again.
        /// </summary>
        public event Action ValidationTrigEvent;

        public SetRegisterValueViewModel()
        {
            DisplayName = "Set Register Value";
            Key = "PRG_SetRegisterValue";
        }

        public override string ObjectName
        {
            get { return "SetRegisterValuePanel"; }
        }

        protected override LayoutPanelPosition WorkspaceName
        {
            get { return LayoutPanelPosition.Bottom; }
        }

        /// <summary>
        /// The model of the current document; null when the document has none.
        /// </summary>
        public SetRegisterWrappedModel Model
        {
            get { return GetProperty(() => Model); }
            set { SetProperty(() => Model, value); }
        }

        public bool IsVisible
        {
            get { return GetProperty(() => IsVisible); }
            set { SetProperty(() => IsVisible, value); }
        }

        public void RaiseValidationTrigEvent()
        {
            ValidationTrigEvent?.Invoke();
        }
    }
}
