/*
 * Keeps the named channel groups for one oscilloscope in a dictionary keyed by group name. The
 * first manager built for a given device Id and firmware fills a static cache from
 * DefaultChannelGroups, and later managers for the same pair take that cache's group instances
 * directly. Add, Modify and both getters pass groups through CloneChannelGroup, an XML round trip
 * made with AppendXml and ParseXml. AppendXmlCustomizeGroup writes groups as ChannelGroup
 * elements, and LoadXmlCustomizeGroup reads them back on top of freshly reloaded defaults.
 */
using PelreLin.DranoVel.Vfd.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
	public class VfdChannelGroupsManager
	{
		public const string CHANNELGROUPS_XML_NODE_NAME = "ChannelGroups";

		public IEnumerable<VfdChannelGroup> ChannelGroups { get { return this.channelGroups.Values; } }

		private Dictionary<string, VfdChannelGroup> channelGroups;

		private VfdOscilloscopeInformation oscilloscopeInformation;

		/// <summary>
		/// Shared by every instance and keyed by series id, then firmware string, then group name.
		/// </summary>
		private static Dictionary<VfdSeriesIdCode, Dictionary<string, Dictionary<string, VfdChannelGroup>>> defaultVfdChannelGroups
			= new Dictionary<VfdSeriesIdCode, Dictionary<string, Dictionary<string, VfdChannelGroup>>>();

		public VfdChannelGroupsManager(VfdOscilloscopeInformation oscilloscopeInformation)
		{
			this.channelGroups = new Dictionary<string, VfdChannelGroup>();
			this.oscilloscopeInformation = oscilloscopeInformation;
			GetDefaultChannelGroups();
		}

		public bool ContainChannelGroup(string name)
		{
			return this.channelGroups.ContainsKey(name);
		}

		public string GetUnusedGroupName()
		{
			int num = 1;
			// For example, if only Customer2 exists this returns "Customer1". If Customer1 and
			// Customer2 both exist it returns "Customer3".
			while (this.channelGroups.ContainsKey("Customer" + num.ToString()))
			{
				num++;
			}

			return "Customer" + num.ToString();
		}

		public VfdChannelGroup GetChannelGroup(string name)
		{
			// An unknown name falls back to "Default1". The method returns null only if that name
			// is missing too.
			if (!this.channelGroups.ContainsKey(name))
			{
				name = "Default1";
			}
			if (!this.channelGroups.ContainsKey(name))
			{
				return null;
			}
			return VfdChannelGroupsManager.CloneChannelGroup(this.channelGroups[name]);
		}

		public VfdChannelGroup GetChannelGroup(int index)
		{
			// The index follows the dictionary's enumeration order. A negative index is not caught
			// here, so ElementAt throws ArgumentOutOfRangeException.
			if (index >= this.channelGroups.Count)
			{
				return null;
			}
			return VfdChannelGroupsManager.CloneChannelGroup(this.channelGroups.Values.ElementAt(index));
		}

		public void Add(VfdChannelGroup channelGroup)
		{
			if (channelGroup == null)
			{
				throw new Exception("該物件為空");
			}

			// Names are unique keys, so a duplicate throws instead of overwriting. Modify is the
			// way to replace an existing group.
			if (this.channelGroups.ContainsKey(channelGroup.Name))
			{
				throw new Exception("Name屬性重複");
			}

			var cloneChannelGroup = VfdChannelGroupsManager.CloneChannelGroup(channelGroup);
			this.channelGroups.Add(cloneChannelGroup.Name, cloneChannelGroup);
		}

		public void Remove(string name)
		{
			if (!this.channelGroups.ContainsKey(name))
			{
				throw new Exception("無此名稱");
			}

			this.channelGroups.Remove(name);
		}

		public void Modify(VfdChannelGroup channelGroup)
		{
			if (channelGroup == null)
			{
				throw new Exception("輸入為空");
			}
			if (!this.channelGroups.ContainsKey(channelGroup.Name))
			{
				throw new Exception("容器中不存在該模組");
			}
			this.channelGroups[channelGroup.Name] = VfdChannelGroupsManager.CloneChannelGroup(channelGroup);
		}

		public static VfdChannelGroup CloneChannelGroup(VfdChannelGroup channelGroup)
		{

			var copyData = new XElement("copyData");
			channelGroup.AppendXml(copyData);
			return VfdChannelGroup.ParseXml(copyData, false);
		}

		private void GetDefaultChannelGroups()
		{

			if (defaultVfdChannelGroups.ContainsKey(this.oscilloscopeInformation.Id))
			{
				if (defaultVfdChannelGroups[this.oscilloscopeInformation.Id].ContainsKey(this.oscilloscopeInformation.Firmware))
				{
					// On a cache hit, the cached instances themselves are stored, not clones.
					foreach (var channelgroup in defaultVfdChannelGroups[this.oscilloscopeInformation.Id][this.oscilloscopeInformation.Firmware])
					{
						this.channelGroups.Add(channelgroup.Key, channelgroup.Value);
					}
					return;
				}
			}

			var channelGroups = new Dictionary<string, VfdChannelGroup>();
			foreach (var channelgroup in this.oscilloscopeInformation.DefaultChannelGroups)
			{
				// If two default groups share a Name, Dictionary.Add throws ArgumentException,
				// after this manager's dictionary has already been partly filled.
				this.channelGroups.Add(channelgroup.Name, channelgroup);
				channelGroups.Add(channelgroup.Name, channelgroup);
			}

			var value = new Dictionary<string, Dictionary<string, VfdChannelGroup>>();
			value.Add(this.oscilloscopeInformation.Firmware, channelGroups);
			if (!defaultVfdChannelGroups.ContainsKey(this.oscilloscopeInformation.Id))
			{
				defaultVfdChannelGroups.Add(this.oscilloscopeInformation.Id, value);
			}
			else
			{
				if (!defaultVfdChannelGroups[this.oscilloscopeInformation.Id].ContainsKey(this.oscilloscopeInformation.Firmware))
				{
					defaultVfdChannelGroups[this.oscilloscopeInformation.Id].Add(this.oscilloscopeInformation.Firmware, channelGroups);
				}
			}
		}

		public void AppendXmlCustomizeGroup(XElement source)
		{
			foreach (var item in this.channelGroups)
			{
				// Each group becomes its own ChannelGroup child of source, which is the element
				// name LoadXmlCustomizeGroup reads back.
				var data = new XElement("ChannelGroup");
				item.Value.AppendXml(data);
				source.Add(data);
			}
		}

		public void LoadXmlCustomizeGroup(XElement source, bool isEngineeringModeFix = false)
		{
			if (this.channelGroups != null)
			{
				channelGroups.Clear();
			}
			channelGroups = new Dictionary<string, VfdChannelGroup>();
			GetDefaultChannelGroups();
			var elements = source.Elements("ChannelGroup");
			// If the XML holds any ChannelGroup element, the defaults are dropped and only the
			// loaded groups remain. If it holds none, the defaults stay.
			if (elements.Count() > 0)
			{
				channelGroups.Clear();
			}
			foreach (var item in elements)
			{
				var channelGrop = VfdChannelGroup.ParseXml(item, isEngineeringModeFix);
				if (this.channelGroups.ContainsKey(channelGrop.Name))
				{
					var tempChannelGroup = this.channelGroups[channelGrop.Name];
					// Since the dictionary was just cleared, this branch is reached for repeated
					// names within the XML. A later entry replaces an earlier one only when their
					// ChannelNumber matches; otherwise the first one is kept.
					if (tempChannelGroup.ChannelNumber == channelGrop.ChannelNumber)
					{
						this.channelGroups.Remove(channelGrop.Name);
						this.channelGroups[channelGrop.Name] = channelGrop;
					}

				}
				else
				{
					this.channelGroups.Add(channelGrop.Name, channelGrop);
				}
			}
		}
	}
}
