/*
 * Adds slot and module configuration to an EcEniSlaveXml slave. Read adds feature flags and, when
 * missing, 256 hidden dictionary entries at 0x1000..0x10FF that hold each terminal's module and
 * submodule ident. ReadSlotModData builds slot and module lists, cached per slave type, and pairs
 * each slot with the module entry whose idents are stored under that slot's index.
 * ReadAndActivated takes the V2 slot path when slot support is flagged or pairs exist, and the V1
 * sorting-order path otherwise. V2 regenerates init commands, writes CfgData and AssignedSlots,
 * and rebuilds PDOs only when they differ from the existing ones.
 */
namespace EcEniEngine
{
	using System.Collections.Generic;
	using System.Linq;
	using EcEniEngine.EniGenerator;

	internal class EcEniSlaveXmlEl67310010 : EcEniSlaveXml.XmlSlave
	{
		/// <summary>
		/// The wrapped slave; every instance method reads or writes its dictionary, slot data and
		/// configuration through this field.
		/// </summary>
		private readonly EcEniSlaveXml _slave;

		public EcEniSlaveXmlEl67310010(EcEniSlaveXml slave)
		{
            _slave = slave;
		}

		/// <summary>
		/// Returns true when 0x0001:0x0001 already holds "1". Otherwise, if slot pairs exist, it
		/// writes "1" there so that later calls succeed on the first check.
		/// </summary>
		private bool HasSlotModuleSupport()
		{
			string v0 = _slave.FindValueByDictionary(0x0001, 0x0001);
			if (v0 != null && v0.Equals("1"))
				return true;

			if (_slave.SlotModData.Pairs.Count > 0)
			{
				_slave.Write(0x0001, 0x0001, "1", true);
				return true;
			}

			return false;
		}

        /// <summary>
        /// Any value other than the exact string "1" at 0x0001:0x0000, including null, counts as
        /// not activated.
        /// </summary>
        public override bool IsActivated()
        {
			string v0 = _slave.FindValueByDictionary(0x0001, 0x0000);
			return v0 != null && v0.Equals("1");
        }

		/// <summary>
		/// Always returns true. Only index 1 &lt;&lt; 12 = 4096, the first terminal entry, is
		/// checked, so if that index exists none of the 256 entries are added.
		/// </summary>
		public override bool Read()
		{
			_slave.Features.Add(EcEniSlaveXml.EFeature.EGeneralSettings);
			_slave.Features.Add(EcEniSlaveXml.EFeature.EModuleSortOrder);
			_slave.Features.Add(EcEniSlaveXml.EFeature.ESlotModuleAssignment);
			_slave.Features.Add(EcEniSlaveXml.EFeature.EFixedPdos);
			_slave.Features.Add(EcEniSlaveXml.EFeature.ERenamePdos);
			if (_slave.XmlDataItem.Dictionary.All((d) => d.Index != 1 << 12))
			{
				// Creates indices 4096..4351, each with ModuleIdentNumber added first and
				// SubModuleIdentNumber second, both defaulting to "0". ReadSlotModData reads these
				// entries back through FindValue at subindices 0 and 1.
				for (uint i = 0; i < 256; i++)
				{
					var dicEntry = new EcEniSlaveXml.XmlData.DictionaryEntry()
					{
						Index = 4096 + i,
						Name = string.Format("Terminal {0}", i),
						Visible = false,
					};

					dicEntry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry()
					{
						Parent = dicEntry,
						Name = "ModuleIdentNumber",
						Type = "UINT32",
						BitSize = 32,
						Access = "rw",
						DefaultValue = "0",
						Enum = "",
						Visible = false,
					});
					dicEntry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry()
					{
						Parent = dicEntry,
						Name = "SubModuleIdentNumber",
						Type = "UINT32",
						BitSize = 32,
						Access = "rw",
						DefaultValue = "0",
						Enum = "",
						Visible = false,
					});

					_slave.XmlDataItem.Dictionary.Add(dicEntry);
				}
			}

