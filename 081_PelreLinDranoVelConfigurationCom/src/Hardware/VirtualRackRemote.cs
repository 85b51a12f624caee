/*
 * Builds a rack of type VIRTUAL_REMOTE from a main device part number, with both base flags false.
 * Disposing it runs the base Dispose once.
 */
using System;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class VirtualRackRemote : VirtualRackBase, IDisposable
    {
        private bool disposedValue = false;

        public VirtualRackRemote(string MainDevicePartNumber)
            : base(MainDevicePartNumber, false, false, EnumRackType.VIRTUAL_REMOTE)
        {

        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue turns repeat calls, from Dispose or the finalizer, into no-ops.
            // base.Dispose runs regardless of the disposing flag.
            if (!disposedValue)
            {
                base.Dispose();
                disposedValue = true;
            }
        }

        ~VirtualRackRemote()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
