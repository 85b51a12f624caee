/*
 * Count and address rules for one group of slave devices: a Min to Max device count, address
 * sections in IdIntevals, and nested sub-groups reachable both as a sequence and by device group
 * name. The check methods take one count or one address and return a bool, while the Compile
 * methods take whole dictionaries keyed by group name and report through MyResult.
 */
using System.Collections.Generic;
using SolsaVel.Common.Utility;
using static SolsaVel.Common.Utility.RangeUtility;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public interface IGroupNumberRestriction
    {
        string GroupName { get; }
        IEnumerable<string> DeviceGroups { get; }
        IEnumerable<IGroupNumberRestriction> SubNumberRestrictionGroups { get; }
        /// <summary>
        /// By-name lookup of sub-restrictions, alongside the sequence above.
        /// </summary>
        IReadOnlyDictionary<string, IGroupNumberRestriction> SubNumberRestrictionByDeviceGroup { get; }


        /// <summary>
        /// 多語系說明
        /// </summary>
        IReadOnlyDictionary<int, string> DescriptionByLcid { get; }


        /// <summary>
        /// Group 說明
        /// </summary>
        string Description { get; }


        /// <summary>
        /// 可設定個數最小值
        /// </summary>
        int Min { get; }


        /// <summary>
        /// 可設定個數最大值
        /// </summary>
        int Max { get; }


        /// <summary>
        /// 範圍檢查
        /// </summary>
        IEnumerable<Section> IdIntevals { get; }


        /// <summary>
        /// No restriction
        /// </summary>
        bool NoConstraint { get; }


        /// <summary>
        /// 檢查從屬裝置數量是否大於EsiNumberRestriction機制定義的最小值，少於最小值時會跳出警告。
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        bool IsGreaterThanCountMinimum(int count);


        /// <summary>
        /// 檢查從屬裝置數量是否大於EsiNumberRestriction機制定義的最大值，超過最大值時會跳出警告。
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        bool IsLessThanCountMaximum(int count);


        /// <summary>
        /// 檢查從屬裝置地址是否在EsiNumberRestriction機制定義的範圍內，不符合要求時會跳出警告。
        /// </summary>
        /// <param name="slaveAddress"></param>
        /// <returns></returns>
        bool IsSlaveAddressInRange(uint slaveAddress);


        /// <summary>
        /// 從已經編譯成Section結構的可用單一或多值區域中，找出第一個可用的單一數值。
        /// Section.Min.Inclusive和Section.Max.Inclusive都為true時，
        /// Section.Min和Section.Max相同。
        /// </summary>
        /// <param name="usedSlaveAddresses"></param>
        /// <param name="availableSlaveAddress"></param>
        /// <returns></returns>
        bool GetFirstAvailableSlaveAddress(IEnumerable<uint> usedSlaveAddresses, out uint availableSlaveAddress);


        /// <summary>
        /// Takes a uint window from minValue to maxValue; unlike the INumberRestriction version, it
        /// returns a bare sequence, not a MyResult.
        /// </summary>
        IEnumerable<uint> GetAvailableAddrList(uint minValue, uint maxValue);

        /// <summary>
        /// Takes each group's devices as display name and full address pairs, plus the restriction
        /// for devices in no defined group, and returns error text through errorMessages beside the
        /// MyResult.
        /// </summary>
        MyResult CompileRange(Dictionary<string, IEnumerable<(string displayName, uint fullAddress)>> slaveAddrInfoByGroupName, IGroupNumberRestriction undefinedGroupNumberRestriction, out List<string> errorMessages);


        /// <summary>
        /// Count counterpart of CompileRange: one device count per group name, the same
        /// undefined-group restriction, and no message list.
        /// </summary>
        MyResult CompileCount(Dictionary<string, int> slaveCountByGroupName, IGroupNumberRestriction undefinedGroupNumberRestriction);
    }
}
