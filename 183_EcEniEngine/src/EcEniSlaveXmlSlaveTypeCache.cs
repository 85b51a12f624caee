/*
 * Provides a process-wide, lazily created cache of objects per slave type string, such as
 * SlotModules sets of slots, modules and module entries by id. Set overwrites, and Get gives null
 * for an unknown type.
 */
using System.Collections.Generic;

namespace EcEniEngine
{
	public partial class EcEniSlaveXml
    {
		internal class SlaveTypeCache
		{  	
			private static SlaveTypeCache _instance;
			public static SlaveTypeCache Instance
			{
				get { return _instance ?? (_instance = new SlaveTypeCache()); }
			}

			private readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

			public void Set(string slaveType, object e)
			{
				_cache[slaveType] = e;
			}

			public object Get(string slaveType)
			{
				if (_cache.ContainsKey(slaveType) == false)
					return null;
				return _cache[slaveType];
			}

			public class SlotModules
			{
				public List<Slot> Slots { get; set; }
				public List<Module> Modules { get; set; }
				public Dictionary<uint, ModuleEntry> ModuleEntriesToId { get; set; }
			}

			/// <summary>
			/// Returns null when nothing, or an object of another type, is stored.
			/// </summary>
			public SlotModules GetAsSlotModules(string slaveType)
			{
				return Get(slaveType) as SlotModules;
			}
		}
    }
}
