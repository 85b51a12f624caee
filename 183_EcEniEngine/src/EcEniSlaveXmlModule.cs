/*
 * Describes a module by name and a read-only list of entries, each with a name, value strings and
 * an internal Data object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EcEniEngine
{
	public partial class EcEniSlaveXml
	{
		public class Module
		{
			public Module()
			{
				ModuleEntries = new List<ModuleEntry>().AsReadOnly();
			}

			public string Name { get; set; }
			public ReadOnlyCollection<ModuleEntry> ModuleEntries { get; set; }
		}
		 
		public class ModuleEntry
		{
			internal object Data { get; set; }
			public string Name { get; set; }
			public string[] Values { get; set; }
		}
	}
}
