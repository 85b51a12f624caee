/*
 * Converts an ENI file's cached slave descriptions to and from an XML "EsiDevice" document, which
 * can also be gzip-compressed. The Load overloads parse the document through LoadConfiguration,
 * which reads the Engine modules cache and builds Device from the Slave elements. They then call
 * CopyModulesCache on the file and return the device's slaves. Save builds a fresh device from the
 * cached slaves: it orders them by port layout, places each under a compatible parent over
 * repeated passes, numbers them in bus order and writes the Engine, Ui and Device sections. Each
 * entry point turns on HideErrors for its duration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.IO.Compression;
using DraneZa.Logger;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// Instances are only created by the static Load and Save entry points, each building one
    /// instance around the ENI file it works on.
    /// </summary>
    class EcEsiConfiguration
    {
        /// <summary>
        /// The ENI file whose engine, modules cache, language tag and ESI manager are used while
        /// loading and saving.
        /// </summary>
        internal EcEniFile AppInstance
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by LoadConfiguration (reset to null first) or by the static Save; stays null if a
        /// loaded document has no Device element.
        /// </summary>
        internal EcEniDevice Device
        {
            get;
            private set;
        }

        private EcEsiConfiguration(EcEniFile appInstance)
        {
            AppInstance = appInstance;
        }


        /// <summary>
        /// Loads from gzip-compressed XML bytes such as Save(EcEniFile, Stream) writes. Returns
        /// null when either argument is null.
        /// </summary>
        public static List<EcEniSlave> Load(EcEniFile eniFile, byte[] esiCache)
        {
            if (InternalError.Assert(eniFile != null, "EcEsiConfiguration.Load: eniFile is null!"))
                return null;

            if (InternalError.Assert(esiCache != null, "EcEsiConfiguration.Load: esiCache is null!"))
                return null;


            // HideErrors is switched on only if it was off and switched back only in that case, so
            // a caller that already hid errors keeps that setting.
            bool restoreHideErrors = false;
            if (eniFile.HideErrors == false)
            {
                restoreHideErrors = true;
                eniFile.HideErrors = true;
            }

            EcEsiConfiguration esiConfiguration = new EcEsiConfiguration(eniFile);
            
            // Disposing the GZipStream also disposes the MemoryStream it wraps.
            using (GZipStream memoryStream = new GZipStream(new MemoryStream(esiCache), CompressionMode.Decompress))
            {
                esiConfiguration.LoadConfiguration(memoryStream);
            }

            esiConfiguration.AppInstance.CopyModulesCache(eniFile);

            if (restoreHideErrors)
                eniFile.HideErrors = false;

            return esiConfiguration.Device.Slaves.ToList();
        }


        /// <summary>
        /// Same steps as the byte overload, but it reads an already parsed document, for example
        /// one returned by Save(EcEniFile).
        /// </summary>
        public static List<EcEniSlave> Load(EcEniFile eniFile, XmlDocument esiCache)
        {
            if (InternalError.Assert(eniFile != null, "EcEsiConfiguration.Load: eniFile is null!"))
                return null;

            if (InternalError.Assert(esiCache != null, "EcEsiConfiguration.Load: esiCache is null!"))
                return null;


            using (XmlNodeReader reader = new XmlNodeReader(esiCache))
            {
                bool restoreHideErrors = false;
                if (eniFile.HideErrors == false)
                {
                    restoreHideErrors = true;
                    eniFile.HideErrors = true;
                }

                EcEsiConfiguration esiConfiguration = new EcEsiConfiguration(eniFile);

                esiConfiguration.LoadConfiguration(reader);

                esiConfiguration.AppInstance.CopyModulesCache(eniFile);

                if (restoreHideErrors)
                    eniFile.HideErrors = false;

                return esiConfiguration.Device.Slaves.ToList();
            }
        }


        /// <summary>
        /// Closing the writer closes the GZipStream, which flushes the compressed data and by
        /// default closes outStream as well.
        /// </summary>
        public static void Save(EcEniFile eniFile, Stream outStream)
        {
            XmlTextWriter writer = new XmlTextWriter(new GZipStream(outStream, CompressionMode.Compress), System.Text.Encoding.UTF8);

            Save(eniFile, writer);

            writer.Close();
        }


        public static XmlDocument Save(EcEniFile eniFile)
        {
            if (InternalError.Assert(eniFile != null, "EcEsiConfiguration.Save: eniFile is null!"))
                return null;

            XmlDocument esiCache = new XmlDocument();

            // The navigator's AppendChild writer adds the written nodes under the empty document;
            // they are committed when the writer is disposed.
            using (XmlWriter writer = esiCache.CreateNavigator().AppendChild())
            {
                Save(eniFile, writer);
            }

            return esiCache;
        }


        public static void Save(EcEniFile eniFile, XmlWriter writer)
        {
            if (InternalError.Assert(eniFile != null, "EcEsiConfiguration.Save: eniFile is null!"))
                return;

            if (InternalError.Assert(writer != null, "EcEsiConfiguration.Save: writer is null!"))
                return;


            bool restoreHideErrors = false;
            if (eniFile.HideErrors == false)
            {
                restoreHideErrors = true;
                eniFile.HideErrors = true;
            }

            EcEsiConfiguration esiConfiguration = new EcEsiConfiguration(eniFile);

            esiConfiguration.Device = EcEniDevice.CreateDevice(eniFile);

            // OrderBy is stable and each Where below keeps this order, so within every port group
            // slaves stay sorted by Type.
            EcEniSlave[] esiSlaves = eniFile.EsiSlaveCache.Get().OrderBy(s => s.Type).ToArray();

            // Groups in priority order: three or more ports, all Ethernet or E-bus, with an
            // Ethernet input port; then two all-E-bus ports; then two all-Ethernet ports; then
            // every other slave. For example, a two-port slave with one HotConnect port lands in
            // the last group.
            List<EcEniSlave> sortedEniSlavesByPort = new List<EcEniSlave>();
            sortedEniSlavesByPort.AddRange(esiSlaves.Where(
                s => (
                      ((s.Ports.Count >= 3) && s.IsInputPortTypeEthernet() && 
                      s.Ports.All(p => (p.Type == EcEniSlave.SlavePort.PortType.EEthernet) ||
                                       (p.Type == EcEniSlave.SlavePort.PortType.EEbus)))
                     )));

            sortedEniSlavesByPort.AddRange(esiSlaves.Where(
                s => (
                      ((s.Ports.Count == 2) && s.Ports.All(p => (p.Type == EcEniSlave.SlavePort.PortType.EEbus)))
                     )));

            sortedEniSlavesByPort.AddRange(esiSlaves.Where(
                s => (
                      ((s.Ports.Count == 2) && s.Ports.All(p => (p.Type == EcEniSlave.SlavePort.PortType.EEthernet)))
                     )));

            // The predicate reads the list being filled, so ToList evaluates it completely before
            // AddRange modifies that list; reference comparison adds each leftover slave once.
            sortedEniSlavesByPort.AddRange(esiSlaves.Where(
                s => (
                      (sortedEniSlavesByPort.All(s2 => (s2 != s)))
                     )).ToList());

            // Placement starts from this newly created device, replacing the one created above.
            esiConfiguration.Device = EcEniDevice.CreateDevice(eniFile);

            // The first slave in priority order decides the root's port physics through
            // PatchMasterPort.
            if (sortedEniSlavesByPort.Count > 0)
            {
                EcEniSlave EK1100 = sortedEniSlavesByPort[0];
                PatchMasterPort(esiConfiguration.Device.RootSlave, EK1100);
            }
            // A slave with no compatible parent yet is retried in the next pass, because its
            // parent may be placed later in the same pass. For example, if X precedes its parent
            // Y, pass one places Y and defers X, and pass two places X. Placement stops once a
            // pass defers nothing, or after 10 passes.
            const int MaxLoop = 10;
            for (int loopCount = 0; loopCount < MaxLoop; loopCount++)
            {
                List<EcEniSlave> slavesToPlace = new List<EcEniSlave>();
                foreach (EcEniSlave eniSlave in sortedEniSlavesByPort)
                {
                    // A slave whose vendor ID, product code and revision are all zero is neither
                    // placed nor retried.
                    if ((eniSlave.VendorId != 0) || (eniSlave.ProductCode != 0) || (eniSlave.RevisionNo != 0))
                    {
                        List<EcEniSlave> slaves = new List<EcEniSlave>();
                        // The candidate parents are rebuilt for each slave, so slaves inserted
                        // earlier in this pass can already act as parents.
                        slaves.Add(esiConfiguration.Device.RootSlave);
                        slaves.AddRange(esiConfiguration.Device.SlavesInBusOrder);

                        bool ret = EcEniDevice.FindCompatibleParentSlave(slaves, eniSlave, out bool goBefore, out EcEniSlave foundSlave, out EcEniSlave.SlavePort.PortName foundPort);                        
                        if (ret == false)
                        {
                            slavesToPlace.Add(eniSlave);
                        }
                        else
                        {
                            // The copy is what gets inserted, not the cached object. If Copy
                            // returns null, the slave is dropped without a retry.
                            EcEniSlave newSlave = eniSlave.Copy();
                            if (newSlave != null)
                            {
                                if (goBefore)
                                {
                                    foundSlave.InsertAfterSlave(newSlave, foundPort, false);
                                }
                                else
                                {
                                    foundSlave.AppendSlave(newSlave, foundPort, false);
                                }

                                // Dependencies are refreshed after each insertion, before the next
                                // slave searches for a parent.
                                esiConfiguration.Device.UpdateDependencies();
                                esiConfiguration.Device.VerifyUpdateDependencies(false);
                            }
                        }
                    }
                }
                if (slavesToPlace.Count == 0) break;
                sortedEniSlavesByPort = slavesToPlace;
            }

            // Addresses are numbered from 1 in bus order: with three placed slaves, they get 1, 2
            // and 3 before their default names are generated.
            uint nextPhysAddr = 0;
            EcEniSlave[] enigSlaves = esiConfiguration.Device.SlavesInBusOrder.ToArray();
            foreach (EcEniSlave eniSlave in enigSlaves)
            {
                eniSlave.Address = ++nextPhysAddr;
                eniSlave.GenerateDefaultSlaveName();
            }

            
            esiConfiguration.SaveConfiguration(writer);

            if (restoreHideErrors)
                eniFile.HideErrors = false;

            // Fires when some cached slaves were not placed. For example, 5 cached slaves with one
            // all-zero identity give 4 placed slaves.
            InternalError.DebugAssert(eniFile.EsiSlaveCache.Get().Count() == enigSlaves.Length, "Not all ESI slaves could be saved!");

        }


        /// <summary>
        /// Writes the EsiDevice root with an Engine section holding the modules cache, an empty Ui
        /// section and, if Device is set, a Device section. BuildSlaveList runs first so the Device
        /// section enumerates a current slave list.
        /// </summary>
        public void SaveConfiguration(XmlWriter writer)
        {
            if (InternalError.AssertArgument(writer != null, "writer is null"))
                return;

            writer.WriteStartDocument();
            
            writer.WriteStartElement("EsiDevice");

            if (Device != null)
            {
                Device.BuildSlaveList();
            }

            // Save common settings
            writer.WriteStartElement("Engine");
            SafeModulesCache(writer, AppInstance.EniEngine.ModulesCache);
            writer.WriteEndElement();

            writer.WriteStartElement("Ui");
            writer.WriteEndElement();

            if (Device != null)
            {
                EcEsiConfiguration.SaveConfiguration(Device, writer);
            }

            writer.WriteEndElement();
        }

        void SafeModulesCache(XmlWriter writer, EcConfigModulesCache modulesCache)
        {
            modulesCache.SaveConfiguration(writer);
        }


        /// <summary>
        /// Any exception, such as bad gzip data or malformed XML, makes this return false. A null
        /// XmlResolver keeps external resources from being resolved.
        /// </summary>
        public bool LoadConfiguration(Stream inStream)
        {
            try
            {
                using (XmlTextReader reader = new XmlTextReader(inStream))
                {
                    reader.XmlResolver = null;
                    reader.MoveToContent();
                    return this.LoadConfiguration(reader);
                }
            }
            catch (Exception)
            { }

            return false;
        }


        // returns true on success
        public bool LoadConfiguration(XmlReader xmlReader)
        {
            // The Assert helpers return true when the condition fails, which is why each guard
            // returns early on true.
            if (InternalError.AssertArgument(xmlReader != null, "xmlReader is null"))
                return false;

            // serInfo is shared by the modules cache and by every slave parsed in CreateDevice,
            // which also stores the created device configuration in it.
            EcSerializationInfo serInfo = new EcSerializationInfo();

            serInfo.FileType = EcSerializationInfo.EFileType.ECustom;
            serInfo.CurrentXmlSource = "";
            serInfo.LanguageTag = AppInstance.LanguageTag;

            this.Device = null;

            xmlReader.MoveToContent();

            bool success = true;
            // Reading stops at the end of input, or after an element is handled while the progress
            // bar reports cancel; cancelling returns false and skips BuildSlaveList.
            while ((xmlReader.Read()) && success)
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        case "Engine":
                            {
                                // ReadSubtree makes Engine the root of the XPath document, so
                                // "Engine/ModulesCache" is selected relative to it; a missing
                                // ModulesCache passes a null navigator on.
                                XmlReader subReader = xmlReader.ReadSubtree();
                                XPathDocument xpDocument = new XPathDocument(subReader);
                                XPathNavigator navigator = xpDocument.CreateNavigator();

                                navigator = navigator.SelectSingleNode("Engine/ModulesCache");
                                this.AppInstance.EniEngine.ModulesCache.LoadConfiguration(serInfo, navigator);
                            }
                            break;

                        case "Device":
                            {
                                // CreateDevice consumes the reader up to the closing Device tag,
                                // so the outer loop continues after it.
                                this.Device = EcEsiConfiguration.CreateDevice(serInfo, xmlReader, this);
                            }
                            break;
                    }

                    if (EcProgressBar.WasCancelPressed())
                        success = false;
                }
            }

            if ((!EcProgressBar.WasCancelPressed()) && (Device != null))
            {
                Device.BuildSlaveList();
            }

            return success;
        }



        /// <summary>
        /// Parses every Slave element until the closing Device tag, then attaches the parsed slaves
        /// to the device in document order.
        /// </summary>
        private static EcEniDevice CreateDevice(EcSerializationInfo serInfo, XmlReader reader, EcEsiConfiguration config)
        {
            if (InternalError.AssertArgument((reader != null) && (config != null), null))
                return null;

            string deviceName = reader.GetAttribute("Name");

            EcConfigDevice configDevice = config.AppInstance.EniEngine.CreateDevice();
            serInfo.DeviceConfiguration = configDevice;

            EcEniDevice device = new EcEniDevice(config.AppInstance, configDevice);
            device.Name = deviceName;

            List<EcEniSlave> slaves = new List<EcEniSlave>();
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.EndElement) && (String.Compare(reader.Name, "Device") == 0))
                    break;

                if ((reader.NodeType == XmlNodeType.Element) && (String.Compare(reader.Name, "Slave") == 0))
                {
                    XmlReader subReader = reader.ReadSubtree();
                    XPathDocument xpDocument = new XPathDocument(subReader);
                    XPathNavigator navigator = xpDocument.CreateNavigator();

                    navigator = navigator.SelectSingleNode("Slave");
                    EcEniSlave slave = EcEsiConfiguration.LoadConfiguration(serInfo, device, navigator);
                    // Null slaves are not added.
                    if (slave != null)
                    {
                        // Only the first parsed slave can switch the root to "YK", and only when
                        // its port A is of E-bus type.
                        if (slaves.Count == 0)
                        {
                            EcEniSlave.SlavePort port = slave.Ports.FirstOrDefault(p => p.Name == EcEniSlave.SlavePort.PortName.EPortA);
                            if ((port != null) && (port.Type == EcEniSlave.SlavePort.PortType.EEbus))
                            {
                                device.RootSlave.ParsePortPhysics("YK");
                            }
                        }
                        slaves.Add(slave);
                    }
                }
            }

            if (slaves.Count > 0)
            {
                // One above the highest stored PhysAddr: for 1001, 1002 and 1005 the start is
                // 1006.
                device.StartStationAddress = slaves.Max(slave => slave.SlaveConfig.Settings.PhysAddr) + 1;

                //Parent, Children for slaves
                List<EcEniSlave> slavesPrevPlaced = new List<EcEniSlave>();
                foreach (EcEniSlave slave in slaves)
                {
                    // A slave with empty PortPhysics is parsed but never added to the device.
                    if ((!String.IsNullOrEmpty(slave.PortPhysics)))
                    {
                        bool placed = false;
                        // Previously placed slaves are tried newest first, so a slave attaches to
                        // the nearest preceding one that accepts it. For order A, B, C, slave C
                        // tries B before A.
                        for (int i = slavesPrevPlaced.Count - 1; i >= 0; i--)
                        {
                            if(device.AddSlave(slavesPrevPlaced[i],
                                                    (EcEniSlave.SlavePort)null,
                                                    slave, false))
                            {
                                device.VerifyUpdateDependencies(false);
                                slavesPrevPlaced.Add(slave);
                                placed = true;
                                break;
                            }
                        }
                        // No placed slave accepted it, so it is added directly to the device after
                        // the root's port physics is patched for it.
                        if (placed == false)
                        {
                            PatchMasterPort(device.RootSlave, slave);
                            slavesPrevPlaced.Add(slave);
                            device.AddSlave(slave, false);
                            device.VerifyUpdateDependencies(false);

                        }
                    }
                }
            }

            device.UpdateDependencies();

            return device;
        }


        /// <summary>
        /// Changes the parent only when it is the root: "YK" when the slave's port A is E-bus, "YH"
        /// when it is HotConnect, and otherwise nothing.
        /// </summary>
        static void PatchMasterPort(EcEniSlave parent, EcEniSlave slave)
        {
            if( parent.IsRootSlave )
            {
                EcEniSlave.SlavePort port = slave.Ports.FirstOrDefault(p => p.Name == EcEniSlave.SlavePort.PortName.EPortA);
                if ((port != null) && (port.Type == EcEniSlave.SlavePort.PortType.EEbus))
                {
                    parent.ParsePortPhysics("YK");
                }
                else if ((port != null) && (port.Type == EcEniSlave.SlavePort.PortType.EHotConnect))
                {
                    parent.ParsePortPhysics("YH");
                }
            }
        }


        /// <summary>
        /// Builds one slave from a Slave element: its Engine child gives the slave configuration
        /// and its Ui child gives the icon. Returns null for a missing configuration unless
        /// ProcessSlavesWithValidEsiInfo is set.
        /// </summary>
        internal static EcEniSlave LoadConfiguration(EcSerializationInfo serInfo, EcEniDevice device, XPathNavigator slaveNode)
        {
            XPathNavigator navigator = slaveNode.SelectSingleNode("Engine");
            EcConfigSlave config = EcConfigSlave.LoadConfiguration(serInfo, navigator);
            if ( !EcEniEngineDefaults.ProcessSlavesWithValidEsiInfo && (config == null))
            {
                return null;
            }

            navigator = slaveNode.SelectSingleNode("Ui");
            EcEniSlave ret = EcEniSlave.CreateSlave(device, config);
            EcEsiConfiguration.LoadUiConfiguration(ret, navigator);

           
            // Update esi device and esi file name in case they should have changed
            if (!String.IsNullOrEmpty(config.Id.EsiFileName))
            {
                // Only for a slave that already names an ESI file. The first device matching
                // vendor, product code and revision (0 when absent) gives a file ID, and the name
                // found for that ID replaces a differing stored name.
                EcEsiCacheDb.DeviceRow deviceRow = device.AppInstance.EsiManager.FindFirstDevice(config.Id.VendorId, config.Information.ProductCode, config.Information.RevisionNo.HasValue ? config.Information.RevisionNo.Value : 0);
                if (deviceRow != null)
                {
                    string esiFileName = device.AppInstance.EsiManager.FindEsiFileNameByFileId(deviceRow.FileId);

                    if (esiFileName != null)
                    {
                        if (!config.Id.EsiFileName.Equals(esiFileName))
                        {
                            config.Id.EsiFileName = esiFileName;
                        }
                    }
                } 
            }

            return ret;
        }


        private static void LoadUiConfiguration(EcEniSlave slave, XPathNavigator uiNode)
        {
            // A missing Ui element is reported and leaves the slave without an icon.
            if (InternalError.AssertArgument(uiNode != null, null))
                return;

            XPathNavigator iconNode = uiNode.SelectSingleNode("ImageData16x14");

            if (iconNode != null)
            {
                // Converts the element text that SaveUiConfiguration writes with ToHexBinary; a
                // null result leaves the icon unset.
                byte[] iconData = EcXmlUtility.EncodeImage(iconNode.Value);

                if (iconData != null)
                    slave.IconAsBytes = iconData;
            }
        }


        /// <summary>
        /// Slaves are written in the order of device.Slaves; the root is skipped because loading
        /// adds only Slave elements as slaves.
        /// </summary>
        private static void SaveConfiguration(EcEniDevice device, XmlWriter writer)
        {
            writer.WriteStartElement("Device");

            writer.WriteAttributeString("Name", device.Name);

            foreach (EcEniSlave slave in device.Slaves)
            {
                if (!slave.IsRootSlave)
                    SaveConfiguration(writer, slave);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the layout that LoadConfiguration(serInfo, device, slaveNode) reads back: an
        /// Engine child with the slave configuration, then a Ui child.
        /// </summary>
        public static void SaveConfiguration(XmlWriter writer, EcEniSlave curSlave)
        {
            if (InternalError.AssertArgument(writer != null, null))
                return;

            writer.WriteStartElement("Slave");

            writer.WriteStartElement("Engine");
            curSlave.SlaveConfig.SaveConfiguration(writer);
            writer.WriteEndElement();

            SaveUiConfiguration(curSlave, writer);

            writer.WriteEndElement();
        }


        /// <summary>
        /// The Ui element is always written, even if empty; ImageData16x14 appears only when the
        /// slave has icon bytes.
        /// </summary>
        private static void SaveUiConfiguration(EcEniSlave slave, XmlWriter writer)
        {
            writer.WriteStartElement("Ui");

            byte[] iconData = slave.IconAsBytes;
            if (iconData != null)
            {
                writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(iconData));
            }

            writer.WriteEndElement();
        }
    }
}
