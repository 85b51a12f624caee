/*
 * Keeps ESI slave module lists in a dictionary keyed by ESI file name and moves them between XML
 * and memory. SaveConfiguration writes one ModulesCache element, and LoadConfiguration clears the
 * dictionary and rebuilds it from the Modules children of the node it is given.
 * RemoveOrphanedCacheEntries uses each list's ReferenceCounter to find and drop entries no slave
 * still uses. Copy merges entries from another cache without replacing keys that already exist
 * here.
 */
#region Header

using DraneZa;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

#endregion Header

/// <summary>EC-Engineer API</summary>
namespace EcEniEngine
{
    /// <summary>Cache management for slave modules</summary>
    internal class EcConfigModulesCache
    {
        /// <summary>Slave module cache, Key: ESI file name, value: module list</summary>
        internal Dictionary<string, EcInfoModuleTypeList> ModulesCache { get; private set; }

        /// <summary>If true cache entries without reference are kept when saving the configuration.</summary>
        public bool SkipRemoveOrphanedCacheEntries { get; set; }

        /// <summary>Constructor</summary>
        public EcConfigModulesCache()
        {
            // The dictionary is created once here and never replaced, so the getter always returns
            // a non-null dictionary.
            ModulesCache = new Dictionary<string, EcInfoModuleTypeList>();
        }

        /// <summary>Remove unused ESI cache entries</summary>
        /// <param name="deviceList">List of devices that shall be searched for ESI references</param>
        public void RemoveOrphanedCacheEntries(IEnumerable<EcConfigDevice> deviceList)
        {
            // If the argument check flags a null device list, the method returns before touching
            // any counter.
            if (DraneZa.Logger.InternalError.AssertArgument(deviceList != null, "RemoveOrphanedCacheEntries: deviceList is null!"))
            {
                return;
            }
            // With the skip flag set, every entry survives a save, including those with no
            // referencing slave.
            if (SkipRemoveOrphanedCacheEntries)
            {
                return;
            }
            // All counters are reset first, so the totals below count only the devices passed in
            // this call.
            foreach (var cacheEntry in ModulesCache)
            {
                cacheEntry.Value.ReferenceCounter = 0;
            }

            foreach (EcConfigDevice device in deviceList)
            {
                if (device != null)
                {
                    foreach (EcConfigSlave slave in device.Slaves)
                    {
                        foreach (EcInfoModuleTypeList moduleTypeList in slave.Information.InfoReferenceList)
                        {
                            // Only the list objects reached through a slave's InfoReferenceList
                            // are counted. A cache entry is kept only if that same object is
                            // incremented here, whatever its key.
                            moduleTypeList.ReferenceCounter += 1;
                        }
                    }
                }
            }

            // ToList takes a snapshot of the zero-count pairs, because removing keys while
            // enumerating the dictionary itself would invalidate the enumeration.
            foreach (var cacheEntry in ModulesCache.Where(vp => vp.Value.ReferenceCounter == 0).ToList())
            {
                ModulesCache.Remove(cacheEntry.Key);
            }
        }

        /// <summary>Save a engine configuration</summary>
        /// <param name="writer">XML writer object</param>
        public void SaveConfiguration(XmlWriter writer)
        {
            // Nothing is written, not even the ModulesCache element, when the writer check fails.
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "SaveConfiguration: writer is null!"))
            {
                return;
            }
            writer.WriteStartElement("ModulesCache");
            foreach (var eniModule in ModulesCache)
            {
                // Each list writes its own element inside ModulesCache, in the dictionary's
                // enumeration order.
                eniModule.Value.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>Load a engine configuration</summary>
        /// <param name="serInfo">Serialization information</param>
        /// <param name="cacheNode">XML cache node</param>
        public void LoadConfiguration(EcSerializationInfo serInfo, XPathNavigator cacheNode)
        {
            // The dictionary is cleared before the argument check, so a call with null arguments
            // still leaves the cache empty.
            ModulesCache.Clear();
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && cacheNode != null, "LoadConfiguration: serInfo or cacheNode is null!"))
            {
                return;
            }

            // Only direct Modules children of cacheNode are selected, and each becomes one cache
            // entry.
            XPathNodeIterator modulesIterator = cacheNode.Select("Modules");

            while (modulesIterator.MoveNext())
            {
                XPathNavigator modules = modulesIterator.Current;

                string key = modules.GetAttribute("Key", "");
                // A missing Key attribute yields an empty string here. The element is logged and
                // skipped, and loading goes on with the next one.
                if (key == string.Empty)
                {
                    Logger.LogManager.GlobalLogger.LogInternal("Expected attribute Engine/ModulesCache/Modules@Key");
                    continue;
                }

                EcInfoModuleTypeList list = new EcInfoModuleTypeList(key);
                list.DeserializeXml(serInfo, modules);
                // Add throws if two Modules elements carry the same Key.
                ModulesCache.Add(key, list);
            }
        }

        /// <summary>Clear the cache</summary>
        public void Clear()
        {
            ModulesCache.Clear();
        }

        /// <summary>Copy from other cache</summary>
        /// <param name="modulesCache">Cache object to copy from</param>
        public void Copy(EcConfigModulesCache modulesCache)
        {
            // A null source leaves this cache unchanged.
            if (DraneZa.Logger.InternalError.AssertArgument(modulesCache != null, "Copy: modulesCache is null!"))
            {
                return;
            }

            foreach (KeyValuePair<string, EcInfoModuleTypeList> cacheEntry in modulesCache.ModulesCache)
            {
                // Keys already present are left alone, so after a Clear and Copy this cache holds
                // exactly the source entries. Otherwise, for a key both caches share, this cache's
                // entry wins.
                if (!ModulesCache.ContainsKey(cacheEntry.Key))
                {
                    ModulesCache[cacheEntry.Key] = cacheEntry.Value;
                }
            }
        }

    }
}
