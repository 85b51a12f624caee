using System.Collections.Generic;
using System.Linq;
using EcEniEngine.EniGenerator;

namespace EcEniEngine
{
    ///<summary>
    /// Read the variables from the slave
    ///</summary>
    public class EcEniSlaveVariables
    {
        public const string DefaultGroupInfo = "Id 0: Default 0";

        ///<summary>
        /// Slave that owns this list of variables.
        ///</summary>
        public EcEniSlave Slave { get; protected set; }
        ///<summary>
        /// List ot Variable-objects or null when reading is not successful.
        ///</summary>
        public List<Variable> Variables { get; protected set; }
        /// <summary>
        /// List of Alias-variables on application layer.
        /// Variables in the list are linked to variables in the PDO mapping.
        /// </summary>
        public List<AliasVariable> AliasList { get; protected set; }

        ///<summary>
        /// Hidden constructor. Use Create() to instantiate an object.
        ///</summary>
        private EcEniSlaveVariables(EcEniSlave slave)
        {
            Slave = slave;
            Variables = new List<Variable>();
            AliasList = new List<AliasVariable>();
        }
        ///<summary>
        /// Create an object that reads PDOs and PDO entries of a slave and initialize it. 
        ///</summary>
        ///<param name="slave">Slave object that will be used for reading.</param> 
        ///<returns>null if failed or initialized object otherwise.</returns>
        public static EcEniSlaveVariables Create(EcEniSlave slave)
        {
            // AssertArgument returns true when the assertion fails, so a null slave makes Create
            // return null.
            if (Logger.InternalError.AssertArgument(slave != null, "EcEniSlaveVariables: slave is null!"))
                return null;

            EcEniSlaveVariables deviceVariables = new EcEniSlaveVariables(slave);
            return deviceVariables;
        }
        ///<summary>
        ///Read slave variables from slave object information.
        ///Note: Tics may only be read at the starting phase!
        ///</summary>    
        ///<returns>False if variables could not be read. Check the variables after a successful read
        ///with Variables != null.</returns>
        public bool Read()
        {
            // First Clear
            Variables.Clear();

            List<EcDependencyPdo> depPdoList = Slave.SlaveConfig.Dependency.ProcessData.PdoList;
            if (depPdoList == null)
                return true;

            foreach (EcDependencyPdo dependencyPdo in depPdoList)
            {
                if (dependencyPdo == null) continue;
                // PDOs without a sync manager assignment are not mapped into process data and
                // produce no variables.
                if (!dependencyPdo.Information.Sm.HasValue) continue; // We only have to return those PDOs that are mapped on a SM.
                
                // Sort the entries in the order of their mapping on the corresponding SM.
                List<EcDependencyPdoEntry> mappedEntries   = dependencyPdo.PdoEntries.OrderBy(o => o.BitOffs).ToList();

                // rootVar is reset for every PDO, so continuation entries never merge across PDO
                // boundaries.
                Variable rootVar = null; 
                // Now proceed to create a Variable instance for each mapped pdo entry.
                foreach (EcDependencyPdoEntry depEntry in mappedEntries)
                {
                    if (depEntry == null) continue;
                    
                    // Then we must assign PDOEntries to RootVars.
                    // Each RootVar might have many PDO entries.
                    // We will generate a variable corresponding to a RootVar while matching each of its entries.
                    if(IsRootVarNameEntry(depEntry, rootVar))
                    {
                        // Corresponds to a RootVar, first element of the RootVar entries.
                        rootVar = new Variable(this)
                                      {
                                          Path = string.IsNullOrEmpty(Slave.SlaveConfig.Settings.CustomName)?"" : Slave.SlaveConfig.Settings.CustomName + "." + dependencyPdo.Information.Name + ".",
                                          Name = depEntry.Information.Name,
                                          CustomName = depEntry.Information.CustomProcessVariableName,
                                          Comment = depEntry.Information.Comment,
                                          Offset = depEntry.BitOffs,
                                          Size = depEntry.Information.BitLen,
                                          DataType = depEntry.Information.Datatype,
                                          IsInput = dependencyPdo.Information.Type == EcPdoType.EInput,
                                          EnabledForExport = depEntry.Information.EnabledForExport,
                                          IsAlignmentEntry= depEntry.Information.Datatype == null,
                                          IsInWatchlist = depEntry.Information.IsInWatchlist,
                                          PdoIndex = dependencyPdo.Information.Index,
                                          PdoEntryIndex = depEntry.Information.Index,
                                          PdoEntrySubIndex = depEntry.Information.Subindex ?? 0,
                                          Pdo = Slave.PdosData.FindPdo(dependencyPdo.Information, dependencyPdo.Information.Type == EcPdoType.EOutput),
                                          PdoEntry = Slave.PdosData.FindPdoEntry(dependencyPdo.Information, depEntry.Information, dependencyPdo.Information.Type == EcPdoType.EOutput)
                                      };
                        Variables.Add(rootVar);
                    }
                    else
                    {
                        // Corresponds to another new entry of the current RootVar, increase its size.
                        if (rootVar.PdoEntry != null && depEntry.Information.RootVarName == rootVar.PdoEntry.RootVarName)
                            rootVar.Size += depEntry.Information.BitLen;
                    }          
                }
            }
            // Read AliasLits..
            AliasList.Clear();
            // Alias variables are rebuilt from the dependency data every time, separately from the
            // PDO variables above.
            foreach (EcDependencyVariableAlias depAlias in Slave.SlaveConfig.Dependency.AliasList)
            {
                var newAlias = new AliasVariable
                {
                    PdoIndex = depAlias.Information.PdoIndex,
                    PdoEntryIndex = depAlias.Information.PdoEntryIndex,
                    PdoEntrySubIndex = depAlias.Information.PdoEntrySubIndex,
                    FullName = depAlias.Name,
                    Name = depAlias.Information.Name,
                    DataTypeName = depAlias.Information.DataType,
                    AbsoluteOffset = depAlias.Information.IsRelativeOffset ? depAlias.Information.BitOffset : depAlias.Offset,
                    Size = depAlias.Information.BitSize,
                    IsOutput = depAlias.Information.IsOutput,
                    IsRelativeOffset = depAlias.Information.IsRelativeOffset
                };
                AliasList.Add(newAlias);
            }

            return true;
        }

