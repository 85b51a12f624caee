namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// A configuration tool that moves its data to or from the drive. Check IsEnabled before
    /// calling Upload or Download.
    /// </summary>
    public interface IConfigTool
    {
        /// <summary>
        /// 是否已啟用
        /// </summary>
        bool IsEnabled
        {
            get;
        }

        /// <summary>
        /// 上傳資料
        /// </summary>
        void Upload();

        /// <summary>
        /// 下載資料
        /// </summary>
        void Download();
    }
}
