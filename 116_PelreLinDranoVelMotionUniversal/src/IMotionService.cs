/*
 * Declares the contract for a device-bound motion service: state flags and a tree node, transfers
 * to and from a drive, loading and saving configuration as bytes or a file, and validation. Each
 * transfer comes in a synchronous form and a Task-returning form, and can optionally take device
 * information and a progress callback. The generic interface extends the base one with item
 * creation and copying, so callers that only transfer, persist or validate can hold the
 * non-generic type.
 */
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Motion.Universal
{
    public interface IMotionService
    {
        /// <summary>
        /// 可以增加Axis or Encoder or ECam or GCam
        /// </summary>
        bool CanAdd { get; }

        DeviceBase Device { get; }

        /// <summary>
        /// Reports connection state, but the interface does not tie the transfer methods to it, so
        /// callers decide whether to check it before downloading or uploading.
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        /// 是否支持motion
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// 作为顶层节点加入project explorer中的treeview中，作为所有axis，ecam，gcam的父节点。
        /// </summary>
        ITreeNodeItem MainNode { get; }

        /// <summary>
        /// 下载axis，ecam，gcam到指定的驱动器
        /// </summary>
        void Download(string id, string password, CancellationToken cancellationToken = default);
        /// <summary>
        /// These overloads differ only in whether a progress callback and a DeviceInfomation are
        /// passed. The token defaults to CancellationToken.None, so a call that omits it cannot be
        /// cancelled.
        /// </summary>
        void Download(string id, string password, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default);
        void Download(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default);
        void Download(string id, string password, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default);

        /// <summary>
        /// The async forms take a ReportProgressAsyncDelegate rather than a ReportProgressDelegate,
        /// so a callback written for the synchronous overloads cannot be passed here directly.
        /// </summary>
        Task DownloadAsync(string id, string password, CancellationToken cancellationToken = default);
        Task DownloadAsync(string id, string password, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default);
        Task DownloadAsync(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default);
        Task DownloadAsync(string id, string password, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default);

        /// <summary>
        /// Load accepts either raw bytes or a path, matching the two Save forms below: Save()
        /// returns the bytes, while Save(string) takes a path and returns nothing.
        /// </summary>
        void Load(byte[] data);
        void Load(string filePath);

        byte[] Save();
        void Save(string filePath);

        /// <summary>
        /// 上传axis，ecam，gcam到指定的驱动器
        /// </summary>
        void Upload(string id, string password, CancellationToken cancellationToken = default);
        /// <summary>
        /// Upload mirrors the Download overload set: the same optional device information, the same
        /// callback split between sync and async forms, and the same default token.
        /// </summary>
        void Upload(string id, string password, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default);
        void Upload(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default);
        void Upload(string id, string password, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default);

        Task UploadAsync(string id, string password, CancellationToken cancellationToken = default);
        Task UploadAsync(string id, string password, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default);
        Task UploadAsync(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default);
        Task UploadAsync(string id, string password, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default);

        /// <summary>
        /// Validate and ValidateAsync take no input, so they work on the service's current state;
        /// only the async form accepts a cancellation token.
        /// </summary>
        void Validate();

        Task ValidateAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// TItem must implement IMotionItem&lt;TValue&gt;, which ties the item type to the value type
    /// that Create(TValue) accepts.
    /// </summary>
    public interface IMotionService<TItem, TValue> : IMotionService where TItem : IMotionItem<TValue>
    {
        /// <summary>
        /// 从source axis以深拷贝形式，创建新的axis，注意：source axis的DeviceNumber为当前driver的DeviceNumber
        /// 返回的新axis的Name同source
        /// 返回的新axis的DeviceNumber为当前driver的DeviceNumber，同为当前driver的axis中，是最小可用的DeviceNumber
        /// 返回的新axis的MotionNumber同上
        /// 返回的新axis的NodeID同上
        /// 返回的新axis的ShareAxisOwnerName等为none
        /// </summary>
        TItem CopyFrom(string source);
        /// <summary>
        /// 从source axis以深拷贝形式，创建新的axis，注意：source axis的DeviceNumber为当前driver的DeviceNumber
        /// 返回的新axis的Name同source
        /// 返回的新axis的DeviceNumber为当前driver的DeviceNumber，同为当前driver的axis中，是最小可用的DeviceNumber
        /// 返回的新axis的MotionNumber同上
        /// 返回的新axis的NodeID同上
        /// 返回的新axis的ShareAxisOwnerName等为none
        /// </summary>
        TItem CopyFrom(TItem source);
        /// <summary>
        /// 从driver上的axis列表中，创建新的axis，新axis的name同driver上axis建立规则，例如axis，encoder，decoder，ecam，gcam
        /// 返回的新axis的DeviceNumber为当前driver的DeviceNumber，同为当前driver的axis中，是最小可用的DeviceNumber
        /// 返回的新axis的MotionNumber同上
        /// 返回的新axis的NodeID同上
        /// 返回的新axis的ShareAxisOwnerName等为none
        /// </summary>
        TItem Create();
        /// <summary>
        /// 从driver上的axis列表中，创建新的axis，新axis的name同driver上axis建立规则，例如axis，encoder，decoder，ecam，gcam
        /// 返回的新axis的DeviceNumber为当前driver的DeviceNumber，同为当前driver的axis中，是最小可用的DeviceNumber
        /// 返回的新axis的MotionNumber同上
        /// 返回的新axis的NodeID同上
        /// 返回的新axis的ShareAxisOwnerName等为none
        /// 返回的新axis的Value为value，注意：是引用
        /// </summary>
        /// <returns>TItem</returns>
        TItem Create(TValue value);
    }
}
