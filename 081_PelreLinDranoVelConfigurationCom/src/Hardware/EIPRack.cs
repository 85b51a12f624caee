/*
 * Models an EtherNet/IP rack. The base VirtualRackRemote constructor runs first with the part
 * number, and then the fieldbus type is set to EtherNetIP, overriding any earlier value.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// 以太网机架
    /// </summary>
    public class EIPRack : VirtualRackRemote, IDisposable
    {
        private bool disposedValue;

        public EIPRack(string mainDevicePartNumberu) : base(mainDevicePartNumberu)
        {
            this.FieldBusType = FieldbusType.EtherNetIP;
        }
        /// <summary>
        /// Both disposal paths end here. Whether or not disposing is true, disposedValue lets
        /// base.Dispose run only on the first call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                base.Dispose();
                disposedValue = true;
            }
        }

        ~EIPRack()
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
