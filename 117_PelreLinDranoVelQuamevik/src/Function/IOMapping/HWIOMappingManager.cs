/*
 * Creates the I/O mapping manager used for hardware configuration. The constructor passes the
 * device info, global variable manager, tree node manager, address manager and variable manager to
 * IOMappingMgrBase, then sets the mapping type to HardwareConfiguration. Disposal only records
 * that it has happened.
 */
using System;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Quamevik.Communication;
using PelreLin.DIAStudio.Quamevik.Function.IOMapping;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    public class HWIOMappingManager : IOMappingMgrBase
    {
        #region Constant
        public const string NODE_NAME = "HARDWARE_IOMAPPING";
        #endregion
        #region Constructor
        public HWIOMappingManager(
            IQuamevikDeviceInfo deviceInfo,
            GlobalVarManager globalVarManager,
            IModuleSetting hwModuleSettingMgr,
            IOMappingTreeNodeManager treeNodeMgr,
            IOMapAddressManager addressMgr,
            IOMapVariableManager varibleMgr)
            : base(deviceInfo, globalVarManager, treeNodeMgr, addressMgr, varibleMgr)
        {
            // This runs after the base constructor has finished, so from this point on the
            // instance reports HardwareConfiguration as its mapping type.
            this.IOMappingType = EtherCATComponentAdapter.IOMappingType.HardwareConfiguration;
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only sets the disposed flag. Once the flag is set, later calls do nothing, and the
        /// disposing argument is not read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that this object does not need finalization once Dispose has run.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
