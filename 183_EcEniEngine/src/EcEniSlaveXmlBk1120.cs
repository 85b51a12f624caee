/*
 * Builds the slot, module and process-data configuration for a slave that carries up to 256
 * attached terminals, using a terminal catalog read from an embedded XML resource. Read registers
 * features and adds hidden per-slot dictionary entries 0x1000 to 0x10FF, each holding a Type and a
 * SubType value. ReadSlotModData turns the catalog into selectable modules and pairs each slot
 * with the catalog terminal whose combined type key matches the slot's stored values.
 * ReadAndActivated then rebuilds the CoE init commands and the input and output PDO lists from
 * those pairs. The nested TcTerminalsXml singleton holds the parsed channels, terminals and
 * groups, and its static helpers lay out each terminal's PDOs and pad the totals to 16 bits.
 */
using System;
using EcEniEngine.EniGenerator;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// Acts as the XmlSlave handler for a wrapped EcEniSlaveXml and keeps no state of its own
    /// beyond that reference. ReadAndActivated builds terminal PDOs from SlotModData.Pairs, so
    /// ReadSlotModData has to run first for those PDOs to match the current slot values.
    /// </summary>
    class EcEniSlaveXmlBk1120 : EcEniSlaveXml.XmlSlave
    {
        /// <summary>
        /// The wrapped slave; the methods below change its dictionary, feature set, slot data and
        /// PDO settings in place.
        /// </summary>
        private readonly EcEniSlaveXml _slave;

        public EcEniSlaveXmlBk1120(EcEniSlaveXml slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// Counts as activated only when dictionary entry 0x01, subindex 0x00 holds exactly the
        /// string "1"; a missing entry (null) or any other text, such as "01" or "true", gives
        /// false.
        /// </summary>
        public override bool IsActivated()
        {
            string value = _slave.FindValueByDictionary(0x01, 0x00);
            return value != null && value.Equals("1");
        }

        public override bool Read()
        {
            var tm = TcTerminalsXml.Instance;
            // Reparses the shared catalog when the app's language tag differs from the one last
            // loaded, so the terminal, channel and group names used below come out in that
            // language.
            tm.VerifyLanguageTag(_slave.Slave.Device.AppInstance.LanguageTag);

            // Registers general settings, slot/module assignment and fixed PDOs as the features
            // this slave offers.
            _slave.Features.Add(EcEniSlaveXml.EFeature.EGeneralSettings);
            _slave.Features.Add(EcEniSlaveXml.EFeature.ESlotModuleAssignment);
            _slave.Features.Add(EcEniSlaveXml.EFeature.EFixedPdos);

            /* Since BK1120 does not have an emulated dictionary structure, we simply create one here */
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x1000))
            {
                // This loop only runs when index 0x1000 is absent, so a second Read does not
                // duplicate the table. Entry i gets index 0x1000 + i; for example, i = 255 gives
                // 0x10FF named "Terminal 255". ReadSlotModData later reads the values of these
                // same indices for slot j.
                for (uint i = 0; i < 256; ++i)
                {
                    // Hidden entry, one per possible terminal position, holding two 32-bit
                    // read/write values that both default to "0".
                    var dictonaryEntry = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = 0x1000 + i,
                        Name = string.Format("Terminal {0}", i),
                        Visible = false
                    };

                    // The first sub-entry stores the terminal's catalog Type; together with
                    // SubType it forms the key looked up in ReadSlotModData.
                    dictonaryEntry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictonaryEntry,
                        Name = "Type",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "",
                        Visible = false
                    });

                    // The second sub-entry stores the catalog SubType. With both defaults at "0",
                    // an untouched slot has key 0, which only pairs if the catalog map holds a
                    // terminal with Type 0 and SubType 0.
                    dictonaryEntry.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictonaryEntry,
                        Name = "SubType",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "",
                        Visible = false
                    });

                    _slave.XmlDataItem.Dictionary.Add(dictonaryEntry);
                }
            }

            // Returns true on every path that does not throw, including when the catalog resource
            // could not be opened.
            return true;
        }

        public override void ReadSlotModData()
        {
            // Slot and module lists depend only on the slave type string and the catalog, so they
            // are built once per type and shared through SlaveTypeCache. On a cache hit, only the
            // per-slave pairing further below runs.
            var slotModules = EcEniSlaveXml.SlaveTypeCache.Instance.GetAsSlotModules(_slave.Slave.Type);
            if (slotModules == null)
            {
                var typename = _slave.Slave.Type;
                {
                    List<EcEniSlaveXml.Slot> slotData = new List<EcEniSlaveXml.Slot>();
                    // Builds 256 slots, one per hidden dictionary entry made in Read. Slot u has
                    // Data u and Index 0x1000 + u, and its name is zero-padded to three digits;
                    // for example, u = 7 gives "007: Terminal".
                    for (uint u = 0; u < 256; u++)
                    {
                        EcEniSlaveXml.Slot slot = new EcEniSlaveXml.Slot
                        {
                            Data = u,
                            Index = 0x1000 + u,
                            Name = string.Format("{0:D3}: Terminal", u)
                        };
                        slotData.Add(slot);
                    }

                    // Maps the combined key (Type << 16) | SubType to the module entry offered for
                    // that terminal. The pairing loop below uses it to translate a slot's stored
                    // values back into a catalog entry.
                    Dictionary<uint, EcEniSlaveXml.ModuleEntry> mapModuleEntries = new Dictionary<uint, EcEniSlaveXml.ModuleEntry>();
                    List<EcEniSlaveXml.Module> modules = new List<EcEniSlaveXml.Module>();
                    // Builds one module per catalog group, listing that group's terminals that
                    // pass the filters below. Group.Desc, resolved for the loaded language,
                    // becomes the module's display name.
                    foreach (var group in TcTerminalsXml.Instance.Groups)
                    {
                        var module = new EcEniSlaveXml.Module
                        {
                            Name = group.Desc
                        };

                        List<EcEniSlaveXml.ModuleEntry> moduleEntries = new List<EcEniSlaveXml.ModuleEntry>();
                        foreach (var terminal in TcTerminalsXml.Instance.Terminals)
                        {
                            /* only show terminals appropiate for the given slave type */
                            if (!group.Name.Equals(terminal.GroupName))
                                continue;

                            // Terminals whose subType element carries an OVR attribute are never
                            // offered as modules.
                            if (terminal.SubTypeOvr != null)
                                continue;

                            // Slave types starting with "IL" offer only terminals whose
                            // abbreviation starts with "Ix" or whose group starts with
                            // "fb_3party"; every other slave type offers exactly the remaining
                            // terminals.
                            if (typename.StartsWith("IL"))
                            {
                                if (!terminal.Abbreviation.StartsWith("Ix") &&
                                    !terminal.GroupName.StartsWith("fb_3party"))
                                    continue;
                            }
                            else
                            {
                                if (terminal.Abbreviation.StartsWith("Ix") ||
                                    terminal.GroupName.StartsWith("fb_3party"))
                                    continue;
                            }

                            /* only show terminals with ethernet FieldBus */
                            if (!terminal.FieldBus.Any(f => f.Name.Equals("ethernet")))
                                continue;

                            // Values carries Type and SubType as decimal strings, which
                            // ReadAndActivated parses back with uint.Parse to find the terminal
                            // again.
                            var tEntry = new EcEniSlaveXml.ModuleEntry
                            {
                                Data = terminal,
                                Name = terminal.Name,
                                Values =
                                    new[] {terminal.Type.ToString(), terminal.SubType.ToString()}
                            };
                            moduleEntries.Add(tEntry);

                            // Combined key with Type in the upper 16 bits and SubType in the lower
                            // 16; for example, Type 0x12 and SubType 0x3 give 0x00120003.
                            // Dictionary.Add throws ArgumentException if two offered terminals
                            // share a key, which stops the cache entry from being built.
                            var subTypeCombined = (terminal.Type << 16) | terminal.SubType;
                            mapModuleEntries.Add(subTypeCombined, tEntry);
                        }

                        // A group left with no terminal after filtering gets no module, so empty
                        // groups never appear in the selection.
                        if (moduleEntries.Count != 0)
                        {
                            module.ModuleEntries = moduleEntries.AsReadOnly();
                            modules.Add(module);
                        }
                    }

                    slotModules = new EcEniSlaveXml.SlaveTypeCache.SlotModules
                    {
                        Slots = slotData,
                        Modules = modules,
                        ModuleEntriesToId = mapModuleEntries
                    };

                    // Stored under the type name, so later slaves of the same type reuse these
                    // lists and the key map without rebuilding them.
                    EcEniSlaveXml.SlaveTypeCache.Instance.Set(typename, slotModules);
                }
            }

            // These are read-only wrappers over the cached lists, so this slave cannot change the
            // shared data through SlotModData.
            _slave.SlotModData.Slots = slotModules.Slots.AsReadOnly();
            _slave.SlotModData.Modules = slotModules.Modules.AsReadOnly();

            var pairs = new Dictionary<EcEniSlaveXml.Slot, EcEniSlaveXml.ModuleEntry>();

            // Pairs each slot j with the catalog entry named by the values stored at index 0x1000
            // + j, subindex 0 (Type) and subindex 1 (SubType). A slot is left unpaired if either
            // value is null or empty, or if its key matches no offered terminal. uint.Parse throws
            // FormatException on text that is not a decimal number.
            for (uint j = 0; j < 256; j++)
            {
                // The slot is found by its Data value rather than by list position; if the slot
                // list has no entry for j, that position is skipped.
                var slot = _slave.SlotModData.Slots.FirstOrDefault(s => (uint) s.Data == j);
                if (slot != null)
                {
                    var type = _slave.FindValue(0x1000 + j, 0);
                    if (string.IsNullOrEmpty(type)) continue;

                    var subType = _slave.FindValue(0x1000 + j, 1);
                    if (string.IsNullOrEmpty(subType)) continue;

                    var typei = uint.Parse(type);
                    var subTypei = uint.Parse(subType);
                    // Uses the same key layout as the map built above; for example, stored values
                    // "18" and "3" give (18 << 16) | 3 = 0x00120003.
                    var subTypeCombined = (typei << 16) | subTypei;

                    if (slotModules.ModuleEntriesToId.ContainsKey(subTypeCombined))
                    {
                        pairs.Add(slot, slotModules.ModuleEntriesToId[subTypeCombined]);
                    }
                }
            }

            // Replaces the previous pairing as a whole; ReadAndActivated builds the terminal PDOs
            // from this map.
            _slave.SlotModData.Pairs = pairs;
        }

        /// <summary>
        /// Rebuilds the slave's startup commands and PDO lists. When the activation value reads
        /// "1", earlier CoE init commands are replaced by a fixed set of checks. The PDO lists are
        /// then cleared and regenerated from the dictionary data, plus one set per paired terminal
        /// grouped by BitTerm, and the totals are finally padded to 16 bits.
        /// </summary>
        public override bool ReadAndActivated()
        {
            // Stays 0 when the entry is absent; int.Parse throws FormatException on non-numeric
            // text.
            int count = 0;
            var tmp = _slave.FindValue(0x0001, 0x01);
            if (tmp != null)
            {
                count = int.Parse(tmp);
            }

            var activated = _slave.FindValue(0x0001, 0x01);
            if (activated != null && activated.Equals("1"))
            {
                /* remove old init commands */
                _slave.Slave.SlaveConfig.Settings.CoEInitCommands.Clear();
                // Writes count + 1 commands to object 0x4012, subindexes 1 to count + 1. The first
                // carries {0x60, 0x04}, the last {0x01, 0x82} and every one in between {0x02,
                // 0x82}. For count 3: subindex 1 gets {0x60, 0x04}, subindexes 2 and 3 get {0x02,
                // 0x82}, and subindex 4 gets {0x01, 0x82}. Because i == 0 is tested first, count 0
                // yields a single command with {0x60, 0x04}.
                for (int i = 0; i < count + 1; ++i)
                {
                    var coeInitCommand = new EcInfoCoeInitCommand
                    {
                        Fixed = true, Index = 0x4012, SubIndex = (uint) (i + 1), Ccs = 2
                    };
                    coeInitCommand.Data = i == 0 ? new byte[] {0x60, 0x04} : 
                        i == count ? new[] {(byte) 0x01, (byte) 0x82 } : new [] {(byte)0x02, (byte)0x82 };
                    // The terminal number is zero-padded to three digits; for example, i = 5 gives
                    // "check type of terminal 005".
                    coeInitCommand.Comment = i == 0 ? "check type of slave" : 
                        $"check type of terminal {i:D3}";
                    coeInitCommand.CompleteAccess = false;

                    var cmd = coeInitCommand;
                    // Each of these commands is attached to the EPs transition only.
                    cmd.Transition.Add(EcTransitionType.EPs);
                    _slave.Slave.SlaveConfig.Settings.CoEInitCommands.Add(cmd);

                }

                {
                    // Appended after the per-terminal checks, so it sits last in the list: a write
                    // of {0x04} to subindex 0 of 0x4012 on the same transition.
                    var coeInitCommand = new EcInfoCoeInitCommand
                    {
                        Fixed = true, Index = 0x4012, SubIndex = 0, Ccs = 2
                    };
                    coeInitCommand.Data = new byte[]{ 0x04 };
                    coeInitCommand.Comment = "check terminal count";
                    coeInitCommand.CompleteAccess = false;

                    var cmd = coeInitCommand;
                    cmd.Transition.Add(EcTransitionType.EPs);
                    _slave.Slave.SlaveConfig.Settings.CoEInitCommands.Add(cmd);
                }
            }


            /* remove old pdos */
            _slave.Slave.SlaveConfig.Settings.InputPdos.Clear();
            // Both lists are emptied before GeneratePdos, so the PDOs built from XmlDataItem come
            // first. A terminal PDO index computed later that is not above the last index already
            // in the list is moved past it.
            _slave.Slave.SlaveConfig.Settings.OutputPdos.Clear();

            _slave.GeneratePdos(_slave.XmlDataItem);

            /* sort these pdos */
            var sortedPairs = new SortedDictionary<uint, List<TcTerminalsXml.Terminal>>();

            // Groups paired terminals by BitTerm. SortedDictionary enumerates its keys in
            // ascending order, so terminals with a smaller BitTerm get their PDOs first. Within
            // one BitTerm, terminals follow the order in which Pairs is enumerated.
            foreach (var moduleEntry in _slave.SlotModData.Pairs)
            {
                var type = uint.Parse(moduleEntry.Value.Values[0]);
                var subType = uint.Parse(moduleEntry.Value.Values[1]);
                // Type 0 is never looked up, so slots at the default key produce no PDOs.
                // Otherwise the first catalog terminal with matching Type and SubType is used.
                var terminal = type > 0 ? TcTerminalsXml.Instance.Terminals.FirstOrDefault(t =>
                    t.Type == type && t.SubType == subType) : null;
                if (terminal == null) continue;

                if (!sortedPairs.ContainsKey(terminal.BitTerm))
                {
                    sortedPairs.Add(terminal.BitTerm, new List<TcTerminalsXml.Terminal>());
                }

                sortedPairs[terminal.BitTerm].Add(terminal);
            }

            // Position counter over the sorted terminals, not the slot number. For example, the
            // third terminal after sorting gets idx 2, hence the PDO name "Terminal 3 (...)" and
            // entry index 0x6020 or 0x7020.
            uint idx = 0;

            /* add pdos */
            foreach (var bitTermContent in sortedPairs)
            {
                foreach (TcTerminalsXml.Terminal terminal in bitTermContent.Value)
                {
                    TcTerminalsXml.AddPdosOfTerminal(_slave.Slave, terminal, idx++);
                }
            }

            // Runs after every terminal has been added, so the padding reflects the final input
            // and output totals.
            TcTerminalsXml.AddAlignmentPdos(_slave.Slave);

            return true;
        }

        /// <summary>
        /// Terminal catalog parsed from the embedded resource and shared through Instance. Channels
        /// describe process-data layouts, Terminals point at a channel through their ethernet
        /// fieldbus value, and Groups organise terminals by name. The static helpers turn a
        /// terminal into PDOs on a slave.
        /// </summary>
        private class TcTerminalsXml
        {
            private static TcTerminalsXml _instance;

            /// <summary>
            /// Created on first access; the constructor loads the catalog immediately with language
            /// tag "1033".
            /// </summary>
            public static TcTerminalsXml Instance => _instance ?? (_instance = new TcTerminalsXml());
            public Channel[] Channels { get; private set; }
            public Terminal[] Terminals { get; private set; }
            public Group[] Groups { get; private set; }

            /// <summary>
            /// Language tag of the loaded names. It starts empty, so the constructor's first
            /// VerifyLanguageTag call always parses.
            /// </summary>
            string _languageTag = "";

            private TcTerminalsXml()
            {
                VerifyLanguageTag("1033");
            }

            /// <summary>
            /// Reparses only when the tag changes. The tag is recorded before parsing, so if the
            /// resource is missing or parsing fails, the same tag is not tried again on the next
            /// call.
            /// </summary>
            public void VerifyLanguageTag(string langId)
            {
                if (_languageTag.Equals(langId)) return;
                _languageTag = langId;

                ParseXml();
            }

            private void ParseXml()
            {
                // If the resource cannot be opened, the method returns and Channels, Terminals and
                // Groups keep their earlier arrays, which are null on the very first load.
                Stream instream = DraneZaHelper.GetEmbeddedResourceStream("XmlSlaves",
                    "BK1120-TcTerminals210.xml");
                if (instream == null)
                {
                    return;
                }

                try
                {
                    using (XmlReader reader = XmlReader.Create(instream))
                    {
                        reader.MoveToContent();

                        // Scans every element after the root. Each channels, terminals or groups
                        // section is copied through ReadSubtree into its own XPathDocument so it
                        // can be queried with XPath, and the outer reader then continues after
                        // that section. The sections may come in any order, and a section that
                        // appears twice replaces the earlier result.
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name.Equals("channels"))
                                {
                                    var doc = new XPathDocument(reader.ReadSubtree());
                                    var nav = doc.CreateNavigator();
                                    ParseChannels(nav.SelectSingleNode("channels"));
                                }

                                if (reader.Name.Equals("terminals"))
                                {
                                    var doc = new XPathDocument(reader.ReadSubtree());
                                    var nav = doc.CreateNavigator();
                                    ParseTerminals(nav.SelectSingleNode("terminals"));
                                }

                                if (reader.Name.Equals("groups"))
                                {
                                    var doc = new XPathDocument(reader.ReadSubtree());
                                    var nav = doc.CreateNavigator();
                                    ParseGroups(nav.SelectSingleNode("groups"));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while reading is sent to the internal error log as a failed
                    // assertion with its message; arrays already assigned before the failure keep
                    // their new values.
                    Logger.InternalError.Assert(false, ex.Message);
                }
            }

            /// <summary>
            /// Builds Channels from the channel elements: id, sizes and variables are parsed with
            /// EcXmlUtility helpers, and the name is resolved for the current language tag. A
            /// missing child element leaves its property at the default (0 or null).
            /// </summary>
            private void ParseChannels(XPathNavigator channels)
            {
                List<Channel> channelList = new List<Channel>();

                var channelIt = channels.Select("channel");
                while (channelIt.MoveNext())
                {
                    if (channelIt.Current != null)
                    {
                        Channel channel = new Channel();

                        string valueStr = channelIt.Current.GetAttribute("Ver", "");
                        // Ver comes from an attribute rather than a child element, hence the
                        // string overload here.
                        channel.Ver = EcXmlUtility.ParseHexInt(valueStr);

                        var nav = channelIt.Current.SelectSingleNode("id");
                        if (nav != null)
                        {
                            channel.Id = EcXmlUtility.ParseHexInt(null, nav);
                        }

                        nav = channelIt.Current.SelectSingleNode("name");
                        if (nav != null)
                        {
                            channel.Name = EcXmlUtility.ParseMultiLangText(channelIt.Current, "name", _languageTag);
                        }

                        nav = channelIt.Current.SelectSingleNode("sizeIn");
                        if (nav != null)
                        {
                            channel.SizeIn = EcXmlUtility.ParseHexInt(null, nav);
                        }

                        nav = channelIt.Current.SelectSingleNode("sizeOut");
                        if (nav != null)
                        {
                            channel.SizeOut = EcXmlUtility.ParseHexInt(null, nav);
                        }

                        var channelVariables = new List<ChannelVariable>();

                        nav = channelIt.Current.SelectSingleNode("variables");
                        if (nav != null)
                        {
                            var varIt = nav.Select("variable");
                            while (varIt.MoveNext())
                            {
                                if (varIt.Current != null)
                                {
                                    ChannelVariable channelVariable = new ChannelVariable();

                                    // The Array attribute gives an array variable's element count:
                                    // "0..N" means N + 1 elements and "1..N" means N, so "0..7"
                                    // gives 8 and "1..8" also gives 8. Without the attribute, or
                                    // with text matching neither form, ArraySize stays null and
                                    // AddPdosOfTerminal treats it as 1.
                                    string arraySize = varIt.Current.GetAttribute("Array", "");
                                    if (!string.IsNullOrEmpty(arraySize))
                                    {
                                        if (arraySize.IndexOf("0..") != -1)
                                        {
                                            channelVariable.ArraySize =
                                                EcXmlUtility.ParseHexInt(arraySize.Replace("0..", ""))  + 1;
                                        }

                                        if (arraySize.IndexOf("1..") != -1)
                                        {
                                            channelVariable.ArraySize =
                                                EcXmlUtility.ParseHexInt(arraySize.Replace("1..", ""));
                                        }
                                    }

                                    nav = varIt.Current.SelectSingleNode("name");
                                    if (nav != null)
                                    {
                                        channelVariable.Name =
                                            EcXmlUtility.ParseMultiLangText(varIt.Current, "name", _languageTag);
                                    }

                                    nav = varIt.Current.SelectSingleNode("inOut");
                                    if (nav != null)
                                    {
                                        // An inOut value of 1 marks an output; any other value, or
                                        // a missing element, leaves the variable as an input.
                                        channelVariable.IsOutput = EcXmlUtility.ParseHexInt(null, nav) == 1;
                                    }

                                    nav = varIt.Current.SelectSingleNode("size");
                                    if (nav != null)
                                    {
                                        channelVariable.Size = EcXmlUtility.ParseHexInt(null, nav);
                                    }

                                    // Offs and Size are bit counts: AddPdosOfTerminal compares
                                    // Offs with its running bit length and uses Size as each
                                    // entry's BitLen.
                                    nav = varIt.Current.SelectSingleNode("offs");
                                    if (nav != null)
                                    {
                                        channelVariable.Offs = EcXmlUtility.ParseHexInt(null, nav);
                                    }

                                    nav = varIt.Current.SelectSingleNode("type");
                                    if (nav != null)
                                    {
                                        channelVariable.Type = nav.Value;
                                    }

                                    channelVariables.Add(channelVariable);
                                }
                            }
                        }

                        // Sorted by offset so AddPdosOfTerminal can walk the variables in
                        // ascending order and fill gaps with padding. List.Sort is not stable, so
                        // variables that share an offset may change their relative order.
                        channelVariables.Sort((x, y) => x.Offs.CompareTo(y.Offs));

                        channel.Variables = channelVariables.ToArray();
                        channelList.Add(channel);
                    }
                }

                Channels = channelList.ToArray();
            }

            /// <summary>
            /// Process-data layout used by every terminal whose ethernet fieldbus value equals Id.
            /// SizeIn and SizeOut are the bit sizes that each input or output PDO is padded up to.
            /// </summary>
            public class Channel
            {
                public uint Ver { get; set; }
                public uint Id { get; set; }
                public string Name { get; set; }
                public uint SizeIn { get; set; }
                public uint SizeOut { get; set; }
                public ChannelVariable[] Variables { get; set; }
            }

            /// <summary>
            /// One process-data variable of a channel; a null ArraySize means a single element.
            /// </summary>
            public class ChannelVariable
            {
                public uint? ArraySize { get; set; }
                public string Name { get; set; }
                public bool IsOutput { get; set; }
                public uint Size { get; set; }
                public uint Offs { get; set; }
                public string Type { get; set; }
            }

            /// <summary>
            /// Builds Terminals with the same pattern as ParseChannels: one Terminal per terminal
            /// element, with missing children left at their defaults.
            /// </summary>
            private void ParseTerminals(XPathNavigator terminals)
            {
                List<Terminal> terminalList = new List<Terminal>();

                var terminalIt = terminals.Select("terminal");
                while (terminalIt.MoveNext())
                {
                    if (terminalIt.Current != null)
                    {
                        Terminal terminal = new Terminal();

                        string valueStr = terminalIt.Current.GetAttribute("Ver", "");
                        terminal.Ver = EcXmlUtility.ParseHexInt(valueStr);

                        valueStr = terminalIt.Current.GetAttribute("PB_CFG", "");
                        terminal.PbCfg = valueStr;

                        var nav = terminalIt.Current.SelectSingleNode("type");
                        if (nav != null)
                        {
                            terminal.Type = EcXmlUtility.ParseHexInt(null, nav);
                        }

                        nav = terminalIt.Current.SelectSingleNode("subType");
                        if (nav != null)
                        {
                            terminal.SubType = EcXmlUtility.ParseHexInt(null, nav);
                            // OVR is read from the subType element itself; when it is present,
                            // ReadSlotModData leaves the terminal out of the module list.
                            valueStr = nav.GetAttribute("OVR", "");
                            if (!string.IsNullOrEmpty(valueStr))
                            {
                                terminal.SubTypeOvr = EcXmlUtility.ParseHexInt(valueStr);
                            }
                        }

                        nav = terminalIt.Current.SelectSingleNode("abbreviation");
                        if (nav != null)
                        {
                            terminal.Abbreviation = nav.Value;
                        }

                        nav = terminalIt.Current.SelectSingleNode("name");
                        if (nav != null)
                        {
                            terminal.Name = EcXmlUtility.ParseMultiLangText(terminalIt.Current, "name", _languageTag);
                        }

                        nav = terminalIt.Current.SelectSingleNode("bitTerm");
                        if (nav != null)
                        {
                            terminal.BitTerm = EcXmlUtility.ParseHexInt(null, nav);
                        }

                        nav = terminalIt.Current.SelectSingleNode("group");
                        if (nav != null)
                        {
                            terminal.GroupName = nav.Value;
                        }

                        nav = terminalIt.Current.SelectSingleNode("channelCount");
                        if (nav != null)
                        {
                            terminal.ChannelCount = EcXmlUtility.ParseHexInt(null, nav);
                        }

                        nav = terminalIt.Current.SelectSingleNode("subTypeBC");
                        if (nav != null)
                        {
                            terminal.SubTypeBc = EcXmlUtility.ParseHexInt(null, nav);
                        }

                        nav = terminalIt.Current.SelectSingleNode("groupBC");
                        if (nav != null)
                        {
                            terminal.GroupBc = nav.Value;
                        }

                        nav = terminalIt.Current.SelectSingleNode("channelBC");
                        if (nav != null)
                        {
                            terminal.ChannelBc = EcXmlUtility.ParseHexInt(null, nav);
                        }


                        // Only the ten fieldbus names checked below are recorded, in this fixed
                        // order. FieldBus is an empty array rather than null when the fieldbus
                        // element is missing.
                        var terminalFieldBus = new List<TerminalFieldBusEntry>();

                        nav = terminalIt.Current.SelectSingleNode("fieldbus");
                        if (nav != null)
                        {
                            var fieldbusNav = nav.SelectSingleNode("lightbus");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "lightbus",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            fieldbusNav = nav.SelectSingleNode("profibus");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "profibus",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            fieldbusNav = nav.SelectSingleNode("interbus");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "interbus",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            fieldbusNav = nav.SelectSingleNode("serial");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "serial",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            fieldbusNav = nav.SelectSingleNode("canopen");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "canopen",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            fieldbusNav = nav.SelectSingleNode("devicenet");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "devicenet",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            fieldbusNav = nav.SelectSingleNode("cp-kbus");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "cp-kbus",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            // The ethernet value decides whether ReadSlotModData offers the
                            // terminal at all, and it selects the channel in AddPdosOfTerminal.
                            fieldbusNav = nav.SelectSingleNode("ethernet");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "ethernet",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            fieldbusNav = nav.SelectSingleNode("sercos");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "sercos",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }

                            fieldbusNav = nav.SelectSingleNode("usb");
                            if (fieldbusNav != null)
                            {
                                terminalFieldBus.Add(new TerminalFieldBusEntry
                                {
                                    Name = "usb",
                                    Value = EcXmlUtility.ParseHexInt(null, fieldbusNav)
                                });
                            }
                        }

                        terminal.FieldBus = terminalFieldBus.ToArray();

                        terminalList.Add(terminal);
                    }
                }

                Terminals = terminalList.ToArray();
            }

            /// <summary>
            /// Catalog terminal. Type and SubType together identify it in slot values, BitTerm
            /// orders PDO creation, and ChannelCount sets how many PDOs it gets per direction.
            /// </summary>
            public class Terminal
            {
                public uint Ver { get; set; }
                public string PbCfg { get; set; }
                public uint Type { get; set; }
                public uint SubType { get; set; }
                public uint? SubTypeOvr { get; set; }
                public string Abbreviation { get; set; }
                public string Name { get; set; }
                public uint BitTerm { get; set; }
                public string GroupName { get; set; }
                public uint ChannelCount { get; set; }
                public uint SubTypeBc { get; set; }
                public string GroupBc { get; set; }
                public uint ChannelBc { get; set; }
                public TerminalFieldBusEntry[] FieldBus { get; set; }

                /// <summary>
                /// Returns 0 when there is no ethernet entry; AddPdosOfTerminal then looks for a
                /// channel with Id 0 and adds nothing if none exists.
                /// </summary>
                public uint FieldBusEthernet
                {
                    get
                    {
                        var fr = FieldBus.FirstOrDefault(f => f.Name.Equals("ethernet"));
                        if (fr == null)
                        {
                            return 0;
                        }

                        return fr.Value;
                    }
                }
            }

            public class TerminalFieldBusEntry
            {
                public string Name { get; set; }
                public uint Value { get; set; }
            }

            /// <summary>
            /// Builds Groups. Name links a group to Terminal.GroupName, and Desc, resolved for the
            /// current language, becomes the module name.
            /// </summary>
            private void ParseGroups(XPathNavigator groups)
            {
                List<Group> groupsList = new List<Group>();

                var groupIt = groups.Select("group");
                while (groupIt.MoveNext())
                {
                    if (groupIt.Current != null)
                    {
                        Group group = new Group();

                        string valueStr = groupIt.Current.GetAttribute("Ver", "");
                        group.Ver = EcXmlUtility.ParseHexInt(valueStr);

                        valueStr = groupIt.Current.GetAttribute("Analog", "");
                        group.Analog = EcXmlUtility.ParseBoolean(valueStr);

                        valueStr = groupIt.Current.GetAttribute("Digital", "");
                        group.Digital = valueStr;

                        valueStr = groupIt.Current.GetAttribute("Mapping", "");
                        group.Mapping = valueStr;

                        var nav = groupIt.Current.SelectSingleNode("name");
                        if (nav != null)
                        {
                            group.Name = nav.Value;
                        }

                        nav = groupIt.Current.SelectSingleNode("desc");
                        if (nav != null)
                        {
                            group.Desc = EcXmlUtility.ParseMultiLangText(groupIt.Current, "desc", _languageTag);
                        }

                        nav = groupIt.Current.SelectSingleNode("image");
                        if (nav != null)
                        {
                            group.Image = EcXmlUtility.ParseHexInt(null, nav);
                        }

                        nav = groupIt.Current.SelectSingleNode("groupType");
                        if (nav != null)
                        {
                            group.GroupType = nav.Value;
                        }

                        groupsList.Add(group);
                    }
                }

                Groups = groupsList.ToArray();
            }

            public class Group
            {
                public uint Ver { get; set; }
                public bool Analog { get; set; }
                public string Digital { get; set; }
                public string Mapping { get; set; }
                public string Name { get; set; }
                public string Desc { get; set; }
                public uint Image { get; set; }
                public string GroupType { get; set; }
            }

            /// <summary>
            /// Appends one PDO per channel of the terminal to the input list and, separately, to
            /// the output list, using the channel whose Id matches the terminal's ethernet value.
            /// Without such a channel nothing is added, and a direction with no variables gets no
            /// PDOs.
            /// </summary>
            public static void AddPdosOfTerminal(EcEniSlave slave, Terminal terminal, uint idx)
            {
                var channel = Instance.Channels.FirstOrDefault(c => c.Id == terminal.FieldBusEthernet);
                if (channel == null) return;
                // Index 0 holds the inputs and index 1 the outputs, each keeping the offset order
                // set by ParseChannels; k below walks the same two lists.
                List<ChannelVariable[]> channelVars = new List<ChannelVariable[]>
                {
                    channel.Variables.Where(channelVariable => !channelVariable.IsOutput).ToArray(),
                    channel.Variables.Where(channelVariable => channelVariable.IsOutput).ToArray()
                };

                // Counts channels across both directions of this terminal. With two channels in
                // each direction, a "%d" in the name becomes 1 and 2 for the input PDOs and 3 and
                // 4 for the output PDOs.
                int chanNo = 0;
                for (int k = 0; k < 2; ++k)
                {
                    if (channelVars[k].Length == 0)
                        continue;

                    var pdos = k == 0 ? slave.SlaveConfig.Settings.InputPdos : slave.SlaveConfig.Settings.OutputPdos;
                    for (uint chan = 0; chan < terminal.ChannelCount; ++chan)
                    {
                        // PDO index = base + idx + chan, moved past the last PDO already in the
                        // list when that one has the same or a higher index. For example, idx 0
                        // with 2 channels uses 0x1A00 and 0x1A01, and idx 1 then starts at
                        // 0x1A02.
                        var currentPdoIndex = k == 0 ? 0x1A00 + idx + chan : 0x1600 + idx + chan;
                        if (pdos.Count > 0 && pdos[pdos.Count - 1].Index >= currentPdoIndex)
                            currentPdoIndex = pdos[pdos.Count - 1].Index + 1;
                        // Entry index object for the terminal, 16 apart per position and shared by
                        // all of its channels: idx 2 gives 0x6020 for inputs and 0x7020 for
                        // outputs.
                        var currentSmIndex = k == 0 ? 0x6000 + idx * 16u : 0x7000 + idx * 16u;

                        chanNo++;

                        EcInfoPdo pdo = new EcInfoPdo(k == 0 ? EcPdoType.EInput : EcPdoType.EOutput)
                        {
                            Index = currentPdoIndex,
                            Name = $"Terminal {idx + 1} ({terminal.Abbreviation}).{channel.Name}",
                            Fixed = true,
                            Mandatory = false,
                            Virtual = false
                        };
                        // A "%d" in the channel name is replaced by chanNo; for example, "Terminal
                        // 1 (Ab).Channel %d" with chanNo 2 becomes "Terminal 1 (Ab).Channel 2".
                        if (pdo.Name.IndexOf("%d", StringComparison.Ordinal) != -1)
                        {
                            pdo.Name = string.Format(pdo.Name.Replace("%d", "{0}"), chanNo);
                        }

                        // Only a positive sync manager number is assigned; a result of 0 or less
                        // leaves Sm and Su unset.
                        var nr = EcInfoSyncManager.LookupFirstOf(slave.SlaveConfig.Information.SyncManagers,
                            k == 0 ? EcSyncManagerType.EInputs : EcSyncManagerType.EOutputs);
                        if (nr > 0)
                        {
                            pdo.Sm = (uint) nr;
                            var su = slave.SlaveConfig.Information.GetSyncUnitForSm((uint) pdo.Sm);
                            if (su != null)
                            {
                                pdo.Su = (uint) su;
                            }
                        }

                        // Counts the bits laid out so far in this PDO. A variable whose offset
                        // lies beyond this count first gets an unnamed padding entry for the gap.
                        // For example, an 8-bit variable at offset 0 followed by one at offset 16
                        // gets 8 bits of padding between them. A variable whose offset is below
                        // bitLen gets no padding.
                        uint bitLen = 0;
                        foreach (ChannelVariable channelVariable in channelVars[k])
                        {
                            if (channelVariable.Offs > bitLen)
                            {
                                var diffBits = channelVariable.Offs - bitLen;
                                AddAlignmentPdoEntry(pdo, diffBits);
                                bitLen = bitLen + diffBits;
                            }

                            // Each array element becomes its own entry with Subindex Offs +
                            // element number, so a 3-element array at offset 16 uses subindexes
                            // 16, 17 and 18. A "%d" in the name becomes the 1-based element
                            // number, so element 0 of "Value %d" is "Value 1".
                            ushort subIndex = 0;
                            var arraySize = channelVariable.ArraySize ?? 1;
                            for (uint i = 0; i < arraySize; ++i)
                            {
                                EcInfoPdoEntry pdoEntry = new EcInfoPdoEntry
                                {
                                    Index = currentSmIndex,
                                    Subindex = channelVariable.Offs + subIndex,
                                    Name = string.Format("{0}", channelVariable.Name),
                                    Datatype = channelVariable.Type,
                                    BitLen = channelVariable.Size
                                };
                                if (pdoEntry.Name.IndexOf("%d", StringComparison.Ordinal) != -1)
                                {
                                    pdoEntry.Name = string.Format(pdoEntry.Name.Replace("%d", "{0}"),
                                        subIndex + 1);
                                }

                                pdo.PdoEntries.Add(pdoEntry);
                                ++subIndex;
                                bitLen += channelVariable.Size;
                            }
                        }

                        // Recomputed after adding the entries so the channel-size check below
                        // compares against the real total.
                        pdo.CalcBitLen();

                        // Pads up to the channel's declared bit size; for example, 12 bits of
                        // entries with SizeIn 16 get a 4-bit padding entry. A PDO already at or
                        // above that size is left as it is.
                        var channelBitSize = k == 0 ? channel.SizeIn : channel.SizeOut;
                        if (pdo.BitLen < channelBitSize)
                        {
                            AddAlignmentPdoEntry(pdo, channelBitSize - pdo.BitLen);
                            pdo.CalcBitLen();
                        }

                        pdos.Add(pdo);
                    }
                }
            }

            /// <summary>
            /// Gap entry with index 0, subindex 0, no name and no data type, only a bit length.
            /// BitLen is recalculated straight away so the caller sees the new total.
            /// </summary>
            private static void AddAlignmentPdoEntry(EcInfoPdo pdo, uint bitLen)
            {
                EcInfoPdoEntry pdoEntry = new EcInfoPdoEntry
                {
                    Index = 0,
                    Subindex = 0,
                    BitLen = bitLen,
                    Name = null,
                    Datatype = null,
                    SortingOrder = 0
                };
                pdo.PdoEntries.Add(pdoEntry);
                pdo.CalcBitLen();
            }

            /// <summary>
            /// Standalone PDO holding a single gap entry of bitLen bits. It is appended to the
            /// input or output list according to type, with the sync manager chosen the same way as
            /// in AddPdosOfTerminal.
            /// </summary>
            private static void AddAlignmentPdo(EcEniSlave slave, EcPdoType type, uint idx, string name, uint bitLen)
            {
                var pdos = type == EcPdoType.EInput ? slave.SlaveConfig.Settings.InputPdos : slave.SlaveConfig.Settings.OutputPdos;

                EcInfoPdo pdo = new EcInfoPdo(type)
                {
                    Index = idx,
                    Name = name,
                    Fixed = true,
                    Mandatory = false,
                    Virtual = false
                };

                var nr = EcInfoSyncManager.LookupFirstOf(slave.SlaveConfig.Information.SyncManagers,
                    type == EcPdoType.EInput ? EcSyncManagerType.EInputs : EcSyncManagerType.EOutputs);
                if (nr > 0)
                {
                    pdo.Sm = (uint) nr;
                    var su = slave.SlaveConfig.Information.GetSyncUnitForSm((uint) pdo.Sm);
                    if (su != null)
                    {
                        pdo.Su = (uint) su;
                    }
                }

                EcInfoPdoEntry pdoEntry = new EcInfoPdoEntry
                {
                    Index = 0,
                    Subindex = 0,
                    BitLen = bitLen,
                    Name = null,
                    Datatype = null,
                    SortingOrder = 0
                };
                pdo.PdoEntries.Add(pdoEntry);

                pdos.Add(pdo);
            }

            /// <summary>
            /// Pads each direction's total to a multiple of 16 bits by appending one PDO at 0x1B01
            /// for inputs or 0x1701 for outputs. For example, inputs summing to 36 bits leave 36 %
            /// 16 = 4, so a 12-bit padding PDO is added. An empty list sums to 0 and gets nothing,
            /// so the last-element access below never runs on an empty list.
            /// </summary>
            public static void AddAlignmentPdos(EcEniSlave slave)
            {
                List<List<EcInfoPdo>> pdoLists = new List<List<EcInfoPdo>>
                {
                    slave.SlaveConfig.Settings.InputPdos,
                    slave.SlaveConfig.Settings.OutputPdos
                };

                for (var i = 0; i < 2; ++i)
                {
                    var diffSum = pdoLists[i].Sum(p => p.BitLen) % 16;
                    if (diffSum != 0)
                    {
                        // The new PDO's name is the last PDO's name cut before its final dot, plus
                        // ".Align"; for example, "Terminal 3 (Ab).Channel 1" becomes "Terminal 3
                        // (Ab).Align". A name without a dot is kept whole.
                        var lastPdo = pdoLists[i][pdoLists[i].Count - 1].Name;
                        var name = lastPdo;
                        if (lastPdo.LastIndexOf('.') != -1)
                        {
                            name = lastPdo.Substring(0, lastPdo.LastIndexOf('.'));
                        }

                        AddAlignmentPdo(slave,
                            i == 0 ? EcPdoType.EInput : EcPdoType.EOutput,
                            i == 0 ? 0x1B01u : 0x1701u,
                            name + ".Align",
                            16 - (uint) diffSum);
                    }
                }
            }
        }
    }
}
