/*
 * Saves, loads, clones and restores the project data of an AS PLC device, and passes upload and
 * download requests to their managers. Save writes the device XML and then one file per part next
 * to a base path (.plc, .prog, .inivals, .dpnt and others). It holds a named mutex while writing.
 * The two Load overloads read those parts back in a fixed order and send any exception to the
 * project exception manager. Clone and CloneSpecificData instead gather the same parts as XML
 * child elements, which Recover and RecoverSpecificData parse by element name. EtherCAT data is
 * included only for devices that pass a series or DDF check. When cloned, it travels through a
 * temporary project file whose path is stored in the XML.
 */
namespace PelreLin.DranoVel.PLC
{
    using PelreLin.DranoVel.Plc.Devices.AS;
    using PelreLin.DranoVel.Plc.Function.EtherCAT;
    using PelreLin.DranoVel.PLC.Devices;
    using PelreLin.DranoVel.PositionPlanTable.Function;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Programming.Project.UI;
    using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public partial class AS : PLCDeviceBase
    {
        /// <summary>
        /// The POU options of an AS project; the library device (AsLibrary) hands out its own.
        /// </summary>
        protected virtual PelreLin.DranoVel.Programming.Project.UI.Option.IPouOptionManager GetPouOptionManager()
        {
            return new PelreLin.DranoVel.Plc.Devices.AS.Options.AsPouOptionManager();
        }

        /// <summary>
        /// Creates the programming root and POU tree node managers; POU edits mark the project as modified.
        /// </summary>
        protected virtual void InitialProgrammingRootNodeManager()
        {
            // The root manager is built first; the POU tree manager is then built over the same
            // ProgrammingProjectFunction with the current security data.
            ProgrammingProjectFunction.ProgrammingRootNodeManager = new ProgrammingRootNodeManager(DeviceOperationHolder, ProgrammingProjectFunction);
            ProgrammingProjectFunction.PouTreeNodeManager = new PouTreeNodeManager(ProgrammingProjectFunction, SecurityManager.SecurityData);
            // Each call replaces both managers and subscribes this device to the new POU tree
            // manager's ProjectModified event.
            ProgrammingProjectFunction.PouTreeNodeManager.ProjectModified += this.ProgrammingModifiedEvent;
        }

        /// <summary>
        /// Offers to release forced bits: nothing happens unless a module reports force status, and
        /// then only after the user confirms a warning dialog.
        /// </summary>
        private void CheckMonitorForceState()
        {
            if (this.IsModuleInForceStatus(out ICheckItem checkItem))
            {
                Dictionary<string, bool> value = deviceInfoObject?.MonitorAdaptor?.GetForceTable();
                string @string = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Warning");

                // The dialog appears only when the force table has at least one entry. A null
                // adaptor or table evaluates to false here, so nothing is asked or released, and
                // only a Yes answer triggers the release.
                if ((value?.Any() ?? false) && PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(checkItem.Message, @string,
                    null, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.OkCancel)
                    == System.Windows.MessageBoxResult.Yes)
                {
                    this.CommunicationProcessMgr?.ExeReleaseAllForceBitValue();
                }
            }
        }

        public override void StartDownloadToDevice()
        {
            // The returned task is discarded, so this method returns before the download finishes
            // and does not observe its outcome.
            _ = this.downloadManager.StartDownloadToDeviceAsync();
        }

        public override void StopDownloadToDevice()
        {
            this.downloadManager.StopDownloadToDevice();
        }

        public override void StartUploadFromDevice()
        {
            // As with the download, the upload task is discarded and this call returns at once.
            _ = this.uploadManager.StartUploadFromDeviceAsync();
        }

        public override void StopUploadFromDevice()
        {
            this.uploadManager.StopUploadFromDevice();
        }

        /// <summary>
        /// 初始化上傳值
        /// </summary>
        public override void InitialUploadItem()
        {
            this.uploadManager.InitialUploadItem();
        }

        /// <summary>
        /// 初始化下床值
        /// </summary>
        public override void InitialDownloadItem()
        {
            this.downloadManager.InitialDownloadItem();
        }

        /// <summary>
        /// Forwards to the download manager; isInitDownload defaults to false when omitted.
        /// </summary>
        public void UpdateItemsCheckStatusAndCodeUsage(bool isInitDownload = false)
        {
            this.downloadManager.UpdateItemsCheckStatusAndCodeUsage(isInitDownload);
        }

        public override void AppendDeviceXml(System.Xml.Linq.XElement source)
        {
            base.AppendDeviceXml(source);
        }

        public override void LoadDeviceXml(System.Xml.Linq.XElement source)
        {
            base.LoadDeviceXml(source);
        }

        /// <summary>
        /// Builds a full copy of the device as XML: the base element plus the programming project,
        /// position plan table, monitor table, address edit data and, for AS300 series devices,
        /// EtherCAT.
        /// </summary>
        public override System.Xml.Linq.XElement Clone()
        {
            try
            {
                System.Xml.Linq.XElement xml = base.Clone();
                // A null base result yields a placeholder element named Empty rather than null.
                // The same placeholder is returned when any later step throws.
                if (xml == null)
                {
                    return new System.Xml.Linq.XElement("Empty");
                }

                xml.Add(this.AppendProgrammingProject());
                xml.Add(this.AppendPositionPlanTable());
                xml.Add(this.AppendMonitorTable());
                xml.Add(this.AppendAddressEditManager());
                // Clone chooses EtherCAT by series, whereas CloneSpecificData checks the DDF
                // product serial number.
                if (this.IsAs300Series())
                {
                    xml.Add(this.AppendEtherCAT());
                }

                return xml;
            }
            catch (Exception er)
            {
                ErrorProcessor.Record(er);
                return new System.Xml.Linq.XElement("Empty");
            }
        }

        public override System.Xml.Linq.XElement CloneSpecificData()
        {
            // Unlike Clone, this method has no try/catch, so any exception from the Append methods
            // reaches the caller. It also adds the data exchange table and network topology.
            System.Xml.Linq.XElement xml = base.CloneSpecificData();
            xml.Add(this.AppendProgrammingProject());
            xml.Add(this.AppendPositionPlanTable());
            xml.Add(this.AppendMonitorTable());
            xml.Add(this.AppendAddressEditManager());
            if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(((DeviceDescription)this.DDF).Product.SerialNumber))
            {
                xml.Add(this.AppendEtherCAT());
            }

            xml.Add(this.AppendDataExchangeTable());
            var networkXml = this.AppendNetworkTopology();
            // The network topology element is added only when AppendNetworkTopology returns one,
            // so a device without it simply has no such child.
            if (networkXml != null)
            {
                xml.Add(networkXml);
            }
            return xml;
        }