        private static bool IsRootVarNameEntry(EcDependencyPdoEntry pdoEntry, Variable varNew)
        {
            // (1) Matching PdoEntry can not be identified with its name and root var name. 
            // (2) An entry with known DataType belongs to a complete variable and not to its subparts.
            // (3) An entry with known DataType always has a valid name. 
            // Thus we are matching an PdoEntry to a RootVar.  

            if (varNew == null || varNew.Name == null) 
                return true;  // It is the first RootVar that will be created. 
            if (pdoEntry.Information.Datatype != null) 
                return true;  // ALL RootVars have Datatype which are displayed in Ecmater.EXE.
            if (string.IsNullOrEmpty(pdoEntry.Information.RootVarName)) 
                return true;  // Without RootVarName, no variable will be created. 
            if (varNew.Name != pdoEntry.Information.Name && varNew.Name != pdoEntry.Information.RootVarName) 
                return true; // Matching names can not be identified. 
            
            return false; 
        }

        public static string GetMsuInfo(EcEniSlaveVariables.Variable variable)
        {
            if (Logger.InternalError.Assert(variable != null, "EcEniSlaveVariables.GetMsuInfo: variable is null!"))
                return null;
            if (Logger.InternalError.Assert(variable.Parent != null, "EcEniSlaveVariables.GetMsuInfo: variable.Parent is null!"))
                return null;
            if (Logger.InternalError.Assert(variable.Parent.Slave != null, "EcEniSlaveVariables.GetMsuInfo: variable.Parent.Slave is null!"))
                return null;

            EcEniSlave slave = variable.Parent.Slave;
            // The default text is kept when no pair matches this slave's address.
            string returnPairInfo =  DefaultGroupInfo;
            List<EcEniDeviceCyclicTasks.MasterSyncUnit> masSuLIst = slave.Device.CyclicTasksData.ReadGeneratedMasterSyncUnits(false);
            List<EcEniDeviceCyclicTasks.SyncUnitPair> listOfPairs =  slave.Device.CyclicTasksData.ReadGeneratedSyncUnitPairs(false);
            foreach (EcEniDeviceCyclicTasks.SyncUnitPair pair in listOfPairs)
            {
                if (slave.Address == pair.SlaveAddress )
                {
                    // When the variable's PDO has a sync unit, only pairs with that same sync unit
                    // count. When it has none, any pair of this slave matches.
                    if (variable.Pdo.Su != null)
                    {
                        if (variable.Pdo.Su != pair.SlaveSu)
                        {
                            continue;
                        }
                        // The first matching pair sets a provisional "Id n: Default n" text. A
                        // sync unit name is returned only when the master sync unit list has an
                        // entry with the same id.
                        if (returnPairInfo.Equals(DefaultGroupInfo))
                            returnPairInfo = "Id " + pair.SyncUnit.ToString() + ": Default " + pair.SyncUnit.ToString();
                    }
                    else if (returnPairInfo.Equals(DefaultGroupInfo))
                        returnPairInfo = "Id " + pair.SyncUnit.ToString() + ": Default " + pair.SyncUnit.ToString();


                    foreach (EcEniDeviceCyclicTasks.MasterSyncUnit masterSu in masSuLIst)
                    {
                        if (masterSu.SyncUnitId == pair.SyncUnit)
                        {
                                return "Id " + masterSu.SyncUnitId.ToString() + ": " + masterSu.Name; 
                        }
                    }
                    
                }
            }

            return returnPairInfo;
        }
        ///<summary>
        /// Write PDO entry name of the variable to device.
        ///</summary>
        ///<param name="variable">Variable containing the PDO info.</param> 
        ///<param name="variableName">New name of the variable.</param> 
        ///<param name="changeCompleteVariableName">Change the custom name of the variable instead of the path name.</param> 
        public void WriteName(Variable variable, string variableName, bool changeCompleteVariableName, bool skipUpdateDependencies = false)
        {
            // A variable without its own PDO entry cannot be renamed, so nothing is written.
            if (variable.PdoEntry == null)
                return; // User probably clicked on a root variable and HMI did not deactivate the edit field for renaming.
            // changeCompleteVariableName chooses between the full custom name, which replaces the
            // whole display path, and the plain entry name.
            if (changeCompleteVariableName)
                variable.PdoEntry.CustomProcessVariableName = variableName;
            else
                variable.PdoEntry.Name = variableName;
            // The whole entry list of the PDO is written back so that the changed entry is stored
            // together with its PDO.
            Slave.PdosData.Write(variable.Pdo, null /* Only base type, so take existing type */, variable.Pdo.PdoEntries.ToList(), skipUpdateDependencies);
        }

