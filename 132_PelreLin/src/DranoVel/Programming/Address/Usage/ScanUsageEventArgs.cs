using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Address.Usage
{
    /// <summary>
    /// For passing event args in Scan all usage info event
    /// </summary>
    public class ScanUsageEventArgs:EventArgs
    {
        /// <summary>
        /// This is the manager's own dictionary, not a copy, so changes made here show up in
        /// AddressUsageManager.
        /// </summary>
        public Dictionary<Guid, List<AddressUsingInfo>> UsingInfoListDic { get; }
        public Func<Tag.Type.BaseType, int> GetTypeSizeInWordsFunc;

        public AddressManager AddressManager { get; }

        public ScanUsageEventArgs( Dictionary<Guid, List<AddressUsingInfo>> usingInfoListDic,AddressManager addressManager)
        {
            this.UsingInfoListDic = usingInfoListDic;
            this.AddressManager = addressManager;
        }
        /// <summary>
        /// In AutoWhole
        /// If system has two instances which are execute same macro
        /// will be get wrong usage info dictionary list. Because key is the same , 
        /// cause that value will be covered by the second item
        /// if wrong problem occurred , will clear origin info before add second value in dictionary list.
        /// </summary>
        /// <param name="parentGUID"></param>
        /// <param name="usageList"></param>
        public void AddNewUsageList(Guid parentGUID, List<AddressUsingInfo> usageList)
        {
            //Remove origin data
            lock (this.UsingInfoListDic)
            {
                if (UsingInfoListDic.ContainsKey(parentGUID))
                {
                    // RemoveValueByKey deletes the key, and the indexer below then adds it back
                    // with the new list.
                    RemoveValueByKey(parentGUID);

                    this.UsingInfoListDic[parentGUID] = usageList;
                }
                else
                {
                    this.UsingInfoListDic.Add(parentGUID, usageList);
                }
            }
        }

        /// <summary>
        /// If the stored entry came from the same instance path, it is replaced. Otherwise the list
        /// is appended, so two instances under one Guid keep both sets. An empty stored list is
        /// appended to.
        /// </summary>
        public void AddNewUsageList(Guid parentGUID, List<AddressUsingInfo> usageList, string FullInstancePath)
        {

            lock (this.UsingInfoListDic)
            {
                if (UsingInfoListDic.ContainsKey(parentGUID))
                {
                    var sourceName = UsingInfoListDic[parentGUID].FirstOrDefault()?.Location.SourceName;
                    if (sourceName == FullInstancePath)
                    {
                        RemoveValueByKey(parentGUID);

                        this.UsingInfoListDic[parentGUID] = usageList;
                    }
                    else
                    {
                        this.UsingInfoListDic[parentGUID].AddRange(usageList);
                    }

                }
                else
                {
                    this.UsingInfoListDic.Add(parentGUID, usageList);
                }
            }
        }
        /// <summary>
        /// The lock is re-entrant, so calling this from within AddNewUsageList's lock does not
        /// block.
        /// </summary>
        private void RemoveValueByKey(Guid ParentGuid)
        {
            lock (this.UsingInfoListDic)
            {
                if (UsingInfoListDic.ContainsKey(ParentGuid))
                {
                    foreach (var usingInfo in UsingInfoListDic[ParentGuid])
                    {
                        usingInfo.SelfRemove();
                    }
                    this.UsingInfoListDic.Remove(ParentGuid);
                }
            }
        }
    }
}
