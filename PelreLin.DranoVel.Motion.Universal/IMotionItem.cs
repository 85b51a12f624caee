using System;
using System.Windows;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Designer.Application.Package.Axis;
using PelreLin.Designer.Application.Package.ECam;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Threading;

namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>
    /// One axis or cam of a device's motion setup: its value and the document panel that shows it.
    /// </summary>
    public interface IMotionItem<TValue> : IDisposable
    {
        TValue Value { get; }

        bool IsDisposed { get; }

        /// <summary>
        /// The panel's view model (its title, opened and closed state).
        /// </summary>
        LayoutPanelViewModel ViewModel { get; }

        /// <summary>
        /// The panel's content: the host of the item's WinForms page.
        /// </summary>
        FrameworkElement View { get; }

        /// <summary>
        /// False when the item has no property dialog or may not open it now.
        /// </summary>
        bool OpenPropertyDialog();
    }

    public interface IAxisItem : IMotionItem<IAxisSetting>
    {
    }

    public interface IECamItem : IMotionItem<IECamData>
    {
        /// <summary>
        /// The global variable that names the cam in programs; null without a variable table.
        /// </summary>
        Variable Variable { get; }
    }

    /// <summary>
    /// The axes of a device, kept by the axis package of its series.
    /// </summary>
    public interface IAxisService : IMotionService<IAxisItem, IAxisSetting>, IDisposable
    {
        DevicePackageAxis Package { get; }

        /// <summary>
        /// Whether the controller holds the axes as they are here (its axis data checksum).
        /// </summary>
        bool IsSynchronized(int checksum);
    }

    /// <summary>
    /// The electronic cams of a device, kept by the cam package of its series.
    /// </summary>
    public interface IECamService : IMotionService<IECamItem, IECamData>, IDisposable
    {
        DevicePackageECam Package { get; }

        /// <summary>
        /// Whether the controller holds the cams as they are here.
        /// </summary>
        bool IsSynchronized(CancellationToken cancellationToken = default);
    }
}
