/*
 * Builds the editable parameter list of an EtherCAT device from its object dictionary:
 * device-level entries come first, then the entries of each slot from 1 to SlotCount, each with
 * its sub-entries. After that it listens to the device's slot module list and adds or removes a
 * slot's entries as modules come and go. The device is held only through a weak reference. Clone
 * builds a fresh list from a given device and copies values across from this one by object index,
 * so entries that exist only in the new device keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class Parameter : IParameter
    {
        #region Constructor
        public Parameter(NodeInfo_ECAT_DeviceBase device)
        {
            // The weak reference means this object does not keep the device alive, but the handler
            // subscribed below makes the device's slot list hold a reference to this object.
            _weakDevice = new WeakReference<NodeInfo_ECAT_DeviceBase>(device);
            ParameterList = new ObservableCollection<ParameterInfo>();
            var objectInfoList = device.ObjectDictionary.Device();
            foreach (var info in objectInfoList)
            {
                ParameterInfo parameterInfo = new ParameterInfo(info.ObjectItem);
                List<ParameterInfo> parameterInfoSub = new List<ParameterInfo>();
                foreach (var subInfo in info.ObjectSubItem)
                {
                    ParameterInfo tmpPInfo = new ParameterInfo(subInfo);
                    parameterInfoSub.Add(tmpPInfo);
                }
                parameterInfo.ParameterSubInfo = parameterInfoSub;
                ParameterList.Add(parameterInfo);
            }
            // Slot numbers are 1-based, and SlotCount itself is included.
            for (uint i = 1; i <= device.Slots.SlotCount; i++)
            {
                AddSlotParameter(i);
            }
            // From here on, each change to the device's slot module list adds or removes that
            // slot's entries in ParameterList through Modules_SlotChangedNotify.
            device.Slots.SlotHasModuleList.CollectionChanged += Modules_SlotChangedNotify;
        }
        #endregion Constructor
        #region Method
        /// <summary>
        /// Slot entries are matched on Index alone as well, so when several entries share an Index,
        /// the first one in this list supplies the value.
        /// </summary>
        public Parameter Clone(NodeInfo_ECAT_DeviceBase device)
        {
            Parameter tmpParameter = new Parameter(device);
            foreach (var p in tmpParameter.ParameterList)
            {
                // Device
                ParameterInfo tmpParameterInfo = p;
                ParameterInfo originalParameterInfo = ParameterList.FirstOrDefault(x => x.Index == tmpParameterInfo.Index);
                if (originalParameterInfo != null)
                {
                    // Device Info
                    tmpParameterInfo.Value = originalParameterInfo.Value;
                    foreach (var item in originalParameterInfo.ArrayValue)
                    {
                        // The indexer adds any keys the new entry lacks and overwrites the rest,
                        // so the new array ends up with every key of the original.
                        tmpParameterInfo.ArrayValue[item.Key] = item.Value;
                    }
                    foreach (var isp in tmpParameterInfo.ParameterSubInfo)
                    {
                        // Device Sub Info
                        ParameterInfo tmpSubInfo = isp;
                        // Sub-entries are matched on both Index and SubIndex; any that don't match
                        // keep their defaults.
                        ParameterInfo tmpSubInfoValue = originalParameterInfo.ParameterSubInfo.FirstOrDefault(x => x.Index == tmpSubInfo.Index
                            && x.SubIndex == tmpSubInfo.SubIndex);
                        if (tmpSubInfoValue != null)
                        {
                            // Device Sub Info Value
                            tmpSubInfo.Value = tmpSubInfoValue.Value;
                        }
                    }
                }
            }
            return tmpParameter;
        }
        #endregion Method
        #region Property
        public ObservableCollection<ParameterInfo> ParameterList { get; set; }
        #endregion Property
        #region Variable
        readonly WeakReference<NodeInfo_ECAT_DeviceBase> _weakDevice;
        #endregion Variable
        #region Function
        /// <summary>
        /// Returns null once the device has been garbage-collected.
        /// </summary>
        NodeInfo_ECAT_DeviceBase GetWeakDevice()
        {
            _weakDevice.TryGetTarget(out NodeInfo_ECAT_DeviceBase tmpDevice);
            return tmpDevice;
        }

        void AddSlotParameter(uint slotIndex)
        {
            var objectInfoList = GetWeakDevice().ObjectDictionary.Slot(slotIndex);
            foreach (var info in objectInfoList)
            {
                ParameterInfo parameterInfo = new ParameterInfo(info.ObjectItem, slotIndex);
                List<ParameterInfo> parameterInfoSub = new List<ParameterInfo>();
                foreach (var subInfo in info.ObjectSubItem)
                {
                    ParameterInfo tmpPInfo = new ParameterInfo(subInfo, slotIndex);
                    parameterInfoSub.Add(tmpPInfo);
                }
                parameterInfo.ParameterSubInfo = parameterInfoSub;
                ParameterList.Add(parameterInfo);
            }
        }

        void RemoveSlotParameter(uint slotIndex)
        {
            // ToList takes a snapshot first, because removing from ParameterList while enumerating
            // the live query would throw InvalidOperationException.
            foreach (var item in ParameterList.Where(x => (x.IsSlotParameter) && x.SlotIndex == slotIndex).ToList())
            {
                ParameterList.Remove(item);
            }
        }

        void Modules_SlotChangedNotify(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (SlotInfo newModuleInfo in e.NewItems)
                    {
                        AddSlotParameter(newModuleInfo.Index);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (SlotInfo oldModuleInfo in e.OldItems)
                    {
                        RemoveSlotParameter(oldModuleInfo.Index);
                    }
                    break;
                // The parameters for each new item's slot index are removed and built again, so
                // their values go back to the defaults.
                case NotifyCollectionChangedAction.Replace:
                    foreach (SlotInfo oldModuleInfo in e.NewItems)
                    {
                        RemoveSlotParameter(oldModuleInfo.Index);
                    }
                    foreach (SlotInfo newModuleInfo in e.NewItems)
                    {
                        AddSlotParameter(newModuleInfo.Index);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                // Reset arguments normally carry no items, so NewItems is null, the empty list
                // takes its place and ParameterList is left as it is.
                case NotifyCollectionChangedAction.Reset:
                    foreach (SlotInfo oldModuleInfo in e.NewItems ?? new List<SlotInfo>())
                    {
                        RemoveSlotParameter(oldModuleInfo.Index);
                    }
                    foreach (SlotInfo newModuleInfo in e.NewItems ?? new List<SlotInfo>())
                    {
                        AddSlotParameter(newModuleInfo.Index);
                    }
                    break;
            }
        }
        #endregion Function
    }
}