        public override void RecoverSpecificData(System.Xml.Linq.XElement source)
        {
            // Restores from the XML produced by CloneSpecificData, reading each part by the
            // element name its Append method writes.
            var treeNodeItem = DeviceTreeNode;

            // This runs before the base restore and any parsing. Its result decides whether
            // LoadTempEtherCAT re-creates the EtherCAT card and whether a conversion report is
            // shown at the end.
            bool isDVPES3ConvertToAS = TryUpdateDVPES3SeriesToASSeries(source, out var processManager);

            base.RecoverSpecificData(source);
            this.ParseProgrammingProject(source.Element("project"), true);
            this.ParsePositionPlanTable(source.Element("PositionPlanningTable"));
            this.ParseMonitorTable(source.Element("MonitorTableManager"));
            this.ParseAddressEditManager(source.Element("AddressEdit"));
            // Here the hardware modules' IO mapping variables are restored before EtherCAT is
            // loaded.
            this.LoadHardwareConfig();
            if (PelreLin.DranoVel.Plc.Function.EtherCAT.PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(((PelreLin.DranoVel.Product.DDF.DeviceDescription)this.DDF).Product.SerialNumber))
            {
                // The EtherCAT condition matches the one in CloneSpecificData, so data cloned by
                // that check is read back under the same check.
                this.LoadTempEtherCAT(source.Element(PlcEtherCAT.NODE_NAME), isDVPES3ConvertToAS);
            }
            if (isDVPES3ConvertToAS)
            {
                // The report is emitted last, after every part has been parsed with the conversion
                // applied.
                OutputUpdateDeviceReport(processManager.GetReportMessages());
            }
        }

        public override void Recover(System.Xml.Linq.XElement data)
        {
            // Counterpart of Clone: it passes false where RecoverSpecificData passes true to
            // ParseProgrammingProject, and uses the same series check as Clone for EtherCAT.
            base.Recover(data);
            this.ParseProgrammingProject(data.Element("project"), false);
            this.ParsePositionPlanTable(data.Element("PositionPlanningTable"));
            this.ParseMonitorTable(data.Element("MonitorTableManager"));
            this.ParseAddressEditManager(data.Element("AddressEdit"));
            if (this.IsAs300Series())
            {
                // In this path EtherCAT is loaded before LoadHardwareConfig, the reverse of
                // RecoverSpecificData.
                this.LoadTempEtherCAT(data.Element(PlcEtherCAT.NODE_NAME), false);
            }
            this.LoadHardwareConfig();
        }

