/*
 * Keeps one instance's set of channel groups keyed by Name, seeded from defaults cached statically
 * per device Id and firmware string. Lookups by name or index, Add and Modify pass groups through
 * CloneChannelGroup, so those calls never share instances with callers; the ChannelGroups property
 * yields the held instances themselves. A change of the high-speed flag is pushed to every held
 * group. LoadXmlCustomizeGroup rebuilds the set from the defaults and overlays groups read from
 * XML, while AppendXmlCustomizeGroup writes out every held group, defaults included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    internal class QuamevikChannelGroupsManager
    {
        public const string CHANNELGROUPS_XML_NODE_NAME = "ChannelGroups";
        
        /// <summary>
        /// Default groups keyed as device Id, then firmware string, then group Name. Being static,
        /// it is shared by every manager in the process; the first manager for an Id and firmware
        /// pair fills the entry, and nothing here ever removes one.
        /// </summary>
        private static Dictionary<QuamevikDeviceIdCode, Dictionary<string,Dictionary<string, QuamevikChannelGroup>>> defaultQuamevikChannelGroups
            = new Dictionary<QuamevikDeviceIdCode, Dictionary<string, Dictionary<string, QuamevikChannelGroup>>>();

        private Dictionary<string, QuamevikChannelGroup> channelGroups;

        private QuamevikOscilloscopeInformation oscilloscopeInformation;
        
        /// <summary>
        /// Returns the live stored groups, not copies, so changes made through them alter this
        /// manager's state.
        /// </summary>
        public IEnumerable<QuamevikChannelGroup> ChannelGroups
        {
            get {
                return channelGroups.Values;
            }
        }
        
        /// <summary>
        /// Assigning this public field directly skips the setter below, so the held groups keep
        /// their previous IsHighSpeed.
        /// </summary>
        public bool isHighSpeed;
        public bool IsHighSpeed
        {
            get {return isHighSpeed;}
            set
            {
                // Propagates only when the value changes; groups added later through Add keep
                // whatever IsHighSpeed they were given.
                if (isHighSpeed != value)
                {
                    this.isHighSpeed = value;
                    foreach (var item in this.channelGroups)
                    {
                        item.Value.IsHighSpeed = value;
                    }
                }
            }
        }
        
        public QuamevikChannelGroupsManager(QuamevikOscilloscopeInformation oscilloscopeInformation)
        {
            this.channelGroups = new Dictionary<string, QuamevikChannelGroup>();
            this.oscilloscopeInformation = oscilloscopeInformation;
            // The manager therefore always starts out holding the defaults for its oscilloscope's
            // Id and Firmware.
            GetDefaultChannelGroups();
        }

        public bool ContainChannelGroup(string name)
        {
            return channelGroups.ContainsKey(name);
        }

        public QuamevikChannelGroup GetChannelGroup(string name)
        {
            if ( ! channelGroups.ContainsKey(name))
            {
                return null;
            }

            return CloneChannelGroup(channelGroups[name]);
        }

        /// <summary>
        /// Index follows the dictionary's value order; with three groups, index 3 or -1 returns
        /// null.
        /// </summary>
        public QuamevikChannelGroup GetChannelGroup(int index)
        {
            if (index < 0 || index >= channelGroups.Count)
            {
                return null;
            }

            return CloneChannelGroup(channelGroups.Values.ElementAt(index));
        }

        public void Add(QuamevikChannelGroup channelGroup)
        {
            if (channelGroup == null)
            {
                throw new Exception("該物件為空");
            }
            if (channelGroups.ContainsKey(channelGroup.Name))
            {
                throw new Exception("Name屬性重複");
            }

            // Storing a copy means later changes to the caller's object do not reach the stored
            // group.
            var clone = CloneChannelGroup(channelGroup);
            
            channelGroups.Add(clone.Name, clone);
        }

        public void Remove(string name)
        {
            // Unlike GetChannelGroup, a missing name throws here instead of returning null.
            if ( ! channelGroups.ContainsKey(name))
            {
                throw new Exception("無此名稱");
            }
            
            channelGroups.Remove(name);
        }

        public void Modify(QuamevikChannelGroup channelGroup)
        {
            if(channelGroup == null)
            {
                throw new Exception("輸入為空");
            }

            // The lookup uses the incoming group's Name, so Modify can replace a group but cannot
            // rename one.
            if ( ! channelGroups.ContainsKey(channelGroup.Name))
            {
                throw new Exception("容器中不存在該模組");
            }

            channelGroups[channelGroup.Name] = CloneChannelGroup(channelGroup);
        }

        /// <summary>
        /// Deep copy by round trip: only what AppendXml writes and ParseXml reads survives; the
        /// element exists only as a temporary container.
        /// </summary>
        public static QuamevikChannelGroup CloneChannelGroup(QuamevikChannelGroup channelGroup)
        {
            var element = new XElement("copyData");
            channelGroup.AppendXml(element);
            return QuamevikChannelGroup.ParseXml(element);
        }

        private void GetDefaultChannelGroups()
        {
            // A cache hit needs both the Id and the firmware entry; otherwise the defaults come
            // from oscilloscopeInformation and get cached.
            if (defaultQuamevikChannelGroups.ContainsKey(this.oscilloscopeInformation.Id) &&
                defaultQuamevikChannelGroups[this.oscilloscopeInformation.Id].ContainsKey(this.oscilloscopeInformation.Firmware))
            {
                foreach (var channelGroupsKV in defaultQuamevikChannelGroups[this.oscilloscopeInformation.Id][this.oscilloscopeInformation.Firmware])
                {
                    // Copies of the cached groups are put in this manager, so each manager holds
                    // its own instances and the cache stays untouched.
                    channelGroups.Add(channelGroupsKV.Key, CloneChannelGroup(channelGroupsKV.Value));
                }
                return;
            }

            Dictionary<string, QuamevikChannelGroup> channelGroupsForFirmware = new Dictionary<string, QuamevikChannelGroup>();
            foreach (var channelGroup in this.oscilloscopeInformation.DefaultChannelGroups)
            {
                // A copy goes into this manager and the instance into the cache; a duplicate Name in
                // DefaultChannelGroups throws here, before anything is cached.
                channelGroups.Add(channelGroup.Name,CloneChannelGroup(channelGroup));
                channelGroupsForFirmware.Add(channelGroup.Name, channelGroup);
            }

            // Reaching here with the Id present means only its firmware entry was missing, so this
            // Add cannot hit an existing key.
            if (defaultQuamevikChannelGroups.ContainsKey(this.oscilloscopeInformation.Id))
            {
                defaultQuamevikChannelGroups[this.oscilloscopeInformation.Id].Add(this.oscilloscopeInformation.Firmware, channelGroupsForFirmware);
                return;
            }

            Dictionary<string, Dictionary<string, QuamevikChannelGroup>> temp = new Dictionary<string, Dictionary<string, QuamevikChannelGroup>>();
            temp.Add(this.oscilloscopeInformation.Firmware, channelGroupsForFirmware);

            defaultQuamevikChannelGroups.Add(this.oscilloscopeInformation.Id, temp);
        }

        #region функции Oscilloscope

        /// <summary>
        /// Each group goes into its own ChannelGroup child added to source, the same element name
        /// LoadXmlCustomizeGroup reads back.
        /// </summary>
        public void AppendXmlCustomizeGroup(XElement source)
        {
            foreach (var item in this.channelGroups)
            {
                XElement element = new XElement("ChannelGroup");
                item.Value.AppendXml(element);
                source.Add(element);
            }
        }

        public void LoadXmlCustomizeGroup(XElement source)
        {
            // Clearing before replacing the dictionary also empties the old instance for anyone
            // still holding it.
            if (this.channelGroups != null)
                this.channelGroups.Clear();
            channelGroups = new Dictionary<string, QuamevikChannelGroup>();
            // Defaults are reloaded first, so a default group removed earlier comes back unless
            // the XML lists it.
            GetDefaultChannelGroups();

            // Only direct ChannelGroup children of source are read; parsed groups are stored as
            // parsed, without cloning, and a later entry with the same Name replaces an earlier
            // one or a default.
            foreach (var item in source.Elements("ChannelGroup"))
            {
                var tempChannelGroup = QuamevikChannelGroup.ParseXml(item);
                if (channelGroups.ContainsKey(tempChannelGroup.Name))
                {
                    channelGroups[tempChannelGroup.Name] = tempChannelGroup;
                }
                else
                {
                    channelGroups.Add(tempChannelGroup.Name, tempChannelGroup);
                }

            }
        }
        #endregion
    }
}
