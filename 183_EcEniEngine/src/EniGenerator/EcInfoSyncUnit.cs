using System;
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Represents meta information about sync units found in one slave.
    /// </summary>
    internal class EcInfoSyncUnit
    {
        private uint? _dependencyCyclicTaskIdx;

        /// <summary>
        /// Overall slave information instance owning this unit.
        /// </summary>
        internal EcInfoSlave InformationSlave
        {
            get; private set;
        }

        /// <summary>
        /// Corresponds with "SeparateSu" of the SyncUnit in Slave Esi if set.
        /// </summary>
        public bool? SeparateSu
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "SeparateFrame" of the SyncUnit in Slave Esi if set.
        /// </summary>
        public bool? SeparateFrame
        {
            get; set;
        }

        /// <summary>
        /// String containing list of inspure meta data for this SyncUnit.
        /// </summary>
        public string Content
        {
            get;set;
        }

        /// <summary>
        /// Gets cycle task index contaiing this (read only).
        /// </summary>
        public uint CyclicTaskIdx
        {
            get
            {
                // The index is looked up live in the owner's SyncUnits list. Reordering that list
                // renumbers the units. If this unit is not in the list, IndexOf returns -1, which
                // casts to uint.MaxValue.
                return ((uint)InformationSlave.SyncUnits.IndexOf(this));
            }
        }

        /// <summary>
        /// Gets/Sets cycle task index used to calculate dependencies between SyncUnits.
        /// <para>Defaults to same value as <see cref="CyclicTaskIdx"/>.</para>
        /// </summary>
        public uint DependencyCyclicTaskIdx
        {
            get
            {
                // Until it is set explicitly, this follows CyclicTaskIdx, so it also changes when
                // the list is reordered.
                return (_dependencyCyclicTaskIdx ?? CyclicTaskIdx);
            }
            set
            {
                _dependencyCyclicTaskIdx = value;
            }
        }

        /// <summary>
        /// Flag indicating solitary instance (read only).
        /// </summary>
        public bool IsDefaultSyncUnit
        {
            get;
            protected set;
        }


        /// <summary>
        /// Constructor of instance.
        /// </summary>
        /// <param name="slave">Container owning this SyncUnit.</param>
        internal EcInfoSyncUnit(EcInfoSlave slave)
        {
            InformationSlave = slave;
        }


        /// <summary>
        /// Convenience method to get Identifying string.
        /// </summary>
        public override string ToString()
        {
            return (Content + " (CyclicTask " + CyclicTaskIdx.ToString() + ")");
        }


        #region STATIC_METHODS

        #region IMMUTABLES

        /// <summary>
        /// Creates an immutable solitary SyncUnit and initialize with default values, esi conformant.
        /// </summary>
        /// <param name="slave">Container owning this default SyncUnit.</param>
        /// <returns>Solitary SyncUnit initialized with default values.</returns>
        internal static EcInfoSyncUnit CreateDefaultSu(EcInfoSlave slave)
        {
            // The default unit has empty content, so ToString shows only " (CyclicTask n)".
            return (new EcInfoSyncUnit(slave)
            {
                IsDefaultSyncUnit = true,
                Content = ""
            });
        }

        #endregion

        #region XML_RELATED

        /// <summary>
        /// Deserializes SyncUnit data field in Esi file and instantiates EcInfoSyncUnit for each metadata entry.
        /// </summary>
        /// <param name="serInfo">Serialization info including references used for message reporting and logging.</param>
        /// <returns>EcInfoSyncUnit instance (list) initialized with SyncUnit information found in Esi.</returns>
        internal static List<EcInfoSyncUnit> DeserializeXml(EcSerializationInfo serInfo)
        {
            // A missing SyncUnits node gives null. A node present but empty still gives one
            // default unit.
            if (serInfo.SlaveConfiguration.EsiInformation.SyncUnits == null) return (null);

            List<EcInfoSyncUnit> returnValue = new List<EcInfoSyncUnit>();

            foreach (EcEsiInfoSyncUnit entry in serInfo.SlaveConfiguration.EsiInformation.SyncUnits)
            {
                EcInfoSyncUnit item = new EcInfoSyncUnit(serInfo.SlaveConfiguration.Information)
                {
                    SeparateSu      = entry.SeparateSu,
                    SeparateFrame   = entry.SeparateFrame,
                    Content         = entry.Content
                };

                returnValue.Add(item);
            }

            // This guarantees at least one unit whenever the node exists. CyclicTaskIdx on that
            // unit only works once the returned list is assigned to the owner's SyncUnits.
            if (returnValue.Count == 0)
            {
                returnValue.Add(CreateDefaultSu(serInfo.SlaveConfiguration.Information));
            }
            return (returnValue);
        }

        #endregion

        #endregion
    }
}