        ///<summary>
        /// Write comment attribute of the corresponding PDO entry in the slave.
        ///</summary>
        ///<param name="variable">Variable containing the PDO info.</param> 
        ///<param name="comment">New comment of the variable.</param> 
        public void WriteComment(Variable variable, string comment)
        {
            if (variable.PdoEntry == null)
                return; // User probably clicked on a root variable and HMI did not deactivate the edit field for renaming.
            variable.PdoEntry.Comment = comment;   // Will write through to the underlying structures.
            Slave.PdosData.Write(variable.Pdo, null /* Only base type, so take existing type */, variable.Pdo.PdoEntries.ToList(), false);
        }

        ///<summary>
        /// Write atribute EnabledForExport of the corresponding PDO entry in the slave.
        ///</summary>
        ///<param name="variable">Variable containing the PDO info.</param> 
        ///<param name="enabledForExport">New value of EnabledForExport.</param> 
        public void WriteEnabled(Variable variable, bool? enabledForExport)
        {
            if (variable.PdoEntry == null)
                return; // User probably clicked on a root variable and HMI did not deactivate the edit field for renaming.
            variable.PdoEntry.EnabledForExport = enabledForExport;
            Slave.PdosData.Write(variable.Pdo, null /* Only base type, so take existing type */, variable.Pdo.PdoEntries.ToList(), false);
        }



        // Removes all Pdos of null DataType.At the time of writing this method, 
        // only those PDOs were added for alignment. Such PDOs have type only with BitLen = 8.
        private void RemoveAlignmentPDOs(List<EcEniSlavePdo.PdoEntry> entries)
        {
            int i = 0;
            if (entries == null) return;
            // The index only advances when nothing is removed, so neighbouring fillers are not
            // skipped.
            while (i < entries.Count)
            {
                // Only entries matching the filler shape built by InsertAlignmentPDOs are removed:
                // no data type, index 0 and no RootVarName. The 240-bit array continuation entries
                // have Index 0 but carry a RootVarName, so they are kept.
                if (entries[i].Datatype == null && entries[i].Index == 0 && string.IsNullOrEmpty(entries[i].RootVarName))
                    entries.RemoveAt(i);
                else
                    i++;
            }
        }
        // Inserts PDOs at ALL injection points for byte alignment.
        // Our current method will InTegrally divide the BitSize by 8.
        // With bitsum is the bit summation of all non-byte aligned PDO entries in a PDO.
        // Whenever a byte aligned Pdo comes near or in the mixer of such bitsums, a new byte aligned PDO 
        // is placed such that alignment is performed. 
        // If needed, more than 1 byte aligning PDOs are allocated.

