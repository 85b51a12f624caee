/*
 * Holds the usages for one AddressInfo and keeps a set of the Addressing.Length text of each usage
 * added, so IsAddressingExist can look a length up without scanning the list. The set is filled
 * only from the list's CollectionChanged Add events.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Address.Usage
{
    public class AddressUsageCollection
    {
        private ObservableCollection<AddressUsage> addressUsageList = new ObservableCollection<AddressUsage>();
        private HashSet<string> hs = new HashSet<string>();
        private List<AddressUsage> temp = new List<AddressUsage>();
        public AddressInfo AddressInfo { get; private set; }
        public ObservableCollection<AddressUsage> AddressUsageList
        {
            get
            {
                return addressUsageList;
            }
        }
        public AddressUsageCollection(AddressInfo addressInfo)
        {
            this.AddressInfo = addressInfo;
            addressUsageList.CollectionChanged += Items_CollectionChanged;
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled, so removals and resets leave the set as it is; two usages with
            // the same length leave a single entry.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var newItem in e.NewItems)
                {
                    if (!hs.Contains((newItem as AddressUsage).Addressing.Length))
                        hs.Add((newItem as AddressUsage).Addressing.Length);
                }
            }
        }

        public void ClearCollection()
        {
            AddressUsageList.Clear();
            // Clear raises a Reset, which the handler ignores, so the set has to be emptied here
            // as well.
            hs.Clear();
        }
        public bool IsAddressingExist(string AddressingLength)
        {
            return hs.Contains(AddressingLength);
        }
    }
}
