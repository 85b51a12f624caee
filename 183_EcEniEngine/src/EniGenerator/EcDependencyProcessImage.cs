using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Dependency information of Process Data Image
    /// </summary>
    internal class EcDependencyProcessImage
    {
        /// <summary>
        /// The master configuration
        /// </summary>
        public EcConfigDevice Configuration { get; protected set; }

        /// <summary>
        /// Protected constructor prevents class instantiation from outside our assembly
        /// </summary>
        /// <param name="cfg">The configuration of the master device</param>
        protected EcDependencyProcessImage(EcConfigDevice cfg)
        {
            // Configuration must carry Dependency.SyncUnitPairs before any lookup method runs.
            Configuration = cfg;
        }

        /// <summary>
        /// Generate the information of the process image
        /// </summary>
        /// <returns>Flag indicates whether it's failed or ok</returns>
        public virtual bool Generate()
        {
            // derived classes should override this method
            return false;
        }

        /// <summary>
        /// Generate process variables available
        /// </summary>
        /// <param name="type">process data input or output</param>
        /// <returns>the list of variables</returns>
        public virtual List<Variable> GenerateVariables(EcPdoType type)
        {
            var variables = new List<Variable>();
            return variables;
        }

        /// <summary>
        /// In byte size the total process image has
        /// </summary>
        /// <returns></returns>
        public virtual uint GetImageInByteSize()
        {
            return 0;
        }

        
        /// <summary>
        /// Out byte size the total process image has
        /// </summary>
        /// <returns></returns>
        public virtual uint GetImageOutByteSize()
        {
            return 0;
        }

        /// <summary>
        /// Looks up all synchronisation unit pairs using by a given slave configuration
        /// </summary>
        /// <param name="physAddr">The physical address of the slave</param>
        /// <returns>All synchronisation unit pairs using by the slave</returns>
        public List<EcDependencySyncUnitPair> LookupSyncUnitPairs(uint physAddr)
        {
            // Returns every pair whose slave has the given physical address, in stored order, and
            // an empty list if there are none.
            return (from p in Configuration.Dependency.SyncUnitPairs where p.SlaveConfig.Settings.PhysAddr == physAddr select p).ToList();
        }

        /// <summary>
        /// Looks up synchronisation unit the first sync manager belongs to
        /// </summary>
        /// <param name="physAddr">The physical address of the slave</param>
        /// <param name="smIdx">The index of the sync manager to analyse</param>
        /// <returns>the synchronisation unit owns the sync manager. null otherwise</returns>
        public EcDependencySyncUnit LookupSyncUnit(uint physAddr, Int32 smIdx)
        {
            var syncUnitPairs = LookupSyncUnitPairs(physAddr);
            return LookupSyncUnit(syncUnitPairs, smIdx);
        }

        /// <summary>
        /// Looks up synchronisation unit the first sync manager belongs to
        /// </summary>
        /// <param name="syncUnitPairs">The synchronisation unit pairs to analyze</param>
        /// <param name="smIdx">The index of the sync manager to analyse</param>
        /// <returns>the synchronisation unit owns the sync manager. null otherwise</returns>
        public static EcDependencySyncUnit LookupSyncUnit(List<EcDependencySyncUnitPair> syncUnitPairs, int smIdx)
        {
            // The first match wins, and Su1 is checked before Su2 within each pair. Su1 must not
            // be null; Su2 may be null.
            foreach (EcDependencySyncUnitPair p in syncUnitPairs)
            {
                EcDependencySyncUnit su1 = p.Su1;
                EcDependencySyncUnit su2 = p.Su2;

                if (su1.HasSyncManager(smIdx))
                    return su1;
                if ((null != su2) && (su2.HasSyncManager(smIdx)))
                    return su2;
            }
            return null;
        }

        /// <summary>
        /// Insert a variable item into process image
        /// </summary>
        /// <param name="pdo"></param>
        /// <param name="variables"></param>
        public static void GenerateVariablesOfPdo(EcDependencyPdo pdo, List<Variable> variables)
        {
            // var, baseEntry and baseName carry the current variable between loop passes, so bit
            // entries that follow can be merged into it.
            Variable var = null;
            EcDependencyPdoEntry baseEntry = null;
            string baseName = null;
            string pdoEntryName;

            // process all entries in order
            foreach (var pdoEntry in pdo.PdoEntries)
            {
                // we build a variable using the PDO entry name and the PDO buffer address as offset

                // get valid PDO entry name
                pdoEntryName = string.IsNullOrEmpty(pdoEntry.Information.Name) ? "[-]" : pdoEntry.Information.Name;
                // build qualified name pdo.name + . + entry.name
                string name = $"{pdo.SlaveConfig.Settings.CustomName}.{pdo.Information.Name}.{pdoEntryName}";

                // A custom name replaces the built name, but merging still compares against the
                // plain entry name.
                if (null != pdoEntry.Information.CustomProcessVariableName)
                    name = pdoEntry.Information.CustomProcessVariableName;

                // check if entry is a bit based member of an existing variable
                // (if so we add it to that variable)
                if ((null != var) && (null != baseName) &&
                    !string.IsNullOrEmpty(pdoEntry.Information.RootVarName) &&
                    ((baseName == pdoEntry.Information.Name) ||
                     (baseName == pdoEntry.Information.RootVarName)))
                {
                    // The length is added only when the root names also match or the root name equals
                    // the base name, so any other such entry is neither merged nor emitted as a variable of its own.
                    if ((pdoEntry.Information.RootVarName == baseEntry.Information.RootVarName) ||
                        (baseName == pdoEntry.Information.RootVarName))
                        var.BitLen += pdoEntry.Information.BitLen;

                }
                else
                {
                    // else create a new variable
                    // if index of entry is zero then we have a padding entry
                    // padding entrys are omitted as they have no practical purpose
                    if ((0 == pdoEntry.Information.Index) ||
                        ((null == pdoEntry.Information.Name) && (null == pdoEntry.Information.Datatype)))
                    {
                        // A padding entry ends the current variable, so bit entries after it
                        // cannot merge into the variable before it.
                        var = null;
                        baseEntry = null;
                        baseName = null;
                    }
                    else
                    {

                        // create a new variable regarding to given PDO entry
                        var = new Variable
                        {
                            Name = name,
                            Comment = pdoEntry.Information.Comment,
                            Datatype = pdoEntry.Information.Datatype,
                            BitLen = pdoEntry.Information.BitLen,
                            BitOffs = pdoEntry.BitOffs
                        };
                        // store information
                        baseEntry = pdoEntry;
                        // baseName holds the "[-]" placeholder for unnamed entries, so the merge
                        // test never matches an unnamed entry's own null name.
                        baseName = pdoEntryName;
                        // add variable to list
                        variables.Add(var);
                    }
                }
            }
        }

        /// <summary>
        /// Comprises generated information about process variable
        /// </summary>
        public class Variable
        {
            /// <summary>
            /// The variable name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Bit length of the variable
            /// </summary>
            public uint BitLen { get; set; }

            /// <summary>
            /// The comment
            /// </summary>
            public string Comment { get; set; }

            /// <summary>
            /// The type of the variable
            /// </summary>
            public string Datatype { get; set; }

            /// <summary>
            /// Bit offset inside process image
            /// </summary>
            public uint BitOffs { get; set; }
        }
    }
}
