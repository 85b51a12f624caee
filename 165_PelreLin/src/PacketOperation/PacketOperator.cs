/*
 * Cuts a byte sequence into chunks of DivisorNumber bytes. The leftover tail is either kept at its
 * exact size or padded to a full chunk with RestNumber.
 */
using System.Collections.Generic;
using System.Linq;

namespace PacketOperation
{
    public class PacketOperator
    {
        public List<byte[]> SplitBigFile(int DivisorNumber, IEnumerable<byte> BigFile ,short RestNumber = -1)
        {
            var retultData = BigFile.ToArray();
            int n1 = retultData.Length / DivisorNumber;
            int r1 = retultData.Length % DivisorNumber;
            var result = new List<byte[]>();
            byte[] tempData;
            for (int i = 0; i < n1; i++)
            {
                tempData = new byte[DivisorNumber];
                for (int j = 0; j < DivisorNumber; j++)
                {
                    tempData[j] = retultData[i * DivisorNumber + j];
                }
                result.Add(tempData);
            }
            // When RestNumber is set, the tail chunk is full length and prefilled with that value
            // (zeros when 0), then the leftover bytes overwrite its start. For example, 10 bytes,
            // divisor 4 and RestNumber 0xFF give a tail of [b8, b9, FF, FF]. With -1 the tail is
            // exactly r1 bytes.
            if (RestNumber != -1)
            {
                tempData = new byte[DivisorNumber];
                if (RestNumber != 0)
                {
                    for (int j = 0; j < DivisorNumber; j++)
                    {
                        tempData[j] = (byte)RestNumber;
                    }
                }
            }
            else
            {
                tempData = new byte[r1];
            }
            

            for (int j = 0; j < r1; j++)
            {
                tempData[j] = retultData[n1 * DivisorNumber + j];
            }
            // No tail chunk is added when the length divides evenly, even if RestNumber is set.
            if (r1 > 0)
                result.Add(tempData);
            return result;
        }
    }



}
