using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// Holds all parameter groups of one product, together with their download and upload
    /// abilities, lookups and change events.
    /// </summary>
    public interface IParametersUnit : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 允許設定客製化群組
        /// </summary>
        bool AllowSettingCustomerGroup { get; }

        /// <summary>
        /// 允許持續上傳下載
        /// </summary>
        bool AllowUpdateContinuously { get; }

        /// <summary>
        /// 允許下載
        /// </summary>
        bool AllowDownload { get; }

        /// <summary>
        /// 允許上傳
        /// </summary>
        bool AllowUpload { get; }

        /// <summary>
        /// 允許寫入
        /// </summary>
        bool AllowWrite { get; }

        /// <summary>
        /// 允許讀取
        /// </summary>
        bool AllowRead { get; }

        /// <summary>
        /// 設備是否已開啟通訊監控
        /// </summary>
        bool IsDeviceBeginMonitor { get; }

        /// <summary>
        /// 是否需要將每個參數點亮 (觸發 Paint)
        /// </summary>
        bool NeedUpdateAllParams { get; }

        /// <summary>
        /// 最大值預設可視
        /// </summary>
        bool IsMaxValueVisible { get; }

        /// <summary>
        /// 最小值預設可視
        /// </summary>
        bool IsMinValueVisible { get; }

        /// <summary>
        /// 預設可改值
        /// </summary>
        bool IsBufferValueEnable { get; }

        /// <summary>
        /// CustomerGroup 有內容被更動時觸發此事件
        /// </summary>
        event System.Collections.Specialized.NotifyCollectionChangedEventHandler CustomerGroupCollectionChanged;

        /// <summary>
        /// 現在群組被清除或新增時觸發此事件
        /// </summary>
        event System.EventHandler GroupListChanged;

        /// <summary>
        /// 更新參數列表事件
        /// </summary>
        event System.EventHandler ParametersListChanged;

        /// <summary>
        /// 設備通訊監控狀態改變事件
        /// </summary>
        event System.EventHandler DeviceMonitorStatusChanged;

        /// <summary>
        /// 關聯事件改變中的事件
        /// </summary>
        event System.EventHandler AssociationChanging;

        /// <summary>
        /// 關聯事件改變後的事件
        /// </summary>
        event System.EventHandler AssociationChanged;

        /// <summary>
        /// 取得現有 GroupNamePathList 的方法
        /// </summary>
        /// <returns></returns>
        List<string> GetGroupNamePathList();

        /// <summary>
        /// 透過指定名稱取得參數群組
        /// </summary>
        /// <param name="groupNamePath"></param>
        /// <returns></returns>
        IParameterGroup GetGroupbyNamePath(string groupNamePath);

        /// <summary>
        /// 透過 groupNamePath 取得包含的所有參數
        /// </summary>
        /// <param name="groupNamePath"></param>
        /// <returns></returns>
        List<IParameterItem> GetParametersbyGroupNamePath(string groupNamePath);

        /// <summary>
        /// 透過指定參數編號取得參數
        /// </summary>
        /// <param name="parameterId"></param>
        /// <param name="isDdfId">指出 parameterId 是否為一個舊版 parameter id (參考 DESIGN-1989)</param>
        /// <returns></returns>
        IParameterItem GetParameterById(string parameterId, bool isDdfId = false);

        /// <summary>
        /// 透過指定參數位址取得參數
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        IParameterItem GetParameterByAddress(int address);

        /// <summary>
        /// 取得客製化群組名稱列表
        /// </summary>
        /// <returns></returns>
        List<string> GetCustomerGroupNameList();

        /// <summary>
        /// 透過參數群設定的名稱取得參數群設定
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        ParameterCustomerGroup GetCustomerGroupbyName(string groupName);

        /// <summary>
        /// 取得該產品的所有參數
        /// </summary>
        /// <param name="parametersUnit"></param>
        /// <returns></returns>
        List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit);

        /// <summary>
        /// 取得參數最新值
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        Dictionary<IParameterItem, bool> GetValue(IEnumerable<IParameterItem> item);

        /// <summary>
        /// 設定參數值
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        Dictionary<IParameterItem, bool> SetValue(IEnumerable<IParameterItem> item);

        /// <summary>
        /// 下載並匯入參數檔案
        /// </summary>
        void ImportParameters();

        /// <summary>
        /// 匯出參數檔案
        /// </summary>
        void ExportParameters();

        /// <summary>
        /// 匯入比較參數檔案
        /// </summary>
        /// <param name="compareFilePath"></param>
        /// <returns></returns>
        IParametersUnit ImportCompareParameters(out string compareFilePath);

        /// <summary>
        /// 附加 XML 檔案
        /// </summary>
        /// <param name="source"></param>
        void AppendXml(System.Xml.Linq.XElement source);

        /// <summary>
        /// 解析 XML 檔案
        /// </summary>
        /// <param name="source"></param>
        void ParserXml(System.Xml.Linq.XElement source);

        /// <summary>
        /// 建立一個客製化群組
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        IParameterCustomerGroup CreateCustomerGroup(string groupName);

        /// <summary>
        /// 移除指定的客製化群組
        /// </summary>
        /// <param name="groupName"></param>
        void RemoveCustomerGroup(string groupName);

        /// <summary>
        /// 選取的參數改為預設值
        /// </summary>
        void ReplaceSelectedToDefault();

        /// <summary>
        /// 所有參數改為預設值
        /// </summary>
        void ReplaceAllToDefault();

        /// <summary>
        /// DL 檢查
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="warningMessage"></param>
        /// <returns></returns>
        bool PreDownloadCheck(out string errorMessage, out string warningMessage);

        /// <summary>
        /// UL 檢查
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="warningMessage"></param>
        /// <returns></returns>
        bool PreUploadCheck(out string errorMessage, out string warningMessage);
    }
}
