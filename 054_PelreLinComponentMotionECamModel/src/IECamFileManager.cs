namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// ECam檔案管理介面
    /// </summary>
    public interface IECamFileManager
    {
        /// <summary>
        /// 產生新的檔寫入物件
        /// </summary>
        /// <returns>檔案寫入物件</returns>
        FileWriter CreateFileWriter();

        /// <summary>
        /// 產生新的檔讀取物件
        /// </summary>
        /// <returns>檔案讀取物件</returns>
        FileReader CreateFileReader();
    }
}
