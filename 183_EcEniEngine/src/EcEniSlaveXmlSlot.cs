/*
 * Describes a slot by name and index with a read-only list of sub-entries and an internal Data
 * object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EcEniEngine
{
	public partial class EcEniSlaveXml
	{
		public class Slot
		{
			public Slot()
			{
				SubEntries = new List<SubEntry>().AsReadOnly();
			}

			internal object Data { get; set; }
			public string Name { get; set; }
			public uint Index { get; set; }
			public ReadOnlyCollection<SubEntry> SubEntries { get; set; }
		}  
	}
}
