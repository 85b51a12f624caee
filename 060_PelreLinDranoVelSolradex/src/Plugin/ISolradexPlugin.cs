namespace PelreLin.DranoVel.Solradex.Plugin
{
    /// <summary>
    /// SOLRADEX 外掛程式
    /// </summary>
    public interface ISolradexPlugin
    {
        /// <summary>
        /// 外掛程式名稱
        /// </summary>
        string Name
        {
            // Name that identifies the plug-in.
            get;
        }
    }

    /// <summary>
    /// SOLRADEX 視图外掛程式
    /// </summary>
    public interface ISolradexPluginView : ISolradexPlugin
    {
        /// <summary>
        /// 取得外掛程式 UI
        /// </summary>
        /// <returns></returns>
        object GetView(params object[] param);
    }
}
