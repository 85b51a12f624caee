/*
 * Holds one cam entry: a two-byte ID plus a private copy of its byte code and that copy's length.
 * SetEcamItemCommData sets all three together. Dispose, also run by the finalizer, only drops the
 * buffer and leaves the ID and size as they were.
 */
using System;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    public class CommEcamItem : IDisposable
    {
        public CommEcamItem()
        {
            byteEcamID_0 = 0;
            byteEcamID_1 = 0;
            ECamCommData = null;
            EcamItemByteCodeSize = 0;
        }
        public void SetEcamItemCommData(byte EcamID_0, byte EcamID_1, ref byte[] ByteCode)
        {
            this.byteEcamID_0 = EcamID_0;
            this.byteEcamID_1 = EcamID_1;
            this.ECamCommData = null;
            // The array is copied so later changes to the caller's ByteCode do not reach this
            // item. A null ByteCode throws here, after the IDs are already replaced and the old
            // buffer dropped.
            this.ECamCommData = new byte[ByteCode.Length];
            System.Array.Copy(ByteCode, 0, this.ECamCommData, 0, ByteCode.Length);
            this.EcamItemByteCodeSize = ByteCode.Length;
        }
        // Cam ID, 2 Bytes
        public byte byteEcamID_0 { get; set; }
        public byte byteEcamID_1 { get; set; }
        public byte[] ECamCommData;
        // CAM ByteCode的Size, unit: byte
        public int EcamItemByteCodeSize { get; set; }

        ~CommEcamItem()
        {
            Dispose();
        }

        public void Dispose()
        {
            // EcamItemByteCodeSize keeps its old value, so it no longer matches a buffer after
            // this call.
            ECamCommData = null;
        }
    }
}
