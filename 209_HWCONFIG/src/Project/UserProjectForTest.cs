/*
 * Wraps one private UserProjectImpl and forwards each call to it: loading a .hwc project, looking
 * up communication, purchasing-list and station-tag components by station and node Guid, and
 * listing modules in use. Setting or resetting the name and directory also raises an event
 * carrying the resulting root directory.
 */
using System;
using System.Collections.Generic;

using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.Station;

namespace HWCONFIG.Project
{
    /// <summary>
    /// 目前僅供 Unit Test 測試使用
    /// </summary>
    public sealed class UserProjectForTest
    {
        public static readonly string LEGACY_PROJECT_FILE_SUFFIX = ".dlhw";
        public static readonly string LEGACY_PROJECT_AH_FILE_SUFFIX = ".hw";
        public static readonly string LEGACY_PROJECT_EIP_FILE_SUFFIX = ".eip";
        public static readonly string LEGACY_PROJECT_ECAT_FILE_SUFFIX = ".ecatproj";

        public static readonly string PROJECT_FILE_SUFFIX = ".hwc";

        /// <summary>
        /// Receives the root directory read back from the implementation after each name or
        /// directory change, not the argument passed in.
        /// </summary>
        public event Action<string> Notify_ChangeOutputMessageMonitorPath;

        private readonly UserProjectImpl Impl = new UserProjectImpl();

        public string Name => Impl.Name;
        public string RootDirectory => Impl.RootDirectory;

        public string Remarks => Impl.Remarks;

        public Version Version => Impl.Version;

        /// <summary>
        /// Views the same implementation through IUserProjectIo, so file loading goes through that
        /// interface's LoadHwc.
        /// </summary>
        private IUserProjectIo Io => Impl;

        #region 檔案 IO
        /// <summary>
        /// The result and the out file version come straight from the implementation; this wrapper
        /// adds no checks.
        /// </summary>
        public MyResult<Guid> LoadHwc(string hwcPath, IspSoftIniInfo ispSoftIniInfo, out string projectFileVersion)
            => Io.LoadHwc(hwcPath, ispSoftIniInfo, out projectFileVersion);
        #endregion 檔案 IO

        #region 存取元件

        public IHwCommunication GetHwCommunication(Guid stationId, Guid nodeId)
            => Impl.GetHwCommunication(stationId, nodeId);

        public IPurchasingList GetPurchasingList(Guid stationId)
            => Impl.GetPurchasingList(stationId);

        public IStationTag GetIStationTag(Guid stationId)
            => Impl.GetStationTag(stationId);

        #endregion 存取元件
        public void SetNameAndDirectory(string name, string rootDirectory)
        {
            Impl.SetNameAndDirectory(name, rootDirectory);
            // Raised only after the implementation has been updated, so RootDirectory already
            // holds the new value.
            RaiseNotify_ChangeOutputMessageMonitorPath(RootDirectory);
        }

        public void ResetNameAndDirectory()
        {
            Impl.ResetNameAndDirectory();
            RaiseNotify_ChangeOutputMessageMonitorPath(RootDirectory);
        }
        public IReadOnlyList<ModuleBase> GetModuleBaseListWhenModuleIsInUsed()
            => Impl.GetModuleBaseListWhenModuleIsInUsed();

        public IReadOnlyList<IDevice> GetUniqueListWhenModuleIsInUsed()
            => Impl.GetUniqueListWhenModuleIsInUsed();

        #region raise event

        /// <summary>
        /// With no subscribers, the null-conditional call does nothing and throws nothing.
        /// </summary>
        private void RaiseNotify_ChangeOutputMessageMonitorPath(string path)
            => Notify_ChangeOutputMessageMonitorPath?.Invoke(path);
        #endregion
    }
}
