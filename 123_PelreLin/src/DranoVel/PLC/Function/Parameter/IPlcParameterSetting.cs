using System.Collections.Generic;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Threading.Tasks;
using System.Threading;
using PelreLin.DranoVel.Plc.Function.Parameter.Utility;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Parameter.Utility;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// PlcParameterSetting
    /// 用來管理各家PLC之PlcParameterSetting介面
    /// </summary>
    public interface IPlcParameterSetting
    {
        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        string DeviceName { get; }

        /// <summary>
        /// 取得群組列表
        /// </summary>
        List<string> GetGroupIdList();

        /// <summary>
        /// 取得參數
        /// </summary>
        /// <param name="parameterId"> </param>
        IParameterItem GetParameter(string parameterId);

        /// <summary>
        /// 取得參數
        /// </summary>
        /// <param name="parameterId"></param>
        IParameterItem GetParameter(int parameterId);

        /// <summary>
        /// 取得參數
        /// </summary>
        /// <param name="parameterId"></param>
        /// <param name="parameterBit"></param>
        IParameterItem GetParameter(int parameterId, int parameterBit);

        /// <summary>
        /// 取得參數
        /// </summary>
        /// <param name="address"></param>
        IParameterItem GetParameterByAddress(int address);

        /// <summary>
        /// 加入參數編輯頁面
        /// </summary>
        /// <param name="sourceNode"></param>
        void AppendTreeNode(ITreeNodeItem sourceNode);

        /// <summary>
        /// 設定下載前所需的裝置通訊設定
        /// </summary>
        /// <returns></returns>
        Task SpecifyDownloadToDeviceCommunicationSettingAsync(Func<Task> connectionValidator, CancellationToken cancellationToken = default(CancellationToken), int millisecondsTimeout = 5000);


        /// <summary>
        /// 確認是否為孤立的參數。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        bool IsOrphanParameter(IParameterItem parameter); 

        /// <summary>
        /// Hw Config Upload
        /// </summary>
        void DoHWConfigCommunicationUpload();

        /// <summary>
        /// Hw Config Download, 依各Module位置對應的參數設定下載
        /// </summary>
        void DoHWConfigCommunicationDownload(Dictionary<PelreLin.DranoVel.Plc.Function.HWConfig.HWCommunicationManager.ModuleLocation, PlcParameterSetting> moduleParameterList, IOModuleDataInfo inIOModuleDataInfo);

        /// <summary>
        /// Hw Config Download
        /// </summary>
        void DoHWConfigCommunicationDownload(IOModuleDataInfo inIOModuleDataInfo);

        /// <summary>
        /// 處理上傳上來的模組資料
        /// </summary>
        void RecoverDataInfoFromCommunicationUpload(PhysicalModule moduleDataInfo);

        /// <summary>
        /// Hw-Config
        /// </summary>
        /// <param name="withReadonly"> </param>
        ParameterData GetParameterDataForCommunicationDownload(bool withReadonly);

        /// <summary>
        /// 設定Plc內所有Module的參數, 以Module位置對應PlcParameterSetting
        /// </summary>
        /// <param name="inModuleParameterList"></param>
        void SetModuleParameterList(Dictionary<HWCommunicationManager.ModuleLocation, PlcParameterSetting> inModuleParameterList);

        /// <summary>
        /// Stores the I/O module data that the download overloads also receive as a parameter.
        /// </summary>
        void SetIOModuleDataInfo(IOModuleDataInfo inIOModuleDataInfo);

        /// <summary>
        /// Closes the parameter setting view.
        /// </summary>
        void ClosePlcParameterSettingView();

        /// <summary>
        /// Hw Config 變更機種時取出轉換用的參數資料
        /// </summary>
        /// <param name="outExtractedData">取出的參數資料</param>
        /// <returns></returns>
        bool HWConfigChangeSeries_ExtractConversionParameterData(out PlcParameterCommonModel outExtractedData);

        /// <summary>
        /// Hw Config 變更機種時寫入轉換用的參數資料
        /// </summary>
        /// <param name="oldDeviceInfo">原機種資訊</param>
        /// <param name="injectingData">要寫入的參數資料</param>
        /// <param name="isUpwardCompatibleChanging">是否為向上相容的變更</param>
        /// <returns></returns>
        bool HWConfigChangeSeries_InjectConversionParameterData(OldDeviceInfo oldDeviceInfo, PlcParameterCommonModel injectingData, bool isUpwardCompatibleChanging);
    }
}
