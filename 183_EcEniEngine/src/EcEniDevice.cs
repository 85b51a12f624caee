/*
 * Keeps one EtherCAT device configuration: a root slave standing for the master anchors a physical
 * tree of slaves, and a config-device object holds the settings and the computed dependency data
 * from which ENI and PDI files are generated. Many edit methods only set UpdateDependenciesNeeded.
 * VerifyUpdateDependencies later rebuilds the slave list from the tree, lets the config device
 * recompute, refreshes per-slave and device-level mirrors, and runs duplicate and consistency
 * checks that report through the engine's Notify. UpdateSettings copies config values into
 * SettingsData and SettingsUpdate writes them back. GenerateEni runs this update pass first, then
 * checks restrictions and writes the XML.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.IO;
using EcEniEngine.EniGenerator;
using EcEniEngine.Xml.Eni;
using GroupSettings = EcEniEngine.EniGenerator.EcConfigSlaveGroupSettings;
using HotConnectGroupIdentificationValue = System.UInt16;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// This class represents an EtherCAT Device (EniCheck project file), it comes with a root slave, and provides 
    /// several methods to change its settings.
    /// </summary>
    public class EcEniDevice : IDisposable
    {
        #region Members
        /// <summary>
        /// Top node of the physical slave tree; its ENI-order enumerator drives BuildSlaveList.
        /// Dispose releases it and sets the field to null, so the device must not be updated after
        /// disposal.
        /// </summary>
        private EcEniEngine.EniGenerator.EcToplevelSlaveNode _phyRootNode;
        /// <summary>
        /// Stands for the master side: it is flagged IsRootSlave, and the enumerations in this
        /// class that build slave lists skip it.
        /// </summary>
        private readonly EcEniSlave _rootSlave;

        /// <summary>
        /// Config model that stores the settings, the slave configs rebuilt by BuildSlaveList and
        /// the Dependency results read by the size properties; it stays null when the app instance
        /// had no engine at construction.
        /// </summary>
        private readonly EcEniEngine.EniGenerator.EcConfigDevice _configDevice;
        #endregion

        #region Properties
        public EcEniFile AppInstance { get; private set; }

        public uint InvalidSlavesCounter { get; set; }

        /// <summary>
        /// Starts at 1; StartStationAddress overwrites it and NextStationAddress returns it and
        /// then increments it, so after StartStationAddress = 1001 two reads give 1001 and 1002.
        /// Nothing here checks the value against addresses that slaves already use.
        /// </summary>
        private uint _stationAddressCounter = 1;
        public uint StartStationAddress { set { _stationAddressCounter = value; } }
        /// <summary>
        /// Returns the next unused station address.
        /// It just increments a counter, please be careful to use the address returned.
        /// </summary>
        public uint NextStationAddress { get { return _stationAddressCounter++; } }

        public bool IsConnected { get; set; }

        /// <summary>
        /// Gets or sets the description of this device.
        /// </summary>
        public string Name
        {
            // The description lives on the config device; the setter below also writes it into the
            // root slave's type, so both hold the same text when set through this property.
            get { return ConfigDevice.Description; }
            set
            {
                //do not translate debug-messages!
                if (DraneZa.Logger.InternalError.Assert(this.ConfigDevice != null, null)) return;

                // Root slave type and device description are written together; the constructor
                // sets Name to "Network" after giving the root type the same text, so the pair
                // starts equal.
                this.RootSlave.SlaveConfig.Information.Type = value;
                this.ConfigDevice.Description = value;
            }
        }

        /// <summary>
        /// Returns the device's root slave (slave with Id 0).
        /// </summary>
        public EcEniSlave RootSlave
        {
            get { return _rootSlave; }
        }

        /// <summary>
        /// Returns the first slave after the device's master, it returns null if the device does not contain any slave.
        /// </summary>
        public EcEniSlave FirstSlave
        {
            get
            {
                // ConnectSlaves ties the root's port B to Slaves[0], so this yields the first
                // slave in ENI order as of the last dependency update, and null before any update
                // has linked ports or when there are no slaves.
                if (this.Ports == null) return null;
                var bPort = this.Ports.FirstOrDefault(p => p.Name == EcEniSlave.SlavePort.PortName.EPortB);
                if (bPort != null) return bPort.ConnectedSlave;

                return null;
            }
        }

        /// <summary>
        /// Returns or sets true, if the master uses a virtual endpoint driver connection to bind the local master interface into the
        /// device common topology.
        /// </summary>
        public bool EoeUseEndPointDriver { get; set; }

        /// <summary>
        /// Returns or sets the name of the ethernet connection on the master side, if EoeUseEndPointDriver is enabled. 
        /// </summary>
        public string EoeConnectionName { get; set; }
        #endregion

        #region Methods
        //----------------------------------------------------------------------------------------------
        // internal properties/methods
        //----------------------------------------------------------------------------------------------
        internal EcEniEngine.EniGenerator.EcConfigDevice ConfigDevice
        {
            get { return _configDevice; }
        }

        /// <summary>
        /// Update Dependencies is required
        /// </summary>
        public bool UpdateDependenciesNeeded { get; set; }
        /// <summary>
        /// Set during an update pass to ask VerifyUpdateDependenciesInt for one more pass; it is
        /// cleared at the end of every pass, so it never causes more than one repeat.
        /// </summary>
        internal bool UpdateDependenciesNeededAgain { get; set; }
        /// <summary>
        /// Recomputed by OnUpdateDependency from the current Slaves list on each update.
        /// </summary>
        public bool ContainsImportedSafetySlaves { get; private set; }
        #endregion
        //----------------------------------------------------------------------------------------------
        // public properties
        //----------------------------------------------------------------------------------------------
        #region Properties

        /// <summary>
        /// Returns the Device settings that can be read and modified
        /// </summary>
        /// <value>The settings data.</value>
        public Settings SettingsData { get; private set; }

        /// <summary>
        /// Returns the Group settings that can be read and modified
        /// </summary>
        /// <value>The group settings.</value>
        public List<GroupMember> Groups { get; private set; }

        /// <summary>
        /// Returns the MSU settings that can be read and modified
        /// </summary>
        /// <value>The MSUs data.</value>
        public EcEniDeviceCyclicTasks CyclicTasksData { get; private set; }

        /// <summary>
        /// Returns the slave to slave settings that can be read and modified
        /// </summary>
        /// <value>The slave to slave data.</value>
        public EcEniDeviceSlaveToSlave SlaveToSlaveData { get; private set; }

        /// <summary>
        /// Returns the device trace settings that can be read and modified
        /// </summary>
        /// <value>The trace data.</value>
        public EcEniDeviceTraceData TraceData { get; private set; }
        #endregion

        //----------------------------------------------------------------------------------------------
        // public read-only properties
        //----------------------------------------------------------------------------------------------
        #region Properties
        public ReadOnlyCollection<EcEniSlave.SlavePort> Ports { get { return this.RootSlave.Ports; } }

        /// <summary>
        /// Returns all slaves of the device except the master in eni-order.
        /// </summary>
        public ReadOnlyCollection<EcEniSlave> Slaves { get; private set; }

        /// <summary>
        /// Returns all slaves of the device except the master in physical topology order (configured station address order with repetitive 
        /// increment of topology order).
        /// </summary>
        public ReadOnlyCollection<EcEniSlave> SlavesInBusOrder
        {
            // Built fresh on every read by a pre-order walk from the root node. The alphabetic
            // enumerator is used when the config's process-image layout has the alphabetic ENI
            // order flag, the same rule GetSlavesInEniOrder applies, so the order matches Slaves
            // while the tree is unchanged since the last BuildSlaveList.
            get
            {
                var result = new List<EcEniSlave>();

                var nodeEnum = ConfigDevice.Settings.IsProcessImageLayoutFeatureSet(EcEniEngine.EniGenerator.EcConfigDeviceSettings.EProcessImageLayout.EAlphabeticEniOrder)
                            ? RootSlave.PhysicalTreeNode.PreOrderTraversalEnumeratorAlphabetic
                            : RootSlave.PhysicalTreeNode.PreOrderTraversalEnumerator;

                foreach (var node in nodeEnum)
                {
                    // The walk starts at the root node, which represents the master and is not
                    // returned as a slave.
                    if (node.Value.IsRootSlave) continue;

                    result.Add(node.Value);
                }

                return result.AsReadOnly();
            }
        }
        #endregion

        //----------------------------------------------------------------------------------------------
        // public properties
        //----------------------------------------------------------------------------------------------
        #region Methods
        /// <summary>
        /// Returns the size of the process image inputs in bytes, this always returns 0 until
        /// the first update of the the device's dependencies (see UpdateDependencies() method).
        /// </summary>
        public uint ProcessImageInputByteSize
        {
            get
            {
                // ProcessImage stays null until the config device has computed its dependencies,
                // and the size is then reported as 0.
                EcDependencyEni dependency = ConfigDevice.Dependency;
                return (dependency.ProcessImage != null ? dependency.ProcessImage.GetImageInByteSize() : 0);
            }
        }

        /// <summary>
        /// Returns the size of the process image outputs in bytes, this always returns 0 until
        /// the first update of the the device's dependencies (see UpdateDependencies() method).
        /// </summary>
        public uint ProcessImageOutputByteSize
        {
            get
            {
                // Same rule as the input size: 0 until a process image has been computed.
                EcDependencyEni dependency = ConfigDevice.Dependency;
                return (dependency.ProcessImage != null ? dependency.ProcessImage.GetImageOutByteSize() : 0);
            }
        }

        /// <summary>
        /// Gets or sets updated dependency operation mode.
        /// </summary>
        public EUpdateDependencyMode UpdateDependencyMode
        {
            // Both directions cast between this class's enum and the config's enum, so they rely
            // on the two enums having the same numeric values; VerifyUpdateDependenciesInt tests
            // the config's no-verifications flag to skip all checks.
            get { return (EUpdateDependencyMode)ConfigDevice.Settings.UpdateDependencyMode; }
            set { ConfigDevice.Settings.UpdateDependencyMode = (EcConfigDeviceSettings.EUpdateDependencyMode)value; }
        }

        /// <summary>
        /// Gets the ethernet frame size which need to be allocated.
        /// </summary>
        /// <remarks>The Ethernet frame size is determined only from the cyclic commands.</remarks>
        public uint EthernetFrameSize
        {
            get 
            {
                // Sums the EthernetSize of every computed cyclic task and raises the total to at
                // least 84. Tasks of 30 and 40 bytes give 70, reported as 84; tasks of 60 and 50
                // give 110. With no computed tasks the result is 84.
                uint currentMinimumEthernetFrameSize = 0;
                foreach (EcDependencyCyclicTask item in ConfigDevice.Dependency.CyclicTasks)
                {
                    currentMinimumEthernetFrameSize += item.EthernetSize;
                }
                if (currentMinimumEthernetFrameSize < 84) 
                { 
                    currentMinimumEthernetFrameSize = 84;
                }
                return currentMinimumEthernetFrameSize; 
            }
        }

        /// <summary>
        /// Gets or sets whether this device represents the final instance to provide the eni.
        /// </summary>
        public bool IsFinalRebuild
        {
            // Stored on the config device; in this class it only selects the name of the
            // performance trace in VerifyUpdateDependencies.
            get { return ConfigDevice.IsFinalRebuild; }
            set { ConfigDevice.IsFinalRebuild = value; }
        }

        /// <summary>
        /// Returns the cycle time used for cyclic processdata frames in microseconds.
        /// </summary>
        public uint CycleTimeUs
        {
            get { return ConfigDevice.CycleTimeUs; }
        }

        //----------------------------------------------------------------------------------------------
        // public static methods
        //----------------------------------------------------------------------------------------------
        /// <summary>
        /// Creates a new device
        /// </summary>
        /// <param name="appInstance">EniEngine instance for which the device class should be created</param>
        /// <returns>Created EcEniDevice class with some default settings.</returns>
        public static EcEniDevice CreateDevice(EcEniFile appInstance)
        {
            // A null app instance ends the call here with null.
            if (DraneZa.Logger.InternalError.Assert(appInstance != null, "EcEniDevice.CreateDevice: appInstance is null!")) return null;

            // HideErrors is switched on for the first dependency pass and restored afterwards only
            // if this call switched it on, so a caller that already hid errors keeps that state.
            var hide = false;
            if (!appInstance.HideErrors)
            {
                appInstance.HideErrors = true;
                hide = true;
            }

            var device = new EcEniDevice(appInstance);
            // The constructor leaves UpdateDependenciesNeeded true, so this call runs the full
            // pass: slave list, config dependencies, mirrors and checks.
            device.VerifyUpdateDependencies();

            if (hide) appInstance.HideErrors = false;

            return device;
        }
        #endregion
        //----------------------------------------------------------------------------------------------
        // Constructor and Finalizer
        //----------------------------------------------------------------------------------------------
        #region Constructor and Finalizer
        private EcEniDevice(EcEniFile appInstance, EcConfigDevice cfg = null)
        {
            if (DraneZa.Logger.InternalError.Assert(appInstance != null, "EcEniDevice: appInstance is null!")) return;

            // An explicit config is used as given; otherwise the engine creates one, and without
            // an engine the field stays null, which the assert in the Name setter below then
            // reports.
            this._configDevice = cfg ?? ((appInstance != null && appInstance.EniEngine != null) ? appInstance.EniEngine.CreateDevice() : null);
            
            this.AppInstance = appInstance;
            // The root slave is created first because the physical root node wraps it, and the
            // slave must point back to that node before any tree enumeration runs.
            this._rootSlave = EcEniSlave.CreateSlave(this);
            this._rootSlave.IsRootSlave = true; // By definition

            // The root slave's port layout is set by the port parser from this fixed text.
            this._rootSlave.Port.Parse("YY");
            this._rootSlave.SlaveConfig.Information.Type = "Network";

            _phyRootNode = new EcToplevelSlaveNode(this._rootSlave);
            this._rootSlave.PhysicalTreeNode = _phyRootNode;

            // Goes through the Name setter, which writes the same text into the root slave type
            // and the config description.
            this.Name = "Network";
            // Slaves starts empty so that OnUpdateDependency below, which iterates it, can run
            // before any BuildSlaveList.
            this.Slaves = new List<EcEniSlave>().AsReadOnly();

            // LoadSettings returns an empty Settings object; UpdateSettings fills it during
            // OnUpdateDependency below.
            this.SettingsData = this.LoadSettings();

            this.Groups = new List<GroupMember>();
            // The helper objects are created with a reference to this device and are read at the
            // end of OnUpdateDependency, so they must exist before that call.
            this.CyclicTasksData = EcEniDeviceCyclicTasks.Create(this);
            this.SlaveToSlaveData = EcEniDeviceSlaveToSlave.Create(this);
            this.TraceData = EcEniDeviceTraceData.Create(this);

            // Marks the state stale so the first VerifyUpdateDependencies, as in CreateDevice,
            // does the full pass; OnUpdateDependency alone only refreshes mirrors and does not
            // rebuild the slave list.
            this.UpdateDependenciesNeeded = true;

            this.OnUpdateDependency();
        }

        //----------------------------------------------------------------------------------------------------------------------------
        #region IDisposable

        /// <summary>
        /// Releases all resources allocated by this EcEniDevice instance through this library.
        /// </summary>
        public void Dispose()
        {
            // Releases the tree through Dispose(true) and tells the runtime that no finalizer call
            // is needed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // removes all referenced recursion-dependent classes for a safe cleanup and avoid memory leaks!
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path releases the tree; a call with false does nothing.
            if (!disposing) return;

            if (_phyRootNode != null)
            {
                // The field is nulled after disposal, so a repeated Dispose skips this block.
                _phyRootNode.Dispose();
                _phyRootNode = null;
            }
        }
        #endregion

        /// <summary>
        /// Only marks the device stale; nothing is recomputed here. The work happens in the next
        /// VerifyUpdateDependencies, which GenerateEni also reaches through WriteEniInternal.
        /// </summary>
        public void UpdateDependencies()
        {
            UpdateDependenciesNeeded = true;
        }

        public void VerifyUpdateDependencies(bool force = false)
        {
            // Without force, a device that is not marked stale returns at once; force runs the
            // pass even when nothing was marked.
            if (!force && !UpdateDependenciesNeeded)
            {
                return;
            }

            // The flag is cleared before the work, so an UpdateDependencies call made during the
            // pass leaves it set and the next call runs again.
            UpdateDependenciesNeeded = false;

            // Start and stop statuses bracket the pass, and the inner work runs inside a
            // performance trace whose name depends on IsFinalRebuild.
            AppInstance.EniEngine.Notify(EcEniEngineCode.EStatUpdateDependenciesStarted);
            EcPerfMon.Trace(IsFinalRebuild ? "EcEniDevice.FinalVerifyUpdateDependencies" : "EcEniDevice.VerifyUpdateDependencies", () =>
            {
                VerifyUpdateDependenciesInt(false);
            });
            AppInstance.EniEngine.Notify(EcEniEngineCode.EStatUpdateDependenciesStopped);
        }
        #endregion

        //----------------------------------------------------------------------------------------------------------------------------
        #region Parse
        // parse topology and collect data in order to build ENI-file
        private void VerifyUpdateDependenciesInt(bool againMode)
        {
            // The app's collected engine errors are cleared first, so VerifyNoEniEngineErrors
            // later counts only errors raised during this pass.
            AppInstance.EniEngineErrors.Clear();

            // Order matters: the config's slave list is rebuilt from the tree before the config
            // device computes dependencies, and each slave refreshes from those results before the
            // device-level marks and mirrors are rebuilt.
            BuildSlaveList();

            _configDevice.UpdateDependencies();

            // Each slave refreshes its own data from the newly computed config results.
            foreach (var slave in Slaves) slave.OnUpdateDependency();

            MarkSlavesAsLinked();
            MarkSlavesAsSubDevice();

            // Refreshes settings, groups, port links and helper data; the checks below read the
            // Groups list and the port links produced here.
            OnUpdateDependency();

            // The checks run unless the config's update mode has the no-verifications flag; each
            // one reports at most one finding through Notify, and a finding does not stop the
            // later checks.
            if (!ConfigDevice.Settings.IsUpdateDependencyModeFeatureSet(EcConfigDeviceSettings.EUpdateDependencyMode.ENoVerifications))
            {
                VerifyInvalidSlaves();
                VerifyNoEniEngineErrors();
                VerifyUniquePhySlaveAddresses();
                VerifyUniqueStationAliasAddresses();
                VerifyUniqueSlaveNames();
                // Both are called with tryOnly left at true, so in this pass they only report
                // duplicates; renaming happens only when a caller passes tryOnly as false.
                VerifyUniquePdoEntries(Slaves);
                VerifyUniqueVariableNames(Slaves);
                VerifySupportedMailboxProtocols();
            }

            // A repeat pass is started only from the outer call, so at most two passes run; the
            // flag is cleared after either path.
            if (!againMode && UpdateDependenciesNeededAgain) VerifyUpdateDependenciesInt(true);
            UpdateDependenciesNeededAgain = false;
        }

        /// <summary>
        /// Rebuilds the config device's slave list from the physical tree in ENI order and records,
        /// for each slave hanging below another slave, which parent port it uses and the parent's
        /// physical address.
        /// </summary>
        internal void BuildSlaveList()
        {
            // Cleared first because the list is rebuilt from scratch on each pass.
            _configDevice.Slaves.Clear();

            foreach (var node in _phyRootNode.EniOrderEnumerator)
            {
                EcEniSlave slave = node.Value;
                if (slave.IsRootSlave) continue;

                var cfgSettings = slave.SlaveConfig.Settings;
                // Reset for every slave, so a slave now attached directly to the root does not
                // keep an old previous-port entry.
                cfgSettings.HasPreviousPort = false;

                // Slaves directly under the root get no previous port; only slaves whose parent is
                // a real slave get one.
                if (node.Parent != null && !node.Parent.Value.IsRootSlave)
                {
                    var parentNode = (EcEniPhysicalSlaveNode)node.Parent;
                    EcEniSlave parentSlave = parentNode.Value;
                    // Lookup gives the parent port that holds this child, and only ports B, C and
                    // D are translated to config port numbers.
                    var lookup = parentNode.Lookup(slave);
                    var configPortConn = cfgSettings.PreviousPort;
                    switch (lookup)
                    {
                        case EcEniEngine.EniGenerator.EcEniPort.EPortB: configPortConn.Port = EcEniEngine.EniGenerator.EcPortNumber.EPortB; break;
                        case EcEniEngine.EniGenerator.EcEniPort.EPortC: configPortConn.Port = EcEniEngine.EniGenerator.EcPortNumber.EPortC; break;
                        case EcEniEngine.EniGenerator.EcEniPort.EPortD: configPortConn.Port = EcEniEngine.EniGenerator.EcPortNumber.EPortD; break;
                    }
                    // The parent's physical address is copied so the config slave names its
                    // upstream neighbour.
                    configPortConn.PhysAddr = parentSlave.SlaveConfig.Settings.PhysAddr;
                    cfgSettings.HasPreviousPort = true;
                }

                // Slaves without valid ESI data stay in the tree and still get the previous-port
                // fields above, but are left out of the config list unless inspector handling is
                // active.
                if (!slave.IsEsiInfoValid
                    && !EcEniEngineDefaults.ActivateInspectorHandling)
                {
                    continue;
                }

                // For modular slaves the slot list is refreshed from the stored slot/module pairs
                // before the config is added.
                if (slave.SlaveConfig.Information.MdpSupported)
                {
                    slave.MdpSlotList.SetSlotModulePairs(slave.SlaveConfig.Settings.SlotModulePairs, slave.MdpModulesList);
                }

                _configDevice.Slaves.Add(slave.SlaveConfig);
            }

            // Slaves comes from a fresh tree walk, not from the filtered config list, so it still
            // includes slaves skipped above for missing ESI data.
            Slaves = GetSlavesInEniOrder();
        }

        /// <summary>
        /// Sets LinkedCopyLinkSlave on each slave that is the source or the destination of a
        /// slave-to-slave copy link, matching slaves by address.
        /// </summary>
        private void MarkSlavesAsLinked()
        {
            // Each address is collected once: the source slave's own address and every link's
            // destination address.
            var linkedSlaveAddresses = new List<uint>();
            foreach (EcEniSlave slave in Slaves)
            {
                foreach (var eniSlaveLink in slave.SlaveConfig.Settings.SlaveToSlaveCopyLinks)
                {
                    if (linkedSlaveAddresses.All(a => a != slave.Address))
                        linkedSlaveAddresses.Add(slave.Address);
                    if (linkedSlaveAddresses.All(a => a != eniSlaveLink.DstSlavePhysAddr))
                        linkedSlaveAddresses.Add(eniSlaveLink.DstSlavePhysAddr);
                }
            }

            // All flags are cleared first, so a slave whose links were removed loses the mark.
            foreach (EcEniSlave slave in Slaves)
            {
                slave.LinkedCopyLinkSlave = false;
            }

            // The break marks only the first slave with a given address; a destination address
            // that matches no slave marks nothing.
            foreach (var address in linkedSlaveAddresses)
            {
                foreach (EcEniSlave slave in Slaves)
                {
                    if (slave.Address == address)
                    {
                        slave.LinkedCopyLinkSlave = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For each slave whose ESI lists sub devices, finds other slaves of the same vendor whose
        /// product code, and revision when the entry gives one, matches an entry; from each match
        /// it walks up to the nearest ancestor that lists sub devices, marks that ancestor as main
        /// and stores its address on the match.
        /// </summary>
        private void MarkSlavesAsSubDevice()
        {
            // Reset first so marks from removed or moved slaves do not survive this pass.
            foreach (EcEniSlave slave in Slaves)
            {
                slave.IsMainSubDevice = false;
                slave.MainSubDevice = 0;
            }

            foreach (EcEniSlave slave in Slaves)
            {
                if (slave.SlaveConfig.Information.SubDevices == null
                    || slave.SlaveConfig.Information.SubDevices.Count == 0)
                {
                    continue;
                }

                foreach (EcEniSlave subSlave in Slaves)
                {
                    if (ReferenceEquals(subSlave, slave))
                        continue;

                    if (subSlave.VendorId != slave.VendorId)
                        continue;

                    // An entry without a revision matches any revision of its product code.
                    if (!slave.SlaveConfig.Information.SubDevices.Any(s => s.ProductCode == subSlave.ProductCode
                        && (!s.RevisionNo.HasValue || s.RevisionNo.Value == subSlave.RevisionNo)))
                    {
                        continue;
                    }

                    // The ancestor chosen is the closest one with a sub device list, which need
                    // not be the outer loop's slave; the walk ends when Parent returns null.
                    EcEniSlave mainSubSlave = subSlave.Parent;
                    while (mainSubSlave != null)
                    {
                        if (mainSubSlave.SlaveConfig.Information.SubDevices == null
                            || mainSubSlave.SlaveConfig.Information.SubDevices.Count == 0)
                        {
                            mainSubSlave = mainSubSlave.Parent;
                            continue;
                        }

                        mainSubSlave.IsMainSubDevice = true;
                        subSlave.MainSubDevice = mainSubSlave.Address;
                        break;
                    }
                }
            }
        }

        //----------------------------------------------------------------------------------------------------------------------------
        // Verify
        //----------------------------------------------------------------------------------------------------------------------------
        private void VerifyUniquePhySlaveAddresses()
        {
            // Invisible slaves are left out; addresses are compared as decimal text, so equal text
            // means equal address.
            var slaves = Slaves.Where(s => !s.SettingsData.Settings.Invisible).ToList();
            var verifier = new UniqueNameVerifier<EcEniSlave>
            {
                Objects = slaves.ToArray(),
                Names = slaves.Select(s => s.Address.ToString()).ToArray(),
                StopOnFirst = true
            };

            // With StopOnFirst the verifier keeps only the first duplicate pair, and the two slave
            // names go into the notification.
            if (verifier.Verify()) return;

            AppInstance.EniEngine.Notify(EcEniEngineCode.EErrSlavesWithSamePhyAddressFound, verifier.FoundObjects[0].Objects[0].Name, verifier.FoundObjects[0].Objects[1].Name);
        }

        private void VerifyUniqueStationAliasAddresses()
        {
            // Only groups with a hot-connect identification value take part; two groups sharing a
            // value such as 5 produce one error naming both head slaves and the shared value.
            var members = Groups.Where(s => s.HcIdentificationValue.HasValue).ToList();
            var verifier = new UniqueNameVerifier<GroupMember>
            {
                Objects = members.ToArray(),
                Names = members.Select(s => s.HcIdentificationValue.Value.ToString()).ToArray(),
                StopOnFirst = true
            };

            if (verifier.Verify()) return;

            AppInstance.EniEngine.Notify(EcEniEngineCode.EErrSlavesWithSameStationAliasAddressFound, 
                verifier.FoundObjects[0].Objects[0].HeadSlave.Name,
                verifier.FoundObjects[0].Objects[1].HeadSlave.Name,
                verifier.FoundObjects[0].Objects[0].HcIdentificationValue.Value);
        }

        private void VerifyUniqueSlaveNames()
        {
            // Skipped when duplicate names are allowed or inspector handling is active.
            if (EcEniEngineDefaults.AllowDuplicateNames
                || EcEniEngineDefaults.ActivateInspectorHandling) return;

            // Visible slave names are compared as exact strings; the error reports the addresses
            // of the first two slaves sharing a name.
            var slaves = Slaves.Where(s => !s.SettingsData.Settings.Invisible).ToList();
            var verifier = new UniqueNameVerifier<EcEniSlave>
            {
                Objects = slaves.ToArray(),
                Names = slaves.Select(s => s.Name).ToArray(),
                StopOnFirst = true
            };

            if (verifier.Verify()) return;

            AppInstance.EniEngine.Notify(EcEniEngineCode.EErrSlavesWithSameNameFound, verifier.FoundObjects[0].Objects[0].Address, verifier.FoundObjects[0].Objects[1].Address);
        }

        public void VerifyUniqueVariableNames(IEnumerable<EcEniSlave> slaves, bool tryOnly = true)
        {
            // A null slave sequence ends the call; nothing is checked unless duplicate names are
            // forbidden and auto renaming of duplicate variables is enabled.
            if (DraneZa.Logger.InternalError.Assert(slaves != null, "EcEniDevice.VerifyUniqueVariableNames: slaves is null!")) return;

            if (EcEniEngineDefaults.AllowDuplicateNames) return;

            if (!EcEniEngineDefaults.EnableAutoRenamingDuplicateVariables) return;

            // Inputs are checked first and outputs only when the input call returns false; in
            // report mode that means no input duplicate was found, while in rename mode the input
            // call always returns false, so both directions run.
            var slaveList = slaves.ToList();
            if (!VerifyUniqueVariableNames(slaveList, true, tryOnly)) VerifyUniqueVariableNames(slaveList, false, tryOnly);
        }

        /// <summary>
        /// Verify unique variable names, and auto rename duplicates if EcEniEngineDefaults.EnableAutoRenamingDuplicateVariables is true
        /// </summary>
        private bool VerifyUniqueVariableNames(IEnumerable<EcEniSlave> slaves, bool isInput, bool tryOnly)
        {
            // Collects every named variable of the requested direction, skipping alignment
            // entries, unnamed variables and the placeholder name "---".
            var variables = slaves
                .SelectMany(slave => slave.VariablesData.Variables, (slave, ecProcessVariable) => new { slave, ecProcessVariable })
                .Where(a => !a.ecProcessVariable.IsAlignmentEntry && a.ecProcessVariable.Name != null && !a.ecProcessVariable.Name.Equals("---"))
                .Where(a => a.ecProcessVariable.IsInput == isInput)
                .Select(a => a.ecProcessVariable).ToList();

            // it's not important how slave converts path into source-path, only the end-result is important!
            var verifier = new UniqueNameVerifier<EcEniSlaveVariables.Variable>
            {
                Objects = variables.ToArray(),
                Names = variables.Select(s => s.CustomName ?? (s.Path + s.Name)).ToArray(),
                StopOnFirst = tryOnly
            };


            // The comparison key is the custom name when set, otherwise path plus name. Unique
            // names and a finished rename both return false, so only a reported duplicate returns
            // true.
            if (verifier.Verify())
            {
                return false;

            }
            else if (tryOnly)
            {
                // Offsets are in bits and shown as byte.bit: offsets 19 and 24 appear as 2.3 and
                // 3.0, followed by the shared name.
                AppInstance.EniEngine.Notify(EcEniEngineCode.EErrVariableWithSameNameFound, (verifier.FoundObjects[0].Objects[0].Offset / 8) + "." + (verifier.FoundObjects[0].Objects[0].Offset % 8), (verifier.FoundObjects[0].Objects[1].Offset / 8) + "." + (verifier.FoundObjects[0].Objects[1].Offset % 8), verifier.FoundObjects[0].Name);
                return true;

            }
            else
            {
                // Generates new names for duplicates.
                // Is done by removing duplicates, ordering them by offset and generating a new name, that was not already generated.
                List<string> newProcessVariableNames = new List<string>();
                // Rename mode: every duplicate group is handled, because StopOnFirst was false for
                // this verifier.
                foreach (var processVariableDupList in verifier.FoundObjects)
                {
                    // Sorting by bit offset makes the variable with the lowest offset keep its
                    // name; every later one gets a numbered name.
                    processVariableDupList.Objects.Sort(delegate(EcEniSlaveVariables.Variable X, EcEniSlaveVariables.Variable Y) { return X.Offset.CompareTo(Y.Offset); });
                    foreach (EcEniSlaveVariables.Variable processVariable in processVariableDupList.Objects)
                    {
                        // IndexOf gives the position in the sorted list, and position 0 is the one
                        // that keeps its name.
                        if (processVariableDupList.Objects.IndexOf(processVariable) == 0) continue;
                        // Returns the variable name with a free numeric suffix; the list carries
                        // names already handed out in this pass, so two duplicates of one name get
                        // different suffixes.
                        string newVariableName = GenerateVariableName(newProcessVariableNames, processVariable);
                        // The new name is written through the variable's owning object and
                        // recorded so later duplicates avoid it.
                        processVariable.Parent.WriteName(processVariable, newVariableName, false, false);
                        newProcessVariableNames.Add(newVariableName);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// A null slave sequence ends the call, and nothing is checked unless auto renaming of
        /// duplicate PDO entries is enabled. Each slave is checked for output PDOs, then input
        /// PDOs; the first true result, a report or a rewrite, ends the loop, so one call rewrites
        /// at most one slave.
        /// </summary>
        public void VerifyUniquePdoEntries(IEnumerable<EcEniSlave> slaves, bool tryOnly = true)
        {
            if (DraneZa.Logger.InternalError.Assert(slaves != null, "EcEniDevice.VerifyUniquePdoEntries: slaves is null!")) return;

            if (!EcEniEngineDefaults.EnableAutoRenamingDuplicatePdoEntries) return;

            foreach (var slave in slaves)
            {
                if (VerifyUniquePdoEntries(slave, true, tryOnly)) break;

                if (VerifyUniquePdoEntries(slave, false, tryOnly)) break;
            }
        }

        private bool VerifyUniquePdoEntries(EcEniSlave slave, bool isOutput, bool tryOnly)
        {
            // isOutput selects which PDO set of the slave is examined.
            var pdos = isOutput ? slave.PdosData.OutputPdos : slave.PdosData.InputPdos;

            // Maps each changed PDO to its complete new entry list, which WritePdos receives
            // together with the full PDO list.
            var modifiedPdoSm = new Dictionary<EcEniSlavePdo.Pdo, List<EcEniSlavePdo.PdoEntry>>();

            foreach (var pdo in pdos)
            {
                var pdoSmModified = false;

                var newPdoSmEntries = new List<EcEniSlavePdo.PdoEntry>();

                foreach (var entry in pdo.PdoEntries)
                {
                    // An entry is a duplicate when its non-zero index and data type repeat an
                    // index and subindex already seen in the same PDO; a missing subindex counts
                    // as 0, so index 100 without subindex matches index 100 subindex 0.
                    if (entry.Index != 0 
                        && !String.IsNullOrEmpty(entry.Datatype)
                        && newPdoSmEntries.Any(p => p.Index == entry.Index && p.Subindex.GetValueOrDefault() == entry.Subindex.GetValueOrDefault()))
                    {
                        if (tryOnly)
                        {
                            // In report mode the first duplicate is sent as a warning naming slave
                            // type, PDO, index and subindex, and the method returns true so the
                            // caller stops.
                            ConfigDevice.EniEngine.Notify(EcEniEngineCode.EWrnDuplicatePdoEntry, new object[] { slave.Type, pdo.Name, entry.Index, entry.Subindex.GetValueOrDefault() });
                            return true;
                        }

                        // In rename mode the duplicate becomes a blank entry (index 0, no
                        // subindex, type or name) instead of being removed, so entry count and
                        // positions stay the same; blank entries are ignored by the duplicate test
                        // above.
                        entry.Index = 0;
                        entry.Subindex = null;
                        entry.Datatype = null;
                        entry.Name = null;
                        pdoSmModified = true;
                    }

                    // Every entry, changed or not, is kept so the new list matches the PDO entry
                    // for entry.
                    newPdoSmEntries.Add(entry);
                }

                if (pdoSmModified)
                {
                    modifiedPdoSm.Add(pdo, newPdoSmEntries);
                }
            }

            if (modifiedPdoSm.Count > 0)
            {
                // The whole PDO list of this direction is written back with the map of changed
                // PDOs.
                slave.PdosData.WritePdos(pdos.ToList(), null, modifiedPdoSm, isOutput);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries suffixes _1, _2 and so on after the full name (custom name, or path plus name)
        /// until that text is not in the list, adds it, and returns the plain variable name with
        /// the same suffix. Path "In." and name "Status" record "In.Status_1" and return
        /// "Status_1"; a second duplicate then finds _1 taken and gets "Status_2".
        /// </summary>
        private string GenerateVariableName(List<string> newProcessVariableNames, EcEniSlaveVariables.Variable processVariable)
        {
            int counter = 1;
            while (true)
            {
                string name = processVariable.Path + processVariable.Name;
                if (processVariable.CustomName != null) name = processVariable.CustomName;
                name += String.Format("_{0}", counter);
                if (!newProcessVariableNames.Any(newProcessVariableName => newProcessVariableName.Equals(name)))
                {
                    newProcessVariableNames.Add(name);
                    return String.Format("{0}_{1}", processVariable.Name, counter);
                }
                counter++;
            }
        }

        //----------------------------------------------------------------------------------------------------------------------------
        // Verify
        //----------------------------------------------------------------------------------------------------------------------------

        private void VerifyInvalidSlaves()
        {
            // Reports only the first slave without valid ESI data, giving its physical address,
            // vendor id, product code and revision; inspector handling turns the check off.
            foreach (var slave in Slaves)
            {
                if (!slave.IsEsiInfoValid
                    && !EcEniEngineDefaults.ActivateInspectorHandling)
                {
                    AppInstance.EniEngine.Notify(EcEniEngineCode.EErrNoEsiEntryFoundInCache, slave.SlaveConfig.Settings.PhysAddr, slave.SlaveConfig.Id.VendorId, slave.SlaveConfig.Information.ProductCode, slave.SlaveConfig.Information.RevisionNo);
                    return;
                }
            }
        }

        private void VerifyNoEniEngineErrors()
        {
            // Errors the app collected in this pass are counted and then cleared; only when there
            // are none are the per-slave error counts summed instead. One status with the total is
            // sent when it is above zero.
            int errors = 0;

            if (AppInstance.EniEngineErrors.Count > 0)
            {
                errors += AppInstance.EniEngineErrors.Count;
                AppInstance.EniEngineErrors.Clear();
            }
            else
            {
                foreach (var slave in Slaves)
                {
                    if (slave.EniEngineErrors.Count > 0)
                    {
                        errors += slave.EniEngineErrors.Count;
                    }
                }
            }

            if (errors > 0)
            {
                AppInstance.EniEngine.Notify(EcEniEngineCode.EStatEniErrorsOccurred, errors);
            }
        }

        private void VerifySupportedMailboxProtocols()
        {
            // The protocol, name and feature arrays are parallel, from AoE at index 0 to VoE at
            // index 4, so their order must stay aligned.
            var supportedProtocolsList = new EProtocols[] { EProtocols.EAoe, EProtocols.EEoe, EProtocols.EFoe, EProtocols.ESoe, EProtocols.EVoe };
            // Returns at once when none of the five protocols is disabled in the master settings.
            if (supportedProtocolsList.All(p => !ConfigDevice.Settings.IsProtocolDisabled(p)))
            {
                return;
            }

            var protocolNameList = new[] { "AoE", "EoE", "FoE", "SoE", "VoE" };
            var slaveFeatureList = new[] { EcEniSlave.EFeature.EAoe, EcEniSlave.EFeature.EEoe, EcEniSlave.EFeature.EFoe, EcEniSlave.EFeature.ESoe, EcEniSlave.EFeature.EVoe };
            foreach (var slave in Slaves)
            {
                for (int idx = 0; idx < slaveFeatureList.Length; idx++ )
                {
                    // A finding needs both: the slave supports the protocol and the master has it
                    // disabled.
                    if (!slave.IsSupported(slaveFeatureList[idx]) || !ConfigDevice.Settings.IsProtocolDisabled(supportedProtocolsList[idx]))
                    {
                        continue;
                    }

                    // A default switch chooses between error and warning; only the first slave and
                    // protocol pair found is reported.
                    if (EcEniEngineDefaults.ReportNotSupportedProtocolsAsError)
                    {
                        AppInstance.EniEngine.Notify(EcEniEngineCode.EErrProtocolIsNotSupportedFromMaster, slave.Name, protocolNameList[idx]);
                    }
                    else
                    {
                        AppInstance.EniEngine.Notify(EcEniEngineCode.EWrnProtocolIsNotSupportedFromMaster, slave.Name, protocolNameList[idx]);
                    }
                    return;
                }
            }
        }
        #endregion

        //----------------------------------------------------------------------------------------------------------------------------
        #region Dependencies
        // update dependency fields after a change was made
        private void OnUpdateDependency()
        {
            // Refreshes the device-level mirrors from the config in this order: settings with the
            // reference clock looked up among Slaves, groups, port links, then the cyclic task,
            // slave-to-slave and trace helpers. It reads Slaves as it stands, so from the
            // constructor it sees an empty list.
            this.UpdateSettings();
            this.UpdateGroups();
            this.ConnectSlaves();
            this.CyclicTasksData.Read();
            this.SlaveToSlaveData.Read();
            this.TraceData.Read();

            // Recomputed from scratch and set true as soon as one slave reports that it is an
            // imported safety slave.
            this.ContainsImportedSafetySlaves = false;
            foreach (EcEniSlave slave in Slaves)
            {
                if (!slave.IsImportedSafetySlave) continue;

                this.ContainsImportedSafetySlaves = true;
                break;
            }
        }
        #endregion

        //----------------------------------------------------------------------------------------------------------------------------
        #region Output
        public bool GeneratePdi(string filename, string[] args = null)
        {
            // An empty file name ends the call with false; any exception from the PDI generator is
            // caught, reported with its message under the ENI write failure code, and turned into
            // false.
            if (DraneZa.Logger.InternalError.Assert(!String.IsNullOrEmpty(filename), "EcEniDevice.GeneratePdi: filename is null!")) return false;

            try
            {
                var gen = new EcEniEngine.EniGenerator.EcPdiFileGenerator();
                return gen.Generator(_configDevice, filename, args);
            }
            catch (Exception e)
            {
                ConfigDevice.EniEngine.Notify(EcEniEngineCode.EErrWritingEniFileFailed, e.Message);
                return false;
            }
        }

        public bool GenerateEni(string filename)
        {
            if (DraneZa.Logger.InternalError.Assert(!String.IsNullOrEmpty(filename), "EcEniDevice.GenerateEni: filename is null!")) return false;

            // FileMode.Create replaces any existing file at this path before generation starts.
            Stream stream = null;
            try
            {
                stream = File.Open(filename, FileMode.Create, FileAccess.Write);

                return GenerateEni(stream);
            }
            catch (Exception e)
            {
                // Any exception, whether from opening the file or from generation, is reported
                // with the file-not-found code and the exception message.
                ConfigDevice.EniEngine.Notify(EcEniEngineCode.EErrFileNotFound, e.Message);
                return false;
            }
            finally
            {
                // The stream is closed on every path, including after an exception.
                if (stream != null) stream.Close();
            }
        }

        public bool GenerateEni(Stream outStream)
        {
            // Check for valid restricted versions
            uint? slaveCount = Slaves == null ? null : (uint)Slaves.Count;
            // CheckRestrictions receives the slave count, null when Slaves is null, and returns a
            // status plus a value that this method uses as the count limit when the slave count is
            // exceeded and as input to the OEM patch.
            object value;
            var restrictionState = EcEniEngineApp.CheckRestrictions(slaveCount, out value);

            // Slave-count exceeded?
            if (restrictionState == EcEniEngineApp.Restriction.EStatus.EExpiredMaxSlaveCount)
            {
                // The value is cast to uint for the message, so in this state it must hold a uint.
                _configDevice.EniEngine.Notify(EcEniEngineCode.EErrEvalVersionExpired, (uint)value);
                return false;
            }

            // Only valid restriction states allow the ENI export
            if (restrictionState != EcEniEngineApp.Restriction.EStatus.EValidOem
                && restrictionState != EcEniEngineApp.Restriction.EStatus.EValidLess7Days
                && restrictionState != EcEniEngineApp.Restriction.EStatus.EValidUntil
                && restrictionState != EcEniEngineApp.Restriction.EStatus.EValid)
            {
                // Any state outside the four valid ones blocks the export with an error.
                _configDevice.EniEngine.Notify(EcEniEngineCode.EErrRestrictedVersionWithoutEniExport);
                return false;
            }

            // The ENI is written to memory first so it can be patched before anything reaches the
            // caller's stream; when writing fails nothing is copied.
            var ms = new MemoryStream();
            if (!WriteEniInternal(ms)) return false;

            // Rewound so the copy below starts at the beginning of the document.
            ms.Position = 0;
            if(restrictionState == EcEniEngineApp.Restriction.EStatus.EValidOem) 
            {
                // In the OEM state the whole document is patched with the restriction value; a
                // null result aborts without writing anything.
                var eni = EcEniEngineOem.PatchEni(ms.ToArray(), value);
                if (eni == null) return false;
                ms = new MemoryStream(eni);
            }

            // The caller's stream is written only here, after all checks and the optional patch
            // succeeded.
            EcXmlUtility.CopyStream(ms, outStream);
            return true;
        }

        private bool WriteEniInternal(Stream outStream)
        {
            // Do checks to ensure valid dependencies.
            VerifyUpdateDependencies();

            // Create ENI
            var gen = new EcEniEngine.EniGenerator.EcEniFileGenerator();
            // The verification call above runs the update pass only if the device is marked stale;
            // the generator then builds the ENI from the config device, and Save's result becomes
            // the overall success.
            EcEniEngine.Xml.Eni.EcEniFile eni = gen.Generator(_configDevice);

            // Write and save ENI
            bool success = eni.Save(outStream);
            return success;
        }
        #endregion

        /// <summary>
        /// Returns all slaves of the device in eni order (if startSlave is given spanning a subtree).
        /// </summary>
        /// <param name="startSlave">If not null, slaves are collected representing a subtree spanned by the given slave</param>
        /// <returns></returns>
        public ReadOnlyCollection<EcEniSlave> GetSlavesInEniOrder(EcEniSlave startSlave = null)
        {
            // A null start means the whole device from the root. The alphabetic pre-order walk is
            // used when the config's layout has the alphabetic ENI order flag, and root nodes are
            // skipped.
            if (startSlave == null) startSlave = this.RootSlave;
            var slaves = new List<EcEniSlave>();
            var nodeEnum = ConfigDevice.Settings.IsProcessImageLayoutFeatureSet(EcEniEngine.EniGenerator.EcConfigDeviceSettings.EProcessImageLayout.EAlphabeticEniOrder)
                            ? startSlave.PhysicalTreeNode.PreOrderTraversalEnumeratorAlphabetic
                            : startSlave.PhysicalTreeNode.PreOrderTraversalEnumerator;

            foreach (var node in nodeEnum)
            {
                var slave = node.Value;
                if (slave.IsRootSlave) continue;

                slaves.Add(slave);
            }

            return slaves.AsReadOnly();
        }

        //----------------------------------------------------------------------------------------------------------------------------
        #region Settings
        /**
         * Dependencies: this.ConfigDevice.Settings
         */
        private Settings LoadSettings()
        {
            // Returns an empty Settings with both lists created; nothing is read from the config
            // here.
            Settings result = new Settings();

            return result;
        }

        /// <summary>
        /// Copies config settings into SettingsData and rebuilds its cyclic task list, giving each
        /// task the PDO sizes of the sync units assigned to it and the frame figures from the
        /// computed dependency data.
        /// </summary>
        private void UpdateSettings()
        {
            // Do not validate inputs and let AppInstance do the job.
            // This allows applying settings while offline, for example.

            this.SettingsData.CycleTimeUs = ConfigDevice.Settings.CycleTimeUs;
            // Plain values are copied without checks, so SettingsData shows exactly what the
            // config holds.
            this.SettingsData.CycleFrequency = ConfigDevice.Settings.CycleFrequency;
            this.SettingsData.InitCmdsRetries = ConfigDevice.Settings.InitCmdsRetries;

            // The reference clock is searched among Slaves, so it is null until the slave list
            // holds the config of the first DC-enabled slave.
            this.SettingsData.ReferenceClock = this.DcGetReferenceClockSlave();

            // Config DC modes other than master shift and external sync are all shown as bus
            // shift.
            if (ConfigDevice.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeMasterShift)
                SettingsData.DcMode = SettingsDcMode.EDcModeMasterShift;
            else if (ConfigDevice.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync)
                SettingsData.DcMode = SettingsDcMode.EDcModeExternalSync;
            else
                SettingsData.DcMode = SettingsDcMode.EDcModeBusShift;

            this.SettingsData.ContinuousRunTimeMeasuring = this.ConfigDevice.Settings.Dc.ContinuousRunTimeMeasuring;
            this.SettingsData.SyncWindowMonitoring = this.ConfigDevice.Settings.Dc.SyncWindowMonitoring;
            this.SettingsData.SystemTime64Bit = this.ConfigDevice.Settings.Dc.SystemTime64Bit;
            this.SettingsData.ExternalSyncSlaveAddress = this.ConfigDevice.Settings.Dc.ExternalSyncSlaveAddress;

            this.SettingsData.SourceMacAddress = this.ConfigDevice.SourceMacAddress;
            this.SettingsData.ByteAlignProcessImage = this.ConfigDevice.Settings.ByteAlignProcessImage;
            this.SettingsData.ProcessImageLayout = (SettingsProcessImageLayout)this.ConfigDevice.Settings.ProcessImageLayout;
            this.SettingsData.WordAlignEthercatDatagrams = this.ConfigDevice.Settings.WordAlignEthercatDatagrams;
            this.SettingsData.DcSupported = this.ConfigDevice.Settings.Dc.DcSupported;
            this.SettingsData.CyclicFrameLayout = (SettingsCyclicFrameLayoutMode)this.ConfigDevice.Settings.CyclicFrameLayout;

            this.SettingsData.EtherTypeUdp = this.ConfigDevice.Settings.EtherTypeUdp;
            this.SettingsData.RemoveDcNopCommand = this.ConfigDevice.Settings.RemoveDcNopCommand;
            this.SettingsData.DisabledProtocols = this.ConfigDevice.Settings.DisabledProtocols;

            // A missing properties object is created here, so this read also changes the config.
            if (ConfigDevice.Settings.Properties == null) ConfigDevice.Settings.Properties = new EcConfigMasterSettings();
            this.SettingsData.MasterProperties.Clear();
            foreach (EcEniEngine.EniGenerator.EcMasterProperty cfgMasterProperty in this.ConfigDevice.Settings.Properties.Properties)
            {
                this.SettingsData.MasterProperties.Add(new Settings.MasterProperty
                {
                    Name = cfgMasterProperty.Name,
                    Value = cfgMasterProperty.Value
                });
            }

            // Works on a copy of the config tasks; when the config has none, a task with id "0" is
            // added to the copy only, so SettingsData always holds at least one task.
            var cyclicTasks = new List<EcConfigDeviceCyclicTask>();
            cyclicTasks.AddRange(this.ConfigDevice.Settings.CyclicTasks);
            if (cyclicTasks.Count == 0) cyclicTasks.Add(new EcConfigDeviceCyclicTask { TaskId = "0", Comment = "Task 0" }); // Always add default-task!

            this.SettingsData.CyclicTasks.Clear();
            for (int t = 0; t < cyclicTasks.Count; ++t)
            {
                var cyclicTask = cyclicTasks[t];
                // Bit counters for this task, summed over all slaves.
                uint outPdoOffset = 0, inPdoOffset = 0;
                foreach (var slave in this.Slaves)
                {
                    if (slave.SlaveConfig.Information.SyncUnits == null) continue;
                    var syncUnits = slave.SlaveConfig.Information.SyncUnits;

                    foreach (var syncUnit in syncUnits)
                    {
                        // IndexOf gives the sync unit's position in the slave's list, which is
                        // compared with each PDO's sync unit number.
                        var syncUnitIndex = syncUnits.IndexOf(syncUnit);

                        // use only first task
                        uint taskIdx = (cyclicTasks.Count > syncUnit.DependencyCyclicTaskIdx ? syncUnit.DependencyCyclicTaskIdx : 0);
                        // A sync unit whose task index is not below the task count was counted
                        // under task 0 above; with two tasks, index 5 falls back to 0.
                        if (t != taskIdx) continue;

                        // A slave without computed PDO data contributes nothing to any task.
                        if (slave.SlaveConfig.Dependency.ProcessData.PdoList == null) continue; // HC-Group

                        foreach (var pdo in slave.SlaveConfig.Dependency.ProcessData.PdoList)
                        {
                            // Only PDOs assigned to a sync manager and belonging to this sync unit
                            // count; a PDO without a sync unit number counts as unit 0.
                            if (pdo == null || !pdo.Information.Sm.HasValue) continue;
                            if (syncUnitIndex != pdo.Information.Su.GetValueOrDefault()) continue;

                            foreach (var entry in pdo.PdoEntries)
                            {
                                if (entry == null) continue;

                                // Bit lengths are added per entry: input PDOs go to the input
                                // total, every other PDO type to the output total.
                                if (pdo.Information.Type == EcPdoType.EInput) inPdoOffset += entry.Information.BitLen;
                                else outPdoOffset += entry.Information.BitLen;
                            }
                        }
                    }
                }

                // Frame figures come from the computed task at the same position, if one exists;
                // EthernetSize is raised to at least 64, so 40 becomes 64. Without a computed task
                // both stay 0.
                uint ethernetSize = 0, frameCount = 0;
                if (ConfigDevice.Dependency.CyclicTasks.Count > t)
                {
                    ethernetSize = Math.Max(ConfigDevice.Dependency.CyclicTasks[t].EthernetSize, 64u);
                    frameCount = (uint)ConfigDevice.Dependency.CyclicTasks[t].Frames.Count;
                }

                // A task's own cycle time or frequency overrides the device value, and the bit
                // totals are turned into bytes.
                this.SettingsData.CyclicTasks.Add(new Settings.CyclicTask
                {
                    Comment = cyclicTask.Comment,
                    CycleTime = cyclicTask.CycleTime ?? this.SettingsData.CycleTimeUs,
                    CycleFrequency = cyclicTask.CycleFrequency ?? this.SettingsData.CycleFrequency,
                    TaskId = cyclicTask.TaskId,
                    InputPdoSize = CalculatePdoSize(inPdoOffset),
                    OutputPdoSize = CalculatePdoSize(outPdoOffset),
                    EthernetSize = ethernetSize,
                    FrameCount = frameCount
                });
            }
        }

        /// <summary>
        /// Bits to bytes by truncating division, except that 1 to 7 bits count as one byte: 0 gives
        /// 0, 5 gives 1, 20 gives 2, 64 gives 8.
        /// </summary>
        private uint CalculatePdoSize(uint pdoSize)
        {
            if (pdoSize > 0 && pdoSize < 8)
            {
                pdoSize = 1;
            }
            else
            {
                pdoSize = pdoSize / 8;
            }
            return pdoSize;
        }

        private EcEniSlave DcGetReferenceClockSlave()
        {
            // Null when dependencies are missing or no slave is DC-enabled; otherwise the slave
            // whose config matches the configuration of the first DC-enabled slave.
            if (ConfigDevice.Dependency == null || ConfigDevice.Dependency.FirstDcEnabledSlave == null) return null;
            return Slaves.FirstOrDefault(slave => slave.SlaveConfig == ConfigDevice.Dependency.FirstDcEnabledSlave.Configuration);
        }

        /// <summary>
        /// Applies device settings from settings-object and updates dependencies (if not skipped).
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="skipUpdateDependencies">If true, the function skips the call of UpdateDependencies(), the caller
        /// has to care abount that in this case</param>
        /// <returns></returns>
        public bool SettingsUpdate(Settings settings, bool skipUpdateDependencies = false)
        {
            // Null settings end the call with false.
            if (DraneZa.Logger.InternalError.Assert(settings != null, "EcEniDevice.SettingsUpdate: settings is null!")) return false;

            // Do not validate inputs and let AppInstance do the job.
            // This allows applying settings while offline, for example.

            ConfigDevice.Settings.CycleTimeUs = settings.CycleTimeUs;
            // Values are written without checks; the inverse of UpdateSettings, field by field.
            ConfigDevice.Settings.CycleFrequency = settings.CycleFrequency;
            ConfigDevice.Settings.InitCmdsRetries = settings.InitCmdsRetries;

            // Mapped back by name like UpdateSettings: any value other than master shift and
            // external sync becomes bus shift.
            if (settings.DcMode == SettingsDcMode.EDcModeMasterShift)
                ConfigDevice.Settings.Dc.DcMode = EcConfigDeviceDcSettings.EDcMode.EDcModeMasterShift;
            else if (settings.DcMode == SettingsDcMode.EDcModeExternalSync)
                ConfigDevice.Settings.Dc.DcMode = EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync;
            else
                ConfigDevice.Settings.Dc.DcMode = EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift;

            ConfigDevice.Settings.Dc.ContinuousRunTimeMeasuring = settings.ContinuousRunTimeMeasuring;
            ConfigDevice.Settings.Dc.SyncWindowMonitoring = settings.SyncWindowMonitoring;
            ConfigDevice.Settings.Dc.SystemTime64Bit = settings.SystemTime64Bit;
            ConfigDevice.Settings.Dc.ExternalSyncSlaveAddress = settings.ExternalSyncSlaveAddress;
            ConfigDevice.Settings.ByteAlignProcessImage = settings.ByteAlignProcessImage;
            // Layout and frame-layout enums are cast, so both enum pairs rely on matching numeric
            // values.
            ConfigDevice.Settings.ProcessImageLayout = (EcEniEngine.EniGenerator.EcConfigDeviceSettings.EProcessImageLayout)settings.ProcessImageLayout;
            ConfigDevice.Settings.WordAlignEthercatDatagrams = settings.WordAlignEthercatDatagrams;
            ConfigDevice.Settings.Dc.DcSupported = settings.DcSupported;
            ConfigDevice.Settings.CyclicFrameLayout = (EcEniEngine.EniGenerator.EcConfigDeviceSettings.ECyclicFrameLayoutMode)settings.CyclicFrameLayout;
            ConfigDevice.Settings.EtherTypeUdp = settings.EtherTypeUdp;
            ConfigDevice.Settings.RemoveDcNopCommand = settings.RemoveDcNopCommand;
            ConfigDevice.Settings.DisabledProtocols = settings.DisabledProtocols;

            ConfigDevice.SourceMacAddress = settings.SourceMacAddress;

            // Master properties are replaced as a whole: the config list is cleared and refilled
            // from the given settings.
            if (ConfigDevice.Settings.Properties == null) ConfigDevice.Settings.Properties = new EcConfigMasterSettings();
            ConfigDevice.Settings.Properties.Properties.Clear();
            var cfgMasterSettings = this._configDevice.Settings.Properties;
            foreach (var masterProperty in settings.MasterProperties)
            {
                cfgMasterSettings.Properties.Add(new EcMasterProperty { Name = masterProperty.Name, Value = masterProperty.Value });
            }

            // With one task or none the config gets an empty task list, which UpdateSettings later
            // shows as the single default task. With more tasks all are stored, but the first
            // loses its own cycle time and frequency, so it follows the device values.
            ConfigDevice.Settings.CyclicTasks.Clear();
            if (settings.CyclicTasks.Count > 1) // ignore first-task!
            {
                foreach (var task in settings.CyclicTasks)
                {
                    ConfigDevice.Settings.CyclicTasks.Add(new EcConfigDeviceCyclicTask
                    {
                        Comment = task.Comment,
                        CycleTime = (settings.CyclicTasks.IndexOf(task) != 0) ? task.CycleTime : null,
                        CycleFrequency = (settings.CyclicTasks.IndexOf(task) != 0) ? task.CycleFrequency : null,
                        TaskId = task.TaskId
                    });
                }
            }

            // Only marks the device stale; the new values reach the mirrors and the ENI at the
            // next verification pass.
            if (!skipUpdateDependencies) UpdateDependencies();
            return true;
        }
        #endregion

        //----------------------------------------------------------------------------------------------------------------------------
        #region Groups
        private void UpdateGroups()
        {
            // Rebuilds Groups from the config: config slaves are grouped by their computed group
            // number, and each group is represented by the group settings of its first member.
            Groups.Clear();
            var configGroups = ConfigDevice.Slaves.Cast<EcConfigSlave>()
                                                  .GroupBy(slave => new { slave.Dependency.GroupNo })
                                                  .Select(slaveGroup => new { slaveGroup, configSlave = slaveGroup.FirstOrDefault() })
                                                  .Where(a => a.configSlave != null)
                                                  .Select(a => new { GroupSettings = a.configSlave.Settings.GroupSettings, Slaves = a.slaveGroup.ToList() })
                                                  .ToList();

            foreach (EcEniSlave slave in Slaves)
            {
                // Only slaves with a non-zero member count head a group.
                if (slave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt == 0) continue;

                GroupSettings ecGroup = slave.SlaveConfig.Settings.GroupSettings;
                // The head is matched to a config group by comparing its group settings with those
                // of the group's first member; a head without a match is skipped.
                var configGroup = configGroups.FirstOrDefault(g => g.GroupSettings == ecGroup);
                if (configGroup == null) continue;

                var group = new EcEniDevice.GroupMember();
                group.HeadSlave = slave;
                group.EcGroup = ecGroup;
                group.GroupMemberCnt = ecGroup.GroupMemberCnt;
                group.PinGroup = ecGroup.PinGroup;
                group.UseSeparateInOutOffset = ecGroup.UseSeperateInOutOffset;
                group.PdiOffset = ecGroup.PdiOffset;
                group.PdiInOffset = ecGroup.PdiInOffset;
                group.PdiOutOffset = ecGroup.PdiOutOffset;
                group.MsuId = ecGroup.MsuId;
                group.TaskId = ecGroup.TaskId;
                group.Name = ecGroup.Name;

                // Members are the config slaves of the matched group that map back to a slave in
                // Slaves, without the head.
                foreach (var baseSlaveGroup in configGroup.Slaves)
                {
                    var tmpSlave = Slaves.FirstOrDefault(s => s.SlaveConfig == baseSlaveGroup);
                    if (tmpSlave == null) continue;
                    if (tmpSlave == slave)
                    {
                        continue; // Do not add headSlave to slaves!
                    }
                    group.Slaves.Add(tmpSlave);
                }

                // Only hot-connect groups get an identification value;
                // VerifyUniqueStationAliasAddresses compares these values.
                if (ecGroup.HotConnectGroupSettings != null) // HC-Group?
                {
                    group.HcIdentificationValue = ecGroup.HotConnectGroupSettings.IdentificationValue;
                }

                Groups.Add(group);
            }
        }

        public bool GroupAdd(GroupMember group, bool skipUpdateDependencies = false)
        {
            // Same as GroupAdd2 with sync unit handling enabled.
            return GroupAdd2(group, true, skipUpdateDependencies);
        }

        public bool GroupAdd2(GroupMember group, bool updateMsus, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(group != null, "EcEniDevice.GroupAdd2: group is null!")) return false;

            // The group is written into the head slave's own group settings; HeadSlave must be
            // set, because only the group object itself is checked for null.
            var groupSettings = group.HeadSlave.SlaveConfig.Settings.GroupSettings;

            groupSettings.GroupMemberCnt = group.GroupMemberCnt;
            groupSettings.PinGroup = group.PinGroup;
            groupSettings.UseSeperateInOutOffset = group.UseSeparateInOutOffset;
            groupSettings.PdiOffset = group.PdiOffset;
            groupSettings.PdiInOffset = group.PdiInOffset;
            groupSettings.PdiOutOffset = group.PdiOutOffset;
            groupSettings.MsuId = group.MsuId;
            groupSettings.TaskId = group.TaskId;
            groupSettings.Name = group.Name;

            // Hot-connect settings are created on demand and given the identification value;
            // without a value any existing hot-connect settings stay as they are.
            if (group.HcIdentificationValue.HasValue)
            {
                var hcSettings = groupSettings.HotConnectGroupSettings ?? (groupSettings.HotConnectGroupSettings = new EcConfigHotConnectGroupSettings(groupSettings));
                hcSettings.IdentificationValue = group.HcIdentificationValue.Value;
            }

            if (updateMsus)
            {
                // An unnamed group is named from the current group count, so with two groups it
                // becomes "Group 2"; only the config gets this name, not group.Name.
                if (String.IsNullOrEmpty(group.Name)) groupSettings.Name = String.Format("Group {0}", Groups.Count);

                // MsuId 0 marks a new group: it gets a fresh id from the cyclic task data, and its
                // members' sync units are first unassigned and then all assigned to that id.
                if (groupSettings.MsuId == 0)
                { // new group!
                    group.MsuId = this.CyclicTasksData.GenerateMsuId();
                    groupSettings.MsuId = group.MsuId;
                    this.ResetSyncUnitsOfGroup(group, skipUpdateDependencies);
                    this.UpdateMsusForGroups(group, skipUpdateDependencies);
                }
            }

            // Marks the device stale unless the caller asked to skip it.
            if (!skipUpdateDependencies) UpdateDependencies();
            return true;
        }

        public bool GroupRemove(GroupMember group, bool skipUpdateDependencies = false)
        {
            return GroupRemove2(group, true, skipUpdateDependencies);
        }

        public bool GroupRemove2(GroupMember group, bool updateMsus, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(group != null, "EcEniDevice.GroupRemove2: group is null!")) return false;

            // The head's group settings are reset before the hot-connect part is removed; when
            // that removal fails the method returns false without touching sync units or marking
            // the device stale.
            group.HeadSlave.ResetGroupSettings();
            if (!group.HeadSlave.RemoveHcGroup(false)) return false;

            // Members are found by bus position from the head and the GroupMember's own count,
            // which the reset above does not change.
            if(updateMsus) this.ResetSyncUnitsOfGroup(group, skipUpdateDependencies);

            if (!skipUpdateDependencies) UpdateDependencies();

            return true;
        }

        public bool GroupUpdate(GroupMember group, bool skipUpdateDependencies = false)
        {
            return GroupUpdate2(group, true, skipUpdateDependencies);
        }

        public bool GroupUpdate2(GroupMember group, bool updateMsus, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(group != null, "EcEniDevice.GroupUpdate2: group is null!")) return false;

            // Writes into EcGroup, the settings object captured by UpdateGroups, so the group must
            // come from Groups; a newly constructed GroupMember has no EcGroup.
            var groupSettings = group.EcGroup;

            groupSettings.GroupMemberCnt = group.GroupMemberCnt;
            groupSettings.PinGroup = group.PinGroup;
            groupSettings.UseSeperateInOutOffset = group.UseSeparateInOutOffset;
            groupSettings.PdiOffset = group.PdiOffset;
            groupSettings.PdiInOffset = group.PdiInOffset;
            groupSettings.PdiOutOffset = group.PdiOutOffset;
            groupSettings.MsuId = group.MsuId;
            groupSettings.TaskId = group.TaskId;
            groupSettings.Name = group.Name;

            // With separate in/out offsets, a missing in or out offset takes the common PdiOffset;
            // PdiOffset 16 without an in offset sets the in offset to 16.
            if (groupSettings.UseSeperateInOutOffset)
            {
                if (!groupSettings.PdiInOffset.HasValue) groupSettings.PdiInOffset = groupSettings.PdiOffset;
                if (!groupSettings.PdiOutOffset.HasValue) groupSettings.PdiOutOffset = groupSettings.PdiOffset;
            }

            if (group.HcIdentificationValue.HasValue)
            {
                var hcSettings = groupSettings.HotConnectGroupSettings ?? (groupSettings.HotConnectGroupSettings = new EcConfigHotConnectGroupSettings(groupSettings));
                hcSettings.IdentificationValue = group.HcIdentificationValue.Value;
            }
            else
            {
                // Unlike GroupAdd2, a group without an identification value loses its hot-connect
                // settings here.
                groupSettings.HotConnectGroupSettings = null;
            }

            // Sync units are reset and reassigned to the group's MsuId on every update, not only
            // for new groups.
            if (updateMsus)
            {
                this.ResetSyncUnitsOfGroup(group, skipUpdateDependencies);
                this.UpdateMsusForGroups(group, skipUpdateDependencies);
            }

            if (!skipUpdateDependencies) UpdateDependencies();
            return true;
        }

        private void ResetSyncUnitsOfGroup(GroupMember group, bool skipUpdateDependencies = false)
        {
            var groupMembers = GetGroupMembers(group);
            ResetSyncUnitsOfSlaves(groupMembers, skipUpdateDependencies);
        }

        public void ResetSyncUnitsOfSlaves(List<EcEniSlave> slaves, bool skipUpdateDependencies = false)
        {
            // Collects every sync unit pair whose slave address matches one of the given slaves,
            // removes them, and writes the master sync units and the remaining pairs back through
            // the cyclic task data.
            var existingSyncUnitPairs = slaves.SelectMany(slave => CyclicTasksData.SyncUnitPairs, (slave, suPair) => new { slave, suPair })
                                                .Where(a => a.suPair.SlaveAddress == a.slave.Address).Select(a => a.suPair)
                                                .ToList();
            foreach (var suPair in existingSyncUnitPairs)
            {
                this.CyclicTasksData.SyncUnitPairs.Remove(suPair);
            }
            this.CyclicTasksData.Write(CyclicTasksData.MasterSyncUnits, this.CyclicTasksData.SyncUnitPairs, skipUpdateDependencies);
        }

        /// <summary>
        /// Adds one pair per sync unit of each member, mapping the slave's sync unit index to the
        /// group's MsuId; a member with two sync units adds pairs for units 0 and 1. Existing pairs
        /// are not checked, and both callers reset the members' pairs before this.
        /// </summary>
        private void UpdateMsusForGroups(GroupMember group, bool skipUpdateDependencies = false)
        {
            var groupMembers = GetGroupMembers(group);
            foreach (var slave in groupMembers)
            {
                foreach (var syncUnit in slave.PdosData.SyncUnits)
                {
                    var syncUnitPair = new EcEniDeviceCyclicTasks.SyncUnitPair
                    {
                        SlaveAddress = slave.Address,
                        SlaveSu = slave.PdosData.SyncUnits.IndexOf(syncUnit),
                        SyncUnit = group.MsuId,
                    };
                    this.CyclicTasksData.SyncUnitPairs.Add(syncUnitPair);
                }
            }
            this.CyclicTasksData.Write(CyclicTasksData.MasterSyncUnits, this.CyclicTasksData.SyncUnitPairs, skipUpdateDependencies);
        }

        /// <summary>
        /// Members are the head and the following slaves in bus order, GroupMemberCnt in total and
        /// cut at the list end: head at index 3 with count 4 gives indices 3 to 6. A head missing
        /// from the bus order gives an empty list.
        /// </summary>
        private List<EcEniSlave> GetGroupMembers(GroupMember group)
        {
            List<EcEniSlave> groupMembers = new List<EcEniSlave>();
            ReadOnlyCollection<EcEniSlave> slaves = SlavesInBusOrder;

            int startIndex = slaves.IndexOf(group.HeadSlave);
            if (startIndex == -1)
                return groupMembers;

            for (int memberIdx = startIndex; memberIdx < startIndex + group.GroupMemberCnt && memberIdx < slaves.Count; memberIdx++)
            {
                groupMembers.Add(slaves[memberIdx]);
            }

            return groupMembers;
        }
        #endregion

        //----------------------------------------------------------------------------------------------------------------------------
        #region Slave
        private void ConnectSlaves()
        {
            // Recomputes every port's ConnectedSlave from the physical tree: all links are
            // cleared, the first slave in Slaves is tied to the root's port B, and each child at
            // tree positions 0 to 2 is tied to the matching port of its parent and to its own port
            // A.
            foreach (var port in RootSlave.Ports)
            {
                port.ConnectedSlave = null;
            }

            foreach (var slave in Slaves)
            {
                foreach (var port in slave.Ports)
                {
                    port.ConnectedSlave = null;
                }
            }

            // connect rootSlave
            foreach (var slave in Slaves)
            {
                // Slaves[0] is read only inside this loop, so an empty list never reaches it.
                if (slave == this.Slaves[0]) // first slave
                {
                    var tmpSlave = this.Slaves[0];
                    var tmpPort = tmpSlave.Ports.FirstOrDefault(port => port.Name == EcEniSlave.SlavePort.PortName.EPortA);
                    if (tmpPort != null) tmpPort.ConnectedSlave = this.RootSlave;

                    var rootSlavePort = this.RootSlave.Ports.FirstOrDefault(port => port.Name == EcEniSlave.SlavePort.PortName.EPortB);
                    if (rootSlavePort != null) rootSlavePort.ConnectedSlave = tmpSlave;
                }

                // Only the first three child positions are linked; ToOutName turns a position into
                // a port, and a port other than A, B, C, D or backplane leaves the name at
                // EPortUndef.
                for (int p = 0; p < 3; ++p)
                {
                    var port = EcEniEngine.EniGenerator.EcEniPortInfo.ToOutName(p);

                    if (slave.PhysicalTreeNode.Children[p] == null) continue;

                    EcEniSlave subSlave = slave.PhysicalTreeNode.Children[p].Value;
                    if (subSlave == null) continue;

                    // The child is linked only when it is one of the device's Slaves.
                    foreach (var node in this.Slaves)
                    {
                        if (subSlave != node) continue;

                        EcEniSlave.SlavePort.PortName portNameCon = EcEniSlave.SlavePort.PortName.EPortUndef;
                        if (port == EcEniEngine.EniGenerator.EcEniPort.EPortA) portNameCon = EcEniSlave.SlavePort.PortName.EPortA;
                        else if (port == EcEniEngine.EniGenerator.EcEniPort.EPortB) portNameCon = EcEniSlave.SlavePort.PortName.EPortB;
                        else if (port == EcEniEngine.EniGenerator.EcEniPort.EPortC) portNameCon = EcEniSlave.SlavePort.PortName.EPortC;
                        else if (port == EcEniEngine.EniGenerator.EcEniPort.EPortD) portNameCon = EcEniSlave.SlavePort.PortName.EPortD;
                        else if (port == EcEniEngine.EniGenerator.EcEniPort.EPortBackplane) portNameCon = EcEniSlave.SlavePort.PortName.EPortBackplane;

                        var tmpPortA = slave.Ports.FirstOrDefault(p1 => p1.Name == portNameCon);
                        if (tmpPortA != null) tmpPortA.ConnectedSlave = subSlave;

                        var tmpPort = subSlave.Ports.FirstOrDefault(p2 => p2.Name == EcEniSlave.SlavePort.PortName.EPortA);
                        if (tmpPort != null) tmpPort.ConnectedSlave = slave;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Searches in the given parentSlaves for first possible compatible slave and port to append the given slave.
        /// </summary>
        /// <param name="parentSlaves"></param>
        /// <param name="slave"></param>
        /// <param name="forInsert">Out boolean to determine if search was for append or for insert.</param>
        /// <param name="compatibleSlave"></param>
        /// <param name="compatiblePort"></param>
        /// <returns></returns>
        public static bool FindCompatibleParentSlave(IEnumerable<EcEniSlave> parentSlaves, EcEniSlave slave, out bool forInsert, out EcEniSlave compatibleSlave, out EcEniSlave.SlavePort.PortName compatiblePort)
        {
            // Two rounds over the candidates: first a free compatible port, then any compatible
            // port even if occupied; forInsert is true only when the second round succeeded.
            forInsert = false;
            compatibleSlave = null;
            compatiblePort = EcEniSlave.SlavePort.PortName.EPortUndef;

            if (DraneZa.Logger.InternalError.AssertArgument(parentSlaves != null, "FindCompatibleParentSlave: parentSlaves is null!")) return false;
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "FindCompatibleParentSlave: slave is null!")) return false;

            // first try to find compatible port to append without insert
            if (FindCompatibleParentSlave(parentSlaves, slave, false, out compatibleSlave, out compatiblePort)) return true;

            // then try to find compatible port to insert
            if (FindCompatibleParentSlave(parentSlaves, slave, true, out compatibleSlave, out compatiblePort))
            {
                forInsert = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Searches in the given parentSlaves for first possible compatible slave and port to append or insert the given slave.
        /// </summary>
        /// <param name="parentSlaves"></param>
        /// <param name="slave"></param>
        /// <param name="forInsert"></param>
        /// <param name="compatibleSlave"></param>
        /// <param name="compatiblePort"></param>
        /// <returns></returns>
        public static bool FindCompatibleParentSlave(IEnumerable<EcEniSlave> parentSlaves, EcEniSlave slave, bool forInsert, out EcEniSlave compatibleSlave, out EcEniSlave.SlavePort.PortName compatiblePort)
        {
            compatibleSlave = null;
            compatiblePort = EcEniSlave.SlavePort.PortName.EPortUndef;

            if (DraneZa.Logger.InternalError.AssertArgument(parentSlaves != null, "FindCompatibleParentSlave: parentSlaves is null!")) return false;
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "FindCompatibleParentSlave: slave is null!")) return false;

            // Candidates are tried in the given order and the first with a suitable port wins.
            foreach (var parentSlave in parentSlaves)
            {
                var port = forInsert ? GetFirstCompatiblePort(parentSlave, slave) : GetFirstCompatibleAndFreePort(parentSlave, slave);

                if (port != null)
                {
                    compatibleSlave = parentSlave;
                    compatiblePort = port.Name;
                    return true;
                }
            }

            return false;
        }

        public static EcEniSlave.SlavePort GetFirstCompatibleAndFreePort(EcEniSlave parentSlave, EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(parentSlave != null, "EcEniDevice.GetFirstCompatibleAndFreePort: parentSlave is null!")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "EcEniDevice.GetFirstCompatibleAndFreePort: slave is null!")) return null;

            // The first output port of the parent whose type equals the slave's input port type
            // and that has nothing connected, or null.
            var ports = GetCompatiblePorts(parentSlave, slave, true).ToArray();
            if (DraneZa.Logger.InternalError.AssertListArgument(ports, "GetFirstCompatiblePort: ports is null!")) return null;
            return ports.Length > 0 ? ports[0] : null;
        }

        public static EcEniSlave.SlavePort GetFirstCompatiblePort(EcEniSlave parentSlave, EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(parentSlave != null, "EcEniDevice.GetFirstCompatiblePort: parentSlave is null!")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "EcEniDevice.GetFirstCompatiblePort: slave is null!")) return null;

            // Like the free-port search but occupied ports also qualify, which is what an insert
            // needs.
            var ports = GetCompatiblePorts(parentSlave, slave, false).ToArray();
            if (DraneZa.Logger.InternalError.AssertListArgument(ports, "GetFirstCompatiblePort: ports is null!")) return null;
            return ports.Length > 0 ? ports[0] : null;
        }

        public static IEnumerable<EcEniSlave.SlavePort> GetCompatiblePorts(EcEniSlave parentSlave, EcEniSlave slave, bool freePortsOnly)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(parentSlave != null, "EcEniDevice.GetFirstCompatiblePort: parentSlave is null!")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "EcEniDevice.GetFirstCompatiblePort: slave is null!")) return null;

            // The slave's input port is its first non-output port; without one an empty list is
            // returned.
            var inputPort = slave.Ports.FirstOrDefault(port => !port.IsOutput);
            if (inputPort == null) return new List<EcEniSlave.SlavePort>();

            // Filtered lazily: the free-port test reads ConnectedSlave when enumerated, so it
            // reflects the last ConnectSlaves run.
            return parentSlave.Ports.Where(port => port.IsOutput && port.Type == inputPort.Type
                                && (!freePortsOnly || port.ConnectedSlave == null));
        }

        public EcEniSlave CreateSlave(uint vendorId, uint productCode, uint? revisionNo, bool forTryOnly = false)
        {
            return EcEniSlave.CreateSlave(this, vendorId, productCode, revisionNo, forTryOnly: forTryOnly);
        }

        public bool AddSlave(EcEniSlave slave, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(slave != null, "EcEniDevice.AddSlave: slave is null!")) return false;

            // Appends below the root slave with EPortUndef as the port and returns AppendSlave's
            // result; this overload does not call UpdateDependencies.
            return this.RootSlave.AppendSlave(slave, EcEniSlave.SlavePort.PortName.EPortUndef, false);
        }

        public bool AddSlave(EcEniSlave parentSlave, EcEniSlave.SlavePort parentSlavePort, EcEniSlave slave, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(parentSlave != null, "EcEniDevice.AddSlave: parentSlave is null!")) return false;
            if (DraneZa.Logger.InternalError.Assert(slave != null, "EcEniDevice.AddSlave: slave is null!")) return false;

            // A null port is replaced by the parent's first free compatible port; when there is
            // none the call returns false.
            if (parentSlavePort == null)
            {
                parentSlavePort = GetFirstCompatibleAndFreePort(parentSlave, slave);
                if (parentSlavePort == null) return false;
            }

            parentSlave.AppendSlave(slave, parentSlavePort.Name, false);

            if (!skipUpdateDependencies)
            {
                this.UpdateDependencies();
            }

            return true;
        }

        public bool RemoveSlave(EcEniSlave slave, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(slave != null, "EcEniDevice.RemoveSlave: slave is null!")) return false;

            // Removal is delegated to the slave together with the skip flag.
            return slave.RemoveSlaves(skipUpdateDependencies);
        }

        public bool GetSubSlaves(EcEniSlave slave, bool insert, out List<EcEniSlave> subSlaves2, out List<EcEniSlave.SlavePort.PortName> subSlavePortNames, out List<int> subSlaveParents)
        {
            subSlavePortNames = null;

            List<int> subSlavePorts;
            if (!GetSubSlaves(slave, insert, out subSlaves2, out subSlavePorts, out subSlaveParents)) return false;

            subSlavePortNames = new List<EcEniSlave.SlavePort.PortName>();
            foreach (var subSlavePort in subSlavePorts)
            {
                // Each tree position index is turned into a port name through the same mapping
                // that ConnectSlaves uses.
                EcEniSlave.SlavePort.PortName name = EcEniSlave.SlavePort.FromEcEniPort(EcEniEngine.EniGenerator.EcEniPortInfo.ToOutName(subSlavePort));
                subSlavePortNames.Add(name);
            }

            return true;
        }

        public bool GetSubSlaves(EcEniSlave slave, bool insert, out List<EcEniSlave> subSlaves2, out List<int> subSlavePorts, out List<int> subSlaveParents)
        {
            subSlaves2 = null;
            subSlavePorts = null;
            subSlaveParents = null;

            // Creates slave objects for the sub devices in the main slave's ESI, attaches each to
            // its parent's physical tree node, and returns the new slaves with their tree port
            // index and the index of their parent, where 0 is the main slave.
            if (DraneZa.Logger.InternalError.Assert(slave != null, "EcEniDevice.GetSubSlaves: slave is null!")) return false;
            if (!slave.IsEsiInfoValid) return false;

            var subDevices = slave.SlaveConfig.Information.SubDevices;
            // Without sub devices the call returns false and all outputs stay null.
            if (subDevices == null || subDevices.Count == 0) return false;

            // Index 0 holds the main slave so that ESI previous-device numbers can index this list
            // directly.
            var subSlaves = new List<EcEniSlave> { slave };
            // Parallel to subSlaves: each created sub slave keeps the ESI entry it came from, and
            // the null at index 0 pairs with the main slave.
            var subSlaveEntries = new List<EcInfoSubDevice> { null };
            // fill subSlaves with all subDevice-information, but skip mainSlave (index 0)
            foreach (var subSlaveEntry in subDevices)
            {
                // skip invalid sub devices
                if (!subSlaveEntry.ProductCode.HasValue || !subSlaveEntry.RevisionNo.HasValue) continue;

                // Sub slaves use the main slave's vendor; entries without product code or revision
                // are skipped, as are created slaves without valid ESI data, so list positions can
                // shift against the ESI entries.
                EcEniSlave subSlave = this.CreateSlave(slave.VendorId, subSlaveEntry.ProductCode.Value, subSlaveEntry.RevisionNo.Value);

                // skip invalid slaves, to avoid crash
                if (!subSlave.IsEsiInfoValid)
                {
                    continue;
                }

                subSlaves.Add(subSlave);
                // Added only together with the sub slave, so both lists keep the same positions.
                subSlaveEntries.Add(subSlaveEntry);
            }

            subSlaves2 = new List<EcEniSlave>();
            subSlavePorts = new List<int>();
            subSlaveParents = new List<int>();
            
            // Index 0 is the main slave itself, so placement starts with the first created sub
            // slave.
            for (int subIdx = 1; subIdx < subSlaves.Count; subIdx++)
            {
                // build "tree" of subSlaves
                EcEniSlave subSlave = subSlaves[subIdx];
                EcEniSlave parentSlave;
                int parentTreePortIdx;

                // The main slave's sub device entry tells where this sub slave attaches.
                var firstSubDevice = subSlaveEntries[subIdx];

                // Without previous device and port in the entry, the slave goes below the previous
                // list element at its first compatible port, appended at the end unless inserting.
                if ((firstSubDevice == null || !firstSubDevice.PreviousDevice.HasValue || !firstSubDevice.PreviousPortNo.HasValue))
                {
                    parentSlave = subSlaves[subIdx - 1];
                    parentTreePortIdx = parentSlave.PhysicalTreeNode.GetFirstCompatiblePortIdx(subSlave.Port.InPhysics, !insert /*addAtEnd*/);
                }
                else
                {
                    var parentIndex = (int)firstSubDevice.PreviousDevice.Value;
                    // A previous-device index beyond the list skips this sub slave.
                    if (parentIndex >= subSlaves.Count) continue;

                    parentSlave = subSlaves[parentIndex];
                    parentTreePortIdx = EcEniPortUtility.MapPortIdxEsi2Node((int)firstSubDevice.PreviousPortNo.Value);
                    // The ESI port number is mapped to a tree position, and a negative result
                    // skips this sub slave.
                    if (parentTreePortIdx < 0) continue;
                }

                subSlaves2.Add(subSlave);
                subSlavePorts.Add(parentTreePortIdx);
                // Parent indices refer to positions in the internal list, where the main slave is
                // 0.
                subSlaveParents.Add(subSlaves.IndexOf(parentSlave));

                // The physical tree is changed here already, before the caller adds anything to
                // the device.
                parentSlave.PhysicalTreeNode.AppendChildNode(subSlave.PhysicalTreeNode, parentTreePortIdx);
            }

            return true;
        }

        public void AppendSubSlave(EcEniSlave parentSlave, EcEniSlave subSlave, int parentTreePortIdx)
        {
            // Null parent or sub slave ends the call without change.
            if (DraneZa.Logger.InternalError.Assert(parentSlave != null, "EcEniDevice.AppendSubSlave: parentSlave is null!")) return;
            if (DraneZa.Logger.InternalError.Assert(subSlave != null, "EcEniDevice.AppendSubSlave: subSlave is null!")) return;

            parentSlave.PhysicalTreeNode.AppendChildNode(subSlave.PhysicalTreeNode, parentTreePortIdx);
        }

        public static void ChangeSlaveDevice(EcEniSlave slave, EcEniDevice device, bool recursively = true)
        {
            // With recursion the collector already sets device and config on the start slave and
            // all descendants, and the loop sets them again on the returned descendants; without
            // recursion only the start slave is changed.
            var slaves = recursively ? CollectSlavesByPhysicalTreeNode(slave, device) : new List<EcEniSlave> { slave };

            foreach (EcEniSlave currentSlave in slaves)
            {
                currentSlave.Device = device;
                currentSlave.SlaveConfig.UpdateConfigDevice(device.ConfigDevice);
            }
        }

        public static List<EcEniSlave> CollectSlavesByPhysicalTreeNode(EcEniSlave slave, EcEniDevice device)
        {
            var children = new List<EcEniSlave>();
            CollectSlavesByPhysicalTreeNode(slave, device, children);
            return children;
        }

        /// <summary>
        /// Depth-first over child nodes, setting device and config on each visited slave.
        /// </summary>
        private static void CollectSlavesByPhysicalTreeNode(EcEniSlave slave, EcEniDevice device, List<EcEniSlave> children)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "CollectSlavesByPhysicalTreeNode: slave is null")) return;
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, "CollectSlavesByPhysicalTreeNode: device is null")) return;

            slave.Device = device;
            slave.SlaveConfig.UpdateConfigDevice(device.ConfigDevice);

            foreach (var child in slave.PhysicalTreeNode.Children)
            {
                if (child == null) continue;

                // A child already collected makes the assert call report and stops scanning this
                // node's remaining children, which keeps a cyclic tree from recursing forever.
                if (DraneZa.Logger.InternalError.Assert(children.All(c => !ReferenceEquals(c, child.Value)), "EcEniDevice: CollectSlavesByPhysicalTreeNode() avoid possible endless loop"))
                {
                    break;
                }

                children.Add(child.Value);

                CollectSlavesByPhysicalTreeNode(child.Value, device, children);
            }
        }

        /// <summary>
        /// Rebuilds physical tree using the information in the given EniDevice-tree.
        /// </summary>
        /// <param name="deviceTree"></param>
        /// <returns></returns>
        public bool RebuildTree(EniDeviceTree deviceTree)
        {
            // reset tree to default-values
            this.RootSlave.ResetPhysicalTreeNode();
            // Tree links of the root and of every current slave are reset; only slaves in Slaves
            // can be found by address below.
            foreach (var slave in Slaves)
            {
                slave.ResetPhysicalTreeNode();
            }

            // rebuild tree based on deviceTree
            foreach (var entry in deviceTree.Entries)
            {
                // Entries are applied in list order; an unknown slave address returns false with
                // the tree partly rebuilt and not marked stale.
                var slave = Slaves.FirstOrDefault(s => s.Address == entry.Slave);
                if (slave == null) return false;

                if (entry.Type == EniDeviceTree.EntryType.EMaster)
                { // parent == RootSlave
                    // A master entry becomes child position 1 of the root node.
                    this.RootSlave.PhysicalTreeNode.Children[1] = slave.PhysicalSlaveNode;
                    slave.PhysicalSlaveNode.Parent = this.RootSlave.PhysicalTreeNode;
                }
                else if (entry.Type == EniDeviceTree.EntryType.ESlave)
                {
                    var parentSlave = Slaves.FirstOrDefault(s => s.Address == entry.ParentSlave);
                    if (parentSlave == null) return false;

                    // parentPort cannot be 'undefined'!
                    var parentPort = EcEniSlave.SlavePort.ParseShortName(entry.ParentPort);
                    // The parent port is parsed from its short name, and a name that parses as
                    // undefined aborts with false.
                    if (parentPort == EcEniSlave.SlavePort.PortName.EPortUndef) return false;

                    parentSlave.PhysicalSlaveNode.Append(slave, EcEniSlave.SlavePort.ToEcEniPort(parentPort));
                }
                else if (entry.Type == EniDeviceTree.EntryType.EHcSlave)
                {
                    // Hot-connect entries are attached as detached nodes without a parent.
                    slave.AddAsDetachedHcNode();
                }
            }

            // The tree changes reach Slaves and the config only at the next verification pass.
            this.UpdateDependencies();
            return true;
        }
        #endregion

        /// <summary>
        /// Tests the flag on SettingsData, so it reflects the last UpdateSettings, while the
        /// enumerations above test the config settings directly.
        /// </summary>
        public bool IsProcessImageLayoutFeatureSet(SettingsProcessImageLayout feature)
        {
            return (SettingsData.ProcessImageLayout & feature) != 0;
        }

        public bool IsCyclicFrameLayoutFeatureSet(SettingsCyclicFrameLayoutMode feature)
        {
            return (SettingsData.CyclicFrameLayout & feature) != 0;
        }

        /// <summary>
        /// Verifies that each slave is properly connected to the physical network
        /// </summary>
        /// <param name="firstSlave">The first slave that has no valid connection</param>
        /// <param name="rule">The implemented rule, which was not fulfilled</param>
        /// <returns>True, if all slaves are properly connected</returns>
        public bool VerifyValidTopology(out EcEniSlave firstSlave, out string rule)
        {
            // Two rules are checked in turn and the first violation is returned: a slave outside
            // any hot-connect group whose parent is a hot-connect member, then a port other than A
            // whose connected slave's port A has a different type.
            firstSlave = null;
            rule = null;

            // Get all HC slaves
            var hcSlaves = Slaves.Where(s => s.IsMemberOfHcGroup()).ToList();

            // Get all slaves which are connected to an HC slave
            var slavesAfterHcList = Slaves.Where(s => hcSlaves.All(hc => hc != s)).ToList();
            // Only slaves that are not hot-connect members are tested against the first rule.
            foreach (var slave in slavesAfterHcList)
            {
                var parentSlave = slave.Parent;
                if (parentSlave == null) 
                    continue;

                if (hcSlaves.Any(hc => hc == parentSlave))
                {
                    firstSlave = slave;
                    rule = "slave connected to HC group";
                    return false;
                }
            }

            // Get all slaves, which have a different port type
            // A -> B Port
            // B -> A Port
            
            // Check all ports
            foreach (var slaveX in Slaves)
            {
                // Port links come from ConnectSlaves, so this check reflects the last dependency
                // update.
                foreach (var port in slaveX.Ports)
                {
                    // Skip port A
                    if (port.Name == EcEniSlave.SlavePort.PortName.EPortA) 
                        continue;

                    // Get connected slave at port
                    var slaveConnected = port.ConnectedSlave;
                    // Unconnected ports are ignored, as are connected slaves that have no port A.
                    if (slaveConnected == null) 
                        continue;

                    // Get port A of connected slave
                    var slavePort = slaveConnected.Ports.FirstOrDefault(p => p.Name == EcEniSlave.SlavePort.PortName.EPortA);
                    // Ignore all ports, which are not found
                    if (slavePort == null) 
                        continue;

                    // Check if the types of the ports are identical
                    if (slavePort.Type != port.Type)
                    {
                        // Otherwise store slave and return false
                        firstSlave = slaveConnected;
                        rule = "slave connected with different port type";
                        return false;
                    }
                }
            }
            return true;
        }

        public CycleTimeInfo GetCycleTimeInfoOfSlave(EcEniSlave slave)
        {
            return this.ConfigDevice.GetCycleTimeInfoOfSlave(slave.SlaveConfig);
        }

        public uint GetCycleTimeOfSlave(EcEniSlave slave)
        {
            return this.ConfigDevice.GetCycleTimeOfSlave(slave.SlaveConfig);
        }

        #region Inner Classes
        /// <summary>
        /// Settings of EcEniDevice (project file).
        /// </summary>
        public class Settings
        {
            /// <summary>
            /// One name/value pair, copied to and from the config's master property list.
            /// </summary>
            public class MasterProperty
            {
                public string Name;
                public string Value;
            }

            public class CyclicTask
            {
                /// <summary>
                /// Gets or sets comment of cyclic task.
                /// </summary>
                public string Comment { get; set; }

                /// <summary>
                /// Gets or sets cycle time of cyclic task.
                /// </summary>
                public uint? CycleTime { get; set; }

                /// <summary>
                /// Gets or sets cycle frequency of cyclic task.
                /// </summary>
                public uint? CycleFrequency { get; set; }

                /// <summary>
                /// Gets or sets id of cyclic task.
                /// </summary>
                public string TaskId { get; set; }

                /// <summary>
                /// Gets input PDO offset in cyclic task in bytes.
                /// </summary>
                public uint InputPdoSize { get; set; }

                /// <summary>
                /// Gets output PDO offset in cyclic task in bytes.
                /// </summary>
                public uint OutputPdoSize { get; set; }

                /// <summary>
                /// Gets or sets the needed ethernet size for the task.
                /// </summary>
                public uint EthernetSize { get; set; }

                /// <summary>
                /// Gets or sets the used frames for this cyclic task.
                /// </summary>
                public uint FrameCount { get; set; }
            }

            /// <summary>
            /// Gets or sets cycle time of master in microseconds.
            /// </summary>
            public uint CycleTimeUs { get; set; }

            /// <summary>
            /// Gets or sets cycle frequency of master in Hz.
            /// </summary>
            public uint? CycleFrequency { get; set; }

            /// <summary>
            /// Gets or sets retries of commands during the initialization phase.
            /// </summary>
            public uint InitCmdsRetries { get; set; }

            public string LocalEniFile  { get; set; }

            /// <summary>
            /// Gets or sets reference clock for distributed clocks.
            /// </summary>
            public EcEniSlave ReferenceClock { get; set; }

            /// <summary>
            /// Gets or sets mode of distributed clocks.
            /// </summary>
            public SettingsDcMode DcMode { get; set; }

            /// <summary>
            /// Enables or disables continuous measurement of the primary distributed clock.
            /// </summary>
            public bool ContinuousRunTimeMeasuring { get; set; }

            /// <summary>
            /// Enables or disables sync windows monitoring.
            /// </summary>
            public bool SyncWindowMonitoring { get; set; }

            /// <summary>
            /// Gets or sets distributed clock system time format.
            /// </summary>
            public bool SystemTime64Bit { get; set; }

            /// <summary>
            /// Gets or sets distributed clock settings of master, true if distributed clock is supported.
            /// </summary>
            public bool DcSupported { get; set; }

            /// <summary>
            /// Gets or sets slave for distributed clock external sync mode.
            /// </summary>
            public uint ExternalSyncSlaveAddress { get; set; }

            /// <summary>
            /// Determines whether the process image should be aligned to 8-bit boundaries.
            /// </summary>
            public bool ByteAlignProcessImage { get; set; }

            /// <summary>
            /// Gets or sets process image layout of the process image.
            /// </summary>
            public SettingsProcessImageLayout ProcessImageLayout { get; set; }

            /// <summary>
            /// Gets or sets whether the datagrams should be aligned to 32-bit boundaries.
            /// </summary>
            public bool WordAlignEthercatDatagrams { get; set; }

            /// <summary>
            /// Gets or sets layout mode of the sent frames.
            /// </summary>
            public SettingsCyclicFrameLayoutMode CyclicFrameLayout { get; set; }

            /// <summary>
            /// Gets or sets whether the master should send IP frames or raw ethernet frames.
            /// </summary>
            public bool EtherTypeUdp { get; set; }

            /// <summary>
            /// Gets or sets whether the master should not use the nop dc datagram. 
            /// </summary>
            public bool RemoveDcNopCommand { get; set; }

            /// <summary>
            /// Gets or sets mailbox protocols that are disabled.
            /// </summary>
            public EProtocols DisabledProtocols { get; set; }

            /// <summary>
            /// Both lists are created once by the constructor and cleared and refilled by
            /// UpdateSettings, so references to them stay valid across updates.
            /// </summary>
            public List<MasterProperty> MasterProperties { get; private set; }

            public List<CyclicTask> CyclicTasks { get; private set; }

            /// <summary>
            /// UpdateSettings and SettingsUpdate pass the array reference, so SettingsData and the
            /// config share one array until either side assigns a new one.
            /// </summary>
            public byte[] SourceMacAddress { get; set; }

            public Settings()
            {
                MasterProperties = new List<MasterProperty>();
                CyclicTasks = new List<CyclicTask>();
            }
        }

        /// <summary>
        /// Bit flags cast to and from the config's layout enum, so the bit positions must stay in
        /// step with it.
        /// </summary>
        [Flags]
        public enum SettingsProcessImageLayout
        {
            EDefaultLayout = 0,
            EWithProtocolHeaders = 1 << 0,
            EWithVlanTag = 1 << 1,
            ENoFrameAlignment = (1 << 2),
            EAlphabeticEniOrder = (1 << 3),
            ECompatibleToEniSpecV100 = (1 << 4),
            EBrdAlStatusLastCmd = (1 << 5),
            EDisableCommandSplitting = (1 << 6)
        }

        [Flags]
        // not [Flags], but due to backward compatibility
        public enum SettingsCyclicFrameLayoutMode
        {
            /// <summary>
            /// Several logical EtherCAT commands may be sent in a single EtherCAT frame.
            /// </summary>
            EDefaultLayout = 0,

            /// <summary>
            /// Single EtherCAT command is send per frame but command may be split
            /// to several frames to save Ethernet Datagram Space.
            /// If EProcessImageLayout::EFrameAlignment is turned off no command-split is done.
            /// </summary>
            ESingleLogicalCommandPerFrame = 1 << 0
        }

        /// <summary>
        /// UpdateSettings and SettingsUpdate map these modes by name, not by numeric value.
        /// </summary>
        public enum SettingsDcMode
        {
            EDcModeMasterShift = 0,
            EDcModeBusShift = 1,
            EDcModeExternalSync = 2,
        }

        /// <summary>
        /// Selects the updated dependency operation mode.
        /// </summary>
        [FlagsAttribute()]
        public enum EUpdateDependencyMode
        {
            /// <summary>
            /// No restrictions
            /// </summary>
            EDefault = 0,
            /// <summary>
            /// No verifications are executed.
            /// </summary>
            ENoVerifications = 1 << 0,
            /// <summary>
            /// Process image generation is disabled.
            /// </summary>
            ENoProcessImage = 1 << 1
        }

        /// <summary>
        /// Values for the mechanism to select the protocols that are disabled.
        /// </summary>
        [Flags]
        public enum EProtocols
        {
            /// <summary>
            /// No protocol setting.
            /// </summary>
            ENone = 0,

            /// <summary>
            /// Disable the AoE.
            /// </summary>
            EAoe = 0x001,

            /// <summary>
            /// Disable the EoE.
            /// </summary>
            EEoe = 0x002,

            /// <summary>
            /// Disable the FoE.
            /// </summary>
            EFoe = 0x004,

            /// <summary>
            /// Disable the SoE.
            /// </summary>
            ESoe = 0x008,

            /// <summary>
            /// Disable the VoE.
            /// </summary>
            EVoe = 0x010
        }

        /// <summary>
        /// Editable copy of one group: UpdateGroups fills it from the config, GroupAdd2 and
        /// GroupUpdate2 write it back.
        /// </summary>
        public class GroupMember
        {
            /// <summary>
            /// The config settings object this copy was read from; GroupUpdate2 writes into it.
            /// </summary>
            internal EcConfigSlaveGroupSettings EcGroup { get; set; }
            public EcEniSlave HeadSlave { get; set; }
            /// <summary>
            /// Members other than the head as found by UpdateGroups; GetGroupMembers does not use
            /// this list.
            /// </summary>
            public List<EcEniSlave> Slaves { get; set; }

            public uint GroupMemberCnt { get; set; }
            public bool PinGroup { get; set; }
            public bool UseSeparateInOutOffset { get; set; }
            public uint PdiOffset { get; set; }
            public uint? PdiInOffset { get; set; }
            public uint? PdiOutOffset { get; set; }

            /// <summary>
            /// Null for groups without hot-connect settings.
            /// </summary>
            public HotConnectGroupIdentificationValue? HcIdentificationValue { get; set; }

            public UInt16 MsuId { get; set; }
            public UInt16 TaskId { get; set; }
            public string Name { get; set; }

            public GroupMember()
            {
                this.Slaves = new List<EcEniSlave>();
            }
        }

        /// <summary>
        /// Describes the physical topology of a device as a flat list of slave connections.
        /// </summary>
        public class EniDeviceTree
        {
            /// <summary>
            /// Numbers hot-connect entries in the order they are added, starting at 0; all other
            /// entries get 0.
            /// </summary>
            private uint _hcGroupId;

            public List<Entry> Entries { get; set; }

            /// <summary>
            /// A sorted copy ordered by entry text; Entries keeps insertion order.
            /// </summary>
            public List<Entry> SortedEntries
            {
                get
                {
                    var sortedEntries = new List<Entry>();
                    sortedEntries.AddRange(Entries);
                    sortedEntries.Sort();
                    return sortedEntries;
                }
            }

            public EniDeviceTree()
            {
                Entries = new List<Entry>();
            }

            /// <summary>
            /// A slave with no parent is recorded as a hot-connect root; otherwise as attached to
            /// the master or to its parent slave, with the parent port's short name, or "Undef"
            /// when no parent port links to it.
            /// </summary>
            public void Add(EcEniSlave slave)
            {
                EntryType type;
                uint parentSlave = 0;
                string parentPort = "Undef";

                if (slave.Parent != null)
                {
                    type = slave.Parent.IsRootSlave ? EntryType.EMaster : EntryType.ESlave;
                    parentSlave = slave.Parent.Address;

                    var port = slave.Parent.Ports.FirstOrDefault(p => p.ConnectedSlave == slave);
                    if (port != null) parentPort = EcEniSlave.SlavePort.GetPortShortName(port.Name);
                }
                else
                {
                    type = EntryType.EHcSlave;
                }

                Entries.Add(new Entry
                {
                    Slave = slave.Address,
                    ParentSlave = parentSlave,
                    ParentPort = parentPort,
                    HcGroup = type == EntryType.EHcSlave ? _hcGroupId++ : 0,
                    Type = type
                });
            }

            public void Add(uint slave, uint parentSlave, string parentPort, EntryType type)
            {
                Entries.Add(new Entry
                {
                    Slave = slave,
                    ParentSlave = parentSlave,
                    ParentPort = parentPort,
                    HcGroup = type == EntryType.EHcSlave ? _hcGroupId++ : 0,
                    Type = type
                });
            }

            /// <summary>
            /// Entry texts are compared position by position after sorting both sides, so insertion
            /// order does not matter, but hot-connect numbers do, because they are part of the
            /// text.
            /// </summary>
            public bool Equals(EniDeviceTree deviceTree)
            {
                if (Entries.Count != deviceTree.Entries.Count) return false;

                var entries = SortedEntries;
                var otherEntries = deviceTree.SortedEntries;
                for (int idx = 0; idx < entries.Count; idx++)
                {
                    if (!entries[idx].ToString().Equals(otherEntries[idx].ToString())) return false;
                }

                return true;
            }

            /// <summary>
            /// Reads device.Slaves and current port links, so the result reflects the state after
            /// the last dependency update.
            /// </summary>
            public static EniDeviceTree FromEcDevice(EcEniDevice device)
            {
                var deviceTree = new EniDeviceTree();
                foreach (var slave in device.Slaves)
                {
                    deviceTree.Add(slave);
                }
                return deviceTree;
            }

            /// <summary>
            /// Master and hot-connect entries are roots; each plain slave entry must be reachable
            /// from a root by following ParentSlave links downward. The first unreachable address
            /// in sorted order is returned.
            /// </summary>
            public bool AreAllSlavesConnected(out uint unconnectedSlave)
            {
                unconnectedSlave = 0;

                var entries = SortedEntries;
                var rootNodes = entries.Where(e => e.Type != EntryType.ESlave).ToList();
                var slaves = entries.Where(e => e.Type == EntryType.ESlave).ToList();

                foreach (var slave in slaves)
                {
                    if (!rootNodes.Any(rootNode => FindSlaveRecursively(slaves, rootNode, slave.Slave)))
                    {
                        unconnectedSlave = slave.Slave;
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Depth-first search that finds children by their parent address.
            /// </summary>
            private bool FindSlaveRecursively(List<Entry> slaves, Entry slave, uint search)
            {
                if (slave.Slave == search) return true;

                var children = slaves.Where(e => e.ParentSlave == slave.Slave).ToList();
                foreach (var child in children)
                {
                    if (FindSlaveRecursively(slaves, child, search)) return true;
                }

                return false;
            }

            public class Entry : IComparable
            {
                public uint Slave { get; set; }
                public uint ParentSlave { get; set; }
                public string ParentPort { get; set; }
                public EntryType Type { get; set; }
                public uint HcGroup { get; set; }

                /// <summary>
                /// This text is the key for both sorting and equality: a master entry for slave 4
                /// reads "4 -&gt; MASTER", the first hot-connect entry for slave 9 reads "9 -&gt;
                /// HC0".
                /// </summary>
                public override string ToString()
                {
                    if (Type == EntryType.EMaster) return String.Format("{0} -> MASTER", Slave);
                    if (Type == EntryType.EHcSlave) return String.Format("{0} -> HC{1}", Slave, HcGroup);
                    return String.Format("{0} -> {1} ({2}) - {3}", Slave, ParentSlave, ParentPort, Type);
                }

                /// <summary>
                /// Ordering is by text, not by number, so "10 -&gt; MASTER" sorts before "9 -&gt;
                /// MASTER".
                /// </summary>
                public int CompareTo(object obj)
                {
                    return ToString().CompareTo(obj.ToString());
                }
            }

            public enum EntryType
            {
                EUnknown = 0,
                ESlave = 1,
                EMaster = 2,
                EHcSlave = 3,
            }
        }

        /// <summary>
        /// Cycle time of a slave, either given directly in microseconds or derived from a cycle frequency.
        /// </summary>
        public class CycleTimeInfo
        {
            /// <summary>
            /// When built from a frequency this holds the scaled value from ConvertFrequency, not a
            /// plain microsecond time; CycleTimeNs undoes the scaling.
            /// </summary>
            public uint CycleTimeUs { get; private set; }

            public uint? CycleFrequency { get; private set; }

            /// <summary>
            /// 0 for a plain time; a value of -n means CycleTimeUs holds n times the real
            /// microsecond time. This class never sets a positive value.
            /// </summary>
            public int FactorCycleTime { get; private set; }

            /// <summary>
            /// CycleTimeUs 1000 with factor -3 gives 1000 / 3 * 1000, truncated to 333333 ns;
            /// factor 0 gives CycleTimeUs * 1000.
            /// </summary>
            public uint CycleTimeNs
            {
                get
                {
                    if (FactorCycleTime > 0) return (uint)((double)CycleTimeUs * (double)FactorCycleTime * 1000d);
                    if (FactorCycleTime < 0) return (uint)((double)CycleTimeUs / (double)Math.Abs(FactorCycleTime) * 1000d);
                    return CycleTimeUs * 1000;
                }
            }

            /// <summary>
            /// A given frequency overrides the given time: the time and factor are then derived
            /// from it.
            /// </summary>
            public CycleTimeInfo(uint cycleTimeUs, uint? cycleFrequency)
            {
                CycleTimeUs = cycleTimeUs;
                CycleFrequency = cycleFrequency;

                if (cycleFrequency.HasValue)
                {
                    uint cycleTime;
                    int factor;
                    ConvertFrequency(cycleFrequency.Value, out cycleTime, out factor);
                    CycleTimeUs = cycleTime;
                    FactorCycleTime = factor;
                }
            }

            /// <summary>
            /// A frequency wins over a time; with neither, nothing changes. A plain time clears the
            /// frequency and the factor.
            /// </summary>
            public void Update(uint? cycleTimeUs, uint? cycleFrequency)
            {
                if (cycleFrequency.HasValue)
                {
                    uint cycleTime;
                    int factor;
                    ConvertFrequency(cycleFrequency.Value, out cycleTime, out factor);
                    CycleTimeUs = cycleTime;
                    FactorCycleTime = factor;
                    CycleFrequency = cycleFrequency;
                }
                else if (cycleTimeUs.HasValue)
                {
                    CycleTimeUs = cycleTimeUs.Value;
                    FactorCycleTime = 0;
                    CycleFrequency = null;
                }
            }

            /// <summary>
            /// Finds the smallest divisor for which the period, scaled by that divisor and
            /// truncated to whole units, converts back to exactly the nanosecond value. 1000 Hz
            /// gives 1,000,000 ns, time 1000 and a match at divisor 1, so factor 0; a larger
            /// divisor is returned negated.
            /// </summary>
            private static void ConvertFrequency(uint frequency, out uint cycleTime, out int factor)
            {
                // Period in whole nanoseconds, truncated.
                uint cycleTimeNs = (uint)(1d / frequency * 1000d * 1000d * 1000d);
                int divisor = 1;
                uint time = (uint)(cycleTimeNs / 1000d);
                // With divisor 1 the integer division leaves time unchanged, so the first check
                // compares time * 1000 with the nanosecond value.
                uint checkNs = (uint)(time / divisor * 1000d);

                while (checkNs != cycleTimeNs)
                {
                    divisor++;
                    // The product is computed in 64-bit integer arithmetic before dividing by
                    // 1000, so the scaled time is truncated, not rounded.
                    time = (uint)(cycleTimeNs * divisor / 1000L);
                    checkNs = (uint)((double)time / (double)divisor * 1000d);
                }

                factor = divisor > 1 ? divisor * -1 : 0;
                cycleTime = time;
            }
        }

        /// <summary>
        /// Returns all PVs that are registered in this master in eni-order.
        /// Please note that the information is not yet (re)calculated - this method must always called after UpdateDependencies() was called!
        /// </summary>
        /// <returns></returns>
        public List<EcEniSlaveVariables.Variable> GetProcessVariables()
        {
            // Collects variables per slave in ENI order, then sorts all inputs before outputs,
            // each by ascending bit offset; List.Sort is not stable, so variables with equal
            // offsets may not keep slave order.
            var variables = new List<EcEniSlaveVariables.Variable>();

            // build in eni-order (using GetSlavesInEniOrder())!
            var slaves = GetSlavesInEniOrder();
            foreach (EcEniSlave slave in slaves)
            {
                variables.AddRange(slave.VariablesData.Variables);
            }

            // sort variable list
            variables.Sort(VariableComparison);

            return variables;
        }

        private static int VariableComparison(EcEniSlaveVariables.Variable var1, EcEniSlaveVariables.Variable var2)
        {
            bool var1IsInput = var1.IsInput;
            bool var2IsInput = var2.IsInput;
            if (var1IsInput && !var2IsInput) return -1;
            else if (!var1IsInput && var2IsInput) return +1;

            uint var1Offset = var1.Offset;
            uint var2Offset = var2.Offset;
            if (var1Offset == var2Offset) return 0;

            return (var1Offset > var2Offset) ? +1 : -1;
        }

        /// <summary>
        /// Finds equal strings in Names and groups the matching entries of Objects; the two arrays
        /// must be parallel and of equal length.
        /// </summary>
        private class UniqueNameVerifier<T>
        {
            private class SortElem
            {
                public string Name { get; set; }
                public int Index { get; set; }
            }

            public class Elem
            {
                public List<T> Objects { get; set; }
                public string Name { get; set; }
            }

            public T[] Objects { private get; set; }
            public string[] Names { private get; set; }
            public bool StopOnFirst { private get; set; }

            public Elem[] FoundObjects { get; private set; }

            /// <summary>
            /// Sorting by name puts equal names next to each other for the scan in Verify.
            /// </summary>
            private static int SortElemComparison(SortElem elem1, SortElem elem2)
            {
                return elem1.Name.CompareTo(elem2.Name);
            }

            /// <summary>
            /// Sorting name/index pairs makes equal names adjacent, and each adjacent equal pair
            /// adds both objects to the group for that name. Names "5", "7", "5" sort to (5,0),
            /// (5,2), (7,1) and give one group "5" with objects 0 and 2. With StopOnFirst it
            /// returns false right after the first pair.
            /// </summary>
            public bool Verify()
            {
                var foists = new List<Elem>();
                var names = Names.ToList();                                                     // original string-list
                var namesList = names.Select((t, i) => new SortElem { Name = t, Index = i }).ToList(); // stringlist that is sorted and contains indexes
                namesList.Sort(SortElemComparison);                                             // sort string-list

                // sorted list should not contains successive equal names, if so it contains overlaps
                for (int i = 1; i < namesList.Count; i++)
                {
                    if (!namesList[i - 1].Name.Equals(namesList[i].Name)) continue;

                    // get corresponding indexes in originals list!
                    int idx1 = namesList[i - 1].Index;
                    int idx2 = namesList[i].Index;
                    if (idx1 == -1 || idx2 == -1) continue;

                    // A run of three equal names reaches this point twice; the second time the
                    // group exists and only the new object is added.
                    var item = foists.FirstOrDefault(f => f.Name.Equals(Names[idx1]));
                    if (item != null)
                    {
                        if (item.Objects.All(o => (object)o != (object)Objects[idx1])) item.Objects.Add(Objects[idx1]);
                        if (item.Objects.All(o => (object)o != (object)Objects[idx2])) item.Objects.Add(Objects[idx2]);
                    }
                    else
                    {
                        var newElem = new Elem { Name = Names[idx1], Objects = new List<T>() };
                        newElem.Objects.Add(Objects[idx1]);
                        newElem.Objects.Add(Objects[idx2]);
                        foists.Add(newElem);
                    }

                    if (StopOnFirst)
                    {
                        FoundObjects = foists.ToArray();
                        return false;
                    }
                }

                FoundObjects = foists.ToArray();
                // True means no duplicates; FoundObjects is set on every return path.
                return foists.Count == 0;
            }
        }
        #endregion
    }
}
