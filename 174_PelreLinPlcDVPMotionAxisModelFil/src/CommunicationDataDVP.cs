/*
 * Packs the DVP axis pool into one binary block and rebuilds the pool from such a block. Create
 * fills a 64-byte header, then one fixed-size record per axis: a 32-byte UTF-8 name followed by
 * the bytes that ParamCodec produces for that axis. Multi-byte header fields have their
 * BitConverter byte order reversed, so on a little-endian host they are stored most significant
 * byte first. The header carries a CRC16 over its first 58 bytes and a CRC32 over the data zone.
 * Restore checks sizes and both checksums before it clears the pool and decodes the records in the
 * same layout.
 */
using System;
using System.Linq;
using System.Text;
using SolsaVel.Common.Utility.IO;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Common.Utils;
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using SolsaVel.Define;
using SolsaVel.Common.Utility.Extension;

namespace PelreLin.Plc.DVP.Motion.Axis.Model.FileManager
{
    /// <summary>
    /// Converts between the manager's axes and the binary block, with the manager as both source
    /// and target.
    /// </summary>
    internal class CommunicationDataDVP
    {
        /// <summary>
        /// Supplies the axes, the description loader and the new-axis factory for both directions.
        /// </summary>
        private AxisPoolManagerDVP _Manager;

        /// <summary>
        /// Record size per axis: 32 name bytes plus 128 parameter bytes.
        /// </summary>
        private static int ONE_AXIS_BUFFERSIZE = 160;    //name 32 + 參數區

        /// <summary>
        /// Byte offsets of the header fields. GetHashCode on these members yields their integer
        /// value, which the code uses as the offset.
        /// </summary>
        enum CommDataHeader
        {
            Axis_Count = 0,
            Axis_DDFVersion = 2,
            Axis_DataZonBegin = 10,
            Axis_DataZonSize = 12,
            Axis_Reserve = 16,
            Axis_HeaderCheckSum = 58,
            Axis_CheckSum = 60,
            Axis_Data_Begin=64
        }

        internal CommunicationDataDVP(AxisPoolManagerDVP manager)
        {
            _Manager = manager;
        }

