/*
 * Holds EcInfoOdObject entries kept sorted by their UInt32 key. The copy constructor copies the
 * key/value entries as they are, whereas DepthCopy gives each key a new value made by that value's
 * own DepthCopy.
 */
using System;
using System.Collections.Generic;

namespace EcEniEngine
{
    public class EcInfoOdItemMap : SortedDictionary<UInt32, EcInfoOdObject>
    {
        public EcInfoOdItemMap()
            : base()
        {
        }

        public EcInfoOdItemMap(EcInfoOdItemMap copy)
            : base(copy)
        {
        }

        public EcInfoOdItemMap DepthCopy()
        {
            EcInfoOdItemMap result = new EcInfoOdItemMap();

            foreach (var item in this)
            {
                EcInfoOdObject newElement = item.Value.DepthCopy();
                result.Add(item.Key, newElement);
            }

            return result;
        }
    }
}
