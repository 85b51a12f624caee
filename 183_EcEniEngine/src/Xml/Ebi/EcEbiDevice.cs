/*
 * Holds the data for one node that reports its name as "Master": a name, a cycle time, the nested
 * DcInfo flags and six lists of string-keyed records. The constructor creates the DcInfo object
 * and every list, so none of them start out null. The lists cannot be replaced from outside, but
 * their contents can be changed.
 */
using System.Collections.Generic;

namespace EcEniEngine.Xml.Ebi
{
    public class EcEbiDevice : EcEbiNode
    {
        public string Name { get; set; }

        public uint CycleTimeUs { get; set; }

        public DeviceDcInfo DcInfo { get; set; }

        /// <summary>
        /// Each entry is one record of string keys and string values. The setter is private, so
        /// callers add to or clear this list rather than replace it.
        /// </summary>
        public List<Dictionary<string, string>> Groups { get; private set; }

        public List<Dictionary<string, string>> CyclicTasks { get; private set; }

        public List<Dictionary<string, string>> MasterSyncUnits { get; private set; }

        public List<Dictionary<string, string>> SyncUnitPairs { get; private set; }

        public List<Dictionary<string, string>> TraceVariables { get; private set; }

        public List<Dictionary<string, string>> CopyLinks { get; private set; }

        public EcEbiDevice()
        {
            this.DcInfo = new DeviceDcInfo();
            this.Groups = new List<Dictionary<string, string>>();
            this.CyclicTasks = new List<Dictionary<string, string>>();
            this.MasterSyncUnits = new List<Dictionary<string, string>>();
            this.SyncUnitPairs = new List<Dictionary<string, string>>();
            this.TraceVariables = new List<Dictionary<string, string>>();
            this.CopyLinks = new List<Dictionary<string, string>>();
        }

        /// <summary>
        /// Overrides the base class's "Unknown" so that callers asking this node for its name get
        /// "Master".
        /// </summary>
        public override string GetNodeName()
        {
            return "Master";
        }

        public class DeviceDcInfo
        {
            public string DcMode { get; set; }

            public bool SyncWindowMonitoring { get; set; }

            public bool SystemTime64Bit { get; set; }
        }
    }
}
