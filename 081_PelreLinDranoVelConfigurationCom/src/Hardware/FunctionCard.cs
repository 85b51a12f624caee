/*
 * Builds a function card by passing its device description to FunctionCardBase. It adds only
 * disposal, where a flag lets the first Dispose call forward to the base Dispose.
 */
using System;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class FunctionCard : FunctionCardBase, IDisposable
    {
        private bool disposedValue;

        public FunctionCard(DeviceDescription ddf):base(ddf)
        {

        }
        /// <summary>
        /// Reached from both the public Dispose and the finalizer. The disposing value is not
        /// checked, so either path runs base.Dispose once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                base.Dispose();
                disposedValue = true;
            }
        }

        ~FunctionCard()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
        }
    }
}
