/*
 * Declares the FuncExe enum, numbered 0 to 7, and IVfdDeviceInfo, a read-only view of a VFD
 * device: its name, series code, firmware text and description, plus a name-change event.
 */
using System;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Vfd
{
    public enum FuncExe
    {
        OscilloscopeCapturing = 0,
        ParamterUploading = 1,
        ParamterDownloading = 2,
        ParamterMonitoring = 3,
        DeviceOnline = 4,
        DeviceInfoUpdating = 5,
        BuiltInPlcOnline = 6,
        BuiltInPlcInfoUpdating = 7
    }

    public interface IVfdDeviceInfo
    {
        string DeviceName { get; }
        Product.VfdSeriesIdCode SeriesIdCode { get; }
        string FirmwareVersionText { get; }

        IDeviceDescription DeviceDescription { get; }
        event EventHandler DeviceNameChanged;
    }
}