        private void InsertAlignmentPDOs(List<EcEniSlavePdo.PdoEntry> entries)
        {
            int i = 0;
            uint bitSum = 0;

            if (entries == null)
                return;
            while (i < entries.Count)
            {
                // Entries of 8 bits or more are treated as byte aligned. Only the total of shorter
                // entries since the last such entry is tracked.
                if (entries[i].BitLen < 8)
                    bitSum += entries[i].BitLen;
                else
                {
                    if(bitSum != 0)
                    {
                        // If control comes here it implies a byte aligned vairiable compes immediately after 1 or  more
                        // non aligned variables. Thus Byte alignment has to be done. 
                        // The total bit sum is done.
                        uint trail = bitSum % 8;
                        if (trail != 0)
                        {
                            EcEniSlavePdo.PdoEntry alignmentEntry = new EcEniSlavePdo.PdoEntry()
                            {
                                Index = 0x0000,
                                Subindex = 0,
                                BitLen = 8 - trail,
                                Name = null,
                                Datatype= null
                            };
                            entries.Insert(i, alignmentEntry);
                            // Skips the filler just inserted, so that together with the ++i below
                            // the loop goes past the byte-sized entry that is now one slot further
                            // on.
                            ++i;
                        }
                        // Reset bitSum.
                        bitSum = 0;
                    }
                }
                ++i;
            }
            // A trailing run of sub-byte entries is padded at the end of the list. Example: 12
            // bits gives trail 4, so a 4-bit filler is added.
            if(bitSum != 0)
            {
                // Byte aligning has to be done at the end of list entries.
                uint trail = bitSum % 8;
                if (trail != 0)
                {
                    EcEniSlavePdo.PdoEntry alignmentEntry = new EcEniSlavePdo.PdoEntry()
                    {
                        Index = 0x0000,
                        Subindex = 0,
                        BitLen = 8 - trail,
                        Name = null,
                        Datatype = null
                    };
                    entries.Add(alignmentEntry);
                }
            }
        }

        private static bool LookupPdoEntry(IEnumerable<EcEniSlavePdo.Pdo> pdoList, uint pdoEntryIndex)
        {
            return pdoList.SelectMany(pdo => pdo.PdoEntries).Any(entry => entry.Index == pdoEntryIndex);
        }

        private static uint? CreatePdoIndex(System.Collections.ObjectModel.ReadOnlyCollection<EcEniSlavePdo.Pdo> pdoList, uint baseAddress)
        {
            // Searches at most 0xFFF candidate indexes starting at baseAddress, for example 0x6000
            // to 0x6FFE. The first index not used by any entry in any PDO of that direction is
            // returned; null means all of them are taken.
            for (uint idx = baseAddress; idx < baseAddress + 0xFFF; idx++)
            {
                if (!LookupPdoEntry(pdoList, idx))
                    return idx;
            }
            return null;
        }

        public bool AddAlias(uint pdoIndex, uint pdoEntryIndex, uint pdoEntrySubIndex, bool isOutput, 
            uint offset, string name, string dataTypeName, uint dataTypeBitLen, 
            bool skipUpdateDependencies = false)
        {
            var newAlias = new EcConfigVariableAlias
            {
                PdoIndex = pdoIndex,
                PdoEntryIndex = pdoEntryIndex,
                PdoEntrySubIndex = pdoEntrySubIndex,
                Name = name,
                DataType = dataTypeName,
                BitOffset = offset,
                BitSize = dataTypeBitLen,
                IsOutput = isOutput,
                IsRelativeOffset = true
                
            };
            // New aliases always use a relative bit offset. EditAlias and DeleteAlias later find
            // them by index, subindex, direction and this offset.
            Slave.SlaveConfig.Settings.AliasList.Add(newAlias);

            if (!skipUpdateDependencies)
            {
                // AliasList is only refreshed from the dependency data on the next Read after
                // UpdateDependencies. Callers that skip it will see stale aliases.
                Slave.Device.UpdateDependencies();
            }

            return true;
        }


        public bool EditAlias(uint pdoIndex, uint pdoEntryIndex, uint pdoEntrySubIndex, bool isOutput,
            uint offset, string newname, bool skipUpdateDependencies = false)
        {
            // Only the first alias matching all five keys is edited. Duplicate aliases with the
            // same keys are left unchanged.
            EcConfigVariableAlias editAlias = Slave.SlaveConfig.Settings.AliasList.FirstOrDefault( a => a.PdoIndex == pdoIndex 
                && a.PdoEntryIndex == pdoEntryIndex && a.PdoEntrySubIndex == pdoEntrySubIndex
                && a.IsOutput == isOutput && a.BitOffset == offset);

            if (editAlias == null) 
                return false;

            editAlias.Name = newname;

            if (!skipUpdateDependencies)
            {
                Slave.Device.UpdateDependencies();
            }
            
            return true;
        }