        /// <summary>
        /// Left empty for this device, so a migration report is never shown from here.
        /// </summary>
        public override void ShowMigrateReport(
            System.Xml.Linq.XElement source,
            string OriDevName,
            Dictionary<string, string> POUName2TaskNameMap,
            List<string> DeletedSyvoNiaFBName)
        {
        }

        public override IEnumerable<ValueTuple<string, string>> GetAllEsiInstallPath()
        {
            // With no EtherCAT function, an empty sequence is returned instead of null.
            return this.PlcEtherCAT?.GetAllEsiInstallPath() ?? Enumerable.Empty<ValueTuple<string, string>>();
        }

        public override string GetTagDeviceTypeIdx()
        {
            return 1.ToString();
        }

        public override void GenerateSymbolConfigFile(string filePath, string projectName, string extFileName, bool saveFileNameAsID = false)
        {
            // Writes a tag configuration file for the programming project; variable sizes come
            // from an IspVarTypeSizer over the same project.
            var tagConfigurationGenerator = new PelreLin.DranoVel.Programming.Project.Function.TagConfiguration.TagConfigurationGenerator(
                this.ProgrammingProjectFunction.ProgrammingProject, new PelreLin.DranoVel.IspProgramming.Project.IspVarTypeSizer(this.ProgrammingProjectFunction.ProgrammingProject));

            string fileName = string.Empty;
            if (saveFileNameAsID)
            {
                // The file name is built with a literal backslash. For example, filePath "out", ID
                // "7" and extFileName "xml" give "out\7.xml"; with saveFileNameAsID false and Name
                // "PLC1" the result is "out\PLC1.xml".
                fileName = $"{filePath}\\{this.ID}.{extFileName}";
            }
            else
            {
                fileName = $"{filePath}\\{this.Name}.{extFileName}";
            }

            // The device Name is passed as the first argument whichever naming rule chose the file
            // name.
            tagConfigurationGenerator.GenerateTagConfigurationFile(Name, projectName, fileName,
                false, this.GetTagDeviceTypeIdx());
        }

        /// <summary>
        /// When set, Save only rebuilds the download program data in memory and writes no files.
        /// </summary>
        public bool OnlyGenerateDownloadProgFile { get; set; }

