/*
 * Computes 32-bit CRCs from a configurable polynomial, initial value, final XOR and bit
 * reflection, with presets given as Model instances. The constructor copies the parameters and
 * then builds a 256-entry lookup table from the polynomial alone, in most-significant-bit-first
 * form. Reflection is not built into the table. Compute instead reverses each input byte before
 * the lookup and the final register before the final XOR.
 */
namespace EcEniEngine
{
    internal class EcCrc32
    {
        private const uint TopbitMask = 0x80000000;

        /// <summary>
        /// Each preset gives polynomial, initial value, final XOR, input reflection and result
        /// reflection, in the order the Model constructor takes them.
        /// </summary>
        public static Model Crc32 = new Model(0x04C11DB7, 0xFFFFFFFF, 0xFFFFFFFF, true, true);
        public static Model Crc32Bzip2 = new Model(0x04C11DB7, 0xFFFFFFFF, 0xFFFFFFFF, false, false);
        public static Model Crc32C = new Model(0x1EDC6F41, 0xFFFFFFFF, 0xFFFFFFFF, true, true);
        public static Model Crc32D = new Model(0xA833982B, 0xFFFFFFFF, 0xFFFFFFFF, true, true);
        public static Model Crc32Mpeg2 = new Model(0x04C11DB7, 0xFFFFFFFF, 0x00000000, false, false);
        public static Model Crc32Posix = new Model(0x04C11DB7, 0x00000000, 0xFFFFFFFF, false, false);
        public static Model Crc32Q = new Model(0x814141AB, 0x00000000, 0x00000000, false, false);
        public static Model Crc32Jamcrc = new Model(0x04C11DB7, 0xFFFFFFFF, 0x00000000, true, true);
        public static Model Crc32Xfer = new Model(0x000000AF, 0x00000000, 0x00000000, false, false);

        public class Model
        {
            public uint Polynomial { get; private set; }
            public uint Initial { get; private set; }
            public uint FinalXor { get; private set; }
            public bool InputReflected { get; private set; }
            public bool ResultReflected { get; private set; }

            public Model(uint polynomial, uint initialVal, uint finalXorVal, bool inputReflected, bool resultReflected)
            {
                Polynomial = polynomial;
                Initial = initialVal;
                FinalXor = finalXorVal;
                InputReflected = inputReflected;
                ResultReflected = resultReflected;
            }
        }

        public EcCrc32(uint polynomial, uint initial = 0, uint finalXor = 0, bool inputReflected = false,
            bool resultReflected = false)
        {
            _polynomial = polynomial;
            _initial = initial;
            _finalXor = finalXor;
            _inputReflected = inputReflected;
            _resultReflected = resultReflected;
            // This must run after the fields are assigned, because the table is built from
            // _polynomial.
            CalculateCrcTable();
        }

        public EcCrc32(Model model)
        {
            _polynomial = model.Polynomial;
            _initial = model.Initial;
            _finalXor = model.FinalXor;
            _inputReflected = model.InputReflected;
            _resultReflected = model.ResultReflected;
            // This must run after the fields are assigned, because the table is built from
            // _polynomial.
            CalculateCrcTable();
        }

        private readonly uint _polynomial;
        private readonly uint _initial;
        private readonly uint _finalXor;
        private readonly bool _inputReflected;
        private readonly bool _resultReflected;

        private uint[] _crcTable;

        private void CalculateCrcTable()
        {
            _crcTable = new uint[256];

            for (int i = 0; i < 256; ++i)
            {
                // The table index is placed in the top byte and shifted out bit by bit. For i = 1
                // with polynomial 0x04C11DB7, seven shifts bring the bit to the top, and the
                // eighth shift plus the XOR leaves 0x04C11DB7 as table[1].
                uint value = (uint)(i << 24);

                for (byte j = 0; j < 8; ++j)
                {
                    if ((value & TopbitMask) != 0)
                    {
                        value <<= 1;
                        value ^= _polynomial;
                    }
                    else
                    {
                        value <<= 1;
                    }
                }

                _crcTable[i] = value;
            }
        }

        /// <summary>
        /// Reverses the bit order within a byte: 0x01 becomes 0x80 and 0x31 becomes 0x8C.
        /// </summary>
        private static byte Reflect8(byte val)
        {
            byte resVal = 0;

            for (int i = 0; i < 8; i++)
            {
                if ((val & (1 << i)) != 0)
                {
                    resVal |= (byte)(1 << (7 - i));
                }
            }

            return resVal;
        }

        /// <summary>
        /// Maps bit i to bit 31 - i, so 0x00000001 becomes 0x80000000.
        /// </summary>
        private static uint Reflect32(uint val)
        {
            uint resVal = 0;

            for (int i = 0; i < 32; i++)
            {
                if (((val) & (1 << i)) != 0)
                {
                    resVal |= (uint)(1 << (31 - i));
                }
            }

            return resVal;
        }

        public uint Compute(byte[] bytes)
        {
            // An empty array skips the loop, so the result is the possibly reflected initial value
            // XORed with the final XOR. For Crc32 that is 0xFFFFFFFF ^ 0xFFFFFFFF = 0. A null
            // array throws when enumerated.
            uint crc = _initial;

            foreach (byte b in bytes)
            {
                byte curByte = _inputReflected ? Reflect8(b) : b;

                // The index is the register's top byte XORed with the input byte. With crc
                // 0xFFFFFFFF and an unreflected byte 0x31, the index is 0xCE; the register then
                // shifts left one byte and is XORed with that table entry.
                byte tableIdx = (byte)((crc ^ (curByte << 24)) >> 24);
                crc = (crc << 8) ^ _crcTable[tableIdx];
            }

            // Reflection of the result happens before the final XOR is applied.
            crc = _resultReflected ? Reflect32(crc) : crc;
            return crc ^ _finalXor;
        }
    }
}