        public bool DeleteAlias(uint pdoIndex, uint pdoEntryIndex, uint pdoEntrySubIndex, bool isOutput,
           uint offset, bool skipUpdateDependencies = false)
        {
            // Only the first alias matching all five keys is removed. Duplicates remain in the
            // list.
            EcConfigVariableAlias deletedAlias = Slave.SlaveConfig.Settings.AliasList.FirstOrDefault(a => a.PdoIndex == pdoIndex
                && a.PdoEntryIndex == pdoEntryIndex && a.PdoEntrySubIndex == pdoEntrySubIndex
                && a.IsOutput == isOutput && a.BitOffset == offset);

            if (deletedAlias == null) 
                return false;

            Slave.SlaveConfig.Settings.AliasList.Remove(deletedAlias);

            if (!skipUpdateDependencies)
            {
                Slave.Device.UpdateDependencies();
            }

            return true;
        }

        public bool AddVariable(EcEniSlavePdo.Pdo pdo, string pdoEntryName, string dataTypeName, uint dataTypeBitLen, uint arrayCount, bool changeCompleteVariableName = false) 
        {
            EcEniSlave slave = Slave;
            string dt = dataTypeName;
            uint bitLen = dataTypeBitLen;

            // Input PDOs draw new entry indexes from 0x6000 upward and output PDOs from 0x7000
            // upward. Each range is checked only against PDOs of the same direction.
            uint? newIdx = !pdo.IsOutput
                               ? CreatePdoIndex(slave.PdosData.InputPdos, 0x6000)
                               : CreatePdoIndex(slave.PdosData.OutputPdos, 0x7000);
            if (newIdx == null)
                return false;
            
            if(arrayCount != 0)
            {
                switch (bitLen)
                {
                    case 8:
                        // For 8, 16 and 32-bit elements the type becomes an array string with a
                        // bound of arrayCount - 1. Any other element size keeps the scalar type
                        // name, but the bit length is still multiplied by the count.
                        dt = "ARRAY [0.." + (arrayCount - 1).ToString() + "] OF " + (dataTypeName.Equals("SINT")? "SINT" : "BYTE");
                        break;
                    case 16:
                        dt = "ARRAY [0.." + (arrayCount - 1).ToString() + "] OF " + (dataTypeName.Equals("INT")? "INT" : "UINT");
                        break;
                    case 32:
                        dt = "ARRAY [0.." + (arrayCount - 1).ToString() + "] OF " + (dataTypeName.Equals("DINT")? "DINT" : "UDINT");
                        break;
                    default:
                        break;
                }
                // The total size covers all array elements. Example: 16-bit elements with
                // arrayCount 10 give 160 bits.
                bitLen = bitLen * arrayCount;
            }
            List<EcEniSlavePdo.PdoEntry> newEntries = pdo.PdoEntries.ToList();

            // Old alignment fillers are dropped before the new entries are appended.
            // InsertAlignmentPDOs then recomputes padding over the final order, so stale padding
            // does not pile up.
            RemoveAlignmentPDOs(newEntries);
            
            var entries = new List<EcEniSlavePdo.PdoEntry>
                              {
                                  new EcEniSlavePdo.PdoEntry
                                      {
                                          Index = newIdx.Value,
                                          Subindex = 0x01,
                                          BitLen = bitLen > 240 ? 240 : bitLen,
                                          Name = pdoEntryName,
                                          Datatype = dt,
                                          RootVarName = pdoEntryName,
                                          CustomProcessVariableName = changeCompleteVariableName ? Slave.Name + "."+ pdo.Name + "." + pdoEntryName : null
                                      }
                              };
            // Besides the first entry, which holds up to 240 bits, one filler entry of 240 bits is
            // added per further full 240-bit block. Example: 8-bit element with arrayCount 100
            // gives bitLen 800, so the first entry holds 240 and two fillers of 240 follow (i runs
            // 1 and 2), leaving 80 bits for the remainder entry.
            for (uint i = 1; i < (bitLen/240); i++)
            {
                entries.Add(new EcEniSlavePdo.PdoEntry {Index = 0, Subindex = 0, BitLen = 240, Name = "---", RootVarName = pdoEntryName});
            }
            // The remainder entry is added only when the total exceeds 240 bits and is not a whole
            // multiple of 240. Example: 800 % 240 = 80 bits; for bitLen 480 the first entry plus
            // one filler already cover it.
            if (bitLen > 240 && bitLen % 240 != 0)
            {
                entries.Add(new EcEniSlavePdo.PdoEntry { Index = 0, Subindex = 0, BitLen = bitLen%240, Name = "---", RootVarName = pdoEntryName });
            }
            newEntries.AddRange(entries);

            // Set the Fixed flag to false.
            // This was the behaviour of ecmaster.exe. We imitate this.
            pdo.Fixed = false;

            // Set Virtual Flag to False
            pdo.Virtual = false;

            // Alignment has to run after the new entries are appended, because their bit lengths
            // change where padding is needed.
            InsertAlignmentPDOs(newEntries);

            return slave.PdosData.Write(pdo, null /* Only base type, so take existing type */, newEntries, false);
        }

