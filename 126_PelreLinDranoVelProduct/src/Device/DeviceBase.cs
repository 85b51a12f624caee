/*
 * Base for every device in a project: it holds identity (name, ID, type string), status flags and
 * a keyed set of tool nodes, and it reports state changes through DataChanged using the property
 * name as the message. A device registers with DeviceManager on construction and unregisters in
 * Dispose. Dispose also releases the tree node, the tool nodes (a communication node goes last),
 * the upload/download items and all event handlers. Device data moves through XML:
 * CloneSpecificData writes identity, product info and the data of each retained function node.
 * RecoverSpecificData reads that data back through the same per-node dispatch. Download-item
 * selection states are cached by item path while connected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.IO;

namespace PelreLin.DranoVel.Product.Device
{
    public abstract partial class DeviceBase : IDevice, IDeviceFeatureToggle, IDisposable, IReloadDocument
    {
        private bool _isDisposed = false;

        /// <summary>
        /// Starts as a boxed Guid; loading from a project or XML replaces it with a string, so code
        /// must not assume a Guid.
        /// </summary>
        private object id = Guid.NewGuid();

        private string name;

        private DeviceTreeNode treeNode;

        private readonly Dictionary<string, IToolNode> _toolNodeDict;

        private DeviceStatus deviceStatus;

        private bool hasDeviceError;

        private bool hasDeviceWarning;

        private bool isOnLine;

        private EIPNSLedStatus eipNSLedStatus;

        private EIPMSLedStatus eipMSLedStatus;

        private Func<string> projectDirectory = null;

        /// <summary>
        /// Snapshot of download-tree selection, keyed by each item's GetDownloadItemPath result;
        /// filled only while connected.
        /// </summary>
        private Dictionary<string, bool?> downloadItemSelStatus = new Dictionary<string, bool?>();

        private IDeviceCommunicationPorts deviceCommunicationPort = null;

        public bool CanDoHeavyCommunication { get; protected set; } = true;

        /// <summary>
        /// Passes a null description, so DeviceDescription stays null for the object's lifetime;
        /// members that read its Product or CurrentVersion need the ddf overload.
        /// </summary>
        protected DeviceBase(bool addDeviceManager = true) : this(null, addDeviceManager)
        {
        }

        protected DeviceBase(DeviceDescription ddf, bool addDeviceManager = true)
        {
            DeviceDescription = ddf;
            _toolNodeDict = new Dictionary<string, IToolNode>();
            // No handler can be subscribed yet, so even if this changes the status, the
            // DataChanged it raises reaches nobody.
            this.DeviceStatus = DeviceStatus.STOP;

            if (addDeviceManager)
            {
                // Registration here is paired with DeviceManager.RemoveDevice in Dispose, which
                // runs whether or not the device was added.
                DeviceManager.AddDevice(this);
            }
        }

        ~DeviceBase()
        {
        }

        public virtual void Dispose()
        {
            // Makes Dispose idempotent: a second call returns before touching already-released
            // members.
            if (_isDisposed)
            {
                return;
            }

            if (this.treeNode != null)
            {
                // Unsubscribes before disposing so the released tree node keeps no reference to
                // this device through its RunPaste handler.
                this.treeNode.RunPaste -= this.TreeNode_RunPaste;

                this.treeNode.Dispose();
            }

            this.ClearAllToolNode();
            // This runs while DataChanged still has subscribers, so a non-null directory produces
            // one last "ProjectDirectory" notification before the events are cleared.
            this.ProjectDirectory = null;

            this.DataChanged = null;
            this.ConfigureChanged = null;

            this.RunDevicePaste = null;

            DeviceManager.RemoveDevice(this);

            this.UploadItem?.Dispose();
            this.DownloadItem?.Dispose();

            _isDisposed = true;
        }

        public virtual void Load(string fullPath)
        {
        }

        public virtual void Load(Project_Device projectDevice)
        {
            this.Name = projectDevice.Name;
            this.ID = projectDevice.ID;
        }

        public virtual void AppendDeviceXml(XElement source)
        {
            // Writes the same Name/ID/Type triple that LoadDeviceXml reads back, except Type,
            // which is derived from the runtime class.
            source.Add(new XAttribute("Name", this.Name),
                       new XAttribute("ID", this.ID),
                       new XAttribute("Type", this.Type)
                       );
        }

        public virtual void LoadDeviceXml(XElement source)
        {
            // A missing attribute gives null instead of throwing.
            this.Name = source.Attribute("Name")?.Value;
            this.ID = source.Attribute("ID")?.Value;
        }

        public virtual Project_Device GetLatestProjectDevice()
        {
            // Requires a non-null DeviceDescription and Product; the boxed Guid or string ID is
            // stored in text form.
            Project_Device projectDevice = new Project_Device()
            {
                Name = this.Name,
                ProductClass = this.DeviceDescription.Product.ProductClass,
                ProductCode = this.DeviceDescription.Product.ProdCode,
                CurrentVersion = this.DeviceDescription.CurrentVersion,
                ID = this.ID?.ToString()
            };
            return projectDevice;
        }

        public virtual XElement Clone()
        {
            return null;
        }

        public virtual XElement CloneSpecificData()
        {
            // The root element holds the identity attributes and the device-info attributes, with
            // one payload per retained function node.
            XElement cloneSpecificDataElement = new XElement("CloneSpecificData");

            cloneSpecificDataElement.Add(new XAttribute("Name", this.Name),
                                         new XAttribute("ID", this.ID),
                                         new XAttribute("Type", this.Type)
                                         );

            this.AppendDeviceInfoAttribute(cloneSpecificDataElement);

            foreach (var node in this.FunctionNode)
            {
                if (node.Value.HasToBeRetainData)
                {
                    // Nodes that implement IChangeProdType get their own child element named after
                    // the node, so RecoverSpecificData can find them by that name. Other nodes
                    // append their XML directly to the shared root.
                    if(node.Value is IChangeProdType)
                    {
                        IChangeProdType curFunctionNode = node.Value as IChangeProdType;
                        XElement functionNameElement = new XElement(node.Value.Name.ToString());
                        cloneSpecificDataElement.Add(curFunctionNode.CloneSpecificData(functionNameElement));
                        continue;
                    }

                    node.Value.AppendXml(cloneSpecificDataElement);
                }
            }

            return cloneSpecificDataElement;
        }

        public virtual void Recover(XElement data)
        {
        }

        public virtual void RecoverSpecificData(XElement source)
        {
            // Only ID is restored here; Name is left as it is on this device.
            this.ID = source.Attribute("ID")?.Value;

            // Reads the product info saved by CloneSpecificData so that IChangeProdType nodes can
            // adapt data from the older product type.
            OldDeviceInfo oldDeviceInfo = LoadDeviceInfoAttribute(source);

            foreach (var node in this.FunctionNode)
            {
                if (node.Value.HasToBeRetainData)
                {
                    if (node.Value is IChangeProdType)
                    {
                        IChangeProdType curFunctionNode = node.Value as IChangeProdType;
                        // Element returns null when the clone has no child with this node's name,
                        // and the null is passed on to the node unchanged.
                        XElement functionNameElement = source.Element(node.Value.Name.ToString());
                        curFunctionNode.RecoverSpecificData(oldDeviceInfo, functionNameElement);
                        continue;
                    }

                    node.Value.ParserXml(source);
                }
            }
        }

        public virtual IEnumerable<(string device, string path)> GetAllEsiInstallPath()
        {
            return Enumerable.Empty<(string EsiFileName, string EsiInstallPath)>();
        }

        private void AppendDeviceInfoAttribute(XElement source)
        {
            // ProductSubseries falls back to an empty string because XAttribute rejects null
            // values; the other three values must be non-null.
            source.Add(new XAttribute("CurrentVersion", this.DeviceDescription.CurrentVersion),
                       new XAttribute("ProductSeries", this.DeviceDescription.Product.ProdSeries),
                       new XAttribute("ProductSubseries", this.DeviceDescription.Product.ProdSubseries ?? string.Empty),
                       new XAttribute("ProductType", this.DeviceDescription.Product.ProdType)
                       );
        }

        private OldDeviceInfo LoadDeviceInfoAttribute(XElement source)
        {
            OldDeviceInfo oldDeviceInfo = new OldDeviceInfo();

            // A null source yields an OldDeviceInfo with no values set. With a non-null source,
            // each of the four attributes must exist, or .Value throws NullReferenceException.
            if (source != null)
            {
                oldDeviceInfo.CurrentVersion = source.Attribute("CurrentVersion").Value;
                oldDeviceInfo.ProductSeries = source.Attribute("ProductSeries").Value;
                oldDeviceInfo.ProductSubseries = source.Attribute("ProductSubseries").Value;
                oldDeviceInfo.ProductType = source.Attribute("ProductType").Value;
            }

            return oldDeviceInfo;
        }

        protected void AddToolNode(string key, IToolNode value)
        {
            IToolNode node = this.GetToolNode(key);

            if (node != null)
            {
                // An existing entry is always cleaned, but it is disposed only if it is a
                // different instance, so re-adding the same node keeps it usable.
                node.CleanBeforeRemoveToolNode();

                if (node != value && node is IDisposable)
                {
                    ((IDisposable)node).Dispose();
                }
            }

            // The indexer overwrites an existing key instead of throwing on a duplicate, as Add
            // would.
            this._toolNodeDict[key] = value;
        }

        protected bool RemoveToolNode(string key)
        {
            IToolNode node = this.GetToolNode(key);

            if (node != null)
            {
                node.CleanBeforeRemoveToolNode();

                if (node is IDisposable)
                {
                    ((IDisposable)node).Dispose();
                }

                // Cleanup and disposal run before removal; true is returned only when the key was
                // present.
                return this._toolNodeDict.Remove(key);
            }

            return false;
        }

        protected IToolNode GetToolNode(string key)
        {
            if (this._toolNodeDict.ContainsKey(key))
            {
                return this._toolNodeDict[key];
            }

            return null;
        }

        protected T GetToolNode<T>(string key) where T : IToolNode
        {
            IToolNode node = this.GetToolNode(key);

            // A missing key or a node of another type both give default(T), which is null for
            // reference types.
            if (node is T)
            {
                return (T)node;
            }

            return default(T);
        }

        private void ClearAllToolNode()
        {
            // Holds the communication node whose release is put off; on a second communication
            // node, the held one is released first and replaced.
            IToolNode lastNode = null;

            // Example with values [comm, A, B]: comm is held, then A and B are cleaned and
            // disposed, and comm is released after the loop.
            foreach (IToolNode node in this._toolNodeDict.Values)
            {

                if (node is DeviceCommunicationBase)
                {
                    // Before releasing the communication status, it is necessary to release other resources of the communication. 
                    // If the communication is released first, other resources cannot clear the communication State is empty
                    if (lastNode != null)
                    {
                        lastNode.CleanBeforeRemoveToolNode();
                        if (lastNode is IDisposable)
                        {
                            ((IDisposable)lastNode).Dispose();
                        }
                    }

                    lastNode = node;

                }

                else if (node != null)
                {
                    node.CleanBeforeRemoveToolNode();
                    if (node is IDisposable)
                    {
                        ((IDisposable)node).Dispose();
                    }
                }
            }

            if (lastNode != null)
            {
                lastNode.CleanBeforeRemoveToolNode();
                if (lastNode is IDisposable)
                {
                    ((IDisposable)lastNode).Dispose();
                }
            }
            

            // Entries are cleared only after every node has been released, so the loop never
            // changes the dictionary it iterates.
            this._toolNodeDict.Clear();
        }

        public void ReloadDocument(IReloadDocumentEventArgs args)
        {
            // Offers the reload to each tool node that implements IReloadDocument, in dictionary
            // order, and stops at the first one that reports success through args.IsSuccess.
            foreach (var toolNode in this._toolNodeDict.Values)
            {
                IReloadDocument saveObject = toolNode as IReloadDocument;

                if (saveObject != null)
                {
                    saveObject.ReloadDocument(args);

                    if (args.IsSuccess)
                    {
                        break;
                    }
                }
            }
        }

        public virtual List<ICheckItem> GetCheckItemsBeforeClose() 
        {
            return null;
        }

        public virtual void ExecuteCheckItemsBeforeClose(Dictionary<ICheckItem, bool> checkItemDict)
        {

        }

        private void AppendDownloadItemSelStatus(DownloadItem curItem)
        {
            string strItemFullPath = curItem.GetDownloadItemPath();

            // Dictionary.Add throws if two items share a path, so the download tree needs unique
            // paths; IsSelected may be null, for example an indeterminate state.
            this.downloadItemSelStatus.Add(strItemFullPath, curItem.IsSelected);

            if (curItem.ChildItems != null)
            {
                // Depth-first walk: a parent is recorded before its children.
                foreach(DownloadItem subItem in curItem.ChildItems)
                {
                    this.AppendDownloadItemSelStatus(subItem);
                }
            }
        }

        public void RefreshDownloadItemSelStatus()
        {
            // Clearing first means that a disconnected device leaves the cache empty, so lookups
            // return false.
            this.downloadItemSelStatus.Clear();

            if (this.Communication.IsConnected)
            {
                this.AppendDownloadItemSelStatus(this.DownloadItem);
            }
        }

        /// <summary>
        /// Returns true and writes the cached state (which may itself be null) for a known path;
        /// otherwise returns false and leaves status as it was.
        /// </summary>
        public bool GetDownloadItemSelStatus(string path, ref bool? status)
        {
            if (this.downloadItemSelStatus.ContainsKey(path))
            {
                status = this.downloadItemSelStatus[path];

                return true;
            }

            return false;
        }

        public virtual void ShowMigrateReport(XElement source, string OriDevName, Dictionary<string, string> TaskIDMap, List<string> DeletedSyvoNiaFBName)
        {
            
        }

        #region Message

        public void ShowErrorMessage(string errorMessage, string functionName)
        {
            // The entry goes to the BuildOutput list with this device's name as its source, and
            // that list is then brought into view; the warning and info variants differ only in
            // item type.
            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.BuildOutput, ErrorListItemType.Error, errorMessage, functionName, this.Name, string.Empty));
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
        }

        public void ShowWarningMessage(string warningMessage, string functionName)
        {
            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.BuildOutput, ErrorListItemType.Warning, warningMessage, functionName, this.Name, string.Empty));
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
        }

        public void ShowInfoMessage(string infoMessage, string functionName)
        {
            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.BuildOutput, ErrorListItemType.Information, infoMessage, functionName, this.Name, string.Empty));
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
        }
        #endregion Message

        #region Event

        private void OnChanged(object o)
        {
            if (DataChanged != null)
            {
                this.DataChanged(this, o as DeviceEventArgs);
            }
        }

        /// <summary>
        /// This is the single route for property notifications: Message carries the property name,
        /// such as "Name" or "IsOnLine". Nothing is allocated when there are no subscribers.
        /// </summary>
        public void OnDataChanged(string changeID, SourceId sourceId)
        {
            if (this.DataChanged != null)
            {
                DeviceEventArgs args = new DeviceEventArgs() { Message = changeID, SourceId = sourceId };
                this.DataChanged(this, args);
            }
        }

        private void TreeNode_RunPaste(object sender, EventArgs e)
        {
            // Forwards the tree node's paste request to device-level subscribers with the original
            // sender.
            RunDevicePaste?.Invoke(sender, e);
        }

        #endregion Event

        #region IDeviceBase

        #region IDevice

        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // The change check compares the requested value; the stored name may differ,
                // because DeviceManager.AutoModifyDeviceName can replace it through ref before it
                // is stored.
                if (this.name != value)
                {
                    string newName = value;

                    DeviceManager.AutoModifyDeviceName(ref newName);

                    this.name = newName;

                    this.OnDataChanged("Name", SourceId.Device);
                }
            }
        }

        public object ID
        {
            get
            {
                return this.id;
            }
            protected set
            {
                if (this.id != value)
                {
                    this.id = value;

                    this.OnDataChanged("ID", SourceId.Device);
                }
            }
        }

        /// <summary>
        /// The result has the form "Namespace.Class, Assembly": class Foo in namespace A.B inside
        /// assembly C gives "A.B.Foo, C". AppendDeviceXml and CloneSpecificData write this value.
        /// </summary>
        public string Type => this.GetType().Namespace + "." + this.GetType().Name + ", " + this.GetType().Assembly.GetName().Name;

        public string ProductSerialNumber { get; set; }

        public DeviceTreeNode DeviceTreeNode
        {
            get
            {
                // The tree is built on first access by the subclass's ConfigureTreeNodes, and the
                // paste handler is attached once; Dispose detaches it.
                if (this.treeNode == null)
                {
                    this.treeNode = this.ConfigureTreeNodes();
                    this.treeNode.RunPaste += this.TreeNode_RunPaste;
                }
                return this.treeNode;
            }
        }

        /// <summary>
        /// Read-only view over the live tool-node dictionary, so entries added or removed later
        /// appear in it.
        /// </summary>
        public IReadOnlyDictionary<string, IToolNode> FunctionNode => this._toolNodeDict;

        public virtual IDeviceCommunication Communication { get; protected set; }

        public IDeviceDescription DeviceDescription { get; }

        public virtual IFindReplace FindReplace => null;

        public virtual IBatchReplaceRegister BatchReplaceRegister => null;

        public DeviceStatus DeviceStatus
        {
            get
            {
                return this.deviceStatus;
            }
            protected set
            {
                if (this.deviceStatus != value)
                {
                    this.deviceStatus = value;
                    this.OnDataChanged("DeviceStatus", SourceId.Device);
                }
            }
        }

        public virtual PelreLin.DranoVel.Product.Function.UpDownloadInfo.IUpDownloadInfo UpDownloadInfo { get; protected set; }

        public abstract DownloadItem DownloadItem { get; set; }

        public abstract UploadItem UploadItem { get; set; }

        public abstract IFileInfo File { get; }

        public bool HasDeviceError
        {
            get
            {
                return this.hasDeviceError;
            }
            protected set
            {
                if (this.hasDeviceError != value)
                {
                    this.hasDeviceError = value;
                    this.OnDataChanged("HasDeviceError", SourceId.Device);
                }
            }
        }

        public bool HasDeviceWarning
        {
            get
            {
                return this.hasDeviceWarning;
            }
            protected set
            {
                if (this.hasDeviceWarning != value)
                {
                    this.hasDeviceWarning = value;
                    this.OnDataChanged("HasDeviceWarning", SourceId.Device);
                }
            }
        }

        public bool IsOnLine
        {
            get
            {
                return this.isOnLine;
            }
            protected set
            {
                if (this.isOnLine != value)
                {
                    this.isOnLine = value;
                    this.OnDataChanged("IsOnLine", SourceId.Device);
                }
            }
        }

        /// <summary>
        /// True only when a communication object exists and its last verification result is
        /// Matched; a null Communication gives false.
        /// </summary>
        public bool IsConnected => this.Communication != null ? this.Communication.LastVerifyResult == VerifyDeviceResultType.Matched : false;

        public abstract void Online();

        public abstract void Offline();

        public Func<string> ProjectDirectory
        {
            get
            {
                return this.projectDirectory;
            }
            set
            {
                // Compares delegate values, so assigning an equal delegate raises no notification.
                if (this.projectDirectory != value)
                {
                    this.projectDirectory = value;
                    this.OnDataChanged("ProjectDirectory", SourceId.Device);
                }
            }
        }

        public abstract void StartDownloadToDevice();

        public abstract void StopDownloadToDevice();

        public abstract void StartUploadFromDevice();

        public abstract void StopUploadFromDevice();

        public abstract void InitialUploadItem();

        public abstract void InitialDownloadItem();

        public bool IsDeviceNameBeenChecked { get; set; }
        #endregion IDevice

        #region Event
        public event DeviceEventHandler DataChanged;

        public event DeviceEventHandler ConfigureChanged;

        public Func<ICheckItem,MessageBoxResult> IOMappingReleaseAllEvent { get; set; }

        public bool IsFinishedExecutionBeforClose { get; set; }

        public event EventHandler RunDevicePaste;

        /// <summary>
        /// Called at most once per device, the first time DeviceTreeNode is read, and it must
        /// return a non-null node because a handler is attached to the result straight away.
        /// </summary>
        protected abstract DeviceTreeNode ConfigureTreeNodes();

        #endregion Event

        #endregion
    }
}