        /// <summary>
        /// dataChecksum returns the same CRC32 that is written at offset 60. The fields are written
        /// in an order that matters: both checksums come last, because the header CRC covers the
        /// count, version, pointer and size, and the data CRC covers the finished records.
        /// </summary>
        public byte[] Create(out UInt32 dataChecksum)
        {
            AxisPoolManagerDVP mgr = _Manager;
            AxisDescriptionLoaderPlc loaderplc = mgr.DescriptionLoader as AxisDescriptionLoaderPlc;



            // Example: 3 axes give 64 + 3 * 160 = 544 bytes, all zero at first, so unused name and
            // reserve bytes stay zero.
            byte[] buffer = new byte[CommDataHeader.Axis_Data_Begin.GetHashCode() + mgr.GetAxes().Count() * ONE_AXIS_BUFFERSIZE];
            byte[] byteControl = null;

            //headerData:
            //0~1 : Index, UInt16
            //2~9 : DDF_Version, 8 bytes String
            //10~11 : Current index of DataZone, Int16
            //12~15 : Data count with bytes, Int32
            //16~57 : Reserve
            //58~59 : Check sum of header data, UInt16
            //60~63 : Check sum of data zone, UInt32

            // index
            byteControl = BitConverter.GetBytes((UInt16)mgr.GetAxes().Count()).Reverse().ToArray();
            // Header offset 0 holds the axis count, which Restore reads back as the number of
            // records.
            Buffer.BlockCopy(byteControl, 0, buffer, 0, byteControl.Length);

            // ddf version
            string DDF_Version = loaderplc.GetDdfVersion();
            // The version string is copied as ASCII at offset 2, with no length padding applied
            // here.
            byteControl = Encoding.ASCII.GetBytes(DDF_Version);
            Buffer.BlockCopy(byteControl, 0, buffer, CommDataHeader.Axis_DDFVersion.GetHashCode(), byteControl.Length);

            // parameters
            int indexHeader = CommDataHeader.Axis_Data_Begin.GetHashCode();
            // The k-th axis (counting from 0) occupies bytes 64 + k*160 up to 64 + (k+1)*160.
            if (mgr.GetAxes().Count() > 0)
            {
                foreach (IAxisSetting axis in mgr.GetAxes())
                {
                    //  AXIS_NAME 32 char
                    byteControl = axis.IdentifierName.RString.ConvertToUtf8Bytes(32);
                    // ConvertToUtf8Bytes(32) produces the fixed 32-byte name slot that Restore
                    // reads back and trims of trailing NULs.
                    Buffer.BlockCopy(byteControl, 0, buffer, indexHeader, byteControl.Length);

                    // ParamCodec serialises this axis's parameter items, and the result lands
                    // right after the name slot.
                    byteControl = new ParamCodec(mgr.DescriptionLoader as AxisDescriptionLoader, (axis as AxisSetting).ParameterItemsMgr).CreateCommunicationDataFromObject();
                    Buffer.BlockCopy(byteControl, 0, buffer, indexHeader + 32, byteControl.Length);

                    indexHeader += ONE_AXIS_BUFFERSIZE;
                }
            }
            //DataZone的起始點
            UInt16 pointDataZone = (UInt16)CommDataHeader.Axis_Data_Begin.GetHashCode();
            byteControl = BitConverter.GetBytes(pointDataZone).Reverse().ToArray();
            Buffer.BlockCopy(byteControl, 0, buffer, CommDataHeader.Axis_DataZonBegin.GetHashCode(), byteControl.Length);

            // data size
            int sizeData = mgr.GetAxes().Count() * ONE_AXIS_BUFFERSIZE;
            // Example: 3 axes make sizeData = 480, and these four bytes are stored big-endian at
            // offset 12.
            byteControl = BitConverter.GetBytes(sizeData).Reverse().ToArray();
            Buffer.BlockCopy(byteControl, 0, buffer, CommDataHeader.Axis_DataZonSize.GetHashCode(), byteControl.Length);

            //header checksum
            byte[] byteControlCompute = new byte[CommDataHeader.Axis_HeaderCheckSum.GetHashCode()];
            // The CRC16 input is header bytes 0 to 57, so the checksum field itself and the data
            // checksum at 60 are left out.
            Buffer.BlockCopy(buffer, 0, byteControlCompute, 0, CommDataHeader.Axis_HeaderCheckSum.GetHashCode());
            byteControl = BitConverter.GetBytes(CheckSum.GetCrc16(byteControlCompute)).Reverse().ToArray();
            Buffer.BlockCopy(byteControl, 0, buffer, CommDataHeader.Axis_HeaderCheckSum.GetHashCode(), byteControl.Length);

            //data checksum
            byteControlCompute = new byte[sizeData];
            // The CRC32 covers exactly the per-axis records, from offset 64 for sizeData bytes.
            Buffer.BlockCopy(buffer, pointDataZone, byteControlCompute, 0, sizeData);
            dataChecksum = CheckSum.GetCrc32(byteControlCompute);
            byteControl = BitConverter.GetBytes(dataChecksum).Reverse().ToArray();
            Buffer.BlockCopy(byteControl, 0, buffer, CommDataHeader.Axis_CheckSum.GetHashCode(), byteControl.Length);

            return buffer;
        }

