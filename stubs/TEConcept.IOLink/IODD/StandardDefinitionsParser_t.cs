// Stand-in for the TEConcept IO-Link/IODD library: the standard errors and events that every
// IO-Link device shares, as the standard definition files give them.
using System.Collections.Generic;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD
{
    public static class StandardDefinitionsParser_t
    {
        public static List<StandardError_t> StandardErrors { get; } = new List<StandardError_t>();

        public static Dictionary<ushort, Event_t> StandardEvents { get; } = new Dictionary<ushort, Event_t>();
    }
}
