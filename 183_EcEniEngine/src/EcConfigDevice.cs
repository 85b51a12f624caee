using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace EcEniEngine
{
    /// <summary>
    /// Implements the configuration of a device (the EtherCAT bus master) on a network.
    /// </summary>
    /// <remarks>
    /// In an engineering environment, an instance of this class represents one device in a project.
    /// </remarks>
    internal class EcConfigDevice
    {
        /// <summary>
        /// The EcEniEngine object this device configuration belongs to.
        /// </summary>
        internal EcEniEngineApp EniEngine { get; private set; }

        /// <summary>
        /// A description of the device, usually entered in the engineering tool.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The MAC address of the network adapter on the device.
        /// </summary>
        public byte[] SourceMacAddress { get; set; }

        /// <summary>
        /// The slaves in the network driven by the device.
        /// </summary>
        internal List<EcConfigSlave> Slaves { get; set; }

        /// <summary>
        /// Holds objects to manage the dependency on the external environment.
        /// </summary>
        internal EcDependencyEni Dependency { get; set; }

        /// <summary>
        /// The configuration settings of the device.
        /// </summary>
        public EcConfigDeviceSettings Settings { get; protected set; }

        /// <summary>
        /// Specifies whether the configuration process is finished or some configuration
        /// settings of the slaves or the device will change in future.
        /// </summary>
        public bool IsFinalRebuild { get; set; }

        /// <summary>
        /// Create a EtherCAT device configuration.
        /// </summary>
        /// <param name="eniEngine">The EcEniEngineApp object that is concerned.</param>
        internal EcConfigDevice(EcEniEngineApp eniEngine)
        {
            EniEngine = eniEngine;
            Slaves = new List<EcConfigSlave>();
            Settings = new EcConfigDeviceSettings();
            Dependency = new EcDependencyEni(this);
        }

        /// <summary>
        /// Update of all dependency and dependency sub-classes.
        /// ( Dependency is from this, Slave Dependency, EcDependencyFrame, EcDependencyCreate)
        /// </summary>
        public void UpdateDependencies()
        {
            Dependency.Update();
        }

        /// <summary>
        /// Creates an XML file, which describes the configuration of the device.
        /// </summary>
        /// <param name="outStream">The stream, to which the XML will be written.</param>
        /// <returns>true, if the operation was successful.</returns>
        private bool WriteEniInternal(Stream outStream)
        {
            XmlWriter xmlWriter = null;
            try
            {
                // Writes directly to the stream would be easier, but this does not work for unknown reasons,
                // if the stream is opened for write in an WPF application.
                var settings = new XmlWriterSettings { Encoding = Encoding.GetEncoding("ISO-8859-1") };
                // The encoding is set here and nowhere else, so every exported file is ISO-8859-1
                // whatever stream it ends up in.
                if (EcEniEngineDefaults.IndentXmlFiles)
                {
                    settings.Indent = true;
                    settings.IndentChars = "   ";
                }
                // The whole document is built in memory first, so a failure during generation
                // leaves the caller's stream untouched.
                MemoryStream tmpOutStream = new MemoryStream();
                xmlWriter = XmlWriter.Create(tmpOutStream, settings);
                Dependency.GenerateXml(xmlWriter);
                // Closing the writer flushes it; ToArray before this point could miss buffered
                // output.
                xmlWriter.Close();
                // Cleared so the finally block does not close the writer a second time.
                xmlWriter = null;

                byte[] byteArr = tmpOutStream.ToArray();
                outStream.Write(byteArr, 0, byteArr.Length);
            }
            catch (Exception ex)
            {
                // Every exception is reported through Notify and turned into false; none reaches
                // the caller.
                EniEngine.Notify(EcEniEngineCode.EErrWritingEniFileFailed, ex.Message);
                return false;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates an XML file, which describes the configuration of the device.
        /// </summary>
        /// <param name="outStream">The stream, to which the XML will be written.</param>
        /// <returns>true, if the operation was successful.</returns>
        public bool WriteEni(Stream outStream)
        {
            object oemToken;
            // A null slave list is passed on as null, not as a count of zero.
            EcEniEngineApp.Restriction.EStatus eStatus = EcEniEngineApp.CheckRestrictions((Slaves == null) ? null : (uint?)Slaves.Count, out oemToken);
            // The expired case is checked first because it is the only one reported with the token
            // cast to uint.
            if (eStatus == EcEniEngineApp.Restriction.EStatus.EExpiredMaxSlaveCount)
            {
                EniEngine.Notify(EcEniEngineCode.EErrEvalVersionExpired, (uint)oemToken);
                return false;
            }
            // Only the four valid states allow export; any other status blocks it with one generic
            // error.
            if ((eStatus != EcEniEngineApp.Restriction.EStatus.EValidOem)
                && (eStatus != EcEniEngineApp.Restriction.EStatus.EValidLess7Days)
                && (eStatus != EcEniEngineApp.Restriction.EStatus.EValidUntil)
                && (eStatus != EcEniEngineApp.Restriction.EStatus.EValid))
            {
                EniEngine.Notify(EcEniEngineCode.EErrRestrictedVersionWithoutEniExport);
                return false;
            }
            // Buffered so the OEM patch can work on the complete byte array before anything
            // reaches the output.
            MemoryStream tmpOutStream = new MemoryStream();
            if (!WriteEniInternal(tmpOutStream))
            {
                return false;
            }
            // Rewound so the non-OEM path copies from the start of the buffer.
            tmpOutStream.Position = 0;
            if (eStatus == EcEniEngineApp.Restriction.EStatus.EValidOem)
            {
                // insert checksum if oem version
                byte[] xmlData = EcEniEngineOem.PatchEni(tmpOutStream.ToArray(), oemToken);
                // A null from the patch step aborts the export, and nothing has been written to
                // outStream yet.
                if (xmlData == null)
                {
                    return false;
                }
                tmpOutStream = new MemoryStream(xmlData);
            }
            EcXmlUtility.CopyStream(tmpOutStream, outStream);
            return true;
        }

        /// <summary>
        /// Creates an XML file, which describes the configuration of the device.
        /// </summary>
        /// <param name="filename">The file the XML will be written to.</param>
        /// <returns>true, if the operation was successful.</returns>
        public bool WriteEni(string filename)
        {
            try
            {
                // FileMode.Create truncates an existing file, even if the export is then refused.
                using (Stream streamEni = File.Open(filename, FileMode.Create))
                {
                    return WriteEni(streamEni);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown while opening the file, is reported with this
                // one code.
                EniEngine.Notify(EcEniEngineCode.EErrFileNotFound, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns the number of the task the given slave belongs to.
        /// </summary>
        /// <param name="slave">The slave, for which to search the task.</param>
        /// <returns>The number of the task, or 0 if the slave is not configured in any task.</returns>
        public uint GetTaskIdOfSlave(EcConfigSlave slave)
        {
            // Only the first pair whose address matches the slave's PhysAddr counts; any later
            // duplicates are ignored.
            EcConfigDeviceSyncUnitPair cfgSyncUnitPair = Settings.SyncUnitPairs.FirstOrDefault(p => p.SlaveAddress == slave.Settings.PhysAddr);
            if (cfgSyncUnitPair != null)
            {
                // The ranges are checked in this order: below 10 the sync unit number itself is
                // the task ID.
                if (cfgSyncUnitPair.SyncUnit < 10)
                {
                    // standard sync unit
                    return cfgSyncUnitPair.SyncUnit;
                }
                // From 10 to 999, the task comes from the slave's group settings, but only if its
                // MsuId matches.
                if (cfgSyncUnitPair.SyncUnit < 1000
                    && slave.Settings.GroupSettings != null
                    && slave.Settings.GroupSettings.MsuId == cfgSyncUnitPair.SyncUnit)
                {
                    // explicit sync unit
                    return slave.Settings.GroupSettings.TaskId;
                }
                // Values of 1000 and above, and group IDs that do not match, fall through to the
                // master sync unit list.
                EcConfigDeviceMasterSyncUnit masterSu = Settings.MasterSyncUnits.FirstOrDefault(m => m.SyncUnitId == cfgSyncUnitPair.SyncUnit);
                if (masterSu != null)
                {
                    // Throws if the master sync unit's TaskId string is not a valid unsigned
                    // number.
                    return uint.Parse(masterSu.TaskId);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the cycle time of the task, the given slave belongs to.
        /// </summary>
        /// <param name="slave">The slave, for which the cycle time is requested.</param>
        /// <returns>The cycle time in µs.</returns>
        /// <remarks>
        /// This method uses GetTaskIdOfSlave to determine the task.
        /// </remarks>
        public uint GetCycleTimeOfSlave(EcConfigSlave slave)
        {
            uint taskId = GetTaskIdOfSlave(slave);
            // Task 0 means no task was found, so the device-wide cycle time applies.
            if (taskId == 0)
            {
                return Settings.CycleTimeUs;
            }
            // Task IDs are stored as strings, so the match is done on the decimal text form.
            EcConfigDeviceCyclicTask task = Settings.CyclicTasks.FirstOrDefault(t => t.TaskId.Equals(taskId.ToString()));
            if (task != null)
            {
                if (task.CycleTime != null)
                {
                    return task.CycleTime.Value;
                }
            }
            // An unknown task or a task with no cycle time set falls back to the device cycle
            // time.
            return Settings.CycleTimeUs;
        }
    }
}
