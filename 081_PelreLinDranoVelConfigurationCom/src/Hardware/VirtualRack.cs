/*
 * A main virtual rack that passes its part number and icon flags to the base rack with type
 * VIRTUAL_MAIN, and forwards disposal to the base once.
 */
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using System;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class VirtualRack : VirtualRackBase, IDisposable
    {
        /// <summary>
        /// Same as the three-argument constructor with the power module icon flag set to true.
        /// </summary>
        public VirtualRack(string MainDevicePartNumber, bool isExistLeftModuleIcon)
            : base(MainDevicePartNumber, true, isExistLeftModuleIcon, EnumRackType.VIRTUAL_MAIN)
        {
        }

        public VirtualRack(string MainDevicePartNumber, bool isExistPowerModuleIcon, bool isExistLeftModuleIcon)
            : base(MainDevicePartNumber, isExistPowerModuleIcon, isExistLeftModuleIcon, EnumRackType.VIRTUAL_MAIN)
        {
        }

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘呼叫

        /// <summary>
        /// Guarded by disposedValue, so base.Dispose runs only on the first call, whether it comes
        /// from Dispose or the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                base.Dispose();

                disposedValue = true;
            }
        }

        ~VirtualRack()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入以上 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }
}
