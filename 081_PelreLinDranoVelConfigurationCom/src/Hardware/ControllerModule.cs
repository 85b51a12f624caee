using System;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// A controller module built from a device description or as a dummy slot. Disposal goes to the
    /// base class once.
    /// </summary>
    public class ControllerModule : ControllerModuleBase, IDisposable
    {
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls
        public ControllerModule(DeviceDescription ddf)
            :base(ddf)
        {

        }

        public ControllerModule(DUMMY_MODULE_TYPE dummyType)
            : base(dummyType)
        {

        }
        /// <summary>
        /// The base is disposed on both paths, including from the finalizer, and the flag guards
        /// against repeated calls.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                base.Dispose();

                disposedValue = true;
            }
        }

        ~ControllerModule()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
