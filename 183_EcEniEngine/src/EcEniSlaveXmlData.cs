/*
 * Loads the embedded XML descriptions of the supported slave types into Item objects and matches
 * slaves against them. CreateItems reads one embedded resource per type name, plus three more when
 * gateway masters are enabled. CreateItem streams through each document and hands every known
 * top-level section to a parser that fills the Item. GetItem checks the slave against a static
 * device list built once from all items, then parses the resources again through a new XmlData and
 * returns the first item with a matching device. The nested data classes copy their lists in
 * Clone, so a cloned Item can be changed without affecting the source.
 */
namespace EcEniEngine
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml;
	using System.Xml.XPath;
    using DraneZa;

	public partial class EcEniSlaveXml
	{
		#region Class XmlData
		/// <summary>
		/// Holds the parsed data types; _items is cached per instance and _devices is shared by all
		/// instances.
		/// </summary>
		internal class XmlData
		{
			#region Class Device
			/// <summary>
			/// Identifies a device an item applies to by name, vendor id and product code, with an
			/// optional required revision and a list of revisions to exclude.
			/// </summary>
			public class Device : ICloneable
			{
				public Device()
				{
					ExcludedRevisionNo = new List<uint>();
				}
				public object Clone()
				{
					// The excluded-revision list is copied so the clone's list is separate from
					// the source's.
					var obj = (Device)MemberwiseClone();
					obj.ExcludedRevisionNo = new List<uint>();
					foreach (var exclRevNo in ExcludedRevisionNo)
						obj.ExcludedRevisionNo.Add(exclRevNo);

					return obj;
				}

				public string Name { get; set; }
				public uint VendorId { get; set; }
				public uint ProductCode { get; set; }
				public uint? RevisionNo { get; set; }
				public List<uint> ExcludedRevisionNo { get; set; }
			}
			#endregion

			#region Class General
			public class General : ICloneable
			{
				public bool DeactivatePdoUpload { get; set; }
				public bool VariablesAlign16Bit { get; set; }
				public object Clone()
				{
					return MemberwiseClone();
				}
			}
			#endregion

			#region Class Dictionary SubEntry
			/// <summary>
			/// Visible defaults to true when the XML has no visible element.
			/// </summary>
			public class DictionarySubEntry
			{
				public DictionarySubEntry()
				{
					Visible = true;
				}

				/// <summary>
				/// Takes the new parent so that copied sub-entries point at the copied entry, which
				/// keeps SubEntryToKey's IndexOf lookup working on the copy.
				/// </summary>
				public object Clone(DictionaryEntry parent)
				{
					var obj = (DictionarySubEntry)MemberwiseClone();
					obj.Parent = parent;
					return obj;
				}

				public DictionaryEntry Parent { get; set; }
				public string Name { get; set; }
				public string Type { get; set; }
				public uint BitSize { get; set; }
				public string Access { get; set; }
				/// <summary>
				/// Text of the value element, used whenever no user value is stored.
				/// </summary>
				public string DefaultValue { get; set; }
				/// <summary>
				/// Raw "value=name;..." text that ReadEnumValue parses.
				/// </summary>
				public string Enum { get; set; }
				public bool Visible { get; set; }
			}
			#endregion

			#region Class Dictionary Entry
			public class DictionaryEntry  : ICloneable
			{
				public DictionaryEntry()
				{
					SubEntries = new List<DictionarySubEntry>();
					Visible = true;
				}

				public object Clone()
				{
					var obj = (DictionaryEntry)MemberwiseClone();
					obj.SubEntries = new List<DictionarySubEntry>();
					foreach (var subEntry in SubEntries)
						obj.SubEntries.Add((DictionarySubEntry)subEntry.Clone(obj));

					return obj;
				}

				public uint Index { get; set; }
				public string Name { get; set; }
				public bool Visible { get; set; }
				public List<DictionarySubEntry> SubEntries { get; private set; }
			}
			#endregion

			#region Class Init Cmd
			/// <summary>
			/// Values holds raw strings, either byte text or "object@index:subindex" references
			/// that GenerateInitCommands resolves.
			/// </summary>
			public class InitCmd : ICloneable
			{
				public InitCmd( )
				{
					Values = new List<string>();
				}

				public object Clone()
				{
					var obj = (InitCmd)MemberwiseClone();
					obj.Values = new List<string>();
					foreach (var value in Values)
						obj.Values.Add((string)value.Clone());
					return obj;
				}

				public string Comment { get; set; }
				public uint Index { get; set; }
				public uint SubIndex { get; set; }
				public List<string> Values { get; private set; }
				/// <summary>
				/// ParseInitCmds sets this to true when the XML has no completeAccess element.
				/// </summary>
				public bool CompleteAccess { get; set; }
			}
			#endregion

			#region Class PdoEntry
			public class PdoEntry : ICloneable
			{
				public PdoEntry()
				{
					// UseForInit stays true unless the XML has a useforinit element.
					UseForInit = true;
				}

				public object Clone()
				{
					return MemberwiseClone();
				}

				public uint Index { get; set; }
				public uint SubIndex { get; set; }
				public string Name { get; set; }
				public string Type { get; set; }
				public uint BitLen { get; set; }
				public bool UseForInit { get; set; }
			}	
			#endregion

			#region Class Pdo
			public class Pdo : ICloneable
			{
				public Pdo()
				{
					Entries = new List<PdoEntry>();
				}

				public object Clone()
				{
					var obj = (Pdo)MemberwiseClone();
					obj.Entries = new List<PdoEntry>();
					foreach (var pdoEntry in Entries)
						obj.Entries.Add((PdoEntry)pdoEntry.Clone());
					return obj;
				}

				public uint Index { get; set; }
				public string Name { get; set; }
				public bool Output { get; set; }
				public bool Fixed { get; set; }
				public bool Mandatory { get; set; }
				public bool Virtual { get; set; }
				/// <summary>
				/// Set from the CfgData element.
				/// </summary>
				public bool CfgData { get; set; }
				public List<PdoEntry> Entries { get; private set; }
			}
			#endregion

			#region Class Module
			/// <summary>
			/// Type is read from the XML as a number and cast, so 0 is EOut, 1 EIn and 2 EInOut.
			/// </summary>
			public class Module : ICloneable
			{
				public enum EType
				{
					EOut,
					EIn,
					EInOut
				}

				public string Name;
				public EType Type;
				public string DataType;
				/// <summary>
				/// Size in bytes; bit sizes elsewhere are Size × 8.
				/// </summary>
				public uint Size;
				public uint ModuleIdentNumber;
				public uint SubModuleIdentNumber;

				public object Clone()
				{
					return MemberwiseClone();
				}
			}
			#endregion

			#region Class Item
			public class Item : ICloneable
			{
				public Item()
				{
					Devices = new List<Device>();
					General = new General();
					Dictionary = new List<DictionaryEntry>();
					InitCmds = new List<InitCmd>();
					Pdos = new List<Pdo>();
					PdoTemplates = new List<Pdo>();
					Modules = new List<Module>();
				}

				#region ICloneable Members

				/// <summary>
				/// Copies every list element by element. string.Clone returns the same instance,
				/// which is harmless since strings are immutable.
				/// </summary>
				public object Clone()
				{
					var item = new Item();
					item.Type = (string)Type.Clone();
					foreach (var device in Devices)
						item.Devices.Add((Device)device.Clone());
					item.General = (General)General.Clone();
					foreach (var dictionaryEntry in Dictionary)
						item.Dictionary.Add((DictionaryEntry)dictionaryEntry.Clone());
					foreach (var initCmd in InitCmds)
						item.InitCmds.Add((InitCmd)initCmd.Clone());
					foreach (var pdo in Pdos)
						item.Pdos.Add((Pdo)pdo.Clone());
					foreach (var pdoTemplate in PdoTemplates)
						item.PdoTemplates.Add((Pdo)pdoTemplate.Clone());
					foreach (var module in Modules)
						item.Modules.Add((Module)module.Clone());
					return item;
				}

				#endregion

				public string Type { get; set; }
				public List<Device> Devices { get; private set; }
				public General General { get; private set; }
				public List<DictionaryEntry> Dictionary { get; private set; }
				public List<InitCmd> InitCmds { get; private set; }
				public List<Pdo> Pdos { get; private set; }
				public List<Pdo> PdoTemplates { get; private set; }
				public List<Module> Modules { get; private set; }

				#region Get Module Info
				/// <summary>
				/// Matches a variable whose data type equals the module name, whose size equals
				/// module bytes × 8 and whose direction matches. For example, a 16-bit input
				/// variable matches a 2-byte EIn module. Since only EIn counts as input, EOut and
				/// EInOut modules match only output variables.
				/// </summary>
				public Module GetModuleInfo(EcEniSlaveVariables.Variable variable)
				{
					foreach (var module in Modules)
					{
						if (variable.DataType == module.Name && variable.Size == (module.Size * 8) && variable.IsInput == (module.Type == Module.EType.EIn))
						{
							return module;
						}
					}
					return null;
				}
				#endregion
				#region Get device

				/// <summary>
				/// Returns the first device with the same vendor id, product code and name whose
				/// excluded list lacks the slave's revision and whose required revision, if set,
				/// equals the slave's.
				/// </summary>
				public Device GetDevice(EcEniSlave slave)
				{
					foreach (Device device in Devices)
					{
						if (slave.VendorId == device.VendorId && slave.ProductCode == device.ProductCode && slave.Type == device.Name)
						{
							if (device.ExcludedRevisionNo.Any(r => r == slave.RevisionNo) == false)
							{
								if (device.RevisionNo != null && slave.RevisionNo != (uint)device.RevisionNo)
									continue;
								return device;
							}
						}
					}
					return null;
				}
				#endregion
			}
			#endregion

			/// <summary>
			/// Per-instance cache for CreateItems; GetItem uses a new instance each call, so the
			/// resources are parsed again there.
			/// </summary>
			private List<Item> _items;
			/// <summary>
			/// Built on the first IsSupportedDevice call and then kept for the process.
			/// </summary>
			private static List<Device> _devices;

			#region Device
			/// <summary>
			/// A quick filter before the full match in GetItem: unlike GetDevice it ignores the
			/// device name and excluded revisions.
			/// </summary>
			public static bool IsSupportedDevice(EcEniSlave slave)
			{
				if (_devices == null)
				{
					var xmlData = new XmlData();
					var devices = new List<Device>();
					foreach (var item in xmlData.CreateItems())
						foreach (var device in item.Devices)
							devices.Add(device);
					_devices = devices;
				}
				return _devices.Any(e => e.VendorId == slave.VendorId && e.ProductCode == slave.ProductCode && (e.RevisionNo == null || e.RevisionNo.Value == slave.RevisionNo));
			}

			public static Item GetItem(EcEniSlave slave)
			{
				// An empty slave type returns null before any parsing.
				if (string.IsNullOrEmpty(slave.Type))
					return null;

				if (IsSupportedDevice(slave) == false)
					return null;

				XmlData xmlData = new XmlData();
				foreach (var item in xmlData.CreateItems())
				{
					if (item.GetDevice(slave) != null)
						return item;
				}

				return null;
			}
			#endregion
			#region Create
			/// <summary>
			/// The four base types are always loaded, and three gateway types are added only when
			/// EnableGatewayMasters is set; types whose resource is missing are left out.
			/// </summary>
			public List<Item> CreateItems()
			{
				if (_items != null)
					return _items;

				List<Item> items = new List<Item>();

				List<string> list = new List<string>
					{
						"EL6631-0010",
						"EL6731-0010",
						"EL6224",
						"BK1120"
					};



				if (EcEniEngineDefaults.EnableGatewayMasters)
				{
					list.AddRange(new [] { "EL6751", "EL6751-0010", "EL6731" });
				}
				foreach (var type in list)
				{
					Item item = CreateItem(type);
					if (item != null)
						items.Add(item);
				}

				_items = items;

				return _items;
			}
			#endregion
			#region CreateItem
			/// <summary>
			/// Returns null only when the embedded resource is missing. A parse error is reported
			/// through the internal-error assert, and the partly filled item is still returned.
			/// </summary>
			public Item CreateItem(string type)
			{
				Stream stream = DraneZaHelper.GetEmbeddedResourceStream("XmlSlaves", type + ".xml");
				if (stream == null)
				{
					return null;
				}

				Item item = new Item();
				item.Type = type;

				try
				{
					using (XmlReader xmlReader = XmlReader.Create(stream))
					{
						// Each recognized element's subtree is loaded into its own XPath document
						// and passed to the matching parser; other elements are stepped over.
						xmlReader.MoveToContent();
						while (xmlReader.Read())
						{
							if (xmlReader.NodeType == XmlNodeType.Element)
							{
								if (xmlReader.Name.Equals("devices"))
								{
									XPathDocument doc = new XPathDocument(xmlReader.ReadSubtree());
									XPathNavigator nav = doc.CreateNavigator().SelectSingleNode("devices");
									ParseDevices(nav, item);
								}
								else if (xmlReader.Name.Equals("general"))
								{
									XPathDocument doc = new XPathDocument(xmlReader.ReadSubtree());
									XPathNavigator nav = doc.CreateNavigator().SelectSingleNode("general");
									ParseGeneral(nav, item);
								}
								else if (xmlReader.Name.Equals("strings"))
								{
									XPathDocument doc = new XPathDocument(xmlReader.ReadSubtree());
									XPathNavigator nav = doc.CreateNavigator().SelectSingleNode("strings");
									ParseStrings(nav, item);
								}
								else if (xmlReader.Name.Equals("dictionary"))
								{
									XPathDocument doc = new XPathDocument(xmlReader.ReadSubtree());
									XPathNavigator nav = doc.CreateNavigator().SelectSingleNode("dictionary");
									ParseDictionary(nav, item);
								}
								else if (xmlReader.Name.Equals("initcmds"))
								{
									XPathDocument doc = new XPathDocument(xmlReader.ReadSubtree());
									XPathNavigator nav = doc.CreateNavigator().SelectSingleNode("initcmds");
									ParseInitCmds(nav, item);
								}
								else if (xmlReader.Name.Equals("pdos"))
								{
									XPathDocument doc = new XPathDocument(xmlReader.ReadSubtree());
									XPathNavigator nav = doc.CreateNavigator().SelectSingleNode("pdos");
									ParsePdos(nav, item);
								}
								else if (xmlReader.Name.Equals("modules"))
								{
									XPathDocument doc = new XPathDocument(xmlReader.ReadSubtree());
									XPathNavigator nav = doc.CreateNavigator().SelectSingleNode("modules");
									ParseModules(nav, item);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Logger.InternalError.Assert(false, ex.Message);
				}

				return item;
			}
			#endregion
			#region Parse Devices
			/// <summary>
			/// Each device element becomes a Device; a missing child element leaves that field at
			/// its default of 0, null or an empty list.
			/// </summary>
			private static void ParseDevices(XPathNavigator devices, Item item)
			{
				XPathNodeIterator nodeIt = devices.Select("device");
				while (nodeIt.MoveNext())
				{
					if (nodeIt.Current != null)
					{
						Device device = new Device();

						XPathNavigator node = nodeIt.Current.SelectSingleNode("name");
						if (node != null)
						{
							device.Name = node.Value;
						}
						node = nodeIt.Current.SelectSingleNode("vendorid");
						if (node != null)
						{
							device.VendorId = EcXmlUtility.ParseUint(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("productcode");
						if (node != null)
						{
							device.ProductCode = EcXmlUtility.ParseUint(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("revisionno");
						if (node != null)
						{
							device.RevisionNo = EcXmlUtility.ParseUint(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("excluded_revisionno");
						if (node != null)
						{
							// A comma-separated list; entries the parser returns as uint.MaxValue
							// are dropped.
							string[] values = node.Value.Split(',');
							foreach (string value in values)
								{
								uint excludedRevisionNo = EcXmlUtility.ParseUint(value, null, null);
								if (excludedRevisionNo != uint.MaxValue)
									device.ExcludedRevisionNo.Add(excludedRevisionNo);
							}
						}
						item.Devices.Add(device);
					}
				}
			}
			#endregion
			#region Parse General
			/// <summary>
			/// Each flag stays false when its element is absent.
			/// </summary>
			private static void ParseGeneral(XPathNavigator general, Item item)
			{
				XPathNavigator node = general.SelectSingleNode("deactivate_pdo_upload");
				if (node != null)
				{
					item.General.DeactivatePdoUpload = EcXmlUtility.ParseBoolean(node.Value);
				}
				node = general.SelectSingleNode("variables_align_16bit");
				if (node != null)
				{
					item.General.VariablesAlign16Bit = EcXmlUtility.ParseBoolean(node.Value);
				}
			}
			#endregion
			#region Parse Strings
			/// <summary>
			/// The strings section is accepted, but nothing is taken from it.
			/// </summary>
			private static void ParseStrings(XPathNavigator strings, Item item)
			{
			}
			#endregion
			#region Parse Dictionary
			/// <summary>
			/// The XML order of sub-entries defines their positions. Entries, FindValue, Write and
			/// SubEntryToKey address sub-entries by list position, not by a stored subindex.
			/// </summary>
			private static void ParseDictionary(XPathNavigator dictionary, Item item)
			{
				XPathNodeIterator nodeIt = dictionary.Select("entry");
				while (nodeIt.MoveNext())
				{
					if (nodeIt.Current != null)
					{
						var dictionaryEntry = new DictionaryEntry();

						XPathNavigator node = nodeIt.Current.SelectSingleNode("index");
						if (node != null)
						{
							dictionaryEntry.Index = EcXmlUtility.ParseHexInt(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("name");
						if (node != null)
						{
							dictionaryEntry.Name = node.Value;
						}
						node = nodeIt.Current.SelectSingleNode("visible");
						if (node != null)
						{
							dictionaryEntry.Visible = EcXmlUtility.ParseBoolean(null, node.Value);
						}
						XPathNodeIterator subEntryNodeIt = nodeIt.Current.Select("subentry");
						while (subEntryNodeIt.MoveNext())
						{
							if (subEntryNodeIt.Current != null)
							{
								var dictionarySubEntry = new DictionarySubEntry();
								dictionarySubEntry.Parent = dictionaryEntry;

								node = subEntryNodeIt.Current.SelectSingleNode("name");
								if (node != null)
								{
									dictionarySubEntry.Name = node.Value;
								}
								node = subEntryNodeIt.Current.SelectSingleNode("type");
								if (node != null)
								{
									dictionarySubEntry.Type = node.Value;
								}
								node = subEntryNodeIt.Current.SelectSingleNode("bitsize");
								if (node != null)
								{
									dictionarySubEntry.BitSize = EcXmlUtility.ParseUint(null, node);
								}
								node = subEntryNodeIt.Current.SelectSingleNode("access");
								if (node != null)
								{
									dictionarySubEntry.Access = node.Value;
								}
								node = subEntryNodeIt.Current.SelectSingleNode("value");
								if (node != null)
								{
									dictionarySubEntry.DefaultValue = node.Value;
								}
								node = subEntryNodeIt.Current.SelectSingleNode("enum");
								if (node != null)
								{
									dictionarySubEntry.Enum = node.Value;
								}
								node = subEntryNodeIt.Current.SelectSingleNode("visible");
								if (node != null)
								{
									dictionarySubEntry.Visible = EcXmlUtility.ParseBoolean(null, node.Value);
								}
								dictionaryEntry.SubEntries.Add(dictionarySubEntry);
							}
						}
						item.Dictionary.Add(dictionaryEntry);
					}
				}
			}
			#endregion
			#region Parse Init Cmds
			/// <summary>
			/// index and subindex go through the hex parser; values are kept in document order,
			/// which becomes the payload order.
			/// </summary>
			private static void ParseInitCmds(XPathNavigator initcmds, Item item)
			{
				XPathNodeIterator nodeIt = initcmds.Select("initcmd");
				while (nodeIt.MoveNext())
				{
					if (nodeIt.Current != null)
					{
						var initCmd = new InitCmd();

						XPathNavigator node = nodeIt.Current.SelectSingleNode("comment");
						if (node != null)
						{
							initCmd.Comment = node.Value;
						}
						node = nodeIt.Current.SelectSingleNode("index");
						if (node != null)
						{
							initCmd.Index = EcXmlUtility.ParseHexInt(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("subindex");
						if (node != null)
						{
							initCmd.SubIndex = EcXmlUtility.ParseHexInt(null, node);
						}

                        node = nodeIt.Current.SelectSingleNode("completeAccess");
                        if (node != null)
                        {
                            initCmd.CompleteAccess = EcXmlUtility.ParseBoolean(null, node.ToString());
                        }
                        else
                        {
                            // A missing completeAccess element means complete access is on.
                            initCmd.CompleteAccess = true;
                        }

						XPathNavigator valuesNode = nodeIt.Current.SelectSingleNode("values");
						if (valuesNode != null)
						{
							var valueNodeIt = valuesNode.Select("value");
							while (valueNodeIt.MoveNext())
							{
								if (valueNodeIt.Current != null)
								{
									initCmd.Values.Add(valueNodeIt.Current.Value);
								}
							}
						}
						item.InitCmds.Add(initCmd);
					}
				}
			}
			#endregion
			#region Parse Pdos
			/// <summary>
			/// pdo elements become Pdos, and pdo_template elements become PdoTemplates that keep
			/// only index, direction and entry indexes.
			/// </summary>
			private static void ParsePdos(XPathNavigator pdos, Item item)
			{
				XPathNodeIterator nodeIt = pdos.Select("pdo");
				while (nodeIt.MoveNext())
				{
					if (nodeIt.Current != null)
					{
						var pdo = new Pdo();

						XPathNavigator node = nodeIt.Current.SelectSingleNode("index");
						if (node != null)
						{
							pdo.Index = EcXmlUtility.ParseHexInt(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("name");
						if (node != null)
						{
							pdo.Name = node.Value;
						}
						node = nodeIt.Current.SelectSingleNode("output");
						if (node != null)
						{
							pdo.Output = EcXmlUtility.ParseBoolean(null, node.Value);
						}
						node = nodeIt.Current.SelectSingleNode("fixed");
						if (node != null)
						{
							pdo.Fixed = EcXmlUtility.ParseBoolean(null, node.Value);
						}
						node = nodeIt.Current.SelectSingleNode("mandatory");
						if (node != null)
						{
							pdo.Mandatory = EcXmlUtility.ParseBoolean(null, node.Value);
						}
						node = nodeIt.Current.SelectSingleNode("virtual");
						if (node != null)
						{
							pdo.Virtual = EcXmlUtility.ParseBoolean(null, node.Value);
						}
						node = nodeIt.Current.SelectSingleNode("CfgData");
						if (node != null)
						{
							pdo.CfgData = EcXmlUtility.ParseBoolean(null, node.Value);
						}
						// An entries child is required: without it SelectSingleNode gives null,
						// the Select call throws, and CreateItem's catch ends parsing of the item.
						XPathNodeIterator entryNodeIt = nodeIt.Current.SelectSingleNode("entries").Select("entry");
						while (entryNodeIt.MoveNext())
						{
							if (entryNodeIt.Current != null)
							{
								var pdoEntry = new PdoEntry();
								node = entryNodeIt.Current.SelectSingleNode("index");
								if (node != null)
								{
									pdoEntry.Index = EcXmlUtility.ParseHexInt(null, node);
								}
								node = entryNodeIt.Current.SelectSingleNode("subindex");
								if (node != null)
								{
									pdoEntry.SubIndex = EcXmlUtility.ParseHexInt(null, node);
								}
								node = entryNodeIt.Current.SelectSingleNode("name");
								if (node != null)
								{
									pdoEntry.Name = node.Value;
								}
								node = entryNodeIt.Current.SelectSingleNode("type");
								if (node != null)
								{
									pdoEntry.Type = node.Value;
								}
								node = entryNodeIt.Current.SelectSingleNode("bitlen");
								if (node != null)
								{
									// bitlen goes through the hex parser like the indexes, unlike
									// bitsize in the dictionary, which uses the plain unsigned
									// parser.
									pdoEntry.BitLen = EcXmlUtility.ParseHexInt(null, node);
								}
								node = entryNodeIt.Current.SelectSingleNode("useforinit");
								if (node != null)
								{
									pdoEntry.UseForInit = EcXmlUtility.ParseBoolean(null, node.Value);
								}
								pdo.Entries.Add(pdoEntry);
							}
						}
						item.Pdos.Add(pdo);
					}
				}

				nodeIt = pdos.Select("pdo_template");
				while (nodeIt.MoveNext())
				{
					if (nodeIt.Current != null)
					{
						var pdo = new Pdo();

						XPathNavigator node = nodeIt.Current.SelectSingleNode("index");
						if (node != null)
						{
							pdo.Index = EcXmlUtility.ParseHexInt(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("output");
						if (node != null)
						{
							pdo.Output = EcXmlUtility.ParseBoolean(null, node.Value);
						}
						XPathNodeIterator entryNodeIt = nodeIt.Current.SelectSingleNode("entries").Select("entry");
						while (entryNodeIt.MoveNext())
						{
							if (entryNodeIt.Current != null)
							{
								var pdoEntry = new PdoEntry();
								node = entryNodeIt.Current.SelectSingleNode("index");
								if (node != null)
								{
									pdoEntry.Index = EcXmlUtility.ParseHexInt(null, node);
								}
								pdo.Entries.Add(pdoEntry);
							}
						}
						item.PdoTemplates.Add(pdo);
					}
				}
			}
			#endregion
			#region Parse Modules
			/// <summary>
			/// Name comes from the Name attribute, which is empty if absent. Ident numbers are
			/// parsed as hex, and type and size as plain unsigned numbers, with size in bytes.
			/// </summary>
			private static void ParseModules(XPathNavigator modules, Item item)
			{
				XPathNodeIterator nodeIt = modules.Select("module");
				while (nodeIt.MoveNext())
				{
					if (nodeIt.Current != null)
					{
						var module = new Module();

						module.Name = nodeIt.Current.GetAttribute("Name", "");

						XPathNavigator node = nodeIt.Current.SelectSingleNode("ModuleIdentNumber");
						if (node != null)
						{
							module.ModuleIdentNumber = EcXmlUtility.ParseHexUInt32(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("SubModuleIdentNumber");
						if (node != null)
						{
							module.SubModuleIdentNumber = EcXmlUtility.ParseHexUInt32(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("type");
						if (node != null)
						{
							module.Type = (Module.EType)EcXmlUtility.ParseUint(null, node);
						}
						node = nodeIt.Current.SelectSingleNode("datatype");
						if (node != null)
						{
							module.DataType = node.Value;
						}
						node = nodeIt.Current.SelectSingleNode("size");
						if (node != null)
						{
							module.Size = EcXmlUtility.ParseUint(null, node);
						}
						item.Modules.Add(module);
					}
				}
			}
			#endregion
		}
		#endregion
	}
}
