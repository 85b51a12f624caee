/*
 * Holds the device-specific settings of one slave that is described by an embedded XML item. The
 * settings are a dictionary of entries, and values the user has set are kept in the Values map
 * under keys such as "0x8000:03". The class also turns the item's init commands and PDO
 * descriptions into the slave's CoE init commands and PDO lists. Create builds the object, finds
 * the matching XML item and attaches a type-specific XmlSlave handler. Read asks that handler to
 * read and, when it is activated, to apply its settings. Entries, SlotModData and FilterData are
 * built on first use and dropped by Read, and Write stores a value, then rereads and updates the
 * device's dependencies unless told to skip that.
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
	using EcEniEngine.EniGenerator;

	public partial class EcEniSlaveXml
	{
		#region Fields
		/// <summary>
		/// The slave being configured; the init-command and PDO methods change its SlaveConfig
		/// mailbox and PDO lists directly.
		/// </summary>
		private readonly EcEniSlave m_Slave;
		/// <summary>
		/// Type-specific handler chosen in Create; it stays null for item types without a handler,
		/// and then Read returns true without doing anything and IsActivated is false.
		/// </summary>
		private XmlSlave m_XmlSlave;
		/// <summary>
		/// Created on first access to SlotModData and set back to null by Read, so the next access
		/// builds it again.
		/// </summary>
		private XmlSlotMod m_SlotModData;
		/// <summary>
		/// Created on first access to FilterData and set back to null by Read, so the next access
		/// builds it again.
		/// </summary>
		private XmlFilter m_FilterData;
		#endregion
		#region Properties
		/// <summary>
		/// Set to true in the constructor only when an XML item matches the slave.
		/// </summary>
		public bool IsSupported { get; private set; }
		public string TabName { get; private set; }
		/// <summary>
		/// Cache behind Entries; null means the list is rebuilt from XmlDataItem on the next
		/// access.
		/// </summary>
		private List<Entry> _entries = null;
		public List<Entry> Entries { get { return _entries ?? (_entries = ReadEntries()); } }
		/// <summary>
		/// Values the user has set, keyed by SubEntryToKey; a missing key means the XML default
		/// value applies.
		/// </summary>
		public Dictionary<string, string> Values { get; private set; }
		public bool IsActivated { get { return (m_XmlSlave != null && m_XmlSlave.IsActivated()); } }
		/// <summary>
		/// Filled by Read, so IsFeatureSupported reports nothing until Read has run.
		/// </summary>
		public List<EFeature> Features { get; set; }
		internal EcEniSlave Slave { get { return m_Slave; } }
		/// <summary>
		/// The constructor points XmlDataItem at this same item object.
		/// </summary>
		internal XmlData.Item XmlDataItemOrg { get; set; }
		internal XmlData.Item XmlDataItem { get; set; }

		public XmlSlotMod SlotModData
		{
			get
			{
				// On first access an empty container is created and the handler, if any, is asked
				// to read slot and module data; without a handler the container stays empty.
				if (m_SlotModData == null)
				{
					m_SlotModData = new XmlSlotMod();
					if (m_XmlSlave != null)
						m_XmlSlave.ReadSlotModData();
				}
				return m_SlotModData;
			}
		}

		public XmlFilter FilterData
		{
			get
			{
				// On first access an empty container is created and the handler, if any, is asked
				// to read filter data; without a handler the container stays empty.
				if (m_FilterData == null)
				{
					m_FilterData = new XmlFilter();
					if (m_XmlSlave != null)
						m_XmlSlave.ReadFilterData();
				}
				return m_FilterData;
			}
		}
		#endregion
		#region Supported features

		public enum EFeature
		{
			EGeneralSettings,
			ESlotModuleAssignment,
			ECustomAssignment,
			EFilterView,
			EModuleSortOrder,
			EFixedPdos,
			ERenamePdos,
			EVariablesAligment16Bit
		}

		/// <summary>
		/// Returns true if specified feature is supported.
		/// </summary>
		/// <param name="feature">The feature to check.</param>
		/// <returns>True if specified feature supported according to device description.</returns>
		public bool IsFeatureSupported(EFeature feature)
		{
			// Linear search of the Features list that Read fills.
			return Features.Any(f => f == feature);
		}
		#endregion
		#region XmlSlave Base
		/// <summary>
		/// Base class for the per-type handlers created in Create; every member here is a no-op or
		/// returns false, so a handler overrides only what its type needs.
		/// </summary>
		internal class XmlSlave
		{
			public virtual bool IsActivated() { return false; }
			public virtual bool Read() { return false; }
			public virtual bool ReadAndActivated() { return false; }
			public virtual void ReadSlotModData() { }
			public virtual void ReadFilterData() { }
		}
		#endregion

		#region Get Value As String
		internal string GetValueAsString(XmlData.DictionarySubEntry subEntry)
		{
			// When the user never set the value, the default value from the XML is returned
			// instead.
			string key = SubEntryToKey(subEntry);
			if (!Values.ContainsKey(key))
				return subEntry.DefaultValue;
			else
				return Values[key];
		}
		#endregion
		#region Set Value As String
		/// <summary>
		/// Adds or overwrites the stored text without parsing or checking it, so any string is
		/// accepted.
		/// </summary>
		internal void SetValueAsString(XmlData.DictionarySubEntry subEntry, string newValue)
		{
			string key = SubEntryToKey(subEntry);
			if (Values.ContainsKey(key))
			{
				Values[key] = newValue;
			}
			else
			{
				Values.Add(key, newValue);
			}
		}
		#endregion
		#region Parse Value
		/// <summary>
		/// Converts stored text to a typed value chosen by the sub-entry's type name. Text that
		/// does not parse gives zero of that type; for example "300" with type UINT8 fails byte
		/// parsing and yields (byte)0. BOOL yields an int rather than a bool.
		/// </summary>
		internal static object ParseValue(XmlData.DictionarySubEntry subEntry, string value)
		{
			string type = subEntry.Type;
			if (type.Equals("BOOL"))
			{
				int v;
				return int.TryParse(value, out v) ? v : 0x00;
			}
			else if (type.Equals("BYTE"))
			{
				byte v;
				return byte.TryParse(value, out v) ? v : (byte)0;
			}
			else if (type.Equals("UINT8"))
			{
				byte v;
				return byte.TryParse(value, out v) ? v : (byte)0;
			}
			else if (type.Equals("UINT8_ENUM"))
			{
				int v;
				return int.TryParse(value, out v) ? v : 0;
			}
			else if (type.Equals("UINT16"))
			{
				ushort v;
				return ushort.TryParse(value, out v) ? v : (ushort)0;
			}
			else if (type.Equals("UINT32"))
			{
				uint v;
				return uint.TryParse(value, out v) ? v : 0;
			}
			else if (type.Equals("UINT64"))
			{
				ulong v;
				return ulong.TryParse(value, out v) ? v : 0;
			}
			else if (type.Equals("SBYTE"))
			{
				sbyte v;
				return sbyte.TryParse(value, out v) ? v : (sbyte)0;
			}
			else if (type.Equals("SHORT"))
			{
				short v;
				return short.TryParse(value, out v) ? v : (short)0;
			}
			else if (type.Equals("INT32"))
			{
				int v;
				return int.TryParse(value, out v) ? v : 0;
			}
			else if (type.Equals("UINT64"))
			{
				long v;
				return long.TryParse(value, out v) ? v : 0;
			}
			else //STRING, OCTET_STRING(x)
			{
				// STRING and OCTET_STRING types keep the raw text.
				return value;
			}
		}
		#endregion
		#region Get Dictionary Sub Entry
		/// <summary>
		/// Returns the XML sub-entry of the first sub-entry with this name, searching entries in
		/// order; a null or empty name gives null.
		/// </summary>
		internal XmlData.DictionarySubEntry GetDictionarySubEntry(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			foreach (Entry entry in Entries)
			{
				SubEntry subEntry = entry.SubEntries.Find(e => e.Name == name);
				if (subEntry != null)
					return (XmlData.DictionarySubEntry)subEntry.EcSubEntry;
			}

			return null;
		}
		#endregion
		#region Generate Init Commands
		/// <summary>
		/// Builds the commands fresh, then, for each item command, removes the first slave command
		/// with the same index and subindex before appending the new ones. This way changed values
		/// replace the old data instead of adding a second command.
		/// </summary>
		internal void GenerateInitCommands(XmlData.Item item)
		{
			List<EcInfoCoeInitCommand> initCmds = new List<EcInfoCoeInitCommand>();
			GenerateInitCommands(item, initCmds);

			RemoveInitCommands(item);
			AddGeneratedInitCommands(initCmds);
		}
		#endregion
		#region Remove Init Commands
		internal void RemoveInitCommands(XmlData.Item item)
		{
			foreach (XmlData.InitCmd ecInitCmd in item.InitCmds)
			{
				foreach (EcInfoCoeInitCommand initCmd in m_Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands)
				{
					if (initCmd.Index == ecInitCmd.Index && initCmd.SubIndex == ecInitCmd.SubIndex)
					{
						m_Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Remove(initCmd);
						// Leaving the inner loop right after Remove keeps the enumerator from
						// moving on over the changed list.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Removes only the first slave init command that matches the index and subindex.
		/// </summary>
		internal void RemoveInitCommandsForInterface(uint index, uint subindex)
		{
			foreach (EcInfoCoeInitCommand initCmd in m_Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands)
			{
				if (initCmd.Index == index && initCmd.SubIndex == subindex)
				{
					m_Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Remove(initCmd);	
					// Returning right after Remove keeps the enumeration from continuing over the
					// changed list.
					return;
				}
			}
		}

		internal void RemoveAllInitCommands()
		{
			// Empties the whole CoE init command list, including commands that were not made from
			// this item.
			m_Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Clear();
		}
		#endregion
		#region Add Generated Init Commands
		internal void AddGeneratedInitCommands(List<EcInfoCoeInitCommand> initCmds)
		{
			// Appends at the end of the slave's list without checking for duplicates.
			m_Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.AddRange(initCmds);
		}
		#endregion
		#region Generate Init Commands
		/// <summary>
		/// Builds one CoE init command per item init command. Each command has Fixed set, Ccs 1,
		/// the item's access flag and comment, and the EPs transition. A command is added to
		/// initCmds only when its payload ends up non-empty.
		/// </summary>
		internal void GenerateInitCommands(XmlData.Item item, List<EcInfoCoeInitCommand> initCmds)
		{
			foreach (XmlData.InitCmd ecInitCmd in item.InitCmds)
			{
                EcInfoCoeInitCommand initCmd = new EcInfoCoeInitCommand
                {
                    Fixed = true,
                    Ccs = 0x01,
                    CompleteAccess = ecInitCmd.CompleteAccess,
                    Comment = ecInitCmd.Comment,
					Index = ecInitCmd.Index,
					SubIndex = ecInitCmd.SubIndex,
					Transition = new List<EcTransitionType>() { EcTransitionType.EPs }
				};				

				// The payload is the bytes of every value written one after another, in list
				// order.
				using (BinaryWriter bw = new BinaryWriter(new MemoryStream()))
				{
					foreach (string value in ecInitCmd.Values)
					{
						byte[] data = new byte[0];

                        // A value of the form "object@index:subindex" points to a dictionary
                        // sub-entry whose current value is encoded by its type. For example,
                        // "object@8000:2" splits into "8000", which goes to the hex parser, and
                        // "2", which goes to the plain unsigned parser. A reference that does not
                        // have exactly two parts is skipped and adds no bytes.
                        if (value.StartsWith("object@"))
                        {
                            string[] values = value.Replace("object@", "").Split(':');
                            if (values.Length != 2) continue;
                            uint index = EcXmlUtility.ParseHexInt(values[0], null, null);
                            uint subindex = EcXmlUtility.ParseUint(values[1], null, null);
                            // uint.MaxValue is treated as a parse failure, so if either part fails
                            // the value is skipped.
                            if (index == uint.MaxValue || subindex == uint.MaxValue) continue;
                            foreach (var entry in Entries)
                            {
                                if (entry.Index == index)
                                {
                                    // A subindex beyond the entry's sub-entry count ends the
                                    // search with no data for this value.
                                    if (entry.SubEntries.Count <= subindex)
                                        break;
                                    string valueAsString = GetValueAsString((XmlData.DictionarySubEntry) entry.SubEntries[(int) subindex].EcSubEntry);
									// An empty stored or default value adds nothing; the search
									// then goes on to any later entry with the same index.
									if (valueAsString.Length != 0)
									{
										switch (entry.SubEntries[(int)subindex].Type)
										{
											// BitConverter has no byte overload, so the byte is
											// widened and produces two bytes; the resize keeps
											// only the first one, which holds the value on
											// little-endian machines.
											case "UINT8":  
												data = BitConverter.GetBytes(Convert.ToByte(valueAsString));
												; Array.Resize(ref data, 1); break;
											// UINT16 and UINT32 give 2 and 4 bytes in the
											// machine's byte order.
											case "UINT16": data = BitConverter.GetBytes(Convert.ToUInt16(valueAsString)); break;
											case "UINT32": data = BitConverter.GetBytes(Convert.ToUInt32(valueAsString)); break;
											default:
												// Octet strings are converted from their text form.
												// After that, a sub-entry that has enum values
												// replaces data with the encoded value of the
												// selected enum choice.
												if (entry.SubEntries[(int)subindex].Type.StartsWith("OCTET_STRING"))
                                                    data = EcTypeConverter.ConvertStringToByteArray(valueAsString);
												if (entry.SubEntries[(int)subindex].EnumValues != null &&
													entry.SubEntries[(int)subindex].EnumValues.Count > 0)
												{
													// The parsed Value is used as a position in
													// EnumValues. For example, Value 1 with enum text
													// "0=Off;5=On" selects {Name "On", Value "5"}, and
													// type INT32 then writes 5 as 4 bytes.
													int index2 = Convert.ToInt32(entry.SubEntries[(int)subindex].Value);
													// A position outside the enum list leaves data as it
													// is so far, which is empty unless the type is an
													// octet string.
													if (index2 >= entry.SubEntries[(int)subindex].EnumValues.Count)
														break;
													switch (entry.SubEntries[(int)subindex].Type)
													{
														case "BOOL":      data = BitConverter.GetBytes(Convert.ToByte(entry.SubEntries[(int)subindex].EnumValues[index2].Value));    Array.Resize(ref data, 1); break;
														case "BYTE":      data = BitConverter.GetBytes(Convert.ToByte(entry.SubEntries[(int)subindex].EnumValues[index2].Value));    Array.Resize(ref data, 1); break;
														case "SBYTE":     data = BitConverter.GetBytes(Convert.ToSByte(entry.SubEntries[(int)subindex].EnumValues[index2].Value));   Array.Resize(ref data, 1); break;
														case "INT32":     data = BitConverter.GetBytes(Convert.ToInt32(entry.SubEntries[(int)subindex].EnumValues[index2].Value));         break;
														case "UINT8_ENUM": data = BitConverter.GetBytes(Convert.ToInt32(entry.SubEntries[(int)subindex].EnumValues[index2].Value));          Array.Resize(ref data, 1); break;
														case "UINT32":    data = BitConverter.GetBytes(Convert.ToUInt32(entry.SubEntries[(int)subindex].EnumValues[index2].Value));        break;
													}
												}
												break;
										}
										// Stops after the first entry with this index whose value
										// is non-empty.
										break;
									}
								}
							}
                        }
                        else
                            data = EcTypeConverter.ConvertStringToByteArray(value);

						// Values that are not object references are taken as byte text and
						// converted directly; a null result from the converter adds nothing.
						if(data != null)
							bw.Write(data);
					}

					initCmd.Data = ((MemoryStream)bw.BaseStream).ToArray();
				}

				// Commands whose payload came out empty, for example those with only unresolved
				// references, are dropped.
				if (initCmd.Data != null && initCmd.Data.Length > 0)
				{
					initCmds.Add(initCmd);
				}
			}
		}
		#endregion
		#region InitCmdsEquals
		/// <summary>
		/// Compares two command lists through a text form of each command joined in list order. The
		/// same commands in a different order compare unequal, and only index, subindex, comment
		/// and data are compared, so transition and access flags are ignored.
		/// </summary>
		internal static bool InitCmdsEquals(List<EcInfoCoeInitCommand> initCmds1, List<EcInfoCoeInitCommand> initCmds2)
		{
			string initCmdStr1 = initCmds1.Aggregate("", (current, initCmd) => current + InitCmdToHash(initCmd));
			string initCmdStr2 = initCmds2.Aggregate("", (current, initCmd) => current + InitCmdToHash(initCmd));

			return initCmdStr1.Equals(initCmdStr2);
		}

		/// <summary>
		/// Converts a EcInfoCoeInitCommand to string for hashing
		/// </summary>
		/// <param name="initCmd">The InitCmd.</param>
		/// <returns>A string.</returns>
		private static string InitCmdToHash(EcInfoCoeInitCommand initCmd)
		{
			// Index and subindex are written in decimal, and the data is written through the
			// byte-array-to-text converter.
			return "" + initCmd.Index + initCmd.SubIndex + initCmd.Comment + EcTypeConverter.ConvertByteArrayToString(initCmd.Data);
		}
		#endregion
		#region PdosEquals
		/// <summary>
		/// Uses the same ordered text comparison for PDO lists. It covers the PDO index, the
		/// Mandatory and Virtual flags (written as "(null)" when unset) and each entry's index,
		/// subindex and bit length; names are ignored.
		/// </summary>
		internal static bool PdosEquals(List<EcInfoPdo> pdos1, List<EcInfoPdo> pdos2)
		{
			string pdoStr1 = pdos1.Aggregate("", (current, pdo) => current + PdoToHash(pdo));
			string pdoStr2 = pdos2.Aggregate("", (current, pdo) => current + PdoToHash(pdo));

			return pdoStr1.Equals(pdoStr2);
		}

		/// <summary>
		/// Converts a EcInfoPdo to string for hashing
		/// </summary>
		/// <param name="pdo">The Pdo.</param>
		/// <returns>A string.</returns>
		private static string PdoToHash(EcInfoPdo pdo)
		{
			string hash = "" + pdo.Index;
			hash += pdo.Mandatory.HasValue ? pdo.Mandatory.Value.ToString() : "(null)";
			hash += pdo.Virtual.HasValue ? pdo.Virtual.Value.ToString() : "(null)";
			foreach (EcInfoPdoEntry pdoEntry in pdo.PdoEntries)
			{
				hash += pdoEntry.Index;
				hash += pdoEntry.Subindex;
				hash += pdoEntry.BitLen;
			}
			return hash;
		}
		#endregion
		#region Generate Pdos
		/// <summary>
		/// Generates the item's PDOs and adds each one to the slave's output or input list unless a
		/// PDO with the same index is already there.
		/// </summary>
		internal void GeneratePdos(XmlData.Item item)
		{
			var pdos = new List<EcInfoPdo>();
			GeneratePdos(item, pdos);

			foreach (EcInfoPdo pdo in pdos)
			{
				List<EcInfoPdo> infoPdos = pdo.Type == EcPdoType.EOutput ? m_Slave.SlaveConfig.Settings.OutputPdos : m_Slave.SlaveConfig.Settings.InputPdos;
				// Slaves with the EMdp feature get the PDOs in their Information lists instead of
				// their Settings lists.
				if (m_Slave.IsSupported(EcEniSlave.EFeature.EMdp))
					infoPdos = pdo.Type == EcPdoType.EOutput
						? m_Slave.SlaveConfig.Information.OutputPdos
						: m_Slave.SlaveConfig.Information.InputPdos;
				if (infoPdos.Any(p => p.Index == pdo.Index))
					continue;
				infoPdos.Add(pdo);
			}
		}
		#endregion
		#region Merge Generated Pdos
		/// <summary>
		/// Carries user edits from earlier PDOs onto newly generated ones. For each old PDO with a
		/// matching new index, and each old entry with matching index and subindex, it copies name,
		/// comment, custom variable name, root name and sort order. It also adds any alias of that
		/// old entry to alias.
		/// </summary>
		internal static void MergeGeneratedPdos(List<EcInfoPdo> pdosOrg, List<EcInfoPdo> pdos,
			List<EcConfigVariableAlias> aliasOrg, List<EcConfigVariableAlias> alias)
		{
			foreach (EcInfoPdo pdoOrg in pdosOrg)
			{
				EcInfoPdo pdo = pdos.FirstOrDefault(p => p.Index == pdoOrg.Index);
				if (pdo == null)
					continue;
				foreach (EcInfoPdoEntry pdoEntryOrg in pdoOrg.PdoEntries)
				{
					// Entries that have a root name but no data type are skipped, such as the
					// 240-bit continuation pieces made by GenerateModulePdos.
					if (!string.IsNullOrEmpty(pdoEntryOrg.RootVarName) && pdoEntryOrg.Datatype == null)
						continue;
					EcInfoPdoEntry pdoEntry =
						pdo.PdoEntries.FirstOrDefault(
							p => p.Index == pdoEntryOrg.Index && p.Subindex == pdoEntryOrg.Subindex);
					if (pdoEntry == null)
						continue;
					pdoEntry.Name = pdoEntryOrg.Name;
					pdoEntry.Comment = pdoEntryOrg.Comment;
					pdoEntry.CustomProcessVariableName = pdoEntryOrg.CustomProcessVariableName;
					pdoEntry.RootVarName = pdoEntryOrg.RootVarName;
					pdoEntry.SortingOrder = pdoEntryOrg.SortingOrder;
					EcConfigVariableAlias variableAlias =
						aliasOrg.FirstOrDefault(
							a => a.PdoIndex == pdoOrg.Index && a.PdoEntryIndex == pdoEntryOrg.Index && a.PdoEntrySubIndex == pdoEntryOrg.Subindex);
					if (variableAlias != null)
					{
						alias.Add(variableAlias);
					}
				}
			}
		}
		#endregion
		#region Add Generated Pods
		/// <summary>
		/// Places a PDO list the caller built, using the same rule as GeneratePdos(item): output or
		/// input list, Information lists for EMdp slaves, and no duplicate index.
		/// </summary>
		internal void AddGeneratedPdos(XmlData.Item item, List<EcInfoPdo> pdos)
		{
			foreach (EcInfoPdo pdo in pdos)
			{
				List<EcInfoPdo> infoPdos = pdo.Type == EcPdoType.EOutput ? m_Slave.SlaveConfig.Settings.OutputPdos : m_Slave.SlaveConfig.Settings.InputPdos;
				if (m_Slave.IsSupported(EcEniSlave.EFeature.EMdp))
					infoPdos = pdo.Type == EcPdoType.EOutput
						? m_Slave.SlaveConfig.Information.OutputPdos
						: m_Slave.SlaveConfig.Information.InputPdos;
				if (infoPdos.Any(p => p.Index == pdo.Index))
					continue;
				infoPdos.Add(pdo);
			}
		}
		#endregion
		#region Generate Pdos
		/// <summary>
		/// Builds one PDO per item PDO, all inputs first and then all outputs, copying flags and
		/// entries. A PDO without entries is marked virtual. When resetMandatoryAndVirtual is set,
		/// Mandatory and Virtual flags that are false become null.
		/// </summary>
		internal void GeneratePdos(XmlData.Item item, List<EcInfoPdo> pdos, bool resetMandatoryAndVirtual = false)
		{
			foreach (EcPdoType pdoType in new[] { EcPdoType.EInput, EcPdoType.EOutput })
			{
				foreach (XmlData.Pdo ecPdo in item.Pdos.Where(p => (pdoType == EcPdoType.EInput && p.Output == false) || (pdoType == EcPdoType.EOutput && p.Output == true)))
				{
					EcInfoPdo pdo = new EcInfoPdo(ecPdo.Output ? EcPdoType.EOutput : EcPdoType.EInput)
						{
							Index = ecPdo.Index,
							Name = ecPdo.Name,
							Fixed = ecPdo.Fixed,
							Mandatory = ecPdo.Mandatory,
							Virtual = ecPdo.Virtual
						};
					if (ecPdo.Entries.Count == 0)
						pdo.Virtual = true;
					if (resetMandatoryAndVirtual)
					{
						if (pdo.Mandatory == false)
							pdo.Mandatory = null;
						if (pdo.Virtual == false)
							pdo.Virtual = null;
					}
					int index = EcInfoSyncManager.LookupFirstOf(m_Slave.SlaveConfig.Information.SyncManagers, ecPdo.Output ? EcSyncManagerType.EOutputs : EcSyncManagerType.EInputs);
					// The PDO is bound to the first sync manager of its direction only when the
					// lookup gives a positive index; zero or a negative result leaves Sm and Su
					// unset.
					if (index > 0)
					{
						pdo.Sm = (uint)index;
						uint? syncUnit = m_Slave.SlaveConfig.Information.GetSyncUnitForSm(pdo.Sm.Value);
						if (syncUnit != null)
						{
							pdo.Su = syncUnit;
						}
					}
					foreach (EcInfoPdoEntry pdoEntry in ecPdo.Entries.Select(pdoEntry => new EcInfoPdoEntry
						{
							Index = pdoEntry.Index,
							Subindex = pdoEntry.SubIndex,
							Name = pdoEntry.Name,
							Datatype = pdoEntry.Type,
							BitLen = pdoEntry.BitLen
						}))
					{
						pdo.PdoEntries.Add(pdoEntry);
					}
					// The total bit length is recalculated once all entries are in.
					pdo.CalcBitLen();
					pdos.Add(pdo);
				}
			}
		}
		#endregion
		#region Generate Module Pdos
		/// <summary>
		/// Adds one variable per module to an existing PDO of the same direction. Inputs go to PDO
		/// 0x1A00 with entry indexes from 0x6000, and outputs go to 0x1600 from 0x7000;
		/// changeInAndOut swaps both. A direction whose PDO is not in pdos is skipped.
		/// </summary>
		internal void GenerateModulePdos(XmlData.Item item, List<XmlData.Module> modules, List<EcInfoPdo> pdos, bool changeInAndOut = false)
		{
			foreach (XmlData.Module.EType inout in new[] {XmlData.Module.EType.EIn, XmlData.Module.EType.EOut})
			{
				int pdoIndex = (inout == XmlData.Module.EType.EIn) ? 0x1A00 : 0x1600;
				uint pdoEntryIndex = (uint)((inout == XmlData.Module.EType.EIn) ? 0x6000 : 0x7000);
				if (changeInAndOut)
				{
					pdoIndex = (inout == XmlData.Module.EType.EIn) ? 0x1600 : 0x1A00;
					pdoEntryIndex = (uint)((inout != XmlData.Module.EType.EIn) ? 0x6000 : 0x7000);
				}
				EcInfoPdo pdo = pdos.FirstOrDefault(p => p.Index == pdoIndex);
				if (pdo == null)
					continue;
				// Moves the start index past indexes already in use; for example, existing entries
				// 0x6000 and 0x6001 make the first new entry 0x6002.
				while (pdo.PdoEntries.Any(e => e.Index == pdoEntryIndex))
					pdoEntryIndex++;

				bool bAtLeastOneModuleFound = false;
				uint numberIn = 0;
				uint counter = 1;
				foreach (XmlData.Module module in modules)
				{
					if (inout != module.Type)
						continue;
					// Module size is given in bytes.
					uint bitSize = module.Size * 8;
					{           // first method: Variables are cut if they exceed a length of 240 bits at maximum
						// A module's bits are split into pieces of at most 240 bits. For example,
						// a 64-byte module has 512 bits: the first entry takes 240, the loop runs
						// once because 512/240 = 2 and adds another 240, and the remaining 32 bits
						// are added last.
						EcInfoPdoEntry pdoEntry = new EcInfoPdoEntry
						{
							Index = pdoEntryIndex++,
							Subindex = counter,
							Name = string.Format("Variable {0}", numberIn++),
							Datatype = module.Name,
							BitLen = (bitSize > 240) ? 240 : bitSize
						};
						if (pdoEntry.Name.IndexOf("%d", StringComparison.Ordinal) != -1)
							pdoEntry.Name = string.Format(pdoEntry.Name.Replace("%d", "{0}"), (counter + 1));
						// The root name ties the continuation pieces to this first entry.
						pdoEntry.RootVarName = pdoEntry.Name;

						pdo.PdoEntries.Add(pdoEntry);

						for (uint i = 1; i < bitSize / 240; i++)
						{
							pdo.PdoEntries.Add(new EcInfoPdoEntry
							{
								Index = pdoEntry.Index,
								Subindex = 1,
								BitLen = 240,
								Name = "---",
								RootVarName = pdoEntry.RootVarName
							});
						}

						// Only modules of more than 240 bits get a remainder piece; a module of
						// 240 bits or less is a single entry.
						if (bitSize > 240 && bitSize % 240 != 0)
						{
							pdo.PdoEntries.Add(new EcInfoPdoEntry
							{
								Index = pdoEntry.Index,
								Subindex = 1,
								BitLen = bitSize % 240,
								Name = "---",
								RootVarName = pdoEntry.RootVarName
							});
						}
                    }

					bAtLeastOneModuleFound = true;
				}

				if (bAtLeastOneModuleFound && pdo.PdoEntries.Count > 0)
				{
					// Once any module was added, Fixed is cleared and Virtual is set to null.
					pdo.Fixed = false;
					pdo.Virtual = null;

					if (IsFeatureSupported(EFeature.EVariablesAligment16Bit))
					{
						// Adds an index-0 gap entry that fills the total bits up to the next
						// multiple of 16. For example, a 24-bit total gets an 8-bit gap.
						uint bitLen = (pdo.PdoEntries.Aggregate(0u, (current, pdoEntry) => current + pdoEntry.BitLen)) % 16;
						if (bitLen > 0)
						{
							var pdoEntry = new EcInfoPdoEntry
							{
								Index = 0,
								Subindex = 0,
								BitLen = 16 - bitLen,
								Name = null,
								Datatype = null,
								SortingOrder = 0
							};
							pdo.PdoEntries.Add(pdoEntry);
						}
					}
					// Recalculated after module entries and any gap entry are added.
					pdo.CalcBitLen();
				}
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Protected, so instances come from Create. When no XML item matches, IsSupported stays
		/// false and XmlDataItem stays null. When the item's general settings ask for it, the PDO
		/// upload feature is removed from the slave.
		/// </summary>
		protected EcEniSlaveXml(EcEniSlave slave)
		{
			Features = new List<EFeature>();
			m_Slave = slave;
			Values = new Dictionary<string, string>();
			XmlDataItemOrg = XmlData.GetItem(m_Slave);
			if (XmlDataItemOrg != null)
			{
				XmlDataItem = XmlDataItemOrg;
				IsSupported = true;
				// GetItem only returns an item whose GetDevice matched this slave, so the device
				// here is not null.
				TabName = XmlDataItem.GetDevice(m_Slave).Name;
				if (m_Slave.Features.Contains(EcEniSlave.EFeature.ECoePdoUpload) && XmlDataItem.General.DeactivatePdoUpload)
                    m_Slave.Features.Remove(EcEniSlave.EFeature.ECoePdoUpload);	
			}
		}
		#endregion
		#region Create
		/// <summary>
		/// Builds the object and then chooses the handler by comparing the item's type string with
		/// seven known type strings; a type with no match leaves the handler null.
		/// </summary>
		public static EcEniSlaveXml Create(EcEniSlave slave)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "EcEniSlaveXml: slave is null!"))
			{
				return null;
			}

			var eniSlaveXml = new EcEniSlaveXml(slave);
			if (eniSlaveXml.XmlDataItem != null)
			{
				if (eniSlaveXml.XmlDataItem.Type.Equals("BK1120"))
				{
					eniSlaveXml.m_XmlSlave = new EcEniSlaveXmlBk1120(eniSlaveXml);
				}
				if (eniSlaveXml.XmlDataItem.Type.Equals("EL6224"))
				{
					eniSlaveXml.m_XmlSlave = new EcEniSlaveXmlEl6224(eniSlaveXml);
				}
				if (eniSlaveXml.XmlDataItem.Type.Equals("EL6751"))
				{
					eniSlaveXml.m_XmlSlave = new EcEniSlaveXmlEl6751(eniSlaveXml);
				}
				if (eniSlaveXml.XmlDataItem.Type.Equals("EL6751-0010"))
				{
					eniSlaveXml.m_XmlSlave = new EcEniSlaveXmlEl67510010(eniSlaveXml);
				}
				if (eniSlaveXml.XmlDataItem.Type.Equals("EL6631-0010"))
				{
					eniSlaveXml.m_XmlSlave = new EcEniSlaveXmlEl66310010(eniSlaveXml);
				}
				if (eniSlaveXml.XmlDataItem.Type.Equals("EL6731"))
				{
					eniSlaveXml.m_XmlSlave = new EcEniSlaveXmlEl6731(eniSlaveXml);
				}
				if (eniSlaveXml.XmlDataItem.Type.Equals("EL6731-0010"))
				{
					eniSlaveXml.m_XmlSlave = new EcEniSlaveXmlEl67310010(eniSlaveXml);
				}
			}

			return eniSlaveXml;
		}
		#endregion
		#region Copy
		/// <summary>
		/// Replaces the stored values with a copy of src's values; Entries that were already built
		/// keep their parsed values until Read drops the cache.
		/// </summary>
		public void Copy(EcEniSlaveXml src)
		{
			Values.Clear();
			foreach (KeyValuePair<string, string> keyValuePair in src.Values)
			{
				Values.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}
		#endregion
		#region Get Data Types
		/// <summary>
		/// Makes a data type of size × 8 bits from every input module; when there are no input
		/// modules the default type list is returned instead.
		/// </summary>
		public List<EcEniSlaveCoe.OdDataType> GetDataTypes()
		{
			var types = new List<EcEniSlaveCoe.OdDataType>();
			foreach (var module in XmlDataItem.Modules)
			{
				if (module.Type == XmlData.Module.EType.EIn)
				{
					var type = new EcEniSlaveCoe.OdDataType { BitSize = (module.Size * 8), Name = module.Name };
					types.Add(type);
				}
			}
			if (types.Count <= 0)
				return EcEniSlaveCoe.OdDataType.BuildListWithDefaultDataTypes();

			return types;
		}
		#endregion
		#region Read
		/// <summary>
		/// Rebuilds Features, lets the handler read, and then drops the cached entries, slot/module
		/// data and filter data so that later access rebuilds them. If the handler is activated, it
		/// also reads and applies its settings, and the device is flagged to update dependencies
		/// again. Without a handler or item it returns true with Features empty, and it returns
		/// false when a handler step fails.
		/// </summary>
		public bool Read()
		{
			Features.Clear();

			if (m_XmlSlave == null) return true;
			if (XmlDataItem == null) return true;

			if (XmlDataItem.General.VariablesAlign16Bit)
				Features.Add(EFeature.EVariablesAligment16Bit);

			if (!m_XmlSlave.Read())
				return false;
			_entries = null;
			m_SlotModData = null;
			m_FilterData = null;
			if (m_XmlSlave.IsActivated())
			{
				if (!m_XmlSlave.ReadAndActivated())
					return false;
				m_Slave.Device.UpdateDependenciesNeededAgain = true;
			}
			
			return true;
		}
		#endregion
		#region Read Entries
		/// <summary>
		/// Builds the Entry/SubEntry view of the item's dictionary in XML order. Each value, stored
		/// or default, is parsed through ParseValue, the enum text through ReadEnumValue, and
		/// ReadOnly is set when access is "ro".
		/// </summary>
		private List<Entry> ReadEntries()
		{
			List<Entry> entries = new List<Entry>();

			if (XmlDataItem == null)
				return entries;

			foreach (var XmlDictionaryEntry in XmlDataItem.Dictionary)
			{
				var entry = new Entry
					{
						Parent = this, 
						Index = XmlDictionaryEntry.Index, 
						Name = XmlDictionaryEntry.Name, 
						Visible = XmlDictionaryEntry.Visible, 
						EcEntry = XmlDictionaryEntry
					};

				foreach (var xmlDictionarySubEntry in XmlDictionaryEntry.SubEntries)
				{
					SubEntry subEntry = new SubEntry { Parent = entry, EcSubEntry = xmlDictionarySubEntry };
					subEntry.Name = xmlDictionarySubEntry.Name;
					subEntry.Type = xmlDictionarySubEntry.Type;
					subEntry.BitSize = xmlDictionarySubEntry.BitSize;
					subEntry.ReadOnly = xmlDictionarySubEntry.Access.Equals("ro");
					string valueAsString = GetValueAsString(xmlDictionarySubEntry);
					subEntry.Value = ParseValue(xmlDictionarySubEntry, valueAsString);
					subEntry.ValueAsString = valueAsString;
					subEntry.DefaultValue = xmlDictionarySubEntry.DefaultValue;
					subEntry.EnumValues = ReadEnumValue(xmlDictionarySubEntry.Enum);
					subEntry.Visible = xmlDictionarySubEntry.Visible;
					entry.SubEntries.Add(subEntry);
				}
				entries.Add(entry);

			}

			return entries;
		}
		#endregion
		#region Is ...
		/// <summary>
		/// Opens the file and checks that the root element is named IODevice; any exception, such
		/// as a missing file or malformed XML, gives false.
		/// </summary>
		public static bool IsIoddFile(string file)
		{
			try
			{
				using (var sreader = File.OpenRead(file))
				{
					var xmlReaderSettings = new XmlReaderSettings();
					XmlReader xmlReader = XmlReader.Create(new StreamReader(sreader), xmlReaderSettings);
					xmlReader.MoveToContent();
					if (xmlReader.Name.Equals("IODevice"))
						return true;

					return false;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion
		#region Write
		/// <summary>
		/// Writes to the sub-entry at this list position in the first entry that has this index and
		/// enough sub-entries; returns false when none matches.
		/// </summary>
		public bool Write(uint index, uint subIndex, object newValue, bool skipUpdateDependencies = false)
		{
			foreach (Entry entry in Entries)
			{
				if (entry.Index == index)
				{
					if (entry.SubEntries.Count > subIndex)
					{
						return Write(entry.SubEntries[(int)subIndex], newValue, skipUpdateDependencies); 
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Stores newValue.ToString(). Unless skipDependencies is set, it then calls Read and the
		/// device's UpdateDependencies so the cached entries and handler state follow the new
		/// value. It always returns true.
		/// </summary>
		public bool Write(SubEntry subEntry, object newValue, bool skipUpdateDependencies = false)
		{
			SetValueAsString((XmlData.DictionarySubEntry)subEntry.EcSubEntry, newValue.ToString());

			if (skipUpdateDependencies)
				return true;

			Read();
			m_Slave.Device.UpdateDependencies();
			return true;
		}
		#endregion
		#region Read Enum Value
		/// <summary>
		/// Parses text such as "0=Off;1=On" into entries whose Value is the trimmed part before "="
		/// and whose Name is the part after it. Parts without exactly one "=" are skipped, and null
		/// gives an empty list.
		/// </summary>
		internal static List<EnumEntry> ReadEnumValue(string enumValue)
		{
			List<EnumEntry> enumEntries = new List<EnumEntry>();
			if (enumValue == null)
				return enumEntries;


			string[] enums = enumValue.Split(';');
			if (enums.Length == 0)
				return enumEntries;

			foreach (string entry in enums)
			{
				string[] value = entry.Split('=');
				if (value.Length == 2)
				{
					EnumEntry enumEntry = new EnumEntry { Name = value[1].Trim(), Value = value[0].Trim() };
					enumEntries.Add(enumEntry);
				}
			} 
			
			return enumEntries;
		}
		#endregion
		#region SubEntryToKey
		/// <summary>
		/// Builds the key from the parent entry's index in at least 4 hex digits and the
		/// sub-entry's list position in at least 2, so index 0x8000 with position 3 gives
		/// "0x8000:03". The position comes from IndexOf, so the sub-entry must still be in its
		/// parent's list.
		/// </summary>
		private static string SubEntryToKey(XmlData.DictionarySubEntry subEntry)
		{
			return string.Format("0x{0:X4}:{1:X2}", subEntry.Parent.Index, subEntry.Parent.SubEntries.IndexOf(subEntry));
		}
		#endregion
		#region Is Value Set
		/// <summary>
		/// True only when the user has stored a value; a default value does not count.
		/// </summary>
		public bool IsValueSet(uint index, uint subIndex)
		{
			foreach (Entry entry in Entries)
			{
				if (entry.Index == index)
				{
					if (entry.SubEntries.Count > subIndex)
					{
						var key = SubEntryToKey((XmlData.DictionarySubEntry) entry.SubEntries[(int) subIndex].EcSubEntry);
						return Values.ContainsKey(key);
					}
				} 
			}
			return false;
		}
		#endregion
		#region Find Value
		/// <summary>
		/// Finds the value.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">Index of the sub.</param>
		/// <returns>string.</returns>
		internal string FindValue(uint index, uint subIndex)
		{
			foreach (Entry entry in Entries)
			{
				if (entry.Index == index)
				{
					if (entry.SubEntries.Count > subIndex)
					{
						return GetValueAsString((XmlData.DictionarySubEntry) entry.SubEntries[(int) subIndex].EcSubEntry);
					}
				}
			}
			return null;
		}
		#endregion
		#region Find Value By Dictionary
		/// <summary>
		/// Finds the value by dictionary.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">Index of the sub.</param>
		/// <returns>string.</returns>
		internal string FindValueByDictionary(uint index, uint subIndex)
		{
			foreach (var xmlDictionaryEntry in XmlDataItem.Dictionary)
			{
				if (xmlDictionaryEntry.Index == index)
				{
					if (xmlDictionaryEntry.SubEntries.Count > subIndex)
					{
						return GetValueAsString(xmlDictionaryEntry.SubEntries[(int)subIndex]);
					}
				}
			}
			return null;
		}
		#endregion
		#region Clear Pdo Entries
		/// <summary>
		/// Empties the entries of input PDO 0x1A00 + portNr − 1 and output PDO 0x1600 + portNr − 1
		/// through PdosData; for example, port 2 clears 0x1A01 and 0x1601.
		/// </summary>
		internal void ClearPdoEntries(int portNr)
		{
			var inputPdo = m_Slave.PdosData.Pdos.FirstOrDefault(p => p.Index == (0x1A00 + (portNr - 1))); 
			if (inputPdo != null)
			{
				List<EcEniSlavePdo.PdoEntry> pdoEntries = inputPdo.PdoEntries.ToList();
				pdoEntries.Clear();
				m_Slave.PdosData.Write(inputPdo, null, pdoEntries);
			}

			var outputPdo = m_Slave.PdosData.Pdos.FirstOrDefault(p => p.Index == (0x1600 + (portNr - 1)));
			if (outputPdo != null)
			{
				List<EcEniSlavePdo.PdoEntry> pdoEntries = outputPdo.PdoEntries.ToList();
				pdoEntries.Clear();
				m_Slave.PdosData.Write(outputPdo, null, pdoEntries);
			}
		}
		#endregion
		#region Upgrade
		/// <summary>
		/// Collects the slave's modules as "moduleIdent,subModuleIdent" strings. Modules are
		/// produced only when TabName equals one of two type strings, so other slaves add nothing.
		/// </summary>
		public static void GenerateModuleMappingForUpgrade(EcEniSlave eniSlave, List<string> moduleMapping)
		{ 
			var modules = new List<XmlData.Module>();
			if (eniSlave.XmlSlaveData.TabName.Equals("EL6631-0010"))
				EcEniSlaveXmlEl66310010.GenerateModuleMapping(eniSlave, modules);
			if (eniSlave.XmlSlaveData.TabName.Equals("EL6731-0010"))
				EcEniSlaveXmlEl67310010.GenerateModuleMapping(eniSlave, modules);

			foreach (var module in modules)
			{
				// Both numbers are written in decimal, for example "5,1".
				string modulIdent = string.Format("{0},{1}", module.ModuleIdentNumber, module.SubModuleIdentNumber);
				moduleMapping.Add(modulIdent);
			}
		}
		#endregion
	}
}
