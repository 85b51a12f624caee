/*
 * Models a DeviceNet rack: the constructor passes the part number to VirtualRackRemote and then
 * sets the fieldbus type to DeviceNet, so this value replaces whatever the base constructor set.
 */
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// 设备网机架
    /// </summary>
    public class DeviceNetRack : VirtualRackRemote ,System.IDisposable
    {
        private bool disposedValue;

        public DeviceNetRack(string mainDevicePartNumberu):base(mainDevicePartNumberu)
        {
            this.FieldBusType = FieldbusType.DeviceNet;
        }

        /// <summary>
        /// The finalizer and the public Dispose both call this. The disposing flag is never read,
        /// so the first call runs base.Dispose and any later call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                    base.Dispose();
                disposedValue = true;
            }
        }

        ~DeviceNetRack()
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
