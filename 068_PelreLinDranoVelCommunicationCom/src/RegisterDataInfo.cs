using System;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Class RegisterDataInfo.
    /// </summary>
    public class RegisterDataInfo
    {
        /// <summary>
        /// The value buf
        /// </summary>
        private byte[] ValueBuf;

        /// <summary>
        /// The i value byte length
        /// </summary>
        private int iValueByteLength;

        /// <summary>
        /// The is string type
        /// </summary>
        private bool isStringType;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterDataInfo"/> class.
        /// </summary>
        public RegisterDataInfo()
        {
            // Starts with 8 bytes, the largest size any fixed numeric setter writes (LReal).
            ValueBuf = new byte[8];
            ClearRegisterData();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="RegisterDataInfo"/> class.
        /// </summary>
        ~RegisterDataInfo()
        {
            // Dispose only drops the buffer reference. After it runs, the setters,
            // copyRegisterValue and ClearRegisterData all read ValueBuf.Length and must not be
            // called.
            Dispose();
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            if (ValueBuf != null)
            {
                ValueBuf = null;
            }
        }

        /// <summary>
        /// Gets or sets the name of the register.
        /// </summary>
        /// <value>The name of the register.</value>
        public string RegisterName { get; set; }

        /// <summary>
        /// Gets or sets the register address.
        /// </summary>
        /// <value>The register address.</value>
        public uint RegisterAddress { get; set; }

        /// <summary>
        /// Gets or sets the dvp register address.
        /// </summary>
        /// <value>The dvp register address.</value>
        public ushort DVPRegisterAddress { get; set; }

        /// <summary>
        /// Gets or sets the register command.
        /// </summary>
        /// <value>The register command.</value>
        public int RegisterCommand { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is string type.
        /// </summary>
        /// <value><c>true</c> if this instance is string type; otherwise, <c>false</c>.</value>
        public bool IsStringType
        {
            get { return isStringType; }
        }

        /// <summary>
        /// Copies the register value.
        /// </summary>
        /// <param name="source">The source.</param>
        public void copyRegisterValue(RegisterDataInfo source)
        {
            RegisterName = source.RegisterName;
            RegisterAddress = source.RegisterAddress;
            DVPRegisterAddress = source.DVPRegisterAddress;
            iValueByteLength = source.iValueByteLength;
            // The buffer only grows here and is never shrunk, so it may be longer than the valid
            // data. ValueByteLength, not the array length, tells how many bytes count.
            if (ValueBuf.Length < iValueByteLength)
            {
                ValueBuf = new byte[iValueByteLength];
            }
            // The source buffer must hold at least iValueByteLength bytes or Array.Copy throws.
            Array.Copy(source.getRegisterValueHex(), ValueBuf, iValueByteLength);
        }

        /// <summary>
        /// Sets the register value hex.
        /// </summary>
        /// <param name="sourceValueBuf">The source value buf.</param>
        /// <param name="bytelength">The bytelength.</param>
        public void setRegisterValueHex(byte[] sourceValueBuf, int bytelength)
        {
            // bytelength must not exceed sourceValueBuf's length, or BlockCopy throws
            // ArgumentException after the length field has already been changed.
            iValueByteLength = bytelength;
            if (ValueBuf.Length < iValueByteLength)
            {
                ValueBuf = new byte[iValueByteLength];
            }
            Buffer.BlockCopy(sourceValueBuf, 0, ValueBuf, 0, bytelength);
        }

        /// <summary>
        /// Sets the register string value.
        /// </summary>
        /// <param name="inputRawData">The input raw data.</param>
        public void setRegisterStringValue(byte[] inputRawData)
        {
            // The string flag is set even for null or empty input, and then the previous buffer is
            // kept. ValueByteLength is left as it was.
            isStringType = true;
            if (inputRawData != null && inputRawData.Length > 0)
            {
                ValueBuf = new byte[inputRawData.Length];
                Buffer.BlockCopy(inputRawData, 0, ValueBuf, 0, inputRawData.Length);
            }
        }

        /// <summary>
        /// Gets the register value hex.
        /// </summary>
        /// <returns>byte[].</returns>
        public byte[] getRegisterValueHex()
        {
            // Returns the internal array itself, so a caller writing into it changes this
            // instance.
            return ValueBuf;
        }

        /// <summary>
        /// Gets the length of the value byte.
        /// </summary>
        /// <value>The length of the value byte.</value>
        public int ValueByteLength
        {
            get
            {
                return iValueByteLength;
            }
        }

        /// <summary>
        /// Sets the length of the value byte.
        /// </summary>
        /// <param name="sizeLength">Length of the size.</param>
        public void SetValueByteLength(int sizeLength)
        {
            iValueByteLength = sizeLength;
        }

        /// <summary>
        /// Sets the register value int.
        /// </summary>
        /// <param name="value">The value.</param>
        public void setRegisterValueInt(short value)
        {
            // The old buffer is cleared and then replaced by a new array of exactly the value's
            // size, in host byte order. On a little-endian host 0x1234 becomes {0x34, 0x12}, and
            // the buffer shrinks to 2 bytes.
            Array.Clear(ValueBuf, 0, ValueBuf.Length);
            ValueBuf = BitConverter.GetBytes(value);
            iValueByteLength = 2;
        }

        /// <summary>
        /// Sets the register value u int.
        /// </summary>
        /// <param name="value">The value.</param>
        public void setRegisterValueUInt(ushort value)
        {
            Array.Clear(ValueBuf, 0, ValueBuf.Length);
            ValueBuf = BitConverter.GetBytes(value);
            iValueByteLength = 2;
        }

        /// <summary>
        /// Sets the register value D int.
        /// </summary>
        /// <param name="value">The value.</param>
        public void setRegisterValueDInt(Int32 value)
        {
            Array.Clear(ValueBuf, 0, ValueBuf.Length);
            ValueBuf = BitConverter.GetBytes(value);
            // The buffer becomes exactly 4 bytes, so a later larger setRegisterValueHex call
            // reallocates it.
            iValueByteLength = 4;
        }

        /// <summary>
        /// Sets the register value U D int.
        /// </summary>
        /// <param name="value">The value.</param>
        public void setRegisterValueUDInt(UInt32 value)
        {
            Array.Clear(ValueBuf, 0, ValueBuf.Length);
            ValueBuf = BitConverter.GetBytes(value);
            iValueByteLength = 4;
        }

        /// <summary>
        /// Sets the register value real.
        /// </summary>
        /// <param name="value">The value.</param>
        public void setRegisterValueReal(float value)
        {
            Array.Clear(ValueBuf, 0, ValueBuf.Length);
            ValueBuf = BitConverter.GetBytes(value);
            iValueByteLength = 4;
        }

        /// <summary>
        /// Sets the register value L real.
        /// </summary>
        /// <param name="value">The value.</param>
        public void setRegisterValueLReal(Double value)
        {
            Array.Clear(ValueBuf, 0, ValueBuf.Length);
            ValueBuf = BitConverter.GetBytes(value);
            // An 8-byte double restores the original buffer size.
            iValueByteLength = 8;
        }

        /// <summary>
        /// Clears the register data.
        /// </summary>
        public void ClearRegisterData()
        {
            // DVPRegisterAddress is not reset here. The buffer keeps its current length and only
            // its contents are zeroed.
            RegisterName = "";
            RegisterAddress = 0;
            RegisterCommand = 0;
            Array.Clear(ValueBuf, 0, ValueBuf.Length);
            iValueByteLength = 0;
            // This is the only place the string flag is cleared; the numeric setters leave it as
            // it is.
            isStringType = false;
        }
    }
}
