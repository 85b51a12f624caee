/*
 * Keeps a destination item list in step with a source list by routing every change through a
 * caller-supplied modifier, and adds helpers for comparing, copying and reordering lists, string
 * dictionaries and object properties. Update copies both lists into arrays and matches items by
 * their ToListItem string, renaming duplicate strings so each key is unique. It then removes,
 * adds, edits and finally reorders destination items in that order, stopping at the first callback
 * that returns false. The remaining static helpers are independent and each runs its argument
 * checks through Logger.InternalError before touching data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using DraneZa;

namespace EcEniEngine
{
    public class EcListHelper
    {
        /// <summary>
        /// An item is identified across lists by the string from ToListItem; ToHashItem is only
        /// used by Update's position-by-position shortcut that detects identical lists.
        /// </summary>
        public interface IItem
        {
            string ToListItem();
            int ToHashItem();
        }

        /// <summary>
        /// Read-only indexed view; ItemListToArray and FindItem call Size() on every loop pass, so
        /// the size must stay stable while they run.
        /// </summary>
        public interface IItemList
        {
            IItem Get(int idx);
            int Size();
        }

        /// <summary>
        /// Callbacks that perform the real changes for Update; any of them returning false makes
        /// Update return false at once, leaving dst partly changed.
        /// </summary>
        public interface IItemListModifier
        {
            bool AddListItem(IItemList items, IItem item);
            /// <summary>
            /// Update passes the source item first and the matching destination item second.
            /// </summary>
            bool EditListItem(IItem items, IItem item);
            bool RemoveListItem(IItemList items, IItem item);
            bool EqualsListItem(IItem src, IItem dst);
            /// <summary>
            /// Called with the source-ordered array of destination item objects, to replace dst's
            /// order.
            /// </summary>
            bool UpdateListItems(IItem[] src, IItemList dst);
        }

        #region Public methods
        /// <summary>
        /// Convenience overload for callers that only need to know whether the update succeeded,
        /// not whether dst changed.
        /// </summary>
        public static bool Update(IItemListModifier mod, IItemList src, IItemList dst)
        {
            bool modified;
            return Update(mod, src, dst, out modified);
        }

        public static bool Update(IItemListModifier mod, IItemList src, IItemList dst, out bool modified)
        {
            // Set before the guards so the out value is defined on every early return; each guard
            // returns false when the assert call reports true for its failed condition.
            modified = false;

            if (Logger.InternalError.AssertArgument(mod != null, "EcListHelper.Update(): mod is null!"))
                return false;
            else if (Logger.InternalError.AssertArgument(src != null, "EcListHelper.Update(): src is null!"))
                return false;
            else if (Logger.InternalError.AssertArgument(dst != null, "EcListHelper.Update(): dst is null!"))
                return false;

            IItem[] srcAsList   = ItemListToArray(src);
            var     dstAsList   = ItemListToArray(dst);

            // Two empty lists need no work and count as a successful, unmodified update.
            if (srcAsList.Length == 0 && dstAsList.Length == 0)
                return true;

            // src equal dst
            if (srcAsList.Length == dstAsList.Length)
            {
                // Fast path: same length and equal ToHashItem at every index means nothing to do,
                // so both order and content are checked here. For src [a,b] and dst [b,a] with
                // distinct hashes the count is 0 and the full sync runs.
                var equalItems = srcAsList.Where((t, i) => t.ToHashItem() == dstAsList[i].ToHashItem()).Count();
                if (equalItems == srcAsList.Length)
                    return true;
            }

            // Create maps [item] => [string], [string] => [item]
            var srcItemToStrMap     = CreateItemMap(srcAsList);
            // The string-to-item overload also rewrites duplicate strings in the item-to-string
            // map it is given, so both maps for a list must be built in this order before they are
            // used.
            var srcStrToItemMap     = CreateItemMap(srcItemToStrMap);
            var dstItemToStrMap     = CreateItemMap(dstAsList);
            var dstStrToItemMap     = CreateItemMap(dstItemToStrMap);

            // Remove unused items from dst
            foreach (var item in dstAsList)
            {
                // Any dst item whose key is missing from src is removed through the modifier.
                var    itemStr = dstItemToStrMap[item];
                if (srcStrToItemMap.ContainsKey(itemStr))
                    continue;

                if (mod.RemoveListItem(dst, item) == false) return false;
                modified = true;
            }

            // Add missing items to dst
            foreach (var item in srcAsList)
            {
                // Any src item whose key is missing from dst is handed to AddListItem; the dst
                // maps are not refreshed afterwards, so the edit pass below still sees only the
                // original dst items.
                var itemStr = srcItemToStrMap[item];
                if (dstStrToItemMap.ContainsKey(itemStr))
                    continue;

                if (mod.AddListItem(dst, item) == false) return false;
                modified = true;
            }

            // Edit actual items
            foreach (var item in srcAsList)
            {
                // Items whose keys exist in both lists are compared with EqualsListItem, and
                // EditListItem runs only on a mismatch.
                var itemStr = srcItemToStrMap[item];
                if (dstStrToItemMap.ContainsKey(itemStr) == false)
                    continue;

                if (mod.EqualsListItem(item, dstStrToItemMap[itemStr]))
                    continue;

                if (mod.EditListItem(item, dstStrToItemMap[itemStr]) == false) return false;
                modified = true;
            }

            // Sort items in dst
            dstAsList = ItemListToArray(dst);
            // Reordering is attempted only when no remove, add or edit happened and the lengths
            // match, so dst holds the same keys as src.
            if (modified == false && srcAsList.Length == dstAsList.Length)
            {
                Dictionary<string, int> srcItemStrMap = new Dictionary<string, int>();
                // Maps each source key to its position; keys are unique because CreateItemMap
                // renamed duplicates.
                for (int i = 0; i < srcAsList.Length; i++)
                    srcItemStrMap.Add(srcItemToStrMap[srcAsList[i]], i);
                IItem[] sortedItems = new IItem[srcAsList.Length];
                // Places each dst item at the index its key has in src. Example: src [a,b], dst
                // [b,a] gives sortedItems [a,b] using the dst objects.
                foreach (var dstItem in dstAsList)
                {
                    var    itemStr = dstItemToStrMap[dstItem];
                    if (srcItemStrMap.ContainsKey(itemStr) == false)
                        continue;
                    var srcIndex        = srcItemStrMap[itemStr];
                    sortedItems[srcIndex] = dstItem;
                }

                // Joining keys with ";" compares orders: for the example str1 is "a;b;" and str2
                // is "b;a;", so the lists differ and UpdateListItems is called.
                var str1 = sortedItems.Aggregate("", (current, dstItem) => current + (dstItemToStrMap[dstItem] + ";"));

                var str2 = dstAsList.Aggregate("", (current, dstItem) => current + (dstItemToStrMap[dstItem] + ";"));

                if (str1.Equals(str2) == false)
                {
                    if (mod.UpdateListItems(sortedItems, dst) == false) return false;
                    modified = true;
                }
            }

            return true;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// ToDictionary throws if the same item (by the item's own equality) appears twice in the
        /// array.
        /// </summary>
        private static Dictionary<IItem, string> CreateItemMap(IItem[] srcAsList)
        {
            return srcAsList.ToDictionary(s => s, s => s.ToListItem());
        }

        /// <summary>
        /// Builds a string-to-item map and, through the shared reference map, renames later
        /// duplicates in map1 itself. Example: three items with strings "a", "a", "b": the "a" item
        /// enumerated first keeps "a", the other goes to tmpList at index 0 and becomes "a_0" in
        /// both maps.
        /// </summary>
        private static Dictionary<string, IItem> CreateItemMap(Dictionary<IItem, string> map1)
        {
            var tmpList = new List<IItem>();
            var map     = map1;

            var map2 = new Dictionary<string, IItem>();
            foreach (var kvp in map)
            {
                // A repeated string is set aside rather than added, since Dictionary.Add would
                // throw on the duplicate key.
                if (map2.ContainsKey(kvp.Value))
                {
                    tmpList.Add(kvp.Key);
                    continue;
                }

                map2.Add(kvp.Value, kvp.Key);
            }
            // Safe to write map[kvp] here because this loop walks tmpList, not the dictionary
            // being changed.
            foreach (var kvp in tmpList)
            {
                // The suffix is the item's position in the duplicates list, not in the original
                // list.
                var newkey = kvp.ToListItem() + "_" + tmpList.IndexOf(kvp).ToString();
                map2.Add(newkey, kvp);
                map[kvp] = newkey;
            }

            return map2;
        }
        #endregion

        #region Static utils
        /// <summary>
        /// Snapshot of the list in index order; returns null when src is null.
        /// </summary>
        public static IItem[] ItemListToArray(IItemList src)
        {
            if (Logger.InternalError.AssertArgument(src != null, "EcListHelper.ItemListToArray(): src is null!"))
                return null;

            IItem[] srcAsList = new IItem[src.Size()];
            for (int i = 0; i < src.Size(); i++)
                srcAsList[i] = src.Get(i);
            return srcAsList;
        }

        /// <summary>
        /// Looks the item up by its ToListItem string, so a different object with the same string
        /// is returned.
        /// </summary>
        public static IItem FindItem(IItemList src, IItem item)
        {
            if (Logger.InternalError.AssertArgument(src != null, "EcListHelper.FindItem(): src is null!"))
                return null;
            else if (Logger.InternalError.AssertArgument(item != null, "EcListHelper.FindItem(): item is null!"))
                return null;

            return FindItem(src, item.ToListItem());
        }

        /// <summary>
        /// Linear scan returning the first item whose ToListItem equals itemStr with ordinal string
        /// equality, or null when none matches.
        /// </summary>
        public static IItem FindItem(IItemList src, String itemStr)
        {
            if (Logger.InternalError.AssertArgument(src != null, "EcListHelper.FindItem(): src is null!"))
                return null;
            else if (Logger.InternalError.AssertArgument(itemStr != null, "EcListHelper.FindItem(): itemStr is null!"))
                return null;

	        for (int i = 0; i < src.Size(); i++)
            {
		        IItem n = src.Get(i);
		        if (!itemStr.Equals(n.ToListItem())) {
			        continue;
		        }
		        return n;
	        }
	        return null;
        }

        /// <summary>
        /// Checks whether item could swap with its neighbour at index+step, where step must be 1 or
        /// -1. When movedItems is given it must be growable and writable, and on success both the
        /// item and its neighbour are appended to it.
        /// </summary>
        public static bool CanMoveItem(IList items, Object item, int step, IList movedItems = null)
        {
            if (Logger.InternalError.AssertListArgument(items, "EcListHelper.CanMoveItem(): items is null!"))
                return false;
            else if (Logger.InternalError.AssertArgument(item != null, "EcListHelper.CanMoveItem(): item is null!"))
                return false;
            else if (Logger.InternalError.AssertArgument(step == 1 || step == -1, "EcListHelper.CanMoveItem(): step is invalid!"))
                return false;
            else if (Logger.InternalError.AssertArgument(movedItems == null || !(movedItems.IsFixedSize || movedItems.IsReadOnly), "EcListHelper.CanMoveItem(): movedItems is invalid!"))
                return false;

            var index = items.IndexOf(item);
            // Example: in [a,b,c], a with step -1 gives index -1 and c with step 1 gives index 3,
            // so both return false.
            if (index == -1 || (index + step) < 0 || items.Count <= (index + step))
                return false;

            else if ((index + step) >= 0 && 
                     (index + step) < items.Count)
            {
                if (movedItems != null)
                {
                    movedItems.Add(items[index]);
                    movedItems.Add(items[index + step]);
                }
                return true;
            }
                
            return false;
        }

        /// <summary>
        /// Swaps item with its neighbour in place. Example: [a,b,c], item b, step 1 becomes
        /// [a,c,b]. IndexOf finds the first occurrence, so equal duplicates move the earliest one.
        /// </summary>
        public static bool MoveItem(IList items, Object item, int step)
        {
            if (Logger.InternalError.AssertListArgument(items, "EListHelper.MoveItem(): items is null!"))
                return false;
            else if (Logger.InternalError.AssertArgument(item != null, "EListHelper.MoveItem(): item is null!"))
                return false;
            else if (Logger.InternalError.AssertArgument(step == 1 || step == -1, "EcListHelper.MoveItem(): step is invalid!"))
                return false;

            var index = items.IndexOf(item);
            if (index == -1 || (index + step) < 0 || items.Count <= (index + step))
                return false;

            items[index]        = items[index + step];
            items[index + step] = item;
            return true;
        }

        /// <summary>
        /// Returns true when the maps differ in size, keys or any value. Equal counts plus every
        /// inMap key found in outMap means the key sets are the same.
        /// </summary>
        public static bool StringDictionaryChanged(Dictionary<string, string> inMap, Dictionary<string, string> outMap)
        {
            if (Logger.InternalError.AssertListArgument(inMap, "EcListHelper.StringDictionaryChanged(): inMap is null!"))
                return false;
            else if (Logger.InternalError.AssertListArgument(outMap, "EcListHelper.StringDictionaryChanged(): outMap is null!"))
                return false;

            if (inMap.Count != outMap.Count)
                return true;

            foreach (string key in inMap.Keys)
            {
                if (outMap.ContainsKey(key) == false)
                    return true;
                else if (outMap[key].Equals(inMap[key]) == false)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies inMap into outMap only when they differ, returning true only when outMap was
        /// rewritten.
        /// </summary>
        public static bool CopyStringDictionary(Dictionary<string, string> inMap, Dictionary<string, string> outMap)
        {
            if (Logger.InternalError.AssertListArgument(inMap, "EcListHelper.CopyStringDictionary(): inMap is null!"))
                return false;
            else if (Logger.InternalError.AssertListArgument(outMap, "EcListHelper.CopyStringDictionary(): outMap is null!"))
                return false;

            bool modified = false;

            foreach (string key in inMap.Keys)
            {
                if (outMap.ContainsKey(key) == false)
                {
                    modified = true;
                    break;
                }
                else if (outMap[key].Equals(inMap[key]) == false)
                {
                    modified = true;
                    break;
                }
            }
            // Counts are not compared, so the reverse pass is needed to catch keys present only in
            // outMap, such as an outMap holding every inMap pair plus one more.
            if (modified == false)
            {
                foreach (string key in outMap.Keys)
                {
                    if (inMap.ContainsKey(key) == false)
                    {
                        modified = true;
                        break;
                    }
                    else if (inMap[key].Equals(outMap[key]) == false)
                    {
                        modified = true;
                        break;
                    }
                }
            }
            if (modified)
            {
                // Clearing and refilling drops keys that inMap lacks instead of merging.
                outMap.Clear();
                foreach (string key in inMap.Keys)
                    outMap.Add(key, inMap[key]);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty lists count as null, so null versus empty is "not changed". Equal-length lists are
        /// compared element by element at the same index, passing the ignored names to each
        /// PropertiesEquals call.
        /// </summary>
        public static bool PropertiesListChanged(IList entry1, IList entry2, string ignored = null) // ignored: ","-separated
        {
            if (entry1 != null && entry1.Count == 0) entry1 = null;
            if (entry2 != null && entry2.Count == 0) entry2 = null;

            if ((entry1 == null && entry2 == null))
                return false;
            else if (entry1 == null || entry2 == null)
                return true;
            else if (entry1.Count != entry2.Count)
                return true;
            
            for (var i = 0; i < entry1.Count; i++)
                if (PropertiesEquals(entry1[i], entry2[i], ignored) == false)
                {
                    return true;
                }
            return false;
        }

        // Compares if first class' given properties are the same as in the second class
        // - in other words, first two properties must be exactly the same type of class
        public static bool PropertiesEquals(Object obj1, Object obj2, string ignored = null) // ignored: ","-separated
        {
            if (Logger.InternalError.AssertArgument(obj1 != null, "EcListHelper.PropertiesEquals: obj1 is null!"))
                return false;
            else if (Logger.InternalError.AssertArgument(obj2 != null, "EcListHelper.PropertiesEquals: obj2 is null!"))
                return false;

            // Properties come from obj1's type; each one is then looked up by name on obj2's type,
            // and names obj2 lacks are skipped rather than counted as differences.
            var type = obj1.GetType();
            var properties = type.GetProperties();

            if (properties.Length == 0)
            {
                // Objects with no public properties fall back to comparing hash codes.
                return obj1.GetHashCode() == obj2.GetHashCode();
            }

            // Names are split on "," only, with no trimming, and matched case-sensitively: "A, B"
            // ignores "A" and " B", not "B".
            var ignoredProperties = !string.IsNullOrEmpty(ignored) ? ignored.Split(',') : null;
            foreach (var property in properties)
            {
                // Skip ignored properties
                if (ignoredProperties != null &&
                    ignoredProperties.Any(p => p.Equals(property.Name)))
                    continue;

                var propertyInfo1 = type.GetProperty(property.Name);
                var propertyInfo2 = obj2.GetType().GetProperty(property.Name);
                if (propertyInfo1 == null || propertyInfo2 == null)
                    continue;

                var val1 = propertyInfo1.GetValue(obj1, null);
                var val2 = propertyInfo2.GetValue(obj2, null);
                if (val1 == null && val2 == null)
                    continue;
                else if (val1 == null || val2 == null)
                    return false;

                // When both values are lists they are compared element-wise by
                // PropertiesListChanged, which is called here without the ignored names; other
                // values are compared by hash code.
                var val1List = val1 as IList;
                var val2List = val2 as IList;
                if (val1List != null && val2List != null)
                {
                    if (PropertiesListChanged(val1List, val2List))
                    {
                        return false;
                    }
                }
                else
                {
                    if (val1.GetHashCode() != val2.GetHashCode())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns one more than the highest id, or 1 for an empty sequence. Example: ids 3 and 7
        /// give 8. A null sequence returns 0.
        /// </summary>
        public static uint GetNextItemId(IEnumerable<IItemId> items)
        {
            if (Logger.InternalError.AssertListArgument(items, "EListHelper.GetNextItemId(): items is null!"))
                return 0;

            var items2 = items.ToList();
            return (items2.Count > 0 ? items2.Max(c => c.GetItemId()) + 1 : 1);
        }

        /// <summary>
        /// Highest id present, with 0 for both an empty and a null sequence.
        /// </summary>
        public static uint GetMaxItemId(IEnumerable<IItemId> items)
        {
            if (Logger.InternalError.AssertListArgument(items, "EListHelper.GetMaxItemId(): items is null!"))
                return 0;

            var items2 = items.ToList();
            return (items2.Count > 0 ? items2.Max(c => c.GetItemId()) : 0);
        }

        /// <summary>
        /// Supplies the numeric id read by GetNextItemId and GetMaxItemId.
        /// </summary>
        public interface IItemId
        {
            uint GetItemId();
        }
        #endregion
    }
}