        public void DeleteVariable(EcEniSlavePdo.Pdo pdo, EcEniSlavePdo.PdoEntry pdoEntry)
        {
            List<EcEniSlavePdo.PdoEntry> newEntries    = pdo.PdoEntries.ToList();
            // The root entry is removed first. All entries sharing its RootVarName, such as
            // 240-bit array continuations, are removed below so that none are left over.
            newEntries.Remove(pdoEntry); // First remove the root variable

            // We have to identify the remaining pdo entries by their rootVarName. 
            foreach (EcEniSlavePdo.PdoEntry entry in pdo.PdoEntries.ToList())
            {
                // A null RootVarName never matches, so entries without a root name are not removed
                // as part of another variable.
                if (entry.RootVarName != null && entry.RootVarName == pdoEntry.RootVarName)
                    newEntries.Remove(entry);
            }
            RemoveAlignmentPDOs(newEntries);

            // A PDO left with no entries is flagged virtual. It also loses its mandatory flag, so
            // it can be changed further or left out.
            if (newEntries.Count == 0)
                pdo.Virtual = true;
            pdo.Mandatory = false;


            InsertAlignmentPDOs(newEntries);
            Slave.PdosData.Write(pdo, null /* Only base type, so take existing type */, newEntries, false);
        }

        public bool CanMoveVariable(EcEniSlavePdo.Pdo pdo, EcEniSlavePdo.PdoEntry pdoEntry, int step)
        {
            // First pick up all non null variables of the Pdo, they constitute the single entities.
            List<Variable> realVariables = Variables.Where(v => v.Pdo == pdo).ToList();
            if (realVariables.Count == 0)
                return false; // A Pdo with no references.
            Variable member     = Variables.FirstOrDefault(v => v.Pdo == pdo && v.PdoEntry == pdoEntry);
            if (member == null)
                return false; // No valid variable references.

            // Only a dry run: the final true argument makes MoveItem check whether the move is
            // possible. The list it works on is a copy.
            return EcEniSlavePdo.MoveItem(realVariables, member, step, true);
        }
        /// <summary>
        /// Moves variable in a Pdo by with a step of one, and replaces it in its original place.
        /// It is the responsibility of the caller to ensure the member is expandable:
        /// Otherwise a exception will be raised due to index out of bounds.
        /// This is done to improve speed of Expandable checks.
        /// </summary>
        /// <param name="pdo"></param>
        /// <param name="pdoEntry"></param>
        /// <param name="step"> The 1 direction of movement,if step is  -1, then the variables will be moved
        /// promoted one level up. If positive, they they will be demoted.</param>
        public void MoveVariable(EcEniSlavePdo.Pdo pdo, EcEniSlavePdo.PdoEntry pdoEntry, int step)
        {
            // Consider all non null variables.
            Variable[] realVariables = Variables.Where(v => v.Pdo == pdo && (!v.IsAlignmentEntry)).ToArray();
            Variable member = realVariables.FirstOrDefault(v => v.Pdo == pdo && v.PdoEntry == pdoEntry);
            if (member == null)
                return;
             // The move is checked first and then applied to the local array. The array order then
             // decides the new entry order.
             if (!EcEniSlavePdo.MoveItem(realVariables, member, step, true))
                 return;
            
            if (!EcEniSlavePdo.MoveItem(realVariables, member, step, false))
                return;

            List<EcEniSlavePdo.PdoEntry> entries = pdo.PdoEntries.ToList();
            RemoveAlignmentPDOs(entries);
            List<EcEniSlavePdo.PdoEntry> entriesInOrder = new List<EcEniSlavePdo.PdoEntry>();

            // Here we will get back all entries which are contained in the real variable
            // in the order of the real variable.
            foreach (Variable entry in realVariables)
            {
                // An entry without a root name stands on its own. An entry with one brings all
                // entries of the same RootVarName along, in their current relative order.
                if (entry.PdoEntry.RootVarName == null)
                {
                    entriesInOrder.Add(entry.PdoEntry);
                    continue;
                }
                List<EcEniSlavePdo.PdoEntry> varPdoEntries = entries.Where(e => e.RootVarName == entry.PdoEntry.RootVarName).ToList();
                entriesInOrder.AddRange(varPdoEntries);
            }
            // Padding is recomputed for the new order before writing, since moving entries changes
            // where byte boundaries fall.
            InsertAlignmentPDOs(entriesInOrder);
            Slave.PdosData.Write(pdo, null /* Only base type, so take existing type */, entriesInOrder, false);
        }

