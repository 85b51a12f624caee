/*
 * Decrypts a command buffer in place: the first two bytes seed a 16-bit key, each later byte is
 * unmasked with a key that changes after every byte, and the result is copied to the start of the
 * buffer.
 */
using System;

namespace PelreLin.DranoVel.Communication.Protocol
{
    public static class QipKey
    {
        public static bool Decrypt(byte[] command, int len)
        {
            if (len == 0)
                return true;

            // A buffer of one or two bytes has no payload after the seed, so it is rejected.
            if (len <= 2)
            {
                return false;
            }
            else
            {
                int _temp_1 = command[0] * 256 + command[1];
                UInt16 _temp = (UInt16)(_temp_1);
                // Rotates the seed right by 5 bits, then adds a constant that wraps at 16 bits;
                // seed 0x0020 becomes 0x0001, then 0x6512.
                _temp = (UInt16)((_temp >> 5 | _temp << 11) + 25873);

                byte _keyH = (byte)(_temp >> 8);
                byte _keyL = (byte)(_temp);

                byte _tmp = 0;

                byte[] _cmd_tmp = new byte[len + 1];

                len = len - 2;
                for (int i = 0; i < len; i++)
                {
                    _tmp = (byte)(command[2 + i] ^ _keyL);
                    _cmd_tmp[i] = (byte)(_tmp ^ _keyH);
                    // The next high key depends on the byte just unmasked with the low key, so
                    // each byte's key chains from the previous one.
                    _keyH = (byte)(_tmp + 149);
                    _keyL = (byte)(_keyL ^ _keyL >> 2);
                }
                // Only the first len-2 bytes are overwritten, and the last two keep their
                // encrypted values.
                for (int i = 0; i < len; i++)
                    command[i] = _cmd_tmp[i];
            }

            return true;

        }
    }
}
