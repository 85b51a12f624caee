using PelreLin.DranoVel.Product.DescriptionFile;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// One device parameter. Values are kept as text; BufferValueText holds the edited value and
    /// ValueText the value that is shown.
    /// </summary>
    public interface IParameterItem : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 父參數本體
        /// </summary>
        IParameterItem ParentParam { get; }

        /// <summary>
        /// DDF 參數編號
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 參數單位
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// 參數描述
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 是否為通訊參數
        /// </summary>
        bool IsCommunicationParameter { get; set; }

        /// <summary>
        /// 顯示值 + CommandType
        /// </summary>
        string ValueText { get; }

        /// <summary>
        /// 緩衝值 + CommandType
        /// </summary>
        string BufferValueText { get; set; }

        /// <summary>
        /// 標籤名稱
        /// </summary>
        string LabelName { get; }

        /// <summary>
        /// 預設值
        /// </summary>
        string DefaultValueText { get; }

        /// <summary>
        /// 最小值
        /// </summary>
        string MinimumText { get; }

        /// <summary>
        /// 最大值
        /// </summary>
        string MaximumText { get; }

        /// <summary>
        /// 位址 (供其他程式從通訊讀取用)
        /// </summary>
        int Address { get; }

        /// <summary>
        /// 16 進位位址顯示
        /// </summary>
        string AddressText { get; }

        /// <summary>
        /// 參數型態
        /// </summary>
        ParameterType ParameterType { get; }

        /// <summary>
        /// 參數長度
        /// </summary>
        int Size { get; }

        /// <summary>
        /// 參數屬性
        /// </summary>
        FieldType FieldType { get; }

        /// <summary>
        /// 超連結檔案
        /// </summary>
        string HlpLinkFileName { get; }

        /// <summary>
        /// 超連結檔案頁數
        /// </summary>
        int HlpLinkFilePage { get; }

        /// <summary>
        /// 內含 FieldType 及 此參數可支援的屬性
        /// </summary>
        int FieldAttribute { get; }

        /// <summary>
        /// 是否允許設定隱藏
        /// </summary>
        bool IsSupportHiddenParameter { get; }

        /// <summary>
        /// 是否已設定為隱藏參數
        /// </summary>
        bool IsHiddenParameter { get; set; }

        /// <summary>
        /// 是否允許設定為唯讀
        /// </summary>
        bool IsSupportReadOnly { get; }

        /// <summary>
        /// 是否已設定為唯讀
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// 是否允許設定為檔案寫入
        /// </summary>
        bool IsSupportRam { get; }

        /// <summary>
        /// 是否已設為檔案寫入
        /// </summary>
        bool IsRam { get; }

        /// <summary>
        /// 是否允許設定為需要重啟
        /// </summary>
        bool IsSupportNeedReboot { get; }

        /// <summary>
        /// 此參數是否需要重啟
        /// </summary>
        bool NeedReboot { get; }

        /// <summary>
        /// 是否允許設定為需要重新 On Servo
        /// </summary>
        bool IsSupportNeedServoOff { get; }

        /// <summary>
        /// 此參數是否需要重新 On Servo
        /// </summary>
        bool NeedServoOff { get; }

        /// <summary>
        /// 是否允許設定為是共享參數
        /// </summary>
        bool IsSupportShareType { get; }

        /// <summary>
        /// 此參數是否為共享參數
        /// </summary>
        bool IsShareType { get; }

        /// <summary>
        /// 是否可以為 Online 設定
        /// </summary>
        bool IsSupportRunningSet { get; }

        /// <summary>
        /// 此參數是否可以為 Online 設定
        /// </summary>
        bool CanRunningSet { get; }

        /// <summary>
        /// Maps display text to the configuration value for enumerated parameters;
        /// UpdateComboBoxItem replaces it.
        /// </summary>
        Dictionary<string, object> ComboboxItem { get; }

        /// <summary>
        /// ComboboxItem 的群組版本
        /// </summary>
        List<(string grpNoText, object configValue, string displayName)> ComboboxItemWithGrpNo { get; }

        /// <summary>
        /// Checkbox 顯示名稱
        /// </summary>
        string CheckboxName { get; }
        /// <summary>
        /// 關聯項目集合
        /// </summary>
        ObservableCollection<IAssociationGroup> AssociationItemsList { get; }

        /// <summary>
        /// 此參數在 DL 或 UL 時會連帶影響的參數
        /// </summary>
        ObservableCollection<IReferenceParameterInfo> ReferenceParameterList { get; }

        /// <summary>
        /// 通訊例外訊息內容
        /// </summary>
        string CommunicationExceptionMessage { get; }

        /// <summary>
        /// 是否已選取
        /// </summary>
        bool IsSelectedParameter { get; set; }

        /// <summary>
        /// 參數修改狀態
        /// </summary>
        ModifiedType ModifiedState { get; }

        /// <summary>
        /// 是否數值已修改
        /// </summary>
        bool IsBufferValueModified { get; }

        /// <summary>
        /// 當前緩衝值與預設值不一致
        /// </summary>
        bool IsNotEqualToDefaultValue { get; }

        /// <summary>
        /// 是否參數緩衝值格式錯誤或者超出了範圍
        /// </summary>
        bool IsBufferValueTextFormatErrorOrOutOfRange { get; set; }

        /// <summary>
        /// 參數緩衝值驗證錯誤訊息
        /// </summary>
        string BufferValueTextVerifyErrorMessage { get; set; }

        /// <summary>
        /// The visibility flags below control which columns a view shows for this item.
        /// </summary>
        bool IsNameVisible { get; }

        bool IsAddressVisible { get; }

        bool IsSupportUploadColumnVisible { get; }

        bool IsSupportDownloadColumnVisible { get; }

        /// <summary>
        /// SettingTriggered 事件
        /// </summary>
        System.Action<object> ShowSettingTriggered { get; set; }

        /// <summary>
        /// UploadDownloadTriggered 事件
        /// </summary>
        System.Action<bool, IParameterItem> UploadDownloadTriggered { get; set; }

        /// <summary>
        /// DownloadCommunicationParameterCompleted 事件
        /// </summary>
        System.Action<IParameterItem> DownloadCommunicationParameterCompleted { get; set; }

        /// <summary>
        /// 確認設定位元的 Function
        /// </summary>
        /// <param name="obj"></param>
        void ShowSetting(object obj);

        /// <summary>
        /// 設定 Parent Param
        /// </summary>
        /// <param name="parentParam"></param>
        void SetParentParameter(IParameterItem parentParam);

        /// <summary>
        /// 用來做輸入值驗證的
        /// </summary>
        /// <param name="targetValueText"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        bool BufferValueTextPreCheck(string targetValueText, out string errorMessage);

        /// <summary>
        /// 更新 ComboboxItem 可用的項目
        /// </summary>
        /// <param name="newComboboxItem"></param>
        void UpdateComboBoxItem(Dictionary<string, object> newComboboxItem);
    }
}
