/*
 * Builds the configuration of an EL6751 slave on top of a shared EcEniSlaveXml instance. Read
 * clones the original XML data and adds dictionary entries for CANopen modules, TxPDOs, RxPDOs,
 * variables, SDOs and Rx filters, using counts stored in entry 0x1000. ReadFilterData turns those
 * entries and the slave's current values into a filter tree: a root EL6751 node, then one node per
 * module with Settings, TxPDOs, RxPDOs and SDOs children, plus two generated SDOs per PDO.
 * ReadAndActivated uses that tree to rebuild the input and output PDOs and the CoE init commands,
 * packing settings into little-endian byte blocks. Each step reads what the previous one stored on
 * the slave, so Read must run before ReadFilterData, and ReadFilterData before ReadAndActivated.
 */
using System;
using EcEniEngine.EniGenerator;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace EcEniEngine
{
    /// <summary>
    /// Keeps no state of its own apart from the wrapped slave. Every result is written back into
    /// that slave's XmlDataItem, FilterData, PDO lists or init command list, where the next step
    /// picks it up.
    /// </summary>
    internal class EcEniSlaveXmlEl6751 : EcEniSlaveXml.XmlSlave
    {
        /// <summary>
        /// The slave whose data every method reads and replaces. It is shared, so the order in
        /// which Read, ReadFilterData and ReadAndActivated run decides what each one sees.
        /// </summary>
        private readonly EcEniSlaveXml _slave;

        /// <summary>
        /// Only stores the slave. Nothing is read or generated until Read is called.
        /// </summary>
        public EcEniSlaveXmlEl6751(EcEniSlaveXml slave)
            : base()
        {
            _slave = slave;
        }

        public override bool IsActivated()
        {
            // Returns true only when FindValue(1, 0) gives a value equal to "1". A null result or
            // any other value, including "true", gives false.
            var v = _slave.FindValue(1, 0);            
            return v != null && v.Equals("1");
        }

        public override bool Read()
        {
            // Works on a fresh clone of XmlDataItemOrg on every call, so a second Read starts
            // again from the original data instead of stacking generated entries on earlier ones.
            // A null clone returns false before any feature or entry is added.
            _slave.XmlDataItem = (EcEniSlaveXml.XmlData.Item)_slave.XmlDataItemOrg.Clone();
            if (_slave.XmlDataItem == null) return false;

            // Both features are added only after the clone succeeded, and they are added again on
            // every successful Read.
            _slave.Features.Add(EcEniSlaveXml.EFeature.EFilterView);
            _slave.Features.Add(EcEniSlaveXml.EFeature.EFixedPdos);

            // Every count stays 0 when entry 0x1000 or the matching named sub-entry is missing,
            // and the loop for that kind then adds nothing.
            uint nModules = 0;
            uint nTxPdos = 0;
            uint nRxPdos = 0;
            uint nVariables = 0;
            uint nSdos = 0;
            uint nFilters = 0;

            // Each count is looked up by exact, case-sensitive sub-entry name. Convert.ToUInt32 is
            // applied to the stored value, so a value that can't be converted throws and Read
            // stops partway, after the features have already been added.
            var entry = _slave.Entries.FirstOrDefault(s => s.Index == 0x1000);
            if (entry != null)
            {
                var subEntry = entry.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of Modules"));
                if (subEntry != null)
                    nModules = Convert.ToUInt32(subEntry.Value);

                subEntry = entry.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of TxPDOs"));
                if (subEntry != null)
                    nTxPdos = Convert.ToUInt32(subEntry.Value);

                subEntry = entry.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of RxPDOs"));
                if (subEntry != null)
                    nRxPdos = Convert.ToUInt32(subEntry.Value);

                subEntry = entry.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of Variables"));
                if (subEntry != null)
                    nVariables = Convert.ToUInt32(subEntry.Value);

                subEntry = entry.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of SDOs"));
                if (subEntry != null)
                    nSdos = Convert.ToUInt32(subEntry.Value);

                subEntry = entry.SubEntries.FirstOrDefault(ss => ss.Name.Equals("Number of Filter"));
                if (subEntry != null)
                    nFilters = Convert.ToUInt32(subEntry.Value);
            }

            // Generation is skipped when the cloned data already contains 0x1001. The existing
            // module entries are then kept as they are, even if their number differs from the
            // count. Module i gets index 0x1000 + i, so the third module is 0x1003.
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x1001))
            {
                // Runs for i = 1 through nModules, so a count of 0 adds no modules.
                for (uint i = 1; i <= nModules; ++i)
                {
                    // Every generated entry is Visible. ReadFilterData later sets the filter Id to
                    // the index minus 0x1000, so this entry's Id equals i.
                    var dictionary = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (ushort)(0x1000 + i),
                        Name = "CANopen Module Settings",
                        Visible = true
                    };

                    // The order of the sub-entries fixes their positions: 0 Node Id, 1 Guard Time,
                    // 2 Life Time Factor, 3 Use Heartbeat, 4 SDO Timeout, 5 Boot Timeout, 6
                    // Remove, 7 Name. ReadFilterData, GenerateCanOpenPdos and GetData0X80X0 read
                    // them by position, so inserting a sub-entry shifts all of them. Node Id
                    // defaults to the module number, so 0x1002 starts with node id 2.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Node Id",
                        Type = "UINT16",
                        BitSize = 16,
                        Access = "rw",
                        DefaultValue = i.ToString()
                    });

                    // Guard Time is written as sub-entry 1 into the communication parameter block
                    // built by GetData0X80X0.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Guard Time",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "100"
                    });        

                    // Life Time Factor is written right after Guard Time in the 0x80n0 block.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Life Time Factor",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "3"
                    });        

                    // Use Heartbeat is kept in the settings but is not part of the 0x80n0 payload
                    // built by GetData0X80X0.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Use Heartbeat",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "1",
                        Enum = "0 = false; 1 = true"
                    });

                    // SDO Timeout is sub-entry 4. It is written after Life Time Factor in the
                    // 0x80n0 block.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "SDO Timeout",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "2000"
                    });                                

                    // Boot Timeout is sub-entry 5, the last module value GetData0X80X0 writes.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Boot Timeout",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "2000"
                    });                                

                    // A current value other than "0" here makes ReadFilterData drop the module,
                    // and every later generator then skips it.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Remove",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });

                    // A non-empty value replaces the "CANopen Module n" label in ReadFilterData.
                    // That label also becomes the prefix of the _IN and _OUT PDO names.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = ""
                    });                            
                    // Appended at the end of the dictionary. Modules, TxPDOs, RxPDOs, variables,
                    // SDOs and filters are appended in that order, and ReadFilterData depends on
                    // this: it attaches a child only to a parent it has already visited.
                    _slave.XmlDataItem.Dictionary.Add(dictionary);
                }
            }             

            // TxPDO entries use 0x2000 + i. Generation is skipped when 0x2001 already exists.
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x2001))
            {
                for (uint i = 1; i <= nTxPdos; ++i)
                {
                    var dictionary = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (ushort)(0x2000 + i),
                        Name = "PDO Settings",
                        Visible = true
                    };

                    // Sub-entry positions are 0 Module Id, 1 COB Id, 2 Trans. Type, 3 Inhibit
                    // Time, 4 Event Time, 5 Remove, 6 Name, 7 Use own COB-Id. The hidden Module Id
                    // must equal a module's Id (1 for 0x1001) for the PDO to attach. The default 0
                    // matches no module, so such a PDO lands in the no-parent list.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Module Id",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Visible = false                        
                   });

                    // The default 385 is 0x181. When Use own COB-Id is "0", ReadFilterData
                    // overwrites it with 0x180 + node id + 0x100 for each TxPDO already attached
                    // to the same module, which gives 0x181 for the first TxPDO of node 1.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "COB Id",
                        Type = "UINT32",
                        Access = "rw",
                        DefaultValue = "385"
                    });                    

                    // Trans. Type is written as one byte into the 0x80n6 record, and it is copied
                    // into the second generated SDO with a length of 1.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Trans. Type",
                        Type = "BYTE",
                        Access = "rw",
                        DefaultValue = "255"
                    });        

                    // Inhibit Time and the following Event Time are written as UInt16 values,
                    // positions 3 and 4, by GetPdoData0X80Xx.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Inhibit Time",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "0"
                    });                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Event Time",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "0"
                    });                            
                    // Remove is sub-entry 5. A current value other than "0" makes ReadFilterData
                    // skip this PDO.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Remove",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });

                    // A non-empty Name at position 6 replaces the "TxPDO n" label.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = ""
                    });                            

                    // "0" means the COB Id is computed in ReadFilterData. Any other value keeps
                    // the COB Id as entered.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Use own COB-Id",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true",
                    });                    
                    _slave.XmlDataItem.Dictionary.Add(dictionary);
                }
            }

            // RxPDO entries use 0x2500 + i, with the same eight sub-entries. Generation is skipped
            // when 0x2501 already exists.
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x2501))
            {
                for (uint i = 1; i <= nRxPdos; ++i)
                {
                    var dictionary = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (ushort)(0x2500 + i),
                        Name = "PDO Settings",
                        Visible = true
                    };

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Module Id",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Visible = false                        
                   });

                    // The default 513 is 0x201. The computed form 0x200 + node id + 0x100 for each
                    // earlier RxPDO gives 0x201 for the first RxPDO of node 1.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "COB Id",
                        Type = "UINT32",
                        Access = "rw",
                        DefaultValue = "513"
                    });                    

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Trans. Type",
                        Type = "BYTE",
                        Access = "rw",
                        DefaultValue = "255"
                    });        

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Inhibit Time",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "0"
                    });                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Event Time",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "0"
                    });                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Remove",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = ""
                    });                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Use own COB-Id",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true",
                    });                    
                    _slave.XmlDataItem.Dictionary.Add(dictionary);
                }
            }

            // Variable entries use 0x3000 + i. The positions are 0 PDO Id, 1 Type, 2 Remove, 3
            // Name.
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x3001))
            {
                for (uint i = 1; i <= nVariables; ++i)
                {
                    var dictionary = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (ushort)(0x3000 + i),
                        Name = "Variable Settings",
                        Visible = true
                    };

                    // PDO Id must equal a PDO filter Id: n for TxPDO 0x200n, or 0x500 + n for
                    // RxPDO 0x250n. ReadFilterData matches variables to PDOs only by that Id, and
                    // the default 0 matches none.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "PDO Id",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Visible = false                        
                   });

                    // The Type choice 0 to 3 adds 8, 16, 32 or 64 bits to the PDO width in
                    // GenerateCanOpenVarPdos and GetPdoData0X80Xx. Any other value adds no bits.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Type",
                        Type = "UINT8_ENUM",
                        Enum = "0 = BYTE; 1 = UINT16; 2 = UINT32; 3 = UINT64",
                        Access = "rw",
                        DefaultValue = "0"
                    });                                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Remove",
                        Type = "BOOL",
                        Access = "rw",
                        DefaultValue = "0",
                        Enum = "0 = false; 1 = true"
                    });

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = ""
                    });                            
                    _slave.XmlDataItem.Dictionary.Add(dictionary);
                }
            }   
       
            // SDO entries use 0x4000 + i. The positions are 0 Module Id, 1 Index, 2 SubIndex, 3
            // Length, 4 Value, 5 Remove, 6 Name. Positions 0 to 4 match the generated SDOs, so
            // GetSdoData80X3 reads both kinds the same way.
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x4001))
            {
                for (uint i = 1; i <= nSdos; ++i)
                {
                    var dictionary = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (ushort)(0x4000 + i),
                        Name = "SDO Settings",
                        Visible = true
                    };

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Module Id",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Visible = false                        
                   });

                    // Index is written as UInt16 and SubIndex as one byte by GetSdoData80X3, even
                    // though SubIndex is declared UINT16.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Index",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "0"
                    });                                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "SubIndex",
                        Type = "UINT16",
                        Access = "rw",
                        DefaultValue = "0"
                    });                                            

                    // Length 0 to 4 picks how many bytes of Value GetSdoData80X3 writes. Length 0
                    // writes the record header without any value bytes.
                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Length",
                        Type = "UINT8_ENUM",
                        Enum = "0 = 0; 1 = 1; 2 = 2; 3 = 3; 4 = 4",
                        Access = "rw",
                        DefaultValue = "0"
                    });                                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Value",
                        Type = "UINT32",
                        Access = "rw",
                        DefaultValue = "0"
                    });                                                                                

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Remove",
                        Type = "BOOL",
                        Enum = "0 = false; 1 = true",
                        Access = "rw",
                        DefaultValue = "0"
                    });

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Name",
                        Type = "STRING",
                        Access = "rw",
                        DefaultValue = ""
                    });                            
                    _slave.XmlDataItem.Dictionary.Add(dictionary);
                }
            }     
            // Rx filter entries use 0x6000 + i. The positions are 0 Filter Id, 1 Acceptance start,
            // 2 Acceptance end, 3 Remove. GetCanInterfaceFilterData writes start and end as a
            // UInt32 pair.
            if (_slave.XmlDataItem.Dictionary.All(d => d.Index != 0x6001))
            {
                for (uint i = 1; i <= nFilters; ++i)
                {
                    var dictionary = new EcEniSlaveXml.XmlData.DictionaryEntry
                    {
                        Index = (ushort)(0x6000 + i),
                        Name = "Filter settings",
                        Visible = true
                    };

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Filter Id",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0",
                        Visible = false                        
                   });

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Acceptance start",
                        Type = "UINT32",
                        BitSize = 32,                        
                        Access = "rw",
                        DefaultValue = "0"
                    });                                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Acceptance end",
                        Type = "UINT32",
                        BitSize = 32,
                        Access = "rw",
                        DefaultValue = "0"
                    });                                            

                    dictionary.SubEntries.Add(new EcEniSlaveXml.XmlData.DictionarySubEntry
                    {
                        Parent = dictionary,
                        Name = "Remove",
                        Type = "BOOL",
                        Enum = "0 = false; 1 = true",
                        Access = "rw",
                        DefaultValue = "0"
                    });
                    _slave.XmlDataItem.Dictionary.Add(dictionary);
                }
            }                   
            // Returns true even when every count was 0 and nothing was generated.
            return true;
        }

        /// <summary>
        /// Rebuilds FilterData from XmlDataItem in three passes. The first pass handles the root,
        /// entry 0x1000, modules, PDOs and variables, then generated SDOs are added. The second
        /// pass handles SDOs and the third the Rx filters.
        /// </summary>
        public override void ReadFilterData()
        {
            // Holds the top-level nodes. Index 0 must be the root built from 0x0001, and modules
            // follow it. Later code reaches the root as filter1Collection[0] and
            // FilterData.FilterCollection[0].
            var filter1Collection = new List<EcEniSlaveXml.Filter>();
            // Children whose parent Id matches no top-level filter are collected here instead of
            // being dropped. Nothing in this class builds PDOs or init commands from them.
            var filterNoParentCollection = new List<EcEniSlaveXml.Filter>();        

            // Dictionary order matters in this pass: a PDO finds its module, and a variable its
            // PDO, only if the parent entry was visited earlier.
            foreach (var xmlSetting in _slave.XmlDataItem.Dictionary)
            {
                if (xmlSetting.Index == 0x0001)
                {
                    // The root has Id 127 and ReadOnly set. Later methods recognize the root by
                    // ReadOnly, and GenerateAutoSdoForPdo recognizes it by its name.
                    var hFilter1 = new EcEniSlaveXml.Filter
                    {
                        Name = "EL6751",
                        Id = 127,
                        ReadOnly = true
                    };
                    filter1Collection.Add(hFilter1);                        

                    // The root's first child, "Settings", gets entry 0x0001 at FilterSettings[0]
                    // here and entry 0x1000 at FilterSettings[1] below. Later reads of sub-entries
                    // 6, 16, 17, 18 and 19 at FilterSettings[1] therefore refer to entry 0x1000.
                    var hSettings = new EcEniSlaveXml.Filter { Name = "Settings" };
                    hFilter1.FilterChildrenCollection.Add(hSettings);

                    var hEntry = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };
                    foreach (var ss in xmlSetting.SubEntries)
                    {
                        var hSub = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = ss.BitSize,
                            Name = ss.Name,
                            Value = ss.DefaultValue,
                            EcSubEntry = ss,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(ss.Enum),
                            ReadOnly = ss.Access.Equals("ro"),
                            Type = ss.Type,
                            Parent = hEntry
                        };
                        // Value first holds the dictionary default. It is then replaced by the
                        // slave's current value, parsed for this sub-entry's type. ValueAsString
                        // keeps the unparsed text, which the "0" and "1" string tests elsewhere
                        // compare against.
                        var v = _slave.GetValueAsString(ss);
                        hSub.Value = EcEniSlaveXml.ParseValue(ss, v);
                        hSub.ValueAsString = v;

                        hEntry.SubEntries.Add(hSub);
                    }

                    hSettings.FilterSettings.Add(hEntry);
                }

                // Requires the root to exist already, so 0x0001 must come before 0x1000 in the
                // dictionary.
                if (xmlSetting.Index == 0x1000)
                {
                    var hEntry = _slave.Entries.FirstOrDefault(m => m.Index == xmlSetting.Index);
                    // The "Filter" child becomes the root's second child only when sub-entry 16 of
                    // 0x1000 is "1" and sub-entry 19 is "0". The Rx filter pass and
                    // Generate8001Interface use it under the same two conditions. The current
                    // entry must have at least 20 sub-entries.
                    if (hEntry!=null && hEntry.SubEntries[16].ValueAsString.Equals("1") && hEntry.SubEntries[19].ValueAsString.Equals("0"))
                    {
                        var hFilter = new EcEniSlaveXml.Filter
                        {
                            Name = "Filter"
                        };
                          
                        filter1Collection[0].FilterChildrenCollection.Add(hFilter);
                    }                    

                    // Entry 0x1000 is stored under the root's Settings child, at FilterSettings[1]
                    // when 0x0001 came first.
                    var hModuleFilter = filter1Collection[0].FilterChildrenCollection[0];
                    var hModuleEntry = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };

                    foreach (var ss in xmlSetting.SubEntries)
                    {
                        var hSub = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = ss.BitSize,
                            Name = ss.Name,
                            Value = ss.DefaultValue,
                            EcSubEntry = ss,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(ss.Enum),
                            ReadOnly = ss.Access.Equals("ro"),
                            Type = ss.Type,
                            Parent = hModuleEntry,
                            Visible = ss.Visible
                        };
                        var v = _slave.GetValueAsString(ss);
                        hSub.Value = EcEniSlaveXml.ParseValue(ss, v);
                        hSub.ValueAsString = v;

                        hModuleEntry.SubEntries.Add(hSub);
                    }

                    hModuleFilter.FilterSettings.Add(hModuleEntry);
                }

                // A module is skipped only when the slave has a current entry whose Remove value
                // (position 6) isn't "0". A module without a current entry is kept with its
                // dictionary defaults.
                if (xmlSetting.Index > 0x1000 && xmlSetting.Index < 0x2000)
                {
                    var hEntry = _slave.Entries.FirstOrDefault(m => m.Index == xmlSetting.Index);
                    if (hEntry != null && !hEntry.SubEntries[6].ValueAsString.Equals("0"))
                        continue;

                    // The Id is the index minus 0x1000, so 0x1003 becomes "CANopen Module 3" with
                    // Id 3. The Module Id values of PDOs and SDOs are matched against this Id.
                    var hFilter = new EcEniSlaveXml.Filter
                    {                            
                        Name = "CANopen Module " + (xmlSetting.Index - 0x1000),
                        Id = xmlSetting.Index - 0x1000,
                    };
                    filter1Collection.Add(hFilter);

                    
                    var hSettings = new EcEniSlaveXml.Filter { Name = "Settings" };
                    var hTxPdos = new EcEniSlaveXml.Filter { Name = "TxPDOs" };
                    var hRxPdos = new EcEniSlaveXml.Filter { Name = "RxPDOs" };
                    var hSdos = new EcEniSlaveXml.Filter { Name = "SDOs" };

                    // The child order is fixed: 0 Settings, 1 TxPDOs, 2 RxPDOs, 3 SDOs. Every
                    // later method reaches these children by position.
                    hFilter.FilterChildrenCollection.Add(hSettings);
                    hFilter.FilterChildrenCollection.Add(hTxPdos);
                    hFilter.FilterChildrenCollection.Add(hRxPdos);
                    hFilter.FilterChildrenCollection.Add(hSdos);
                    
                    var hModuleEntry = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };
                    foreach (var ss in xmlSetting.SubEntries)
                    {
                        var hSub = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = ss.BitSize,
                            Name = ss.Name,
                            Value = ss.DefaultValue,
                            EcSubEntry = ss,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(ss.Enum),
                            ReadOnly = ss.Access.Equals("ro"),
                            Type = ss.Type,
                            Parent = hModuleEntry,
                            Visible = ss.Visible
                        };
                        var v = _slave.GetValueAsString(ss);
                        hSub.Value = EcEniSlaveXml.ParseValue(ss, v);
                        hSub.ValueAsString = v;

                        hModuleEntry.SubEntries.Add(hSub);
                    }

                    // The Name at position 7 replaces the label when non-empty. It is read from
                    // the slave's current entry, not from the sub-entries just copied.
                    if (hEntry!=null && hEntry.SubEntries[7].Value.ToString()!=string.Empty)
                        hFilter.Name = hEntry.SubEntries[7].Value.ToString();

                    hSettings.FilterSettings.Add(hModuleEntry);
                }

                // TxPDO range 0x2001 to 0x2500. Unlike modules, a TxPDO without a current slave
                // entry is skipped too, as is one whose Remove value (position 5) isn't "0".
                if (xmlSetting.Index > 0x2000 && xmlSetting.Index < 0x2501)
                {
                    var hEntry = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);
                    if (hEntry == null || !hEntry.SubEntries[5].ValueAsString.Equals("0"))
                        continue;

                    // The Id is the index minus 0x2000, so 0x2004 becomes TxPDO 4. ParentId comes
                    // from Module Id at position 0.
                    var hFilter = new EcEniSlaveXml.Filter
                    {                            
                        Id = xmlSetting.Index - 0x2000,
                        ParentId = (uint)hEntry.SubEntries[0].Value,
                    };

                    hFilter.Name = "TxPDO " + hFilter.Id;

                    var hSettings = new EcEniSlaveXml.Filter { Name = "Settings" };                        
                    hFilter.FilterChildrenCollection.Add(hSettings);

                    var hEntryPdo = new EcEniSlaveXml.Entry
                    {
                        Name = xmlSetting.Name,
                        Index = xmlSetting.Index
                    };
                    foreach (var ss in xmlSetting.SubEntries)
                    {
                        var hSub = new EcEniSlaveXml.SubEntry
                        {
                            BitSize = ss.BitSize,
                            Name = ss.Name,
                            Value = ss.DefaultValue,
                            EcSubEntry = ss,
                            EnumValues = EcEniSlaveXml.ReadEnumValue(ss.Enum),
                            ReadOnly = ss.Access.Equals("ro"),
                            Type = ss.Type,
                            Parent = hEntryPdo,
                            Visible = ss.Visible
                        };
                        var v = _slave.GetValueAsString(ss);
                        hSub.Value = EcEniSlaveXml.ParseValue(ss, v);
                        hSub.ValueAsString = v;
                        hEntryPdo.SubEntries.Add(hSub);
                    }

                    // A non-empty Name at position 6 replaces the "TxPDO n" label.
                    if (hEntry.SubEntries[6].Value.ToString() != string.Empty)
                        hFilter.Name = hEntry.SubEntries[6].Value.ToString();

                    hSettings.FilterSettings.Add(hEntryPdo);

                    // Only top-level filters are searched, so Module Id must equal a module's Id
                    // for the PDO to attach.
                    var hModuleFilter = filter1Collection.FirstOrDefault(m => m.Id == hFilter.ParentId);

                    if (hModuleFilter != null)
                    {
                        // When Use own COB-Id (position 7) is "0", the COB Id in the copied
                        // Settings entry becomes 0x180 + node id + 0x100 × the number of TxPDOs
                        // already attached. Example: node id 5 with one TxPDO already attached
                        // gives 0x180 + 5 + 0x100 = 0x285 (645). The count is taken before this
                        // PDO is added, so the Nth TxPDO in dictionary order gets the offset (N −
                        // 1) × 0x100.
                        if (hEntry.SubEntries[7].ValueAsString.Equals("0"))  //Assignment Mode
                        {                           
                            hSettings.FilterSettings[0].SubEntries[1].Value = 0x180u + (ushort)hModuleFilter.FilterChildrenCollection[0].FilterSettings[0].SubEntries[0].Value +
                                (uint)(hModuleFilter.FilterChildrenCollection[1].FilterChildrenCollection.Count * 0x100);

                            // ValueAsString is refreshed as decimal text so it matches the
                            // computed Value.
                            hSettings.FilterSettings[0].SubEntries[1].ValueAsString = hSettings.FilterSettings[0].SubEntries[1].Value.ToString();
                        }

                        // The PDO is appended under the module's TxPDOs child, so its position
                        // there follows dictionary order. GenerateCanOpenVarPdos uses that
                        // position + 1 as the subindex, and GenerateAutoSdoForPdo uses it as the
                        // offset from 0x1800.
                        hModuleFilter.FilterChildrenCollection[1].FilterChildrenCollection.Add(hFilter);
                    }
                    else
                    {
                        // A PDO whose module is missing or was removed is kept in the no-parent
                        // list.
                        filterNoParentCollection.Add(hFilter);
                    }
                }

                // RxPDO range 0x2501 to 0x2FFF. The Id is the index minus 0x2000, so 0x2501 gets
                // Id 0x501 but is named "RxPDO 1". These Ids never collide with TxPDO Ids 1 to
                // 0x500 when variables look up their PDO Id.
                if (xmlSetting.Index > 0x2500 && xmlSetting.Index < 0x3000)
                {
                    var hEntry = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);
                    // An RxPDO without a current entry, or with a Remove value other than "0", is
                    // left out.
                    if (hEntry != null && hEntry.SubEntries[5].ValueAsString.Equals("0"))
                    {
                        var hFilter = new EcEniSlaveXml.Filter
                        {
                            Id = xmlSetting.Index - 0x2000,
                            ParentId = (uint)hEntry.SubEntries[0].Value,
                        };
                        hFilter.Name = "RxPDO " + (hFilter.Id - 0x500);

                        var hSettings = new EcEniSlaveXml.Filter { Name = "Settings" };
                        hFilter.FilterChildrenCollection.Add(hSettings);

                        var hEntryPdo = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };
                        foreach (var ss in xmlSetting.SubEntries)
                        {
                            var hSub = new EcEniSlaveXml.SubEntry
                            {
                                BitSize = ss.BitSize,
                                Name = ss.Name,
                                Value = ss.DefaultValue,
                                EcSubEntry = ss,
                                EnumValues = EcEniSlaveXml.ReadEnumValue(ss.Enum),
                                ReadOnly = ss.Access.Equals("ro"),
                                Type = ss.Type,
                                Parent = hEntryPdo,
                                Visible = ss.Visible
                            };
                            var v = _slave.GetValueAsString(ss);
                            hSub.Value = EcEniSlaveXml.ParseValue(ss, v);
                            hSub.ValueAsString = v;
                            hEntryPdo.SubEntries.Add(hSub);
                        }

                        // A non-empty Name at position 6 replaces the "RxPDO n" label.
                        if (hEntry.SubEntries[6].Value.ToString() != string.Empty)
                            hFilter.Name = hEntry.SubEntries[6].Value.ToString();

                        hSettings.FilterSettings.Add(hEntryPdo);

                        var hModuleFilter = filter1Collection.FirstOrDefault(m => m.Id == hFilter.ParentId);

                        if (hModuleFilter != null)
                        {
                            // With Use own COB-Id "0", the COB Id becomes 0x200 + node id + 0x100
                            // × the RxPDOs already attached. For node 2, the first RxPDO gets
                            // 0x202 and the second 0x302.
                            if (hEntry.SubEntries[7].ValueAsString.Equals("0"))  //Assignment Mode
                            {
                                hSettings.FilterSettings[0].SubEntries[1].Value = 0x200u + (ushort)hModuleFilter.FilterChildrenCollection[0].FilterSettings[0].SubEntries[0].Value +
                                    (uint)(hModuleFilter.FilterChildrenCollection[2].FilterChildrenCollection.Count * 0x100);

                                hSettings.FilterSettings[0].SubEntries[1].ValueAsString = hSettings.FilterSettings[0].SubEntries[1].Value.ToString();                           
                            }

                            // The PDO is appended under the module's RxPDOs child. Its position
                            // there becomes the subindex and the 0x1400 offset used later.
                            hModuleFilter.FilterChildrenCollection[2].FilterChildrenCollection.Add(hFilter);

                        }
                        else
                        {
                            filterNoParentCollection.Add(hFilter);
                        }
                    }
                }

                // Variable range 0x3001 to 0x3FFF. A variable is kept only when a current entry
                // exists and its Remove value (position 2) is "0". The Name comes from position 3.
                if (xmlSetting.Index > 0x3000 && xmlSetting.Index < 0x4000)
                {
                    var hEntry = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);
                    if (hEntry != null && hEntry.SubEntries[2].ValueAsString.Equals("0"))
                    {
                        var hFilter = new EcEniSlaveXml.Filter
                        {
                            Id = xmlSetting.Index - 0x3000,
                            ParentId = (uint)hEntry.SubEntries[0].Value,
                        };
                        // The Id is the index minus 0x3000, so 0x3002 becomes "Variable 2".
                        // ParentId is the PDO Id at position 0.
                        hFilter.Name = "Variable " + hFilter.Id;

                        var hEntryPdo = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };
                        foreach (var ss in xmlSetting.SubEntries)
                        {
                            var hSub = new EcEniSlaveXml.SubEntry
                            {
                                BitSize = ss.BitSize,
                                Name = ss.Name,
                                Value = ss.DefaultValue,
                                EcSubEntry = ss,
                                EnumValues = EcEniSlaveXml.ReadEnumValue(ss.Enum),
                                ReadOnly = ss.Access.Equals("ro"),
                                Type = ss.Type,
                                Parent = hEntryPdo,
                                Visible = ss.Visible
                            };
                            var v = _slave.GetValueAsString(ss);
                            hSub.Value = EcEniSlaveXml.ParseValue(ss, v);
                            hSub.ValueAsString = v;
                            hEntryPdo.SubEntries.Add(hSub);
                        }

                        if (hEntry.SubEntries[3].Value.ToString() != string.Empty)
                            hFilter.Name = hEntry.SubEntries[3].Value.ToString();

                        // The entry goes straight into the variable's own FilterSettings, with no
                        // Settings child. That is where GenerateCanOpenVarPdos reads the Type at
                        // FilterSettings[0].SubEntries[1].
                        hFilter.FilterSettings.Add(hEntryPdo);

                        // Checks each top-level node with at least two children: first child 1 (a
                        // module's TxPDOs), then child 2 (its RxPDOs). The first PDO whose Id
                        // equals the PDO Id takes the variable, and the search stops. PDO Ids come
                        // from unique dictionary indices, so at most one PDO can match.
                        var isAdded = false;
                        foreach (var hNode in filter1Collection)
                        {
                            if (hNode.FilterChildrenCollection.Count >= 2 && hNode.FilterChildrenCollection[1].FilterChildrenCollection != null)
                            {
                                foreach (var hFilter1 in hNode.FilterChildrenCollection[1].FilterChildrenCollection)
                                {
                                    if (hFilter1.Id == hFilter.ParentId)
                                    {
                                        // The variable becomes another child after the PDO's
                                        // Settings. That is why later code treats a PDO child
                                        // count above 1 as "has variables".
                                        hFilter1.FilterChildrenCollection.Add(hFilter);
                                        isAdded = true;
                                        break;
                                    }
                                }

                                if (hNode.FilterChildrenCollection.Count > 2)
                                foreach (var hNode2 in hNode.FilterChildrenCollection[2].FilterChildrenCollection)
                                {
                                    if (hNode2.Id == hFilter.ParentId)
                                    {
                                        hNode2.FilterChildrenCollection.Add(hFilter);
                                        isAdded = true;
                                        break;
                                    }
                                }
                                if (isAdded)
                                    break;
                            }
                        }

                        // A variable whose PDO Id matched nothing goes to the no-parent list.
                        if (!isAdded)
                            filterNoParentCollection.Add(hFilter);
                    }
                }            
            }

            // Generated SDOs are added after all PDOs are attached and before user SDOs are read
            // in the next pass. In each module's SDOs child, the generated ones therefore come
            // first, and GetSdoData80X3 writes them first.
            GenerateAutoSdoForPdo(filter1Collection);

            foreach (var xmlSetting in _slave.XmlDataItem.Dictionary)
            {
                // Second pass, SDO range 0x4001 to 0x5FFF. An SDO is kept only with a current
                // entry whose Remove value (position 5) is "0".
                if (xmlSetting.Index > 0x4000 && xmlSetting.Index < 0x6000)
                {
                    var hEntry = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);
                    if (hEntry != null && hEntry.SubEntries[5].ValueAsString.Equals("0"))
                    {
                        // The Id is the index minus 0x4000, so 0x4003 becomes "SDO 3". ParentId is
                        // the Module Id at position 0.
                        var hFilter = new EcEniSlaveXml.Filter
                        {
                            Id = xmlSetting.Index - 0x4000,
                            ParentId = (uint)hEntry.SubEntries[0].Value,
                        };
                        hFilter.Name = "SDO " + hFilter.Id;

                        var hSettings = new EcEniSlaveXml.Filter { Name = "Settings" };
                        hFilter.FilterChildrenCollection.Add(hSettings);

                        var hEntrySdo = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };
                        foreach (var ss in xmlSetting.SubEntries)
                        {
                            var hSub = new EcEniSlaveXml.SubEntry
                            {
                                BitSize = ss.BitSize,
                                Name = ss.Name,
                                Value = ss.DefaultValue,
                                EcSubEntry = ss,
                                EnumValues = EcEniSlaveXml.ReadEnumValue(ss.Enum),
                                ReadOnly = ss.Access.Equals("ro"),
                                Type = ss.Type,
                                Parent = hEntrySdo,
                                Visible = ss.Visible
                            };
                            var v = _slave.GetValueAsString(ss);
                            hSub.Value = EcEniSlaveXml.ParseValue(ss, v);
                            hSub.ValueAsString = v;
                            hEntrySdo.SubEntries.Add(hSub);
                        }

                        // A non-empty Name at position 6 replaces the "SDO n" label.
                        if (hEntry.SubEntries[6].Value.ToString() != string.Empty)
                            hFilter.Name = hEntry.SubEntries[6].Value.ToString();

                        hSettings.FilterSettings.Add(hEntrySdo);

                        var hModuleFilter = filter1Collection.FirstOrDefault(m => m.Id == hFilter.ParentId);
                        if (hModuleFilter != null)
                        {
                            // The SDO is appended to the module's SDOs child, after the generated
                            // SDOs.
                            hModuleFilter.FilterChildrenCollection[3].FilterChildrenCollection.Add(hFilter);
                        }
                        else
                        {
                            filterNoParentCollection.Add(hFilter);
                        }
                    }
                }
            }

            // Third pass, for the Rx filter entries 0x6001 to 0x6FFF.
            foreach (var xmlSetting in _slave.XmlDataItem.Dictionary)
            {
                if (xmlSetting.Index > 0x6000 && xmlSetting.Index < 0x7000)
                {
                    var hModule = _slave.Entries.FirstOrDefault(m => m.Index == 0x1000);                   
                    // break, not continue: when sub-entry 16 of 0x1000 isn't "1", or sub-entry 19
                    // isn't "0", the first filter entry ends the whole pass and no filter is
                    // added. These are the same conditions under which the root got its "Filter"
                    // child.
                    if (hModule ==null || !hModule.SubEntries[16].ValueAsString.Equals("1"))
                        break;

                    if (!hModule.SubEntries[19].ValueAsString.Equals("0"))
                        break;

                    var hEntry = _slave.Entries.FirstOrDefault(s => s.Index == xmlSetting.Index);
                    // A filter is kept only with a current entry whose Remove value (position 3)
                    // is "0". Module Id at position 0 is copied into ParentId but not used to
                    // place the filter.
                    if (hEntry != null && hEntry.SubEntries[3].ValueAsString.Equals("0"))
                    {
                        var hFilter = new EcEniSlaveXml.Filter
                        {
                            Id = xmlSetting.Index - 0x6000,
                            ParentId = (uint)hEntry.SubEntries[0].Value,
                        };                        
                        hFilter.Name = "Filter " + hFilter.Id;

                        var hSettings = new EcEniSlaveXml.Filter { Name = "Settings" };
                        hFilter.FilterChildrenCollection.Add(hSettings);

                        var hEntrySdo = new EcEniSlaveXml.Entry
                        {
                            Name = xmlSetting.Name,
                            Index = xmlSetting.Index
                        };
                        foreach (var ss in xmlSetting.SubEntries)
                        {
                            var hSub = new EcEniSlaveXml.SubEntry
                            {
                                BitSize = ss.BitSize,
                                Name = ss.Name,
                                Value = ss.DefaultValue,
                                EcSubEntry = ss,
                                EnumValues = EcEniSlaveXml.ReadEnumValue(ss.Enum),
                                ReadOnly = ss.Access.Equals("ro"),
                                Type = ss.Type,
                                Parent = hEntrySdo,
                                Visible = ss.Visible
                            };
                            var v = _slave.GetValueAsString(ss);
                            hSub.Value = EcEniSlaveXml.ParseValue(ss, v);
                            hSub.ValueAsString = v;
                            hEntrySdo.SubEntries.Add(hSub);
                        }
                        hSettings.FilterSettings.Add(hEntrySdo);
                        // Every filter goes under the root's second child, "Filter", regardless of
                        // ParentId.
                        filter1Collection[0].FilterChildrenCollection[1].FilterChildrenCollection.Add(hFilter);               
                    }
                }
            }
            

            // The tree is published to the slave only here. ReadAndActivated and everything it
            // calls read FilterCollection, with the root at index 0.
            _slave.FilterData.FilterCollection = filter1Collection;
            _slave.FilterData.NoParentCollection = filterNoParentCollection;
        }

        /// <summary>
        /// Needs the FilterData built by ReadFilterData. Every index into FilterCollection[0]
        /// assumes the root came from dictionary entry 0x0001.
        /// </summary>
        public override bool ReadAndActivated()
        {
            // Both PDO lists are emptied first so each call rebuilds them. The per-module PDOs
            // 0x1A00+ and 0x1600+ are added first, then 0x1AA2 and 0x1AA3, then whatever the slave
            // generates from XmlDataItem.
            _slave.Slave.SlaveConfig.Information.InputPdos.Clear();
            _slave.Slave.SlaveConfig.Information.OutputPdos.Clear();

            GenerateCanOpenVarPdos();
            GenerateCanOpenPdos();
            _slave.GeneratePdos(_slave.XmlDataItem);

            // Init commands are rebuilt from scratch: all are removed, the generic ones are
            // regenerated from the XML data, and then the EL6751 blocks 0x80n0/0x8001,
            // 0x80n6/0x80n8 and 0x80n3 are appended in that order.
            _slave.RemoveAllInitCommands();
            _slave.GenerateInitCommands(_slave.XmlDataItem);
            GenerateCanOpen80X0InitCmds();
            GenerateCanOpenPdoInitCmds();
            GenerateSdoInitCmds();

            // Runs after every init command exists, so it works on the complete list.
            RemoveCanInterfaceInitCmds();

            // Always returns true. Failures show up only as exceptions from the steps above.
            return true;
        }

        private void RemoveCanInterfaceInitCmds()
        {
            // A count of 1 means only the root is in the tree, so no CANopen module survived
            // ReadFilterData. If the interface is also enabled (sub-entry 16 of 0x1000 is "1"),
            // RemoveInitCommandsForInterface is called for 0x1C32 and for 0x1C33.
            if (_slave.FilterData.FilterCollection.Count == 1)
            {
                if (_slave.FilterData.FilterCollection[0].FilterChildrenCollection[0].FilterSettings[1].SubEntries[16].ValueAsString.Equals("1"))
                {
                    _slave.RemoveInitCommandsForInterface(0x1C32, 2);
                    _slave.RemoveInitCommandsForInterface(0x1C33, 3);
                }
            }
        }

        /// <summary>
        /// For each module, each TxPDO and then each RxPDO gets two read-only "Generated SDO"
        /// filters appended to the SDOs child. The first writes the COB Id (4 bytes) to subindex 1
        /// of 0x1800 + n for a TxPDO or 0x1400 + n for an RxPDO. The second writes Trans. Type (1
        /// byte) to subindex 2, where n is the PDO's 0-based position in its list.
        /// </summary>
        private void GenerateAutoSdoForPdo(IEnumerable<EcEniSlaveXml.Filter> filter1Collection)
        {
            // sdoId counts across all modules and becomes both the filter Id and the entry index
            // 0x5000 + sdoId. Example: a first module with two TxPDOs and one RxPDO uses 0 to 5,
            // and the next module starts at 6.
            var sdoId = 0u;
            foreach (var hModule in filter1Collection)
            {
                // The PDO counters reset for each module, so every module's first TxPDO maps to
                // 0x1800 and its first RxPDO to 0x1400.
                var txPDOId = 0u;
                var rxPDOId = 0u;

                // The root is skipped by name. A module whose Name sub-entry was set to "EL6751"
                // matches the same test.
                if (hModule.Name=="EL6751")
                    continue;

                // Every TxPDO counts here, whether or not it has variables.
                foreach (var hPDO in hModule.FilterChildrenCollection[1].FilterChildrenCollection)
                {
                    var hFilter1 = new EcEniSlaveXml.Filter
                    {
                        Id = sdoId,
                        ParentId = hModule.Id,
                        Name = "Generated SDO",
                        ReadOnly = true
                    };
                    var hSettings = new EcEniSlaveXml.Filter { Name = "Settings" };
                    hFilter1.FilterChildrenCollection.Add(hSettings);

                    var hEntry = new EcEniSlaveXml.Entry
                    {
                        Name = "Generated SDO Setting",
                        Index = (ushort)(0x5000 + sdoId)
                    };
                    // The sub-entry order Module Id, Index, SubIndex, Length, Value, Remove
                    // matches SDO dictionary positions 0 to 5, so GetSdoData80X3 reads positions 1
                    // to 4 the same way for both kinds.
                    var hSub = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Module Id",
                        Value = hModule.Id,
                        ReadOnly = true,
                        Type = "UINT32",
                        Parent = hEntry
                    };

                    var hSub2 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Index",
                        Value = (ushort)(0x1800 + txPDOId),
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub2.ValueAsString = hSub2.Value.ToString();

                    var hSub3 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "SubIndex",
                        Value = (ushort)1,
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub3.ValueAsString = hSub3.Value.ToString();

                    var hSub4 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Length",
                        Value = (ushort)4,
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub4.ValueAsString = hSub4.Value.ToString();

                    // Value is copied from sub-entry 1 (COB Id) of the PDO's Settings entry, after
                    // any computation in ReadFilterData. With Length 4, it is written as a UInt32.
                    var hSub5 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Value",
                        Value = hPDO.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].Value,
                        ReadOnly = true,
                        Type = "UINT32",
                        Parent = hEntry
                    };
                    hSub5.ValueAsString = hSub5.Value.ToString();

                    var hSub6 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Remove",
                        Value = 0,
                        ReadOnly = true,
                        Type = "BOOL",
                        Parent = hEntry
                    };
                    hSub6.ValueAsString = hSub6.Value.ToString();

                    hEntry.SubEntries.Add(hSub);
                    hEntry.SubEntries.Add(hSub2);
                    hEntry.SubEntries.Add(hSub3);
                    hEntry.SubEntries.Add(hSub4);
                    hEntry.SubEntries.Add(hSub5);
                    hEntry.SubEntries.Add(hSub6);

                    hSettings.FilterSettings.Add(hEntry);

                    // The generated SDO goes into the module's SDOs child, position 3.
                    hModule.FilterChildrenCollection[3].FilterChildrenCollection.Add(hFilter1);

                    // sdoId advances between the two SDOs of a pair, so the second one gets the
                    // next Id and entry index.
                    ++sdoId;

                    var hFilter1_1 = new EcEniSlaveXml.Filter
                    {
                        Id = sdoId,
                        ParentId = hModule.Id,
                        Name = "Generated SDO",
                        ReadOnly = true
                    };
                    var hSettings1_1 = new EcEniSlaveXml.Filter { Name = "Settings" };
                    hFilter1_1.FilterChildrenCollection.Add(hSettings1_1);

                    var hEntry1_1 = new EcEniSlaveXml.Entry
                    {
                        Name = "Generated SDO Setting",
                        Index = (ushort)(0x5000 + sdoId)
                    };
                    var hSub1_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Module Id",
                        Value = hModule.Id,
                        ReadOnly = true,
                        Type = "UINT32",
                        Parent = hEntry
                    };

                    var hSub2_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Index",
                        Value = (ushort)(0x1800 + txPDOId),
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub2_1.ValueAsString = hSub2_1.Value.ToString();

                    var hSub3_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "SubIndex",
                        Value = (ushort)2,
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub3_1.ValueAsString = hSub3_1.Value.ToString();

                    var hSub4_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Length",
                        Value = (ushort)1,
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub4_1.ValueAsString = hSub4_1.Value.ToString();

                    // Value is copied from sub-entry 2 (Trans. Type). Length 1 makes
                    // GetSdoData80X3 write it as a single byte.
                    var hSub5_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Value",
                        Value = hPDO.FilterChildrenCollection[0].FilterSettings[0].SubEntries[2].Value,
                        ReadOnly = true,
                        Type = "UINT32",
                        Parent = hEntry
                    };
                    hSub5_1.ValueAsString = hSub5_1.Value.ToString();

                    var hSub6_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Remove",
                        Value = 0,
                        ReadOnly = true,
                        Type = "BOOL",
                        Parent = hEntry1_1
                    };
                    hSub6.ValueAsString = hSub6.Value.ToString();

                    hEntry1_1.SubEntries.Add(hSub1_1);
                    hEntry1_1.SubEntries.Add(hSub2_1);
                    hEntry1_1.SubEntries.Add(hSub3_1);
                    hEntry1_1.SubEntries.Add(hSub4_1);
                    hEntry1_1.SubEntries.Add(hSub5_1);
                    hEntry1_1.SubEntries.Add(hSub6_1);

                    hSettings1_1.FilterSettings.Add(hEntry1_1);

                    // The second SDO of the pair follows the first in the SDOs child, so both are
                    // written next to each other in the 0x80n3 data.
                    hModule.FilterChildrenCollection[3].FilterChildrenCollection.Add(hFilter1_1);

                    ++sdoId;
                    // txPDOId advances once per PDO, so the pair for the second TxPDO targets
                    // 0x1801.
                    ++txPDOId;
                }

                // RxPDOs follow the same pattern with base 0x1400. sdoId keeps counting from where
                // the TxPDOs stopped.
                foreach (var hPDO in hModule.FilterChildrenCollection[2].FilterChildrenCollection)
                {
                    var hFilter1 = new EcEniSlaveXml.Filter
                    {
                        Id = sdoId,
                        ParentId = hModule.Id,
                        Name = "Generated SDO",
                        ReadOnly = true
                    };
                    var hSettings = new EcEniSlaveXml.Filter { Name = "Settings" };
                    hFilter1.FilterChildrenCollection.Add(hSettings);

                    var hEntry = new EcEniSlaveXml.Entry
                    {
                        Name = "Generated SDO Setting",
                        Index = (ushort)(0x5000 + sdoId)
                    };
                    var hSub = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Module Id",
                        Value = hModule.Id,
                        ReadOnly = true,
                        Type = "UINT32",
                        Parent = hEntry
                    };

                    // For example, the third RxPDO of a module targets 0x1402.
                    var hSub2 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Index",
                        Value = (ushort)(0x1400 + rxPDOId),
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub2.ValueAsString = hSub2.Value.ToString();

                    var hSub3 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "SubIndex",
                        Value = (ushort)1,
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub3.ValueAsString = hSub3.Value.ToString();

                    var hSub4 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Length",
                        Value = (ushort)4,
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub4.ValueAsString = hSub4.Value.ToString();

                    var hSub5 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Value",
                        Value = hPDO.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].Value,
                        ReadOnly = true,
                        Type = "UINT32",
                        Parent = hEntry
                    };
                    hSub5.ValueAsString = hSub5.Value.ToString();

                    var hSub6 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Remove",
                        Value = 0,
                        ReadOnly = true,
                        Type = "BOOL",
                        Parent = hEntry
                    };
                    hSub6.ValueAsString = hSub6.Value.ToString();

                    hEntry.SubEntries.Add(hSub);
                    hEntry.SubEntries.Add(hSub2);
                    hEntry.SubEntries.Add(hSub3);
                    hEntry.SubEntries.Add(hSub4);
                    hEntry.SubEntries.Add(hSub5);
                    hEntry.SubEntries.Add(hSub6);

                    hSettings.FilterSettings.Add(hEntry);

                    hModule.FilterChildrenCollection[3].FilterChildrenCollection.Add(hFilter1);

                    ++sdoId;

                    var hFilter1_1 = new EcEniSlaveXml.Filter
                    {
                        Id = sdoId,
                        ParentId = hModule.Id,
                        Name = "Generated SDO",
                        ReadOnly = true
                    };
                    var hSettings1_1 = new EcEniSlaveXml.Filter { Name = "Settings" };
                    hFilter1_1.FilterChildrenCollection.Add(hSettings1_1);

                    var hEntry1_1 = new EcEniSlaveXml.Entry
                    {
                        Name = "Generated SDO Setting",
                        Index = (ushort)(0x5000 + sdoId)
                    };
                    var hSub1_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Module Id",
                        Value = hModule.Id,
                        ReadOnly = true,
                        Type = "UINT32",
                        Parent = hEntry
                    };

                    var hSub2_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Index",
                        Value = (ushort)(0x1400 + rxPDOId),
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub2_1.ValueAsString = hSub2_1.Value.ToString();

                    var hSub3_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "SubIndex",
                        Value = (ushort)2,
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub3_1.ValueAsString = hSub3_1.Value.ToString();

                    var hSub4_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Length",
                        Value = (ushort)1,
                        ReadOnly = true,
                        Type = "UINT16",
                        Parent = hEntry
                    };
                    hSub4_1.ValueAsString = hSub4_1.Value.ToString();

                    var hSub5_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Value",
                        Value = hPDO.FilterChildrenCollection[0].FilterSettings[0].SubEntries[2].Value,
                        ReadOnly = true,
                        Type = "UINT32",
                        Parent = hEntry
                    };
                    hSub5_1.ValueAsString = hSub5_1.Value.ToString();

                    var hSub6_1 = new EcEniSlaveXml.SubEntry
                    {
                        Name = "Remove",
                        Value = 0,
                        ReadOnly = true,
                        Type = "BOOL",
                        Parent = hEntry1_1
                    };
                    hSub6.ValueAsString = hSub6.Value.ToString();

                    hEntry1_1.SubEntries.Add(hSub1_1);
                    hEntry1_1.SubEntries.Add(hSub2_1);
                    hEntry1_1.SubEntries.Add(hSub3_1);
                    hEntry1_1.SubEntries.Add(hSub4_1);
                    hEntry1_1.SubEntries.Add(hSub5_1);
                    hEntry1_1.SubEntries.Add(hSub6_1);

                    hSettings1_1.FilterSettings.Add(hEntry1_1);

                    hModule.FilterChildrenCollection[3].FilterChildrenCollection.Add(hFilter1_1);

                    ++sdoId;
                    // rxPDOId advances once per RxPDO, as txPDOId does for TxPDOs.
                    ++rxPDOId;
                }
            }
        }

        private void GenerateCanOpenPdos()
        {
            // Reuses 0x1AA2 and 0x1AA3 if they are already in the input list. After the clear in
            // ReadAndActivated, they exist only if an earlier step added them.
            var diagFlagPdo = _slave.Slave.SlaveConfig.Information.InputPdos.FirstOrDefault(p => p.Index == 0x1AA2);
            var nodeStatePdo = _slave.Slave.SlaveConfig.Information.InputPdos.FirstOrDefault(p => p.Index == 0x1AA3);            

            // Counts active modules from 1 upward. That number is the subindex each module gets in
            // both PDOs.
            var moduleCount = 0u;
            foreach (var module in _slave.FilterData.FilterCollection)
            {
                // Skips the root (ReadOnly) and every module whose Remove value, position 6 of its
                // Settings entry, is "1".
                if (module.ReadOnly)
                    continue;

                if (module.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1"))
                    continue;

                // Both PDOs are created only when the first active module is seen. With no active
                // module neither exists, and the padding below does nothing.
                if (diagFlagPdo == null)
                {                
                    // The first input sync manager is assigned only when LookupFirstOf returns a
                    // value above 0. Otherwise Sm and Su stay unset.
                    var syncMan = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EInputs);
                    diagFlagPdo = new EcInfoPdo(EcPdoType.EInput)
                    {
                        Index = 0x1AA2,
                        Name = "Diag Flag CANopen Slaves",
                        Mandatory = true,
                        Fixed = true
                    };

                    if (syncMan > 0)
                    {
                        diagFlagPdo.Sm = (uint)syncMan;
                        var su = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(diagFlagPdo.Sm.Value);
                        if (su.HasValue)
                            diagFlagPdo.Su = su;
                    }
                    _slave.Slave.SlaveConfig.Information.InputPdos.Add(diagFlagPdo);
                }

                if (nodeStatePdo == null)
                {                
                    var syncMan = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EInputs);
                    nodeStatePdo = new EcInfoPdo(EcPdoType.EInput)
                    {
                        Index = 0x1AA3,
                        Name = "Node State CANopen Slaves",
                        Mandatory = true,
                        Fixed = true
                    };

                    if (syncMan > 0)
                    {
                        nodeStatePdo.Sm = (uint)syncMan;
                        var su = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(nodeStatePdo.Sm.Value);
                        if (su.HasValue)
                            nodeStatePdo.Su = su;
                    }
                    _slave.Slave.SlaveConfig.Information.InputPdos.Add(nodeStatePdo);
                }

                ++moduleCount;

                // Each module adds a 1-bit BOOL at 0xF103:n and an 8-bit USINT at 0xF102:n. The
                // third active module uses subindex 3 in both.
                var hEntry1 = new EcInfoPdoEntry
                {
                    BitLen = 1,
                    Name = "CANopen Slave " + moduleCount,
                    Datatype = "BOOL",
                    Index = 0xF103,
                    Subindex = moduleCount
                };
                diagFlagPdo.PdoEntries.Add(hEntry1);


                var hEntry2 = new EcInfoPdoEntry
                {
                    BitLen = 8,
                    Name = "CANopen Slave " + moduleCount,
                    Datatype = "USINT",
                    Index = 0xF102,
                    Subindex = moduleCount
                };
                nodeStatePdo.PdoEntries.Add(hEntry2);
            }

            // Looked up again because the PDO may have been created inside the loop.
            var diagFlagPdo1 = _slave.Slave.SlaveConfig.Information.InputPdos.FirstOrDefault(p => p.Index == 0x1AA2);

            if (diagFlagPdo1 != null)
            {
                // The diag flag PDO is padded to a whole byte, or to 16 bits when sub-entry 6 of
                // 0x1000 is "1". Example: 3 modules give 3 bits, which needs a 5-bit pad, or a
                // 13-bit pad in 16-bit mode.
                if (!_slave.FilterData.FilterCollection[0].FilterChildrenCollection[0].FilterSettings[1].SubEntries[6].ValueAsString.Equals("1"))
                {
                    if (diagFlagPdo1.BitLen % 8 != 0)
                    {
                        AddAlignmentPdoEntry(diagFlagPdo1, (8 - (diagFlagPdo1.BitLen % 8)));
                    }
                }
                else
                {
                    if (diagFlagPdo1.BitLen % 16 != 0)
                    {
                        AddAlignmentPdoEntry(diagFlagPdo1, (16 - (diagFlagPdo1.BitLen % 16)));
                    }
                }
            }

            var nodeStatePdo1 = _slave.Slave.SlaveConfig.Information.InputPdos.FirstOrDefault(p => p.Index == 0x1AA3);
            if (nodeStatePdo1 != null)
            {
                // The node state PDO is padded only in 16-bit mode. Example: 3 modules give 24
                // bits, which needs an 8-bit pad. Otherwise its 8-bit entries are already byte
                // aligned.
                if (_slave.FilterData.FilterCollection[0].FilterChildrenCollection[0].FilterSettings[1].SubEntries[6].ValueAsString.Equals("1"))
                {
                    if (nodeStatePdo1.BitLen % 16 != 0)
                    {
                        AddAlignmentPdoEntry(nodeStatePdo1, (16 - (nodeStatePdo1.BitLen % 16)));
                    }
                }
            }
        }

        /// <summary>
        /// Builds one input PDO 0x1A00 + n and one output PDO 0x1600 + n per module that has a
        /// mapped PDO. Each CAN PDO becomes a byte-array entry at 0x6000 + n·0x10 or 0x7000 +
        /// n·0x10. n counts only modules that added something, so indices stay contiguous. An
        /// enabled CAN interface takes n = 0 for inputs and outputs.
        /// </summary>
        private void GenerateCanOpenVarPdos()
        {
            var moduleCountTx = 0u;
            var moduleCountRx = 0u;
            foreach (var module in _slave.FilterData.FilterCollection)
            {
                // The root is exempt by name from this Remove test. For the root,
                // FilterSettings[0] is entry 0x0001, not a module's settings.
                if (module.Name!="EL6751" && module.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1"))
                    continue;

                var isModuleAdded = false;
                if (module.ReadOnly)
                {
                    // An enabled interface takes slot 0 of both counters. The first module then
                    // maps to 0x1A01/0x1601 and to 0x6010/0x7010.
                    if (module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[16].ValueAsString.Equals("1"))
                    {
                        GenerateCanInterfacePdos(module);
                        ++moduleCountTx;
                        ++moduleCountRx;
                    }
                }
                else
                {
                    if (module.FilterChildrenCollection[1].FilterChildrenCollection != null) //TxPDOs
                    {
                        // The subindex is the 1-based position in the TxPDOs list. It advances for
                        // every PDO, even one without variables, so subindices can skip: if TxPDO
                        // 1 has no variables and TxPDO 2 does, the only entry gets subindex 2.
                        uint txPDoId = 1;
                        foreach (var txPDO in module.FilterChildrenCollection[1].FilterChildrenCollection)
                        {
                            // More than one child means at least one variable is mapped besides
                            // Settings.
                            if (txPDO.FilterChildrenCollection.Count > 1)
                            {
                                isModuleAdded = true;

                                var inputPdos = _slave.Slave.SlaveConfig.Information.InputPdos;                                
                                // All TxPDOs of a module share one input PDO, 0x1A00 + slot. It is
                                // created for the first mapped TxPDO and found again for the rest.
                                var inputPdo = inputPdos.FirstOrDefault(p => p.Index == 0x1A00 + moduleCountTx);

                                if (inputPdo == null)
                                {
                                    var syncMan = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EInputs);
                                    inputPdo = new EcInfoPdo(EcPdoType.EInput)
                                    {
                                        Index = (0x1A00 + moduleCountTx),
                                        Name = module.Name + "_IN",
                                        Mandatory = true,
                                        Fixed = true
                                    };

                                    if (syncMan > 0)
                                    {
                                        inputPdo.Sm = (uint)syncMan;
                                        var su = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(inputPdo.Sm.Value);
                                        if (su.HasValue)
                                            inputPdo.Su = su;
                                    }
                                    inputPdos.Add(inputPdo);                                
                                }

                                var bitLen = 0u;
                                // The PDO width is the sum of the variable widths. BYTE + UINT32
                                // gives 40 bits and the type "ARRAY [0..4] OF USINT".
                                foreach (var variable in txPDO.FilterChildrenCollection)
                                {
                                    if (variable.Name.Equals("Settings"))
                                        continue;

                                    switch (Convert.ToUInt32(variable.FilterSettings[0].SubEntries[1].Value))
                                    {
                                        case 0:
                                            bitLen += 8;
                                            break;
                                        case 1:
                                            bitLen += 16;
                                            break;
                                        case 2:
                                            bitLen += 32;
                                            break;
                                        case 3:
                                            bitLen += 64;
                                            break;
                                    }
                                }                        
                         
                                // The entry index is 0x6000 + 0x10 × slot, so slot 1 gives 0x6010.
                                var hEntry = new EcInfoPdoEntry
                                {
                                    BitLen = bitLen,
                                    Name = "CAN TxPDO " + txPDoId,
                                    Datatype = "ARRAY [0.." + ((bitLen / 8) - 1) +"] OF USINT",
                                    Index = (ushort)(0x6000 + (moduleCountTx*0x10)),
                                    Subindex = txPDoId                                
                                };

                                // When sub-entry 6 of 0x1000 is "1", every entry is forced to 64
                                // bits (8 bytes), whatever its variables add up to.
                                if (_slave.FilterData.FilterCollection[0].FilterChildrenCollection[0].FilterSettings[1].SubEntries[6].ValueAsString.Equals("1"))
                                {
                                    hEntry.BitLen = 64;
                                    hEntry.Datatype = "ARRAY [0..7] OF USINT";
                                }                            
                                inputPdo.PdoEntries.Add(hEntry);                               
                            }
                            ++txPDoId;
                        }
                    }
                    // moduleCountTx advances only if at least one TxPDO produced an entry. The Rx
                    // counter is separate, so a module with only mapped RxPDOs takes an output
                    // slot but no input slot.
                    if (isModuleAdded)
                        ++moduleCountTx;

                    isModuleAdded = false;

                    if (module.FilterChildrenCollection[2].FilterChildrenCollection != null) //RxPDOs
                    {
                        // Same numbering rule on the output side: the 1-based position in the
                        // RxPDOs list, advanced for every RxPDO.
                        uint rxPDoId = 1;
                        foreach (var rxPDO in module.FilterChildrenCollection[2].FilterChildrenCollection)
                        {
                            if (rxPDO.FilterChildrenCollection.Count > 1)
                            {
                                isModuleAdded = true;

                                var outputPdos = _slave.Slave.SlaveConfig.Information.OutputPdos;

                                // All mapped RxPDOs of a module share output PDO 0x1600 + slot. It
                                // takes the first output sync manager when that value is above 0.
                                var outputPdo = outputPdos.FirstOrDefault(p => p.Index == 0x1600 + moduleCountRx);
                                if (outputPdo == null)
                                {
                                    var syncMan = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EOutputs);
                                    outputPdo = new EcInfoPdo(EcPdoType.EOutput)
                                    {
                                        Index = (ushort) (0x1600 + moduleCountRx),
                                        Name = module.Name + "_OUT",
                                        Mandatory = true,
                                        Fixed = true
                                    };

                                    if (syncMan > 0)
                                    {
                                        outputPdo.Sm = (uint) syncMan;
                                        var su = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(outputPdo.Sm.Value);
                                        if (su.HasValue)
                                            outputPdo.Su = su;
                                    }
                                    outputPdos.Add(outputPdo);                              
                                }

                                var bitLen = 0u;
                                foreach (var variable in rxPDO.FilterChildrenCollection)
                                {
                                    if (variable.Name.Equals("Settings"))
                                        continue;

                                    switch (Convert.ToUInt32(variable.FilterSettings[0].SubEntries[1].Value))
                                    {
                                        case 0:
                                            bitLen += 8;
                                            break;
                                        case 1:
                                            bitLen += 16;
                                            break;
                                        case 2:
                                            bitLen += 32;
                                            break;
                                        case 3:
                                            bitLen += 64;
                                            break;
                                    }
                                }
                                
                                // The entry index is 0x7000 + 0x10 × slot, with the same width
                                // rule as on the input side.
                                var hEntry = new EcInfoPdoEntry
                                {
                                    BitLen = bitLen,
                                    Name = "CAN RxPDO " + rxPDoId,
                                    Datatype = "ARRAY [0.." + ((bitLen / 8) - 1) + "] OF USINT",
                                    Index = (ushort)(0x7000 + (moduleCountRx * 0x10)),
                                    Subindex = rxPDoId
                                };

                                if (_slave.FilterData.FilterCollection[0].FilterChildrenCollection[0].FilterSettings[1].SubEntries[6].ValueAsString.Equals("1"))
                                {
                                    hEntry.BitLen = 64;
                                    hEntry.Datatype = "ARRAY [0..7] OF USINT";
                                }
                                outputPdo.PdoEntries.Add(hEntry);
                            }
                            ++rxPDoId;
                        }
                        // The output slot advances only when this module added at least one RxPDO
                        // entry.
                        if (isModuleAdded)
                            ++moduleCountRx;
                    }
                }
            
            }
        }

        private void GenerateCanInterfacePdos(EcEniSlaveXml.Filter module)
        {
            // Sub-entries 17, 18 and 19 of 0x1000 become visible whenever the interface PDOs are
            // generated.
            module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[17].Visible = true;
            module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[18].Visible = true;
            module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[19].Visible = true;


            var inputPdos = _slave.Slave.SlaveConfig.Information.InputPdos;
            var outputPdos = _slave.Slave.SlaveConfig.Information.OutputPdos;

            // The interface always uses slot 0: input PDO 0x1A00 and output PDO 0x1600.
            var inputPdo = inputPdos.FirstOrDefault(p => p.Index == 0x1A00);
            var outputPdo = outputPdos.FirstOrDefault(p => p.Index == 0x1600);


            if (inputPdo == null)
            {
                var syncManId = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EInputs);
                // Sub-entry 19 "1" clears bit 1 (mask 0xFD) of the first input sync manager's
                // ControlByte, and any other value sets it. For example, 0x26 becomes 0x24 or
                // stays 0x26. This runs only when the PDO is created here.
                if (module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[19].ValueAsString.Equals("1"))
                {
                    _slave.Slave.SlaveConfig.Information.SyncManagers[syncManId].ControlByte &= 0xFD;
                }
                else
                {
                    _slave.Slave.SlaveConfig.Information.SyncManagers[syncManId].ControlByte |= 2;
                }

                inputPdo = new EcInfoPdo(EcPdoType.EInput)
                {
                    Index = 0x1A00,
                    Name = "CAN Interface_IN",
                    Mandatory = true,
                    Fixed = true
                };

                if (syncManId > 0)
                {
                    inputPdo.Sm = (uint)syncManId;
                    var su = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(inputPdo.Sm.Value);
                    if (su.HasValue)
                        inputPdo.Su = su;
                }
                inputPdos.Add(inputPdo);
            }

            if (outputPdo == null)
            {
                var syncManId = EcInfoSyncManager.LookupFirstOf(_slave.Slave.SlaveConfig.Information.SyncManagers, EcSyncManagerType.EOutputs);
                // The same ControlByte rule is applied to the first output sync manager.
                if (module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[19].ValueAsString.Equals("1"))
                {
                    _slave.Slave.SlaveConfig.Information.SyncManagers[syncManId].ControlByte &= 0xFD;
                }
                else
                {
                    _slave.Slave.SlaveConfig.Information.SyncManagers[syncManId].ControlByte |= 2;
                }

                outputPdo = new EcInfoPdo(EcPdoType.EOutput)
                {
                    Index = 0x1600,
                    Name = "CAN Interface_OUT",
                    Mandatory = true,
                    Fixed = true
                };

                if (syncManId > 0)
                {
                    outputPdo.Sm = (uint)syncManId;
                    var su = _slave.Slave.SlaveConfig.Information.GetSyncUnitForSm(outputPdo.Sm.Value);
                    if (su.HasValue)
                        outputPdo.Su = su;
                }
                outputPdos.Add(outputPdo);

            }

            // Three fixed 16-bit entries come first on each side: input 0x6000:1 to 3 and output
            // 0x7000:1 to 3.
            var hEntryTx1 = new EcInfoPdoEntry
            {
                BitLen = 0x10,
                Name = "TxCounter",
                Datatype = "ARRAY [0..1] OF BYTE",
                Index = 0x6000,
                Subindex = 1
            };
            inputPdo.PdoEntries.Add(hEntryTx1);

            var hEntryRx1 = new EcInfoPdoEntry
            {
                BitLen = 0x10,
                Name = "TxCounter",
                Datatype = "ARRAY [0..1] OF BYTE",
                Index = 0x7000,
                Subindex = 1
            };
            outputPdo.PdoEntries.Add(hEntryRx1);

            var hEntryTx2 = new EcInfoPdoEntry
            {
                BitLen = 0x10,
                Name = "RxCounter",
                Datatype = "ARRAY [0..1] OF BYTE",
                Index = 0x6000,
                Subindex = 2
            };
            inputPdo.PdoEntries.Add(hEntryTx2);

            var hEntryRx2 = new EcInfoPdoEntry
            {
                BitLen = 0x10,
                Name = "RxCounter",
                Datatype = "ARRAY [0..1] OF BYTE",
                Index = 0x7000,
                Subindex = 2
            };
            outputPdo.PdoEntries.Add(hEntryRx2);

            var hEntryTx3 = new EcInfoPdoEntry
            {
                BitLen = 0x10,
                Name = "NoOfRxMessages",
                Datatype = "ARRAY [0..1] OF BYTE",
                Index = 0x6000,
                Subindex = 3
            };
            inputPdo.PdoEntries.Add(hEntryTx3);

            var hEntryRx3 = new EcInfoPdoEntry
            {
                BitLen = 0x10,
                Name = "NoOfTxMessages",
                Datatype = "ARRAY [0..1] OF BYTE",
                Index = 0x7000,
                Subindex = 3
            };
            outputPdo.PdoEntries.Add(hEntryRx3);

            // RxMessage entries start at 0x6000:5, 80 bits each. Their number is sub-entry 18.
            // Example: 3 messages use subindices 5, 6 and 7 and add 240 bits to the input PDO.
            var id = 0x5u;
            // Convert.ToUInt16 throws for a value it can't convert or one outside 0 to 65535. A
            // count of 0 adds no message entries.
            var noOfMessages = Convert.ToUInt16(module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[18].Value);
            for (var i = 1; i <= noOfMessages; ++i)
            {
                var hEntry = new EcInfoPdoEntry
                {
                    BitLen = 0x50,
                    Name = "RxMessage " + i,
                    Datatype = "ARRAY [0..9] OF BYTE",
                    Index = 0x6000,
                    Subindex = id
                };
                inputPdo.PdoEntries.Add(hEntry);
                ++id;
            }

            // TxMessage entries go on the output PDO from 0x7000:4 upward. Their number is
            // sub-entry 17.
            id = 0x4u;
            noOfMessages = Convert.ToUInt16(module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[17].Value);
            for (var i = 1; i <= noOfMessages; ++i)
            {
                var hEntry = new EcInfoPdoEntry
                {
                    BitLen = 0x50,
                    Name = "TxMessage " + i,
                    Datatype = "ARRAY [0..9] OF BYTE",
                    Index = 0x7000,
                    Subindex = id
                };
                outputPdo.PdoEntries.Add(hEntry);
                ++id;
            }
        }

        private void GenerateCanOpenPdoInitCmds()
        {
            // All three init-command generators number modules the same way: an enabled interface
            // takes 0 and each non-removed module takes the next value. Module k therefore owns
            // 0x80k0, 0x80k3, 0x80k6 and 0x80k8.
            var idCount = 0u;
            foreach (var module in _slave.FilterData.FilterCollection)
            {
                if (module.ReadOnly)
                {
                    if (module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[16].ValueAsString.Equals("1"))
                    {
                        ++idCount;
                    }
                }
                else
                {
                    if (module.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1"))
                        continue;

                    ++idCount;
                    // Example: with the interface enabled, the first module reaches idCount 2, so
                    // the command goes to 0x8016 with the text "(8016:00)". It is written with
                    // complete access in the PS transition.
                    var initCmdTx = new EcInfoCoeInitCommand
                    {
                        Fixed = true,
                        CompleteAccess = true,
                        Ccs = 1,
                        Comment = "CAN TxPDO Configuration (80" + (idCount - 1).ToString("X") + "6:00)",
                        Index = (ushort)(0x8006 + (idCount-1)*0x10),
                        SubIndex = 0,
                        Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs
                            },
                        Data = GetPdoData0X80Xx(module.FilterChildrenCollection[1].FilterChildrenCollection)
                    };

                    // GetPdoData0X80Xx always writes at least the 2-byte count. The command is
                    // therefore added even for a module with no TxPDOs, carrying a count of 0.
                    if (initCmdTx.Data != null && initCmdTx.Data.Length > 0)                    
                        _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(initCmdTx);
                 
                    // The module's RxPDO list goes to 0x80k8 in the same format.
                    var initCmdRx = new EcInfoCoeInitCommand
                    {
                        Fixed = true,
                        CompleteAccess = true,
                        Ccs = 1,
                        Comment = "CAN RxPDO Configuration (80" + (idCount - 1).ToString("X") + "8:00)",
                        Index = (ushort)(0x8008 + (idCount-1)*0x10),
                        SubIndex = 0,
                        Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs
                            },
                        Data = GetPdoData0X80Xx(module.FilterChildrenCollection[2].FilterChildrenCollection)
                    };

                    if (initCmdRx.Data != null && initCmdRx.Data.Length > 0)
                        _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(initCmdRx);                    
                }
            }
        }

        private void GenerateCanOpen80X0InitCmds()
        {
            var idCount = 0u;
            foreach (var module in _slave.FilterData.FilterCollection)
            {
                if (module.ReadOnly)
                {
                    // When the interface is enabled, it gets 0x8000 built from the sub-entries of
                    // 0x1000, followed by the Rx filter table at 0x8001.
                    if (module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[16].ValueAsString.Equals("1"))
                    {
                        ++idCount;

                        var hInitCmd = new EcInfoCoeInitCommand
                        {
                            Fixed = true,
                            CompleteAccess = true,
                            Ccs = 1,
                            Comment = "CAN Interface configuration (8000:00)",
                            Index = 0x8000,
                            SubIndex = 0,
                            Transition = new List<EcTransitionType> { EcTransitionType.EPs },
                            Data = GetData0X8000Interface(module.FilterChildrenCollection[0].FilterSettings[1].SubEntries)
                        };

                        if (hInitCmd.Data != null && hInitCmd.Data.Length > 0)
                            _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(hInitCmd);

                        Generate8001Interface(module);
                    }
                }
                else
                {
                    // A removed module is skipped before idCount advances, so it takes no block.
                    if (module.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1"))
                        continue;
     
                    ++idCount;
                    // Without the interface, the first module reaches idCount 1 and its
                    // communication parameters go to 0x8000. With the interface, they go to
                    // 0x8010.
                    var hInitCmd = new EcInfoCoeInitCommand
                    {
                        Fixed = true,
                        CompleteAccess = true,
                        Ccs = 1,
                        Comment = "Communication Parameter (80" + (idCount - 1).ToString("X") + "0:00)",
                        Index = (ushort)(0x8000 + (idCount - 1) * 0x10),
                        SubIndex = 0,
                        Transition = new List<EcTransitionType> { EcTransitionType.EPs },
                        Data = GetData0X80X0(module.FilterChildrenCollection[0].FilterSettings[0].SubEntries)
                    };

                    if (hInitCmd.Data != null && hInitCmd.Data.Length > 0)
                        _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(hInitCmd);
                }
            }
        }

        private void Generate8001Interface(EcEniSlaveXml.Filter module)
        {
            // The filter table is built only when sub-entry 19 is "0".
            if (!module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[19].ValueAsString.Equals("0"))
                return;

            // Requires the root's second child ("Filter") to hold at least one filter. With no
            // filters, no 0x8001 command is made.
            if (module.FilterChildrenCollection.Count > 1 && module.FilterChildrenCollection[1].FilterChildrenCollection.Count > 0)
            {
                var hInitCmd = new EcInfoCoeInitCommand
                {
                    Fixed = true,
                    CompleteAccess = true,
                    Ccs = 1,
                    Comment = "CAN Rx filter table (8001:00)",
                    Index = 0x8001,
                    SubIndex = 0,
                    Transition = new List<EcTransitionType> { EcTransitionType.EPs },
                    Data = GetCanInterfaceFilterData(module.FilterChildrenCollection[1].FilterChildrenCollection)
                };

                if (hInitCmd.Data != null && hInitCmd.Data.Length > 0)
                    _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(hInitCmd);
            }
        }

        private byte[] GetCanInterfaceFilterData(List<EcEniSlaveXml.Filter> filterList)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);

            // Little-endian layout from BinaryWriter: a UInt16 count, then 8 bytes per filter
            // (Acceptance start and end, positions 1 and 2, as UInt32). Two filters give 18 bytes.
            writer.Write((ushort)filterList.Count);

            foreach (var module in filterList)
            {
                writer.Write((UInt32)module.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].Value);
                writer.Write((UInt32)module.FilterChildrenCollection[0].FilterSettings[0].SubEntries[2].Value);
            }

            // The count is always written, so the result is never null here.
            return ms.Length > 0 ? ms.ToArray() : null;
        }

        private byte[] GetData0X8000Interface(List<EcEniSlaveXml.SubEntry> moduleSettings)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);
             
            // The block starts with a fixed UInt16 36 and a UInt16 0.
            writer.Write((ushort)36);
            writer.Write((ushort)0);


            // Sub-entry 19 values 0, 1 and 2 add the byte pairs (0, 8), (0, 10) and (0, 40). Any
            // other value adds nothing, which makes the block 10 bytes instead of 12.
            switch (Convert.ToByte(moduleSettings[19].Value))
            {
                case 0:
                    writer.Write((byte)0);
                    writer.Write((byte)8);
                    break;
                case 1:
                    writer.Write((byte)0);
                    writer.Write((byte)10);
                    break;
                case 2:
                    writer.Write((byte)0);
                    writer.Write((byte)40);
                    break;
            }

            // Sub-entries 18 and 17 follow as one byte each. These are the same two counts that
            // size the RxMessage and TxMessage lists, and they must fit in a byte.
            writer.Write((byte)moduleSettings[18].Value);
            writer.Write((byte)moduleSettings[17].Value);
            // Two fixed UInt16 values of 127 close the block.
            writer.Write((ushort)127);

            writer.Write((ushort)127);
        
            return ms.Length > 0 ? ms.ToArray() : null;
        }

        private byte[] GetData0X80X0(List<EcEniSlaveXml.SubEntry> moduleSettings)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);
            // Builds a 76-byte block. It starts with a fixed UInt16 46 and the node id (position
            // 0), then 32 zero bytes.
            writer.Write((ushort)46);
            writer.Write((ushort)moduleSettings[0].Value);

            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((UInt64)0);

            // Next come the four UInt16 settings: Guard Time, Life Time Factor, SDO Timeout and
            // Boot Timeout (positions 1, 2, 4 and 5). Use Heartbeat, Remove and Name are not
            // written.
            writer.Write((ushort)moduleSettings[1].Value);
            writer.Write((ushort)moduleSettings[2].Value);
            writer.Write((ushort)moduleSettings[4].Value);
            writer.Write((ushort)moduleSettings[5].Value);

            // Four fixed bytes 5, 0, 10 and 0 come next, then 28 zero bytes.
            writer.Write((byte)5);
            writer.Write((byte)0);
            writer.Write((byte)10);
            writer.Write((byte)0);

            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write((uint)0);
          
            return ms.Length > 0 ? ms.ToArray() : null;
        }

        private byte[] GetPdoData0X80Xx(List<EcEniSlaveXml.Filter> pdoList)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);

            // The count covers every PDO in the list, including ones without variables. Record i
            // therefore matches the PDO at position i.
            writer.Write((ushort)pdoList.Count);
            foreach(var hPdo in pdoList)
            {
                // A PDO with variables gives a 12-byte record: COB Id UInt32, Trans. Type byte,
                // length byte, Inhibit Time UInt16, Event Time UInt16, and a UInt16 0. A PDO
                // without variables gives 12 zero bytes, so the total is 2 + 12n bytes.
                if (hPdo.FilterChildrenCollection.Count > 1)
                {
                    writer.Write((uint)hPdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].Value);
                    writer.Write((byte)hPdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[2].Value);

                    var bitLen = 0;
                    // Starts at child 1 to skip the Settings child at 0. It also skips any later
                    // child named "Settings".
                    for (var i = 1; i < hPdo.FilterChildrenCollection.Count; ++i)
                    {
                        if (hPdo.FilterChildrenCollection[i].Name.Equals("Settings"))
                            continue;

                        switch (Convert.ToUInt32(hPdo.FilterChildrenCollection[i].FilterSettings[0].SubEntries[1].Value))
                        {
                            case 0:
                                bitLen += 8;
                                break;
                            case 1:
                                bitLen += 16;
                                break;
                            case 2:
                                bitLen += 32;
                                break;
                            case 3:
                                bitLen += 64;
                                break;
                        }
                    }

                    // The length is rounded up to whole bytes. UINT16 + UINT32 gives 48 bits,
                    // which is 6 bytes. This is the real variable width, not the 64 bits forced on
                    // the PDO entries in 16-bit mode.
                    var byteLen = bitLen / 8;
                    if (bitLen % 8 != 0)
                        ++byteLen;
                    // Convert.ToByte throws once the length exceeds 255 bytes.
                    writer.Write(Convert.ToByte(byteLen));

                    writer.Write((ushort)hPdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[3].Value);
                    writer.Write((ushort)hPdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[4].Value);
                    writer.Write((ushort)0);
                }
                else
                {
                    writer.Write((UInt32)0);
                    writer.Write((UInt32)0);
                    writer.Write((UInt32)0);
                }
            }

            return ms.Length > 0 ? ms.ToArray() : null;
        }

        /// <summary>
        /// Appends a nameless entry (Index 0, Subindex 0) of the given width at the end, then
        /// CalcBitLen refreshes the PDO's total length.
        /// </summary>
        private void AddAlignmentPdoEntry(EcInfoPdo pdo, uint bitLen)
        {
            var pdoEntry = new EcInfoPdoEntry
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

        private void GenerateSdoInitCmds()
        {
            var idCount = 0u;
            foreach (var module in _slave.FilterData.FilterCollection)
            {
                if (module.ReadOnly)
                {
                    if (module.FilterChildrenCollection[0].FilterSettings[1].SubEntries[16].ValueAsString.Equals("1"))
                    {
                        ++idCount;
                    }
                }
                else
                {
                    if (module.FilterChildrenCollection[0].FilterSettings[0].SubEntries[6].ValueAsString.Equals("1"))
                        continue;

                    ++idCount;

                    // idCount has already advanced, so a module with no SDOs still keeps its
                    // number. Any module with at least one PDO has generated SDOs and gets a
                    // command.
                    if (module.FilterChildrenCollection[3].FilterChildrenCollection.Count == 0)
                        continue;

                    // Example: without the interface, the first module's SDOs go to 0x8003, and
                    // with it to 0x8013.
                    var initCmdTx = new EcInfoCoeInitCommand
                    {
                        Fixed = true,
                        CompleteAccess = true,
                        Ccs = 1,
                        Comment = "CAN SDO Init Cmds (80" + (idCount - 1).ToString("X") + "3:00)",
                        Index = (ushort)(0x8003 + (idCount-1) * 0x10),
                        SubIndex = 0,
                        Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs
                            },
                        Data = GetSdoData80X3(module.FilterChildrenCollection[3].FilterChildrenCollection)
                    };

                    if (initCmdTx.Data != null && initCmdTx.Data.Length > 0)
                        _slave.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(initCmdTx);                    
                }
            }
        }

        private byte[] GetSdoData80X3(List<EcEniSlaveXml.Filter> sdoList)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);
    
            // Writes a UInt16 count, then for each SDO a UInt16 index, a byte subindex, a UInt16
            // length and that many value bytes, so each record is 5 + length bytes. A generated
            // COB Id SDO for 0x181 at 0x1800 writes 00 18 01 04 00 81 01 00 00. Its Trans. Type
            // partner for 255 writes 00 18 02 01 00 FF.
            writer.Write((ushort)sdoList.Count);
            foreach(var hSdo in sdoList)
            {
                writer.Write(Convert.ToUInt16(hSdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[1].Value));
                writer.Write(Convert.ToByte(hSdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[2].Value));
                writer.Write(Convert.ToUInt16(hSdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[3].Value));
         
                // Lengths 1, 2 and 4 convert Value to the matching integer width. Length 3 writes
                // the first three bytes of ValueAsByteArray, which throws if that array is
                // shorter. Any other length, including 0, writes no value bytes.
                switch (Convert.ToUInt16(hSdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[3].Value))
                {
                    case 1:
                        writer.Write(Convert.ToByte(hSdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[4].Value));
                        break;
                    case 2:
                        writer.Write(Convert.ToUInt16(hSdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[4].Value));
                        break;
                    case 3:
                        writer.Write(hSdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[4].ValueAsByteArray, 0, 3);
                        break;
                    case 4:
                        writer.Write(Convert.ToUInt32(hSdo.FilterChildrenCollection[0].FilterSettings[0].SubEntries[4].Value));
                        break;
                }
            }

            return ms.Length > 0 ? ms.ToArray() : null;
        }
    }
}
