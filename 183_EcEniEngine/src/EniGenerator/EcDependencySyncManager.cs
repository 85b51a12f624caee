using System;
using System.Collections.Generic;
using System.Linq;
using EcEniEngine.Xml;
using EcEniEngine.Xml.Esi;
using EcEniEngine.Xml.Eni;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Container class for configuration and SyncUnit synchronization cycle dependencies between pdo, sm and slave.
    /// </summary>
    internal class EcDependencySyncManager
    {
        /// <summary>
        /// Reference to ENI configuration holding the slave instance this settings are taken.
        /// </summary>
        public EcConfigSlave Configuration
        {
            get; set;
        }

        /// <summary>
        /// Reference to sync manager read from ESI source document.
        /// <para>Corresponds with node Slave/SyncManagers/SyncManager in Esi.</para>
        /// </summary>
        public EcInfoSyncManager Information
        {
            get; set;
        }

        /// <summary>
        /// Sm index counting, 0.n
        /// <para>Corresponds with node EniSlaveSyncManager[x] in Eni.</para>
        /// </summary>
        public uint Index
        {
            get; set;
        }

        /// <summary>
        /// List of pummary of Pdos for this SyncManager.
        /// <para>Corresponds with node Slave/SyncManagers/SyncManager/Pdo in Esi.</para>
        /// </summary>
        public List<EcInfoPdo> PdoList
        {
            get; set;
        }

        /// <summary>
        /// Construct a new SyncManager settings dependency container.
        /// </summary>
        /// <param name="config">Slave settings/configuration instance.</param>
        /// <param name="info">Slave information instance.</param>
        public EcDependencySyncManager(EcConfigSlave config, EcInfoSyncManager info)
        {
            // Index is not set by the constructor and starts at 0 until the caller assigns the
            // sync manager position.
            Configuration = config;
            Information = info;
            // The PDO list always starts empty and non-null, so callers may add to it without a
            // check.
            PdoList = new List<EcInfoPdo>();
        }
    }
}
