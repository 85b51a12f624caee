/*
 * Gathers the state a wizard shares: module info, parameter lists keyed by int, the group tree,
 * the communication layer, and the connection and online flags. SyncParametersBufferValue copies
 * values edited offline from another parameter set into the held one.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// LCWizard資源
    /// </summary>
    public interface ILCWizardResource
    {
        /// <summary>
        /// In LCWizardResource this delegate is invoked with the new value, and only when IsOnline
        /// really changes.
        /// </summary>
        Action<bool> OnlineStatusChangedEvent { get; set; }
        /// <summary>
        ///檢查是否為第一次同步訊號(含其他執行緒)控制器，若是沒有進入成功UploadInitialize()，後續不可觸發UI上的按鈕互動等等
        /// </summary>
        bool IsControllerConnected { get; set; }

        /// <summary>
        /// Unlike IsControllerConnected, assigning this is tied to OnlineStatusChangedEvent in
        /// LCWizardResource.
        /// </summary>
        bool IsOnline { get; set; }

        /// <summary>
        ///目前連線的模組資訊
        /// </summary>
        ILCModuleInfo LCModuleInfo { get; }

        /// <summary>
        ///目前模組的所有設定的Parameters
        /// </summary>
        Dictionary<int, List<ILCParameterItem>> AllLCParameterDicts { get; }

        /// <summary>
        /// 目前模組的所有的類別清單，並且描述這此的架構以及Parameter的清單
        /// </summary>
        List<ILCParameterGroup> AllLCParameterGroups { get; set; }

        /// <summary>
        /// 溝通層，與控制器溝通，透過Load、Save、MonitorLoad等等方法，做Host端和和控制器端的同步
        /// </summary>
        ILCCommunication LCCommunication { get; }

        /// <summary>
        /// 同步使用者離線設定期間的Parameter數值，不包含Editor Online之後的新數值
        /// </summary>
        void SyncParametersBufferValue(Dictionary<int, List<ILCParameterItem>> lcParameterDicts);
    }
}
