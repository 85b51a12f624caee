/*
 * Implements the XTEA block cipher on pairs of 32-bit words, plus a byte-stream Encrypt built on
 * it. The byte-stream Encrypt zero-pads the input to a multiple of 8 bytes, reads each 8-byte
 * block as two little-endian words, encrypts them and appends them back in little-endian order.
 * Decrypt with the same key and round count inverts the word-level Encrypt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PacketOperation;
namespace EncryptedMethods
{ 
    //http://justsolve.archiveteam.org/wiki/XTEA
    public class XTEA
    {
        public uint Delta = 0x9E3779B9;

        public void Encrypt(uint rounds, uint[] v, uint[] key)
        {
            uint v0 = v[0], v1 = v[1], sum = 0;
            for (uint i = 0; i < rounds; i++)
            {
                // Shifts bind tighter than ^ and + binds tighter than ^, so this is
                // ((v1<<4)^(v1>>5))+v1 XORed with sum+key. The expressions sum & 3 and (sum >> 11)
                // & 3 pick key[0..3], so key needs at least four words. All arithmetic wraps
                // modulo 2^32.
                v0 += ((v1 << 4 ^ v1 >> 5) + v1) ^ sum + key[sum & 3];
                sum += Delta;
                v1 += ((v0 << 4 ^ v0 >> 5) + v0) ^ sum + key[(sum >> 11) & 3];
            }
            v[0] = v0;
            v[1] = v1;
        }
        IEnumerable<byte> FillData(IEnumerable<byte> inputData)
        {
            var data = inputData.ToList();
            // Example: 10 bytes leave remainder 2, so 6 zero bytes are appended to reach 16. Input
            // that is already aligned, or empty, is returned unchanged.
            int remainder = data.Count % 8;
            if (remainder > 0)
            {
                int paddingNum = 8 - remainder;
                for (int i = 0; i < paddingNum; i++)
                {
                    data.Add(0x00);
                }
                return data;
            }
            return inputData;
        }

        public IEnumerable<byte> Encrypt(IEnumerable<byte> inputData, uint rounds, uint[] key)
        {
            var xtea = new XTEA();
            List<byte> resultData = new List<byte>();

            byte[] data = FillData(inputData).ToArray();
            uint[] v = new uint[2];
            int tempIndex;
            List<byte> tb1, tb2, tb3, tb4;

            for (int index = 0; index < data.Length; index += 8)
            {
                tb1 = TakeUintSize(data, index).ToList();
                tb2 = TakeUintSize(data, index + 4).ToList();
                // combine4bytes treats index 0 as most significant, so reversing first reads the
                // block little-endian: bytes 01 00 00 00 become the word 1.
                tb1.Reverse();
                tb2.Reverse();
                v[0] = BytesOperation.combine4bytes(tb1);

                tempIndex = index + 4;
                if (tempIndex < data.Length)
                    v[1] = BytesOperation.combine4bytes(tb2);
                else
                    v[1] = 0;
                xtea.Encrypt(rounds, v, key);
                tb3 = BytesOperation.split(v[0]);
                tb4 = BytesOperation.split(v[1]);
                tb3.Reverse();
                tb4.Reverse();
                resultData.AddRange(tb3);
                resultData.AddRange(tb4);

            }
            return resultData;

        }
        byte[] TakeUintSize(byte[] input, int startIndex)
        {
            byte[] data = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                data[i] = input[startIndex + i];
            }
            return data;
        }

        public void Decrypt(uint rounds, uint[] v, uint[] key)
        {
            // Sum starts where Encrypt's sum ended. For 32 rounds, 0x9E3779B9 * 32 wraps to
            // 0xC6EF3720. The half-steps then run in reverse order, v1 before v0.
            uint v0 = v[0], v1 = v[1], sum = Delta * rounds;
            for (uint i = 0; i < rounds; i++)
            {
                v1 -= ((v0 << 4 ^ v0 >> 5) + v0) ^ sum + key[(sum >> 11) & 3];
                sum -= Delta;
                v0 -= ((v1 << 4 ^ v1 >> 5) + v1) ^ sum + key[sum & 3];
            }
            v[0] = v0;
            v[1] = v1;
        }
        /// <summary>
        /// To invert an encryption done with this delta, sum must equal delta * rounds, wrapped to
        /// 32 bits.
        /// </summary>
        public void Decrypt(uint rounds, uint[] v, uint[] key, uint delta, uint sum)
        {
            uint v0 = v[0], v1 = v[1];
            for (uint i = 0; i < rounds; i++)
            {
                v1 -= ((v0 << 4 ^ v0 >> 5) + v0) ^ sum + key[(sum >> 11) & 3];
                sum -= delta;
                v0 -= ((v1 << 4 ^ v1 >> 5) + v1) ^ sum + key[sum & 3];
            }
            v[0] = v0;
            v[1] = v1;
        }


    }
}
