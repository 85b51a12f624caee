using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EcEniEngine
{
    /// <summary>
    /// Derived classes of this abstract class are used to handle referenced ESI files
    /// while ESI files are parsed by the EcInfoEsiManager. This way it is possible
    /// for a controller to determine what ESI files are required to build a valid
    /// configuration, for example.
    /// </summary>
    public abstract class EcEsiManagerEsiReferenceHandler
    {
        public abstract void OnEsiReferenceFound(string esiName, string reference);
        public abstract void OnInvalidEsiFound(string esiName, int line, int pos, string msg);
        public abstract void OnDuplicateDeviceFound(string esiName1, string esiName2, uint vendorId, uint productCode, uint revisionNo, string device1, string device2);
        public abstract void OnInvalidDeviceFound(string esiName, uint vendorId, uint productCode, uint revisionNo, string device1, string device2);
        public abstract void OnInvalidEsiReferenceFound(string esiName, string reference, int line, int pos, string msg);
    }

    /// <summary>
    /// This class encapsulates referenced ESI file streams.
    /// </summary>
    public class EsiReferenceList
    {
        /// <summary>
        /// Keys are compared ignoring case; forward slashes are turned into backslashes when keys
        /// are added or looked up.
        /// </summary>
        private readonly Dictionary<string, Stream> _references = 
            new Dictionary<string, Stream>(StringComparer.CurrentCultureIgnoreCase);
        private string NormalizeReference(string infoReference)
        {
            if (infoReference.IndexOf('/') != -1)
            {
                return infoReference.Replace("/", "\\");
            }
            else
            {
                return infoReference;
            }
        }
        public Stream this [string id]
        {
            get 
            {
                if (DraneZa.Logger.InternalError.AssertArgument(id != null, "EsiReferenceList: id is null"))
                {
                    return null;
                }

                id = NormalizeReference(id);
                // A stored key matches when it ends with the requested id, so a bare file name
                // finds a full path. An exact key wins; otherwise a key ending with a backslash
                // and the id is preferred, then the first key ending with the id.
                Stream exact;
                if (_references.TryGetValue(id, out exact))
                {
                    return exact;
                }
                var key = _references.Keys.FirstOrDefault(k => k.EndsWith("\\" + id, StringComparison.InvariantCultureIgnoreCase))
                    ?? _references.Keys.FirstOrDefault(k => k.EndsWith(id, StringComparison.InvariantCultureIgnoreCase));
                if (key != null)
                {
                    return _references[key];
                }

                // Reached only when no key ends with id; the dictionary indexer then throws
                // KeyNotFoundException.
                return _references[id];
            }
        }
        public string[] Keys
        {
            get
            {
                return _references.Keys.ToArray();
            }
        }
        
        public bool ContainsKey(string id)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(id != null, "EsiReferenceList.ContainsKey: id is null"))
            {
                return false;
            }

            id = NormalizeReference(id);
            if (_references.ContainsKey(id))
            {
                return true;
            }

            if (_references.Keys.FirstOrDefault(k => k.EndsWith(id, StringComparison.InvariantCultureIgnoreCase)) != null)
            {
                return true;
            }

            return false;
        }

        public void Add(string key, Stream value)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(key != null, "Add: key is null"))
            {
                return;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(value != null, "Add: value is null"))
            {
                return;
            }
            // Dictionary.Add throws when a normalized key is already present.
            _references.Add(NormalizeReference(key), value);
        }
    }
}
