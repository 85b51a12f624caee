/*
 * Tracks one addressable cell and the places that use it, with UsedCount as the number of tracked
 * places. Each added AddressUsingInfo has its Delete callback pointed at Remove, so calling
 * SelfRemove on the item takes it out of this list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Address.Usage
{
    public class CellUsingStatus : ViewModelBase
    {
        public readonly ObservableCollection<AddressUsingInfo> AddressUsingPositionList = new ObservableCollection<AddressUsingInfo>();
        public string AddressName { get; set; }
        public void Add(AddressUsingInfo item)
        {
            // Adding the same item twice attaches Remove twice, so one SelfRemove runs Remove once
            // for each attachment.
            item.Delete += Remove;
            AddressUsingPositionList.Add(item);
        }
        private void Remove(AddressUsingInfo item)
        {
            if (AddressUsingPositionList.Contains(item))
            {
                item.Delete -= Remove;
                AddressUsingPositionList.Remove(item);
                RaisePropertyChanged(() => UsedCount);
            }
        }
        public string FieldName { get; set; }
        public int UsedCount { get { return AddressUsingPositionList.Count(); } }
    }
}
