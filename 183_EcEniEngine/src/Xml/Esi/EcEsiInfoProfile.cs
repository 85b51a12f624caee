using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.XPath;


namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Provides a helper class that will back read from String to <see cref="EcEsiInfoProfileNo"/>.
    /// </summary>
    public static class EcEsiInfoProfileNoHelper
    {
        /// <summary>
        /// Helper method that extracts the CoE profile name from the give enum value.
        /// </summary>
        /// <param name="input">The enum value</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The type is internal and all uses is subject to code review")]
        public static string GetName(this EcEsiInfoProfileNo input)
        {
            // Any value other than CiA 402 or MDP 5001, including ENoProfile, is written as "0".
            switch (input)
            {
                case EcEsiInfoProfileNo.ECia402:
                    return "402";
                case EcEsiInfoProfileNo.EMdp5001:
                    return "5001";
                default:
                    return "0";
            }
        }

        /// <summary>
        /// Helper method that parses parses a given String to a <see cref="EcEsiInfoProfileNo"/> value.
        /// </summary>
        /// <param name="input">The enum type to return</param>
        /// <param name="value">The String value to parse as a <see cref="EcEsiInfoProfileNo"/></param>
        /// <returns></returns>
        public static EcEsiInfoProfileNo Parse(this EcEsiInfoProfileNo input, string value)
        {
            // The input argument only serves as the extension-method target and is never read. Any
            // number other than 402 or 5001 maps to ENoProfile.
            var result = EcEsiInfoProfileNo.ENoProfile;
            // ReSharper disable PossibleInvalidOperationException
            switch (EcXmlUtility.ParseUint(value))
            {
                case 402:
                    result = EcEsiInfoProfileNo.ECia402;
                    break;
                case 5001:
                    result = EcEsiInfoProfileNo.EMdp5001;
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// This class represents a single profile channel info
    /// </summary>
    public class EcEsiInfoProfileChannelInfo
    {
        /// <summary>
        /// Specifies the profile number corresponding to the (re)use of the predefined data area.
        /// </summary>
        /// <remarks>ENoProfile provides a way to clear the mapping</remarks>
        public EcEsiInfoProfileNo ProfileNo { get; set; }

        /// <summary>
        /// May provide additional channel specific information to fully identify the usage of the
        /// predefined communication area.
        /// </summary>
        public int? AddInfo { get; set; }

        /// <summary>
        /// Optional multi language name descriptive string of the profile channel info
        /// </summary>
        public EcEsiText DisplayName { get; set; }
    }

    /// <summary>
    /// This class encapsulates CoE profile and other mailbox specific information
    /// </summary>
    public class EcEsiInfoProfile : EcCache.IEntry
    {
        /// <summary>
        /// Object dictionary of device. At least an object dictionary or a CoE profile
        /// should be described reflecting the communication profile the master has to
        /// concern. 
        /// </summary>
        public EcEsiInfoOd ObjectDictionary { get; set; }

        /// <summary>
        /// Specifies the profile number corresponding to the (re)use of the predefined data area.
        /// </summary>
        public EcEsiInfoProfileNo ProfileNo { get; set; }

        /// <summary>
        /// May provide additional channel specific information to fully identify the usage of the
        /// predefined communication area.
        /// </summary>
        public int? AddInfo { get; set; }

        /// <summary>
        /// Specifies the number of channels sharing the same data area. Default value for explicit
        /// number of channels: 1.
        /// </summary>
        public uint? ChannelCount { get; set; }

        /// <summary>
        /// Contains the mapping for the different channel types to the given profile area. If no explicit
        /// channel count information is present (<see cref="ChannelInfo"/>) only one profile channel is supported:
        /// Logically ProfileNo is the same as for the entire profile (if not ENoProfile), the address and length
        /// of the profile data area shall be identical.
        /// </summary>
        public List<EcEsiInfoProfileChannelInfo> ChannelInfo { get; set; }

        /// <summary>
        /// Optional reference into the DiagMessages class of the devices multi language text table. 
        /// </summary>
        public Dictionary<uint, EcEsiText> DiagMessages { get; private set; }

        #region EcEsiInfoProfile constructor

        public EcEsiInfoProfile()
        {
            ChannelInfo = new List<EcEsiInfoProfileChannelInfo>();
            DiagMessages = new Dictionary<uint, EcEsiText>();
        }
        #endregion

        #region EcEsiInfoProfileCache

        /// <summary>
        /// The cache is static and shared by every profile, bounded at 100 entries. Cached
        /// instances are returned to many callers, so mutating one affects all of them.
        /// </summary>
        private static readonly EcCache Cache = new EcCache(100);
        private int _hash;
        private string _xml;
        #endregion

        #region Implementation of IEntryCacheable

        /// <summary>
        /// Matches the hash code of the profile element.
        /// </summary>
        /// <param name="data">The hash code as an integer.</param>
        /// <returns>True if they match</returns>
        public bool IsMatch(object data)
        {
            // Matches only on an int hash. Two profiles whose XML gives the same string hash code
            // are treated as the same profile.
            return (data is int && _hash == (int) data);
        }

        /// <summary>
        /// Read / write property containing the unique CRC that will identify the cached object
        /// </summary>
        public int Hash
        {
            get { return _hash; }
            set { _hash = value; }
        }

        /// <summary>
        /// Read / write property containing the XML text of the cached object
        /// </summary>
        public string Xml
        {
            get { return _xml; }
            set { _xml = value; }
        }

        #endregion

        #region Deserialization

        /// <summary>
        /// Helper function that initializes an EcEsiInfoProfile from an XML profileNode.
        /// </summary>
        /// <param name="serInfo">The serialization info.</param>
        /// <param name="profileNodeIt">The Profile XML node iterator.</param>
        /// <returns>The resulting profile info</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static List<EcEsiInfoProfile> DeserializeXml(EcEsiSerializationInfo serInfo, XPathNodeIterator profileNodeIt)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(profileNodeIt != null, "DeserializeXml: profileNodeIt is null!")) return null;

            var infoList = new List<EcEsiInfoProfile>();
            // Only the first Profile node is deserialized because of the break, so the result
            // holds at most one entry.
            while (profileNodeIt.MoveNext())
            {
                Debug.Assert(profileNodeIt.Current != null, "profileNodeIt.Current != null");
                var profileInfo = DeserializeXml(serInfo, profileNodeIt.Current);
                if (profileInfo != null) infoList.Add(profileInfo);
                break;
            }
            return infoList;
        }

        /// <summary>
        /// Helper function that initializes an EcEsiInfoProfile from an XML profileNode.
        /// </summary>
        /// <param name="serInfo">The serialization info.</param>
        /// <param name="profileNode">The Profile node.</param>
        /// <returns>The resulting profile info</returns>
        /// <remarks>Uses a cache based on the hash code of the profile node because
        /// profiles are generally shared.</remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        public static EcEsiInfoProfile DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator profileNode)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null.")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(profileNode != null, "DeserializeXml: profileNode is null.")) return null;

            // The key is the string hash of the node's inner XML, so identical profile markup in
            // different devices resolves to one shared instance.
            var hash = profileNode.InnerXml.GetHashCode();
            var cachedProfile = Cache.Find(hash) as EcEsiInfoProfile;
            if (cachedProfile != null) return cachedProfile;

            cachedProfile = DeserializeXmlNoCache(serInfo, profileNode);
            // The hash stored is the one from the source XML, not from re-serialized XML. Later
            // lookups of the same source markup therefore still hit.
            cachedProfile._hash = hash;
            // The serialized XML is cached here, so SerializeToXml writes this snapshot rather
            // than any state changed afterwards.
            cachedProfile._xml = cachedProfile.SerializeToXmlStr();
            Cache.Add(cachedProfile);
            return cachedProfile;
        }

        internal static void ClearCache()
        {
            Cache.Clear();
        }

        /// <summary>
        /// Helper function that initializes an EcEsiInfoProfile from an XML profileNode.
        /// </summary>
        /// <param name="serInfo">The serialization info.</param>
        /// <param name="profileNode">The Profile node.</param>
        /// <returns>The resulting profile info</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static EcEsiInfoProfile DeserializeXmlNoCache(EcEsiSerializationInfo serInfo, XPathNavigator profileNode)
        {
            var deviceConfig = serInfo.SlaveConfiguration;
            var result = new EcEsiInfoProfile();

            var profleNode = profileNode.SelectSingleNode("ProfileNo");
            if (profleNode != null)
            {
                result.ProfileNo = result.ProfileNo.Parse(profleNode.Value);
            }
            var addInfoNode = profileNode.SelectSingleNode("AddInfo");
            if (addInfoNode != null)
            {
                result.AddInfo = EcXmlUtility.ParseIntB(addInfoNode.Value, serInfo, addInfoNode);
            }
            var channelCountNode = profileNode.SelectSingleNode("ChannelCount");
            if (channelCountNode != null)
            {
                // When ChannelCount is present, any ChannelInfo elements are ignored; the two
                // forms are mutually exclusive both when read and when written.
                result.ChannelCount = EcXmlUtility.ParseUint(channelCountNode.Value);
            }
            else
            {
                var channelInfoIt = profileNode.Select("ChannelInfo");
                while (channelInfoIt.MoveNext())
                {
                    var channelInfoNode = channelInfoIt.Current;
                    var chanInfo = new EcEsiInfoProfileChannelInfo();

                    var profNode = channelInfoNode.SelectSingleNode("ProfileNo");
                    if(profNode != null)
                        chanInfo.ProfileNo = chanInfo.ProfileNo.Parse(profNode.Value);
                    var addiNode = channelInfoNode.SelectSingleNode("AddInfo");
                    if (addiNode != null)
                    {
                        chanInfo.AddInfo = EcXmlUtility.ParseIntB(addiNode.Value, serInfo, addiNode);
                    }
                    chanInfo.DisplayName = EcXmlUtility.ParseMultiLangText(channelInfoNode, "DisplayName");
                    // Channel infos without a recognized profile number are dropped.
                    if (chanInfo.ProfileNo != EcEsiInfoProfileNo.ENoProfile)
                        result.ChannelInfo.Add(chanInfo);
                }
            }

            var odNode = profileNode.SelectSingleNode("Dictionary");
            var odFileNode = profileNode.SelectSingleNode("DictionaryFile");
            // A DictionaryFile reference takes precedence over an inline Dictionary. If the lookup
            // fails, the inline node is used, which may be null.
            if (odFileNode != null)
            {
                var odFile = odFileNode.Value;
                var objectDictReference = deviceConfig.Id.DeviceData.LookupObjectDictionaryReference(odFile);
                if (objectDictReference != null)
                {
                    odNode = objectDictReference.XmlNode;
                }
            }

            var od = EcEsiInfoOd.DeserializeXml(serInfo, odNode);
            result.ObjectDictionary = od;

            // Now deserialize messages
            var diagMessageNode = profileNode.SelectSingleNode("DiagMessages");
            var diagFileNode = profileNode.SelectSingleNode("DiagFile");
            // A DiagFile reference likewise overrides inline DiagMessages when it resolves.
            if (diagFileNode != null)
            {
                var diagFile = diagFileNode.Value;
                var diagReference = deviceConfig.Id.DeviceData.LookupDiagFileReference(diagFile);
                if (diagReference != null)
                {
                    diagMessageNode = diagReference.XmlNode;
                }
            }

            DeserializeDiagMessages(serInfo, diagMessageNode, result);

            return result;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void DeserializeDiagMessages(EcEsiSerializationInfo serInfo,XPathNavigator diagNode, EcEsiInfoProfile profile)
        {
            if (diagNode == null) return;

            var dtIt = diagNode.Select("DiagMessage");

            while (dtIt.MoveNext())
            {
                Debug.Assert(dtIt.Current != null, "dtNodeIt.Current != null");
                var textId = 0u;
                EcEsiText text = null;
                var msgTextIt = dtIt.Current;
                // A DiagMessage without children ends the whole loop, not just this message, so
                // any later messages are skipped.
                if (!msgTextIt.MoveToFirstChild()) return;
                do
                {
                    // msgTextIt and dtIt.Current are the same navigator, so Name and Value here
                    // refer to the child the loop has moved to.
                    var name = dtIt.Current.Name;
                    if (name.Equals("TextId"))
                    {
                        // ReSharper disable PossibleInvalidOperationException
                        textId = EcXmlUtility.ParseHexInt(dtIt.Current.Value);
                    }
                    if (name.Equals("MessageText"))
                    {
                        var lcId = dtIt.Current.GetAttribute("LcId", "");
                        var value = dtIt.Current.Value;
                        if (text == null) text = new EcEsiText();
                        text.Set(value, lcId);
                    }
                } while (msgTextIt.MoveToNext());
                // Text ID 0 and messages without text are skipped; for a duplicate text ID, the
                // first occurrence wins.
                if (textId > 0 && text != null)
                {
                    if (!profile.DiagMessages.ContainsKey(textId))
                        profile.DiagMessages.Add(textId, text);
                }
            }
        }

        #endregion

        #region Serialization (to XML - !!!Lossy!!!)

        /// <summary>
        /// Helper function that serializes the passed list into the passed XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="profileList">The Profile list.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static void SerializeToXml(XmlWriter writer, List<EcEsiInfoProfile> profileList)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null.")) return;
            if (DraneZa.Logger.InternalError.AssertListArgument(profileList, "SerializeToXml: profileList is null.")) return;

            foreach (var profile in profileList)
            {
                profile.SerializeToXml(writer);
            }
        }

        /// <summary>
        /// Reset the cached data and cache profile xml data
        /// </summary>
        public void ResetCacheData()
        {
            _hash = 0;
            _xml = null;
        }

        /// <summary>
        /// Update the cached data
        /// </summary>
        public void UpdateCacheData()
        {
            // The all-zero state is what ResetCacheData produces. Only then is the XML regenerated
            // and the profile added to the cache again, so call ResetCacheData after editing a
            // profile or the old XML is written.
            if (_hash == 0 && _xml == null)
            {
                _xml = SerializeToXmlStr();
                _hash = _xml.GetHashCode();
                Cache.Add(this);
            }
        }
        
        /// <summary>
        /// Helper method that handles serialization of this thing to an XML stream.
        /// </summary>
        /// <param name="writer">The XML stream to receive the information.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public void SerializeToXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null.")) return;
            UpdateCacheData();
            if (string.IsNullOrEmpty(_xml)) return;
            // The cached XML is written raw, without re-checking it against the writer's current
            // state.
            writer.WriteRaw(_xml);
        }

        private string SerializeToXmlStr()
        {
            var xmlDoc = new XmlDocument();
            // Writing through a navigator on an empty XmlDocument builds the Profile element as
            // the document element. InnerXml then gives exactly that element's markup.
            using (var writer = xmlDoc.CreateNavigator().AppendChild())
            {
                SerializeToXmlNoCache(writer);
            }
            return xmlDoc.InnerXml;
        }

        private void SerializeToXmlNoCache(XmlWriter writer)
        {
            writer.WriteStartElement("Profile");

            if (ProfileNo != EcEsiInfoProfileNo.ENoProfile)
            {
                writer.WriteElementString("ProfileNo", ProfileNo.GetName());
            }
            if (AddInfo != null)
            {
                writer.WriteElementString("AddInfo", ((int)AddInfo).ToString());
            }
            if (ChannelCount != null)
            {
                writer.WriteElementString("ChannelCount", ((uint)ChannelCount).ToString());
            }
            else if (ChannelInfo.Count > 0)
            {
                foreach (var chanInfo in ChannelInfo)
                {
                    writer.WriteStartElement("ChannelInfo");
                    writer.WriteElementString("ProfileNo", chanInfo.ProfileNo.GetName());
// ReSharper disable PossibleInvalidOperationException
                    if (chanInfo.AddInfo != null)
                    {
                        writer.WriteElementString("AddInfo", ((int)chanInfo.AddInfo).ToString());
                    }
                    EcXmlUtility.WriteMultiLangText(writer, "DisplayName", chanInfo.DisplayName);
                    writer.WriteEndElement();
                }
            }

            if (ObjectDictionary != null)
            {
                ObjectDictionary.SerializeToXml(writer);
            }

            SerializeDiagMessages(writer);

            writer.WriteEndElement(); // Write End of Profile Element
        }

        private void SerializeDiagMessages(XmlWriter writer)
        {
            if (DiagMessages.Count > 0)
            {
                writer.WriteStartElement("DiagMessages");
                foreach (var msgText in DiagMessages)
                {
                    writer.WriteStartElement("DiagMessage");
                    writer.WriteElementString("TextId", EcXmlUtility.ToHexDec(msgText.Key));
                    EcXmlUtility.WriteMultiLangText(writer, "MessageText", msgText.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        #endregion

        #region Copy constructors

        /// <summary>
        /// Creates a deep copy of this profile
        /// </summary>
        /// <returns>The deep copy of this profile</returns>
        public EcEsiInfoProfile DepthCopy()
        {
            // ShallowCopy gives a fresh empty dictionary; the objects and data types are then
            // copied into it from this profile's own dictionary.
            var result = ShallowCopy();
            result.ChannelInfo = ChannelInfo.ConvertAll(c => new EcEsiInfoProfileChannelInfo { ProfileNo = c.ProfileNo, AddInfo = c.AddInfo, DisplayName = c.DisplayName });
            result.DiagMessages = new Dictionary<uint, EcEsiText>(DiagMessages);
            result.ResetCacheData();

            if (result.ObjectDictionary != null)
            {
                foreach (var entry in ObjectDictionary.Objects)
                {
                    var objCopy = entry.Value.DepthCopy();
                    result.ObjectDictionary.Objects.Add(entry.Key, objCopy);
                }
                foreach (var dataTypeEntry in ObjectDictionary.DataTypes.Entries)
                {
                    result.ObjectDictionary.DataTypes.Add(dataTypeEntry);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a shallow copy of this profile, the creates a new dictionary object
        /// but does not clone the internal values within the dictionary
        /// </summary>
        /// <returns>The shallow copy of the dictionary</returns>
        public EcEsiInfoProfile ShallowCopy()
        {
            // Except for the object dictionary, all references are shared with the source,
            // including ChannelInfo, DiagMessages and the cached hash and XML.
            var result = (EcEsiInfoProfile) MemberwiseClone();

            if (result.ObjectDictionary != null)
            {
                result.ObjectDictionary = new EcEsiInfoOd()
                    {
                        DataTypes = new EcEsiInfoOdDataTypeMap()
                        , Objects = new EcEsiInfoOdItemMap()
                    };
            }
            return result;
        }
        #endregion
    }
}
