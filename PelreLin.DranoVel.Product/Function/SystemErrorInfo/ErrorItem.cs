using System;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// One row of a device's error log: the code and its name, where it happened (back plane, slot,
    /// module) and when, and the program step that raised it.
    /// </summary>
    public class ErrorItem : NotifyPropertyChangedModel, IDisposable
    {
        public ErrorItem(string errorCode, string errorName)
        {
            ErrorCode = errorCode;
            ErrorName = errorName;
        }

        public string ErrorCode { get; set; }

        public string ErrorName { get; set; }

        public string BackPlaneNum { get; set; }

        public string SlotNum { get; set; }

        public string DeviceID { get; set; }

        public string ErrorTime { get; set; }

        public int ErrorStep { get; set; }

        public void Dispose()
        {
            DetachPropertyChanged();
        }
    }
}
