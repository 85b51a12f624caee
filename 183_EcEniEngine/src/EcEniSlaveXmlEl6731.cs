/*
 * Expands a slave's object dictionary with station, module and parameter entries, builds a filter
 * tree from them, and regenerates process data and CoE init commands from that tree. Read clones
 * the stored dictionary item and adds entries at 0x1003 upward, 0x2000 upward and 0x3000 upward,
 * sized by counts read from entry 0x1000. ReadFilterData walks that dictionary in its stored order
 * and builds a read-only device node, one node per kept station, and module and parameter nodes
 * attached to their station by the parent id in their first sub-entry. ReadAndActivated uses the
 * tree stored in FilterData to rebuild the input and output PDOs and the commands at 0x80n0,
 * 0x80n1 and 0x80n2. Every step reads and writes only through the wrapped EcEniSlaveXml, and each
 * station's embedded GSD text is parsed again with the nested GsdParser wherever module or
 * parameter details are needed.
 */
using System;
using EcEniEngine.EniGenerator;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EcEniEngine
{
    /// <summary>
    /// Implements the XmlSlave hooks for one slave type. All work goes through the wrapped
    /// EcEniSlaveXml, and the class keeps no other state between calls, so the order in which Read,
    /// ReadFilterData and ReadAndActivated run decides what each of them sees.
    /// </summary>
    internal class EcEniSlaveXmlEl6731 : EcEniSlaveXml.XmlSlave
    {
        /// <summary>
        /// Every method reads and writes through this object. Its dictionary item, entries, feature
        /// set, filter tree and slave configuration are the shared state that links the methods
        /// below.
        /// </summary>
        private readonly EcEniSlaveXml _slave;

        public EcEniSlaveXmlEl6731(EcEniSlaveXml slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// Reads the value at FindValue(1, 0) and reports activation only when it equals the string
        /// "1". A null result, or any other value such as "0", gives false.
        /// </summary>
        public override bool IsActivated()
        {
            var masterActivationValue = _slave.FindValue(1, 0);
            return masterActivationValue != null && masterActivationValue.Equals("1");
        }

        /// <summary>
        /// Rebuilds the working dictionary item and adds generated station, module and parameter
        /// entries whose counts come from the sub-entries of entry 0x1000. It returns false only
        /// when the cloned item is null, and true otherwise, even when no counts are found.
        /// </summary>
        public override bool Read()
        {
            // Each call replaces the working item with a fresh clone of XmlDataItemOrg before the
            // generated entries below are added to it.
            _slave.XmlDataItem = (EcEniSlaveXml.XmlData.Item)_slave.XmlDataItemOrg.Clone();

            if (_slave.XmlDataItem == null)
            {
                return false;
            }

            _slave.Features.Add(EcEniSlaveXml.EFeature.EFilterView);
            _slave.Features.Add(EcEniSlaveXml.EFeature.EFixedPdos);

            // All three counts start at zero, so a missing entry 0x1000 or a missing sub-entry
            // leaves the matching loop below with no iterations.
            uint stationCount = 0;
            uint moduleCount = 0;
            uint prmDataCount = 0;

            /********************************HardwareConfiguration**********************************/

            var hardwareConfiguration = _slave.Entries.FirstOrDefault(s => s.Index == 0x1000);

            if (hardwareConfiguration != null)
            {
                // Sub-entries are matched by exact, case-sensitive name, and their Value is
                // converted with Convert.ToUInt32. A null Value yields 0, while text that is not
                // an unsigned number throws.
                var numberOfModules = hardwareConfiguration.SubEntries.FirstOrDefault(se => se.Name.Equals("Number of Modules"));
                if (numberOfModules != null)
                {
                    stationCount = Convert.ToUInt32(numberOfModules.Value);
                }

                var numberOfGsdModules = hardwareConfiguration.SubEntries.FirstOrDefault(se => se.Name.Equals("Number of GsdModules"));
                if (numberOfGsdModules != null)
                {
                    moduleCount = Convert.ToUInt32(numberOfGsdModules.Value);
                }

                var numberOfPrmData = hardwareConfiguration.SubEntries.FirstOrDefault(se => se.Name.Equals("Number of PrmData"));
                if (numberOfPrmData != null)
                {
                    prmDataCount = Convert.ToUInt32(numberOfPrmData.Value);
                }
            }

            // Station entries are generated only when the dictionary holds no entry at 0x1002. The
            // loop runs stationCount times, with i from 2 to stationCount + 1, and places each
            // entry at 0x1001 + i. Example: stationCount 3 gives entries 0x1003, 0x1004 and
            // 0x1005, with default Station No values "2", "3" and "4".
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x1002))
            {
                for (uint i = 2; i <= stationCount + 1; i++)
                {
                    var entry = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (0x1001 + i),
                        Name = "Slave Settings",
                        Visible = true
                    };
                    // The order of the nine sub-entries added here matters, because later code
                    // reads them by position: 0 Station No, 2 Ident No, 3 Max Diag Data Length, 4
                    // Max Channel Data Length, 5 C1 Timeout, 6 Remove, 7 Name and 8 GSD Content.
                    // Inserting or reordering one shifts every positional read in ReadFilterData,
                    // the PDO builders and the init-command builders.
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Station No",
                        Type = "UINT16",
                        BitSize = 16,
                        Access = "rw",
                        DefaultValue = i.ToString()
                    });
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "GSD File",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = ""
                    });
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Ident No",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0"
                    });
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Max Diag Data Length",
                        Type = "UINT8",
                        BitSize = 8,
                        Access = "rw",
                        DefaultValue = "0"
                    });
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Max Channel Data Length",
                        Type = "UINT8",
                        BitSize = 8,
                        Access = "rw",
                        DefaultValue = "0"
                    });
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "C1 Timeout",
                        Type = "UINT16",
                        BitSize = 16,
                        Access = "rw",
                        DefaultValue = "0"
                    });
                    // Remove, at position 6, is compared as text. ReadFilterData drops a station
                    // whose stored value is anything other than "0", and the PDO and init-command
                    // code skip a station whose value is "1".
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Remove",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });
                    // A non-empty Name at position 7 replaces the generated station node name in
                    // ReadFilterData, and that name is then used for the station's PDOs.
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = ""
                    });
                    // GSD Content is hidden and holds the text that GsdParser reads for header
                    // values, module names, parameter blocks and parameter texts. The other
                    // methods reach it as sub-entry 8 of the station's Settings entry.
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "GSD Content",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = "",
                        Visible = false
                    });
                    _slave.XmlDataItem.Dictionary.Add(entry);
                }
            }

            // Module entries are generated only when 0x2000 is absent, one per counted module at
            // 0x2000 + i; moduleCount 3 yields 0x2000, 0x2001 and 0x2002. Position 0 (the hidden
            // Module Id) is later unboxed as the owning station's node Id. Position 1 (Select
            // Module) marks with "1" the modules that GetModules puts into the PDOs and the
            // configuration data.
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x2000))
            {
                for (uint i = 0; i < moduleCount; i++)
                {
                    var entry = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (0x2000 + i),
                        Name = "Module Setting",
                        Visible = true
                    };
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Module Id",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Visible = false
                    });
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Select Module",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });
                    _slave.XmlDataItem.Dictionary.Add(entry);
                }
            }

            // Parameter entries follow the same pattern from 0x3000 + i. Position 0 holds the
            // owning station's node Id, and position 1 holds the chosen value that GetData80X1
            // merges into the parameter bytes. Position 2 holds the text reference, which
            // ReadFilterData fills from the GSD text and GetData80X1 compares.
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x3000))
            {
                for (uint i = 0; i < prmDataCount; i++)
                {
                    var entry = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (0x3000 + i),
                        Name = "PrmData Setting",
                        Visible = true
                    };
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Module Id",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Visible = false
                    });
                    // When the station has GSD text, ReadFilterData overwrites this sub-entry's
                    // enum list. It is rebuilt from the matching PrmText block, or dropped with
                    // the type switched to UINT8 when the parameter has text reference 0.
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Value",
                        Type = "UINT8_ENUM",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = ist nicht aktiv; 1 = ist aktiv"
                    });
                    entry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = entry,
                        Name = "Id",
                        Type = "UINT8",
                        BitSize = 8,
                        Access = "rw",
                        DefaultValue = "0",
                        Visible = false
                    });
                    _slave.XmlDataItem.Dictionary.Add(entry);
                }
            }
            /********************************HardwareConfiguration**********************************/

            return true;
        }

        /// <summary>
        /// Walks the working dictionary once, in its stored order, and builds the filter tree: a
        /// read-only node for entry 0x01 with the 0x1000 settings beside it, one node per kept
        /// station, and module and parameter nodes hung under their station. The order is a
        /// precondition: 0x01 must come before 0x1000, and a station's entry before its modules and
        /// parameters; otherwise indexing throws or the nodes land in NoParentCollection. Both
        /// collections on FilterData are replaced at the end.
        /// </summary>
        public override void ReadFilterData()
        {
            var filterCollection = new List<EcEniSlaveXml.Filter>();
            var noParentCollection = new List<EcEniSlaveXml.Filter>();
            // These are running totals of GSD modules and parameter blocks across all stations,
            // not per station.
            var moduleCount = 0;
            var prmCount = 0;
            // stationId with moduleInd, and prmId with prmInd, remember which station's GSD text
            // is loaded in gsdParser or gsdMaster and which GSD position to take the next name
            // from. That way, consecutive entries of one station parse its text only once.
            uint stationId = 0;
            uint prmId = 0;
            int moduleInd = 0;
            int prmInd = 0;
            GsdParser gsdParser = null;
            GsdParser gsdMaster = null;

            foreach (var xmlSetting in _slave.XmlDataItem.Dictionary)
            {
                /********************************Filter ReadOnly**********************************/

                if (xmlSetting.Index == 0x01)
                {
                    // The device node gets Id 1 and ReadOnly. The PDO, status and diagnostic
                    // builders skip ReadOnly nodes, and the init-command builders skip this name.
                    // As the first node added, it sits at filterCollection[0], which the 0x1000
                    // branch below depends on.
                    var child = new EcEniSlaveXml.Filter
                    {
                        Name = "EL6731",
                        Id = 1,
                        ReadOnly = true
                    };
                    filterCollection.Add(child);
                    var filterSetting = new EcEniSlaveXml.Filter
                    {
                        Name = "Settings"
                    };
                    child.FilterChildrenCollection.Add(filterSetting);

                    var entry = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };

                    // Each dictionary sub-entry becomes a filter sub-entry. Its Value starts as
                    // the default and is then replaced by the parsed current value, and ReadOnly
                    // is true only for access "ro".
                    foreach (var dicSubEntry in xmlSetting.SubEntries)
                    {
                        var subEntry = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = dicSubEntry.BitSize,
                            Name = dicSubEntry.Name,
                            Value = dicSubEntry.DefaultValue,
                            EcSubEntry = dicSubEntry,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(dicSubEntry.Enum),
                            ReadOnly = dicSubEntry.Access.Equals("ro"),
                            Type = dicSubEntry.Type,
                            Parent = entry
                        };

                        // GetValueAsString supplies the current stored text, and ParseValue turns
                        // it into a typed value for the sub-entry's type. Both forms are kept
                        // because later code compares ValueAsString and casts Value for binary
                        // output.
                        var initValue = _slave.GetValueAsString(dicSubEntry);
                        subEntry.Value = EcEniSlaveXml.ParseValue(dicSubEntry, initValue);
                        subEntry.ValueAsString = initValue;
                        entry.SubEntries.Add(subEntry);
                    }
                    filterSetting.FilterSettings.Add(entry);
                }

                /********************************Filter Hardwareconfiguration**********************************/

                if (xmlSetting.Index == 0x1000)
                {
                    // The hardware configuration settings join the device node's Settings child,
                    // found at filterCollection[0].FilterChildrenCollection[0]. If entry 0x01 has
                    // not been met yet, the list is empty and this indexing throws.
                    var master = filterCollection[0].FilterChildrenCollection[0];
                    var entry = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };
                    foreach (var dicSubEntry in xmlSetting.SubEntries)
                    {
                        var subEntry = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = dicSubEntry.BitSize,
                            Name = dicSubEntry.Name,
                            Value = dicSubEntry.DefaultValue,
                            EcSubEntry = dicSubEntry,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(dicSubEntry.Enum),
                            ReadOnly = dicSubEntry.Access.Equals("ro"),
                            Type = dicSubEntry.Type,
                            Parent = entry,
                            Visible = dicSubEntry.Visible
                        };

                        var initValue = _slave.GetValueAsString(dicSubEntry);
                        subEntry.Value = EcEniSlaveXml.ParseValue(dicSubEntry, initValue);
                        subEntry.ValueAsString = initValue;
                        entry.SubEntries.Add(subEntry);
                    }
                    master.FilterSettings.Add(entry);
                }

                /********************************Filter Slave**********************************/
                string gsdContent = string.Empty;
                // Indices from 0x1002 up to 0x1FFF are treated as station entries.
                if (xmlSetting.Index > 0x1001 && xmlSetting.Index < 0x2000)
                {
                    // A station whose matching entry has position 6 (Remove) set to anything but
                    // "0" gets no node at all. Its modules and parameters then find no parent and
                    // end up in NoParentCollection. A station with no matching entry in
                    // _slave.Entries is kept.
                    var hardwareConfiguration = _slave.Entries.FirstOrDefault(m => m.Index == xmlSetting.Index);
                    if (hardwareConfiguration != null && !hardwareConfiguration.SubEntries[6].ValueAsString.Equals("0")) continue;

                    // Example: entry 0x1003 becomes "Profibus Slave 1" with Id 2. Station ids
                    // start at 2 because the device node holds 1, and the init-command builders
                    // subtract 2 again so that their indices are numbered from 0.
                    var child = new EcEniSlaveXml.Filter
                    {
                        Name = "Profibus Slave " + (xmlSetting.Index - 0x1002),
                        Id = xmlSetting.Index - 0x1001
                    };
                    filterCollection.Add(child);

                    // The three children are always added in this order: Settings is child 0,
                    // Modules child 1 and PrmData child 2. Module and parameter nodes and all the
                    // later builders index by these positions.
                    var filterSetting = new EcEniSlaveXml.Filter
                    {
                        Name = "Settings"
                    };
                    child.FilterChildrenCollection.Add(filterSetting);
                    var filterModule = new EcEniSlaveXml.Filter
                    {
                        Name = "Modules"
                    };
                    child.FilterChildrenCollection.Add(filterModule);
                    var filterPrmData = new EcEniSlaveXml.Filter
                    {
                        Name = "PrmData"
                    };
                    child.FilterChildrenCollection.Add(filterPrmData);

                    var entry = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };


                    foreach (var dicSubEntry in xmlSetting.SubEntries)
                    {
                        var subEntry = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = dicSubEntry.BitSize,
                            Name = dicSubEntry.Name,
                            Value = dicSubEntry.DefaultValue,
                            EcSubEntry = dicSubEntry,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(dicSubEntry.Enum),
                            ReadOnly = dicSubEntry.Access.Equals("ro"),
                            Type = dicSubEntry.Type,
                            Parent = entry,
                            Visible = dicSubEntry.Visible
                        };

                        var initValue = _slave.GetValueAsString(dicSubEntry);
                        subEntry.Value = EcEniSlaveXml.ParseValue(dicSubEntry, initValue);
                        subEntry.ValueAsString = initValue;
                        entry.SubEntries.Add(subEntry);
                        // The GSD text is captured while the sub-entries are copied, so it is the
                        // parsed current value rather than the dictionary default.
                        if (subEntry.Name.Equals("GSD Content"))
                        {
                            gsdContent = subEntry.ValueAsString;
                        }
                    }

                    //is there gsd content?
                    if (!gsdContent.Equals(String.Empty))
                    {
                        // With GSD text present, four header keys are copied into the station's
                        // own settings: Ident_Number parsed as hexadecimal, and the other three as
                        // raw text. Keys must match exactly, and because GsdParser renames
                        // repeated keys with a line-number suffix, only the first occurrence of
                        // each key is used.
                        var gsdParser1 = new GsdParser();
                        gsdParser1.ParseGsd(gsdContent);

                        foreach (var entries in gsdParser1.GsdEntries)
                        {
                            if (entries.Key.Equals("Ident_Number"))
                            {
                                var identNumber = EcXmlUtility.ParseHexUInt32(entries.Value);
                                _slave.Write(xmlSetting.Index, 2, identNumber, true);
                                continue;
                            }

                            if (entries.Key.Equals("Max_Diag_Data_Len"))
                            {
                                _slave.Write(xmlSetting.Index, 3, entries.Value, true);
                                continue;
                            }

                            if (entries.Key.Equals("Max_Initiate_PDU_Length"))
                            {
                                _slave.Write(xmlSetting.Index, 4, entries.Value, true);
                                continue;
                            }

                            if (entries.Key.Equals("C1_Response_Timeout"))
                            {
                                _slave.Write(xmlSetting.Index, 5, entries.Value, true);
                                continue;
                            }
                        }

                        // The totals grow across stations and are rewritten after each one, so the
                        // last write covers all stations with GSD text. Example: a first station
                        // with 4 modules and a second with 6 write 4 and then 10 to subindex 16.
                        moduleCount += gsdParser1.Modules.Count();
                        prmCount += gsdParser1.PrmData.Count();

                        _slave.Write(0x1000, 16, moduleCount, true);
                        _slave.Write(0x1000, 17, prmCount, true);
                    }

                    //generate Changed Module Name
                    if (hardwareConfiguration != null && hardwareConfiguration.SubEntries[7].Value.ToString() != string.Empty)
                    {
                        // A non-empty Name at position 7 of the matching entry overrides the
                        // generated node name. GenerateProfibusPdo builds its PDO names from this
                        // name.
                        child.Name = hardwareConfiguration.SubEntries[7].Value.ToString();
                    }
                    filterSetting.FilterSettings.Add(entry);
                }

                //Modules
                /********************************Modules**********************************/
                if (xmlSetting.Index >= 0x2000 && xmlSetting.Index < 0x3000)
                {
                    // Module nodes are built only when _slave.Entries has an entry at the same
                    // index; otherwise the dictionary entry is ignored.
                    var moduleSetting = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);

                    // The parent id is unboxed from position 0 (Module Id), so that Value must
                    // hold a boxed uint or the cast throws. An id of 0 matches no node and sends
                    // the module to NoParentCollection.
                    if (moduleSetting != null)
                    {
                        //search for parents otherwise child has no parent
                        var module = new EcEniSlaveXml.Filter
                        {
                            Id = xmlSetting.Index - 0x2000,
                            ParentId = (uint)moduleSetting.SubEntries[0].Value
                        };
                        // The default name "Module n" stays only for modules without a parent; a
                        // module with a parent is renamed from the GSD text.
                        module.Name = "Module " + module.Id;

                        var filterSetting = new EcEniSlaveXml.Filter
                        {
                            Name = "Settings"
                        };
                        module.FilterChildrenCollection.Add(filterSetting);

                        var entry = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };

                        // Parents are searched among the top-level nodes by Id. An id of 1 finds
                        // the device node, which has only a Settings child, so the Modules child
                        // lookup below would go out of range. Valid parent ids are those of
                        // stations, starting at 2.
                        var parent = filterCollection.FirstOrDefault(m => m.Id == module.ParentId);
                        if (parent != null)
                        {
                            // The GSD text is parsed again only when the parent differs from the
                            // previous module's parent, and moduleInd restarts at 0 at that point.
                            // Example: entries for stations 2, 2, 3 take names from positions 0
                            // and 1 of station 2's module list and from position 0 of station 3's.
                            // stationId starts at 0, which no node carries, so the first module
                            // with a parent always triggers a parse.
                            if (stationId != parent.Id)
                            {
                                stationId = parent.Id;
                                moduleInd = 0;
                                gsdParser = new GsdParser();
                                gsdParser.ParseGsd(parent.FilterChildrenCollection[0].FilterSettings[0].SubEntries[8].ValueAsString);
                            }
                            // Names are assigned by position, not by the stored Module Id. A
                            // station's module entries must therefore be contiguous, and its GSD
                            // text must list at least as many modules as the station has entries,
                            // or the index runs past the list.
                            module.Name = gsdParser.Modules[moduleInd][1];
                            moduleInd++;
                            // Modules with a parent go under the station's Modules child, at
                            // position 1.
                            parent.FilterChildrenCollection[1].FilterChildrenCollection.Add(module);
                        }
                        else
                        {
                            noParentCollection.Add(module);
                        }

                        foreach (var dicSubEntry in xmlSetting.SubEntries)
                        {
                            var subEntry = new EcEniSlaveXml.SubEntry
                            {
                                BitSize = dicSubEntry.BitSize,
                                Name = dicSubEntry.Name,
                                Value = dicSubEntry.DefaultValue,
                                EcSubEntry = dicSubEntry,
                                EnumValues = EcEniSlaveXml.ReadEnumValue(dicSubEntry.Enum),
                                ReadOnly = dicSubEntry.Access.Equals("ro"),
                                Type = dicSubEntry.Type,
                                Parent = entry,
                                Visible = dicSubEntry.Visible
                            };

                            var initValue = _slave.GetValueAsString(dicSubEntry);
                            subEntry.Value = EcEniSlaveXml.ParseValue(dicSubEntry, initValue);
                            subEntry.ValueAsString = initValue;
                            entry.SubEntries.Add(subEntry);

                        }
                        filterSetting.FilterSettings.Add(entry);
                    }
                }
                //Prm Data
                /********************************Prm Data**********************************/
                if (xmlSetting.Index >= 0x3000)
                {
                    // Parameter nodes follow the module pattern. They use prmId, prmInd and
                    // gsdMaster instead, and attach under the station's PrmData child, at position
                    // 2.
                    var prmSetting = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);

                    if (prmSetting != null)
                    {
                        //search for parents otherwise child has no parent
                        var prm = new EcEniSlaveXml.Filter
                        {
                            Id = xmlSetting.Index - 0x3000,
                            ParentId = (uint)prmSetting.SubEntries[0].Value
                        };
                        prm.Name = "Prm Name " + prm.Id;

                        var filterSetting = new EcEniSlaveXml.Filter
                        {
                            Name = "Settings"
                        };
                        prm.FilterChildrenCollection.Add(filterSetting);

                        var entry = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };

                        var parent = filterCollection.FirstOrDefault(m => m.Id == prm.ParentId);
                        if (parent != null)
                        {
                            // The GSD text is parsed again when the parent changes or when a
                            // parameter without a parent has cleared gsdMaster, but prmInd
                            // restarts only on a parent change. Example: parameters for station 2,
                            // then one without a parent, then station 2 again take GSD positions 0
                            // and 1. The parameter in between neither resets nor advances prmInd.
                            if (prmId != parent.Id || gsdMaster == null)
                            {
                                if (prmId != parent.Id) prmInd = 0;
                                prmId = parent.Id;
                                gsdMaster = new GsdParser();
                                gsdMaster.ParseGsd(parent.FilterChildrenCollection[0].FilterSettings[0].SubEntries[8].ValueAsString);
                            }
                            // The node takes the name of the GSD parameter block at prmInd.
                            // GetData80X1 later matches nodes to parameter blocks by this name.
                            prm.Name = gsdMaster.PrmData[prmInd].Name;
                            parent.FilterChildrenCollection[2].FilterChildrenCollection.Add(prm);
                        }
                        else
                        {
                            // Clearing gsdMaster leaves this parameter's sub-entries with their
                            // dictionary type and enum list, and forces a fresh parse for the next
                            // parameter that has a parent.
                            gsdMaster = null;
                            noParentCollection.Add(prm);
                        }

                        foreach (var dicSubEntry in xmlSetting.SubEntries)
                        {
                            var subEntry = new EcEniSlaveXml.SubEntry
                            {
                                BitSize = dicSubEntry.BitSize,
                                Name = dicSubEntry.Name,
                                Value = dicSubEntry.DefaultValue,
                                EcSubEntry = dicSubEntry,
                                EnumValues = EcEniSlaveXml.ReadEnumValue(dicSubEntry.Enum),
                                ReadOnly = dicSubEntry.Access.Equals("ro"),
                                Type = dicSubEntry.Type,
                                Parent = entry,
                                Visible = dicSubEntry.Visible
                            };

                            // With GSD text loaded, every sub-entry of this parameter gets the
                            // enum list of its text reference. For text reference 0 the list is
                            // removed and the type becomes UINT8, and this applies to the hidden
                            // Module Id and Id sub-entries as well.
                            if (gsdMaster != null)
                            {
                                if (gsdMaster.PrmData[prmInd].TextRef == 0)
                                {
                                    subEntry.EnumValues = null;
                                    subEntry.Type = "UINT8";
                                }
                                else
                                {
                                    subEntry.EnumValues = EcEniSlaveXml.ReadEnumValue(GetEnum(gsdMaster, gsdMaster.PrmData[prmInd].TextRef));
                                }
                            }

                            // The Id sub-entry is filled from the GSD text reference rather than
                            // from stored data, so it always reflects the loaded text. Without a
                            // loaded parser it keeps its dictionary default as Value, and its
                            // ValueAsString is left unset.
                            if (subEntry.Name != "Id")
                            {
                                var initValue = _slave.GetValueAsString(dicSubEntry);
                                subEntry.Value = EcEniSlaveXml.ParseValue(dicSubEntry, initValue);
                                subEntry.ValueAsString = initValue;
                            }
                            else if (gsdMaster != null)
                            {
                                subEntry.Value = gsdMaster.PrmData[prmInd].TextRef;
                                subEntry.ValueAsString = gsdMaster.PrmData[prmInd].TextRef.ToString();
                            }
                            entry.SubEntries.Add(subEntry);
                        }
                        filterSetting.FilterSettings.Add(entry);
                        // prmInd advances once per parameter with a parent, after all of its
                        // sub-entries have used the same position.
                        if (parent != null)
                        {
                            prmInd++;
                        }
                    }
                }
            }

            // The previous filter tree is replaced as a whole; this call builds both lists from
            // scratch.
            _slave.FilterData.FilterCollection = filterCollection;
            _slave.FilterData.NoParentCollection = noParentCollection;
        }

        /// <summary>
        /// Collects the text lines of every PrmText block whose reference number (position 1)
        /// equals refer, each followed by ";", stopping at the block's End line. Example: a block
        /// with Text(0)="Off" and Text(1)="On" yields "0=Off;1=On;", which ReadEnumValue then
        /// parses. A reference with no block gives an empty string, and a non-numeric reference
        /// text makes Convert.ToInt32 throw.
        /// </summary>
        private string GetEnum(GsdParser gsdParser, int refer)
        {
            var enumString = string.Empty;
            foreach (var textEnums in gsdParser.PrmValues)
            {
                if (Convert.ToInt32(textEnums[1]) != refer) continue;
                for (int i = 2; !textEnums[i].StartsWith("End"); i++)
                {
                    enumString += textEnums[i] + ";";
                }
            }
            return enumString;
        }

        /// <summary>
        /// Regenerates process data and init commands from the filter tree in FilterData, which
        /// ReadFilterData builds. Both PDO lists are emptied, the station PDOs and the status PDO
        /// are built, then _slave.GeneratePdos adds its own, and EditDiagFlagDpSlaves edits PDO
        /// 0x1A84 afterwards. The three station init-command builders run after
        /// GenerateInitCommands, and each removes any command already at its index before adding
        /// its own. Always returns true.
        /// </summary>
        public override bool ReadAndActivated()
        {
            _slave.Slave.SlaveConfig.Information.InputPdos.Clear();
            _slave.Slave.SlaveConfig.Information.OutputPdos.Clear();

            GenerateProfibusPdo();
            GenerateStatusDpPdo();
            _slave.GeneratePdos(_slave.XmlDataItem);
            EditDiagFlagDpSlaves();

            _slave.GenerateInitCommands(_slave.XmlDataItem);
            GenerateProfiBus80X0InitCmds();
            GenerateProfiBus80X1InitCmds();
            GenerateProfiBus80X2InitCmds();
            return true;
        }

        /// <summary>
        /// Builds one input PDO at 0x1A00 + n and, when needed, one output PDO at 0x1600 + n for
        /// each emitted station. Each selected module adds one entry, whose size and direction come
        /// from the module's identifier byte in the station's GSD text. The first loop adds inputs
        /// and the second adds outputs, both over the same reversed module list.
        /// </summary>
        private void GenerateProfibusPdo()
        {
            // slaveCountTx and slaveCountRx advance together, and only for stations that pass the
            // checks below. bitLen carries the last unit size from one loop and station to the
            // next.
            uint slaveCountTx = 0;
            uint slaveCountRx = 0;
            uint bitLen = 0;

            //generate PDO for FieldObjects
            foreach (var station in _slave.FilterData.FilterCollection)
            {
                // A removed station (position 6 equal to "1") and the read-only device node
                // produce no PDOs and do not advance the counters. The n in 0x1A00 + n therefore
                // counts only emitted stations, not station ids.
                if (station.Name != "EL6731" && station.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1")) continue;
                if (station.ReadOnly) continue;
                if (station.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1")) continue;

                // A station is skipped when its Modules child list is null. An empty list creates
                // no entries but still advances the counters.
                if (station.FilterChildrenCollection[1].FilterChildrenCollection == null) continue;

                // The station's GSD text is parsed again because the filter tree keeps only names.
                // GetModules maps the selected module nodes back to GSD module lists, and the
                // reversed list gives the entry order.
                var gsdParser = new GsdParser();
                gsdParser.ParseGsd(station.FilterChildrenCollection[0].FilterSettings[0].SubEntries[8].ValueAsString);
                var allModules = GetModules(gsdParser, station.FilterChildrenCollection[1].FilterChildrenCollection);
                allModules.Reverse();

                // index numbers the entry subindices across both loops: within one station, inputs
                // take 1 to k and outputs continue from k + 1.
                uint index = 0;
                foreach (var module in allModules)
                {
                    // module[3] is the identifier text. When the GSD Module block has one body
                    // line, ParseGsd puts the text that followed the quoted name at this position.
                    var moduleId = EcXmlUtility.ParseHexInt(module[3]);
                    // The low four bits give the unit count minus one, and bit 6 selects 16-bit
                    // units. Example: 0x13 gives 3 + 1 = 4 byte-sized units, and 0x53 gives 4
                    // word-sized units.
                    uint numberOfBytes = (moduleId & 0x0F) + 1;
                    bool isWord = (moduleId & 0x40) == 0x40;

                    // Identifiers whose bits 4 and 5 equal 0x20 are left to the output loop. Every
                    // other value there, including 0x00 and 0x30, makes an input entry.
                    if ((moduleId & 0x30) == 0x20) continue;

                    //Input
                    ++index;
                    var pdos = _slave.Slave.SlaveConfig.Information.InputPdos;
                    // One input PDO exists per emitted station and is created on its first input
                    // module. Sm and Su are set only when the sync manager lookup returns a
                    // positive number.
                    var pdo = pdos.FirstOrDefault(p => p.Index == (0x1A00 + slaveCountTx));
                    if (pdo == null)
                    {
                        var tmpSync = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EInputs);
                        pdo = new EcInfoPdo(EcPdoType.EInput)
                        {
                            Index = 0x1A00 + slaveCountTx,
                            Name = station.Name + "_IN",
                            Mandatory = true,
                            Fixed = true
                        };
                        if (tmpSync > 0)
                        {
                            pdo.Sm = ((uint)tmpSync);
                            var unitSyncMan = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(pdo.Sm.Value);
                            if (unitSyncMan != null)
                            {
                                pdo.Su = unitSyncMan;
                            }
                        }
                        pdos.Add(pdo);
                    }

                    // Example: identifier 0x53 gives 4 units of 16 bits, so BitLen is 64. The
                    // entry index is 0x6000 + 16 × counter, so the third emitted station uses
                    // 0x6020. The Datatype text still counts units, here ARRAY [0..3] OF USINT.
                    bitLen = (uint)(isWord ? 16 : 8);
                    var entry = new EcInfoPdoEntry()
                    {
                        BitLen = numberOfBytes * bitLen,
                        Name = ("DP_Module_" + slaveCountTx + "_InData"),
                        Datatype = "ARRAY [0.." + (numberOfBytes - 1) + "] OF USINT",
                        Index = ((0x6000 + (16 * slaveCountTx))),
                        Subindex = index
                    };
                    pdo.PdoEntries.Add(entry);

                    // After each input entry, the PDO is padded by one unit of bitLen when its
                    // BitLen divided by that unit, using integer division, is odd. For example, a
                    // BitLen of 24 with 8-bit units gives 3, which appends an 8-bit filler entry.
                    var checkPdo = _slave.Slave.SlaveConfig.Information.InputPdos.FirstOrDefault(p => p.Index == (0x1A00 + slaveCountTx));
                    if (checkPdo != null && checkPdo.BitLen / bitLen % 2 != 0)
                    {
                        AddAlignmentPdoEntry(checkPdo, bitLen);
                    }
                }

                foreach (var module in allModules)
                {
                    if (module == null) continue;

                    var moduleId = EcXmlUtility.ParseHexInt(module[3]);
                    var numberOfBytes = (moduleId & 0x0F) + 1;
                    var isWord = (moduleId & 0x40) == 0x40;

                    // Only identifiers whose bits 4 and 5 equal 0x20 are outputs. Example: 0x23
                    // gives a 4-byte entry at 0x7000 + 16 × counter.
                    if ((moduleId & 0x30) != 0x20) continue;

                    //Output
                    ++index;
                    var pdos = _slave.Slave.SlaveConfig.Information.OutputPdos;
                    // Output PDOs mirror the input ones at 0x1600 + counter and are named with the
                    // suffix _Out.
                    var pdo = pdos.FirstOrDefault(p => p.Index == (0x1600 + slaveCountRx));
                    if (pdo == null)
                    {
                        var tmpSync = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EOutputs);
                        pdo = new EcInfoPdo(EcPdoType.EOutput)
                        {
                            Index = 0x1600 + slaveCountRx,
                            Name = station.Name + "_Out",
                            Mandatory = true,
                            Fixed = true
                        };
                        if (tmpSync > 0)
                        {
                            pdo.Sm = ((uint)tmpSync);
                            var unitSyncMan = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(pdo.Sm.Value);
                            if (unitSyncMan != null) pdo.Su = unitSyncMan;
                        }
                        pdos.Add(pdo);
                    }

                    bitLen = (uint)(isWord ? 16 : 8);
                    var entry = new EcInfoPdoEntry
                    {
                        BitLen = numberOfBytes * bitLen,
                        Name = ("DP_Module_" + slaveCountRx + "_OutData"),
                        Datatype = "ARRAY [0.." + (numberOfBytes - 1) + "] OF USINT",
                        Index = ((0x7000 + (16 * slaveCountRx))),
                        Subindex = index
                    };
                    pdo.PdoEntries.Add(entry);
                }
                // Output padding is checked once per station, after all of its outputs, using
                // bitLen from the last output module. Both PDO lists were cleared in
                // ReadAndActivated, so the lookup finds a PDO only when this station produced
                // outputs.
                var checkOutputPdo = _slave.Slave.SlaveConfig.Information.OutputPdos.FirstOrDefault(p => p.Index == (0x1600 + slaveCountRx));
                if (checkOutputPdo != null && checkOutputPdo.BitLen / bitLen % 2 != 0)
                {
                    AddAlignmentPdoEntry(checkOutputPdo, bitLen);
                }
                // Both counters advance once per station, so the two PDO index series 0x1A00+n
                // and 0x1600+n line up with each other.
                slaveCountRx++;
                slaveCountTx++;
            }
        }

        /// <summary>
        /// Rewrites the existing PDO 0x1A84 into a leading unnamed bit, one 1-bit diagnostic flag
        /// per active station, and filler bits. It runs after _slave.GeneratePdos in
        /// ReadAndActivated.
        /// </summary>
        private void EditDiagFlagDpSlaves()
        {
            uint stationCount = 0;

            foreach (var subEntry in _slave.FilterData.FilterCollection)
            {
                if (subEntry.ReadOnly) continue;
                if (subEntry.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1")) continue;
                // PDO 0x1A84 is not created here. When it is missing the method returns at once,
                // which also skips the padding step.
                var pdo = _slave.Slave.SlaveConfig.Information.InputPdos.FirstOrDefault(p => p.Index == 0x1A84);
                if (pdo == null) return;

                // For the first active station, the existing entries are cleared and one unnamed
                // 1-bit entry is put in front, so the station flags start at bit 1.
                if (stationCount == 0)
                {
                    pdo.PdoEntries.Clear();
                    var entry = new EcInfoPdoEntry
                    {
                        BitLen = 1
                    };
                    pdo.PdoEntries.Add(entry);
                }

                // Each active station adds a 1-bit flag at 0xF0C3 with subindex 1 + n, named from
                // its Station No value.
                var diagFlagEntry = new EcInfoPdoEntry()
                {
                    BitLen = 1,
                    Name = "DP Slave "+subEntry.FilterChildrenCollection[0].FilterSettings[0].SubEntries[0].Value,
                    Datatype = "BIT",
                    Index = 0xF0C3,
                    Subindex = 1 + stationCount
                };
                pdo.PdoEntries.Add(diagFlagEntry);
                pdo.CalcBitLen();

                stationCount++;
            }

            // Padding grows the total, counting the leading bit, to a multiple of 16 bits. With 3
            // stations the loop runs until stationCount is 15, giving 12 filler bits and 1 + 3 +
            // 12 = 16. With 15 stations, or none, checkBits stays 0, and the filler appended below
            // has length 0.
            uint checkBits = 0;
            while (((stationCount+1) % 16) != 0 && stationCount !=0)
            {
                ++stationCount;
                ++checkBits;
            }
                
            var checkPdo = _slave.Slave.SlaveConfig.Information.InputPdos.FirstOrDefault(p => p.Index == 0x1A84);
            if (checkPdo != null)
            {
                AddAlignmentPdoEntry(checkPdo, checkBits);
            }
        }

        /// <summary>
        /// Appends an unnamed filler entry with index 0, subindex 0 and the given length, then
        /// recalculates the PDO's total BitLen through CalcBitLen.
        /// </summary>
        private void AddAlignmentPdoEntry(EcInfoPdo pdo, uint bitLen)
        {
            var newEntry = new EcInfoPdoEntry()
            {
                Index = 0,
                Subindex = 0,
                BitLen = bitLen,
                Name = null,
                Datatype = null,
                SortingOrder = 0
            };
            pdo.PdoEntries.Add(newEntry);
            pdo.CalcBitLen();
        }

        /// <summary>
        /// Builds PDO 0x1A83, created on the first active station, with one 8-bit USINT status
        /// entry per station at 0xF0C2, subindex 1 + n, named from the Station No value. Removed
        /// stations and the read-only device node are skipped.
        /// </summary>
        private void GenerateStatusDpPdo()
        {
            uint stationCount = 0;

            foreach (var subEntry in _slave.FilterData.FilterCollection)
            {
                if (subEntry.ReadOnly) continue;
                if (subEntry.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1")) continue;

                var pdos = _slave.Slave.SlaveConfig.Information.InputPdos;
                var pdo = pdos.FirstOrDefault(p => p.Index == 0x1A83);
                if (pdo == null)
                {
                    var tmpSync = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EInputs);
                    pdo = new EcInfoPdo(EcPdoType.EInput)
                    {
                        Index = 0x1A83,
                        Name = "Status DP Slaves",
                        Mandatory = true,
                        Fixed = true
                    };
                    if (tmpSync > 0)
                    {
                        pdo.Sm = ((uint)tmpSync);
                        var unitSyncMan = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(pdo.Sm.Value);
                        if (unitSyncMan != null) pdo.Su = unitSyncMan;
                    }
                    pdos.Add(pdo);
                }

                var statusEntry = new EcInfoPdoEntry
                {
                    BitLen = 8,
                    Name = "DP Slave " + subEntry.FilterChildrenCollection[0].FilterSettings[0].SubEntries[0].Value,
                    Datatype = "USINT",
                    Index = 0xF0C2,
                    Subindex = 1 + stationCount
                };
                pdo.PdoEntries.Add(statusEntry);
                pdo.CalcBitLen();

                stationCount++;
            }

            // An odd station count gets an 8-bit filler so that the PDO ends on a 16-bit boundary;
            // for example, 3 stations give 24 + 8 = 32 bits. With no stations the PDO is never
            // created.
            if (stationCount % 2 != 0  && stationCount!=0)
            {
                var checkPdo = _slave.Slave.SlaveConfig.Information.InputPdos.FirstOrDefault(p => p.Index == 0x1A83);
                AddAlignmentPdoEntry(checkPdo, 8);
            }
        }

        /// <summary>
        /// For each station node, replaces the CoE init command at 0x8000 + 16 × (Id − 2), subindex
        /// 0. Any old command at that index is removed first. Then, unless the station is marked
        /// Remove, a new complete-access command for the EPs transition is added with the payload
        /// from GetData80X0.
        /// </summary>
        private void GenerateProfiBus80X0InitCmds()
        {
            foreach (var station in _slave.FilterData.FilterCollection)
            {
                if (station.Name.Equals("EL6731")) continue;
                foreach (var initCmd in _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands)
                {
                    // Only the first command with the same index and subindex 0 is removed. The
                    // break also ends the enumeration right after Remove changes the collection.
                    if (initCmd.Index != (0x8000 + 16 * (station.Id - 2)) || initCmd.SubIndex != 0) continue;
                    _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Remove(initCmd);
                    break;
                }
                // The removal above runs even for stations marked Remove "1", so their old command
                // is dropped and no new one takes its place.
                if (station.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1")) continue;

                // Example: Id 3 gives index 0x8010 and the comment text DP Slave Parameter Set
                // (8010:00).
                var newInitCmd = new EcInfoCoeInitCommand()
                {
                    Fixed = true,
                    CompleteAccess = true,
                    Ccs = 0x01,
                    Comment = "DP Slave Parameter Set (80" + (station.Id - 2) +"0:00)",
                    Index = 0x8000 + (16 * (station.Id - 2)),
                    SubIndex = 0x00,
                    Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs
                            },
                    Data = GetData80X0(station.FilterChildrenCollection[0].FilterSettings[0].SubEntries)
                };

                // A null or empty payload adds no command.
                if ((newInitCmd.Data == null) || (newInitCmd.Data.Length <= 0)) continue;
                _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(newInitCmd);
            }
        }

        /// <summary>
        /// Follows the same remove-then-add pattern at 0x8001 + 16 × (Id − 2). The payload comes
        /// from GetData80X1, built from the station's GSD text, its Settings sub-entries and its
        /// PrmData nodes (child 2). Example: Id 2 gives index 0x8001 and the comment text
        /// (8001:00).
        /// </summary>
        private void GenerateProfiBus80X1InitCmds()
        {
            foreach (var station in _slave.FilterData.FilterCollection)
            {
                if (station.Name.Equals("EL6731"))
                    continue;
                var gsdParser = new GsdParser();
                gsdParser.ParseGsd(station.FilterChildrenCollection[0].FilterSettings[0].SubEntries[8].ValueAsString);

                foreach (var initCmd in _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands)
                {
                    if (initCmd.Index != (0x8001 + 16 * (station.Id - 2)) || initCmd.SubIndex != 0) continue;
                    _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Remove(initCmd);
                    break;
                }
                if (station.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1")) continue;

                var newInitCmd = new EcInfoCoeInitCommand()
                {
                    Fixed = true,
                    CompleteAccess = true,
                    Ccs = 0x01,
                    Comment = "DP PrmData Slave (80" + (station.Id - 2) + "1:00)",
                    Index = 0x8001 + (16 * (station.Id - 2)),
                    SubIndex = 0x00,
                    Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs
                            },
                    Data = GetData80X1(gsdParser, station.FilterChildrenCollection[0].FilterSettings[0].SubEntries, station.FilterChildrenCollection[2].FilterChildrenCollection)
                };

                if ((newInitCmd.Data == null) || (newInitCmd.Data.Length <= 0)) continue;
                _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(newInitCmd);
            }
        }

        /// <summary>
        /// Follows the same remove-then-add pattern at 0x8002 + 16 × (Id − 2). The configuration
        /// bytes come from the station's Modules nodes (child 1) and its GSD text.
        /// </summary>
        private void GenerateProfiBus80X2InitCmds()
        {
            foreach (var station in _slave.FilterData.FilterCollection)
            {
                if (station.Name.Equals("EL6731")) continue;
                var gsdParser = new GsdParser();
                gsdParser.ParseGsd(station.FilterChildrenCollection[0].FilterSettings[0].SubEntries[8].ValueAsString);

                foreach (var initCmd in _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands)
                {
                    if (initCmd.Index != (0x8002 + 16 * (station.Id - 2)) || initCmd.SubIndex != 0) continue;
                    _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Remove(initCmd);
                    break;
                }
                if (station.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1")) continue;


                var newInitCmd = new EcInfoCoeInitCommand()
                {
                    Fixed = true,
                    CompleteAccess = true,
                    Ccs = 0x01,
                    Comment = "DP CfgData Slave (80" + (station.Id - 2) + "2:00)",
                    Index = 0x8002 + (16 * (station.Id - 2)),
                    SubIndex = 0x00,
                    Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EPs
                        },
                    Data = GetData80X2(gsdParser, station.FilterChildrenCollection[1].FilterChildrenCollection)
                };
                _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(newInitCmd);
            }
        }

        /// <summary>
        /// Serialises the station's Settings sub-entries into a fixed 58-byte little-endian block.
        /// It holds a 16-bit constant, Station No (16 bits), Ident No (32 bits), fixed bytes around
        /// Max Diag Data Length, Max Channel Data Length and C1 Timeout, then 24 zero bytes from
        /// six int writes and a final zero byte.
        /// </summary>
        private byte[] GetData80X0(List<EcEniSlaveXml.SubEntry> moduleSettings)
        {
            using (var writer = new BinaryWriter(new MemoryStream()))
            {
                writer.Write((ushort)0x33);
                // These casts unbox, so each Value must hold exactly the type written: ushort for
                // Station No and C1 Timeout, uint for Ident No, and byte for the two lengths. Any
                // other boxed type throws InvalidCastException.
                writer.Write((ushort)moduleSettings[0].Value);
                writer.Write((uint)moduleSettings[2].Value);
                writer.Write((ushort)0); //Slave Parameter
                writer.Write((ushort)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0xA8); //Slave Parameter
                writer.Write((byte)0);
                writer.Write((byte)moduleSettings[3].Value); //max diag length
                writer.Write((byte)0);
                writer.Write((byte)moduleSettings[4].Value); //max channel length
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0x01); //Slave Parameter
                writer.Write((ushort)moduleSettings[5].Value); //c1timeout
                writer.Write((byte)0);
                writer.Write((byte)0x05); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write((byte)0); //Slave Parameter
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write((byte)0); //DiagHandlingMode
                // The stream always holds 58 bytes at this point, so the null branch is not taken.
                return writer.BaseStream.Length == 0 ? null : ((MemoryStream)writer.BaseStream).ToArray();
            }
        }

        /// <summary>
        /// Builds the parameter payload. It first fills gaps in the constant list, then writes a
        /// fixed 4-byte prefix, Ident No as 16 bits and a zero byte. After that it writes one or
        /// more bytes per constant entry, in list order, merging the chosen parameter values into
        /// the single-byte constants.
        /// </summary>
        private byte[] GetData80X1(GsdParser gsdParser, List<EcEniSlaveXml.SubEntry> moduleSettings, List<EcEniSlaveXml.Filter> prm)
        {
            // A reference whose position has no constant gets an inserted entry ["NewConst",
            // position, "0"] placed before the constant one position higher, so its merged byte
            // starts from 0 and stays in sequence. Example: constants at 0 and 2 with a reference
            // at 1 insert a constant for 1 between them. The existence check compares positions as
            // text. If no constant sits one position higher, nothing is inserted and the reference
            // is never written.
            foreach (var extUserDataRef in gsdParser.ExtUserDataRef)
            {
                var exist = false;
                foreach (var extUserData in gsdParser.ExtUserDataConst)
                {
                    if (extUserDataRef[1] != extUserData[1]) continue;
                    exist = true;
                    break;
                }
                if (exist) continue;
                foreach (var extUserData in gsdParser.ExtUserDataConst)
                {
                    if (Convert.ToUInt32(extUserData[1]) - 1 != Convert.ToUInt32(extUserDataRef[1])) continue;
                    var tmp = new List<string>()
                    {
                        "NewConst",
                        extUserDataRef[1],
                        "0"
                    };
                    gsdParser.ExtUserDataConst.Insert(gsdParser.ExtUserDataConst.IndexOf(extUserData), tmp);
                    break;
                }
            }

            using (var writer = new BinaryWriter(new MemoryStream()))
            {
                // Four fixed bytes open the payload. Together with the two Ident No bytes and the
                // zero byte, the prefix is 7 bytes.
                writer.Write((byte)0x88);
                writer.Write((byte)0x01);
                writer.Write((byte)0x14);
                writer.Write((byte)0x0B);
                // Ident No is taken from its text and written as two bytes, with Convert.ToUInt16
                // parsing it as decimal; a value above 65535 throws OverflowException.
                writer.Write(Convert.ToUInt16(moduleSettings[2].ValueAsString));
                writer.Write((byte)0);

                byte extentValues = 0;
                if (gsdParser.ExtUserDataConst != null)
                {
                    foreach (var extUserData in gsdParser.ExtUserDataConst)
                    {
                        // A single value becomes one byte: it starts from the constant and
                        // collects the chosen values of every parameter referenced at the same
                        // position. A comma list is written byte by byte, with no parameters
                        // merged into it.
                        if (!extUserData[2].Contains(","))
                        {
                            var mergePrm = (byte)EcXmlUtility.ParseHexInt(extUserData[2]);

                            foreach (var extUserDataRef in gsdParser.ExtUserDataRef)
                            {
                                if (extUserDataRef[1] != extUserData[1]) continue;
                                foreach (var prmData in gsdParser.PrmData)
                                {
                                    // Parameter blocks are matched to the reference's value by Id,
                                    // and parameter nodes are matched to blocks by name. For a
                                    // block with text reference 0 the node's Value is used
                                    // directly; otherwise only a node whose Id sub-entry equals
                                    // that reference counts.
                                    if (prmData.Id != Convert.ToInt32(extUserDataRef[2])) continue;
                                    extentValues = 0;
                                    foreach (var filter in prm)
                                    {
                                        if (filter.Name != prmData.Name) continue;
                                        if (prmData.TextRef == 0)
                                        {
                                            extentValues = Convert.ToByte(filter.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].ValueAsString);
                                            break;
                                        }
                                        if (filter.FilterChildrenCollection[0].FilterSettings[0].SubEntries[2].ValueAsString == prmData.TextRef.ToString())
                                        {
                                            extentValues = Convert.ToByte(filter.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].ValueAsString);
                                            break;
                                        }
                                    }
                                    // A zero value leaves the const byte unchanged. extentValues
                                    // is reset for each parameter, so a ref without a match adds
                                    // nothing.
                                    if (extentValues == 0) continue;
                                    // Example: a constant 0x00 and a chosen value 1 for a
                                    // parameter with BitStart "2" give 1 << 2 = 0x04. The shifted
                                    // result is cut back to a byte, so bits moved past bit 7 are
                                    // lost, and a null BitStart converts to 0.
                                    extentValues <<= Convert.ToByte(prmData.BitStart);
                                    mergePrm |= extentValues;
                                    break;
                                }
                            }
                            writer.Write(mergePrm);
                        }
                        else
                        {
                            var allUsedBits = extUserData[2].Split(',');
                            foreach (var bits in allUsedBits)
                            {
                                writer.Write((byte)EcXmlUtility.ParseHexInt(bits));
                            }
                        }
                    }
                }
            
                return writer.BaseStream.Length == 0 ? null : ((MemoryStream)writer.BaseStream).ToArray();
            }
        }

        /// <summary>
        /// Writes one configuration byte per selected module. Identifiers of non-output modules
        /// come first, then those whose bits 4 and 5 equal 0x20, both in the reversed selection
        /// order that GenerateProfibusPdo uses, so the byte order follows the PDO entry order. Each
        /// identifier is cut to its low byte, and no selected modules gives null.
        /// </summary>
        private byte[] GetData80X2(GsdParser gsdParser, IEnumerable<EcEniSlaveXml.Filter> modules)
        {
            using (var writer = new BinaryWriter(new MemoryStream()))
            {
                var allModules = GetModules(gsdParser, modules);
                allModules.Reverse();

                foreach (var module in allModules)
                {
                    var moduleId = EcXmlUtility.ParseHexInt(module[3]);
                    if ((moduleId & 0x30) == 0x20) continue;

                    writer.Write((byte)moduleId);
                }

                foreach (var module in allModules)
                {
                    var moduleId = EcXmlUtility.ParseHexInt(module[3]);
                    if ((moduleId & 0x30) != 0x20) continue;
                    writer.Write((byte)moduleId);
                }
                return writer.BaseStream.Length == 0 ? null : ((MemoryStream)writer.BaseStream).ToArray();
            }
        }

        /// <summary>
        /// Maps selected module nodes back to GSD module lists by name. A node whose Select Module
        /// sub-entry (position 1) is "1" sets the wanted name, and the first GSD module with that
        /// name is appended. The result follows node order, and both callers reverse it. Two GSD
        /// modules sharing a name both resolve to the first one, and a wanted name without a match
        /// adds nothing.
        /// </summary>
        private List<List<string>> GetModules(GsdParser gsdParser, IEnumerable<EcEniSlaveXml.Filter> modules)
        {
            var allModules = new List<List<string>>();
            string findModules = null;
            foreach (var module in modules)
            {
                if (module.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].ValueAsString == "1")
                {
                    findModules = module.Name;
                }
                if (findModules == null) continue;
                foreach (var tmDevModels in gsdParser.Modules)
                {
                    if (tmDevModels[1] != findModules) continue;
                    allModules.Add(tmDevModels);
                    findModules = null;
                    break;
                }
            }
            return allModules;
        }
        /// <summary>
        /// Holds one parsed ExtUserPrmData block: Id and Name from the header, Value from the
        /// default token, BitStart as a one-character bit position, and TextRef from the block's
        /// second body line. A block with fewer than two body lines leaves TextRef at 0 and
        /// BitStart null.
        /// </summary>
        public class UserPrmData
        {
            public int Id;
            public string Name;
            public int TextRef;
            public byte Value;
            public string BitStart;
        }

        /// <summary>
        /// Reads text line by line as key=value pairs, with blocks closed by lines starting with
        /// "End". Plain keys go to GsdEntries, Ext_User_Prm_Data_Const and Ext_User_Prm_Data_Ref
        /// lines go to their lists as [key, position, value], and ExtUserPrmData, Module and
        /// PrmText blocks go to PrmData, Modules and PrmValues. Every caller creates a new parser
        /// and calls ParseGsd once, and ParseGsd replaces all collections.
        /// </summary>
        public class GsdParser
        {
            public Dictionary<string, string> GsdEntries;
            public List<UserPrmData> PrmData;
            public List<List<string>> Modules;
            public List<List<string>> PrmValues;
            public List<List<string>> ExtUserDataConst;
            public List<List<string>> ExtUserDataRef;

            /// <summary>
            /// Empty collections let an instance that has parsed nothing be read without null
            /// checks.
            /// </summary>
            public GsdParser()
            {
                GsdEntries = new Dictionary<string, string>();
                GsdEntries = new Dictionary<string, string>();
                PrmData = new List<UserPrmData>();
                Modules = new List<List<string>>();
                PrmValues = new List<List<string>>();
                ExtUserDataConst = new List<List<string>>();
                ExtUserDataRef = new List<List<string>>();
            }

            /// <summary>
            /// Each line is first appended to the open block, if there is one; the block closes on
            /// a line starting with "End". Then, whether or not it was inside a block, a line with
            /// exactly one '=' is classified by its trimmed key. A body line such as a text
            /// reference assignment is therefore also stored as a plain entry, while a line with no
            /// '=' is kept only as block content.
            /// </summary>
            public void ParseGsd(string content)
            {
                List<string> tmpList = null;

                GsdEntries = new Dictionary<string, string>();
                PrmData = new List<UserPrmData>();
                Modules = new List<List<string>>();
                PrmValues = new List<List<string>>();
                ExtUserDataConst = new List<List<string>>();
                ExtUserDataRef = new List<List<string>>();

                // Null or empty text leaves every collection empty, so callers find no modules,
                // parameters or header values.
                if (string.IsNullOrEmpty(content)) return;
                using (var reader = new StreamReader(new MemoryStream(EcTypeConverter.ConvertStringToByteArray(content))))
                {
                    var currentLine = 0;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // A block list grows as [key, header value, body lines..., End line], and
                        // the closing line is appended before the block is interpreted.
                        if (tmpList != null)
                        {
                            tmpList.Add(line);
                            if (line.StartsWith("End"))
                            {
                                if (tmpList[0].Equals("ExtUserPrmData"))
                                {
                                    // With at least two body lines, the header splits on quotes
                                    // into Id and Name, and the part after '=' in the second body
                                    // line gives TextRef. The first body line, with its
                                    // parentheses turned into spaces, splits into tokens: the
                                    // first character of token 1 becomes BitStart and token 2
                                    // becomes Value. Example: header 1 "Mode" and body Bit(2) 0
                                    // 0-1 give Id 1, Name Mode, BitStart "2" and Value 0.
                                    if (tmpList.Count >= 5)
                                    {
                                        var newPrmData = new UserPrmData();
                                        var tmpData = tmpList[1].Split('"');
                                        newPrmData.Id = Convert.ToInt32(tmpData[0].Trim());
                                        newPrmData.Name = tmpData[1].Trim();
                                        var tmpText = tmpList[3].Split('=');
                                        newPrmData.TextRef = Convert.ToInt32(tmpText[1].Trim());
                                        var tmpValues = tmpList[2].Replace("(", " ").Replace(")", "").Split(' ');
                                        tmpValues = tmpValues.Where(x => !String.IsNullOrEmpty(x)).ToArray();
                                        newPrmData.Value = Convert.ToByte(tmpValues[2].Trim());
                                        newPrmData.BitStart = tmpValues[1].Trim();
                                        newPrmData.BitStart = newPrmData.BitStart[0].ToString();
                                        PrmData.Add(newPrmData);
                                    }
                                    else
                                    {
                                        // A block with a single body line keeps only Id, Name and
                                        // Value, where Value is the second space-separated token
                                        // of that line.
                                        var newPrmData = new UserPrmData();
                                        var tmpData = tmpList[1].Split('"');
                                        newPrmData.Id = Convert.ToInt32(tmpData[0].Trim());
                                        newPrmData.Name = tmpData[1].Trim();
                                        var tmpValue = tmpList[2].Split(' ');
                                        newPrmData.Value =Convert.ToByte(tmpValue[1]);
                                        PrmData.Add(newPrmData);
                                    }
                                }
                                else if (tmpList[0].Equals("Module"))
                                {
                                    // The header holds a quoted name and the text after it. For
                                    // "Out 4" 0x23, position 1 becomes Out 4, and the trailing
                                    // 0x23 is inserted just before the End line. With one body
                                    // line, that puts the identifier at position 3, which the
                                    // module readers use.
                                    var tmpData = tmpList[1].Split('"');
                                    tmpList[1] = tmpData[1];
                                    tmpList.Remove(line);
                                    tmpList.Add(tmpData[2].Trim());
                                    tmpList.Add(line);
                                    Modules.Add(tmpList);
                                }
                                else if (tmpList[0].Equals("PrmText"))
                                {
                                    // Text lines from position 2 up to the End line lose Text(, )
                                    // and the quotes, so Text(1)="On" becomes 1=On, the form that
                                    // GetEnum joins with semicolons.
                                    for (var i = 2; !tmpList[i].StartsWith("End"); i++)
                                    {
                                        tmpList[i] = tmpList[i].Replace("Text(", "").Replace(")", "").Replace("\"", "");
                                    }
                                    PrmValues.Add(tmpList);
                                }
                                // After the block is closed, the End line itself is still checked
                                // below for '='.
                                tmpList = null;
                            }
                        }

                        // currentLine counts lines from 1 and takes one extra step for each
                        // repeated key; it is used only for the suffix given to repeated keys.
                        currentLine++;
                        if (!line.Contains("=")) continue;

                        var substrings = line.Split('=');
                        // Lines with two or more '=' characters are not stored anywhere as
                        // entries.
                        if (substrings.Count() != 2) continue;

                        // Only these three exact keys open a block. The trimmed key and value
                        // become its first two elements, which the block readers above index from.
                        if ((new[] { "ExtUserPrmData", "Module", "PrmText" }).Any(k => k.Equals(substrings[0].Trim())))
                        {
                            tmpList = new List<string>
                            {
                                substrings[0].Trim(),
                                substrings[1].Trim()
                            };
                        }
                        else if (GsdEntries.Keys.Contains(substrings[0].Trim()))
                        {
                            // A repeated key is stored under the key plus a space and the bumped
                            // counter, so Dictionary.Add does not throw. With no earlier repeats,
                            // a second Ident_Number on the 10th line is stored as "Ident_Number
                            // 11". Lookups by exact key therefore see only the first occurrence.
                            currentLine++;
                            GsdEntries.Add(substrings[0].Trim() + " " + currentLine, substrings[1].Trim());
                        }
                        else if (substrings[0].Trim().StartsWith("Ext_User_Prm_Data_Const"))
                        {
                            // Ext_User_Prm_Data_Const(0) = 0x00,0x01 becomes
                            // ["Ext_User_Prm_Data_Const", "0", "0x00,0x01"]. Position 1 is
                            // compared with the references, and position 2 is what GetData80X1
                            // writes.
                            var tmpUserConst = substrings[0].Trim().Replace(")", "").Split('(');
                            var tmp = new List<string>();
                            tmp.AddRange(tmpUserConst);
                            tmp.Add(substrings[1].Trim());
                            ExtUserDataConst.Add(tmp);
                        }
                        else if (substrings[0].Trim().StartsWith("Ext_User_Prm_Data_Ref"))
                        {
                            // References are stored the same way. Their value at position 2 is the
                            // Id of the ExtUserPrmData block to merge into the constant at the
                            // same position.
                            var tmpUserRef = substrings[0].Trim().Replace(")", "").Split('(');
                            var tmp = new List<string>();
                            tmp.AddRange(tmpUserRef);
                            tmp.Add(substrings[1].Trim());
                            ExtUserDataRef.Add(tmp);
                        }
                        else
                        {
                            // Any other key with a single '=' is stored as a trimmed plain entry,
                            // and its first occurrence keeps the bare key.
                            GsdEntries.Add(substrings[0].Trim(), substrings[1].Trim());
                        }
                    }
                }
            }
        }
    }
}
