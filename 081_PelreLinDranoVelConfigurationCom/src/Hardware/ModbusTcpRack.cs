/*
 * A remote rack whose fieldbus type is set to Modbus TCP, with a dispose pattern that forwards
 * cleanup to the base rack at most once.
 */
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using System;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class ModbusTcpRack : VirtualRackRemote, IDisposable
    {
        public ModbusTcpRack(string mainDevicePartNumberu)
            : base(mainDevicePartNumberu)
        {
            FieldBusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType.ModbusTcp;
        }

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘呼叫

        /// <summary>
        /// The disposing flag is not consulted: both Dispose and the finalizer call base.Dispose,
        /// and once disposedValue is set, later calls, including the finalizer's, do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                base.Dispose();

                disposedValue = true;
            }
        }

        ~ModbusTcpRack()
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
