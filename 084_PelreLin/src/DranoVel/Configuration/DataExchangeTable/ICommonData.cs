/*
 * Sets the contract for one editable row of a data-exchange table. A row holds its enable flag,
 * the chosen slave device and that device's product identity, local and remote registers with
 * their lengths and allowed length ranges, and checks on user-entered text. As an IEditableObject
 * the row also takes BeginEdit, EndEdit and CancelEdit calls. Every check returns a bool and hands
 * its message back through a ref errorContent string, so callers must pass an assigned string.
 * Master device details are not a property here; the row asks for them through a Func-returning
 * event.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using PelreLin.DIAStudio.Configuration.DataExchangeTable;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public interface ICommonData : IEditableObject
    {
        int RowNumber { get; set; }

        bool IsDataExEnable { get; set; }

        string SelectedReadDataType { get; set; }

        string SelectedWriteDataType { get; set; }

        /// <summary>
        /// Choices for the slave device picker; SelectedSlaveDeviceName holds the current pick.
        /// </summary>
        ObservableCollection<DeviceNameItem> SlaveDeviceNameItemList { get; set; }

        DeviceNameItem SelectedSlaveDeviceName { get; set; }

        /// <summary>
        /// 產品型號
        /// </summary>
        string SlaveProductType { get; set; }

        /// <summary>
        /// 產品類型編號代碼
        /// </summary>
        string SlaveProductCode { get; set; }

        /// <summary>
        /// 產品類別代碼
        /// </summary>
        ProductClassCode SlaveProductClass { get; set; }

        RegisterTables RegisterTables { get; set; }

        string ReadLocalReg { get; set; }

        string WriteLocalReg { get; set; }

        string ReadRemoteReg { get; set; }

        string WriteRemoteReg { get; set; }

        uint ReadLength { get; set; }

        uint WriteLength { get; set; }

        ValueRange ReadLengthValueRange { get; set; }

        ObservableCollection<string> ReadLengthList { get; set; }

        ValueRange WriteLengthValueRange { get; set; }

        ObservableCollection<string> WriteLengthList { get; set; }

        /// <summary>
        /// 配置內容更新配置
        /// </summary>
        bool IsNeedUpdate { get; set; }

        /// <summary>
        /// Because the event returns a value, invoking it with several handlers yields only the
        /// last handler's result.
        /// </summary>
        event Func<MasterDevInfo> GetMasterDeviceInformationEvent;

        bool SetDefaultConfig(MasterDevInfo masterDevInfo = null);

        Product.DDF.Parser.Type GetSelectedReadDataType();

        Product.DDF.Parser.Type GetSelectedWriteDataType();

        MasterDevInfo GetMasterDeviceInformation();

        /// <summary>
        /// 設置讀寫長度
        /// </summary>
        /// <param name="rwAttribute"></param>
        /// <param name="length"></param>
        void SetReadWriteLength(RWAttribute rwAttribute, int length = 0);

        /// <summary>
        /// The value is passed by ref, so a check can hand back rewritten text alongside its
        /// verdict.
        /// </summary>
        bool CheckSlaveTextFormat(object source, RWAttribute rwAttribute, ref string value, ref string errorContent);

        bool CheckMasterTextFormat(object source, RWAttribute rwAttribute, ref string value, ref string errorContent);

        bool CheckIPAddressTextFormat(string value, ref string errorContent);

        bool CheckReadLengthTextFormat(string curValue, ref string errorContent);

        bool CheckWriteLengthTextFormat(string curValue, ref string errorContent);

        /// <summary>
        /// 檢查從站寄存器是否超出範圍
        /// </summary>
        bool CheckSlaveAddressAndLengthOutOfRange(RWAttribute rwAttribute, string curValue, ref string errorContent, bool displayErrorMsg = true);

        /// <summary>
        /// Overload that takes the remote register, the length as text and the Modbus register kind
        /// as arguments.
        /// </summary>
        bool CheckSlaveAddressAndLengthOutOfRange(RWAttribute rwAttribute, string remoteReg, string curLength, StandardModbus standardModbusRegType, ref string errorContent, bool displayErrorMsg = true);

        void UpdateMonitorData(string status, string errorCode);

        string RemoveIEC61131_TextFormatConverter(string curValue);
    }
}
