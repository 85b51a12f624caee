using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// Implements the configuration of a slave of a device (the EtherCAT bus master) on a network.
    /// </summary>
    /// <seealso cref="EcConfigDevice"/>
    internal class EcConfigSlave
    {
        /// <summary>
        /// The identification of a slave in networks without redundancy.
        /// </summary>
        internal EcConfigSlaveId Id { get; set; }

        /// <summary>
        /// Information about the configuration of the slave that can be found in the ESI File.
        /// </summary>
        internal EcInfoSlave Information { get; set; }

        /// <summary>
        /// The configuration settings of the slave, which can be changed by the engineering tool.
        /// </summary>
        internal EcConfigSlaveSettings Settings { get; set; }

        /// <summary>
        /// Holds objects to manage the dependency on the external environment.
        /// </summary>
        internal EcDependencySlave Dependency { get; set; }

        /// <summary>
        /// The device, that is using this slave.
        /// </summary>
        public EcConfigDevice ConfigurationDevice { get; protected set; }

        /// <summary>
        /// Always false unless the patch flag is on; otherwise true only for product codes 9144 or
        /// 9145 from vendor ID 505.
        /// </summary>
        public bool IsNiSlotSlave
        {
            get
            {
                if (!EcEniEngineDefaults.EnableNiSlotSlavePatch)
                {
                    return false;
                }
                return (Information.ProductCode == 9144 || Information.ProductCode == 9145) && Id.VendorId == 505;
            }
        }

        /// <summary>
        /// Create a EtherCAT slave configuration.
        /// </summary>
        /// <param name="cfg">The configuration of the bus master the slave belongs to.</param>
        public EcConfigSlave(EcConfigDevice cfg)
        {
            // The device is assigned first so the parts created below can already reach it through
            // this slave.
            ConfigurationDevice = cfg;
            Id = new EcConfigSlaveId();
            Settings = new EcConfigSlaveSettings(this);
            Information = new EcInfoSlave(this);
            Dependency = new EcDependencySlave(this);
        }

        /// <summary>
        /// Returns the type of the slave device, if such is defined. 
        /// Otherwise the named configuration "ConfigSlave" is returned.
        /// </summary>
        /// <returns>A object describing the configuration object.</returns>
        public override string ToString()
        {
            // A slave without loaded information is shown as "ConfigSlave" instead of throwing.
            if ((Information == null) || (Information.Type == null))
            {
                return "ConfigSlave";
            }
            return Information.Type;
        }

        /// <summary>
        /// Update of the slave Dependency.
        /// </summary>
        public void UpdateDependency()
        {
            if (Dependency != null)
            {
                Dependency.UpdateNoPdi();
            }
        }

        /// <summary>
        /// Writes the configuration of the device to the given stream.
        /// </summary>
        /// <param name="writer">The XmlWriter object, to which the configuration will be written.</param>
        public void SaveConfiguration(XmlWriter writer)
        {
            // AssertArgument returns true when the check fails, so true means return early.
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "EcConfigSlave.SaveConfiguration: writer is null."))
            {
                return;
            }
            Id.SerializeXml(writer);
            Settings.SerializeXml(writer);
            Information.SerializeXml(writer);
        }

        /// <summary>
        /// Loads the ESI information from the referenced ESI File (specified in the 'Id') and calculates the sub-modules that are statically 
        /// added to the main modules. 
        /// </summary>
        /// <param name="languageTag">the Language Tag accroding to the documentation in EcInfoSlave.LoadEsiDefaults</param>
        /// <param name="forceReload">if true, module and slot informations will be reloaded from EsiFile. Any assignments the user did will be lost. Removed modules will be missed, too. If false, slot configuration will be kept but any new slots will be slotted with default modules.</param>
        public void LoadEsiDefaults(string languageTag = "1033", bool forceReload = false)
        {
            // The check uses the slave that Information is tied to, not necessarily this object.
            EcConfigSlave cfgSlave = Information.Configuration;
            if (DraneZa.Logger.InternalError.AssertArgument(cfgSlave != null && cfgSlave.Id.DeviceData != null, "LoadEsiDefaults: cfg.Id.DeviceData is null!"))
            {
                return;
            }
            List<EcConfigSlotModulePair> prevPairs = new List<EcConfigSlotModulePair>();
            if (forceReload)
            {
                // The old assignments are copied before Clear so they can be applied again after
                // the reload.
                prevPairs.AddRange(Settings.SlotModulePairs);
                // this removes all pair assignments.
                Settings.SlotModulePairs.Clear();
                // Information and Dependency are rebuilt so neither keeps state from before the
                // reload.
                Information = new EcInfoSlave(this);
                // if not replacing with LoadEsiDefaults, these assigments keep in the configuration. 
                // the dependancy will then not have these assignments and is out of sync. 
                // Therefor re-create the dependency. The dependency creates the pdo, menu structure.
                Dependency = new EcDependencySlave(this);
            }
            // ESI defaults must be loaded before the pairs are restored, because the assignments
            // are resolved against the fresh module data.
            Information.LoadEsiDefaults(languageTag);
            if (forceReload)
            {
                foreach (var pair in prevPairs)
                {
                    // Assignments are restored by slot number and module identifier, so a pair
                    // whose module is no longer in the ESI may not come back.
                    Settings.SlotModulePairs.AddAssignment(pair.UsedSlotNumber, pair.Module.ModuleIdent, pair.CustomModuleName);
                }
            }
            else
            {
                // Without a forced reload, default modules are filled into slots and existing
                // pairs stay in place.
                LoadSlotDefaults();
            }
        }

        /// <summary>
        /// Links the object to a new instance of EcConfigDevice.
        /// </summary>
        /// <param name="device">The new object to link to.</param>
        public void UpdateConfigDevice(EcConfigDevice device)
        {
            ConfigurationDevice = device;
        }

        /// <summary>
        /// Reads the configuration of a slave from the given XML node.
        /// </summary>
        /// <param name="serInfo">The object that is used to serialize the objects.</param>
        /// <param name="slaveNode">The XPathNavigator, which points to the node to read from.</param>
        /// <returns>The deserialzed slave configuration object.</returns>
        public static EcConfigSlave LoadConfiguration(EcSerializationInfo serInfo, XPathNavigator slaveNode)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, "EcConfigSlave.LoadConfiguration: serInfo is null."))
            {
                return null;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(slaveNode != null, "EcConfigSlave.LoadConfiguration: slaveNode is null."))
            {
                return null;
            }

            EcConfigSlave slave = new EcConfigSlave(serInfo.DeviceConfiguration);
            // Registered before deserializing, so the Id, Information and Settings readers can
            // reach this slave through serInfo.
            serInfo.SlaveConfiguration = slave;

            XPathNavigator idNode = slaveNode.SelectSingleNode("Id");
            slave.Id.DeserializeXml(serInfo, idNode);

            // With the flag off, slaves with no vendor name or ESI file name are dropped and null
            // is returned.
            if (!EcEniEngineDefaults.ProcessSlavesWithValidEsiInfo)
            {
                if (string.IsNullOrEmpty(slave.Id.VendorName) || string.IsNullOrEmpty(slave.Id.EsiFileName))
                {
                    return null;
                }
            }

            // The saved Information node stands in for the ESI device node, so information is read
            // from the project file, not the ESI file.
            EcConfigSlaveId newSlaveId = new EcConfigSlaveId();
            newSlaveId.DeviceData = new EcDeviceData();
            newSlaveId.DeviceData.DeviceNode = slaveNode.SelectSingleNode("Information");

            slave.Information.DeserializeXml(serInfo, newSlaveId);

            XPathNavigator slaveSettingsNode = slaveNode.SelectSingleNode("Settings");
            slave.Settings.DeserializeXml(serInfo, slaveSettingsNode);
            return slave;
        }

        private void LoadSlotDefaults()
        {
            if (Information.Slots == null)
            {
                return;
            }
            // Slot numbers start at 1 and count every instance of every slot, in order.
            uint tmpSlotNumber = 1;
            foreach (EcInfoSlot slot in Information.Slots)
            {
                for (uint inst = 0; inst < slot.MaxInstances; ++inst)
                {
                    if (Settings.SlotModulePairs.Exists(pair => pair.UsedSlotNumber == tmpSlotNumber))
                    {
                        // keep the existing assignment of this slot
                        ++tmpSlotNumber;
                        continue;
                    }
                    var moduleIdent = slot.GetDefaultModule();
                    if (moduleIdent == null)
                    {
                        // no module assigned by default
                        ++tmpSlotNumber;
                        continue;
                    }
                    EcInfoModuleType module = Information.Modules.GetModuleById(moduleIdent.Ident);
                    if (module == null)
                    {
                        // the module ident is not in the Information.Modules collection
                        ++tmpSlotNumber;
                        continue;
                    }
                    // Pairs are added directly here, unlike the reload path, which goes through
                    // AddAssignment.
                    Settings.SlotModulePairs.Add(new EcConfigSlotModulePair(tmpSlotNumber, slot, module, null));
                    ++tmpSlotNumber;
                }
            }
        }
    }
}
