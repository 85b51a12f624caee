namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// PropertiesPasswordViewModel
    /// </summary>
    public class PropertiesPasswordViewModel
    {
        #region 建構子
        /// <summary>
        /// PropertiesPasswordViewModel建構子
        /// </summary>
        public PropertiesPasswordViewModel()
        {

        }
        #endregion
    }
}
