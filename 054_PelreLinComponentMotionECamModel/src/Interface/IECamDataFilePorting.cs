using System.ComponentModel;

namespace PelreLin.Component.Motion.ECam.Model.Interface
{
    /// <summary>
    /// 表示E-Cam檔案匯入匯出介面
    /// </summary>
    public interface IECamDataFilePorting
    {
        /// <summary>
        /// 表示目前E-Cam資料是否可以匯入至E-Cam Editor元件
        /// </summary>
        bool IsECamDataCanImportByNew { get; }

        /// <summary>
        /// 表示E-Cam Editor元件是否可以匯出至E-Cam Nodes
        /// </summary>
        bool IsECamDataCanPorting { get; }
    }
}