        public override void Save(string fullPath)
        {
            if (this.OnlyGenerateDownloadProgFile)
            {
                // Fast path: FB instances are generated first so that PackProgramSourceCode packs
                // them. The packed bytes are then read back into the download manager, and the
                // compile message is updated.
                var hexContext = string.Empty;
                ProgrammingProjectFunction.ProgrammingProject.FbInstanceManager.GenerateFbInstances();
                var byteArray = downloadManager.PackProgramSourceCode(ref hexContext);
                downloadManager.ReadProjectByteArray(byteArray);
                double processValue = 0;
                this.UpdateCompiledMessage(ref processValue);
                // The resource at index 1 is marked compiled; the list needs at least two entries
                // or ElementAt throws.
                this.ProgResourceList.ElementAt(1).IsCompiled = true;

                return;
            }

            try
            {
                System.Xml.Linq.XDocument xdoc = new System.Xml.Linq.XDocument(
                new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"), new System.Xml.Linq.XComment("Plc device file"));
                System.Xml.Linq.XElement source = new System.Xml.Linq.XElement(NodeName);
                xdoc.Add(source);
                // The device XML is fully built before the mutex is taken, so only the file writes
                // run under the lock.
                this.AppendDeviceXml(source);

                // A named mutex is visible system-wide, so saves that use the same name are
                // serialized across processes as well as threads.
                using (System.Threading.Mutex mutex = new System.Threading.Mutex(false, mutextName))
                {
                    try
                    {
                        // WaitOne with no timeout blocks until the mutex is acquired. The finally
                        // block then releases it even if a write throws.
                        if (mutex.WaitOne())
                        {
                            xdoc.Save(fullPath + ".plc");
                            // SaveProgrammingProject catches its own exceptions, so a failure
                            // there still lets the following parts be written.
                            this.SaveProgrammingProject(fullPath);
                            this.SaveInitialValue(fullPath);
                            this.SavePositionPlanTable(fullPath);
                            this.SaveMonitorTable(fullPath);
                            this.SaveAddressFunction(fullPath);
                            this.SaveHardwareConfig(fullPath);
                            if (this.IsAs300Series())
                            {
                                this.SaveEtherCAT(fullPath);
                            }
                        }
                    }
                    finally
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
            catch (Exception er)
            {
                // Exceptions from building or writing are recorded, not rethrown, so callers of
                // Save are not told of a failure.
                ErrorProcessor.Record(er);
            }
        }

        public override PelreLin.DranoVel.ProjectFile.Latest.Project_Device GetLatestProjectDevice()
        {
            // Marks the device record so that Load(Project_Device) does not reject it. When the
            // flag is true, that overload throws NotSupportedException.
            PelreLin.DranoVel.ProjectFile.Latest.Project_Device project_Device = base.GetLatestProjectDevice();
            project_Device.IsProgrammingNotLoadFromXML = false;
            return project_Device;
        }

        /// <summary>
        ///STD6-PLC的檔案載入
        /// </summary>
        /// <param name="projectDevice">設備檔</param>
        public override void Load(PelreLin.DranoVel.ProjectFile.Latest.Project_Device projectDevice)
        {
            var treeNodeItem = DeviceTreeNode;
            var path = projectDevice.AbsolutePath;
            // The device file is pointed at the record's absolute path before the base load, and
            // every part below is read from that same path.
            this.File.ChangePath(path);

            try
            {
                base.Load(projectDevice);

                if (projectDevice.IsProgrammingNotLoadFromXML)
                {
                    // The throw is caught below and recorded under "PLC", so none of the remaining
                    // parts are loaded.
                    throw new NotSupportedException();
                }

                // The parts load in order: programming project, position plan table, initial
                // values, monitor table, address data, hardware IO mapping, and EtherCAT last.
                // After the initial values, the child node whose display name equals the localized
                // Programming caption is collapsed.
                this.LoadProgrammingProject(path, projectDevice.Name);
                this.LoadPositionPlanTable(path);
                this.LoadInitialValue(path);
                ((PelreLin.DranoVel.UIFramework.Modules.TreeView.ITreeNodeItem)treeNodeItem.Nodes.FirstOrDefault(treeNodeItem
                    => treeNodeItem.DisplayName.Equals(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_Programming")))).IsExpanded = false;

                // After the monitor table, the child node matching the localized Commission
                // caption is collapsed in the same way.
                this.LoadMonitorTable(path);
                ((PelreLin.DranoVel.UIFramework.Modules.TreeView.ITreeNodeItem)treeNodeItem.Nodes.FirstOrDefault(treeNodeItem
                    => treeNodeItem.DisplayName.Equals(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_Commission")))).IsExpanded = false;

                this.LoadAddressFunction(path);
                this.LoadHardwareConfig();
                if (this.IsAs300Series())
                {
                    this.LoadEtherCAT(path);
                }
            }
            catch (Exception e)
            {
                // Any exception stops the remaining steps and is handed to the project exception
                // manager under "PLC" instead of being thrown.
                PelreLin.DIAStudio.Interface.IProjectExceptionManager projectExceptionManager = Caliburn.Micro.IoC.Get<PelreLin.DIAStudio.Interface.IProjectExceptionManager>();
                projectExceptionManager.AddException("PLC", e);
            }
        }

        /// <summary>
        ///STD6-PLC的檔案載入
        /// </summary>
        /// <param name="fullPath">設備檔路徑</param>
        public override void Load(string fullPath)
        {
            // Same sequence as the Project_Device overload, but the base path comes in directly
            // and no programming flag is checked.
            var treeNodeItem = DeviceTreeNode;
            try
            {
                base.Load(fullPath);

                // The project name here is the device tree node's display name, not a name from a
                // project record.
                this.LoadProgrammingProject(fullPath, DeviceTreeNode.DisplayName);
                this.LoadPositionPlanTable(fullPath);
                this.LoadInitialValue(fullPath);
                ((PelreLin.DranoVel.UIFramework.Modules.TreeView.ITreeNodeItem)treeNodeItem.Nodes.FirstOrDefault(treeNodeItem
                    => treeNodeItem.DisplayName.Equals(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_Programming")))).IsExpanded = false;

                this.LoadMonitorTable(fullPath);
                ((PelreLin.DranoVel.UIFramework.Modules.TreeView.ITreeNodeItem)treeNodeItem.Nodes.FirstOrDefault(treeNodeItem
                    => treeNodeItem.DisplayName.Equals(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_Commission")))).IsExpanded = false;

                this.LoadAddressFunction(fullPath);
                // EtherCAT is loaded only for AS300 series devices, after the hardware configuration.
                this.LoadHardwareConfig();
                if (this.IsAs300Series())
                {
                    this.LoadEtherCAT(fullPath);
                }
            }
            catch (Exception e)
            {
                PelreLin.DIAStudio.Interface.IProjectExceptionManager projectExceptionManager = Caliburn.Micro.IoC.Get<PelreLin.DIAStudio.Interface.IProjectExceptionManager>();
                // As in the other overload, the first exception ends loading and is recorded under
                // "PLC".
                projectExceptionManager.AddException("PLC", e);
            }
        }

        private void SavePositionPlanTable(string fullPath)
        {
            // The position plan table is serialized to XML and written encrypted as fullPath plus
            // ".dpnt". LoadPositionPlanTable decrypts the same file.
            System.Xml.Linq.XDocument xDocument = this.positionPlanTableFunction.PositionPlanTableManager.SaveOritationToXML();
            PelreLin.DranoVel.Security.Cryption.CryptionService.EncryptXml(xDocument, fullPath + ".dpnt");
        }

        private System.Xml.Linq.XElement AppendPositionPlanTable()
        {
            // Takes the first PositionPlanningTable descendant of the same XML, which is the
            // element name Recover and RecoverSpecificData look up. First throws if the element is
            // missing.
            return this.positionPlanTableFunction.PositionPlanTableManager.SaveOritationToXML().Descendants("PositionPlanningTable").First();
        }

        private System.Xml.Linq.XDocument GetProgFileXml()
        {
            // Builds the XML that SaveProgrammingProject compresses into the .prog file.
            System.Xml.Linq.XDocument file = new System.Xml.Linq.XDocument(new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"));
            this.ProgrammingProjectFunction.ProgrammingProject.ContentHeader.Name = this.Name;
            System.Xml.Linq.XElement document = this.ProgrammingProjectFunction.ProgrammingProject.GetXml();
            // Global IDs are stripped for the object names in PLCopenXMLTag.KeyObjNames, and the
            // CFC attributes in the ignore list are removed before the other sections are added.
            this.ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.KeyObjNames, document);
            this.ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveXMLAttribute(PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.CFC_IgnoreXMLAttributes, document, PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.CFC);
            System.Xml.Linq.XElement xElement = PelreLin.DranoVel.Security.UI.Utility.XmlConverter.ToXElement<PelreLin.DranoVel.Security.Models.PlcSecurityData>(this.SecurityManager.SecurityData);
            document.Add(xElement);
            // This file format takes its resource data from AllocationResourceManager, whereas
            // AppendProgrammingProject asks IspCompilationManager itself to append.
            this.ispCompilationFunction.IspCompilationManager.AllocationResourceManager.AppendXml(document);
            System.Xml.Linq.XElement xml = this.AddressFunction.AddressCommentManager.GetXml();
            document.Add(xml);
            System.Xml.Linq.XElement compilerOptionXml = this.ProgrammingProjectFunction.GetCompilerOptionXml();
            document.Add(compilerOptionXml);
            file.Add(document);
            // The POU tree is appended after the cleanup calls above, while
            // AppendProgrammingProject appends it before its cleanup; moving this line changes
            // which elements the cleanup sees.
            this.ProgrammingProjectFunction.PouTreeNodeManager.AppendXml(document, this.Name);
            return file;
        }

        /// <summary>
        /// 儲存初始值.
        /// </summary>
        /// <param name="fullPath">FULL PATH.</param>
        private void SaveInitialValue(string fullPath)
        {
            // Path.Combine with a single element returns it unchanged, so the path is simply
            // fullPath plus ".inivals".
            string initialValPath = Path.Combine(new string[]
            {
                fullPath + ".inivals"
            });

            // Compiled with bytes available: the file is written. Compiled but with null bytes:
            // any existing file is left as it is.
            if (this.ispCompilationFunction.IspCompilationManager.IsCompiled)
            {
                if (this.ispCompilationFunction.IspCompilationManager.InitialValueByteArray != null)
                {
                    System.IO.File.WriteAllBytes(initialValPath, this.ispCompilationFunction.IspCompilationManager.InitialValueByteArray);
                }
            }
            else
            {
                // When the project is not compiled, an existing .inivals file is deleted so that
                // values from an earlier compile do not remain next to it.
                if (System.IO.File.Exists(initialValPath))
                {
                    System.IO.File.Delete(initialValPath);
                }
            }

        }

        /// <summary>
        /// 儲存ProgrammingProject
        /// </summary>
        /// <param name="fullPath">檔案路徑</param>
        private void SaveProgrammingProject(string fullPath)
        {
            try
            {
                // Pipeline: build the XML, save it to a fresh temp folder, zip it with best
                // compression, wrap the zip bytes with a project header and an initial-value CRC,
                // and write .prog. Then optionally write .diaobj, save the user IL, and delete the
                // temp folder.
                System.Xml.Linq.XDocument file = this.GetProgFileXml();
                PelreLin.DranoVel.Programming.Utility.Function.FileUtility.TrySaveFileProgrammingProjectForAutoTest(file.ToString());
                #region Compress
                // A new GUID folder under the temp path keeps concurrent or repeated saves from
                // sharing the XML and zip files.
                string tempPath = Path.Combine(PelreLin.DranoVel.Programming.Utility.Function.FileUtility.GetTempFilePath(), "Save", Guid.NewGuid().ToString());
                if (!Directory.CreateDirectory(tempPath).Exists)
                {
                    PelreLin.DranoVel.IO.LogService.Warn("[AS][SaveProgrammingProject] Create directory: " + tempPath + " is not exist");
                    return;
                }
                string xmlFilePath = Path.Combine(tempPath, Name + ".xml");
                file.Save(xmlFilePath);

                if (!System.IO.File.Exists(xmlFilePath))
                {
                    PelreLin.DranoVel.IO.LogService.Warn("[AS][SaveProgrammingProject] Save file: " + xmlFilePath + " is not exist");
                    return;
                }
                // The zip is placed in the same temp folder and holds only the saved XML file.
                string tempZip = Path.Combine(tempPath, "SaveTemp.zip");
                var zipModel = PelreLin.DranoVel.Security.Zip.ZipService.CreateZipConfig();
                zipModel.ZipName = tempZip;
                zipModel.Selection = tempPath;
                zipModel.ZipType = PelreLin.DranoVel.Security.Zip.ZipType.File;
                zipModel.ZipFiles.Add(xmlFilePath);
                zipModel.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                PelreLin.DranoVel.Security.Zip.ZipService.Zip(zipModel);
                #endregion
                using (FileStream fs = System.IO.File.OpenRead(tempZip))
                {
                    byte[] array = new byte[fs.Length];
                    // The header is generated only when the read returned at least one byte. The
                    // zip is read whole into an array sized to the stream length.
                    if (fs.Read(array, 0, array.Length) > 0)
                    {
                        PelreLin.DranoVel.Programming.Compilation.IspSystem.ProjectFileHeaderGenerator projectfileHeaderGenerator = new PelreLin.DranoVel.Programming.Compilation.IspSystem.ProjectFileHeaderGenerator(this.ProgrammingProjectFunction.ProgrammingProject, this.ProgrammingProjectFunction.DeviceInfoObject, this.SecurityManager.SecurityData, this.ispCompilationFunction.IspCompilationManager);
                        // The header generator also gets the project, device info, security data
                        // and compilation manager; AddInitialValCRC is applied to the wrapped
                        // bytes before they are written.
                        byte[] projSaveData = projectfileHeaderGenerator.GetProjectSaveData(array, true);
                        projectfileHeaderGenerator.AddInitialValCRC(projSaveData);
                        System.IO.File.WriteAllBytes(Path.Combine(new string[] { fullPath + ".prog" }), projSaveData);
                        // The .diaobj file is derived from the finished .prog bytes and is written
                        // only when execution code exists.
                        if (this.ispCompilationFunction.IspCompilationManager.ExecutionCode != null)
                        {
                            byte[] bArray = projectfileHeaderGenerator.GetHMISaveData(projSaveData);
                            System.IO.File.WriteAllBytes(Path.Combine(new string[] { fullPath + ".diaobj" }), bArray);
                        }
                    }
                }

                // The user IL is saved before the temp folder is deleted; it receives both the
                // target path and the temp path.
                this.SaveIlForUserToProject(fullPath, tempPath, this.ispCompilationFunction.IspCompilationManager.IlCodeForUser);

                PelreLin.DranoVel.Programming.Utility.Function.FileUtility.DeleteDirectory(tempPath);
            }
            catch (Exception e)
            {
                // Failures are logged and shown in a message box but not rethrown, so Save goes on
                // to the next parts.
                PelreLin.DranoVel.IO.LogService.Error("[AS][SaveProgrammingProject] Exception occurs", e);
                PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show("Save File Error!!! Please retry.",
                                       PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                       string.Empty,
                                       System.Windows.MessageBoxButton.OK,
                                       System.Windows.MessageBoxImage.Hand);
            }
        }

        protected System.Xml.Linq.XElement AppendProgrammingProject()
        {
            // Produces the project XML embedded by Clone and CloneSpecificData. It differs from
            // GetProgFileXml in its ID cleanup list, in the order in which the POU tree is added,
            // and in adding library POU tree data.
            this.ProgrammingProjectFunction.ProgrammingProject.ContentHeader.Name = this.Name;
            System.Xml.Linq.XElement xml = this.ProgrammingProjectFunction.ProgrammingProject.GetXml();
            this.ProgrammingProjectFunction.PouTreeNodeManager.AppendXml(xml, this.Name);
            // Each key object name maps to itself. Besides the ladder and block tags, the list
            // covers VirtualFolder and VirtualPou, which appear only in this cleanup and not in
            // GetProgFileXml's.
            System.Collections.Generic.Dictionary<string, string> keyObjNames = new System.Collections.Generic.Dictionary<string, string>
            {
                {
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.EmptyObject,
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.EmptyObject
                },
                {
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Contact,
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Contact
                },
                {
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Coil,
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Coil
                },
                {
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.RegionLogicCommand,
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.RegionLogicCommand
                },
                {
                    "VirtualFolder",
                    "VirtualFolder"
                },
                {
                    "VirtualPou",
                    "VirtualPou"
                },
                {
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Block,
                    PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Block
                }
            };
            this.ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(keyObjNames, xml);
            this.ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveXMLAttribute(PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.CFC_IgnoreXMLAttributes, xml, PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.CFC);
            // Library projects use a LibProjPouTreeNodeManager, whose own AppendXml adds its data
            // to the same element.
            if (this.ProgrammingProjectFunction.PouTreeNodeManager is LibProjPouTreeNodeManager)
            {
                (this.ProgrammingProjectFunction.PouTreeNodeManager as LibProjPouTreeNodeManager).AppendXml(xml);
            }

            System.Xml.Linq.XElement xElement = PelreLin.DranoVel.Security.UI.Utility.XmlConverter.ToXElement<PelreLin.DranoVel.Security.Models.PlcSecurityData>(this.SecurityManager.SecurityData);
            xml.Add(xElement);
            // Here the compilation manager appends its XML directly, unlike the
            // AllocationResourceManager call in GetProgFileXml.
            this.ispCompilationFunction.IspCompilationManager.AppendXml(xml);
            System.Xml.Linq.XElement xmlComment = this.AddressFunction.AddressCommentManager.GetXml();
            xml.Add(xmlComment);
            System.Xml.Linq.XElement compilerOptionXml = this.ProgrammingProjectFunction.GetCompilerOptionXml();
            xml.Add(compilerOptionXml);
            return xml;
        }

        private void LoadAddressFunction(string fullPath)
        {
            // Both the address comment file and the address edit file are read from the same base
            // path.
            this.AddressFunction.AddressCommentManager.LoadCommentFile(fullPath);
            this.AddressFunction.AddressEditManager.LoadEditFile(fullPath);
        }

        private void ParseAddressEditManager(System.Xml.Linq.XElement data)
        {
            if (data != null)
            {
                this.AddressFunction.AddressEditManager.LoadXml(data);
            }
        }

        private void SaveAddressFunction(string fullPath)
        {
            // Only the address edit manager writes here, through SaveCommentToXML; the comment
            // manager has no save call in this path.
            this.AddressFunction.AddressEditManager.SaveCommentToXML(fullPath);
        }

        private System.Xml.Linq.XElement AppendAddressCommentManager()
        {
            return this.AddressFunction.AddressCommentManager.GetXml();
        }

        private System.Xml.Linq.XElement AppendAddressEditManager()
        {
            return this.AddressFunction.AddressEditManager.GetXml();
        }

        private System.Xml.Linq.XElement AppendEtherCAT()
        {
            // An element with this name is always returned. Without EtherCAT it is empty, and
            // LoadTempEtherCAT returns early because it has no Path attribute.
            var node = new System.Xml.Linq.XElement(PlcEtherCAT.NODE_NAME);
            if (this.PlcEtherCAT == null)
            {
                return node;
            }

            if (this.IOMappingManager != null
                && this.IOMappingManager.EtherCATIOMappingManager != null)
            {
                // The IO mapping is saved first so that the EtherCAT project written below
                // includes the current mapping.
                this.IOMappingManager.EtherCATIOMappingManager.SaveIoMapping();
            }

            // The project is written to a fixed temp location, for example "Proj\temp" when
            // ProjectDirectory is "Proj", and only that path goes into the XML.
            var tempEcatPath = $"{this.PlcResource.ProjectDirectory}\\temp";
            this.PlcEtherCAT.Save(tempEcatPath);

            node.Add(new System.Xml.Linq.XAttribute("Path", tempEcatPath));
            return node;
        }

        private void LoadHardwareConfig()
        {
            // Reads no file: it restores the hardware modules' IO mapping variables from the
            // configuration already loaded.
            this.HardwareConfiguration.RestoreModulesIOMappingVariable();
        }

        private void SaveHardwareConfig(string fullPath)
        {
            this.HardwareConfiguration.SaveHWCfgToXML(fullPath);
        }

        private void SaveEtherCAT(string fullPath)
        {
            // The IO mapping is saved before the EtherCAT project, the same order as
            // AppendEtherCAT.
            if (this.PlcEtherCAT != null)
            {
                this.IOMappingManager.EtherCATIOMappingManager.SaveIoMapping();
                this.PlcEtherCAT.Save(fullPath);
            }
        }

        private void LoadEtherCAT(string fullPath)
        {
            // EtherCAT is loaded only when the card in slot index 1 is "AS-FECAT", so the hardware
            // configuration must already be in place. The IO mapping is restored only if the load
            // reports success.
            if (this.PlcEtherCAT != null &&
                this.HardwareConfiguration.GetFunctionCardBySlotIdx(1) == "AS-FECAT") // HardwareConfiguration should be loaded ahead.
            {
                bool loadResult = this.PlcEtherCAT.Load(fullPath, false, false);
                if (loadResult)
                {
                    this.IOMappingManager.EtherCATIOMappingManager.LoadIoMapping();
                }
            }
        }

        private void LoadTempEtherCAT(System.Xml.Linq.XElement data, bool diffProductSeries)
        {
            // Reads the EtherCAT project from the temp path stored by AppendEtherCAT. A missing
            // element or Path attribute leaves EtherCAT untouched.
            if (data == null)
            {
                return;
            }

            if (data.Attribute("Path") == null)
            {
                return;
            }

            // For a converted device, an AS-FECAT function card is set in the hardware
            // configuration and the master module type is changed before the project is loaded.
            if (diffProductSeries)
            {
                bool canDelete, canInsert;
                this.HardwareConfiguration.SetFunctionCardBySlotIdx(null, out canDelete, "AS-FECAT", out canInsert);
                this.PlcEtherCAT.ChangeMasterModuleType(PelreLin.DranoVel.EtherCATComponentAdapter.EtherCATMasterModuleType.RESTRICTED_AS_FECAT);
            }

            var path = data.Attribute("Path").Value;
            if (this.PlcEtherCAT != null)
            {
                this.PlcEtherCAT.Load(path, true, false);
            }

            if (this.IOMappingManager != null && this.IOMappingManager.EtherCATIOMappingManager != null)
            {
                this.IOMappingManager.EtherCATIOMappingManager.LoadIoMapping();
            }

            // After loading, the master node is renamed to the device's product type, so a project
            // cloned from another product shows this device's name.
            this.PlcEtherCAT.ChangeMasterNodeName(this.PlcResource.Device.DeviceDescription.Product.ProdType);
            // The temporary EtherCAT project file at the stored path is deleted once loaded, so it
            // is not picked up again.
            if (System.IO.File.Exists($"{path}.ecatproj"))
            {
                System.IO.File.Delete($"{path}.ecatproj");
            }
        }

        /// <summary>
        /// Load PositionPlanTable
        /// </summary>
        private void LoadPositionPlanTable(string path)
        {
            // A missing .dpnt file is not an error; the table simply keeps its current content.
            string filePath = $"{path}.dpnt";
            if (System.IO.File.Exists(filePath))
            {
                var doc = PelreLin.DranoVel.Security.Cryption.CryptionService.DecryptXml(filePath);
                // When the file exists but cannot be decrypted, an exception is recorded under
                // "PositionPlanTable" and the table is left unchanged.
                if (doc == null)
                {
                    PelreLin.DIAStudio.Interface.IProjectExceptionManager projectExceptionManager = Caliburn.Micro.IoC.Get<PelreLin.DIAStudio.Interface.IProjectExceptionManager>();
                    projectExceptionManager.AddException("PositionPlanTable", new Exception("PositionPlanTable file error"));
                    return;
                }

                this.positionPlanTableFunction.PositionPlanTableManager.LoadFile(doc);
            }
        }

        private void TryGenerateAutoTestSampleProject(string programmingProjectPath)
        {
            string token = string.Empty;
            if (PelreLin.DranoVel.Programming.Utility.Function.FileUtility.HasAutoTestToken(out token))
            {
                string autoTestSamplePath = Path.Combine(token, "AutoTestSample");
                string pouXmlPath = Path.Combine(token, "LadderPouSample.xml");
                var dir = Directory.Exists(pouXmlPath);
            }
        }
    }
}
