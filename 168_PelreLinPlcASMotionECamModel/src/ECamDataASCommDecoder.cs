/*
 * Turns byte buffers read from the device back into an ECamDataAS: id, name, slave positions and
 * slave limits. Three methods share one loop. Each 4-byte slot becomes a control point, master
 * positions are spread evenly from 0 to 360, and every point but the last gets curve index 0. The
 * running minimum and maximum become the cam's slave limits. The methods differ only in where the
 * points start: at an address stored in a header, at twice FRStartPos, or at byte 0 with an early
 * stop at the buffer's end. Points are appended to the cam's ControlPointManager, which is then
 * asked to bring them into range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamDataASCommDecoder
    {
        private ECamDataAS _EcamData;

        public ECamDataASCommDecoder(ECamDataAS ecamData)
        {
            _EcamData = ecamData;
        }

        /// <summary>
        /// Restore plc upload communication datas to ECam data struct
        /// </summary>
        /// <param name="commData"></param>
        public void RestoreCommunicationDataToObject(byte[] commData)
        {
            var eCam = _EcamData;
            var properties = eCam.SuperManager.Properties as ECamProperties;
            var lengthBytes = new byte[2];
            var curveAddrBytes = new byte[4];

            // The header fields read below sit at bytes 4-5 (id), 6-37 (name), 38-41 (curve
            // address) and 42-45 (curve byte length); bytes 0-3 are not read.
            var offsetCount = 4;

            Buffer.BlockCopy(commData, offsetCount, lengthBytes, 0, lengthBytes.Length);
            // The bytes are reversed before BitConverter, so on a little-endian machine the field
            // is read as big-endian.
            eCam.Id.Value =
                BitConverter.ToUInt16(lengthBytes.Reverse().ToArray(), 0);


            var nameBtyes = new byte[32];
            Buffer.BlockCopy(commData, offsetCount + 2, nameBtyes, 0, nameBtyes.Length);

            // The name field is padded to 32 bytes with NULs, and trailing NULs are stripped.
            eCam.IdentifierName.RString = Encoding.UTF8.GetString(nameBtyes).TrimEnd('\0');


            offsetCount = 32 + 4 + 2;
            Buffer.BlockCopy(commData, offsetCount, curveAddrBytes, 0, curveAddrBytes.Length);
            var curveAddr=BitConverter.ToUInt32(curveAddrBytes.Reverse().ToArray(), 0);

            offsetCount = 32 + 4 + 2 + 4;
            Buffer.BlockCopy(commData, offsetCount, curveAddrBytes, 0, curveAddrBytes.Length);
            var pointCount = BitConverter.ToUInt32(curveAddrBytes.Reverse().ToArray(), 0);
            // The field holds a byte length, so dividing by 4 gives the point count. Example: 1444
            // gives 361 points and an increment of 360 / 360 = 1 degree.
            var pointCountReal = pointCount / 4;
            // With exactly one point the increment is infinite, but only the first master
            // position, 0, is ever used.
            var masterIncrement = 360.0 / (pointCountReal - 1);
            double masterPosition = 0;

            // From here curveAddr is taken as an absolute byte offset into commData.
            offsetCount = (int)curveAddr;

            var controlPoints = new List<ControlPoint>();

            var minPos = 0;
            var maxPos = 0;
            for (var i = 0; i < pointCountReal; i++)
            {
                var pos = offsetCount + i * 4;
                Buffer.BlockCopy(commData, pos, curveAddrBytes, 0, curveAddrBytes.Length);
                // Slave values are read without reversal, so they are in machine byte order,
                // unlike the header fields.
                var slavePosition = BitConverter.ToInt32(curveAddrBytes, 0);

                var controlPoint = new ControlPoint(0, 0)
                {
                    MasterPosition = masterPosition,
                    SlavePosition = slavePosition
                };
                if (i != pointCountReal - 1)
                {
                    // Index 0 is the first curve added in ECamPropertiesAS, the default
                    // polynomial; the last point gets no curve.
                    controlPoint.CurveInfo = properties.Curves.GetCurveByIndex(0);
                }
                controlPoints.Add(controlPoint);
                masterPosition += masterIncrement;

                // The first point seeds both min and max.
                if (i == 0)
                {
                    minPos = slavePosition;
                    maxPos = slavePosition;
                    continue;
                }

                if (slavePosition < minPos)
                {
                    minPos = slavePosition;
                }
                else if (slavePosition > maxPos)
                {
                    maxPos = slavePosition;
                }

                // Only at the last point, and only if every value was equal, is the range widened
                // by one so that min and max differ. Example: all points at 500 gives 500 and 501;
                // at int.MaxValue the minimum is lowered instead, so nothing overflows.
                if (i != pointCountReal - 1 || minPos != maxPos) continue;
                if (minPos == int.MaxValue)
                {
                    minPos--;
                }
                else
                {
                    maxPos++;
                }
            }

            eCam.MaxSlavePosition = maxPos;
            eCam.MinSlavePosition = minPos;

                       
            // Points are appended rather than replacing what the manager holds.
            eCam.ControlPointManager.AddControlPointRange(controlPoints);
            // Runs after the slave limits are set above, so it works against the decoded range.
            eCam.ControlPointManager.MakeAllControlPointInRange();

        }


        /// <summary>
        /// Reads points from a buffer holding a whole FR area, starting at the position given by
        /// the cam's transfer configuration.
        /// </summary>
        public void RestoreFRCommunicationDataToObject(byte[] commData)
        {
            var eCam = _EcamData;
            var properties = eCam.SuperManager.Properties as ECamProperties;
            var curveAddrBytes = new byte[4];

            var startIndex = _EcamData.TransferConfig.FRStartPos;

            // FR positions are treated as 2-byte words, so halving the inclusive span gives 4-byte
            // points. Example: start 0 and end 721 give 722 / 2 = 361 points.
            var eventCount = (_EcamData.TransferConfig.FREndPos - startIndex + 1) / 2;
            var masterIncrement = 360.0 / (eventCount - 1);
            double masterPosition = 0;

            // A word index is doubled into a byte offset; start 100 begins reading at byte 200.
            var offsetCount = (int)startIndex * 2;

            var controlPoints = new List<ControlPoint>();

            var minPos = 0;
            var maxPos = 0;
            for (var i = 0; i < eventCount; i++)
            {
                var pos = offsetCount + i * 4;
                Buffer.BlockCopy(commData, pos, curveAddrBytes, 0, curveAddrBytes.Length);
                var slavePosition = BitConverter.ToInt32(curveAddrBytes, 0);

                var controlPoint = new ControlPoint(0, 0)
                {
                    MasterPosition = masterPosition,
                    SlavePosition = slavePosition
                };
                if (i != eventCount - 1)
                {
                    controlPoint.CurveInfo = properties.Curves.GetCurveByIndex(0);
                }
                controlPoints.Add(controlPoint);
                masterPosition += masterIncrement;

                if (i == 0)
                {
                    minPos = slavePosition;
                    maxPos = slavePosition;
                    continue;
                }

                if (slavePosition < minPos)
                {
                    minPos = slavePosition;
                }
                else if (slavePosition > maxPos)
                {
                    maxPos = slavePosition;
                }

                if (i != eventCount - 1 || minPos != maxPos) continue;
                if (minPos == int.MaxValue)
                {
                    minPos--;
                }
                else
                {
                    maxPos++;
                }
            }

            eCam.MaxSlavePosition = maxPos;
            eCam.MinSlavePosition = minPos;
       
            eCam.ControlPointManager.AddControlPointRange(controlPoints);
            eCam.ControlPointManager.MakeAllControlPointInRange();
        }

        /// <summary>
        /// Same decoding as above, but the buffer holds only the FR area, starting at byte 0, and
        /// may be shorter than the configured range.
        /// </summary>
        public void RestoreFRCommunicationDataToCam(byte[] commData)
        {
            var eCam = _EcamData;
            var properties = eCam.SuperManager.Properties as ECamProperties;
            var curveAddrBytes = new byte[4];

            var startIndex = _EcamData.TransferConfig.FRStartPos;

            var eventCount = (_EcamData.TransferConfig.FREndPos - startIndex + 1) / 2;
            var masterIncrement = 360.0 / (eventCount - 1);
            double masterPosition = 0;

            var offsetCount = 0;

            var controlPoints = new List<ControlPoint>();

            var minPos = 0;
            var maxPos = 0;

            for (var i = 0; i < eventCount; i++)
            {
                var pos = offsetCount + i * 4;
                // Stops at the last complete 4-byte slot instead of reading past the buffer.
                if (pos + 4 > commData.Length)
                { 
                    break;
                }

                Buffer.BlockCopy(commData, pos, curveAddrBytes, 0, curveAddrBytes.Length);
                var slavePosition = BitConverter.ToInt32(curveAddrBytes, 0);

                var controlPoint = new ControlPoint(0, 0)
                {
                    MasterPosition = masterPosition,
                    SlavePosition = slavePosition
                };
                if (i != eventCount - 1)
                {
                    controlPoint.CurveInfo = properties.Curves.GetCurveByIndex(0);
                }
                controlPoints.Add(controlPoint);
                masterPosition += masterIncrement;

                if (i == 0)
                {
                    minPos = slavePosition;
                    maxPos = slavePosition;
                    continue;
                }

                if (slavePosition < minPos)
                {
                    minPos = slavePosition;
                }
                else if (slavePosition > maxPos)
                {
                    maxPos = slavePosition;
                }

                // This widening is tested only when the loop reaches the configured last index, so
                // a buffer cut short never reaches it.
                if (i != eventCount - 1 || minPos != maxPos) continue;
                if (minPos == int.MaxValue)
                {
                    minPos--;
                }
                else
                {
                    maxPos++;
                }
            }

            eCam.MaxSlavePosition = maxPos;
            eCam.MinSlavePosition = minPos;

            // When the buffer was short, master positions are re-spread over 0 to 360 by the count
            // actually read. Example: 361 configured but 181 read gives 2-degree steps.
            if (eventCount != controlPoints.Count)
            {
                masterIncrement = 360.0 / (controlPoints.Count - 1);
                masterPosition = 0;
                foreach (var item in controlPoints)
                {
                    item.MasterPosition = masterPosition;
                    masterPosition += masterIncrement;
                }
            }

            eCam.ControlPointManager.AddControlPointRange(controlPoints);
            eCam.ControlPointManager.MakeAllControlPointInRange();
        }
    }
}
