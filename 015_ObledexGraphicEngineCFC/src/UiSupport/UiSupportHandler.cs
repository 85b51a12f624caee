namespace Obledex.GraphicEngine.CFC.UiSupport
{
    using System;
    using System.Collections.Generic;
    using Obledex.GraphicEngine.CFC.UIMenuItem;

    /// <summary>
    /// What the application supplies to the editor's tools: the operator list, its own toolbar and
    /// context-menu commands, and the check of a variable expression. Each call asks the
    /// application through the callback it set; without one the editor offers nothing extra.
    /// </summary>
    public class UiSupportHandler
    {
        public Func<IEnumerable<IOpApiItem>> GetOpApiListEvt { get; set; }

        public Func<IEnumerable<IMenuItem>> GetToolBarMenuItemListEvt { get; set; }

        public Func<IEnumerable<IMenuItem>> GetPopupMenuItemListEvt { get; set; }

        public Action RefreshMenuItemEvt { get; set; }

        /// <summary>Returns the error text of an expression, or an empty text when it is valid.</summary>
        public Func<string, string> GetVariableExpressionErrorMessageEvt { get; set; }

        internal IEnumerable<IOpApiItem> GetOpApiList() => GetOpApiListEvt?.Invoke() ?? new List<IOpApiItem>();

        internal IEnumerable<IMenuItem> GetToolBarMenuItemList() => GetToolBarMenuItemListEvt?.Invoke();

        internal IEnumerable<IMenuItem> GetPopupMenuItemList() => GetPopupMenuItemListEvt?.Invoke();

        internal void RefreshMenuItem() => RefreshMenuItemEvt?.Invoke();

        internal string GetVariableExpressionErrorMessage(string expression) => GetVariableExpressionErrorMessageEvt?.Invoke(expression) ?? string.Empty;
    }

    /// <summary>
    /// Writes to the controller while monitoring: the application sends the value to the device.
    /// </summary>
    public class UiSupportOnlineHandler
    {
        public Action<string, bool> SetBitDeviceOnOffEvt { get; set; }

        public Action<string, string> SetRegisterValueEvt { get; set; }

        internal void SetBitDeviceOnOff(string device, bool value) => SetBitDeviceOnOffEvt?.Invoke(device, value);

        internal void SetRegisterValue(string device, string value) => SetRegisterValueEvt?.Invoke(device, value);
    }
}
