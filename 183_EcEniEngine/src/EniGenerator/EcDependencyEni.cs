using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// This class controls the evaluation of ConfigEniDevice objects.
    /// 
    /// 1. Validate the configuration
    /// - Skipping of these slaves is not yet supported by the all master implementations.
    ///   Some master may be used to permit skipping of some the slaves.
    /// 
    /// 2. Determine dependent values
    /// -> the task related process image, slave position dependent copy intervals and dependency objects like the offsets,
    ///    sizes, too.
    /// -> working counters
    /// 
    /// 3. Create necessary commands to exchange data (either physical read/write or logical read/write)
    /// </summary>
    internal class EcDependencyEni
    {
        /// <summary>
        /// Reference onto the generator object for ENI generation
        /// </summary>
        public EcConfigDevice Configuration { get; set; }

        /// <summary>
        /// Required for ENI generation
        /// </summary>
        public EcDependencyMaster Master { get; set; }

        /// <summary>
        /// Required for ENI generation
        /// </summary>
        public List<EcDependencySlave> Slaves { get; set; }

        /// <summary>
        /// Required for ENI generation w/ logical commands. null if normal commands like
        /// fixed or DC or auto increment are used.
        /// </summary>
        public EcDependencyProcessImage ProcessImage { get; set; }

        /// <summary>
        /// Required for ENI generation w/ logical commands to identify the first dc enabled slave.
        /// The first DC slave will do the datagram time stamping after a logical read/write process
        /// data datagram and is called the 'reference clock' slave.
        /// null if normal commands like fixed or DC or auto increment are used.
        /// </summary>
        public EcDependencySlave FirstDcEnabledSlave { get; set; }

        /// <summary>
        /// Returns the external sync slave after Update. Null if no slave matchs .
        /// </summary>
        public EcDependencySlave ExternalSyncSlave 
        { 
            get 
            { 
                // Returns the first slave whose physical address matches, so duplicate addresses
                // resolve to the earlier slave in the list.
                foreach (EcDependencySlave su in this.Slaves)
                {
                    if (su.Configuration.Settings.PhysAddr == this.Configuration.Settings.Dc.ExternalSyncSlaveAddress)
                    {
                        return su;
                    }
                }

                return null;
            } 
        }

        public List<EcDependencyTraceVariable> TraceVariables { get; set; }

        /// <summary>
        /// List of cyclic tasks used to group chunk of slaves (loop points into the process image).
        /// </summary>
        public List<EcDependencyCyclicTask> CyclicTasks { get; protected set; }

        public List<EcDependencyMasterSyncUnit> MasterSyncUnits { get; protected set; }

        public List<EcDependencySyncUnitPair> SyncUnitPairs { get; protected set; }

        /// <summary>
        ///  Filtered MasterSyncUnit pair list
        /// </summary>
        public List<EcConfigDeviceSyncUnitPair> MasterSyncUnitPairs { get; protected set; }

        /// <summary>
        /// Contains all sync unit group from all tasks
        /// </summary>
        public List<EcSyncUnitGroup> AllSyncUnitGroups { get; set; }

        /// <summary>
        /// Cleared on every Update together with the other derived lists.
        /// </summary>
        public Dictionary<uint, List<EcDependencyCopyInfo>> CopyLinkPatchTable { get; protected set; }

        public EcDependencyEni(EcConfigDevice cfg)
        {
            this.TraceVariables   = new List<EcDependencyTraceVariable>();
            this.CyclicTasks      = new List<EcDependencyCyclicTask>();
            this.SyncUnitPairs    = new List<EcDependencySyncUnitPair>();
            this.MasterSyncUnits  = new List<EcDependencyMasterSyncUnit>();
            this.MasterSyncUnitPairs = new List<EcConfigDeviceSyncUnitPair>();
            this.CopyLinkPatchTable = new Dictionary<uint, List<EcDependencyCopyInfo>>();

            this.Slaves           = new List<EcDependencySlave>();

            this.Configuration    = cfg;
            this.Master           = new EcDependencyMaster(this.Configuration);
            // The default layout is always assigned, so ProcessImage is not null after
            // construction.
            this.ProcessImage     = new EcPdiLayoutDefault(cfg);
        }

        /// <summary>
        /// Execute initial process image calculations
        /// See also: EcEniDevice.GenerateCommands for generation of EtherCAT commands
        /// </summary>
        public void Update()
        {
            EcConfigDevice cfg = this.Configuration;
            Debug.Assert(cfg != null, "cfg != null");

            // All derived lists are reset before the layout is generated, so values from an
            // earlier run never mix with new ones.
            CyclicTasks.Clear();
            MasterSyncUnits.Clear();
            SyncUnitPairs.Clear();
            MasterSyncUnitPairs.Clear();
            Slaves.Clear();
            CopyLinkPatchTable.Clear();

            // These are nulled here so the generation step has to set them again.
            AllSyncUnitGroups = null;
            FirstDcEnabledSlave = null;

            // use the process data image
            this.ProcessImage.Generate();

        }
    }
}
