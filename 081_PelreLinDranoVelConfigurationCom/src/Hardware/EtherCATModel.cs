/*
 * Two remote rack types differ only in the fieldbus kind each sets on the VirtualRackRemote base
 * when constructed: EtherCAT or Modbus TCP. Each follows the dispose pattern. The public Dispose
 * and the finalizer both route through Dispose(bool). A flag makes the base cleanup run at most
 * once, whichever path reaches it first.
 */
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Windows;


namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class EtherCATRack : VirtualRackRemote, IDisposable
    {
        /// <summary>
        /// Set once cleanup has run, so any later call to Dispose(bool) does nothing.
        /// </summary>
        private bool disposedValue = false;

        public EtherCATRack(string mainDevicePartNumberu)
            : base(mainDevicePartNumberu)
        {
            // Fixed here, so every instance of this type reports EtherCAT.
            FieldBusType = FieldbusType.EtherCAT;
        }

       
        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // Sits outside the disposing check, so base cleanup also runs from the finalizer.
                base.Dispose();

                disposedValue = true;
            }
        }

         /// <summary>
         /// Dispose does not suppress finalization, so this still runs later; the flag keeps
         /// cleanup from repeating, and only the debug trace is new.
         /// </summary>
         ~EtherCATRack()
       {
           Dispose(false);
            string tempStr = "<HW: ~EtherCATRack Name: " + Name+ "> ";
            System.Diagnostics.Debug.WriteLine(tempStr);
       }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入上面的 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }

    public class ModBusTCPRack : VirtualRackRemote, IDisposable
    {
        private bool disposedValue = false;
        public ModBusTCPRack(string mainDevicePartNumberu)
            : base(mainDevicePartNumberu)
        {
            FieldBusType = FieldbusType.ModbusTcp;
        }
        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // As in the EtherCAT rack, this runs on both the explicit and the finalizer path.
                base.Dispose();

                disposedValue = true;
            }
        }

         ~ModBusTCPRack()
       {
           Dispose(false);
            string tempStr = "<HW: ~ModBusTCPRack Name: " + Name + "> ";
            System.Diagnostics.Debug.WriteLine(tempStr);
       }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入上面的 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }
}
