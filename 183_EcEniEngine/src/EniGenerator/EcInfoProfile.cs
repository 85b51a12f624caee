/*
 * Builds profile objects from ESI profile nodes and reuses earlier results through a static cache
 * of capacity 100 keyed by the node's hash. The public DeserializeXml consults the cache unless
 * merging is disabled or the hash is 0, and it stores newly built profiles afterwards. Only cached
 * profiles keep a reference to their source node, which is where Hash comes from.
 */
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    internal class EcInfoProfile : EcCache.IEntry
    {
        private EcEsiInfoProfile _esiProfileNode;

        private static readonly EcCache Cache = new EcCache(100);

        public EcInfoOd ObjectDictionary { get; set; }
        public EcEsiInfoProfileNo ProfileNo { get; set; }
        public uint? ChannelCount { get; set; }
        public Dictionary<uint, string> DiagMessages { get; private set; }
        /// <summary>
        /// Hash is 0 when no source node was attached, which is the case for profiles built outside
        /// the cache.
        /// </summary>
        public int Hash { get { return _esiProfileNode != null ? _esiProfileNode.Hash : 0; } }
        public EcEsiInfoProfile EsiInfoProfile { get { return _esiProfileNode; } }

        public EcInfoProfile()
        {
            DiagMessages = new Dictionary<uint, string>();
        }

        /// <summary>
        /// Cache lookup test: only a non-zero int equal to Hash matches, so profiles with hash 0
        /// never match.
        /// </summary>
        public bool IsMatch(object data)
        {
            return data is int && (Hash != 0 && Hash == (int)data);
        }

        /// <summary>
        /// Returns null when the slave configuration has no profiles. The loop stops after the
        /// first node, so the list holds at most one profile.
        /// </summary>
        public static List<EcInfoProfile> DeserializeXml(EcSerializationInfo serInfo, List<EcEsiInfoProfile> profileNodeIt)
        {
            if (serInfo.SlaveConfiguration.EsiInformation.Profiles == null)
                return null;

            List<EcInfoProfile> rv = new List<EcInfoProfile>();
            foreach (EcEsiInfoProfile it in profileNodeIt)
            {
                EcInfoProfile profile = DeserializeXml(serInfo, it);
                rv.Add(profile);
                break;
            }

            return rv;
        }

        public static EcInfoProfile DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoProfile profileNode)
        {
            if (profileNode == null)
                return null;
            
            if (EcEniEngineDefaults.DisableMergeMdpProfileOnRequest || profileNode.Hash == 0)
            {
                return DeserializeXmlNoCache(serInfo, profileNode);
            }

            // A cache hit returns the shared instance, so any change to it is seen by every caller
            // that receives it.
            var rv = Cache.Find(profileNode.Hash) as EcInfoProfile;
            if (rv != null)
                return rv;

            rv = DeserializeXmlNoCache(serInfo, profileNode);
            rv._esiProfileNode = profileNode;

            Cache.Add(rv);
            return rv;
        }

        public static void ClearCache()
        {
            Cache.Clear();
        }

        private static EcInfoProfile DeserializeXmlNoCache(EcSerializationInfo serInfo, EcEsiInfoProfile profileNode)
        {
            if (profileNode == null)
                return null;

            var rv = new EcInfoProfile();
            
            rv.ProfileNo = profileNode.ProfileNo;
            // Without an explicit channel count, the first channel's profile number and the number
            // of channel entries are used instead.
            if (profileNode.ChannelCount.HasValue)
            {
                rv.ChannelCount = profileNode.ChannelCount;
            }
            else if (profileNode.ChannelInfo.Count > 0)
            {
                rv.ProfileNo = profileNode.ChannelInfo[0].ProfileNo;
                rv.ChannelCount = (uint)profileNode.ChannelInfo.Count;
            }

            rv.ObjectDictionary = EcInfoOd.DeserializeXml(serInfo, profileNode.ObjectDictionary);
            // DiagMessages texts are resolved through EcEsiText.Get, keyed by the same uint as the
            // source.
            rv.DiagMessages.Clear();
            foreach (uint key in profileNode.DiagMessages.Keys)
                rv.DiagMessages.Add(key, EcEsiText.Get(serInfo, profileNode.DiagMessages[key]));
            
            return rv;
        }
    }
}
