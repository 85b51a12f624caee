/*
 * Adds one device-specific variant to the slave XML model, switched on by the value "1" at (1, 0).
 * Read clones the dictionary and appends generated CAN TxPDO, RxPDO and variable setting entries,
 * sized by counts stored under index 0x1000. ReadFilterData turns that dictionary into a folder
 * tree of settings, PDOs and variables, and fills in default COB-IDs. ReadAndActivated then uses
 * the tree to build EtherCAT output PDO 0x1600 and input PDO 0x1A00, and the CoE init commands
 * 0x8006:00 and 0x8008:00. The calls must run in that order, because each step reads what the one
 * before it stored on the shared _slave.
 */
#region UsingDirectives

using System;
using EcEniEngine.EniGenerator;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

#endregion

namespace EcEniEngine
{
    /// <summary>
    /// Variant handler plugged into EcEniSlaveXml; all state it reads and writes lives on the
    /// wrapped slave, not in this class.
    /// </summary>
    internal class EcEniSlaveXmlEl67510010 : EcEniSlaveXml.XmlSlave
    {
        /// <summary>
        /// Owning slave model whose dictionary, entries, filter tree and ENI slave config are read
        /// and changed by every method here.
        /// </summary>
        private readonly EcEniSlaveXml _slave;

        /// <summary>
        /// Stores the slave only; nothing is read until one of the overrides is called.
        /// </summary>
        public EcEniSlaveXmlEl67510010(EcEniSlaveXml slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// The variant is active only when FindValue(1, 0) returns exactly the string "1"; a null
        /// value or any other string leaves it inactive.
        /// </summary>
        public override bool IsActivated()
        {
            var value = _slave.FindValue(1, 0);
            return value != null && value.Equals("1");
        }

        public override bool Read()
        {
            // Works on a fresh clone of the original dictionary, so entries generated below are
            // added to the copy and never to XmlDataItemOrg.
            _slave.XmlDataItem = (EcEniSlaveXml.XmlData.Item) _slave.XmlDataItemOrg.Clone();
            if (_slave.XmlDataItem == null) return false;

            #region Add fixed features

            _slave.Features.Add(EcEniSlaveXml.EFeature.EFilterView);
            _slave.Features.Add(EcEniSlaveXml.EFeature.EFixedPdos);

            #endregion
            #region Add TxPdo, RxPdo and Variables

            // Read count of TxPdos, RxPdos and Variables from object 0x1000
            uint txPdoCount = 0, rxPdoCount = 0, varCount = 0;
            // The counts come from the current entry values under 0x1000, matched by sub-entry
            // name; a missing entry or sub-entry leaves its count at 0, so no items of that kind
            // are generated.
            var el67510010 = _slave.Entries.FirstOrDefault(s => s.Index == 0x1000);
            if (el67510010 != null)
            {
                var subEntry = el67510010.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of TxPDOs"));
                if (subEntry != null) txPdoCount = Convert.ToUInt32(subEntry.Value);
                subEntry = el67510010.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of RxPDOs"));
                if (subEntry != null) rxPdoCount = Convert.ToUInt32(subEntry.Value);
                subEntry = el67510010.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of Variables"));
                if (subEntry != null) varCount = Convert.ToUInt32(subEntry.Value);
            }
            // TxPdo
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x2001))
            {
                for (uint i = 1; i <= txPdoCount; i++)
                {
                    var pdoItem = new EcEniSlaveXml.XmlData.DictionaryEntry
                        {Index = 0x2000 + i, Name = "PDO Settings", Visible = true};
                    // Sub-entry order is relied on by position elsewhere: [0] COB Id, [1] Trans.
                    // Type, [2] Event Time, [3] Remove, [4] Name, [5] Use own COB-Id; do not
                    // reorder or insert.
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "COB Id",
                        Type = "UINT32",
                        Access = "rw",
                        DefaultValue = "385"
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Trans. Type",
                        Type = "BYTE",
                        Access = "rw",
                        DefaultValue = "255"
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Event Time",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "0"
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Remove",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = string.Empty
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Use own COB-Id",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });
                    _slave.XmlDataItem.Dictionary.Add(pdoItem);
                }
            }
            // RxPdo
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x2501))
            {
                for (uint i = 1; i <= rxPdoCount; i++)
                {
                    var pdoItem = new EcEniSlaveXml.XmlData.DictionaryEntry
                        {Index = 0x2500 + i, Name = "PDO Settings", Visible = true};
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "COB Id",
                        Type = "UINT32",
                        Access = "rw",
                        DefaultValue = "513"
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Trans. Type",
                        Type = "BYTE",
                        Access = "rw",
                        DefaultValue = "255"
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Event Time",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "0"
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Remove",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = string.Empty
                    });
                    pdoItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = pdoItem,
                        Name = "Use own COB-Id",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });
                    _slave.XmlDataItem.Dictionary.Add(pdoItem);
                }
            } 
            // Variables
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x3001))
            {
                for (uint i = 1; i <= varCount; i++)
                {
                    var varItem = new EcEniSlaveXml.XmlData.DictionaryEntry
                        {Index = 0x3000 + i, Name = "Variable Settings", Visible = true};
                    // Hidden link to the owning PDO's filter Id, where TxPDO k has Id k and RxPDO
                    // k has Id 0x500 + k; 0 matches no PDO, so the variable ends up without a
                    // parent.
                    varItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = varItem,
                        Name = "PDO Id",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = 0.ToString(),
                        Visible = false
                    });
                    // The enum value picks the variable width used for PDO sizing: 0 is 8 bits, 1
                    // is 16, 2 is 32 and 3 is 64.
                    varItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = varItem,
                        Name = "Type",
                        Type = "UINT8_ENUM",
                        Enum = "0 = BYTE; 1 = UINT16; 2 = UINT32; 3 = UINT64",
                        Access = "rw",
                        DefaultValue = 0.ToString()
                    });
                    varItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = varItem,
                        Name = "Remove",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });
                    varItem.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = varItem,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = string.Empty
                    });
                    _slave.XmlDataItem.Dictionary.Add(varItem);
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Rebuilds the filter tree from scratch on each call and replaces both collections on
        /// FilterData at the end, so earlier trees are dropped, not merged.
        /// </summary>
        public override void ReadFilterData()
        {
            var filters = new List<EcEniSlaveXml.Filter>();
            var noParentFilters = new List<EcEniSlaveXml.Filter>();

            #region Create folder filters

            // Main folder with Id 1; TxPDO and RxPDO filters use ParentId 1 to point at it.
            var filterMain = new EcEniSlaveXml.Filter {Name = "EL6751-0010", Id = 1, ReadOnly = true};
            var filterSettings = new EcEniSlaveXml.Filter {Name = "Settings"};
            var filterTxPdos = new EcEniSlaveXml.Filter {Name = "TxPDOs"};
            var filterRxPdos = new EcEniSlaveXml.Filter {Name = "RxPDOs"};

            #endregion

            // Visits the dictionary in order, and the order matters: the index-1 entry must come
            // first because the PDO branches read filters[0], and a variable finds its PDO only if
            // that PDO was added earlier in this loop.
            foreach (var xmlSetting in _slave.XmlDataItem.Dictionary)
            {
                #region Collect EL6751-0010 filter

                // The index-1 entry creates the main folder and its three children, always in the
                // order Settings, TxPDOs, RxPDOs; the code everywhere reaches them by position 0,
                // 1 and 2.
                if (xmlSetting.Index == 1)
                {
                    // Found "EL6751-0010" filter
                    filters.Add(filterMain);
                    filterMain.FilterChildrenCollection.Add(filterSettings);
                    filterMain.FilterChildrenCollection.Add(filterTxPdos);
                    filterMain.FilterChildrenCollection.Add(filterRxPdos);
                    var entry = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };
                    foreach (var subEntry in xmlSetting.SubEntries)
                    {
                        var folderSetting = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = subEntry.BitSize,
                            Name = subEntry.Name,
                            Value = subEntry.DefaultValue,
                            EcSubEntry = subEntry,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(subEntry.Enum),
                            ReadOnly = subEntry.Access.Equals("ro"),
                            Type = subEntry.Type,
                            Parent = entry
                        };
                        // Value starts from the default, then is replaced by the parsed current
                        // value, so the default only shows in the initializer; the raw string is
                        // kept alongside it.
                        var value = _slave.GetValueAsString(subEntry);
                        folderSetting.Value = EcEniSlaveXml.ParseValue(subEntry, value);
                        folderSetting.ValueAsString = value;
                        entry.SubEntries.Add(folderSetting);
                    }
                    filterSettings.FilterSettings.Add(entry);
                }
                else if (xmlSetting.Index == 0x1000)
                {
                    var entry = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };
                    foreach (var subEntry in xmlSetting.SubEntries)
                    {
                        var folderSetting = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = subEntry.BitSize,
                            Name = subEntry.Name,
                            Value = subEntry.DefaultValue,
                            EcSubEntry = subEntry,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(subEntry.Enum),
                            ReadOnly = subEntry.Access.Equals("ro"),
                            Type = subEntry.Type,
                            Parent = entry,
                            Visible = subEntry.Visible
                        };
                        var value = _slave.GetValueAsString(subEntry);
                        folderSetting.Value = EcEniSlaveXml.ParseValue(subEntry, value);
                        folderSetting.ValueAsString = value;
                        entry.SubEntries.Add(folderSetting);
                    }
                    filterSettings.FilterSettings.Add(entry);
                }
                #endregion
                #region Collect TxPdos filters

                // TxPDO range 0x2001 to 0x2500; the setting entry is looked up in _slave.Entries,
                // and PDOs with no entry there or with Remove other than "0" are left out of the
                // tree.
                if (xmlSetting.Index > 0x2000 && xmlSetting.Index < 0x2501)
                {
                    var entry = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);
                    if ((entry != null) && entry.SubEntries[3].ValueAsString.Equals("0")) // remove is disabled
                    {
                        // Filter Id is the PDO number, e.g. 0x2003 gives Id 3 and the default name
                        // "TxPDO 3"; variables point to it through this Id.
                        var filterPdo = new EcEniSlaveXml.Filter {Id = xmlSetting.Index - 0x2000, ParentId = 1};
                        filterPdo.Name = "TxPDO " + filterPdo.Id;
                        var filterPdoSettings = new EcEniSlaveXml.Filter {Name = "Settings"};
                        filterPdo.FilterChildrenCollection.Add(filterPdoSettings);
                        #region Create Folder-Setting
                        var folderEntry = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };
                        // Create Folder-Settings
                        foreach (var subEntry in xmlSetting.SubEntries)
                        {
                            var folderSetting = new EcEniSlaveXml.SubEntry
                            {
                                BitSize = subEntry.BitSize,
                                Name = subEntry.Name,
                                Value = subEntry.DefaultValue,
                                EcSubEntry = subEntry,
                                EnumValues = EcEniSlaveXml.ReadEnumValue(subEntry.Enum),
                                ReadOnly = subEntry.Access.Equals("ro"),
                                Type = subEntry.Type,
                                Parent = folderEntry,
                                Visible = subEntry.Visible
                            };
                            var value = _slave.GetValueAsString(subEntry);
                            folderSetting.Value = EcEniSlaveXml.ParseValue(subEntry, value);
                            folderSetting.ValueAsString = value;
                            folderEntry.SubEntries.Add(folderSetting);
                        }
                        // A non-empty user Name sub-entry ([4]) replaces the default "TxPDO n"
                        // label.
                        if (entry.SubEntries[4].Value.ToString() != string.Empty)
                        {
                            filterPdo.Name = entry.SubEntries[4].Value.ToString();
                        }
                        filterPdoSettings.FilterSettings.Add(folderEntry);
                        #endregion
                        #region Fill COB-ID if "Use own COB-Id" is not active
                        // When Use own COB-Id ([5]) is "0", the COB Id is computed as base + 0x180
                        // + 0x100 × (TxPDOs already kept). The base is the first sub-entry of the
                        // second Settings entry, and it must be boxed as a byte for the cast. For
                        // example, base 5 gives 0x185 for the first kept TxPDO and 0x285 for the
                        // second; removed PDOs are not counted.
                        if (entry.SubEntries[5].ValueAsString.Equals("0"))
                        {
                            filterPdoSettings.FilterSettings[0].SubEntries[0].Value =
                                ((byte) filters[0].FilterChildrenCollection[0].FilterSettings[1].SubEntries[0].Value
                                + 0x180u + (uint) (0x100 * filters[0].FilterChildrenCollection[1].FilterChildrenCollection.Count));
                            filterPdoSettings.FilterSettings[0].SubEntries[0].ValueAsString =
                                filterPdoSettings.FilterSettings[0].SubEntries[0].Value.ToString();
                        }
                        #endregion
                        // Added only after the COB Id is computed, so the count above excludes
                        // this PDO.
                        filters[0].FilterChildrenCollection[1].FilterChildrenCollection.Add(filterPdo);
                    }
                }
                #endregion
                #region Collect RxPdos filters

                // RxPDO range 0x2501 to 0x2FFF, filtered by entry presence and Remove exactly as
                // for TxPDOs.
                if (xmlSetting.Index > 0x2500 && xmlSetting.Index < 0x3000)
                {
                    var entry = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);
                    if ((entry != null) && entry.SubEntries[3].ValueAsString.Equals("0")) // remove is disabled
                    {
                        // The Id keeps the 0x500 offset, e.g. 0x2502 gives Id 0x502 and the name
                        // "RxPDO 2", so RxPDO Ids never clash with TxPDO Ids when variables look
                        // up their parent.
                        var filterPdo = new EcEniSlaveXml.Filter { Id = xmlSetting.Index - 0x2000, ParentId = 1};
                        filterPdo.Name = "RxPDO " + (filterPdo.Id - 0x500);
                        var filterPdoSettings = new EcEniSlaveXml.Filter { Name = "Settings" };
                        filterPdo.FilterChildrenCollection.Add(filterPdoSettings);
                        #region Create Folder-Setting
                        var folderEntry = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };
                        // Create Folder-Settings
                        foreach (var subEntry in xmlSetting.SubEntries)
                        {
                            var folderSetting = new EcEniSlaveXml.SubEntry
                            {
                                BitSize = subEntry.BitSize,
                                Name = subEntry.Name,
                                Value = subEntry.DefaultValue,
                                EcSubEntry = subEntry,
                                EnumValues = EcEniSlaveXml.ReadEnumValue(subEntry.Enum),
                                ReadOnly = subEntry.Access.Equals("ro"),
                                Type = subEntry.Type,
                                Parent = folderEntry,
                                Visible = subEntry.Visible
                            };
                            var value = _slave.GetValueAsString(subEntry);
                            folderSetting.Value = EcEniSlaveXml.ParseValue(subEntry, value);
                            folderSetting.ValueAsString = value;
                            folderEntry.SubEntries.Add(folderSetting);
                        }
                        if (entry.SubEntries[4].Value.ToString() != string.Empty)
                        {
                            filterPdo.Name = entry.SubEntries[4].Value.ToString();
                        }
                        filterPdoSettings.FilterSettings.Add(folderEntry);
                        #endregion
                        #region Fill COB-ID if "Use own COB-Id" is not active
                        // Same scheme as TxPDOs with offset 0x200: base 5 gives 0x205 for the
                        // first kept RxPDO and 0x305 for the second.
                        if (entry.SubEntries[5].ValueAsString.Equals("0"))
                        {
                            filterPdoSettings.FilterSettings[0].SubEntries[0].Value =
                                ((byte) filters[0].FilterChildrenCollection[0].FilterSettings[1].SubEntries[0].Value
                                + 0x200u + (uint) (0x100 * filters[0].FilterChildrenCollection[2].FilterChildrenCollection.Count));
                            filterPdoSettings.FilterSettings[0].SubEntries[0].ValueAsString =
                                filterPdoSettings.FilterSettings[0].SubEntries[0].Value.ToString();
                        }
                        #endregion
                        filters[0].FilterChildrenCollection[2].FilterChildrenCollection.Add(filterPdo);
                    }
                }
                #endregion
                #region Collect Variable filters

                // Every index above 0x3000 is treated as a variable; Remove for variables sits at
                // position [2], not [3].
                if (xmlSetting.Index > 0x3000)
                {
                    var entry = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);
                    if ((entry != null) && entry.SubEntries[2].ValueAsString.Equals("0")) // remove is disabled
                    {
                        // ParentId comes from the PDO Id sub-entry, whose value must be boxed as a
                        // uint for the cast.
                        var filterVariable = new EcEniSlaveXml.Filter
                        {
                            Id = xmlSetting.Index - 0x3000, ParentId = (uint) entry.SubEntries[0].Value
                        };
                        filterVariable.Name = "Variable " + filterVariable.Id;
                        #region Create Folder-Setting
                        var folderEntry = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };
                            // Create Folder-Settings
                            foreach (var subEntry in xmlSetting.SubEntries)
                            {
                                var folderSetting = new EcEniSlaveXml.SubEntry
                                {
                                    BitSize = subEntry.BitSize,
                                    Name = subEntry.Name,
                                    Value = subEntry.DefaultValue,
                                    EcSubEntry = subEntry,
                                    EnumValues = EcEniSlaveXml.ReadEnumValue(subEntry.Enum),
                                    ReadOnly = subEntry.Access.Equals("ro"),
                                    Type = subEntry.Type,
                                    Parent = folderEntry,
                                    Visible = subEntry.Visible
                                };
                                var value = _slave.GetValueAsString(subEntry);
                                folderSetting.Value = EcEniSlaveXml.ParseValue(subEntry, value);
                                folderSetting.ValueAsString = value;
                                folderEntry.SubEntries.Add(folderSetting);
                            }
                            if (entry.SubEntries[3].Value.ToString() != string.Empty)
                            {
                                filterVariable.Name = entry.SubEntries[3].Value.ToString();
                            }
                        filterVariable.FilterSettings.Add(folderEntry);
                        #endregion
                        // Searches kept TxPDOs first, then RxPDOs; since their Id ranges differ
                        // (1.. against 0x501..), at most one list can match.
                        var found = false;
                        foreach (var filterPdo in filters[0].FilterChildrenCollection[1].FilterChildrenCollection)
                            if (filterPdo.Id == filterVariable.ParentId)
                            {
                                filterPdo.FilterChildrenCollection.Add(filterVariable);
                                found = true; break;
                            }
                        if (!found)
                        {
                            foreach (var filterPdo in filters[0].FilterChildrenCollection[2].FilterChildrenCollection)
                                if (filterPdo.Id == filterVariable.ParentId)
                                {
                                    filterPdo.FilterChildrenCollection.Add(filterVariable);
                                    found = true; break;
                                }
                        }
                        // Variables whose PDO was removed, never existed or had not yet been
                        // visited are collected apart rather than dropped.
                        if (!found)
                        {
                            noParentFilters.Add(filterVariable);
                        }
                    }
                }
                #endregion
            }

            // GenerateCanOpenVarPdos and GenerateCanOpenPdoInitCmds read FilterCollection[0], so
            // ReadFilterData must have run, and found the index-1 entry, before ReadAndActivated.
            _slave.FilterData.FilterCollection = filters;
            _slave.FilterData.NoParentCollection = noParentFilters;
        }

        /// <summary>
        /// Starts from empty input and output PDO lists, adds the CAN PDOs built from the filter
        /// tree, then the generic PDOs and init commands. The CAN init commands come last so they
        /// replace any 0x8006:00 or 0x8008:00 that GenerateInitCommands produced.
        /// </summary>
        public override bool ReadAndActivated()
        {
            _slave.Slave.SlaveConfig.Information.InputPdos.Clear();
            _slave.Slave.SlaveConfig.Information.OutputPdos.Clear();
            GenerateCanOpenVarPdos();
            _slave.GeneratePdos(_slave.XmlDataItem);
            _slave.GenerateInitCommands(_slave.XmlDataItem);
            GenerateCanOpenPdoInitCmds();
            return true;
        }

        /// <summary>
        /// TxPDOs with at least one variable become sub-entries of one EtherCAT output PDO 0x1600
        /// (object 0x7000). RxPDOs with variables become sub-entries of input PDO 0x1A00 (object
        /// 0x6000).
        /// </summary>
        private void GenerateCanOpenVarPdos()
        {
            var filter = _slave.FilterData.FilterCollection[0];
            EcInfoPdo pdo;
            uint i;
            EcInfoPdoEntry pdoEntry;

            // Create generic CanOpen TxPDOs 
            if (filter.FilterChildrenCollection[1].FilterChildrenCollection != null)
            {
                // The subindex counts every PDO filter in the list, including ones without
                // variables, so subindexes can have gaps, e.g. 1 and 3 when the second PDO has
                // none.
                i = 1;
                foreach (var pdoFilter in filter.FilterChildrenCollection[1].FilterChildrenCollection)
                {
                    // More than one child means a PDO has variables besides its Settings folder; a
                    // PDO with only Settings adds no entry.
                    if (pdoFilter.FilterChildrenCollection.Count > 1)
                    {
                        var tempPdos = _slave.Slave.SlaveConfig.Information.OutputPdos;
                        // One shared output PDO is created lazily on the first TxPDO with
                        // variables and reused for the rest.
                        pdo = tempPdos.FirstOrDefault(p => p.Index == 0x1600);
                        if (pdo == null)
                        {
                            var syncIndex = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers,
                                EcSyncManagerType.EOutputs);
                            pdo = new EcInfoPdo(EcPdoType.EOutput)
                            {
                                Index = 0x1600,
                                Name = filter.Name + "_OUT",
                                Mandatory = true,
                                Fixed = true
                            };
                            // Sync manager and sync unit are assigned only when an output sync
                            // manager is found (index above 0).
                            if (syncIndex > 0)
                            {
                                pdo.Sm = (uint) syncIndex;
                                var unit = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(pdo.Sm.Value);
                                if (unit != null)
                                    pdo.Su = unit;
                            }
                            tempPdos.Add(pdo);
                        }

                        uint bitLength = 0;
                        foreach (var childFilter in pdoFilter.FilterChildrenCollection)
                        {
                            if (childFilter.Name.Equals("Settings")) continue;
                            // Sums widths from each variable's Type ([1]); e.g. one UINT16 and one
                            // UINT32 give 48 bits, which becomes "ARRAY [0..5] OF USINT".
                            switch (Convert.ToUInt32(childFilter.FilterSettings[0].SubEntries[1].Value))
                            {
                                case 0: bitLength += 8;  break; // "Byte";
                                case 1: bitLength += 16; break; // "Word";
                                case 2: bitLength += 32; break; // "DWord";
                                case 3: bitLength += 64; break; // "LWord";
                            }
                        }

                        pdoEntry = new EcInfoPdoEntry
                        {
                            BitLen = bitLength,
                            Name = "CAN TxPDO " + i,
                            Datatype = "ARRAY [0.." + (bitLength / 8 - 1) + "] OF USINT",
                            Index = 0x7000,
                            Subindex = i
                        };
                        pdo.PdoEntries.Add(pdoEntry);
                    }
                    i++;
                }
            }
            // Mirrors the TxPDO loop for RxPDOs, with an input PDO and object 0x6000 and its own
            // subindex count starting from 1.
            if (filter.FilterChildrenCollection[2].FilterChildrenCollection != null)
            {
                i = 1;
                foreach (var pdoFilter in filter.FilterChildrenCollection[2].FilterChildrenCollection)
                {
                    if (pdoFilter.FilterChildrenCollection.Count > 1)
                    {
                        var tempPdos = _slave.Slave.SlaveConfig.Information.InputPdos;
                        pdo = tempPdos.FirstOrDefault(p => p.Index == 0x1A00);
                        if (pdo == null)
                        {
                            var syncIndex = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers,
                                EcSyncManagerType.EInputs);
                            pdo = new EcInfoPdo(EcPdoType.EInput)
                            {
                                Index = 0x1A00,
                                Name = filter.Name + "_IN",
                                Mandatory = true,
                                Fixed = true
                            };
                            if (syncIndex > 0)
                            {
                                pdo.Sm = (uint)syncIndex;
                                var unit = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(pdo.Sm.Value);
                                if (unit != null)
                                    pdo.Su = unit;
                            }
                            tempPdos.Add(pdo);
                        }

                        uint bitLength = 0;
                        foreach (var childFilter in pdoFilter.FilterChildrenCollection)
                        {
                            if (childFilter.Name.Equals("Settings")) continue;
                            switch (Convert.ToUInt32(childFilter.FilterSettings[0].SubEntries[1].Value))
                            {
                                case 0: bitLength += 8;  break; // "Byte";
                                case 1: bitLength += 16; break; // "Word";
                                case 2: bitLength += 32; break; // "DWord";
                                case 3: bitLength += 64; break; // "LWord";
                            }
                        }

                        // With 8 bits or fewer the array is fixed at one element; otherwise it is
                        // bitLength/8 bytes, e.g. 64 bits give [0..7].
                        pdoEntry = new EcInfoPdoEntry
                        {
                            BitLen = bitLength,
                            Name = "CAN RxPDO " + i,
                            Datatype = bitLength > 8
                                ? "ARRAY [0.." + (bitLength / 8 - 1) + "] OF USINT"
                                : "ARRAY [0..0] OF USINT",
                            Index = 0x6000,
                            Subindex = i
                        };
                        pdo.PdoEntries.Add(pdoEntry);
                    }
                    i++;
                }
            }
        }
        
        /// <summary>
        /// Removes the first 0x8006:00 and the first 0x8008:00 command, then adds freshly built
        /// ones for the TxPDO and RxPDO lists; both run at the PS transition with complete access.
        /// </summary>
        private void GenerateCanOpenPdoInitCmds()
        {
            var filter = _slave.FilterData.FilterCollection[0];
            // Remove 0x8006 and 0x8008 if maybe found
            foreach (var tempCmd in _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands)
            {
                if (tempCmd.Index == 0x8006 && tempCmd.SubIndex == 0)
                {
                    _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Remove(tempCmd);
                    break;
                }
            }
            foreach (var tempCmd in _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands)
            {
                if (tempCmd.Index == 0x8008 && tempCmd.SubIndex == 0)
                {
                    _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Remove(tempCmd);
                    break;
                }
            }

            var item8006 = new EcInfoCoeInitCommand
            {
                Fixed = true,
                CompleteAccess = true,
                Ccs = 1,
                Comment = "CAN TxPDO Configuration (8006:00)",
                Index = 0x8006,
                SubIndex = 0x00,
                Transition = new List<EcTransitionType> { EcTransitionType.EPs },
                Data = GetPdoData0X80Xx(filter.FilterChildrenCollection[1].FilterChildrenCollection)
            };
            // The added command is kept only if data exists; the data always starts with a 2-byte
            // count, so an empty PDO list still yields a command with count 0.
            if ((item8006.Data != null) && (item8006.Data.Length > 0))
            {
                _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(item8006);
            }
            var item8008 = new EcInfoCoeInitCommand
            {
                Fixed = true,
                CompleteAccess = true,
                Ccs = 1,
                Comment = "CAN RxPDO Configuration (8008:00)",
                Index = 0x8008,
                SubIndex = 0x00,
                Transition = new List<EcTransitionType> { EcTransitionType.EPs },
                Data = GetPdoData0X80Xx(filter.FilterChildrenCollection[2].FilterChildrenCollection)
            };
            if ((item8008.Data != null) && (item8008.Data.Length > 0))
            {
                _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(item8008);
            }
        }

        /// <summary>
        /// Serializes a PDO list in BinaryWriter's little-endian layout: a UInt16 count of all
        /// PDOs, then one 12-byte record per PDO, so positions line up even for PDOs without
        /// variables.
        /// </summary>
        private byte[] GetPdoData0X80Xx(List<EcEniSlaveXml.Filter> pdoList)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((ushort)pdoList.Count);
                foreach (var pdoFilter in pdoList)
                {
                    // A record is COB-ID (4), transmission type (1), byte length (1), reserved
                    // (2), event time (2) and a zero word (2). For example, COB 0x185, type 255
                    // and one UINT32 give 85 01 00 00 FF 04 00 00 plus the event time and 00 00.
                    if (pdoFilter.FilterChildrenCollection.Count > 1) // no folder "Settings" only 
                    {
                        // These casts unbox the parsed Settings values, so COB Id must hold a
                        // uint, Trans. Type a byte and Event Time a ushort.
                        writer.Write((UInt32)pdoFilter.FilterChildrenCollection[0].FilterSettings[0].SubEntries[0].Value); // COB-ID
                        writer.Write((Byte)pdoFilter.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].Value); // TX-Type
                        var bitLength = 0;
                        foreach (var childFilter in pdoFilter.FilterChildrenCollection)
                        {
                            if (childFilter.Name.Equals("Settings")) continue;
                            switch (Convert.ToUInt32(childFilter.FilterSettings[0].SubEntries[1].Value))
                            {
                                case 0: bitLength += 8;  break; // "Byte";
                                case 1: bitLength += 16; break; // "Word";
                                case 2: bitLength += 32; break; // "DWord";
                                case 3: bitLength += 64; break; // "LWord";
                            }
                        }
                        // Rounds up to whole bytes, e.g. 12 bits would give 2; with the 8/16/32/64
                        // widths the sum is already whole. Convert.ToByte throws once a PDO
                        // exceeds 255 bytes.
                        var byteLength = (bitLength / 8);
                        if ((bitLength % 8) != 0)
                        {
                            // Round up to full bytes
                            byteLength += 1;
                        }
                        writer.Write(Convert.ToByte(byteLength)); // byte length
                        writer.Write((UInt16)0); // reserved
                        writer.Write((UInt16)(pdoFilter.FilterChildrenCollection[0].FilterSettings[0].SubEntries[2].Value)); // event time
                        writer.Write((UInt16)0); // windows time shift
                    }
                    else
                    {
                        // PDOs without variables still take a 12-byte all-zero record, so the
                        // count and the records stay consistent.
                        writer.Write((UInt32)0); // no COB-ID
                        writer.Write((UInt32)0); // no Flags
                        writer.Write((UInt32)0); // no EventTime
                    }
                }
                if (writer.BaseStream.Length == 0)
                    return null;

                return ((MemoryStream)writer.BaseStream).ToArray();
            }
        }
    }
}
