/*
 * Carries a scanned device from the scan step to the code that adds it as a station. It holds the
 * DeviceModel, firmware, address, station and serial numbers, EDS name, fieldbus, working mode,
 * master id, baud rate, Modbus setup data and any extra modules to add. NeedAddExternalModule is
 * derived from AddModuleInfos rather than stored.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System.Collections.Generic;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// 用于扫描时传输数据
    /// </summary>
    public class AddScannedDevModel
    {
        #region 属性

        /// <summary>
        /// 扫描到需要添加的设备类型
        /// </summary>
        public DeviceModel AddDeviceInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 扫描到需要添加的设备的固件版本
        /// </summary>
        public string AddDeviceFirmwareVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 扫描到站号
        /// </summary>
        public string ScannedAddress
        {
            get;
            set;
        }

        /// <summary>
        /// 扫描到从站号
        /// </summary>
        public string ScannedStationNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 扫描到序列号
        /// </summary>
        public string ScannedSerialNum
        {
            get;
            set;
        }

        /// <summary>
        /// 前缀 _ _FAN
        /// </summary>
        public string EdsName
        {
            get;
            set;
        }

        /// <summary>
        /// 总线类型
        /// </summary>
        public FieldbusType FieldbusType
        {
            get;
            set;
        }

        /// <summary>
        /// 是否需要将模块也添加到列表中
        /// </summary>
        public bool NeedAddExternalModule
        {
            // True only for a non-null, non-empty list: null or zero entries give false, and one
            // or more entries give true.
            get {
                return (null != AddModuleInfos) && (AddModuleInfos.Count > 0);
            }
        }

        /// <summary>
        /// 是否被添加到 DataGrid 里面
        /// </summary>
        public bool IsEdsNameReplaced
        {
            get;
            set;
        }

        /// <summary>
        /// 需要添加的模块的信息
        /// </summary>
        public List<AddModuleInfo> AddModuleInfos
        {
            get;
            set;
        }

        /// <summary>
        /// 用于添加从站时，传参
        /// </summary>
        public PelreLin.DranoVel.Communication.Setup.Commgr.IModbusCommgrSetupData CommgrSetupData
        {
            // Typed to IModbusCommgrSetupData, so only Modbus setup data can be carried here.
            get;
            set;
        }

        /// <summary>
        /// 工作模式
        /// </summary>
        public WorkingMode WorkingMode
        {
            get;
            set;
        }

        /// <summary>
        /// 是不是现场设备(模块)
        /// </summary>
        public bool IsFieldDevice
        {
            get;
            set;
        }

        public string MasterDeviceId
        {
            get;
            set;
        }

        public uint BaudRate
        {
            get;
            set;
        }
        #endregion 属性
    }

    /// <summary>
    /// 用于网络拓扑上的模块信息
    /// </summary>
    public struct AddModuleInfo
    {
        /// <summary>
        /// Because AddModuleInfo is a struct, changing a property on an element read from
        /// AddModuleInfos changes only that copy; the element must be written back through the list
        /// indexer.
        /// </summary>
        public string ProductClass
        {
            get;
            set;
        }

        public string ProductCode
        {
            get;
            set;
        }

        public string FirmwareVersion
        {
            get;
            set;
        }

        public int Address
        {
            get;
            set;
        }
    }
}
