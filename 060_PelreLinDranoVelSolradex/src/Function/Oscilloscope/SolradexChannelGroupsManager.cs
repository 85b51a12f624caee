/*
 * Keeps the named channel groups for one oscilloscope, seeded with that device's default groups
 * and extended by user-defined ones. Defaults are cached in a static dictionary keyed by device id
 * code and then firmware string, so only the first manager for a given pair reads them from the
 * oscilloscope information. Add, Modify and both GetChannelGroup overloads go through
 * CloneChannelGroup, so callers do not share those instances, though the ChannelGroups property
 * exposes the stored ones directly. AppendXmlCustomizeGroup and LoadXmlCustomizeGroup write and
 * restore the whole set, and saved groups override defaults of the same name.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    public class SolradexChannelGroupsManager
    {
        public const string CHANNELGROUPS_XML_NODE_NAME = "ChannelGroups";
        /// <summary>
        /// Shared by all instances and nested as device id code, then firmware string, then group
        /// name; GetDefaultChannelGroups fills one id/firmware pair at a time and nothing here
        /// removes entries.
        /// </summary>
        static Dictionary<Product.SolradexDeviceIdCode, Dictionary<string, Dictionary<string, SolradexChannelGroup>>> defaultSolradexChannelGroups = new Dictionary<Product.SolradexDeviceIdCode, Dictionary<string, Dictionary<string, SolradexChannelGroup>>>();
        public IEnumerable<SolradexChannelGroup> ChannelGroups => channelGroups.Values;
        Dictionary<string, SolradexChannelGroup> channelGroups;
        SolradexOscilloscopeInformation oscilloscopeInformation;

        public bool isHighSpeed;
        /// <summary>
        /// Setting a different value pushes it into every group stored at that moment; setting the
        /// same value does nothing.
        /// </summary>
        public bool IsHighSpeed 
        { 
            get 
			{ 
				return isHighSpeed;
			}
            set 
			{
				if (isHighSpeed != value)
				{
					isHighSpeed = value;
					foreach (KeyValuePair<string, SolradexChannelGroup> keyItem in channelGroups)
					{
						keyItem.Value.IsHighSpeed = value;
					}

				}
			} 
		}

        public SolradexChannelGroupsManager(SolradexOscilloscopeInformation oscilloscopeInformation)
        {
            channelGroups = new Dictionary<string, SolradexChannelGroup>();
            this.oscilloscopeInformation = oscilloscopeInformation;
            GetDefaultChannelGroups();
        }

        public bool ContainChannelGroup(string name)
        {
            return channelGroups.ContainsKey(name);
        }

        /// <summary>
        /// Tries Customer1, Customer2 and so on, and returns the first name not yet used as a key.
        /// With Customer1 and Customer2 taken it returns Customer3, and if only Customer2 exists it
        /// returns Customer1.
        /// </summary>
        public string GetUnusedGroupName()
        {
            int count = 1;
            while (channelGroups.ContainsKey("Customer" + count.ToString())) count++;
            return "Customer" + count.ToString();
        }

        /// <summary>
        /// Returns a copy, so edits to it change nothing stored until they are passed back through
        /// Modify; an unknown name gives null rather than an exception.
        /// </summary>
        public SolradexChannelGroup GetChannelGroup(string name)
        {
            if (!channelGroups.ContainsKey(name)) return null;
            return CloneChannelGroup(channelGroups[name]);
        }

        /// <summary>
        /// The index follows the dictionary's enumeration order, and out-of-range values, negatives
        /// included, give null.
        /// </summary>
        public SolradexChannelGroup GetChannelGroup(int index)
        {
            if (index < 0 || index >= channelGroups.Count) return null;
            return CloneChannelGroup(channelGroups.Values.ElementAt(index));
        }

        /// <summary>
        /// Rejects null and any Name already present, defaults included, then stores a clone so the
        /// caller's instance stays separate from the stored one.
        /// </summary>
        public void Add(SolradexChannelGroup channelGroup)
        {
            if (channelGroup == null) throw new Exception("該物件為空");
            if (channelGroups.ContainsKey(channelGroup.Name)) throw new Exception("Name屬性重複");
            SolradexChannelGroup clonedItem = CloneChannelGroup(channelGroup);
            channelGroups.Add(clonedItem.Name, clonedItem);
        }

        public void Remove(string name)
        {
            if (!channelGroups.ContainsKey(name)) throw new Exception("無此名稱");
            channelGroups.Remove(name);
        }

        /// <summary>
        /// Only replaces an existing group with the same Name; it cannot add a group or rename one,
        /// because an unknown Name throws.
        /// </summary>
        public void Modify(SolradexChannelGroup channelGroup)
        {
            if (channelGroup == null) throw new Exception("輸入為空");
            if (!channelGroups.ContainsKey(channelGroup.Name)) throw new Exception("容器中不存在該模組");
            channelGroups[channelGroup.Name] = CloneChannelGroup(channelGroup);
        }

        /// <summary>
        /// Copies the group by writing it into a throwaway copyData element and parsing it back, so
        /// the copy holds only what AppendXml writes and ParseXml reads.
        /// </summary>
        public static SolradexChannelGroup CloneChannelGroup(SolradexChannelGroup channelGroup)
        {
            XElement xml = new XElement("copyData");
            channelGroup.AppendXml(xml);
            return SolradexChannelGroup.ParseXml(xml);
        }

        void GetDefaultChannelGroups()
        {
            // A cache hit needs both the id code and the exact firmware string; a new firmware for
            // a known id takes the else branch and is added under that id.
            if (defaultSolradexChannelGroups.ContainsKey(oscilloscopeInformation.Id) && defaultSolradexChannelGroups[oscilloscopeInformation.Id].ContainsKey(oscilloscopeInformation.Firmware))
            {
                foreach (var item in defaultSolradexChannelGroups[oscilloscopeInformation.Id][oscilloscopeInformation.Firmware])
                {
                    // Default entries go in as clones, so each manager holds its own instances
                    // and the cached groups stay untouched.
                    channelGroups.Add(item.Key, CloneChannelGroup(item.Value));
                }
            }
            else
            {
                // buffer keeps the instances from DefaultChannelGroups for the cache while the
                // manager gets clones; two defaults with the same Name make Dictionary.Add throw.
                Dictionary<string, SolradexChannelGroup> buffer = new Dictionary<string, SolradexChannelGroup>();
                foreach (var item in oscilloscopeInformation.DefaultChannelGroups)
                {
                    channelGroups.Add(item.Name, CloneChannelGroup(item));
                    buffer.Add(item.Name, item);
                }
                if (defaultSolradexChannelGroups.ContainsKey(oscilloscopeInformation.Id))
                {
                    defaultSolradexChannelGroups[oscilloscopeInformation.Id].Add(oscilloscopeInformation.Firmware, buffer);
                }
                else
                {
                    Dictionary<string, Dictionary<string, SolradexChannelGroup>> buffer2 = new Dictionary<string, Dictionary<string, SolradexChannelGroup>>();
                    buffer2.Add(oscilloscopeInformation.Firmware, buffer);
                    defaultSolradexChannelGroups.Add(oscilloscopeInformation.Id, buffer2);
                }
            }
        }

        public void AppendXmlCustomizeGroup(XElement source)
        {
            foreach(var item in channelGroups)
            {
                XElement channelGroupsNode = new XElement("ChannelGroup");
                item.Value.AppendXml(channelGroupsNode);
                source.Add(channelGroupsNode);
            }
        }

        /// <summary>
        /// 撈出本地記錄的Group
        /// </summary>
        /// <param name="source"></param>
        public void LoadXmlCustomizeGroup(XElement source)
        {
            if (channelGroups != null)
            {
                channelGroups.Clear();
            }
            // Starting from fresh defaults resets any group removed or changed since construction
            // before the saved groups are applied.
            channelGroups = new Dictionary<string, SolradexChannelGroup>();
            GetDefaultChannelGroups();

            foreach (var item in source.Elements("ChannelGroup"))
            {
                //解析
                SolradexChannelGroup solradexChannelGroup = SolradexChannelGroup.ParseXml(item);
                //加入容器
                if (channelGroups.ContainsKey(solradexChannelGroup.Name))
                {
                    // A saved group named like a default replaces it; the parsed object is already
                    // new, so it is stored without cloning.
                    channelGroups[solradexChannelGroup.Name] = solradexChannelGroup;
                }
                else
                {
                    channelGroups.Add(solradexChannelGroup.Name, solradexChannelGroup);
                }
            }
        }

    }
}
