#region Header

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

#endregion Header

namespace EcEniEngine
{
    /// <summary>Reference to an ESI file entry</summary>
    internal class EcEsiReference
    {
        /// <summary>Xml node of the reference</summary>
        public XPathNavigator XmlNode;

        /// <summary>Object dictionary of the reference</summary>
        public EcInfoOd EdsOd;

        /// <summary>File name of the reference</summary>
        public string Filename;

        public override string ToString()
        {
            return Filename;
        }
    }

    /// <summary>ESI device data</summary>
    internal class EcDeviceData
    {
        /// <summary>Xml node of the device</summary>
        public XPathNavigator DeviceNode;

        /// <summary>Module references</summary>
        public List<EcEsiReference> ModulesReferences { get; private set; }

        /// <summary>Object dictionary references</summary>
        public List<EcEsiReference> ObjectDictionaryReferences { get; private set; }

        /// <summary>Diagnosis file references</summary>
        public List<EcEsiReference> DiagFileReferences { get; private set; }

        /// <summary>Constructor</summary>
        public EcDeviceData()
        {
            ModulesReferences = new List<EcEsiReference>();
            ObjectDictionaryReferences = new List<EcEsiReference>();
            DiagFileReferences = new List<EcEsiReference>();
        }

        /// <summary>Look up an object dictionary reference by file name</summary>
        /// <param name="reference">File name of the reference</param>
        /// <returns>Found reference or null</returns>
        public EcEsiReference LookupObjectDictionaryReference(string reference)
        {
            // The match ignores case, and the first match is returned.
            return ObjectDictionaryReferences.FirstOrDefault(r => r.Filename.Equals(reference, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Look up a diagnosis file reference by file name</summary>
        /// <param name="reference">File name of the reference</param>
        /// <returns>Found reference or null</returns>
        public EcEsiReference LookupDiagFileReference(string reference)
        {
            return DiagFileReferences.FirstOrDefault(r => r.Filename.Equals(reference, StringComparison.OrdinalIgnoreCase));
        }
    }
}
