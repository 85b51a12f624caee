using System;
using System.Collections.Generic;
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// 表示E-Cam管理介面.
    /// 用來管理E-Cam的所有資料，包含E-Cam Data的存取
    /// </summary>
    public interface IECamManager : IComponentManager, IDisposable
    {
        PelreLin.Designer.Application.Package.Common.DeviceProfile Profile { get; }

        /// <summary>
        /// 表示所有E-Cam物件共同屬性
        /// </summary>
        IECamProperties Properties { get; }

        /// <summary>
        /// 表示E-Cam元件設定檔屬整合介面.
        /// 可以取得所有E-Cam細部設定參數
        /// </summary>
        IECamConfiguration Configuration { get; }

        /// <summary>
        /// 列舉所有的E-Cam 資料
        /// </summary>
        IEnumerable<IECamData> GetECamDatas();

        /// <summary>
        /// 建立新的空的E-Cam物件實作
        /// </summary>
        IECamData CreateECamData();

        /// <summary>
        /// 新增一個新的 E-Cam 物件實作
        /// </summary>
        /// <param name="ecamData">E-Cam Data</param>
        void AddNewECam(IECamData ecamData);

        /// <summary>
        /// 移除E-Cam 物件實作
        /// </summary>
        /// <param name="ecamData">E-Cam Data</param>
        void DeleteECam(IECamData ecamData);

        /// <summary>
        /// 移除全部E-Cam Data資料
        /// </summary>
        void RemoveAllECamDatas();

        /// <summary>
        /// E-Cam Data列表中未使用的ID排序表
        /// </summary>
        IEnumerable<int> GetECamUnUsedIDList();

        /// <summary>
        /// 藉由關鍵字產生新的 E-Cam Data Name
        /// </summary>
        /// <param name="keyword">關鍵字，預設為CAM. ex. keyword = CAM => CAM1,CAM2...</param>
        /// <param name="isCopy">指示是否為複製</param>
        string GenerateNewECamNameByKeyword(string keyword, bool isCopy = false);

        /// <summary>
        /// 轉換成XML原始碼
        /// </summary>
        string DumpSourceCodeToXML();

        /// <summary>
        /// 將XML原始碼轉換成DataOjbect
        /// </summary>
        void LoadSourcodeFromXml(string xml);
    }
}
