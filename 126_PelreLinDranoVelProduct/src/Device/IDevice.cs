/*
 * Defines the device abstraction the command handlers act on: identity and naming, its tree node,
 * function nodes keyed by name, its communication channel, download and upload items, and status
 * flags. Online, Offline and the Start download and upload methods are what the Online, Offline,
 * Download and Upload command handlers call. Device state moves in and out either as XElement
 * (Clone, Recover, the specific-data pair, AppendDeviceXml, LoadDeviceXml) or as Project_Device
 * objects (Load, GetLatestProjectDevice). Closing uses GetCheckItemsBeforeClose, then
 * ExecuteCheckItemsBeforeClose with one bool for each item.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.UpDownloadInfo;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.Device
{
    /// <summary>
    /// Signature shared by DataChanged and ConfigureChanged: handlers receive the raising device as
    /// a typed IDevice plus its event arguments.
    /// </summary>
    public delegate void DeviceEventHandler(IDevice Device, DeviceEventArgs args);

    public interface IDevice : IDeviceFeatureToggle
    {
        string Name { get; set; }
        object ID { get; }
        string Type { get; }
        string ProductSerialNumber { get; set; }
        DeviceTreeNode DeviceTreeNode { get; }
        /// <summary>
        /// Function tool nodes keyed by string and read-only to callers; each value is an
        /// IToolNode.
        /// </summary>
        IReadOnlyDictionary<string, IToolNode> FunctionNode { get; }
        IDeviceCommunication Communication { get; }
        DownloadItem DownloadItem { get; set; }
        UploadItem UploadItem { get; set; }
        IFileInfo File { get; }
        IDeviceDescription DeviceDescription { get; }
        IFindReplace FindReplace { get; }
        IBatchReplaceRegister BatchReplaceRegister { get; }
        IUpDownloadInfo UpDownloadInfo { get; }
        /// <summary>
        /// A delegate rather than a string, so each invocation computes the directory at call time
        /// instead of returning a value fixed when it was set.
        /// </summary>
        Func<string> ProjectDirectory { get; set; }
        bool IsDeviceNameBeenChecked { get; set; }
        DeviceStatus DeviceStatus { get; }
        bool HasDeviceError { get; }
        bool HasDeviceWarning { get; }
        bool IsOnLine { get; }
        bool IsConnected { get; }
        bool IsFinishedExecutionBeforClose { get; }
        bool CanDoHeavyCommunication { get; }

        event DeviceEventHandler DataChanged;
        event DeviceEventHandler ConfigureChanged;

        /// <summary>
        /// Unlike the two events above, uses the standard EventHandler signature, so handlers get
        /// an untyped sender object instead of an IDevice.
        /// </summary>
        event EventHandler RunDevicePaste;

        void Online();
        void Offline();
        void StartDownloadToDevice();
        void StopDownloadToDevice();
        void StartUploadFromDevice();
        void StopUploadFromDevice();
        void InitialUploadItem();
        void InitialDownloadItem();

        XElement Clone();
        XElement CloneSpecificData();
        void Recover(XElement data);
        void RecoverSpecificData(XElement data);
        List<PelreLin.DranoVel.Product.Device.ICheckItem> GetCheckItemsBeforeClose();
        void ExecuteCheckItemsBeforeClose(Dictionary<PelreLin.DranoVel.Product.Device.ICheckItem, bool> checkItemDict);

        void RefreshDownloadItemSelStatus();
        /// <summary>
        /// The nullable bool is passed by ref, so the caller's tri-state value (true, false or
        /// null) can be read and replaced for the item at path alongside the bool result.
        /// </summary>
        bool GetDownloadItemSelStatus(string path, ref bool? status);

        void ShowMigrateReport(XElement data, string OriDevName, Dictionary<string, string> POUName2TaskNameMap, List<string> DeletedSyvoNiaFBName);
        /// <summary>
        /// Two Load overloads, one from a file path string and one from a Project_Device;
        /// GetLatestProjectDevice returns the second form.
        /// </summary>
        void Load(string fullPath);
        void Load(Project_Device device);
        void AppendDeviceXml(XElement source);
        void LoadDeviceXml(XElement source);
        Project_Device GetLatestProjectDevice();
        /// <summary>
        /// Sequence of named tuples; each element pairs a device string with a path string, read as
        /// item.device and item.path.
        /// </summary>
        IEnumerable<(string device, string path)> GetAllEsiInstallPath();
    }

    /// <summary>
    /// Members every IDevice carries through inheritance: EtherNet/IP NS and MS LED states, its
    /// communication ports, a backup/restore switch and a station number kept as a string.
    /// </summary>
    public interface IDeviceFeatureToggle
    {
        EIPNSLedStatus EIPNSLedStatus { get; }
        EIPMSLedStatus EIPMSLedStatus { get; }
        IDeviceCommunicationPorts DeviceCommunicationPort { get; }
        bool EnableBackupRestore { get; }
        string ParameterSettingStationNumber { get; }
    }
}
