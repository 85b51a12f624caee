/*
 * Holds the device count and slave address limits and answers checks against them. At
 * construction, limit groups are set to be found by profile number, by device group name, or not
 * at all. A lookup that misses falls back to the group for devices outside any defined group.
 * Unless NoRestriction is set, the count, address-range and address-list checks all resolve a
 * group through that one lookup. Some of them then widen the result with the fallback group's
 * allowance when the caller permits undefined device addresses.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Utility;
using static SolsaVel.Common.Utility.RangeUtility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class NumberRestriction : INumberRestriction
    {
        /// <summary>
        /// Lookup mode that GetGroupNumberRestrictionByProfileNoOrDeviceGroupName switches on; it
        /// is set once by whichever public constructor is called.
        /// </summary>
        private readonly NumberRestrictionGroupBy _groupBy;
        /// <summary>
        /// Shared result for NoRestriction lookups: NoConstraint is true and min, max are -1, so every
        /// count and address check against it passes.
        /// </summary>
        private static readonly IGroupNumberRestriction NoConstraintRestriction = new GroupNumberRestriction("NoConstraint", -1, -1, Enumerable.Empty<Section>(), true);

        /// <summary>
        /// Builds the unlimited form: the lookup mode is NoRestriction, so any lookup yields the
        /// shared no-constraint group, and a true flag here makes every check return true before
        /// any lookup.
        /// </summary>
        public NumberRestriction(bool noRestriction)
            : this(-1, -1, Enumerable.Empty<IGroupNumberRestriction>(), new Dictionary<int, IGroupNumberRestriction>(), NoConstraintRestriction, NumberRestrictionGroupBy.NoRestriction)
        {
            NoRestriction = noRestriction;
        }

        /// <summary>
        /// Groups by device group name: the private constructor indexes the group list by name, and
        /// the profile map stays empty.
        /// </summary>
        public NumberRestriction(int min, int max, IEnumerable<IGroupNumberRestriction> numberRestrictionGroups, IGroupNumberRestriction numberRestrictionGroupForDeviceNotDefined)
            : this(min, max, numberRestrictionGroups, new Dictionary<int, IGroupNumberRestriction>(), numberRestrictionGroupForDeviceNotDefined, NumberRestrictionGroupBy.DeviceGroupName)
        {
        }

        /// <summary>
        /// Groups by profile number using the given map as is; the device group name index stays
        /// empty.
        /// </summary>
        public NumberRestriction(int min, int max, IDictionary<int, IGroupNumberRestriction> numberRestrictionGroupsByProfileNo, IGroupNumberRestriction numberRestrictionGroupForDeviceNotDefined)
            : this(min, max, Enumerable.Empty<IGroupNumberRestriction>(), numberRestrictionGroupsByProfileNo, numberRestrictionGroupForDeviceNotDefined, NumberRestrictionGroupBy.ProfileNo)
        {
        }

        public NumberRestriction(INumberRestriction numberRestriction, string basePath)
            : this(numberRestriction.Min, numberRestriction.Max, numberRestriction.NumberRestrictionGroups, numberRestriction.NumberRestrictionsGroupByProfileNo, numberRestriction.NumberRestrictionForDeviceNotInDefinedGroup, numberRestriction.GroupBy)
        {
            Inherited = true;

            // ToList makes a new list, so the source's path is left unchanged: a source path of a
            // with basePath b gives a, b here while the source keeps a alone.
            var newInheritPath = numberRestriction.InheritPath.ToList();
            newInheritPath.Add(basePath);
            InheritPath = newInheritPath;
        }

        private NumberRestriction(int min, int max, IEnumerable<IGroupNumberRestriction> numberRestrictionGroups, IDictionary<int, IGroupNumberRestriction> numberRestrictionGroupsByProfileNo, IGroupNumberRestriction numberRestrictionGroupForDeviceNotDefined, NumberRestrictionGroupBy groupBy)
        {
            Min = min;
            Max = max;

            var dictionaryByDeviceGroup = new Dictionary<string, IGroupNumberRestriction>();
            foreach (var group in numberRestrictionGroups)
            {
                foreach (var deviceGroup in group.DeviceGroups)
                {
                    // A name listed by more than one group keeps the first group: with group A
                    // naming X and Y, then group B naming Y, Y maps to A, and B is reached only
                    // through NumberRestrictionGroups.
                    if (!dictionaryByDeviceGroup.ContainsKey(deviceGroup))
                    {
                        dictionaryByDeviceGroup.Add(deviceGroup, group);
                    }
                }
            }

            NumberRestrictionGroups = numberRestrictionGroups;
            NumberRestrictionsGroupByDeviceGroupName = dictionaryByDeviceGroup;
            NumberRestrictionsGroupByProfileNo = numberRestrictionGroupsByProfileNo;
            NumberRestrictionForDeviceNotInDefinedGroup = numberRestrictionGroupForDeviceNotDefined;
            _groupBy = groupBy;
            InheritPath = Enumerable.Empty<string>();
        }

        public NumberRestrictionGroupBy GroupBy { get { return _groupBy; } }

        public int Min { get; }

        public int Max { get; }

        public IDictionary<int, IGroupNumberRestriction> NumberRestrictionsGroupByProfileNo { get; }

        public IEnumerable<IGroupNumberRestriction> NumberRestrictionGroups { get; }

        public IDictionary<string, IGroupNumberRestriction> NumberRestrictionsGroupByDeviceGroupName { get; }

        public IGroupNumberRestriction NumberRestrictionForDeviceNotInDefinedGroup { get; }

        public bool NoRestriction { get; }

        public bool Inherited { get; }

        /// <summary>
        /// Empty unless built by the inheriting constructor, which appends one base path per level
        /// of inheritance.
        /// </summary>
        public IEnumerable<string> InheritPath { get; }

        /// <summary>
        /// 取得限制條件.
        /// </summary>
        /// <param name="deviceGroupName">Device group name.</param>
        /// <param name="profileNo">Device profile number.</param>
        /// <returns></returns>
        public IGroupNumberRestriction GetGroupNumberRestrictionByProfileNoOrDeviceGroupName(string deviceGroupName, int profileNo)
        {
            // A key missing from the selected map leaves the switch by break and falls through to
            // the not-in-defined-group restriction below.
            switch (_groupBy)
            {
                // The enum's zero value means the grouping was never set, so the lookup throws.
                case default(NumberRestrictionGroupBy):
                    {
                        throw new NotImplementedException("不應沒有定義 NumberRestriction");
                    }
                case NumberRestrictionGroupBy.ProfileNo:
                    {
                        if (NumberRestrictionsGroupByProfileNo.ContainsKey(profileNo))
                        {
                            return NumberRestrictionsGroupByProfileNo[profileNo];
                        }
                        break;
                    }
                case NumberRestrictionGroupBy.DeviceGroupName:
                    {
                        if (NumberRestrictionsGroupByDeviceGroupName.ContainsKey(deviceGroupName))
                        {
                            return NumberRestrictionsGroupByDeviceGroupName[deviceGroupName];
                        }
                        break;
                    }
                case NumberRestrictionGroupBy.NoRestriction:
                    {
                        return NoConstraintRestriction;
                    }
            }

            return NumberRestrictionForDeviceNotInDefinedGroup;
        }

        public bool IsGreaterThanCountMinimum(string deviceGroupName, int profileNo, int count, bool canUsingUndefinedDeviceAddress)
        {
            if (NoRestriction)
            {
                return true;
            }

            // The count is checked against the resolved group alone, and a null from the lookup
            // fails the check.
            var numberRestriction = GetGroupNumberRestrictionByProfileNoOrDeviceGroupName(deviceGroupName, profileNo);
            if (numberRestriction == null)
            {
                return false;
            }

            return numberRestriction.IsGreaterThanCountMinimum(count);
        }

        public bool IsLessThanCountMaximum(string deviceGroupName, int profileNo, int count, bool canUsingUndefinedDeviceAddress)
        {
            if (NoRestriction)
            {
                return true;
            }

            var numberRestriction = GetGroupNumberRestrictionByProfileNoOrDeviceGroupName(deviceGroupName, profileNo);
            if (numberRestriction == null)
            {
                return false;
            }

            // 屬下的站號群組為第二選擇，加算可用量
            // 一般裝置群組若為不限，可為<之最大值.(ex. -1)
            int acclUndefined = 0;
            // When undefined addresses may be used, the fallback group's allowance is added to
            // this group's maximum, and an unlimited fallback makes any count pass.
            if (canUsingUndefinedDeviceAddress)
            {
                var generalDeviceNumberRestriction = NumberRestrictionForDeviceNotInDefinedGroup;
                if (generalDeviceNumberRestriction.NoConstraint || generalDeviceNumberRestriction.Max < 0)
                {
                    return true;
                }

                // Skipped when the lookup already returned the fallback group itself, so its Max
                // is not counted twice.
                if (numberRestriction != generalDeviceNumberRestriction)
                {
                    acclUndefined = generalDeviceNumberRestriction.Max;
                }
            }

            // 這個是一定要的，因為一般裝置群組中的coupler有可能會因為-1無範圍以至於在NumberRestrictionForDeviceNotInDefinedGroup的Max為負，所以會在上方return true
            if (numberRestriction.NoConstraint || numberRestriction.Max < 0)
            {
                return true;
            }

            // For example, a group Max of 4 plus a fallback Max of 2 allows counts up to 6, so 6
            // passes and 7 fails.
            return count <= numberRestriction.Max + acclUndefined;
        }

        public bool IsSlaveAddressInRange(string deviceGroupName, int profileNo, uint slaveAddress, bool canUsingUndefinedDeviceAddress)
        {
            if (NoRestriction)
            {
                return true;
            }

            IGroupNumberRestriction numberRestriction = GetGroupNumberRestrictionByProfileNoOrDeviceGroupName(deviceGroupName, profileNo);
            if (numberRestriction == null)
            {
                return false;
            }

            // When permitted, the fallback group's range is tried first, so an address outside the
            // group's own range can still pass.
            if (canUsingUndefinedDeviceAddress && NumberRestrictionForDeviceNotInDefinedGroup.IsSlaveAddressInRange(slaveAddress))
            {
                return true;
            }

            return numberRestriction.IsSlaveAddressInRange(slaveAddress);
        }

        public object Clone()
        {
            // Rebuilds through the private constructor, passing the same profile map and group
            // sequence instances, so these are shared with the clone while the device group name
            // index is built anew.
            return new NumberRestriction(Min, Max, NumberRestrictionGroups, NumberRestrictionsGroupByProfileNo, NumberRestrictionForDeviceNotInDefinedGroup, _groupBy);
        }

        /// <summary>
        /// Get available address list.
        /// </summary>
        /// <param name="deviceGroupName">Device group name.</param>
        /// <param name="profileNo">Device profile number.</param>
        /// <param name="minValue">Min value of address.</param>
        /// <param name="maxValue">Max value of address.</param>
        /// <param name="canUsingUndefinedDeviceAddress">Can using undefined device address or not.</param>
        /// <returns></returns>
        public MyResult<IEnumerable<uint>> GetAvailableAddrList(string deviceGroupName, int profileNo, uint minValue, uint maxValue, bool canUsingUndefinedDeviceAddress)
        {
            // Without restriction, every address from minValue to maxValue inclusive is offered,
            // with no group lookup.
            if (NoRestriction)
            {
                // Enumerable.Range takes a start and a count, so the count is maxValue - minValue + 1.
                // For example, 1 and 5 give 1 to 5. A value above int.MaxValue wraps negative when
                // cast and Range throws.
                return MyResult<IEnumerable<uint>>.OK(Enumerable.Range((int)minValue, (int)(maxValue - minValue + 1)).Select(x => (uint)x));
            }

            var deviceNumberRestriction = GetGroupNumberRestrictionByProfileNoOrDeviceGroupName(deviceGroupName, profileNo);
            if (deviceNumberRestriction == null)
            {
                return MyResult<IEnumerable<uint>>.Failure("Device doesn't have proper address constraint.");
            }

            var addressList = new List<uint>();

            if (canUsingUndefinedDeviceAddress)
            {
                // Fallback addresses go in first when allowed, and the resolved group's own
                // addresses follow.
                addressList.AddRange(this.NumberRestrictionForDeviceNotInDefinedGroup.GetAvailableAddrList(minValue, maxValue));
            }

            // After both lists are added, duplicates are dropped and the rest are sorted
            // ascending: fallback 3, 4 and group 1, 3 give 1, 3, 4.
            addressList.AddRange(deviceNumberRestriction.GetAvailableAddrList(minValue, maxValue));

            // 移除重複值.
            return MyResult<IEnumerable<uint>>.OK(addressList.ToHashSet().OrderBy(x => x).ToList());
        }
    }
}
