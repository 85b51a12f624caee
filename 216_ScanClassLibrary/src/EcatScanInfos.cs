/*
 * Wraps the scanned slaves as one list of concrete EcatScanInfo records.
 */
using System.Collections.Generic;

namespace ScanClassLibrary
{
    public class EcatScanInfos
    {
        public List<EcatScanInfo> Slaves { get; set; }
    }
}
