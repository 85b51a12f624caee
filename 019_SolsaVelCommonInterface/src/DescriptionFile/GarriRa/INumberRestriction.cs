using System;
using System.Collections.Generic;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// Slave count and address limits for a master, grouped either by profile number or by device
    /// group name, as GroupBy says.
    /// </summary>
    public interface INumberRestriction : ICloneable, InheritableRestriction
    {
        /// <summary>
        /// NumberRestriction最小值
        /// 若有定義NumberRestrictionGroups，則min為所有子群min的最小值。
        /// </summary>
        int Min { get; }


        /// <summary>
        /// NumberRestriction最大值
        /// 若有定義NumberRestrictionGroups，則max為所有子群max的最大值。
        /// </summary>
        int Max { get; }


        /// <summary>
        /// Used when GroupBy is ProfileNo.
        /// </summary>
        IDictionary<int, IGroupNumberRestriction> NumberRestrictionsGroupByProfileNo { get; }
        /// <summary>
        /// Used when GroupBy is DeviceGroupName.
        /// </summary>
        IDictionary<string, IGroupNumberRestriction> NumberRestrictionsGroupByDeviceGroupName { get; }


        /// <summary>
        /// 針對沒有在定義內的裝置需要特別IRestriction in NumberRestrictionsGroupByProfileNo、NumberRestrictionsGroupByDeviceGroupName
        /// </summary>
        IGroupNumberRestriction NumberRestrictionForDeviceNotInDefinedGroup { get; }


        /// <summary>
        /// When true, counts and addresses are not limited.
        /// </summary>
        bool NoRestriction { get; }
        NumberRestrictionGroupBy GroupBy { get; }
        /// <summary>
        /// All groups, whichever key the two lookups use.
        /// </summary>
        IEnumerable<IGroupNumberRestriction> NumberRestrictionGroups { get; }


        /// <summary>
        /// 1. 判斷這個GroupNumberRestriction是否為NoConstraint。
        /// 2. 檢查Restriction是用設備群組名稱還是用ProfileID做配置依據
        ///     用設備群組名稱：檢查掃網結果中的群組名稱是否在Restriction中有定義，然後決定要回傳空值還是裝置群組Restriction
        ///     用ProfileID：已抓取的Profile沒在設備ID限制中，但是資料型態在設備ID限制定義中是沒有Profile ID的，因此會回傳空值。
        ///     當所有可能性都不符合，回傳空值。
        /// </summary>
        /// <param name="deviceGroupName"></param>
        /// <param name="profileNo"></param>
        /// <returns></returns>
        IGroupNumberRestriction GetGroupNumberRestrictionByProfileNoOrDeviceGroupName(string deviceGroupName, int profileNo);


        /// <summary>
        /// 檢查從屬裝置數量是否大於EsiNumberRestriction機制定義的最小值，少於最小值時會跳出警告。
        /// </summary>
        /// <param name="deviceGroupName"></param>
        /// <param name="profileNo"></param>
        /// <param name="count"></param>
        /// <param name="canUsingUndefinedDeviceAddress"></param>
        /// <returns></returns>
        bool IsGreaterThanCountMinimum(string deviceGroupName, int profileNo, int count, bool canUsingUndefinedDeviceAddress);


        /// <summary>
        /// 檢查從屬裝置數量是否大於EsiNumberRestriction機制定義的最大值，超過最大值時會跳出警告。
        /// 接著使用ProfileID來檢查count是否符合NumberRestriction的最大值Max
        /// 當所有可能性都不符合，回傳true。
        /// </summary>
        /// <param name="deviceGroupName"></param>
        /// <param name="profileNo"></param>
        /// <param name="count"></param>
        /// <param name="canUsingUndefinedDeviceAddress"></param>
        /// <returns></returns>
        bool IsLessThanCountMaximum(string deviceGroupName, int profileNo, int count, bool canUsingUndefinedDeviceAddress);


        /// <summary>
        /// 檢查從屬裝置地址是否在EsiNumberRestriction機制定義的範圍內，不符合要求時會跳出警告。
        /// </summary>
        /// <param name="deviceGroupName"></param>
        /// <param name="profileNo"></param>
        /// <param name="slaveAddress"></param>
        /// <param name="canUsingUndefinedDeviceAddress"></param>
        /// <returns></returns>
        bool IsSlaveAddressInRange(string deviceGroupName, int profileNo, uint slaveAddress, bool canUsingUndefinedDeviceAddress);


        /// <summary>
        /// 取得可用裝置站號
        /// </summary>
        /// <param name="deviceGroupName"></param>
        /// <param name="profileNo"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="canUsingUndefinedDeviceAddress"></param>
        /// <returns></returns>
        MyResult<IEnumerable<uint>> GetAvailableAddrList(string deviceGroupName, int profileNo, uint minValue, uint maxValue, bool canUsingUndefinedDeviceAddress);
    }
}
