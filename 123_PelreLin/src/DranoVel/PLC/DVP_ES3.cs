/*
 * Describes the DVP-ES3 controller model. It derives from DVP, so it shares that class's find and
 * replace support, and it adds axis and electronic cam motion services. Both constructors call
 * Initialize after the base constructor, which creates the two services from the device's
 * communication manager, the programming project's global variable data and the tree view manager.
 * Only services that report IsSupported add their main node to the motion tree or have their
 * configuration loaded and saved, each under the device path plus its own suffix. Dispose runs
 * only once, disposing the base first and then both services.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Linq;

namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// 裝置: DVP-ES3
    /// </summary>
    public class DVP_ES3 : DVP, IAxisDevice, IECamDevice
    {
        /// <summary>
        /// Set at the start of Dispose, so a repeated call returns early.
        /// </summary>
        private bool _isDisposed;

        public IAxisService AxisService { get; private set; }

        public IECamService ECamService { get; private set; }

        public override PlcDeviceTypeCode DeviceTypeCode { get { return PlcDeviceTypeCode.DVP_ES3; } }

        /// <summary>
        /// 模組參數儲存與匯入
        /// </summary>
        public const bool IsModuleParameterUploadDownloadEnabled = false;

        public DVP_ES3()
            : base()
        {
            Initialize();
        }

        public DVP_ES3(PlcDdf ddf)
            : base(ddf)
        {
            Initialize();
        }

        /// <summary>
        /// 釋放資源
        /// </summary>
        public override void Dispose()
        {
            if (this._isDisposed)
            {
                return;
            }

            this._isDisposed = true;
            base.Dispose();

            // The services are disposed after the base class and then cleared. AxisService and
            // ECamService are null once the device has been disposed.
            this.AxisService.Dispose();
            this.AxisService = null;

            this.ECamService.Dispose();
            this.ECamService = null;
        }

        /// <summary>
        /// Builds the base motion node first, then appends the axis node and the cam node to it, in
        /// that order.
        /// </summary>
        protected override ITreeNodeItem AppendMotionNode(ITreeNodeItem baseNode)
        {
            return AppendMotionNode(
                base.AppendMotionNode(baseNode),
                this.AxisService,
                this.ECamService);
        }

        /// <summary>
        /// 若設定有變更，於複製動作時呼叫
        /// </summary>
        /// <param name="fullPath"></param>
        protected override void LoadMotionConfiguration(string fullPath)
        {
            base.LoadMotionConfiguration(fullPath);
            // For a device path "Plc1", a supported axis service loads "Plc1.axis" and a supported
            // cam service loads "Plc1.ecam", after the base configuration has loaded.
            LoadMotionConfiguration(
                fullPath,
                (this.AxisService, ".axis"),
                (this.ECamService, ".ecam"));
        }

        /// <summary>
        /// 若設定有變更，於複製動作時儲存
        /// </summary>
        /// <param name="fullPath"></param>
        protected override void SaveMotionConfiguration(string fullPath)
        {
            base.SaveMotionConfiguration(fullPath);
            // Each supported service is validated before it saves, in the same order and with the
            // same suffixes as loading.
            SaveMotionConfiguration(
                fullPath,
                (this.AxisService, ".axis"),
                (this.ECamService, ".ecam"));
        }

        /// <summary>
        /// 加入自訂的系統DUT到DutManager中
        /// </summary>
        /// <param name="dutManager"></param>
        protected override void AddSystemDut(DutManager dutManager)
        {
            // Only calls the base class; this model adds no DUTs of its own.
            base.AddSystemDut(dutManager);
        }

        private ITreeNodeItem AppendMotionNode(ITreeNodeItem node, params IMotionService[] motionServices)
        {
            // Unsupported services add nothing. The node passed in is returned, now holding any
            // children that were added.
            foreach (ITreeNodeItem item in motionServices.Where(y => y.IsSupported).Select(y => y.MainNode))
            {
                node.Nodes.Add(item);
            }

            return node;
        }

        private void Initialize()
        {
            // Resolved from the Caliburn.Micro IoC container, so the tree view manager must be
            // registered before a device is constructed.
            var treeViewManager = IoC.Get<ITreeViewManager>();
            var programInfo = this.ProgrammingProjectFunction.ProgrammingProject;
            // The as casts give null when the communication manager lacks the interface, and the
            // service then receives that null.
            this.AxisService = new AxisService(
                this,
                this.CommunicationProcessMgr as IAxisProcessManager,
                treeViewManager);
            this.ECamService = new ECamService(
                this,
                this.CommunicationProcessMgr as IECamProcessManager,
                programInfo.GlobalVarManager.GlobalVarWorkSheetList,
                programInfo.GlobalVarManager,
                programInfo.VarSubCmtManager,
                treeViewManager);
        }

        private void LoadMotionConfiguration(string fullPath, params (IMotionService service, string suffix)[] items)
        {
            foreach ((IMotionService service, string suffix) in items.Where(y => y.service.IsSupported))
            {
                service.Load(fullPath + suffix);
            }
        }

        private void SaveMotionConfiguration(string fullPath, params (IMotionService service, string suffix)[] items)
        {
            foreach ((IMotionService service, string suffix) in items.Where(y => y.service.IsSupported))
            {
                service.Validate();
                service.Save(fullPath + suffix);
            }
        }
    }
}