			return true;
		}

		public override void ReadSlotModData()
        {
            // The cache key is the slave type, so on a cache hit the slot and module lists come
            // from the first slave of that type and this slave's own XmlDataItem.Modules is not
            // read.
            var cached = EcEniSlaveXml.SlaveTypeCache.Instance.GetAsSlotModules(_slave.Slave.Type);
            if (cached == null)
            {
                var cacheKey = _slave.Slave.Type;
                var slots = new List<EcEniSlaveXml.Slot>();
                // Data holds the terminal number and Index holds 0x1000 plus that number; for
                // example, i = 7 gives Index 0x1007 and the name "007: Terminal".
                for (uint i = 0; i < 256; i++)
                {
                    var slot = new EcEniSlaveXml.Slot()
                    {
                        Data = i,
                        Index = 0x1000 + i,
                        Name = string.Format("{0:D3}: Terminal", i),
                    };
                    slots.Add(slot);
                }

                var moduleEntriesToId = new Dictionary<uint, EcEniSlaveXml.ModuleEntry>();

                var modules = new List<EcEniSlaveXml.Module>();
                // A module joins a group only if its type is EIn for an input group or EOut for an
                // output group and its DataType matches the group's. Groups with no matching
                // modules are left out.
                foreach (var moduleGroup in Groups)
                {
                    var module = new EcEniSlaveXml.Module();
                    module.Name = moduleGroup.Name;

                    var moduleEntries = new List<EcEniSlaveXml.ModuleEntry>();
                    foreach (var l_module in _slave.XmlDataItem.Modules)
                    {
                        if (moduleGroup.IsInput && l_module.Type != EcEniSlaveXml.XmlData.Module.EType.EIn)
                            continue;

                        if (!moduleGroup.IsInput && l_module.Type != EcEniSlaveXml.XmlData.Module.EType.EOut)
                            continue;

                        if (!l_module.DataType.Equals(moduleGroup.DataType))
                            continue;

                        var moduleEntry = new EcEniSlaveXml.ModuleEntry();
                        moduleEntry.Data = l_module;
                        // "BYTE" and "WORD" are removed from the module name and the group name is
                        // appended.
                        moduleEntry.Name = l_module.Name.Replace("BYTE", "").Replace("WORD", "") + moduleGroup.Name;
                        moduleEntry.Values = new string[2] { l_module.ModuleIdentNumber.ToString(), l_module.SubModuleIdentNumber.ToString() };
                        moduleEntries.Add(moduleEntry);

                        // Module ident goes in the upper 16 bits and submodule ident in the lower;
                        // for example, 0x12 and 0x3 give 0x120003. Dictionary.Add throws if two
                        // modules produce the same key.
                        var identNumber = (l_module.ModuleIdentNumber << 16) | l_module.SubModuleIdentNumber;
                        moduleEntriesToId.Add(identNumber, moduleEntry);
                    }
                    if (moduleEntries.Count == 0)
                        continue;

                    module.ModuleEntries = moduleEntries.AsReadOnly();
                    modules.Add(module);
                }

                var slotModules = new EcEniSlaveXml.SlaveTypeCache.SlotModules();
                slotModules.Slots = slots;
                slotModules.Modules = modules;
                slotModules.ModuleEntriesToId = moduleEntriesToId;
                EcEniSlaveXml.SlaveTypeCache.Instance.Set(cacheKey, slotModules);
                cached = slotModules;
            }
            // AsReadOnly wraps the cached lists, so every slave of this type sees the same Slot
            // objects, and the pair lookup below relies on those objects.
            _slave.SlotModData.Slots = cached.Slots.AsReadOnly();
            _slave.SlotModData.Modules = cached.Modules.AsReadOnly();

            var pairs = new Dictionary<EcEniSlaveXml.Slot, EcEniSlaveXml.ModuleEntry>();
            // A slot stays unpaired if either stored ident is empty or the combination is not in
            // the cache. uint.Parse throws on non-numeric text. For example, "2" and "0" give the
            // key 0x20000.
            for (uint slotIndex = 0; slotIndex < 256; slotIndex++)
            {
                var slot = _slave.SlotModData.Slots.FirstOrDefault((s) => (uint)s.Data == slotIndex);
                if (slot == null)
                    continue;

                var value1 = _slave.FindValue(0x1000 + slotIndex, 0x00);
                if (string.IsNullOrEmpty(value1))
                    continue;

                var value2 = _slave.FindValue(0x1000 + slotIndex, 0x01);
                if (string.IsNullOrEmpty(value2))
                    continue;

                var moduleIdent = uint.Parse(value1);
                var submoduleIdent = uint.Parse(value2);
                var identNumber = (moduleIdent << 16) | submoduleIdent;
                if (!cached.ModuleEntriesToId.ContainsKey(identNumber))
                    continue;

                pairs.Add(slot, cached.ModuleEntriesToId[identNumber]);
            }
            _slave.SlotModData.Pairs = pairs;
        }

		public override bool ReadAndActivated()
		{
			if (HasSlotModuleSupport())
				return ReadAndActivatedV2();
			else
				return ReadAndActivatedV1();
		}

		/// <summary>
		/// Old style: module order comes from variable sorting orders, then CfgData is written, and
		/// init commands are generated last.
		/// </summary>
		public bool ReadAndActivatedV1()
		{
			_slave.GeneratePdos(_slave.XmlDataItem);

			var modules = new List<EcEniSlaveXml.XmlData.Module>();
			GenerateModuleMapping(_slave.Slave, modules);
			UpdateCfgData(modules);

			_slave.GenerateInitCommands(_slave.XmlDataItem);

			return true;
		}

		public bool ReadAndActivatedV2()
		{
			var generatedInitCmds = new List<EcInfoCoeInitCommand>();
			_slave.GenerateInitCommands(_slave.XmlDataItem, generatedInitCmds);

			// Existing CoE init commands are replaced only when they differ from the freshly
			// generated list, so an unchanged configuration is not rewritten.
			if (!EcEniSlaveXml.InitCmdsEquals(_slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands, generatedInitCmds))
			{
				_slave.RemoveInitCommands(_slave.XmlDataItem);
				_slave.AddGeneratedInitCommands(generatedInitCmds);
			}

			// List of assigned slot indices
			var assignedSlots = new List<uint>();
			// Modules assigned to slots
			var slotModules = new List<EcEniSlaveXml.XmlData.Module>();
			// The slot number is recovered as Index - 0x1000. A pair whose idents match no
			// XmlDataItem module is skipped in both lists, which keeps slotModules and
			// assignedSlots index-aligned in the enumeration order of Pairs.
			foreach (var p in _slave.SlotModData.Pairs)
			{
				var moduleIdentNumber = uint.Parse(p.Value.Values[0]);
				var subModuleIdentNumber = uint.Parse(p.Value.Values[1]);

				EcEniSlaveXml.XmlData.Module module = null;
				foreach (var l_module in _slave.XmlDataItem.Modules)
				{
					if (l_module.ModuleIdentNumber == moduleIdentNumber
						&& l_module.SubModuleIdentNumber == subModuleIdentNumber)
					{
						module = l_module;
						break;
					}
				}
				if (module == null)
					continue;

				slotModules.Add(module);
				assignedSlots.Add(p.Key.Index - 0x1000);
			}
			// AssignedSlots is read before and after BuildCfgData so the prefix check below can
			// tell how the assignment changed.
			var oldAssignedSlots = GetAssignedSlots();
			BuildCfgData(_slave.Slave, slotModules, assignedSlots);
			var newAssignedSlots = GetAssignedSlots();

			// Generate PDOs for generic portion
			var pdosGeneric = new List<EcInfoPdo>();
			// pdosGeneric first gets the generic PDOs and then the module PDOs for the assigned
			// modules. PDOs with zero bit length are then removed so they do not affect the
			// comparison.
			_slave.GeneratePdos(_slave.XmlDataItem, pdosGeneric, true);
			// Generate PDOs for module specific portion
			_slave.GenerateModulePdos(_slave.XmlDataItem, slotModules, pdosGeneric, false);
			// Remove any PDO that have no bit lengths
			pdosGeneric.RemoveAll((p) => p.BitLen == 0);
			// Existing PDOs and aliases are copied before the settings lists are cleared, because
			// the merge still needs them afterwards.
			var pdosExisting = new List<EcInfoPdo>();
			pdosExisting.AddRange(_slave.Slave.SlaveConfig.Settings.InputPdos);
			pdosExisting.AddRange(_slave.Slave.SlaveConfig.Settings.OutputPdos); 
			var varAliasExisting = new List<EcConfigVariableAlias>();
			varAliasExisting.AddRange(_slave.Slave.SlaveConfig.Settings.AliasList);
			if (!EcEniSlaveXml.PdosEquals(pdosExisting, pdosGeneric))
			{
				_slave.Slave.SlaveConfig.Settings.InputPdos.Clear();
				_slave.Slave.SlaveConfig.Settings.OutputPdos.Clear();
				_slave.Slave.SlaveConfig.Settings.AliasList.Clear();

				var newAssignedSlotsInOldAssignedSlots = false;
				// Each slot flag takes three characters, so a prefix match means the new
				// assignment extends the old one. Otherwise the last flag is dropped from the old
				// string; for example, old "01 01 01" becomes "01 01", which the new "01 01"
				// starts with.
				if (newAssignedSlots.StartsWith(oldAssignedSlots))
					newAssignedSlotsInOldAssignedSlots = true;
				else if (oldAssignedSlots.Length > 3)
				{
					// After an update, we lose the last module in the list, that's why the next check is like that...
					var removedLastFromAssignedSlots = oldAssignedSlots.Substring(0, oldAssignedSlots.Length - 3);
					if (removedLastFromAssignedSlots.StartsWith(newAssignedSlots))
						newAssignedSlotsInOldAssignedSlots = true;
				}
				// Without a prefix match no merge happens, and the cleared settings receive only
				// the generated PDOs.
				if (newAssignedSlotsInOldAssignedSlots)
				{
					// Merge generated PDOs with existing PDO settings
					EcEniSlaveXml.MergeGeneratedPdos(pdosExisting, pdosGeneric, varAliasExisting, _slave.Slave.SlaveConfig.Settings.AliasList);
				}

				_slave.AddGeneratedPdos(_slave.XmlDataItem, pdosGeneric);
            }

			return true;
		}

		/// <summary>
		/// Four groups, one for each combination of direction and width; the WORD groups match
		/// modules whose DataType is "UINT".
		/// </summary>
		private static readonly Group[] Groups = new Group[]
		{
			new Group() { Name = "BYTE Slave-In/Master-Out", IsInput = true,  DataType = "BYTE" },
			new Group() { Name = "WORD Slave-In/Master-Out", IsInput = true,  DataType = "UINT" },
			new Group() { Name = "BYTE Slave-Out/Master-In",   IsInput = false, DataType = "BYTE" },
			new Group() { Name = "WORD Slave-Out/Master-In",   IsInput = false, DataType = "UINT" },
		};

		private class Group
		{
			public string Name { get; set; }
			public bool IsInput { get; set; }
			public string DataType { get; set; }
		}

		/// <summary>
		/// CfgData lists each module ident as two hex digits, followed by the submodule ident when
		/// it is nonzero; for example, (0x1A, 0) and (0x05, 0x02) give "1A 05 02". AssignedSlots
		/// holds 256 "00"/"01" flags with trailing zero flags trimmed, so slots {0, 2} give "01 00
		/// 01". CfgData is written only when it changes; AssignedSlots is always written.
		/// </summary>
		private static void BuildCfgData(EcEniSlave slave, List<EcEniSlaveXml.XmlData.Module> modules, List<uint> slots = null)
		{
			var cfgData = string.Empty;
			foreach (var module in modules)
			{
				cfgData += (module.SubModuleIdentNumber == 0)
					? string.Format("{0:X02}", module.ModuleIdentNumber)
					: string.Format("{0:X02} {1:X02}", module.ModuleIdentNumber, module.SubModuleIdentNumber);
				cfgData += " ";
			}
			cfgData = cfgData.Trim();

			var assignedSlots = "";
			var selectedSlots = new byte[256];
			foreach (var slot in slots)
				selectedSlots[slot] = 1;
			foreach (var selectedSlot in selectedSlots)
				assignedSlots += string.Format("{0:D2} ", selectedSlot);
			assignedSlots = assignedSlots.TrimEnd('0', ' ');

			var dicSubEntry = slave.XmlSlaveData.GetDictionarySubEntry("CfgData");
			if (dicSubEntry != null)
			{
				var value = slave.XmlSlaveData.GetValueAsString(dicSubEntry);
				if(!value.Equals(cfgData))
					slave.XmlSlaveData.SetValueAsString(dicSubEntry, cfgData);
			}

			dicSubEntry = slave.XmlSlaveData.GetDictionarySubEntry("AssignedSlots");
			if (dicSubEntry != null)
			{
				slave.XmlSlaveData.SetValueAsString(dicSubEntry, assignedSlots);
			}
		}

		/// <summary>
		/// Variables of PDO indx that have sorting order 0 and a root variable name get consecutive
		/// orders after the current maximum across all variables; for example, a maximum of 4 and
		/// two such variables gives 5 and 6.
		/// </summary>
		private static void PatchSortingOrder(EcEniSlave slave, uint indx)
		{
			var variables = slave.VariablesData.Variables.Where((o) => o.PdoIndex == indx
				&& o.SortingOrder == 0 && o.PdoEntry != null && o.PdoEntry.RootVarName != null).ToList();
			if (variables.Count > 0)
			{
				uint maxSortingOrder = 0;

				// Where is evaluated lazily against the captured maxSortingOrder, so each element
				// is compared with the running maximum and the loop ends with the overall maximum.
				foreach (var v in slave.VariablesData.Variables.Where((x) => maxSortingOrder < x.SortingOrder)) maxSortingOrder = v.SortingOrder;

				uint sortingOrder = ++maxSortingOrder;
				foreach (var variable in variables)
					variable.SortingOrder = sortingOrder++;
			}
		}

		#region Old Style

		/// <summary>
		/// Same CfgData format as BuildCfgData, but the value is written through _slave
		/// unconditionally and AssignedSlots is not touched.
		/// </summary>
		private void UpdateCfgData(List<EcEniSlaveXml.XmlData.Module> modules)
		{
			var cfgData = string.Empty;
			foreach (var module in modules)
			{
				cfgData += (module.SubModuleIdentNumber == 0)
					? string.Format("{0:X02}", module.ModuleIdentNumber)
					: string.Format("{0:X02} {1:X02}", module.ModuleIdentNumber, module.SubModuleIdentNumber);
				cfgData += " ";
			}
			cfgData = cfgData.Trim();

			var dicSubEntry = _slave.GetDictionarySubEntry("CfgData");
			if (dicSubEntry != null)
				_slave.SetValueAsString(dicSubEntry, cfgData);
		}

		/// <summary>
		/// Orders are patched for 0x1600 and 0x1A00 first so that unordered variables take part,
		/// then variables are walked by ascending order. Each variable with a nonzero PdoEntryIndex
		/// in a PDO flagged CfgData adds its module, so the same module can appear more than once.
		/// A variable with no module info raises EErrSlaveCfgData and is skipped.
		/// </summary>
		public static void GenerateModuleMapping(EcEniSlave slave, List<EcEniSlaveXml.XmlData.Module> modules)
		{
			var xmlItem = slave.XmlSlaveData.XmlDataItem;

			PatchSortingOrder(slave, 0x1600);
			PatchSortingOrder(slave, 0x1A00);

			var variables = slave.VariablesData.Variables.Where((o) => o.SortingOrder != 0).ToList();
			variables.Sort(new System.Comparison<EcEniSlaveVariables.Variable>((x, y) => x.SortingOrder.CompareTo(y.SortingOrder)));

			foreach (var variable in variables)
			{
				if (variable.PdoEntryIndex == 0) continue;

				var xmlPdo = (from p in xmlItem.Pdos where p.Index == variable.PdoIndex select p).FirstOrDefault();
				if (xmlPdo == null || !xmlPdo.CfgData) continue;

				var moduleInfo = xmlItem.GetModuleInfo(variable);
				if (moduleInfo == null)
				{
					slave.Device.AppInstance.EniEngine.Notify(EcEniEngineCode.EErrSlaveCfgData,
						slave.Name, variable.DataType, variable.Name);
					continue;
				}

				modules.Add(moduleInfo);
			}
		}

		#endregion

        /// <summary>
        /// Returns an empty string when the dictionary has no AssignedSlots entry; an empty
        /// previous value makes the prefix check in V2 succeed.
        /// </summary>
        private string GetAssignedSlots()
        {
            var ds = _slave.Slave.XmlSlaveData.GetDictionarySubEntry("AssignedSlots");
            if (ds != null)
                return _slave.Slave.XmlSlaveData.GetValueAsString(ds);
            return "";
        }
	}
}
