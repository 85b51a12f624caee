using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction
    /// </summary>
    public interface IRestriction
    {
        /// <summary>
        /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction/NumberRestriction
        /// </summary>
        INumberRestriction NumberRestriction { get; }


        /// <summary>
        /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction/Info
        /// </summary>
        IInfo Info { get; }


        /// <summary>
        /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction/SlaveDevicesGroups
        /// Key: 群組名稱。若群組名稱為空值或是null，將會省略匯入，因為群組名稱就是資料夾結構。
        /// Value: 裝置限制資訊。
        /// </summary>
        IDictionary<string, IEnumerable<ISlaveDevice>> SlaveDevicesGroups { get; }


        /// <summary>
        /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction/SlaveDevicesGroups
        /// SlaveDevice
        /// </summary>
        IEnumerable<ISlaveDevice> Devices { get; }


        /// <summary>
        /// Chain of restriction names this restriction was inherited through.
        /// </summary>
        IEnumerable<string> InheritPath { get; }


        /// <summary>
        /// Include shows devices missing from the restriction file; Exclude shows only the devices
        /// defined there.
        /// </summary>
        UndefinedDeviceHandlingMode UndefinedDeviceHandlingMode { get; }


        /// <summary>
        /// True when only listed devices may be used, matching the Exclude handling mode.
        /// </summary>
        bool IsWhiteListMode { get; }


        /// <summary>
        /// Key: VendorId 與 ProductCode
        /// </summary>
        IReadOnlyDictionary<EsiVendorAndDevice, ISlaveDevice> DeviceLookUpbyVendorIdAndProdId { get; }


        /// <summary>
        /// 取得此Esi裝置在Restriction中的分類名稱。
        /// </summary>
        /// <param name="esiDevice"></param>
        /// <returns></returns>
        bool TryGetGroupNameByEsiDevice(IEsiDevice esiDevice, out string groupName);


        /// <summary>
        /// 取得此Esi裝置在Restriction中的複寫資料/規格。
        /// </summary>
        /// <param name="esiDevice"></param>
        /// <param name="slaveOverwriteInfo"></param>
        /// <returns></returns>
        bool TryGetSlaveOverwriteInfoByEsiDevice(IEsiDevice esiDevice, out ISlaveDevice slaveOverwriteInfo);


        /// <summary>
        /// 取得此Esi裝置在Restriction中Revision Number所對應的的客製設定
        /// </summary>
        /// <param name="esiDevice"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        bool TryGetDeviceCustomizedSettingByEsiDevice(IEsiDevice esiDevice, out IDeviceCustomizedSetting setting);


        /// <summary>
        /// Available station addresses for a device, resolved through its group or profile;
        /// canUsingUndefinedDeviceAddress lets devices outside any defined group also receive
        /// addresses.
        /// </summary>
        MyResult<IEnumerable<uint>> GetAvailableAddrList(IEsiDevice esiDevice, ESI.IDevice device, uint minValue, uint maxValue, bool canUsingUndefinedDeviceAddress);


        /// <summary>
        /// EsiNumberRestriction用ProfileID來分群組
        /// </summary>
        /// <param name="slavesByProfile"></param>
        /// <param name="canUsingUndefinedDeviceAddress"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        bool CheckCountAndAddressRangeByProfileNo(Dictionary<ProfileNo, List<(string name, uint nodeAddress)>> slavesByProfile, bool canUsingUndefinedDeviceAddress, out IEnumerable<string> messages);


        /// <summary>
        /// EsiNumberRestriction用設備名稱來分群組
        /// </summary>
        /// <param name="slaveCountByGroupName"></param>
        /// <param name="slaveAddrInfoByGroupName"></param>
        /// <param name="canUsingUndefinedDeviceAddress"></param>
        /// <param name="undefinedDevices"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        bool CheckCountAndAddressRangeByGroupName(Dictionary<string, int> slaveCountByGroupName, Dictionary<string, IEnumerable<(string name, uint nodeAddress)>> slaveAddrInfoByGroupName, bool canUsingUndefinedDeviceAddress, IEnumerable<(string name, uint nodeAddress)> undefinedDevices, out IEnumerable<string> messages);
    }


    /// <summary>
    /// Restriction data for one firmware version string, kept before it is keyed by a parsed
    /// version.
    /// </summary>
    public interface IRestrictionForEachFwVer
    {
        string Version { get; }


        /// <summary>
        /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction/NumberRestriction
        /// </summary>
        INumberRestriction NumberRestriction { get; }


        /// <summary>
        /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction/Info
        /// </summary>
        IInfo Info { get; }


        /// <summary>
        /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction/SlaveDevicesGroups
        /// Key: 群組名稱。若群組名稱為空值或是null，將會省略匯入，因為群組名稱就是資料夾結構。
        /// </summary>
        IDictionary<string, IEnumerable<ISlaveDevice>> SlaveDevicesGroups { get; }


        /// <summary>
        /// deltaecat.xml -> Master/RestrictionsByFWVer/Restriction/SlaveDevicesGroups
        /// </summary>
        IEnumerable<ISlaveDevice> Devices { get; }
    }
}
