/*
 * Rebuilds a cam's id and control points from one device buffer in the layout
 * ECamDataC2000CommEncoder writes: header fields at fixed offsets, then one 4-byte slave position
 * per point. Master positions are spread evenly over 0 to 360, and the slave range is recomputed
 * from the values.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using System;
using System.Linq;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamDataC2000CommDecoder
    {
        private ECamDataC2000 _EcamData;

        public ECamDataC2000CommDecoder(ECamDataC2000 ecamData)
        {
            _EcamData = ecamData;
        }

        public void RestoreCommunicationDataToObject(byte[] commData)
        {
            var ecamData = _EcamData;
            var prop = ecamData.SuperManager.Properties as ECamProperties;
            var buffer2 = new byte[2];
            var buffer4 = new byte[4];
            var idx = 4;
            Buffer.BlockCopy(commData, idx, buffer2, 0, buffer2.Length);
            // The buffer holds no name, so the name is set to the default key.
            ecamData.Id.Value = BitConverter.ToUInt16(buffer2.Reverse().ToArray(), 0);
            ecamData.IdentifierName.RString = ComponentECamXmlKeyWords.KeyGeneral_ECamName;
            idx = 6;
            Buffer.BlockCopy(commData, idx, buffer4, 0, buffer4.Length);
            var offset = BitConverter.ToUInt32(buffer4.Reverse().ToArray(), 0);
            idx = 10;
            Buffer.BlockCopy(commData, idx, buffer4, 0, buffer4.Length);
            // This field is a byte count, so dividing by 4 gives the number of points. 24 bytes
            // give 6 points and a master step of 360 / 5 = 72.
            var length = BitConverter.ToUInt32(buffer4.Reverse().ToArray(), 0) / 4;
            var masterUnit = 360.0 / (length - 1);
            double position = 0;
            // Raw data starts at the offset stored in the header, which the encoder writes as 22.
            idx = (int)offset;
            var cpList = new System.Collections.Generic.List<ControlPoint>();
            var min = 0;
            var max = 0;
            for (var i = 0; i < length; i++)
            {
                var step = i * buffer4.Length;
                var current = idx + step;
                Buffer.BlockCopy(commData, current, buffer4, 0, buffer4.Length);
                // Slave values are read in host byte order without reversing, matching
                // CreateRawData.
                var value = BitConverter.ToInt32(buffer4, 0);
                var cp = new ControlPoint(0, 0);
                cp.MasterPosition = position;
                cp.SlavePosition = value;
                // The last point gets no curve.
                if (i != (length - 1))
                {
                    cp.CurveInfo = prop.Curves.GetCurveByIndex(0);
                }
                cpList.Add(cp);
                position += masterUnit;
                if (i == 0)
                {
                    min = value;
                    max = value;
                }
                else
                {
                    if (value < min)
                    {
                        min = value;
                    }
                    else
                    {
                        if (value > max) max = value;
                    }
                    // If all values are equal, the range is widened by one so max stays above min.
                    // At Int32.MaxValue it is widened downwards to avoid overflow.
                    if ((i == (length - 1)) && (min == max))
                    {
                        if (min == Int32.MaxValue)
                        {
                            min--;
                        }
                        else
                        {
                            max++;
                        }
                    }
                }
            }
            ecamData.MaxSlavePosition = max;
            ecamData.MinSlavePosition = min;
            ecamData.ControlPointManager.AddControlPointRange(cpList);
            ecamData.ControlPointManager.MakeAllControlPointInRange();
        }
    }
}
