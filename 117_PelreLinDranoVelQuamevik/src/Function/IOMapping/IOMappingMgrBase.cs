/*
 * Base manager for one controller's IO mapping. It holds the variable, address and tree-node
 * managers it is given, creates its own message and save/load helpers, and passes variable add,
 * record and remove requests to the variable manager. The constructor subscribes to language,
 * used-variable-address, device-name and online-status events, which lead to the virtual hooks
 * OnLanguageChanged, OnUsedVariableAddressChanged and ReloadDisplayName, or to an IsOnline change
 * notice. Dispose removes those subscriptions before it drops its references. AppendXml and
 * ParserXml are the XML write and read points and do nothing at this level.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Quamevik.Communication;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DIAStudio.Quamevik.Function.IOMapping;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    /// <summary>
    /// Controller IOMapping的数据和操作管理类
    /// </summary>
    public class IOMappingMgrBase : QuamevikNodeBase, IDisposable
    {
        protected FrameworkElement ioMapView;
        protected GlobalVarManager globalVarManager;

        protected IOMapVariableManager ioMapVariableManager;
        protected IOMapAddressManager ioMapAddressManager;
        protected IOMappingTreeNodeManager ioMappingTreeNodeManager;
        protected IOMappingSaveLoad ioMappingSaveLoad;
        /// <summary>
        /// ControllerName and the event wiring both allow this to be null.
        /// </summary>
        protected IQuamevikDeviceInfo deviceInfo = null;
        protected IOMapMessage ioMapMessage;

        /// <summary>
        /// 控制器名称
        /// </summary>
        public string ControllerName => deviceInfo?.DeviceName;

        /// <summary>
        /// 变量映射类型
        /// </summary>
        public IOMappingType IOMappingType
        {
            // The setter is protected, so only this class and its subclasses set the mapping type.
            get => GetProperty(() => IOMappingType);
            protected set => SetProperty(() => IOMappingType, value);
        }

        /// <summary>
        /// 当前IOMap类型, PDO, CIA 402或者参数IOMap的项目id唯一标识符
        /// </summary>
        public IIOMappingItem SelectedIOMapItem
        {
            get => GetProperty(() => SelectedIOMapItem);
            set => SetProperty(() => SelectedIOMapItem, value);
        }

        /// <summary>
        /// 控制器是否在线，在线数据不能修改，离线数据可以修改
        /// </summary>
        public bool IsOnline => deviceInfo.IsOnLine;

        /// <summary>
        /// 变量表
        /// </summary>
        public ObservableCollection<GlobalVarWorkSheet> GlobalVariableSheetList => ioMapVariableManager?.GlobalVariableSheetList;


        #region Public

        /// <summary>
        /// varibleMgr must not be null, because InitialRegistryEvents subscribes to its
        /// UsedVariableAddressChanged event without a check. deviceInfo may be null, since both of
        /// its subscriptions are guarded.
        /// </summary>
        public IOMappingMgrBase(
            IQuamevikDeviceInfo deviceInfo,
            GlobalVarManager globalVarManager,
            IOMappingTreeNodeManager treeNodeMgr,
            IOMapAddressManager addressMgr,
            IOMapVariableManager varibleMgr) : base(deviceInfo)
        {
            this.globalVarManager = globalVarManager;
            this.deviceInfo = deviceInfo;
            this.ioMapAddressManager = addressMgr;
            this.ioMappingTreeNodeManager = treeNodeMgr;
            this.ioMapVariableManager = varibleMgr;
            ioMapMessage = new IOMapMessage();
            // The save/load helper receives this instance after the fields above are assigned but
            // before the event subscriptions below are made.
            ioMappingSaveLoad = new IOMappingSaveLoad(this);
            // 其他初始化
            InitialRegistryEvents();
        }

        /// <summary>
        /// 添加新变量
        /// </summary>
        /// 所有需要添加新变量的数据都这样进行判断，无须重复编写下面的binding function 和 get add new variable function list
        public virtual bool IOMapItemAddNewVariable(IIOMappingItem ioMapItem, string varName, IOMappingType iOMappingType)
        {
            // AddNewVariable is called only when this check passes, and the check result is
            // returned, so false means no add was attempted.
            var result = ioMapVariableManager.CanVariableBeAdded(ioMapItem, varName, iOMappingType);
            if (result)
            {
                ioMapVariableManager.AddNewVariable(ioMapItem, varName, iOMappingType);
            }
            return result;
        }

        /// <summary>
        /// 记录某个PDO正在使用的变量，也用于在打开工程后，读取到使用的变量，记录下当前使用的变量
        /// </summary>
        public virtual void RecordUsedVariable(IOMappingType iOMappingType, IIOMappingItem pdoIOMapItem, GlobalVarWorkSheet sheet = null, Variable variable = null)
        {
            // sheet and variable default to null, so a caller can record a mapping item without
            // naming either of them; what a null means is decided by the variable manager.
            ioMapVariableManager.RecordUsedVariable(iOMappingType, pdoIOMapItem, sheet, variable);
        }

        /// <summary>
        /// 移除一个被使用的变量
        /// </summary>
        public virtual void IOMapItemRemoveVariable(IIOMappingItem ioMapItem, IOMappingType ioMappingType)
        {
            ioMapVariableManager.RemoveUsedVariable(ioMapItem, ioMappingType);
        }

        #endregion

        #region Protected
        /// <summary>
        /// Runs whenever the device name changes; it is empty here, so nothing is refreshed unless
        /// a subclass overrides it.
        /// </summary>
        protected virtual void ReloadDisplayName()
        {

        }

        /// <summary>
        /// Empty at this level. Together with ParserXml, it is the hook for writing and reading
        /// this mapping's XML.
        /// </summary>
        public virtual void AppendXml(XElement ioMapXml)
        {

        }

        public virtual void ParserXml(XElement ioMapXml)
        {

        }

        protected virtual void OnLanguageChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Invoked through the variable manager's UsedVariableAddressChanged event with the
        /// affected item; it is empty here.
        /// </summary>
        protected virtual void OnUsedVariableAddressChanged(IIOMappingItem iOMappingItem)
        {

        }
        #endregion

        #region Privates

        private void DeviceInfo_DeviceNameChanged(object sender, EventArgs e)
        {
            ReloadDisplayName();
        }

        private void DeviceInfo_DeviceOnlineStatusChanged(object sender, EventArgs e)
        {
            // IsOnline is computed from deviceInfo and has no setter, so the change notice has to
            // be raised by hand when the device reports a new status, or bound views keep showing
            // the old value.
            this.RaisePropertyChanged("IsOnline");
        }

        private void InitialRegistryEvents()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged += OnLanguageChanged;
            ioMapVariableManager.UsedVariableAddressChanged += OnUsedVariableAddressChanged;
            if (deviceInfo != null)
            {
                deviceInfo.DeviceNameChanged += DeviceInfo_DeviceNameChanged;
                deviceInfo.DeviceOnlineStatusChanged += DeviceInfo_DeviceOnlineStatusChanged;
            }

        }

        /// <summary>
        /// Must run while ioMapVariableManager is still set, because it dereferences that field to
        /// detach the handler. It also clears deviceInfo once its handlers are removed.
        /// </summary>
        private void UnRegistryEvents()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged -= OnLanguageChanged;
            ioMapVariableManager.UsedVariableAddressChanged -= OnUsedVariableAddressChanged;
            if (deviceInfo != null)
            {
                deviceInfo.DeviceNameChanged -= DeviceInfo_DeviceNameChanged;
                deviceInfo.DeviceOnlineStatusChanged -= DeviceInfo_DeviceOnlineStatusChanged;
                deviceInfo = null;
            }
        }
        #endregion
        public virtual void Dispose()
        {
            // base.Dispose runs first, then the events are unhooked and the references dropped.
            // UnRegistryEvents has to come before ioMapVariableManager is set to null below.
            base.Dispose();
            UnRegistryEvents();
            this.ioMapView = null;
            this.ioMapVariableManager = null;
            this.ioMapAddressManager = null;
            this.ioMappingTreeNodeManager = null;
            ioMappingSaveLoad?.Dispose();
            ioMappingSaveLoad = null;
            ioMapMessage = null;
            this.globalVarManager = null;
            deviceInfo = null;
            // This is cleared through the property setter, so it goes through SetProperty like any
            // other assignment.
            SelectedIOMapItem = null;
        }
    }
}