        ///<summary>
        /// Calculates Variable offset to be displayed in HMI Slave Variables.
        /// Calculation takes into account that the entry may be a sub variable and should get an offset of its own.
        /// (e.g.: some bits of a byte in a state machine)
        ///</summary>
        /// <param name="pdoIndex">The pdo index in a particular direction of the PDO.</param>
        /// <param name="isOutput">Direction of the PDOs: Input/Output.</param>
        /// <returns></returns>
        public uint CalculatePdoOffset(uint pdoIndex, bool isOutput)
        {
            uint? offset = null;
            foreach (Variable variable in Variables)
            {
                if (variable.Pdo.Index != pdoIndex)
                    continue;
                if (variable.Pdo.IsOutput != isOutput)
                    continue;
                // Keeps the smallest bit offset among the variables of the matching PDO and
                // direction. The result is 0 when no variable matches.
                if (offset != null && variable.Offset > offset)
                    continue;
                offset = variable.Offset;
            }

            return (offset == null) ? 0 : (uint)offset;
        }
        #region lists
        /// <summary>
        /// For the use with EcListHelper.TGridRows.
        /// </summary>
        public class ItemListAliasVariable : EcListHelper.IItemList
        {
            private readonly List<AliasVariable> _list;

            public ItemListAliasVariable(List<AliasVariable> list)
            {
                // A list rejected by the assert leads to an exception here instead of returning
                // null.
                if (Logger.InternalError.AssertListArgument(list, "EcEniSlaveVariables.ItemListAliasVariable: list is null!"))
                    throw new System.ArgumentNullException("list");
                _list = list;
            }
            ///<summary>
            /// Get the variable at position idx.
            ///</summary>
            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }
            ///<summary>
            /// Return the number of items in the list.
            ///</summary>
            public int Size()
            {
                return _list.Count;
            }
        }

        public class AliasVariable : EcListHelper.IItem
        {
            // Referes to the PDO indixes specified in the PdoList. This will determine a unique PDO entry
            public uint PdoIndex { get; set; }
            public uint PdoEntryIndex { get; set; }
            public uint PdoEntrySubIndex { get; set; }

            // Assigned name of the alias variable
            public string Name { get; set; }
            // Name of the dependency entry that has assigned the name (includes group, metric and pdo) 
            public string FullName { get; set; }
            // Absolute offset of the Alias variable (= bit offset of variable)
            public uint AbsoluteOffset { get; set; }
            // Bit size of the Alias variable (must be copied from pdo type)
            public uint Size { get; set; }
            // Type of the entry (well known PDO type), must match the variable size
            public string DataTypeName { get; set; }
            //Is the alias Input or Output (direction)
            public bool IsOutput { get; set; }

            //Whether the byte offset or the bit offset is used when rendering
            public bool IsRelativeOffset { get; set; }

            public string ToListItem()
            {
                return string.Format("Pdo=[{0}]-PdoEntryIndex[{1}]-PdoEntrySubIndex[{2}]-IsOutput[{3}]-OffSet[{4}]",
                                     PdoIndex, 
                                     PdoEntryIndex,
                                     PdoEntrySubIndex, 
                                     IsOutput, 
                                     AbsoluteOffset);
            }