        /// <summary>
        /// Rebuilds the manager's axes from a block laid out as Create writes it. A null or empty
        /// block returns and leaves the pool untouched. Every validation throws before RemoveAxes,
        /// so a rejected block also keeps the existing axes.
        /// </summary>
        internal void Restore(Byte[] commData)
        {
            if ((commData == null) || (commData.Length == 0))
                return;

            // The block must hold at least the full 64-byte header before any field is read.
            if (commData.Length < CommDataHeader.Axis_Data_Begin.GetHashCode())
                throw new Exception("header size is not correct.");

            byte[] byteControl = new byte[4];
            byte[] byteControlCompute = new byte[2];
            int index = 0;

            //1.parse header
            Buffer.BlockCopy(commData, index, byteControlCompute, 0, byteControlCompute.Length);
            // Index holds the axis count from offset 0 and decides how many records are decoded.
            UInt16 Index = BitConverter.ToUInt16(byteControlCompute.Reverse().ToArray(), 0);

            byte[] DDF_Version = new byte[8];
            index = 2;
            Buffer.BlockCopy(commData, index, DDF_Version, 0, DDF_Version.Length);

            index = 10;
            Buffer.BlockCopy(commData, index, byteControlCompute, 0, byteControlCompute.Length);
            // The data-zone pointer is read from the block rather than assumed to be 64, and it is
            // used for the CRC32 range.
            UInt16 pointDataZone = BitConverter.ToUInt16(byteControlCompute.Reverse().ToArray(), 0);

            index = 12;
            Buffer.BlockCopy(commData, index, byteControl, 0, byteControl.Length);
            UInt32 sizeData = BitConverter.ToUInt32(byteControl.Reverse().ToArray(), 0);

            index = CommDataHeader.Axis_HeaderCheckSum.GetHashCode();
            Buffer.BlockCopy(commData, index, byteControlCompute, 0, byteControlCompute.Length);
            UInt16 HeaderCheckSum = BitConverter.ToUInt16(byteControlCompute.Reverse().ToArray(), 0);

            byte[] compute_Header = new byte[CommDataHeader.Axis_HeaderCheckSum.GetHashCode()];
            Buffer.BlockCopy(commData, 0, compute_Header, 0, CommDataHeader.Axis_HeaderCheckSum.GetHashCode());
            UInt16 computeHeaderChecksum = CheckSum.GetCrc16(compute_Header);
            if (!computeHeaderChecksum.Equals(HeaderCheckSum))
                throw new Exception("header checksum is not correct.");

            index = CommDataHeader.Axis_CheckSum.GetHashCode();
            Buffer.BlockCopy(commData, index, byteControl, 0, byteControl.Length);
            UInt32 DataCheckSum = BitConverter.ToUInt32(byteControl.Reverse().ToArray(), 0);

            // The check uses long arithmetic so that pointer plus size cannot overflow. Example:
            // pointer 64 and size 480 need at least 544 bytes.
            if ((long)pointDataZone + sizeData > commData.Length)
                throw new Exception("data size is not correct.");

            byte[] computeData = new byte[sizeData];
            Buffer.BlockCopy(commData, pointDataZone, computeData, 0, (int)sizeData);
            UInt32 computeDataChecksum = CheckSum.GetCrc32(computeData);
            if (!computeDataChecksum.Equals(DataCheckSum))
                throw new Exception("data checksum is not correct.");

            // Records are always parsed from offset 64. Example: a count of 3 needs 64 + 480 = 544
            // bytes, or the block is rejected before the pool is cleared.
            if (CommDataHeader.Axis_Data_Begin.GetHashCode() + (long)Index * ONE_AXIS_BUFFERSIZE > commData.Length)
                throw new Exception("axis count is not correct.");

            //2.parse data
            _Manager.RemoveAxes();

            int indexDataParser = CommDataHeader.Axis_Data_Begin.GetHashCode();
            int indexNewID = 0;

            // Each pass consumes one 160-byte record: the name slot first, then the parameter
            // bytes.
            for (UInt16 i = 0; i < Index; ++i)
            {
                // create a AxisSetting
                IAxisSetting newAxis = _Manager.CreateAxis();
                AxisSettingDVP newAxisDVP = newAxis as AxisSettingDVP;
                if (newAxisDVP == null)
                {
                    continue;
                }
                // The display ID comes from a counter of accepted axes, so IDs run 0, 1, 2 in
                // record order.
                newAxisDVP.Id.Value = _Manager.GetTreeNodeShowID(indexNewID);
                indexNewID++;

                byte[] axisName = new byte[32];
                Buffer.BlockCopy(commData, indexDataParser, axisName, 0, axisName.Length);
                // Names are decoded as UTF-8 and trailing NUL padding from the fixed slot is
                // removed.
                newAxisDVP.IdentifierName.RString = Encoding.UTF8.GetString(axisName).TrimEnd('\0');

                _Manager.AddAxis(newAxisDVP);

                byte[] axisDataArray = new byte[ONE_AXIS_BUFFERSIZE];
                // The parameter bytes that follow the name are copied to the front of a 160-byte
                // array, and the remaining tail stays zero.
                Array.Copy(commData, indexDataParser + axisName.Length, axisDataArray, 0, axisDataArray.Length - axisName.Length);
                // ParamCodec writes the decoded values into the new axis's parameter items. The
                // axis is already in the manager at this point.
                new ParamCodec(_Manager.DescriptionLoader as AxisDescriptionLoader, (newAxis as AxisSetting).ParameterItemsMgr).RestoreCommunicationDataToObject(axisDataArray);

                indexDataParser += ONE_AXIS_BUFFERSIZE;
            }

        }

    }
}
