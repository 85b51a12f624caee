/*
 * Builds per-location address usage tables and fills them from lists of AddressUsingInfo that scan
 * subscribers supply. The constructor creates one AddressUsageCollection per usable AddressInfo.
 * ScanAllUsageInfo then cancels any earlier background pass, clears everything, raises
 * ScanEventTrigger so handlers fill usingInfoListDic, and classifies every range string of every
 * list. Classifying parses a range with AddressManager.ValidateAddressFormat, finds the collection
 * for its location, finds or creates the AddressUsage with the same Length, and adds the info to
 * the cell whose FieldName matches. ContainsAddressUsage and GetLocationWholeUsingAddress read the
 * cells' UsedCount afterwards, so they only reflect a finished scan.
 */
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Address.Usage
{
    public class AddressUsageManager : IDisposable
    {
        /// <summary>
        /// One collection per location accepted in the constructor; classification and the queries
        /// look collections up by AddressInfo.Location.
        /// </summary>
        private List<AddressUsageCollection> addressUsageCollectionList = new List<AddressUsageCollection>();
        /// <summary>
        /// Usage lists keyed by parent Guid, filled by ScanEventTrigger handlers through
        /// ScanUsageEventArgs, which shares this same dictionary instance and locks on it.
        /// </summary>
        private Dictionary<Guid, List<AddressUsingInfo>> usingInfoListDic = new Dictionary<Guid, List<AddressUsingInfo>>();

        /// <summary>
        /// Raised once per ScanAllUsageInfo, after clearing and before classifying; handlers are
        /// expected to populate the dictionary passed in the args.
        /// </summary>
        public event EventHandler<ScanUsageEventArgs> ScanEventTrigger;
        public event Action<ProgramLocation> OpenAtLocationAction;

        public List<AddressUsageCollection> AddressUsageCollectionList
        {
            get
            {
                return this.addressUsageCollectionList;
            }
        }

        public Dictionary<Guid, List<AddressUsingInfo>> UsingInfoListDic
        {
            get
            {
                return this.usingInfoListDic;
            }
        }

        /// <summary>
        /// Stored for callers only; nothing in this class reads it.
        /// </summary>
        public string LastSelectedUsage { get; set; }

        /// <summary>
        /// Polled after every address by both classification loops; setting it true makes the
        /// running pass break out of both loops.
        /// </summary>
        public bool IsStopScanAllUsageInfo { get; set; }

        private AddressManager addressManager;
        /// <summary>
        /// Set true by the background loop at the start of each using info; ScanAllUsageInfo only
        /// aborts CurrentThread while this is true.
        /// </summary>
        private bool isRunTask;
        /// <summary>
        /// The thread built by the last RunAsyncTask, kept so the next scan can abort it.
        /// </summary>
        private Thread CurrentThread;
        /// <summary>
        /// Each scan increments this; a background pass captures the value at start and stops, and
        /// skips its pending classifications, once the value differs.
        /// </summary>
        private volatile int scanGeneration;

        public AddressUsageManager(AddressManager addressManager)
        {
            this.addressManager = addressManager;
            foreach (AddressInfo addressInfo in addressManager.AddressInfoList)
            {
                // Usage tables are built only for UsageAvailable locations other than DX, DY and
                // ST; addresses in those three are folded into another collection during
                // classification.
                if (addressInfo.UsageAvailable == true && addressInfo.Location != "DX" && addressInfo.Location != "DY" && addressInfo.Location != "ST")
                {
                    AddressUsageCollection addressUsageCollection = new AddressUsageCollection(addressInfo);
                    this.addressUsageCollectionList.Add(addressUsageCollection);
                }
            }
        }

        public void Dispose()
        {
            this.ScanEventTrigger = null;
            this.OpenAtLocationAction = null;
        }

        public void ScanAllUsageInfo()
        {
            // Reset first, so a stop request from an earlier scan does not end this one at once.
            IsStopScanAllUsageInfo = false;
            // Bumped before the abort, so a background pass that keeps running sees the mismatch
            // at its next check and its queued dispatcher callbacks add nothing.
            this.scanGeneration++;

            lock (usingInfoListDic)
            {
                if (CurrentThread != null && isRunTask == true)
                {
                    CurrentThread.Abort();
                }
                this.isRunTask = false;
            }

            lock (usingInfoListDic)
            {
                // Clearing and raising the event share one lock on the dictionary; Monitor locks
                // are re-entrant, so handlers on this thread can still enter the lock inside
                // ScanUsageEventArgs.AddNewUsageList.
                this.ClearAllUsage();

                // Copying the delegate to a local means a handler removed between the null check
                // and the call cannot cause a null invocation.
                EventHandler<ScanUsageEventArgs> temp = this.ScanEventTrigger;
                if (temp != null)
                {
                    temp.Invoke(this, new ScanUsageEventArgs(this.usingInfoListDic, this.addressManager));
                }
            }

            lock (usingInfoListDic)
            {
                foreach (KeyValuePair<Guid, List<AddressUsingInfo>> item in this.usingInfoListDic)
                {
                    // The threshold counts using infos, not addresses: a list of 3001 infos is
                    // classified on a background thread, while a list of exactly 3000 is
                    // classified here synchronously.
                    if (item.Value.Count > 3000)
                    {
                        this.RunAsyncTask(item.Value);
                    }
                    else
                    {
                        this.NonRunAsyncTask(item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The list must be non-empty, because the entry removed is the one keyed by the first
        /// item's ParentGuid, which need not equal parentGUID; Add throws if parentGUID is still
        /// present afterwards.
        /// </summary>
        public void AddBlendedListToDicAndClassifyInfo(Guid parentGUID, List<AddressUsingInfo> usingInfoList)
        {
            //Remove origin usingInfoList
            this.RemoveValueByKey(usingInfoList[0].ParentGuid);
            // Replaces the caller's list with one info per location, each already classified, so
            // nothing more needs to run after storing it.
            usingInfoList = this.RebuildUsingInfoByLocationAndClassify(usingInfoList);
            this.usingInfoListDic.Add(parentGUID, usingInfoList);
        }

        public void OnOpenAtLocation(ProgramLocation location)
        {
            // Only forwards the location; what happens next is up to the subscribers.
            this.OpenAtLocationAction?.Invoke(location);
        }

        public void ClearAllUsage()
        {
            // Drops the thread reference without aborting it; a pass that has begun is asked to
            // stop through IsStopScanAllUsageInfo instead.
            CurrentThread = null;
            if (this.isRunTask == true)
            {
                this.IsStopScanAllUsageInfo = true;
            }

            foreach (var usingInfoList in usingInfoListDic)
            {
                foreach (var usingInfo in usingInfoList.Value)
                {
                    // Each info is detached through SelfRemove before the dictionary loses its
                    // references to it.
                    usingInfo.SelfRemove();
                }

            }

            usingInfoListDic.Clear();



            foreach (var addressUsage in this.addressUsageCollectionList)
            {
                // The collections themselves stay; only their contents are cleared, so the
                // per-location structure built in the constructor survives.
                addressUsage.ClearCollection();
            }
        }

        public void RemoveValueByKey(Guid ParentGuid)
        {
                // A missing key does nothing; a present one has its infos detached and then its
                // entry removed.
                if (this.usingInfoListDic.ContainsKey(ParentGuid))
                {
                    foreach (var usingInfo in this.usingInfoListDic[ParentGuid])
                    {
                        usingInfo.SelfRemove();
                    }
                    this.usingInfoListDic.Remove(ParentGuid);
                }
        }

        public bool ContainsAddressUsage(string address)
        {
            Addressing tempAddressing;
            // Uppercased before parsing, so lower-case input is matched the same way as upper-case
            // input.
            address = address.ToUpper();
            this.addressManager.ValidateAddressFormat(address, out tempAddressing);

            // Single throws when the parsed location has no collection, for example DX, DY or ST,
            // which the constructor skipped; the address must also parse, or tempAddressing is
            // null here.
            var tempCollection = addressUsageCollectionList.Single(x => x.AddressInfo.Location == tempAddressing.Location);

            var tempAddressUsage = tempCollection.AddressUsageList.SingleOrDefault(x => x.Addressing.Length == tempAddressing.Length);
            if (tempAddressUsage != null)
            {
                // With a decimal part, the cell checked is "Column" plus that value, so
                // DecimalPlaceValue 3 is looked up in the cell named Column3; otherwise the cell
                // named for the collection's size unit is checked.
                if (tempAddressing.DecimalPlaceValue != string.Empty)
                {
                    if (tempAddressUsage.CellUsingStatusList
                        .Where(x => x.FieldName == "Column" + tempAddressing.DecimalPlaceValue)
                        .SingleOrDefault()?.UsedCount > 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (tempAddressUsage.CellUsingStatusList
                        .Where(x => x.FieldName == this.GetFieldNameFromSizeUnit(tempCollection.AddressInfo))
                        .SingleOrDefault()?.UsedCount > 0)
                    {
                        return true;
                    };
                }
            }
            return false;
        }

        /// <summary>
        /// Get location's using address list.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public List<string> GetLocationWholeUsingAddress(string location)
        {
            location = location.ToUpper();
            // Flattens every cell of every AddressUsage in the location, keeps those with
            // UsedCount above zero, and returns their AddressName values sorted with the default
            // string comparer; an unknown location makes Single throw.
            return this.addressUsageCollectionList.Single(x => x.AddressInfo.Location == location)
                .AddressUsageList.SelectMany(addressUsage => addressUsage.CellUsingStatusList, (addressUsage, cellUsingStatus) => new { addressUsage, cellUsingStatus })
                .Where(c => c.cellUsingStatus.UsedCount > 0)
                .OrderBy(c => c.cellUsingStatus.AddressName)
                .Select(c => c.cellUsingStatus.AddressName)
                .ToList();
        }

        private void GetAddressingAndClassify(List<AddressUsingInfo> usingInfoList)
        {
            // Synchronous classification, the same path small lists take during a scan.
            this.NonRunAsyncTask(usingInfoList);

        }

        private void NonRunAsyncTask(List<AddressUsingInfo> usingInfoList)
        {
            foreach (var addressUsingInfo in usingInfoList)
            {
                foreach (var address in addressUsingInfo.RangeList)
                {
                    Addressing tempAddressing;
                    this.addressManager.ValidateAddressFormat(address, out tempAddressing);
                    if (tempAddressing != null)
                    {
                        this.ClassifyAddressUsingInfo(addressUsingInfo, tempAddressing);
                    }
                    else
                    {
                        // Unparseable ranges are only traced and skipped; the rest of the list is
                        // still classified.
                        Trace.WriteLine(address.ToString() + " is a wrong address!!");
                    }
                    // Checked after each address, including invalid ones, so a stop request takes
                    // effect within one address.
                    if (this.IsStopScanAllUsageInfo == true)
                    {
                        break;
                    }
                }
                if (this.IsStopScanAllUsageInfo == true)
                {
                    break;
                }
            }
        }

        private void RunAsyncTask(List<AddressUsingInfo> usingInfoList)
        {
            int count = 0;
            // Captured when the pass is set up, so comparing it with scanGeneration later tells
            // whether a newer scan has started since.
            int generation = this.scanGeneration;
            var action = new Action(() =>
            {
                foreach (var addressUsingInfo in usingInfoList)
                {
                    this.isRunTask = true;
                    foreach (var address in addressUsingInfo.RangeList)
                    {
                        Addressing tempAddressing;
                        this.addressManager.ValidateAddressFormat(address, out tempAddressing);
                        if (tempAddressing != null)
                        {
                            // Parsing happens on the worker thread, but each classification is
                            // sent synchronously to the application dispatcher, so the usage
                            // tables are only changed on that thread.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                // Checked again inside the callback, because a newer scan may have
                                // cleared the tables between queuing and running it.
                                if (generation == this.scanGeneration)
                                {
                                    this.ClassifyAddressUsingInfo(addressUsingInfo, tempAddressing);
                                }
                            }));

                            // count advances once per using info, so every valid address of the
                            // infos at index 0, 50, 100 and so on sleeps for 5 ms; an info at
                            // index 50 with four valid addresses adds 20 ms.
                            if (count % 50 == 0)
                            {
                                Thread.Sleep(5);
                            }
                        }
                        else
                        {
                            Trace.WriteLine(address.ToString() + " is a wrong address!!");
                        }
                        if (this.IsStopScanAllUsageInfo == true || generation != this.scanGeneration)
                        {
                            break;
                        }
                    }
                    if (this.IsStopScanAllUsageInfo == true || generation != this.scanGeneration)
                    {
                        break;
                    }
                    count++;
                }
            });
            // Completed with null or with the exception thrown by the loop, so the task created
            // from it reports how the pass ended.
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            CurrentThread = new Thread(() =>
            {
                try
                {
                    action();
                    tcs.SetResult(null);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            // The thread and completion source are handed to CreateTask; CurrentThread keeps the
            // thread so a later scan can abort it.
            CurrentThread.CreateTask(tcs);
        }

        /// <summary>
        /// Splits each info by location: ranges are parsed, then grouped around the location of the
        /// first remaining entry until none are left. If an info's ranges parse to locations D, M,
        /// D, two infos are produced, first D with both D entries, then M. An info with no valid
        /// range produces no output.
        /// </summary>
        private List<AddressUsingInfo> RebuildUsingInfoByLocationAndClassify(List<AddressUsingInfo> usingInfoList)
        {
            List<AddressUsingInfo> returnUsingInfoList = new List<AddressUsingInfo>();
            foreach (var usingInfo in usingInfoList)
            {
                //將初始list內的RangeList轉換為Addressing
                List<Addressing> tempAddressingList = new List<Addressing>();
                Addressing tempAddressing;
                foreach (var item in usingInfo.RangeList)
                {
                    this.addressManager.ValidateAddressFormat(item, out tempAddressing);
                    if (tempAddressing != null)
                    {
                        tempAddressingList.Add(tempAddressing);
                    }
                    else
                    {
                        Trace.WriteLine(item.ToString() + " is a wrong address!!");
                    }
                }

                while (tempAddressingList.Count > 0)
                {
                    //將轉換Addressing後的list，依地雷區(Location)分類 
                    var tempList = tempAddressingList.Where(x => x.Location == tempAddressingList[0].Location).ToList();
                    //轉換出的地雷區list將新建一個UsingInfo
                    AddressUsingInfo newUsingInfo = new AddressUsingInfo()
                    {
                        Line = usingInfo.Line,
                        UsingItemGuid = usingInfo.UsingItemGuid,
                        ParentGuid = usingInfo.ParentGuid,
                        UsingObjectName = usingInfo.UsingObjectName
                    };
                    // Ranges are rebuilt as Location plus Length, plus "." and the decimal part
                    // when present, so each new info lists only its own location's addresses.
                    foreach (var item in tempList)//將同一個Locaiton的用量資訊重新置入RangeList方便classifyAddressUsingInfo再執行一次
                    {
                        if (item.DecimalPlaceValue != string.Empty)
                        {
                            newUsingInfo.RangeList.Add(item.Location + item.Length + "." + item.DecimalPlaceValue);
                        }
                        else
                        {
                            newUsingInfo.RangeList.Add(item.Location + item.Length);
                        }
                    }
                    returnUsingInfoList.Add(newUsingInfo);//將創建完的UsingInfo放到返回list中
                    foreach (var item in tempList)//將當前處理的LayinsConstantValue(Addressing)執行分類
                    {
                        // Classified here directly; newUsingInfo already holds ranges, so the
                        // non-empty RangeList check in classification passes.
                        this.ClassifyAddressUsingInfo(newUsingInfo, item);
                        // Removing the grouped items shrinks the list each pass, which ends the
                        // while loop.
                        tempAddressingList.Remove(item);//將已經分類過的item移除
                    }
                }
            }

            return returnUsingInfoList;
        }

        /// <summary>
        /// Chooses the branch by decimal part; IsLastItem is passed on, and both branches return
        /// false in every case.
        /// </summary>
        private bool ClassifyAddressUsingInfo(AddressUsingInfo addressUsingInfo, Addressing addressing, bool IsLastItem = false)
        {
            if (addressing.DecimalPlaceValue != string.Empty)
            {
                return this.ClassifyAddressWithDecimalValue(addressUsingInfo, addressing, IsLastItem);
            }
            else
            {
                return this.ClassifyAddressWithoutDecimalValue(addressUsingInfo, addressing, IsLastItem);
            }
        }

        /// <summary>
        /// Names the cell a plain address is counted in. XW maps to Timer for T and ST and to
        /// Counter for C, XD maps to Counter only for HC, and every other XW, XD or unknown unit
        /// maps to an empty name.
        /// </summary>
        private string GetFieldNameFromSizeUnit(AddressInfo addressInfo)
        {
            switch (addressInfo.SizeUnit)
            {
                case SizeUnit.B:
                    return "Byte";
                case SizeUnit.D:
                    return "DWord";
                case SizeUnit.L:
                    return "LWord";
                case SizeUnit.W:
                    return "Word";
                case SizeUnit.X:
                    return "Bool";
                case SizeUnit.XW:
                    if (addressInfo.Location == "T" || addressInfo.Location == "ST")
                    {
                        return "Timer";
                    }
                    else if (addressInfo.Location == "C")
                    {
                        return "Counter";
                    }
                    else
                    {
                        return string.Empty;
                    }
                case SizeUnit.XD:
                    if (addressInfo.Location == "HC")
                    {
                        return "Counter";
                    }
                    else
                    {
                        return string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same mapping as the AddressInfo overload, except that a decimal part wins: a decimal
        /// part of 2 gives Column2 whatever the size unit.
        /// </summary>
        private string GetFieldNameFromSizeUnit(Addressing addressInfo)
        {
            if (addressInfo.DecimalPlaceValue != string.Empty)
            {
                return "Column" + addressInfo.DecimalPlaceValue.ToString();
            }
            switch (addressInfo.SizeUnit)
            {
                case SizeUnit.B:
                    return "Byte";
                case SizeUnit.D:
                    return "DWord";
                case SizeUnit.L:
                    return "LWord";
                case SizeUnit.W:
                    return "Word";
                case SizeUnit.X:
                    return "Bool";
                case SizeUnit.XW:
                    if (addressInfo.Location == "T" || addressInfo.Location == "ST")
                    {
                        return "Timer";
                    }
                    else if (addressInfo.Location == "C")
                    {
                        return "Counter";
                    }
                    else
                    {
                        return string.Empty;
                    }
                case SizeUnit.XD:
                    if (addressInfo.Location == "HC")
                    {
                        return "Counter";
                    }
                    else
                    {
                        return string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }

        private bool ClassifyAddressWithoutDecimalValue(AddressUsingInfo addressUsingInfo, Addressing addressing, bool IsLastItem = false)
        {
            string addressingLocation = addressing.Location;

            // Dropping the first character folds DX into X, DY into Y and ST into T, so these
            // addresses are counted in the collection of the shorter location.
            if (addressing.Location == "DX" || addressing.Location == "DY" || addressing.Location == "ST")
            {
                addressingLocation = addressingLocation.Remove(0, 1);
            }

            // No matching collection, or an info with no ranges, means the address is silently not
            // counted.
            var tempCollection = this.addressUsageCollectionList.SingleOrDefault(x => x.AddressInfo.Location == addressingLocation);
            if (tempCollection != null && addressUsingInfo.RangeList.Count > 0)
            {

                if (tempCollection.IsAddressingExist(addressing.Length) == true)
                {

                    var tempAddressUsage = tempCollection.AddressUsageList.SingleOrDefault(x => x.Addressing.Length == addressing.Length);
                    if (tempAddressUsage != null)
                    {
                        // The cell name comes from the collection's AddressInfo, not from the
                        // addressing, so an ST address counted in T's collection uses T's size
                        // unit; if no cell has that name, the null-conditional call drops the
                        // entry.
                        tempAddressUsage.CellUsingStatusList
                        .SingleOrDefault(x => x.FieldName == this.GetFieldNameFromSizeUnit(tempCollection.AddressInfo))?.Add(addressUsingInfo);
                    }
                    else
                    {
                        // IsAddressingExist was true but no usage matched the Length, so a new
                        // usage is created and counted as in the branch below.
                        var usage = new AddressUsage(tempCollection.AddressInfo, addressing);
                        usage.CellUsingStatusList
                        .SingleOrDefault(x => x.FieldName == this.GetFieldNameFromSizeUnit(tempCollection.AddressInfo))?.Add(addressUsingInfo);
                        tempCollection.AddressUsageList.Add(usage);
                    }
                }
                else
                {
                    AddressUsage tempUsage = new AddressUsage(tempCollection.AddressInfo, addressing);
                    tempUsage.CellUsingStatusList
                        .SingleOrDefault(x => x.FieldName == this.GetFieldNameFromSizeUnit(tempCollection.AddressInfo))?.Add(addressUsingInfo);
                    tempCollection.AddressUsageList.Add(tempUsage);
                }
            }
            return false;
        }

        private bool ClassifyAddressWithDecimalValue(AddressUsingInfo addressUsingInfo, Addressing addressing, bool IsLastItem = false)
        {
            string addressingLocation = addressing.Location;

            if (addressing.Location == "DX" || addressing.Location == "DY" || addressing.Location == "ST")
            {
                addressingLocation = addressingLocation.Remove(0, 1);
            }

            // Same lookup as the plain path; without a collection or with an empty RangeList
            // nothing is counted.
            var tempCollection = this.addressUsageCollectionList.SingleOrDefault(x => x.AddressInfo.Location == addressingLocation);
            if (tempCollection != null && addressUsingInfo.RangeList.Count > 0)
            {
                if (tempCollection.IsAddressingExist(addressing.Length) == true)
                {

                    var tempAddressUsage = tempCollection.AddressUsageList.SingleOrDefault(x => x.Addressing.Length == addressing.Length);
                    if (tempAddressUsage != null)
                    {
                        // Here the cell name comes from the addressing itself, which in this
                        // branch always gives "Column" plus its decimal part.
                        tempAddressUsage.CellUsingStatusList
                        .SingleOrDefault(x => x.FieldName == this.GetFieldNameFromSizeUnit(addressing))?.Add(addressUsingInfo);
                    }
                    else
                    {
                        var usage = new AddressUsage(tempCollection.AddressInfo, addressing);
                        usage.CellUsingStatusList
                        .SingleOrDefault(x => x.FieldName == this.GetFieldNameFromSizeUnit(addressing))?.Add(addressUsingInfo);

                        tempCollection.AddressUsageList.Add(usage);
                    }
                }
                else
                {
                    // A new AddressUsage is created for a Length not seen yet, gets this info in
                    // its column cell, and is appended so later addresses with the same Length
                    // reuse it.
                    AddressUsage tempUsage = new AddressUsage(tempCollection.AddressInfo, addressing);
                    tempUsage.CellUsingStatusList
                        .SingleOrDefault(x => x.FieldName == this.GetFieldNameFromSizeUnit(addressing))?.Add(addressUsingInfo);
                    tempCollection.AddressUsageList.Add(tempUsage);
                }
            }
            return false;
        }

    }
}