            /// <summary>
            /// The hash is built from a concatenated string without separators, so different field
            /// values can produce the same string.
            /// </summary>
            public int ToHashItem()
            {
                string str = "";
                str += PdoIndex.ToString();
                str += PdoEntryIndex.ToString();
                str += PdoEntrySubIndex.ToString();
                str += string.IsNullOrEmpty(Name) ? "" : Name;
                str += string.IsNullOrEmpty(DataTypeName) ? "" : DataTypeName;
                str += Size.ToString() ;
                str += AbsoluteOffset.ToString();
                str += IsOutput.ToString();
                str += IsRelativeOffset.ToString();
                return str.GetHashCode();
            }
            /// <summary>
            /// Return a string representation of this variable.
            /// </summary>
            public override string ToString()
            {
                return string.IsNullOrEmpty(Name) ? "---" : Name; 
            }
        }   
     

        /// <summary>
        /// For the use with EcListHelper.TGridRows.
        /// </summary>
        public class ItemListVariable : EcListHelper.IItemList
        {
            private readonly List<Variable> _list;

            public ItemListVariable(List<Variable> list)
            {
                // A list rejected by the assert leads to an exception here instead of returning
                // null.
                if (Logger.InternalError.AssertListArgument(list, "EcEniSlaveVariables.ItemListVariable: list is null!"))
                    throw new System.ArgumentNullException("list");
                _list = list;
            }
            ///<summary>
            /// Get the variable at position idx.
            ///</summary>
            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }
            ///<summary>
            /// Return the number of items in the list.
            ///</summary>
            public int Size()
            {
                return _list.Count;
            }
        }

        ///<summary>
        /// Implement the IItem interface to support getting a list.
        ///</summary>
        public class Variable : EcListHelper.IItem
        {
            ///<summary>
            /// Variables belong to the PDOs and a Pdo belongs a cycle/group.
            ///</summary>
            public EcEniSlaveVariables Parent { get; set; }

            // Three Information are derived from data dependency classes.
            // Name and Path combination define a grouped variable.
            public string Path { get; set; } 
            public string Name { get; set; }
            public string CustomName { get; set; }

            // Offset in the Pdo bit mask and size.
            public uint Offset { get; set; } 
            public uint Size { get; set; } 

            // These two are available in Pdo class, but are repeated for ease of access.
            public string DataType { get; set; } 
            public bool IsInput { get; set; }

            // These two are available and must exist in PdoEntry class.
            public bool? EnabledForExport { get; set; }
            public bool IsInWatchlist { get; set; }
            public bool IsAlignmentEntry { get; set; }

            // This is available in PdoEntry class.
            public string Comment { get; set; }

            public uint PdoIndex { get; set; }
            public uint PdoEntryIndex { get; set; }
            public uint PdoEntrySubIndex { get; set; }
            public uint SortingOrder { get; set; }

            public EcEniSlavePdo.Pdo Pdo { get; set; }
            public EcEniSlavePdo.PdoEntry PdoEntry { get; set; }

            public string FullName
            {
                get
                {
                    // A custom name takes priority. An unnamed variable with a path shows "---"
                    // after the path.
                    if(!string.IsNullOrEmpty(CustomName))
                        return CustomName;
                    else if (string.IsNullOrEmpty(Path) && string.IsNullOrEmpty(Name))
                        return string.Empty;
                    else if (!string.IsNullOrEmpty(Name))
                        return Path + Name;
                    else
                        return Path + "---";
                }
            }
            public Variable(EcEniSlaveVariables parent)
            {
                Parent = parent;
            }

            public string ToListItem()
            {
                if (Pdo == null || PdoEntry == null) return "";
                return string.Format("Pdo=[{0}]-PdoEnry[{1}]",Pdo.ToListItem(),PdoEntry.ToListItem());
            }

            public int ToHashItem()
            {
                string str = "";
                str += Pdo == null ? "" : Pdo.ToListItem();
                str += PdoEntry == null ? "" : PdoEntry.ToListItem();
                str += string.IsNullOrEmpty(Name) ? "" : Name;
                str += string.IsNullOrEmpty(Comment) ? "" : Comment;
                str += string.IsNullOrEmpty(DataType) ? "" : DataType;
                str += Size.ToString();
                return str.GetHashCode();
            }

            /// <summary>
            /// Return a string representation of this variable.
            /// </summary>
            public override string ToString()
            {
                // Indexes are printed as four hexadecimal digits and the subindex as two decimal
                // digits. Example: "0x1A00 0x6000:01 Status".
                if (string.IsNullOrEmpty(Name)) return "---";
                return
                    string.Format("0x{0:X4} 0x{1:X4}:{2:D2} {3}", PdoIndex, PdoEntryIndex, PdoEntrySubIndex, Name);
            }
        }
        #endregion
    }

}
