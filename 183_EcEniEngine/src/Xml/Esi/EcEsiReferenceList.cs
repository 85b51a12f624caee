/*
 * Maps ESI reference names to seekable streams, matching names regardless of case and treating
 * forward slashes as backslashes. Lookups try the exact name first and then a whole-segment path
 * suffix. Every stream handed out is rewound to its start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiReferenceList
    {
        /// <summary>
        /// Keys are compared with the current culture ignoring case, while the suffix search in
        /// GetStream uses the invariant culture.
        /// </summary>
        private readonly Dictionary<string, Stream> _references = new
            Dictionary<string, Stream>(System.StringComparer.CurrentCultureIgnoreCase);

        private static string NormalizeReference(string infoReference)
        {
            // Example: "dir/b.xml" becomes "dir\b.xml"; this runs both when adding and when
            // looking up, so either separator finds the same entry.
            return infoReference.IndexOf('/') == -1 ? infoReference : infoReference.Replace("/", "\\");
        }

        /// <summary>
        /// Exact match comes first; otherwise "b.xml" finds a stream stored as "dir\b.xml"; with several
        /// matching keys the first enumerated one wins.
        /// </summary>
        private Stream GetStream(string id)
        {
            id = NormalizeReference(id);
            if (_references.ContainsKey(id))
                return _references[id];

            var key = _references.Keys.FirstOrDefault(k => k.EndsWith("\\" + id, System.StringComparison.InvariantCultureIgnoreCase));

            // Suffix search after the exact lookup; only whole path segments match.
            return key != null ? _references[key] : null;
        }

        public Stream this[string id]
        {
            get
            {
                if (!DraneZa.Logger.InternalError.AssertArgument(id != null, "EsiReferenceList: id is null"))
                {
                    var stream = GetStream(id);

                    if (stream == null) return null;

                    // The stored stream itself is returned after rewinding, so every caller starts
                    // at offset 0, and all callers share its position.
                    stream.Position = 0;
                    return stream;
                }

                return null;

            }
        }

        /// <summary>
        /// A snapshot array; later Add calls do not change it.
        /// </summary>
        public string[] Keys { get { return _references.Keys.ToArray(); } }

        public bool ContainsKey(string id)
        {
            return !DraneZa.Logger.InternalError.AssertArgument(id != null, "EsiReferenceList.ContainsKey: id is null")
                    && (GetStream(id) != null);
        }

        public void Add(string id, Stream stream)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(id != null, "EsiReferenceList.Add: id is null")) return;
            if (DraneZa.Logger.InternalError.AssertArgument(stream != null, "EsiReferenceList.Add: stream is null")) return;
            // Seeking is required because the indexer resets Position on every lookup.
            if (DraneZa.Logger.InternalError.AssertArgument(stream != null && stream.CanSeek, "EsiReferenceList.Add: stream does not support seeking")) return;

            // Dictionary.Add throws on a key that already exists, compared case-insensitively
            // after slash normalization.
            _references.Add(NormalizeReference(id), stream);
        }

        public static EcEsiReferenceList Convert(EcEniEngine.EcEsiReferenceList infoReferences)
        {
            // A null input yields null rather than an empty list; otherwise each stream is fetched
            // through the source's indexer and added under the same key.
            EcEsiReferenceList references = null;
            if (infoReferences != null)
            {
                references = new EcEsiReferenceList();
                foreach (var script in infoReferences.Keys)
                {
                    references.Add(script, infoReferences[script]);
                }
            }

            return references;
        }


    }
}
