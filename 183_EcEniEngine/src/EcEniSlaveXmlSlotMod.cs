/*
 * Groups a slave's slots and modules with a map from each slot to a module entry; all three start
 * empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EcEniEngine
{
	public partial class EcEniSlaveXml
    {
        public class XmlSlotMod
        {
			public XmlSlotMod()
			{
				Slots = new List<Slot>().AsReadOnly();
				Modules = new List<Module>().AsReadOnly();
				Pairs = new Dictionary<Slot, ModuleEntry>();
			}

			public ReadOnlyCollection<Slot> Slots { get; set; }
			public ReadOnlyCollection<Module> Modules { get; set; }
			public Dictionary<Slot, ModuleEntry> Pairs { get; set; }
        }
    }
}
