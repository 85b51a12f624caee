/*
 * Groups a device's ESI file references into module, object dictionary and diagnostic file lists,
 * and keeps the device's XPath node. Both lookups match Filename ignoring case and return null
 * when nothing matches.
 */
using System.Xml.XPath;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.Xml.Esi
{

    public class EcEsiDeviceData
    {
        public List<EcEsiReference> ModulesReferences { get; private set; }
        public List<EcEsiReference> ObjectDictionaryReferences { get; private set; }
        public List<EcEsiReference> DiagFileReferences { get; private set; }

        public EcEsiDeviceData()
        {
            ModulesReferences = new List<EcEsiReference>();
            ObjectDictionaryReferences = new List<EcEsiReference>();
            DiagFileReferences = new List<EcEsiReference>();
        }

        public EcEsiReference LookupObjectDictionaryReference(string reference)
        {
            // With duplicate file names, the entry added first wins.
            return ObjectDictionaryReferences.FirstOrDefault(r => r.Filename.Equals(reference, System.StringComparison.OrdinalIgnoreCase));
        }
        
        public EcEsiReference LookupDiagFileReference(string reference)
        {
            return DiagFileReferences.FirstOrDefault(r => r.Filename.Equals(reference, System.StringComparison.OrdinalIgnoreCase));
        }

        public XPathNavigator DeviceNode;
    }
}
