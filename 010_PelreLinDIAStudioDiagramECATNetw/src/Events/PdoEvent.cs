/*
 * Turns changes in a network's slave collection and in each slave's PDO mapping into batches of
 * PdoEntriesChangedArgs raised through OnPdoEntriesChanged. The base constructor calls Register,
 * which hooks the slave collection. Added slaves are subscribed to their PDO mapping's Changed
 * event and have their assigned PDOs reported. Removed slaves have their assigned PDOs reported
 * empty and are unsubscribed. Mapping changes are translated per action kind into full
 * replacements, emptied PDOs, or added, renamed or removed entries. Each handler gathers its args
 * into one list and raises at most one event per batch.
 */
namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Events
{
    using PelreLin.DranoVel.EtherCATComponentAdapter;

    using PelreLin.DranoVel.Network.EtherCAT;
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;
    using PelreLin.DranoVel.Network.EtherCAT.Pdo;

    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using EsiPdoMappingType = SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType;

    /// <summary>
    /// Holds no state of its own beyond the subscriptions; all PDO data is read from the devices
    /// when a change is handled.
    /// </summary>
    internal class PdoEvent : EventBase, IPdoEvent
    {
        public PdoEvent(Network network)
            : base(network)
        {
        }

        public event System.Action<IEnumerable<PdoEntryChangedArgs>> OnPdoEntryChanged;

        public event System.Action<IEnumerable<PdoEntriesChangedArgs>> OnPdoEntriesChanged;

        /// <summary>
        /// Called from the EventBase constructor after _network is assigned, so the collection is
        /// available here.
        /// </summary>
        protected override void Register()
        {
            _network.Slaves.CollectionChanged += Slaves_CollectionChanged;
        }

        /// <summary>
        /// Called from the EventBase finalizer and detaches the slave collection handler.
        /// </summary>
        protected override void UnRegister()
        {
            _network.Slaves.CollectionChanged -= Slaves_CollectionChanged;
        }

        /// <summary>
        /// Every value other than TxPdo maps to RxPdo, so an unexpected ESI mapping type is
        /// reported as RxPdo.
        /// </summary>
        private static PdoMappingType GetPdoMappingType(EsiPdoMappingType mappingType)
        {
            return mappingType == EsiPdoMappingType.TxPdo ?
                    PdoMappingType.TxPdo :
                    PdoMappingType.RxPdo;
        }

        /// <summary>
        /// Builds a ReplacePdoAllEntries args carrying the PDO's current entries, skipping entries
        /// marked Remove and entries with index 0. A null DependingSlotIndex becomes 0. The
        /// Where/Select query is lazy and reads pdo.PdoEntries when it is enumerated, not here.
        /// </summary>
        private static PdoEntriesChangedArgs CreatePdoUpdateAllEntriesArgs(NodeInfo_ECAT_DeviceBase device, PdoInfo pdo)
        {
            return new PdoEntriesChangedArgs(PdoEntriesChangedType.ReplacePdoAllEntries,
                                             device.Id,
                                             device.Information.DeviceName,
                                             device.Information.StationAddress,
                                             GetPdoMappingType(pdo.MappingType),
                                             pdo.Index,
                                             pdo.Name,
                                             (uint)(pdo.DependingSlotIndex ?? 0),
                                             pdo.PdoEntries.Where(x => x.ModifySymbol != ModifySymbol.Remove && x.Index != 0)
                                                            .Select(x => CreatePdoEntryInformation(x)));
        }

        /// <summary>
        /// Uses the same ReplacePdoAllEntries kind as the update helper but with no entries, so a
        /// receiver replaces the PDO's contents with nothing.
        /// </summary>
        private static PdoEntriesChangedArgs CreatePdoRemoveAllEntriesArgs(NodeInfo_ECAT_DeviceBase device, PdoInfo pdo)
        {
            return new PdoEntriesChangedArgs(PdoEntriesChangedType.ReplacePdoAllEntries,
                                             device.Id,
                                             device.Information.DeviceName,
                                             device.Information.StationAddress,
                                             GetPdoMappingType(pdo.MappingType),
                                             pdo.Index,
                                             pdo.Name,
                                             (uint)(pdo.DependingSlotIndex ?? 0),
                                             Enumerable.Empty<PdoEntriesChangedArgs.PdoEntryInformation>());
        }

        /// <summary>
        /// Copies name, index, subindex, bit length and data type into the args' entry shape.
        /// </summary>
        private static PdoEntriesChangedArgs.PdoEntryInformation CreatePdoEntryInformation(PdoEntryInfo x)
        {
            return new PdoEntriesChangedArgs.PdoEntryInformation(x.Name, x.Index, x.Subindex, x.BitLen, x.Datatype);
        }

        /// <summary>
        /// Passes the given entries through without the index or ModifySymbol filters used for full
        /// replacements.
        /// </summary>
        private static PdoEntriesChangedArgs CreatePdoRenameSomeEntries(NodeInfo_ECAT_DeviceBase device, PdoInfo pdo, IEnumerable<PdoEntryInfo> newEntries)
        {
            return new PdoEntriesChangedArgs(PdoEntriesChangedType.RenameEntries,
                                             device.Id,
                                             device.Information.DeviceName,
                                             device.Information.StationAddress,
                                             GetPdoMappingType(pdo.MappingType),
                                             pdo.Index,
                                             pdo.Name,
                                             (uint)(pdo.DependingSlotIndex ?? 0),
                                             newEntries.Select(x => CreatePdoEntryInformation(x)));
        }

        /// <summary>
        /// Drops entries with index 0 from the added set, but, unlike the full replacement, does
        /// not look at ModifySymbol.
        /// </summary>
        private static PdoEntriesChangedArgs CreatePdoAddSomeEntries(NodeInfo_ECAT_DeviceBase device, PdoInfo pdo, IEnumerable<PdoEntryInfo> newEntries)
        {
            return new PdoEntriesChangedArgs(PdoEntriesChangedType.AddEntries,
                                             device.Id,
                                             device.Information.DeviceName,
                                             device.Information.StationAddress,
                                             GetPdoMappingType(pdo.MappingType),
                                             pdo.Index,
                                             pdo.Name,
                                             (uint)(pdo.DependingSlotIndex ?? 0),
                                             newEntries.Where(x => x.Index != 0).Select(x => CreatePdoEntryInformation(x)));
        }

        /// <summary>
        /// Reports the given old entries as removed, with no filtering.
        /// </summary>
        private static PdoEntriesChangedArgs CreatePdoRemovedArgs(NodeInfo_ECAT_DeviceBase device, PdoInfo pdo, IEnumerable<PdoEntryInfo> oldEntries)
        {
            return new PdoEntriesChangedArgs(PdoEntriesChangedType.RemoveEntries,
                                             device.Id,
                                             device.Information.DeviceName,
                                             device.Information.StationAddress,
                                             GetPdoMappingType(pdo.MappingType),
                                             pdo.Index,
                                             pdo.Name,
                                             (uint)(pdo.DependingSlotIndex ?? 0),
                                             oldEntries.Select(x => CreatePdoEntryInformation(x)));
        }

        /// <summary>
        /// Only Add and Remove are handled. Replace, Move and Reset fall through the switch, so
        /// they change no subscriptions and raise nothing. Items that are not
        /// NodeInfo_ECAT_DeviceBase are skipped by OfType.
        /// </summary>
        private void Slaves_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            List<PdoEntryChangedArgs> pdoEntryChangedArgs = new List<PdoEntryChangedArgs>();
            List<PdoEntriesChangedArgs> pdoEntriesChangedArgs = new List<PdoEntriesChangedArgs>();

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (NodeInfo_ECAT_DeviceBase device in e.NewItems.OfType<NodeInfo_ECAT_DeviceBase>())
                    {
                        // Only devices that can allocate IO mapping get their entries reported on
                        // add.
                        if (device.CanSlaveAllocateIoMapping())
                        {
                            // Tx PDOs are queued before Rx PDOs, and only assigned ones, so the
                            // batch order is all Tx then all Rx for each device.
                            foreach (PdoInfo pdoInfo in device.PdoMapping.TxPdos.Where(x => x.IsAssigned))
                            {
                                pdoEntriesChangedArgs.Add(CreatePdoUpdateAllEntriesArgs(device, pdoInfo));
                            }

                            foreach (PdoInfo pdoInfo in device.PdoMapping.RxPdos.Where(x => x.IsAssigned))
                            {
                                pdoEntriesChangedArgs.Add(CreatePdoUpdateAllEntriesArgs(device, pdoInfo));
                            }
                        }

                        // The subscription is made for every added device, even one that cannot
                        // allocate IO mapping. Later mapping changes on it are therefore still
                        // handled.
                        device.PdoMapping.Changed += PdoMapping_Changed;
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Removal empties every assigned PDO without checking
                    // CanSlaveAllocateIoMapping.
                    foreach (NodeInfo_ECAT_DeviceBase device in e.OldItems.OfType<NodeInfo_ECAT_DeviceBase>())
                    {
                        foreach (PdoInfo pdoInfo in device.PdoMapping.TxPdos.Where(x => x.IsAssigned))
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoRemoveAllEntriesArgs(device, pdoInfo));
                        }

                        foreach (PdoInfo pdoInfo in device.PdoMapping.RxPdos.Where(x => x.IsAssigned))
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoRemoveAllEntriesArgs(device, pdoInfo));
                        }

                        // Detaches the device so a removed slave no longer feeds mapping changes
                        // into this instance.
                        device.PdoMapping.Changed -= PdoMapping_Changed;
                    }

                    break;
            }

            // Skips raising when the batch is empty, for example when added devices have no
            // assigned PDOs.
            if (pdoEntriesChangedArgs.Any())
            {
                InvokePdoEntryChanges(pdoEntriesChangedArgs, pdoEntryChangedArgs);
            }
        }

        /// <summary>
        /// The sender is expected to be the device. Any other sender is ignored and nothing is
        /// raised.
        /// </summary>
        private void PdoMapping_Changed(object sender, WhatHappenToPdo obj)
        {
            if (!(sender is NodeInfo_ECAT_DeviceBase nodeInfoECATDeviceBase))
            {
                return;
            }

            List<PdoEntryChangedArgs> pdoEntryChangedArgs = new List<PdoEntryChangedArgs>();
            List<PdoEntriesChangedArgs> pdoEntriesChangedArgs = new List<PdoEntriesChangedArgs>();

            // When the device cannot allocate IO mapping, the action is ignored. Every PDO in
            // PdoMappingImpl, assigned or not, is reported empty, and the method returns before
            // the switch.
            if (!nodeInfoECATDeviceBase.CanSlaveAllocateIoMapping())
            {
                foreach (PdoInfo pdoInfo in nodeInfoECATDeviceBase.PdoMappingImpl.TxPdos)
                {
                    pdoEntriesChangedArgs.Add(CreatePdoRemoveAllEntriesArgs(nodeInfoECATDeviceBase, pdoInfo));
                }

                foreach (PdoInfo pdoInfo in nodeInfoECATDeviceBase.PdoMappingImpl.RxPdos)
                {
                    pdoEntriesChangedArgs.Add(CreatePdoRemoveAllEntriesArgs(nodeInfoECATDeviceBase, pdoInfo));
                }

                InvokePdoEntryChanges(pdoEntriesChangedArgs, pdoEntryChangedArgs);

                return;
            }

            switch (obj.Action)
            {
                // Nothing returns early without raising an event.
                case WhatHappenToPdo.WhatHappen.Nothing:
                    return;

                // A change of assigned state always empties each affected PDO, whether it is now
                // assigned or not.
                case WhatHappenToPdo.WhatHappen.PdoAssignedStateChanged:
                    foreach (PdoInfo x in obj.AffectedPdos)
                    {
                        pdoEntriesChangedArgs.Add(CreatePdoRemoveAllEntriesArgs(nodeInfoECATDeviceBase, x));
                    }

                    break;

                // The same obj.OldEntries list is attached to every affected PDO, with no
                // IsAssigned check.
                case WhatHappenToPdo.WhatHappen.PdoEntriesRemoved:
                    foreach (PdoInfo x in obj.AffectedPdos)
                    {
                        pdoEntriesChangedArgs.Add(CreatePdoRemovedArgs(nodeInfoECATDeviceBase, x, obj.OldEntries));
                    }

                    break;

                // Unassigned PDOs are dropped from the batch here rather than emptied.
                case WhatHappenToPdo.WhatHappen.PdoUpdatedAllEntries:
                    foreach (PdoInfo x in obj.AffectedPdos)
                    {
                        if (x.IsAssigned)
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoUpdateAllEntriesArgs(nodeInfoECATDeviceBase, x));
                        }
                    }

                    break;
                // obj.NewEntries is shared across all affected PDOs; unassigned PDOs produce no
                // args.
                case WhatHappenToPdo.WhatHappen.PdoEntriesAdded:
                    foreach (PdoInfo x in obj.AffectedPdos)
                    {
                        if (x.IsAssigned)
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoAddSomeEntries(nodeInfoECATDeviceBase, x, obj.NewEntries));
                        }
                    }

                    break;

                // Edited entries go out as RenameEntries, using the new entry values, for assigned
                // PDOs only.
                case WhatHappenToPdo.WhatHappen.PdoEntriesEdited:
                    foreach (PdoInfo x in obj.AffectedPdos)
                    {
                        if (x.IsAssigned)
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoRenameSomeEntries(nodeInfoECATDeviceBase, x, obj.NewEntries));
                        }
                    }

                    break;

                // Assigned PDOs get their full current entries and unassigned ones are emptied, so
                // the receiver ends with the PDO's present state.
                case WhatHappenToPdo.WhatHappen.PdoAdded:
                    foreach (PdoInfo x in obj.AffectedPdos)
                    {
                        if (x.IsAssigned)
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoUpdateAllEntriesArgs(nodeInfoECATDeviceBase, x));
                        }
                        else
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoRemoveAllEntriesArgs(nodeInfoECATDeviceBase, x));
                        }
                    }

                    break;

                // The same rule as PdoAdded: a removal event for a PDO that is still assigned
                // resends its current entries rather than removing it.
                case WhatHappenToPdo.WhatHappen.PdoRemoved:
                    foreach (PdoInfo x in obj.AffectedPdos)
                    {
                        if (x.IsAssigned)
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoUpdateAllEntriesArgs(nodeInfoECATDeviceBase, x));
                        }
                        else
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoRemoveAllEntriesArgs(nodeInfoECATDeviceBase, x));
                        }
                    }

                    break;

                // After a reset, each affected PDO is rebuilt from its current entries or emptied,
                // depending on IsAssigned.
                case WhatHappenToPdo.WhatHappen.PdoReset:
                    foreach (PdoInfo x in obj.AffectedPdos)
                    {
                        if (x.IsAssigned)
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoUpdateAllEntriesArgs(nodeInfoECATDeviceBase, x));
                        }
                        else
                        {
                            pdoEntriesChangedArgs.Add(CreatePdoRemoveAllEntriesArgs(nodeInfoECATDeviceBase, x));
                        }
                    }

                    break;
            }

            // Action values not listed in the switch leave the list empty, and the invoke below
            // then skips raising.
            InvokePdoEntryChanges(pdoEntriesChangedArgs, pdoEntryChangedArgs);
        }

        /// <summary>
        /// Raises one OnPdoEntriesChanged with the whole batch, only when it has at least one item.
        /// With no subscribers, the null-conditional call does nothing.
        /// </summary>
        private void InvokePdoEntryChanges(List<PdoEntriesChangedArgs> pdoEntriesChangedArgs,
                                           List<PdoEntryChangedArgs> pdoEntryChangedArgs)
        {
            if (pdoEntriesChangedArgs.Any())
            {
                OnPdoEntriesChanged?.Invoke(pdoEntriesChangedArgs);
            }
        }
    }
}
