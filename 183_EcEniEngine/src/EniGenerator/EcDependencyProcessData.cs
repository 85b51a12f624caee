using System;
using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// A processdata layout
    /// </summary>
    internal class EcDependencyProcessDataLayout
    {
        /// <summary>
        /// Start offset in bits
        /// </summary>
        public uint BitStart { get; set; }

        /// <summary>
        /// Bit range
        /// </summary>
        public uint BitLength { get; set; }
    }

    /// <summary>
    /// Dependency profile
    /// </summary>
    sealed internal class EcDependencyProcessData
    {
        /// <summary>
        /// Slave configuration
        /// </summary>
        public EcConfigSlave Configuration { get; set; }

        /// <summary>
        /// Computed sync manager list
        /// </summary>
        public List<EcDependencySyncManager> SyncManagers { get; set; }

        /// <summary>
        /// Computed pdo list
        /// </summary>
        public List<EcDependencyPdo> PdoList { get; set; }

        /// <summary>
        /// List of layout for direction master to slave
        /// </summary>
        public List<EcDependencyProcessDataLayout> SendLayout { get; set; }

        /// <summary>
        /// List of layout for direction slave to master
        /// </summary>
        public List<EcDependencyProcessDataLayout> RecvLayout { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cfg">the slave configuration</param>
        public EcDependencyProcessData(EcConfigSlave cfg)
        {
            Configuration = cfg;
            SyncManagers = new List<EcDependencySyncManager>();
            // Send and receive layouts start empty and are not filled by Update.
            SendLayout = new List<EcDependencyProcessDataLayout>();
            RecvLayout = new List<EcDependencyProcessDataLayout>();
            PdoList = new List<EcDependencyPdo>();
        }

        /// <summary>
        /// Append pdos to list of all pdos or make unique
        /// </summary>
        /// <param name="cfgSlave">slave configuration</param>
        /// <param name="dst">destination list</param>
        /// <param name="src">source list</param>
        private void AppendPdos(EcConfigSlave cfgSlave, List<EcDependencyPdo> dst, List<EcInfoPdo> src)
        {
            foreach (EcInfoPdo info in src)
            {
                // An existing dependency object is reused so its offsets and entries survive
                // repeated Updates.
                if (info.Dependency == null)
                {
                    info.Dependency = new EcDependencyPdo(cfgSlave, info);
                }
                dst.Add(info.Dependency);
            }
        }

        /// <summary>
        /// Update all dependent lists
        /// </summary>
        public void Update()
        {
            // index is the position in Information.SyncManagers, counting every sync manager
            // including mailbox ones, because pdo.Sm holds that position. Example: two mailbox
            // managers first put the outputs manager at index 2.
            uint index = 0;
            SyncManagers.Clear();
            foreach (var info in Configuration.Information.SyncManagers)
            {
                if (info.Type == EcSyncManagerType.EInputs || info.Type == EcSyncManagerType.EOutputs)
                {
                    var depSyncManager = new EcDependencySyncManager(Configuration, info);
                    SyncManagers.Add(depSyncManager);
                    // SyncManagers holds only process data managers, so its list positions can
                    // differ from Index.
                    depSyncManager.Index = index;

                    // Copy depending pdo objects into lists
                    List<EcInfoPdo> srcList = info.Type == EcSyncManagerType.EInputs ? Configuration.Settings.InputPdos : Configuration.Settings.OutputPdos;
                    foreach (var pdo in srcList)
                    {
                        // A pdo whose Sm matches no process data manager is in no manager list but
                        // still in PdoList below.
                        if (pdo.Sm == index)
                            depSyncManager.PdoList.Add(pdo);
                    }
                }
                index++;
            }

            PdoList.Clear();
            // Inputs come before outputs in PdoList.
            AppendPdos(Configuration, PdoList, Configuration.Settings.InputPdos);
            AppendPdos(Configuration, PdoList, Configuration.Settings.OutputPdos);
        }
    }
}
