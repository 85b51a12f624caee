/*
 * Reads a Profile XML node into an object holding a profile number, channel count, object
 * dictionary and diagnostic texts, and writes it back as a Profile element. Unless
 * EcEniEngineDefaults.DisableMergeMdpProfileOnRequrest is set, both directions go through a static
 * list keyed by string hash codes. Deserializing identical node content therefore returns one
 * shared instance, and serializing writes the XML text stored with the matching cache entry.
 * Dictionary and diagnostic content may come inline or from named files resolved through the
 * slave's device data. ShallowCopy and DepthCopy produce uncached copies with a fresh object
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine
{
    class EcInfoProfile
    {
        #region cache util

        /// <summary>
        /// Static for the whole process and never cleared in this class; entries are matched only
        /// by _hash, and the first entry with a given hash wins.
        /// </summary>
        static readonly List<EcInfoProfile> Cache = new List<EcInfoProfile>();

        /// <summary>
        /// For deserialized profiles this is the hash of the source node's InnerXml; for profiles
        /// first cached by SerializeToXml it is the hash of their own serialized text. Zero
        /// together with a null _xml means the profile is not cached yet.
        /// </summary>
        int _hash;
        /// <summary>
        /// Serialized Profile element captured when the profile entered the cache. SerializeToXml
        /// writes this text, so later property changes on a cached profile do not appear in its
        /// output.
        /// </summary>
        string _xml;

        #endregion

        #region properties

        public EcInfoOd ObjectDictionary { get; set; }
        public EcInfoProfileId ProfileId { get; set; }

        public uint? ChannelCount { get; set; }

        /// <summary>
        /// Maps text ids to message text, and every key is nonzero. ShallowCopy shares this
        /// dictionary instance with the original.
        /// </summary>
        public Dictionary<UInt32, string> DiagMessages { get; private set; }

        #endregion

        #region constructor

        public EcInfoProfile()
        {
            DiagMessages = new Dictionary<uint, string>();
        }

        #endregion

        #region serialize and deserialize

        /// <summary>
        /// The break consumes only the first node of the iterator, so the list holds at most one
        /// profile and is empty when the iterator has no nodes.
        /// </summary>
        public static List<EcInfoProfile> DeserializeXml(EcSerializationInfo serInfo, XPathNodeIterator profileNodeIt)
        {
            var result = new List<EcInfoProfile>();

            while (profileNodeIt.MoveNext())
            {
                var profileElement = DeserializeXml(serInfo, profileNodeIt.Current);

                result.Add(profileElement);
                break;
            }

            return result;
        }

        public static EcInfoProfile DeserializeXml(EcSerializationInfo serInfo, XPathNavigator profileNode)
        {
            if (EcEniEngineDefaults.DisableMergeMdpProfileOnRequrest)
            {
                return DeserializeXmlNoCache(serInfo, profileNode);
            }

            // Keyed on the node's inner XML text, so two nodes with identical child markup map to
            // the same cached instance, which all such callers then share.
            var hash = profileNode.InnerXml.GetHashCode();

            var p = Cache.FirstOrDefault(e => e._hash == hash);
            if (p != null)
            {
                return p;
            }

            p = DeserializeXmlNoCache(serInfo, profileNode);
            p._hash = hash;
            // Serializes the parsed object at once, so SerializeToXml can later emit this text
            // without rebuilding it.
            p._xml = p.SerializeToXmlStr();
            Cache.Add(p);
            return p;
        }

        private static EcInfoProfile DeserializeXmlNoCache(EcSerializationInfo serInfo, XPathNavigator profileNode)
        {
            var slaveInfo = serInfo.SlaveConfiguration;
            var profileElement = new EcInfoProfile();
            var tmp = profileNode.SelectSingleNode("ProfileNo");
            if (tmp != null)
            {
                // Parse receives the current ProfileId together with the text, and its result
                // replaces the property.
                profileElement.ProfileId = EcInfoProfileNoHelper.Parse(profileElement.ProfileId, tmp.Value);
            }

            var channelInfo = profileNode.SelectSingleNode("ChannelInfo");
            var channelCount = profileNode.SelectSingleNode("ChannelCount");
            if (channelCount != null)
            {
                profileElement.ChannelCount = EcXmlUtility.ParseUint(channelCount.Value);
            }
            else if (channelInfo != null)
            {
                // ChannelInfo's ProfileNo is read only when no ChannelCount element exists, and it
                // then replaces any ProfileNo found directly under the profile.
                tmp = channelInfo.SelectSingleNode("ProfileNo");
                if (tmp != null)
                {
                    profileElement.ProfileId = EcInfoProfileNoHelper.Parse(profileElement.ProfileId, tmp.Value);
                }
            }

           // The inline Dictionary node is the default. A DictionaryFile reference whose lookup
           // succeeds replaces it, while an unresolved reference falls back to the inline node,
           // which may be null.
           XPathNavigator odNode = profileNode.SelectSingleNode("Dictionary");
            var odFileNode = profileNode.SelectSingleNode("DictionaryFile");
            if (odFileNode != null)
            {
                var fileName = odFileNode.Value;
                var fileDesc = slaveInfo.Id.DeviceData.LookupObjectDictionaryReference(fileName);
                if (fileDesc != null)
                {
                    odNode = fileDesc.XmlNode;
                }
            }

            profileElement.ObjectDictionary = EcInfoOd.DeserializeXml(serInfo, odNode);

            // diag messages

            var diagNode = profileNode.SelectSingleNode("DiagMessages");

            // Same precedence as the dictionary: a resolved DiagFile overrides the inline
            // DiagMessages node.
            var diagFileNode = profileNode.SelectSingleNode("DiagFile");
            if (diagFileNode != null)
            {
                var fileName = diagFileNode.Value;
                var fileDesc = slaveInfo.Id.DeviceData.LookupDiagFileReference(fileName);
                if (fileDesc != null)
                {
                    diagNode = fileDesc.XmlNode;
                }
            }

            DeserializeDiagMessages(serInfo, diagNode, profileElement);

            return profileElement;
        }

        private static void DeserializeDiagMessages(EcSerializationInfo serInfo, XPathNavigator diagNode, EcInfoProfile profile)
        {
            if (diagNode == null)
            {
                return;
            }

            // The children of each DiagMessage are walked in order, collecting the TextId and
            // choosing one MessageText.
            var diagIt = diagNode.Select("DiagMessage");
            while (diagIt.MoveNext())
            {
                UInt32 textId = 0;
                string txt = null;

                var digNavi = diagIt.Current;

                if (!digNavi.MoveToFirstChild())
                {
                    return;
                }

                do
                {
                    var diagName = diagIt.Current.Name;
                    if (diagName.Equals("TextId"))
                    {
                        textId = EcXmlUtility.ParseHexInt(diagIt.Current.Value);
                    }

                    if (diagName.Equals("MessageText"))
                    {
                        var lcId = diagIt.Current.GetAttribute("LcId", "");
                        var t = diagIt.Current.Value;

                        if (txt == null) // backup in case not english or language unknown
                        {
                            txt = t;
                        }
                        // A text whose LcId equals serInfo.LanguageTag overrides the fallback. For
                        // example, with texts tagged 1031 then 1033 and LanguageTag "1033", the
                        // second is kept; if several texts match, the last one wins.
                        if (!string.IsNullOrEmpty(lcId) && lcId.Equals(serInfo.LanguageTag))
                        {
                            txt = t;
                        }
                    }
                } while (digNavi.MoveToNext());


                // A zero or missing TextId, or a message with no MessageText, is dropped. For a
                // repeated TextId the first message read is kept.
                if (textId > 0 && txt != null && !profile.DiagMessages.ContainsKey(textId))
                {
                    profile.DiagMessages.Add(textId, txt);
                }
            }
        }

        public static void SerializeToXml(XmlWriter writer, List<EcInfoProfile> profileList)
        {
            foreach (var profile in profileList)
            {
                profile.SerializeToXml(writer);
            }
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (EcEniEngineDefaults.DisableMergeMdpProfileOnRequrest)
            {
                SerializeToXmlNoCache(writer);
                return;
            }

            // A profile that did not come through the cached deserialize path is cached here on
            // its first write, keyed by the hash of its own output.
            if (_hash == 0 && _xml == null)
            {
                _xml = SerializeToXmlStr();
                _hash = _xml.GetHashCode();
                Cache.Add(this);
            }

            var p = Cache.FirstOrDefault(e => e._hash == _hash);
            if (p == null)
            {
                return;
            }

            // The stored text is written raw, so the writer does not check or escape it again.
            writer.WriteRaw(p._xml);
        }

        private string SerializeToXmlStr()
        {
            var doc = new XmlDocument();
            // The writer returned by AppendChild adds its output to the document when it is
            // disposed, so InnerXml is read only after the using block ends.
            using (var writer = doc.CreateNavigator().AppendChild())
            {
                SerializeToXmlNoCache(writer);
            }

            return doc.InnerXml;
        }

        private void SerializeToXmlNoCache(XmlWriter writer)
        {
            writer.WriteStartElement("Profile");

            // Default values are omitted from the output: no ProfileNo for None, no ChannelCount
            // when it is null, and no DiagMessages element when the dictionary is empty.
            if (ProfileId != EcInfoProfileId.None)
            {
                writer.WriteElementString("ProfileNo", EcInfoProfileNoHelper.GetName(ProfileId));
            }
            if (ChannelCount != null)
            {
                writer.WriteElementString("ChannelCount", ChannelCount.Value.ToString());
            }
            if (ObjectDictionary != null)
            {
                ObjectDictionary.SerializeToXml(writer);
            }
            SerializeDiagMessages(writer);
            writer.WriteEndElement();
        }

        private void SerializeDiagMessages(XmlWriter writer)
        {
            if (DiagMessages.Count > 0)
            {
                writer.WriteStartElement("DiagMessages");
                foreach (var e in DiagMessages)
                {
                    writer.WriteStartElement("DiagMessage");
                    // Written in decimal; ParseHexInt reads text without a #x prefix as decimal.
                    writer.WriteElementString("TextId", e.Key.ToString());
                    writer.WriteElementString("MessageText", e.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        #endregion

        #region copy

        /// <summary>
        /// Fills the empty dictionary that ShallowCopy creates. Each object is copied with its own
        /// DepthCopy, while data type entries are re-added with the same values, so data type
        /// objects stay shared with the original.
        /// </summary>
        public EcInfoProfile DepthCopy()
        {
            var profile = ShallowCopy();

            if (profile.ObjectDictionary != null)
            {
                foreach (var pair in ObjectDictionary.Objects)
                {
                    var odObj = pair.Value.DepthCopy();
                    profile.ObjectDictionary.Objects.Add(pair.Key, odObj);
                }

                foreach (var pair in ObjectDictionary.DataTypes)
                {
                    profile.ObjectDictionary.DataTypes.Add(pair.Key, pair.Value);
                }
            }

            return profile;
        }

        public EcInfoProfile ShallowCopy()
        {
            // MemberwiseClone also copies _hash and _xml; they are reset so the copy serializes
            // its own content.
            var profile = (EcInfoProfile)MemberwiseClone();
            profile._hash = 0;
            profile._xml = null;

            // The new dictionary starts empty, so ShallowCopy alone yields a profile with no
            // objects or data types; DepthCopy fills it afterwards.
            if (ObjectDictionary != null)
            {
                profile.ObjectDictionary = new EcInfoOd()
                {
                    DataTypes = new EcInfoOdDataTypeMap(),
                    Objects = new EcInfoOdItemMap()
                };
            }

            return profile;
        }

        #endregion
    }
}
