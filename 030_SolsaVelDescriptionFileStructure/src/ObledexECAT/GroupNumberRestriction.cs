/*
 * Models a nested count and address restriction for groups of slave devices. Each restriction
 * names the device groups it covers, a Min and Max device count and address intervals, and it can
 * hold child restrictions. The constructor caps Max by the number of addresses in the intervals,
 * picks a description for the current UI language and maps each device group to the first child
 * that also lists it. CompileCount and CompileRange check one level and then recurse into the
 * children, passing along an optional catch-all restriction whose Max and intervals give extra
 * room.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Utility;
using static SolsaVel.Common.Utility.RangeUtility;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class GroupNumberRestriction : IGroupNumberRestriction
    {
        /// <summary>
        /// 注意 max包含flexibleDevice數量. 同設備會被合併
        /// </summary>
        public GroupNumberRestriction(string groupName, int min, int max, IEnumerable<Section> idIntevals, bool noConstraint) :
            this(groupName, min, max, idIntevals, noConstraint, Enumerable.Empty<GroupNumberRestriction>(),
                new Dictionary<int, string>(), Enumerable.Empty<string>())
        {

        }

        /// <summary>
        /// 注意 max包含flexibleDevice數量. 同設備會被合併
        /// </summary>
        public GroupNumberRestriction(string groupName, int min, int max, IEnumerable<Section> idIntevals, bool noConstraint,
            IEnumerable<GroupNumberRestriction> subGroups, IReadOnlyDictionary<int, string> decriptionByLcid, IEnumerable<string> deviceGroups)
        {
            this.GroupName = groupName;
            // A negative min is stored as zero, meaning no lower bound.
            this.Min = min > 0 ? min : 0;
            this.Max = max;
            this.IdIntevals = idIntevals;
            // With intervals start 1 length 10 and start 20 length 5, the else branch adds both
            // lengths, giving totalCount 15.
            var sectionLast = new Section(0, 0);
            uint totalCount = 0;
            foreach (var section in IdIntevals.OrderBy(x => x.StartValue))
            {
                if (section.StartValue < sectionLast.StartValue + sectionLast.Length)
                {
                    totalCount += (section.StartValue + section.Length - sectionLast.StartValue - sectionLast.Length);
                } 
                else
                {
                    totalCount += section.Length;
                }
            }
            // 注意 max包含flexibleDevice數量. 所以以下統計為fixed device最大數量，非Max.
            if (max < 0 || (uint)max > totalCount)
            {
                // With 15 addresses, a max of -1 or 20 becomes 15, while 8 stays 8. With no
                // intervals totalCount is 0, so any nonzero max becomes 0.
                this.Max = (int)totalCount;
            }
            this.NoConstraint = noConstraint;
            this.DescriptionByLcid = decriptionByLcid;
            // The description falls back from the LCID of the current thread's UI culture, to
            // 1033, to the first entry the dictionary enumerates, and finally to a fixed text.
            var currentLcid = Thread.CurrentThread.CurrentUICulture.LCID;
            if (this.DescriptionByLcid.ContainsKey(currentLcid))
            {
                this.Description = this.DescriptionByLcid[currentLcid];
            }
            else if (this.DescriptionByLcid.ContainsKey(1033 /* English */)
                )
            {
                this.Description = this.DescriptionByLcid[1033 /* English */];
            }
            else if (this.DescriptionByLcid.Any())
            {
                this.Description = this.DescriptionByLcid.First().Value;
            }
            else
            {
                this.Description = "unknown devices";
            }
            this.SubNumberRestrictionGroups = subGroups.ToList();
            // Each of this restriction's device groups maps to the first child listing it, and
            // groups no child lists are left out. A device group that appears twice in
            // deviceGroups and is listed by a child makes dict.Add throw ArgumentException.
            var dict = new Dictionary<string, IGroupNumberRestriction>();
            foreach (var deviceGroup in deviceGroups)
            {
                var subGroup = subGroups.FirstOrDefault(x => x.DeviceGroups.Contains(deviceGroup));
                if(subGroup != null)
                {
                    dict.Add(deviceGroup, subGroup);
                }
            }
            this.SubNumberRestrictionByDeviceGroup = new ReadOnlyDictionary<string, IGroupNumberRestriction>(dict);
            this.DeviceGroups = deviceGroups.ToArray();
        }

        public string GroupName { get; }
        public int Min { get; }
        /// <summary>
        /// Max is the ceiling for fixed devices after the constructor's capping; CompileCount
        /// widens it by the catch-all restriction's Max.
        /// </summary>
        public int Max { get; }
        public IEnumerable<Section> IdIntevals { get; }
        public bool NoConstraint { get; }
        public IReadOnlyDictionary<int, string> DescriptionByLcid { get; }
        public string Description { get; }
        public IEnumerable<string> DeviceGroups { get; }
        public IEnumerable<IGroupNumberRestriction> SubNumberRestrictionGroups { get; }
        public IReadOnlyDictionary<string, IGroupNumberRestriction> SubNumberRestrictionByDeviceGroup { get; }

        /// <summary>
        /// The check passes when NoConstraint is set or Min is negative. Otherwise count must reach
        /// Min: Min 2 accepts 2 and rejects 1.
        /// </summary>
        public bool IsGreaterThanCountMinimum(int count)
        {
            if (this.NoConstraint)
            {
                return true;
            }
            if (this.Min < 0)
            {
                return true;
            }
            return count >= this.Min;
        }

        public bool IsLessThanCountMaximum(int count)
        {
            if (this.NoConstraint)
            {
                return true;
            }
            if (this.Max < 0)
            {
                return true;
            }
            return count <= this.Max;
        }        

        public bool IsSlaveAddressInRange(uint slaveAddress)
        {
            if (this.NoConstraint)
            {
                return true;
            }
            if (!this.IdIntevals.Any())
            {
                return true;
            }
            // An interval starting at 5 with length 3 covers 5, 6 and 7. Address 7 gives 7 - 5 = 2
            // < 3 and passes, while 8 gives 3 and fails. Only intervals starting at or below the
            // address are tested, so the unsigned subtraction cannot wrap.
            foreach (var interval in this.IdIntevals.Where(x => x.StartValue <= slaveAddress))
            {
                var start = interval.StartValue;
                var count = interval.Length;
                if ((slaveAddress - start) < count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 需注意slaveAddress亦需為unsigned
        /// </summary>
        public bool GetFirstAvailableSlaveAddress(IEnumerable<uint> usedSlaveAddresses, out uint availableSlaveAddress)
        {
            // NoConstraint is not consulted here; the search uses only IdIntevals.
            return GetFirstAvailableSlaveAddressInIntervalsSet(usedSlaveAddresses, out availableSlaveAddress, this.IdIntevals);
        }

        public IEnumerable<uint> GetAvailableAddrList(uint minValue, uint maxValue)
        {
            var availableAddrList = new List<uint>();
            foreach (var interval in this.IdIntevals)
            {
                // Each interval is clipped to minValue..maxValue with inclusive ends. Start 10
                // length 5 covers 10..14, so limits 12 and 20 yield 12, 13 and 14. Results follow
                // interval order, and overlapping intervals add the same address more than once.
                var intervalStart = (int)(minValue > interval.StartValue ? minValue : interval.StartValue);
                var intervalEnd = (int)(maxValue < interval.StartValue + interval.Length - 1 ? maxValue : interval.StartValue + interval.Length - 1);
                if (intervalEnd >= intervalStart)
                {
                    availableAddrList.AddRange(Enumerable.Range(intervalStart, intervalEnd - intervalStart + 1).Select(x => (uint)x));
                }
            }
            return availableAddrList;
        }

        public MyResult CompileCount(Dictionary<string, int> slaveCountByGroupName, IGroupNumberRestriction undefinedGroupNumberRestriction)
        {
            // This reads undefinedGroupNumberRestriction when it is called, so the null assignment
            // below removes the extra room. A catch-all without constraint or with a negative Max
            // lets any count pass. Example: Max 4 with catch-all Max 2 accepts 6 devices and
            // rejects 7.
            bool IsLessThan(int deviceGount)
            {
                if (this.NoConstraint)
                {
                    return true;
                }
                if (this.Max < 0)
                {
                    return true;
                }

                var flexibleNumber = 0;
                if (undefinedGroupNumberRestriction != null)
                {
                    var u = undefinedGroupNumberRestriction;
                    if (u.NoConstraint || u.Max < 0)
                    {
                        return true;
                    }
                    flexibleNumber = u.Max;
                }
                return deviceGount <= (this.Max + flexibleNumber);
            }

            int deviceCount = 0;
            // A restriction passed as its own catch-all gets no extra room, and its children
            // receive null as well.
            if (undefinedGroupNumberRestriction == this)
            {
                undefinedGroupNumberRestriction = null;
            }
            // The counts of all listed device groups are summed, and groups missing from the
            // dictionary add nothing.
            foreach (var deviceGroup in this.DeviceGroups)
            {
                if (slaveCountByGroupName.TryGetValue(deviceGroup, out var count))
                {
                    deviceCount += count;
                }
            }
            if (!this.IsGreaterThanCountMinimum(deviceCount))
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorDeviceTypeShouldGreaterEqual, this.Min, this.Description));
            }
            if (!IsLessThan(deviceCount))
            {
                // The message reports this.Max alone, without the catch-all allowance that
                // IsLessThan added.
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorDeviceTypeShouldLessEqual, this.Max, this.Description));
            }
            // Children are checked only after this level passes, and the first failing child's
            // result is returned unchanged.
            foreach (var subGroup in this.SubNumberRestrictionGroups)
            {
                var result = subGroup.CompileCount(slaveCountByGroupName, undefinedGroupNumberRestriction);
                if (!result.Result)
                {
                    return result;
                }
            }
            return MyResult.OK();
        }

        public MyResult CompileRange(Dictionary<string, IEnumerable<(string displayName, uint fullAddress)>> slaveAddrInfoByGroupName, IGroupNumberRestriction undefinedGroupNumberRestriction, out List<string> errorMessages)
        {
            errorMessages = new List<string>();
            var slaveAddressByGroupName = new Dictionary<string, IEnumerable<(string displayName, uint fullAddress)>>();
            foreach (var deviceGroup in this.DeviceGroups)
            {
                if (slaveAddrInfoByGroupName.TryGetValue(deviceGroup, out var slaveAddrInfos))
                {
                    var slaveAddresses = new List<(string displayName, uint fullAddress)>();
                    foreach (var slaveAddrInfo in slaveAddrInfos)
                    {
                        // An address outside this restriction's intervals is still accepted if the
                        // catch-all's intervals contain it. Otherwise it gets a message and is
                        // dropped from the list handed to the children, so no child reports it
                        // again.
                        if (!this.IsSlaveAddressInRange(slaveAddrInfo.fullAddress))
                        {
                            if (undefinedGroupNumberRestriction == null || !undefinedGroupNumberRestriction.IsSlaveAddressInRange(slaveAddrInfo.fullAddress))
                            {
                                errorMessages.Add(string.Format("{0}[{1}]({2}) out of range.", slaveAddrInfo.displayName, slaveAddrInfo.fullAddress, this.Description));
                                continue;
                            }
                        }
                        slaveAddresses.Add(slaveAddrInfo);
                    }
                    // Only device groups listed here and present in the input reach the children.
                    slaveAddressByGroupName.Add(deviceGroup, slaveAddresses);
                }
            }
            // Unlike CompileCount, every child runs, and all of their messages are collected
            // before a single failure is built.
            foreach (var subGroup in this.SubNumberRestrictionGroups)
            {
                var result = subGroup.CompileRange(slaveAddressByGroupName, undefinedGroupNumberRestriction, out var messages);
                if (result.Result)
                {
                    continue;
                }
                errorMessages.AddRange(messages);
            }
            if (errorMessages.Any())
            {
                return MyResult.Failure(errorMessages);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// 回傳False也有可能會回傳值
        /// </summary>
        internal static bool GetFirstAvailableSlaveAddressInIntervalsSet(IEnumerable<uint> usedSlaveAddresses, out uint availableSlaveAddress, IEnumerable<Section> idIntevals)
        {
            // With no used addresses, the smallest interval start is returned.
            if (!usedSlaveAddresses.Any())
            {
                availableSlaveAddress = idIntevals.Select(x => x.StartValue).Min();
                return true;
            }

            // Sorting by start lets the scan below meet the intervals in address order.
            idIntevals = idIntevals.OrderBy(x => x.StartValue).ToArray();

            // Prepending 0 makes the first pair cover the addresses below the lowest used one. In
            // each pair (st, ed) the candidates are st+1 up to ed-1.
            var ordered = usedSlaveAddresses.OrderBy(x => x).Prepend(0u);
            var pairs = ordered.Zip(ordered.Skip(1), (st, ed) => (st, ed));

            foreach (var (st, ed) in pairs)
            {
                // Intervals are dropped once a gap has passed them, so when none are left no free
                // address remains.
                if (!idIntevals.Any())
                {
                    availableSlaveAddress = 0;
                    return false;
                }
                // Sorting keeps ed at or above st, so the unsigned difference does not wrap. A
                // difference of 0 or 1 means no address lies between the two.
                if (ed - st > 1) // 有空隙
                {
                    int i;
                    for (i = 0; i < idIntevals.Count(); i++)
                    {
                        var section = idIntevals.ElementAt(i);
                        var start = section.StartValue;
                        // end is exclusive: start 1 length 10 gives end 11.
                        var end = section.StartValue + section.Length;

                        // The interval ends at or before the first gap address, so it has nothing
                        // to offer for this gap.
                        if (st + 1 >= end)
                        {
                            continue;
                        }

                        // start的部分與 st 和 ed 之間的index數可交集
                        start = (st + 1 > section.StartValue) ? (st + 1) : section.StartValue;
                        // end的部分與 st 和 ed 之間的index數可交集
                        end = ed > end ? end : ed;
                        // Start at or past end means the gap and the interval share no address.
                        if (start >= end)
                        {
                            continue;
                        }
                        // With interval start 1 length 10 and used {1, 2, 5}, pairs (0,1) and
                        // (1,2) have no gap. Pair (2,5) gives start max(3,1) = 3 and end min(5,11)
                        // = 5, so 3 is returned.
                        availableSlaveAddress = start;
                        return true;
                    }
                    // skip used section
                    idIntevals = idIntevals.Where(x => x.StartValue + x.Length > ed).ToArray();
                }
            }
            // After the last used address, the first remaining address that is not used is
            // returned.
            var last = ordered.Last();
            // With intervals 1..10 and 20..25 and all of 1..10 used, last is 10. The first
            // interval fails end > 11 and is dropped, so 20 is returned.
            var rest = idIntevals.Where(x => x.StartValue + x.Length > last + 1).ToArray();
            if (rest.Any())
            {
                var tmp = rest.First();
                availableSlaveAddress = tmp.StartValue > last ? tmp.StartValue : last + 1;
                return true;
            }
            // This is reached when no interval reaches past the last used address.
            availableSlaveAddress = 0;
            return false;
        }        
    }
}
