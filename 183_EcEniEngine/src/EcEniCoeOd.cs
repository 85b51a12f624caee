using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// Creation of CoE OD for ENI files
    /// </summary>
    public class EcEniCoeOdCreator
    {
        /// <summary>
        /// Internal entry destructor for read operation (used for pushing data)
        /// </summary>
        internal interface IEntryDtorReadOnly
        {
            /// <summary>
            /// Gets name of entry
            /// </summary>
            string Name { get; }

            /// <summary>
            /// Gets index of entry
            /// </summary>
            int SubIdx { get; }

            /// <summary>
            /// Gets object info of pushed sub index
            /// </summary>
            EcInfoOdObjectInfo ObjInfo { get; }

            /// <summary>
            /// Gets data type of pushed sub index
            /// </summary>
            EcInfoOdDataType DataType { get; }

            /// <summary>
            /// Gets CoE flags
            /// </summary>
            EcInfoOdFlags Flags { get; }
        }

        /// <summary>
        /// Implementation of IEntryDtorReadOnly
        /// </summary>
        /// <seealso cref="EcEniEngine.EcEniCoeOdCreator.IEntryDtorReadOnly"/>
        internal class EntryDtor : IEntryDtorReadOnly
        {
            /// <summary>
            /// Gets or sets the name of entry.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets index of entry.
            /// </summary>
            public int SubIdx { get; set; }

            /// <summary>
            /// Gets or sets object info of pushed sub index.
            /// </summary>
            public EcInfoOdObjectInfo ObjInfo { get; set; }

            ///  <summary>
            /// Gets or sets data of pushed sub index.
            ///  </summary>
            public EcInfoOdDataType DataType { get; set; }

            /// <summary>
            /// Gets or sets CoE flags.
            /// </summary>
            public EcInfoOdFlags Flags { get; set; }
        }

        /// <summary>
        /// Slave whose ESI object dictionary is processed
        /// </summary>
        private readonly EcEniSlave _slave;

        /// <summary>Initializes a new instance of the <see cref="EcEniCoeOdCreator" /> class.</summary>
        public EcEniCoeOdCreator(EcEniSlave slave)
        {
            _slave = slave;
        }

        /// <summary>Creates ENI CoE object directory (check for preconditions).</summary>
        /// <param name="loadIndicesOnly">If true do not retreive object description, load indices only.</param>
        /// <returns>Loaded CoE Object Directory</returns>
        public EcEniCoeOd CreateOd(bool loadIndicesOnly = false)
        {
            // Any missing link from slave down to its ESI object dictionary yields null rather
            // than an empty dictionary, so callers must treat null as "no OD available".
            if (_slave == null) return null;
            if (_slave.SlaveConfig == null) return null;
            if (_slave.SlaveConfig.Settings == null) return null;
            if (_slave.SlaveConfig.Settings.Profile == null) return null;
            if (_slave.SlaveConfig.Settings.Profile.ObjectDictionary == null) return null;

            var file = _slave.Device.AppInstance;
            var esiOd = _slave.SlaveConfig.Settings.Profile.ObjectDictionary;

            // Create empty ENI Od
            var eniOd = new EcEniCoeOd(file, _slave.SlaveConfig.Settings.PhysAddr, esiOd);

            // Iterate through all object indices in directory and collect SubIndices
            using (var progress = EcProgressBar.Create(esiOd.Objects.Count))
            {
                foreach (var pair in esiOd.Objects)
                {
                    var esiOdObj = pair.Value;

                    // Create empty entry and fill with values
                    var odObj = new EcEniCoeOdObject(eniOd)
                        {
                            Index = pair.Key,
                            Name = esiOdObj.Name,
                            DependOnSlot = esiOdObj.DependOnSlot,
                            BitSize = esiOdObj.BitSize
                        };

                    // Sub-entries are filled before the object is added; an object whose type
                    // could not be resolved is still added, but with no entries.
                    ProcessOdObject(odObj, esiOdObj);
                    
                    // Update progress
                    if (!progress.Update())
                    {
                        // The progress bar reports cancellation by returning false; the partially
                        // built dictionary is then discarded and null is returned, never a partial
                        // result.
                        return null;
                    }

                    // Add entry
                    eniOd.Objects.Add(pair.Key, odObj);
                }
            }

            return eniOd;
        }

        /// <summary>
        /// Map access restriction
        /// </summary>
        /// <param name="state">State.</param>
        /// <param name="esiAccess">ESI access</param>
        /// <returns>EcEniCoeOdAccessFlags resulting flags</returns>
        internal static EcEniCoeOdAccessFlags MapAccessRestrictions(EcEniCoeOdEthercatState state, EcInfoOdAccess esiAccess)
        {
            // Without ESI access information the entry is treated as read-only in every state.
            if (esiAccess == null) return EcEniCoeOdAccessFlags.EReadOnly;

            // Calculate access restriction for pre-conditions (READ)
            bool r1 = esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOp ||
                      esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpSafeOp ||
                      esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpOp;
                    
            // Calculate access restriction for pre-conditions (WRITE)
            bool w1 = esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOp ||
                      esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpSafeOp ||
                      esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpOp;

            // Calculate access restriction for safeop restrictions (READ)
            bool r2 = esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpSafeOp ||
                      esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.ESafeOp ||
                      esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp;
                    
            // Calculate access restriction for safeop restrictions (WRITE)
            bool w2 = esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpSafeOp ||
                      esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.ESafeOp ||
                      esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp;

            // Calculate access restriction for op restrictions (READ)
            bool r3 = esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpOp ||
                      esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp ||
                      esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EOp;
                    
            // Calculate access restriction for op restrictions (WRITE)
            bool w3 = esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpOp ||
                      esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp ||
                      esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EOp;


            // No restrictions in op state
            bool r = r3;
            bool w = w3;

            // r and w default to the Op-state restrictions, so any state other than PreOp or
            // SafeOp, EOp included, uses r3/w3.
            switch (state)
            {
                    case EcEniCoeOdEthercatState.EPreop:

                        // Determine whether the current access restrictions 
                        // exclude read preop or write restrictions
                        r = r1;
                        w = w1;

                    break;

                    case EcEniCoeOdEthercatState.ESafeop:

                        // Determine whether the current access restrictions 
                        // exclude read preop or write restrictions
                        r = r2;
                        w = w2;

                    break;
            }

            // Restrictions for reading
            bool rFirst = esiAccess.AccessFlags == EcInfoOdAccessFlags.ERw ||
                          esiAccess.AccessFlags == EcInfoOdAccessFlags.ERo;

            // A restriction only narrows access when one is declared: with ENone the base RO/RW/WO
            // flag decides alone, whatever the state. Example: AccessFlags ERw with
            // ReadRestrictions ESafeOp in PreOp gives r = r1 = false, so only write remains and
            // the result is EWriteOnly.
            if (esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.ENone)
            {                                
                rFirst = rFirst && r;
            }

            // Restriction for writing
            bool wFirst = esiAccess.AccessFlags == EcInfoOdAccessFlags.ERw ||
                          esiAccess.AccessFlags == EcInfoOdAccessFlags.EWo;

            if (esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.ENone)
            {                
                wFirst = wFirst && w;
            }


            // Read and write are combined into one of four results, with ENoAccess when neither
            // survives the restrictions.
            if (rFirst && wFirst)
            {
                return EcEniCoeOdAccessFlags.EReadWrite;
            }

            if (rFirst)
            {
                return EcEniCoeOdAccessFlags.EReadOnly;
            }

            if (wFirst)
            {
                return EcEniCoeOdAccessFlags.EWriteOnly;
            }

            return EcEniCoeOdAccessFlags.ENoAccess;
        }

        /// <summary>
        /// Map access restriction from ENI to ESI.
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <returns>New access flags</returns>
        internal static EcInfoOdFlags MapAccessRestrictions(EcEniCoeOdFlags flags)
        {
            // Category is always EOptional and the Access object starts empty, so AccessFlags and
            // restrictions keep their defaults unless one of the two patterns below matches.
            var esiAccessFlags = new EcInfoOdFlags
                {
                    Category = EcInfoOdCategory.EOptional,
                    Access = new EcInfoOdAccess
                        {                            
                        }
                };

            // Both directions mappable collapses to ETxOrRxPdo; ProcessSimpleDataType maps
            // ETxOrRxPdo back to both flags set, so the two mappings round-trip.
            if (flags.RxPdoMapping && flags.TxPdoMapping)
            {
                esiAccessFlags.PdoMapping = EcInfoOdPdoMapping.ETxOrRxPdo;
            }
            else
            {
                if (flags.RxPdoMapping)
                {
                    esiAccessFlags.PdoMapping = EcInfoOdPdoMapping.ERxPdo;
                }
                else
                {
                    if (flags.TxPdoMapping)
                    {
                        esiAccessFlags.PdoMapping = EcInfoOdPdoMapping.ETxPdo;
                    }
                    else
                    {
                        esiAccessFlags.PdoMapping = EcInfoOdPdoMapping.ENone;
                    }
                }
            }

            // Only two per-state combinations are recognised: read/write in all states, and
            // read/write in PreOp but read-only in SafeOp and Op, which becomes ERw with a PreOp
            // write restriction. Every other combination leaves the access flags at their
            // defaults.
            if (flags.PreOpAccess == EcEniCoeOdAccessFlags.EReadWrite &&
                flags.OpAccess == EcEniCoeOdAccessFlags.EReadWrite &&
                flags.SafeOpAccess == EcEniCoeOdAccessFlags.EReadWrite)
            {
                esiAccessFlags.Access.AccessFlags = EcInfoOdAccessFlags.ERw;
            }
            else
            {
                if (flags.PreOpAccess == EcEniCoeOdAccessFlags.EReadWrite &&
                    flags.OpAccess == EcEniCoeOdAccessFlags.EReadOnly &&
                    flags.SafeOpAccess == EcEniCoeOdAccessFlags.EReadOnly)
                {
                    esiAccessFlags.Access.AccessFlags = EcInfoOdAccessFlags.ERw;
                    esiAccessFlags.Access.WriteRestrictions = EcInfoOdAccessRestrictions.EPreOp;
                }
            }
                                    
            // Store backup and settings flags
            esiAccessFlags.Backup = flags.Backup;
            esiAccessFlags.Setting = flags.Setting;

            return esiAccessFlags;
        }

        /// <summary>
        /// Process simple data type and return resulting oOd entry or null in case of error
        /// </summary>
        /// <param name="odObj">Eni OD object.</param>
        /// <param name="entryDtor">Esi Entry destructor</param>
        /// <returns>EcEniCoeOdEntry object</returns>
        private EcEniCoeOdEntry ProcessSimpleDataType(EcEniCoeOdObject odObj, 
                                                      EcEniCoeOdCreator.IEntryDtorReadOnly entryDtor)
        {
            // Create prototypes for simple types
            var dataType = EcEniCoeOdDataType.ENoEntry;

            // Get data type
            dataType = EcEniCoeOdDataTypeHelper.Parse(dataType, entryDtor.DataType.Name);

            // Get pdo mapping flags
            var pdoMapping = entryDtor.Flags.PdoMapping.HasValue
                                 ? entryDtor.Flags.PdoMapping.Value
                                 : EcInfoOdPdoMapping.ENone;

            // Each entry gets its access evaluated separately for PreOp, SafeOp and Op from the
            // same ESI access description.
            var eniEntry = new EcEniCoeOdEntry
                {
                    SubIndex = (uint)entryDtor.SubIdx,
                    BitSize = entryDtor.DataType.BitSize,
                    Value = { Type = dataType },
                    Name = entryDtor.Name,
                    Flags =
                        {
                            RxPdoMapping = pdoMapping == EcInfoOdPdoMapping.ERxPdo ||
                                           pdoMapping == EcInfoOdPdoMapping.ETxOrRxPdo,
                            TxPdoMapping = pdoMapping == EcInfoOdPdoMapping.ETxPdo ||
                                           pdoMapping == EcInfoOdPdoMapping.ETxOrRxPdo,
                            PreOpAccess =
                                MapAccessRestrictions(EcEniCoeOdEthercatState.EPreop, entryDtor.Flags.Access),
                            SafeOpAccess =
                                MapAccessRestrictions(EcEniCoeOdEthercatState.ESafeop, entryDtor.Flags.Access),
                            OpAccess =
                                MapAccessRestrictions(EcEniCoeOdEthercatState.EOp, entryDtor.Flags.Access),
                            Backup = entryDtor.Flags.Backup,
                            Setting = entryDtor.Flags.Setting
                        },
                };

            // Parse default value - if available
            if (entryDtor.ObjInfo != null)
            {
                // Any exception while converting the default value or unit is swallowed, leaving
                // the entry without a raw value or unit rather than aborting the whole dictionary.
                try
                {
                    // Default sources are taken in priority order: string, then raw data, then
                    // numeric value; only the first present one is used.
                    if (entryDtor.ObjInfo.DefaultString != null)
                    {
                        var asciiEncoder = new ASCIIEncoding();
                        eniEntry.Value.RawValue = asciiEncoder.GetBytes(entryDtor.ObjInfo.DefaultString);
                    }
                    else
                    {
                        if (entryDtor.ObjInfo.DefaultData != null)
                        {
                            eniEntry.Value.RawValue = entryDtor.ObjInfo.DefaultData;
                        }
                        else
                        {
                            if (entryDtor.ObjInfo.DefaultValue.HasValue)
                            {
                                // REAL32 defaults are narrowed to float so the raw value is four
                                // bytes in float format; other types keep the byte layout of the
                                // full DefaultValue type from BitConverter, in machine byte order.
                                eniEntry.Value.RawValue = dataType == EcEniCoeOdDataType.EReal32
                                                              ? BitConverter.GetBytes(
                                                                  (float)entryDtor.ObjInfo.DefaultValue.Value)
                                                              : BitConverter.GetBytes(
                                                                  entryDtor.ObjInfo.DefaultValue.Value);
                            }
                        }
                    }

                    // Parse unit - if available
                    if (entryDtor.ObjInfo.Unit.HasValue)
                    {
                        eniEntry.Unit = entryDtor.ObjInfo.Unit;
                    }
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                }
            }

            // The first entry for a sub index wins; a later duplicate is not stored, but it is
            // still returned to the caller.
            uint entrySubIdx = (uint)entryDtor.SubIdx;

            // Add entry only if not already present
            if (!odObj.Entries.ContainsKey(entrySubIdx))
            {
                odObj.Entries.Add(entrySubIdx, eniEntry);
            }

            // return current configured entry
            return eniEntry;
        }

        /// <summary>
        /// Process enum data type.
        /// </summary>
        /// <param name="odObj">Eni OD object.</param>
        /// <param name="entryDtor">Eni entry destructor.</param>
        private void ProcessEnumDataType(EcEniCoeOdObject odObj,
                                         EcEniCoeOdCreator.IEntryDtorReadOnly entryDtor)
        {
            // The cast yields null if the data type is not an enum; this method is only reached
            // from ProcessOdType after an enum type check.
            var dataTypeEnum = entryDtor.DataType as EcInfoOdDataTypeEnum;

            // Process simple
            var eniEntry = ProcessSimpleDataType(odObj, entryDtor);
            if (eniEntry != null)
            {
                // The enum entry is first created as a simple entry, and its constants are then
                // attached to the same instance stored in the object.
                eniEntry.CoeOdEnumDescription = new EcEniCoeOdEnumDtor();

                // Create enum constants
                foreach (var oldConstant in dataTypeEnum.Constants)
                {
                    var eniConstant = new EcEniCoeOdEnumConstant
                        {
                            Name = oldConstant.Text,
                            Value = oldConstant.Enum
                        };

                    // Add based CoE object type index
                    eniEntry.CoeOdEnumDescription.Constants.Add(eniConstant);
                }
            }
        }

        /// <summary>
        /// Process complex datatype recursively
        /// </summary>
        /// <param name="odObj">Eni OD object.</param>
        /// <param name="esiOdObject">ESI OD Object.</param>
        /// <param name="entryDtor">Entry destructor.</param>
        internal void ProcessComplexDataType(EcEniCoeOdObject odObj, 
                                             EcInfoOdObject esiOdObject,
                                             EcEniCoeOdCreator.IEntryDtorReadOnly entryDtor)
        {
            if (Logger.InternalError.AssertArgument(
                odObj != null && esiOdObject != null && entryDtor != null,
                "ProcessComplexDataType: odObj/esiOdObject/entryDtor is null")) return;

            // Only called for complex data types, so the cast is expected to succeed.
            var complexDataType = entryDtor.DataType as EcInfoOdDataTypeComplex;

            // Loop through subitems
            var entryDtorLocal = entryDtor.Flags;

            // counter counts sub items in processing order and is used to build "SubIndex NNN"
            // names when an item is named "Elements".
            var counter = 0;
            foreach (var pair in complexDataType.SubItems)
            {
                // Generate simple type EntryDtor information
                var childEntryDtor = pair.Value;
                var simpleEntryDtor = new EntryDtor
                    {
                        Flags = entryDtor.Flags,
                        Name = esiOdObject.Name,
                    };

                // A sub item without an explicit sub index defaults to 1.
                simpleEntryDtor.SubIdx = (int)(childEntryDtor.SubIndex ?? 1);

                // Resolve dependent data type (within scope)
                EcInfoOdDataType subDataType;
                // An unresolved member type stops the whole structure: members already processed
                // stay, and the remaining ones are skipped.
                if (!esiOdObject.Parent.DataTypes.TryGetValue(childEntryDtor.TypeName, out subDataType))
                {
                    // NOTIFICATION // Data type not available
                    odObj.Od.AppInstance.EniEngine.Notify(
                        EcEniEngineCode.EWrnCoeOdDatatypeIsNotDeclared,
                        _slave.Name, childEntryDtor.TypeName);
                    return;
                }

                simpleEntryDtor.DataType = subDataType;

                simpleEntryDtor.Name = childEntryDtor.Name;
                // A member without its own flags inherits the flags of the enclosing object.
                simpleEntryDtor.Flags = childEntryDtor.Flags ?? entryDtorLocal;

                if (esiOdObject.Info != null)
                {
                    var subItemName = simpleEntryDtor.Name;
                    // Members named "Elements" are matched against info sub items by position,
                    // e.g. the third member looks up "SubIndex 002".
                    if (simpleEntryDtor.Name.Equals("Elements"))
                    {
                        subItemName = String.Format("SubIndex {0:D3}", counter);
                    }

                    var subItem = esiOdObject.Info.SubItems.FirstOrDefault(s => s.Name.Equals(subItemName));
                    if (subItem != null)
                    {
                        if (subItem.Info != null)
                            simpleEntryDtor.ObjInfo = subItem.Info;
                    }
                }

                // Proceed recursively
                ProcessOdType(odObj, esiOdObject, simpleEntryDtor);
                // Each member is dispatched through ProcessOdType, so nested arrays, enums and
                // structures are expanded recursively.
                counter++;
            }
        }


        /// <summary>
        /// Adds the missing sub index 000.
        /// </summary>
        /// <param name="esiOdObject">ESI OD Object</param>
        private void AddMissingSubIndex000(EcInfoOdObject esiOdObject)
        {
            // We found a subindex missing in the ESI (lines count is bigger then number of rows)
            // therefore we add subitem 0 by default

            if (esiOdObject.Info.SubItems[0].Name.Equals("SubIndex 000"))
            {
                return; // Already exists
            }

            // Sub index 0 holds the element count as a byte default; e.g. 4 described sub items
            // give a default of 4 before the new item is inserted in front.
            var info = new EcInfoOdSubItem(esiOdObject.Info)
                {
                    Name = "SubIndex 000",
                    Info = new EcInfoOdObjectInfo
                        {
                            DefaultValue = (byte)esiOdObject.Info.SubItems.Count
                        }
                };

            // Inserting at position 0 shifts all existing sub items up by one, so name lookups by
            // "SubIndex NNN" match their sub index afterwards.
            esiOdObject.Info.SubItems.Insert(0, info);
        }

        /// <summary>
        /// Process array datatype.
        /// </summary>
        /// <param name="odObj">Eni OD object.</param>
        /// <param name="esiOdObject">ESI OD Object.</param>
        /// <param name="entryDtor">Entry destructor.</param>
        internal void ProcessArrayDataType(EcEniCoeOdObject odObj, 
                                            EcInfoOdObject esiOdObject,
                                            EcEniCoeOdCreator.IEntryDtorReadOnly entryDtor)
        {
            if (Logger.InternalError.AssertArgument(
                odObj != null && esiOdObject != null && entryDtor != null,
                "ProcessComplexDataType: odObj/esiOdObject/entryDtor is null")) return;

            var arrayDataType = entryDtor.DataType as EcInfoOdDataTypeArray;

            // Use single dim only
            if (arrayDataType.Dim.Length != 1)
            {
                // NOTIFICATION // Not possible to determine ESI data structure
                odObj.Od.AppInstance.EniEngine.Notify(
                    EcEniEngineCode.EInfUnableToHandleCoeOdObject,
                    odObj.Od.SlaveStationAddress, odObj.CoEDataTypeIdx);
                return;
            }

            // Determine resulting elements
            uint numElements;

            var entryDataType = EcEniCoeOdDataType.ENoEntry;
                entryDataType = EcEniCoeOdDataTypeHelper.Parse(entryDataType, entryDtor.DataType.Name);
            // If the array type name itself parses as a known CoE type, e.g. a string type, it is
            // stored as one entry of that type rather than one entry per element.
            if (entryDataType != EcEniCoeOdDataType.ENoEntry)
            {
                // This definitly a string (octet|visible string) or something else
                // but not an array we have to handle here, therefore we create ONE entry only
                numElements = 1;
            }
            else
            {
                // Create an entry for each element in array
                numElements = arrayDataType.Dim[0].Elements;
            }

            // Create Simple EntryDtors for arrays
            var subIndexIter = entryDtor.SubIdx;
            // Sub indices run consecutively from the caller's sub index, e.g. starting at 0 with 3
            // elements gives 0, 1, 2.
            for (var iter = 0; iter < numElements; iter++)
            {
                // A missing base type name aborts the array; entries created in earlier iterations
                // remain.
                if (arrayDataType.BaseTypeName == null)
                {
                    // NOTIFICATION // Data type not available
                    odObj.Od.AppInstance.EniEngine.Notify(
                        EcEniEngineCode.EWrnCoeOdBaseTypeNameIsNotDeclared,

                    _slave.Address, arrayDataType.Name);
                    return;
                }

                // Create simple entry dtor for each element of that array
                EcInfoOdDataType subDataType;
                if (!esiOdObject.Parent.DataTypes.TryGetValue(arrayDataType.BaseTypeName,
                                             out subDataType))
                {
                    // NOTIFICATION // Data type not available
                    odObj.Od.AppInstance.EniEngine.Notify(
                        EcEniEngineCode.EWrnCoeOdDatatypeIsNotDeclared,
                    _slave.Address, arrayDataType.BaseTypeName);
                    return;
                }

                // @see AddMissingSubIndex000 for more details why we am doing this
                if (esiOdObject.Info != null &&
                    esiOdObject.Info.SubItems.Count > 0 &&
                    esiOdObject.Info.SubItems.Count == numElements)
                {
                    AddMissingSubIndex000(esiOdObject);
                }

                var esiSubItemName = String.Format("SubIndex {0:D3}", subIndexIter);
                var simpleEntryDtor = new EntryDtor
                    {
                        Flags = entryDtor.Flags,
                        Name = entryDtor.Name,
                        DataType = entryDataType == EcEniCoeOdDataType.ENoEntry ? subDataType : arrayDataType,
                        SubIdx = subIndexIter
                    };

                if (esiOdObject.Info != null)
                {
                    var subItemName = entryDtor.Name;
                    // Per-element "SubIndex NNN" names are used only for real arrays with more
                    // than one element named "Elements"; otherwise the lookup uses the entry name
                    // as it stands.
                    if (entryDtor.Name.Equals("Elements") && 
                        numElements > 1)
                    {
                        subItemName = esiSubItemName;
                    }

                    var subItem = esiOdObject.Info.SubItems.FirstOrDefault(s => s.Name.Equals(subItemName));
                    if (subItem != null)
                    {
                        if (subItem.Info != null)
                        {
                            simpleEntryDtor.ObjInfo = subItem.Info;
                            // If name is available in info, overwrite default settings
                            esiSubItemName = subItem.Name;

                            if (subItem.Info != null &&
                                !String.IsNullOrEmpty(subItem.Info.DisplayName))
                            {
                                // A non-empty display name takes precedence over the sub item
                                // name.
                                esiSubItemName = subItem.Info.DisplayName;
                            }
                        }
                    }
                }

                // Use name SubIndex only in case of array and 
                // if default name "Elements" is used    
                // Replace with "SubIndex" prefix
                if (simpleEntryDtor.Name.Equals("Elements"))
                {
                    simpleEntryDtor.Name = esiSubItemName;
                }

                // More than one element or annotation available
                if (numElements != 1 || simpleEntryDtor.ObjInfo != null)
                {
                    simpleEntryDtor.Name = esiSubItemName;
                }

                ProcessSimpleDataType(odObj, simpleEntryDtor);
                subIndexIter++;
            }
        }

        /// <summary>
        /// Process OD type.
        /// </summary>
        /// <param name="odObj">Eni OD object.</param>
        /// <param name="esiOdObject">ESI OD object.</param>
        /// <param name="entryDtor">Entry destructor.</param>
        private void ProcessOdType(EcEniCoeOdObject odObj, 
                                    EcInfoOdObject esiOdObject,
                                    EcEniCoeOdCreator.IEntryDtorReadOnly entryDtor)
        {
            // Order matters only if these types overlap; any type matching none of the four is
            // reported and produces no entries.
            if (entryDtor.DataType is EcInfoOdDataTypeSimple)
            {
                ProcessSimpleDataType(odObj, entryDtor);
                return;
            }

            if (entryDtor.DataType is EcInfoOdDataTypeArray)
            {
                ProcessArrayDataType(odObj, esiOdObject, entryDtor);
                return;
            }

            if (entryDtor.DataType is EcInfoOdDataTypeEnum)
            {
                ProcessEnumDataType(odObj, entryDtor);
                return;
            }

            if (entryDtor.DataType is EcInfoOdDataTypeComplex)
            {
                ProcessComplexDataType(odObj, esiOdObject, entryDtor);
                return;
            }

            // NOTIFICATION // Not possible to determine ESI data structure
            odObj.Od.AppInstance.EniEngine.Notify(
                EcEniEngineCode.EInfDatatypeNotFound,
                odObj.Od.SlaveStationAddress, odObj.CoEDataTypeIdx);
        }

        /// <summary>
        /// Process OD object statically.
        /// </summary>
        /// <param name="odObj">Eni OD object.</param>
        /// <param name="esiOdObject">Esi OD object.</param>
        private void ProcessOdObject(EcEniCoeOdObject odObj, EcInfoOdObject esiOdObject)
        {
            // Get internal data structure declaration
            EcInfoOdDataType esiSlaveDataType;
            // An object whose type is not declared in its parent's type table is reported and left
            // without entries.
            if (!esiOdObject.Parent.DataTypes.TryGetValue(esiOdObject.TypeName, out esiSlaveDataType))
            {
                odObj.Od.AppInstance.EniEngine.Notify(
                    EcEniEngineCode.EWrnCoeOdDatatypeIsNotDeclared,
                    _slave.Name, esiOdObject.TypeName);
                return;
            }

            // Explicit use of datatype only
            var entry = new EntryDtor
                {
                    Flags = esiOdObject.Flags,
                    ObjInfo = esiOdObject.Info,
                    SubIdx = 0,
                    Name = esiOdObject.Name,
                    DataType = esiSlaveDataType
                };

            ProcessOdType(odObj, esiOdObject, entry);
        }
    }

    /// <summary>
    /// CoE Object Dictionary index based on slave address
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", 
        Justification = "Use field type for better understanding")]
    public class EcEniCoeOd
    {
        /// <summary>
        /// Gets the OD index.
        /// </summary>
        public SortedDictionary<uint, EcEniCoeOdObject> Objects { get; private set; }

        /// <summary>
        /// Gets the application instance.
        /// </summary>
        internal EcEniFile AppInstance { get; set; }

        /// <summary>
        /// Gets the slave station address.
        /// </summary>
        internal uint SlaveStationAddress { get; private set; }

        /// <summary>
        /// Gets the ESI offline OD (based on the ESI file)
        /// </summary>
        internal EcInfoOd OfflineOd { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEniCoeOd" /> class.
        /// </summary>
        /// <param name="appInstance">The application instance.</param>
        /// <param name="slaveStationAddress">The slave station address.</param>
        /// <param name="offlineOd">Esi OD</param>
        internal EcEniCoeOd(EcEniFile appInstance, uint slaveStationAddress, EcInfoOd offlineOd)
        {
            // A sorted dictionary keeps objects in ascending index order whatever order the ESI
            // lists them in.
            Objects = new SortedDictionary<uint, EcEniCoeOdObject>();
            AppInstance = appInstance;
            SlaveStationAddress = slaveStationAddress;
            OfflineOd = offlineOd;
        }

        /// <summary>
        /// Updates the entries from slave object.
        /// </summary>
        public virtual void UpdateObjectsFromSlave()
        {
            return;
        }

        /// <summary>
        /// Updates sub indices for specific object index.
        /// </summary>
        /// <param name="index">The object index.</param>
        /// <param name="onFirstRowExpandOnly">if set to <c>true</c> [on first row expand only].</param>
        /// <returns>
        ///   <c>true</c> if changes occurred
        /// </returns>
        public virtual bool UpdateSubIndices(uint index, bool onFirstRowExpandOnly)
        {
            return false;
        }
    }

    /// <summary>
    /// CoE Object Directory index with all SubIndices
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", 
        Justification = "Use field type for better understanding")]
    public class EcEniCoeOdObject
    {
        /// <summary>
        /// Gets or sets the od
        /// </summary>
        internal EcEniCoeOd Od { get; set; }

        /// <summary>
        /// Gets or sets index
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// Gets or sets name of object
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets eds type index
        /// </summary>
        public uint CoEDataTypeIdx { get; set; }

        /// <summary>
        /// Gets or sets size of this data type in bit
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [depend on slot].
        /// </summary>
        /// <value><c>true</c> if [depend on slot]; otherwise, <c>false</c>.</value>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [depend on slot group].
        /// </summary>
        /// <value><c>true</c> if [depend on slot group]; otherwise, <c>false</c>.</value>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// Gets or sets SubIndex entries
        /// </summary>
        public SortedDictionary<uint, EcEniCoeOdEntry> Entries { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEniCoeOdObject" /> class.
        /// </summary>
        /// <param name="od">Object index directory
        /// </param>
        public EcEniCoeOdObject(EcEniCoeOd od)
        {
            Od = od;
            // Entries are kept sorted by sub index, and each sub index appears only once.
            Entries = new SortedDictionary<uint, EcEniCoeOdEntry>();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Example: index 0x1018 named "Identity" with 5 entries prints "0x1018:Identity (5)".
            return String.Format("0x{0:x}:{1} ({2})", Index, Name, Entries.Count);
        }

        /// <summary>
        /// Updates the entries from slave.
        /// </summary>
        public virtual void UpdateEntriesFromSlave()
        {
            return;
        }
    }

        
    /// <summary>
    /// CoE Object Directory index SubIndices flags
    /// </summary>
    public class EcEniCoeOdFlags
    {
        /// <summary>
        /// Gets or sets flag rx pdo mapping flag.
        /// </summary>
        public bool RxPdoMapping { get; set; }

        /// <summary>
        /// Gets or sets flag TX pdo mapping.
        /// </summary>
        public bool TxPdoMapping { get; set; }

        /// <summary>
        /// Gets or sets the pre op access flags.
        /// </summary>
        public EcEniCoeOdAccessFlags PreOpAccess { get; set; }

        /// <summary>
        /// Gets or sets the safe op and access flags.
        /// </summary>
        public EcEniCoeOdAccessFlags SafeOpAccess { get; set; }

        /// <summary>
        /// Gets or sets the op access flags.
        /// </summary>
        public EcEniCoeOdAccessFlags OpAccess { get; set; }

        /// <summary>
        /// Gets or sets flag indication whether value must be reset on errors.
        /// </summary>
        public bool? Backup { get; set; }

        /// <summary>
        /// Gets or sets flag indication whether value is a configuration value.
        /// </summary>
        public bool? Setting { get; set; }


        #region IFormattable Member
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Example output: "RX -- ( " followed by the PreOp, SafeOp and Op access names, then "
            // )".
            return ""
                   +
                   (RxPdoMapping ? "RX " : "-- ")
                   +
                   (TxPdoMapping ? "TX " : "-- ")
                   + "( "
                   + EcEniCoeOdAccessFlagsHelper.GetName(PreOpAccess) + " "
                   + EcEniCoeOdAccessFlagsHelper.GetName(SafeOpAccess) + " "
                   + EcEniCoeOdAccessFlagsHelper.GetName(OpAccess)
                   + " )"
                   ;
        }
        #endregion
    }

    /// <summary>
    /// CoE Enumerated type Description
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", 
        Justification = "Use field type for better understanding")]
    public class EcEniCoeOdEnumDtor
    {
        /// <summary>
        /// Gets or sets the constants.
        /// </summary>
        public List<EcEniCoeOdEnumConstant> Constants { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEniCoeOdEnumDtor" /> class.
        /// </summary>
        public EcEniCoeOdEnumDtor()
        {
            Constants = new List<EcEniCoeOdEnumConstant>();
        }
    }
}
