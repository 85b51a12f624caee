/*
 * Holds filter data: XmlFilter keeps two lists of filters, and each Filter can hold child filters,
 * ids linking it to a parent, a read-only flag and the dictionary entries it groups. All lists
 * start empty.
 */
using System.Collections.Generic;

namespace EcEniEngine
{
	public partial class EcEniSlaveXml
    {
        public class XmlFilter
        {
			public XmlFilter()
			{
				FilterCollection = new List<Filter>();
				NoParentCollection = new List<Filter>();
			}

            public List<Filter> FilterCollection { get; set; }
            public List<Filter> NoParentCollection { get; set; }
        }  

        public class Filter
        {
			public Filter()
			{
				FilterChildrenCollection = new List<Filter>();
				FilterSettings = new List<Entry>();
			}

            public string Name { get; set; }
            public uint Id { get; set; }
            public uint ParentId { get; set; }
            public bool ReadOnly { get; set; }
            public List<Filter> FilterChildrenCollection { get; set; }
            public List<Entry> FilterSettings { get; set; }
		}
	}
}
