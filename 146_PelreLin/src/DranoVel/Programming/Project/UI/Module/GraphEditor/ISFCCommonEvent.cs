using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 預留
    /// </summary>
    public interface ISFCCommonEvent
    {
        #region Delegate Event

        /// <summary>
        /// 取新的符號名稱
        /// </summary>
        event EventHandler<SFCGetNewSymbolNameEventArgs> GetNewSymbolNameEvent;

        /// <summary>
        /// 開啟動作時觸發的事件
        /// </summary>
        event Action<string, System.Type> OpenProgrammingEditor;

        #endregion
    }
}
