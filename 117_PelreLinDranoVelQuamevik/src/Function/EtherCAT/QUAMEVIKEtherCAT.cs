/*
 * Manages one device's EtherCAT node. The constructor builds an adapter and the managers that sit
 * on top of it. The node then stores and restores the variable names, module variables, PDO
 * addresses and master enabled state in an encrypted XML file next to the adapter's own project
 * file. It also keeps the tree node, document view and enabled state in step, and turns the
 * master/slave list into Corner.Device objects for download. Device data is shared through
 * _deviceInfoManager.DeviceList. A snapshot flag taken during download conversion is later
 * compared to decide whether the node must be compiled again.
 */
using System;
using PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.ComponentContainer.View;
using PelreLin.DranoVel.ComponentContainer.ViewModel;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Delta;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility;
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Xml.Linq;
using System.IO;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
    /// <summary>
    /// Besides its EtherCAT role, the node serves as the tree node's context-menu and edit target;
    /// the edit operations below are virtual, so derived nodes can supply behaviour.
    /// </summary>
    public class QuamevikEtherCAT : QuamevikNodeBase, IQuamevikEtherCAT, IQuamevikDownloadFunction, IDisposable, IContextMenu, IEdit
    {
        public const string NODE_NAME = "EtherCAT";
        /// <summary>
        /// Stays null until AppendTreeNode runs; it then holds the node returned by the tree
        /// manager, whose context menu is bound to this object.
        /// </summary>
        public ITreeNodeItem treeNode;

        private readonly IQuamevikEtherCATResource _resrouce;
        private IEtherCATAdapter _etherCATManager;
        private FrameworkElement _etherCATView;
        private QuamevikEtherCATTreeManager _treeNodeManager;
        private DeviceInfoManager _deviceInfoManager;
        private EtherCATDownload _downloadManager;
        private QuamevikEtherCATCommunication _quamevikEtherCATCommunication;
        private VariableService _variableService;
        /// <summary>
        /// Snapshot of the adapter's "all slaves disabled while downloading" flag, taken in
        /// GetEtherCATCornerDevice; IsEtherCATNeedToBeCompiled compares it with the live flag.
        /// </summary>
        private bool _hasDisableAllSlaveWhileDownloading = false;

        /// <summary>
        /// Invoked with the root element after the Device element has been built and before
        /// encryption, so subscribers can read it or append their own children to the saved file.
        /// </summary>
        public Action<XElement> SavingFileEvent;
        /// <summary>
        /// Invoked with the parsed root after all master and slave values are applied, so
        /// subscribers see the devices already updated.
        /// </summary>
        public Action<XElement> LoadingFileEvent;

        /// <summary>
        /// Path has no extension: the adapter loads from it directly and this node reads path +
        /// ".diaethercat". Returns false and logs if decryption yields null or any step throws,
        /// including a missing element or attribute further down.
        /// </summary>
        public bool Load(string path)
        {
            var ethercatFilePath = $"{path}.diaethercat";
            var isLoadSuccess = false;
            try
            {
                var doc = CryptionService.DecryptXml(ethercatFilePath);
                if (doc != null)
                {
                    // The adapter loads first; the saved values are then matched by ID against
                    // whatever devices MasterSlaveList holds afterwards.
                    _etherCATManager.Load(path);
                    LoadXDocument(doc);
                    // Runs only after every variable name has been applied, so the table reflects
                    // the loaded names.
                    _variableService.RefreshECATVariableTable();
                    isLoadSuccess = true;
                }
                else
                    ErrorDump.WriteErrorLogMessage(true, true, NODE_NAME, " Doc = null");
            }
            catch (Exception ex)
            {
                ErrorDump.WriteErrorLogMessage(true, true, NODE_NAME, " Load Exception", ex);
            }
            return isLoadSuccess;
        }

        private void LoadXDocument(XDocument doc)
        {
            var element = XElement.Parse(doc.ToString());
            element = XElement.Parse(doc.ToString());
            if (element != null)
                LoadElement(element);
        }

        private void LoadElement(XElement element)
        { 
            element.Descendants(NODE_NAME).FirstOrDefault();
            // First throws when no Device element exists; Load catches it and reports failure.
            var deviceElement = element.Descendants("Device").First();
            LoadMaster(deviceElement);
            LoadSlave(deviceElement);
            LoadingFileEvent?.Invoke(element);
        }

        private void LoadMaster(XElement element)
        {
            // Exactly one master is read: the first Master element; a file without one throws and
            // Load fails.
            var masterElement = element.Descendants("Master").First();
            LoadDeviceElement(masterElement);
        }

        private void LoadSlave(XElement element)
        {
            // Every Slave element under Device is applied in document order; each is matched on
            // its own ID, so order does not matter.
            foreach (var slaveElement in element.Descendants("Slave"))
            {
                LoadDeviceElement(slaveElement);
            }
        }

        private void LoadDeviceElement(XElement element)
        {
            // A missing ID or Variable attribute throws; an ID with no matching device skips the
            // element without error, so stale entries in the file are ignored.
            var id = element.Attribute("ID").Value;
            var device = MasterSlaveList.FirstOrDefault(x => x.Id.ToString() == id);
            if (device == null)
                return;

            device.SetVariable(element.Attribute("Variable").Value);
            // Only the master carries an enabled state, matching the Enabled attribute written
            // only for Master in SetDeviceAttribute.
            if (element.Name.LocalName == "Master")
                LoadMasterEnabled(element, device);

            LoadModuleElement(element, device);
            LoadPdoElement(element, device);
        }

        /// <summary>
        /// Three outcomes: no Enabled attribute gives null; "True"/"false" parse normally;
        /// unparsable text such as "yes" leaves TryParse's out value false, so the master loads
        /// disabled.
        /// </summary>
        private void LoadMasterEnabled(XElement masterEle, Device device)
        {
            bool? enabled = null;
            if (masterEle.Attribute("Enabled") != null)
            {
                bool.TryParse(masterEle.Attribute("Enabled")?.Value, out bool value);
                enabled = value;
            }

            device.SetEnabled(enabled);
            // Brings the node's own IsEnable, tree node and view in line with the loaded state,
            // not just the device flag.
            RefreshEtherCATAvailability(enabled);
        }

        private void LoadModuleElement(XElement element, Device device)
        {
            foreach (var module in element.Descendants("Module"))
            {
                var slotIndex = module.Attribute("Slot").Value;
                // Slot text is compared with the module index converted to text; e.g. Slot="2"
                // matches a module whose index is 2; unmatched slots are skipped.
                var diModule = device.RightModules.FirstOrDefault(x => x.ModuleInfo.Index.ToString() == slotIndex);
                if (diModule == null)
                    continue;

                var variable = module.Attribute("Variable").Value;
                diModule.SetVariable(variable);
            }
        }

        private void LoadPdoElement(XElement element, Device device)
        {
            foreach (var pdo in element.Descendants("Pdo"))
            {
                var (index, entryIndex, entrySubIndex, address) = LoadPdoAttribute(pdo);
                // A PDO entry is identified by three keys together; an entry no longer present on
                // the device is ignored via the null-conditional call.
                var pdoModel = device.PdoModelList.FirstOrDefault(
                    x => x.PdoIndex.ToString() == index 
                            && x.EntryIndex.ToString() == entryIndex 
                            && x.EntrySubindex.ToString() == entrySubIndex);
                pdoModel?.SetPdoAddress(address);
            }
        }

        private (string index, string entryIndex, string entrySubIndex, string address) LoadPdoAttribute(XElement element)
        {
            // Each attribute is required; a missing one throws here and Load fails as a whole.
            var index = element.Attribute("PdoIndex").Value;
            var entryIndex = element.Attribute("EntryIndex").Value;
            var entrySubIndex = element.Attribute("EntrySubIndex").Value;
            var address = element.Attribute("Address").Value;
            return (index, entryIndex, entrySubIndex, address);
        }

        /// <summary>
        /// Always returns true; exceptions from encryption or the adapter are not caught here and
        /// reach the caller.
        /// </summary>
        public bool Save(string path)
        {
            // Written before the adapter save; the adapter save is skipped if the adapter has
            // already been released by Dispose.
            SaveEtherCAT(path);
            _etherCATManager?.Save(path);
            return true;
        }

        private void SaveEtherCAT(string path)
        {
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            doc.Add(GetAppendXML());

            CryptionService.EncryptXml(doc, $"{path}.diaethercat");
        }

        private XElement GetAppendXML()
        {
            XElement ecatElement = new XElement(NODE_NAME);
            // A fixed format string is written; the load path does not read it back.
            ecatElement.Add(new XAttribute("FormatVersion", "V0.0.0.1"));
            ecatElement.Add(GetDeivceXML());

            SavingFileEvent?.Invoke(ecatElement);

            return ecatElement;
        }

        private XElement GetDeivceXML()
        {
            XElement element = new XElement("Device");
            // Master is written first, then slaves; the loader looks each of them up by element
            // name, not by position.
            element.Add(GetMasterElement());
            foreach (var slaveEle in GetSlaveElement())
                element.Add(slaveEle);
            return element;
        }

        private XElement GetMasterElement()
        {
            XElement element = new XElement("Master");
            var master = Master;
            SetDeviceAttribute(element, master);
            return element;
        }

        /// <summary>
        /// Lazily yields one Slave element per non-master device; the master is excluded here
        /// because GetMasterElement writes it separately.
        /// </summary>
        private IEnumerable GetSlaveElement()
        {
            var slaveList = MasterSlaveList.Where(x => !x.IsMaster);
            foreach (var slave in slaveList)
            {
                XElement element = new XElement("Slave");
                SetDeviceAttribute(element, slave);
                yield return element;
            }
        }

        private void SetDeviceAttribute(XElement xElement, Device device)
        {
            // Each device element gets ID and Variable, then one child per module and per PDO, the
            // same shape LoadDeviceElement expects.
            xElement.Add(new XAttribute("ID", device.Id));
            xElement.Add(new XAttribute("Variable", device.Variable));
            if (xElement.Name.LocalName == "Master")
                xElement.Add(new XAttribute("Enabled", device.Enabled));

            foreach (var module in device.RightModules)
                xElement.Add(GetModuleElement(module));

            foreach (var pdoModel in device.PdoModelList)
                xElement.Add(GetPdoElement(pdoModel));
        }

        private XElement GetPdoElement(PdoModel pdoModel)
        {
            XElement xElement = new XElement("Pdo");
            xElement.Add(new XAttribute("PdoIndex", pdoModel.PdoIndex));
            xElement.Add(new XAttribute("EntryIndex", pdoModel.EntryIndex));
            xElement.Add(new XAttribute("EntrySubIndex", pdoModel.EntrySubindex));
            xElement.Add(new XAttribute("Address", pdoModel.Address));
            return xElement;
        }

        private XElement GetModuleElement(Module module)
        {
            XElement xElement = new XElement("Module");
            xElement.Add(new XAttribute("Slot", module.ModuleInfo.Index));
            xElement.Add(new XAttribute("Variable", module.Variable));
            return xElement;
        }

        /// <summary>
        /// Created once on first access with a view model bound to the adapter; reused until
        /// CleanBeforeRemoveToolNode clears it.
        /// </summary>
        protected FrameworkElement EtherCATView
        {
            get
            {
                if (_etherCATView == null)
                {
                    _etherCATView = new ContainerView();
                    var viewModel = new EtherCATContainerViewModel(_etherCATManager);
                    _etherCATView.DataContext = viewModel;
                }

                return _etherCATView;
            }
        }

        /// <summary>
        /// Returns the device manager's live collection, so changes there are seen by save, load
        /// and download conversion.
        /// </summary>
        public ObservableCollection<Device> MasterSlaveList => _deviceInfoManager.DeviceList;

        /// <summary>
        /// First throws if the list has no master device; every member using Master relies on one
        /// being present.
        /// </summary>
        public Device Master => _deviceInfoManager.DeviceList.First(x => x.IsMaster);

        public string ManifestText => @"9,0x0000,*.ecatproj,";

        public override DownloadItem DownloadItem => _downloadManager.DownloadItem;

        /// <summary>
        /// True only when neither the slave-disable flag has changed since the last conversion nor
        /// the device manager reports a pending change.
        /// </summary>
        public bool IsCompiled => !IsEtherCATNeedToBeCompiled();

        /// <summary>
        /// Starts enabled; changed only through Enable and Disable, which load can trigger via
        /// RefreshEtherCATAvailability.
        /// </summary>
        public bool IsEnable { get; private set; } = true;

        public Action<bool> AvailabilityChanged { get; set; }

        /// <summary>
        /// The resource is kept for display names and download paths; device name changes refresh
        /// the open view's title.
        /// </summary>
        public QuamevikEtherCAT(IQuamevikEtherCATResource resource, CommProcessManager commProcessManager) : base(resource)
        {
            _resrouce = resource;
            InitialManager(resource, commProcessManager);
            resource.DeviceNameChanged += new WeakEventHandler<EventArgs>(DeviceNameChanged).Handler;
        }

        /// <summary>
        /// Gives the adapter a way to open the view without a strong reference to this node;
        /// opening does nothing once the node is gone or while it is disabled.
        /// </summary>
        private class QuamevikOpenEtherCATView : IOpenEtherCATView
        {
            private readonly WeakReference<QuamevikEtherCAT> _quamevikEtherCAT;
            public QuamevikOpenEtherCATView(QuamevikEtherCAT quamevikEtherCAT)
            {
                _quamevikEtherCAT = new WeakReference<QuamevikEtherCAT>(quamevikEtherCAT);
            }
            public void OpenEtherCATView()
            {
                if (_quamevikEtherCAT.TryGetTarget(out var etherCAT) && etherCAT.IsEnable) { 
                    etherCAT.OpenEtherCATView();
                }
            }
        }

        /// <summary>
        /// Order matters: each manager is built from the ones before it, and the device manager's
        /// Initial runs last, after all of its consumers exist.
        /// </summary>
        private void InitialManager(IQuamevikEtherCATResource resource, CommProcessManager commProcessManager)
        {
            _etherCATManager = new EtherCATManager(new QuamevikEtherCATComponentResource(resource, new QuamevikOpenEtherCATView(this)));
            _deviceInfoManager = new DeviceInfoManager(_etherCATManager);
            _variableService = new VariableService(_deviceInfoManager, resource);
            _treeNodeManager = new QuamevikEtherCATTreeManager(OpenEtherCATView);
            _downloadManager = new EtherCATDownload(resource, _etherCATManager);
            _quamevikEtherCATCommunication = new QuamevikEtherCATCommunication(_etherCATManager.Communication, _deviceInfoManager, resource, commProcessManager);
            _deviceInfoManager.Initial();
        }

        /// <summary>
        /// Builds the base node first, then adds the EtherCAT child through the tree manager and
        /// attaches a context menu bound to this object.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            base.AppendTreeNode(sourceNode);
            treeNode = _treeNodeManager.AppendEtherCATTreeNode(sourceNode);
            treeNode.ContextMenuViewModel = new CornerNodeMenuVM(this);
        }

        /// <summary>
        /// Reading EtherCATView creates the view if needed, so ReloadDisplayName, which returns
        /// early without a view, can then set the title.
        /// </summary>
        private void OpenEtherCATView()
        {
            UIFrameworkManager.LayoutManager.AddDocumentPanel(EtherCATView);
            ReloadDisplayName();
        }

        private void DeviceNameChanged(object sender, EventArgs e)
        {
            ReloadDisplayName();
        }

        private void ReloadDisplayName()
        {
            // Nothing to rename until the view has been opened at least once.
            if (_etherCATView == null)
                return;

            // Title is the device name plus a localized EtherCAT label, e.g. "PLC1 " followed by
            // the translated text.
            if (_etherCATView.DataContext is EtherCATContainerViewModel viewModel)
                viewModel.DisplayName =
                    _resrouce.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("HWC_ETHERCAT");
        }

        public bool GenerateDownloadFile(string path)
        {
            return _downloadManager.GenerateDownloadFile(path);
        }
        
        private string GetEniFullPath()
        {
            // ENI file name inside the download content folder; it is attached to the Corner
            // master device as an additional file.
            return Path.Combine(_resrouce.DownloadManager.ContentPath, "eni.xml");
        }

        /// <summary>
        /// Releases the managers and clears their fields, so members that use them cannot be called
        /// afterwards.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _quamevikEtherCATCommunication.Dispose();
            _quamevikEtherCATCommunication = null;
            _downloadManager.Dispose();
            _downloadManager = null;
            _treeNodeManager.Dispose();
            _treeNodeManager = null;
            _deviceInfoManager.Dispose();
            _deviceInfoManager = null;
            _etherCATManager.Dispose();
            _etherCATManager = null;
        }

        /// <summary>
        /// These edit operations do nothing here, and the matching Can methods below all return
        /// false.
        /// </summary>
        public virtual void Add()
        {
        }

        public virtual void Copy()
        {
        }

        public virtual void Cut()
        {
        }

        public virtual void Delete()
        {
        }

        public virtual void Export()
        {
        }

        public virtual void Import()
        {
        }

        public virtual void Paste()
        {
        }

        public virtual void Redo()
        {
        }

        public virtual void ShowProperty()
        {
        }

        public virtual void Undo()
        {
        }

        public virtual bool CanAdd()
        {
            return false;
        }

        public virtual bool CanCopy()
        {
            return false;
        }

        public virtual bool CanCut()
        {
            return false;
        }

        public virtual bool CanDelete()
        {
            return false;
        }

        public virtual bool CanExport()
        {
            return false;
        }

        public virtual bool CanImport()
        {
            return false;
        }

        public virtual bool CanPaste()
        {
            return false;
        }

        public virtual bool CanRedo()
        {
            return false;
        }

        public virtual bool CanShowProperty()
        {
            return false;
        }

        public virtual bool CanUndo()
        {
            return false;
        }

        /// <summary>
        /// Updates this node's flag, the master device, the tree node and then notifies listeners
        /// with the new state.
        /// </summary>
        public virtual void Enable()
        {
            IsEnable = true;
            Master.SetEnabled(true);
            _treeNodeManager.EnableEtherCATNode(OpenEtherCATView);
            AvailabilityChanged?.Invoke(IsEnable);
        }

        public virtual bool CanEnable()
        {
            return IsEnable == false;
        }

        /// <summary>
        /// Same sequence as Enable, but also closes the document view's view model if the view was
        /// ever created.
        /// </summary>
        public virtual void Disable()
        {
            IsEnable = false;
            Master.SetEnabled(false);
            _treeNodeManager.DisableEtherCATNode();
            if (_etherCATView != null)
                (_etherCATView.DataContext as EtherCATContainerViewModel)?.Close();
            AvailabilityChanged?.Invoke(IsEnable);
        }

        public virtual bool CanDisable()
        {
            return IsEnable == true;
        }

        /// <summary>
        /// A missing state (null) always calls Enable, even when already enabled; a known state
        /// only calls Enable or Disable when it differs from IsEnable.
        /// </summary>
        private void RefreshEtherCATAvailability(bool? enabled)
        {
            if (enabled != null)
            {
                if (enabled == true && IsEnable == false)
                    Enable();
                else if (enabled == false && IsEnable == true)
                    Disable();
            }
            else
            {
                Enable();
            }
        }

        /// <summary>
        /// Forwards the online state to the adapter; does nothing once the adapter has been
        /// released.
        /// </summary>
        public void OnlineChang(bool isOnline)
        {
            _etherCATManager?.OnlineChange(isOnline);
        }

        public override void InitialDownloadItem()
        {
            _downloadManager.InitialDownloadItem();
        }

        public string GetPositionCode(string var)
        {
            return _deviceInfoManager.GetPositionCode(var);
        }

        public string GetPositionCode(Guid guid)
        {
            return _deviceInfoManager.GetPositionCode(guid);
        }

        /// <summary>
        /// Position codes are recomputed from the adapter's device order first, because every
        /// Corner.Device below takes its Id from PositionCode.
        /// </summary>
        public Corner.Device GetEtherCATCornerDevice()
        {
            _deviceInfoManager.UpdatePositionCode(_etherCATManager.GetDeivceStreamInOrder());
            var corner = new Corner.Device();
            SyncMasterSlaveToCornerDevice(Master, ref corner);
            corner.AdditionalFiles.Add(new Corner.AdditionalFile(GetEniFullPath()));

            // The snapshot is recorded before the early return, so IsCompiled can later detect a
            // change of this flag.
            _hasDisableAllSlaveWhileDownloading = _etherCATManager.HasDisableAllSlaveWhileDownloading;
            // With all slaves disabled only the master (with its modules, PDOs and ENI file) is
            // returned, and NeedToCompiled is left as it was.
            if (_hasDisableAllSlaveWhileDownloading)
                return corner;

            foreach (var slave in MasterSlaveList)
            {
                if (slave.IsMaster)
                    continue;

                var cornerSlave = new Corner.Device();
                SyncMasterSlaveToCornerDevice(slave, ref cornerSlave);
                corner.SubDevices.Add(cornerSlave);
            }

            // Cleared only after slaves have been added, which marks the current device set as
            // converted.
            _deviceInfoManager.NeedToCompiled = false;
            return corner;
        }

        private void SyncMasterSlaveToCornerDevice(Device device, ref Corner.Device corDev)
        {
            // Module children are added to SubDevices before any slave devices are appended by the
            // caller.
            corDev.Id = device.PositionCode;

            corDev.PlcVariableName = device.Variable;
            corDev.PlcVariableType = device.VariableType;

            foreach (var module in device.RightModules)
                SyncModuleToCornerDevice(module, ref corDev);

            foreach (var pdo in device.PdoModelList)
                SyncPdoToCornerDevice(pdo, ref device, ref corDev);
        }

        private void SyncModuleToCornerDevice(Module module, ref Corner.Device corDev)
        {
            var cornerModule = new Corner.Device();
            cornerModule.Id = module.PositionCode;

            cornerModule.PlcVariableName = module.Variable;
            cornerModule.PlcVariableType = module.VariableType;

            corDev.SubDevices.Add(cornerModule);
        }

        private void SyncPdoToCornerDevice(PdoModel pdo, ref Device diaDev, ref Corner.Device corDev)
        {
            var channel = new Corner.Channel();
            var ioMappingItem = FindIOMapItemByPdoModel(pdo, diaDev.EtherCATIOMappingItem);
            // HexChannelID is parsed as base 16, e.g. "1A" gives 26; text that is not hex throws
            // FormatException.
            channel.Id = Convert.ToUInt32(pdo.HexChannelID, 16);
            channel.Address = pdo.Address;
            channel.MappingVariable = ioMappingItem?.AssignedVariable?.Name;
            channel.BitSize = (uint)pdo.BitLen;

            // TxPdo entries become input channels and RxPdo entries output channels; any other
            // mapping type adds no channel.
            if (pdo.PdoMappingType == PdoMappingType.TxPdo)
            {
                corDev.InputChannels.Add(channel);
            }
            else if (pdo.PdoMappingType == PdoMappingType.RxPdo)
            {
                corDev.OutputChannels.Add(channel);
            }
        }

        /// <summary>
        /// Depth-first search: the item itself, then its direct children, then each child's subtree
        /// in order; returns null for a null start item or when no item holds this PDO.
        /// </summary>
        private IIOMappingItem FindIOMapItemByPdoModel(PdoModel pdo, IIOMappingItem ioMappingItem)
        {
            IIOMappingItem ret = null;
            if (ioMappingItem?.PdoModel == pdo)
            {
                ret = ioMappingItem;
            }
            else if (ioMappingItem?.PdoModel != pdo && ioMappingItem?.SubIOMapItemList?.Any() == true)
            {
                ret = ioMappingItem.SubIOMapItemList.FirstOrDefault(x => x.PdoModel == pdo);
                if (ret is null)
                {
                    foreach (var item in ioMappingItem.SubIOMapItemList)
                    {
                        ret = FindIOMapItemByPdoModel(pdo, item);
                        if (ret != null)
                            break;
                    }
                }
            }

            return ret;
        }

        private bool IsEtherCATNeedToBeCompiled()
        {
            // Non-short-circuit OR evaluates both checks; either a changed slave-disable flag or a
            // device added or removed requires compiling.
            var isEnableChanged = _hasDisableAllSlaveWhileDownloading != _etherCATManager.HasDisableAllSlaveWhileDownloading;
            var isDeviceDeletedOrAdded = _deviceInfoManager.NeedToCompiled;
            return isEnableChanged | isDeviceDeletedOrAdded;
        }

        /// <summary>
        /// Closes and disposes the view model and drops the view, so a later open builds a fresh
        /// view through EtherCATView.
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            base.CleanBeforeRemoveToolNode();
            if (_etherCATView != null)
            {
                if (_etherCATView.DataContext is EtherCATContainerViewModel viewModel)
                {
                    viewModel.Close();
                    viewModel.Dispose();
                    viewModel = null;
                }

                _etherCATView = null;
            }
        }
    }
}
