/*
 * Holds one named block of registers (its head, starting number and count) together with a byte
 * buffer of the block's raw data. Both copy methods allocate a new array and copy the bytes into
 * it, so an instance never shares its buffer with the source array or object. Dispose and the
 * finalizer only drop the buffer reference; there is no other state to release.
 */
using System;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class DVPRegisterRange : IDisposable
    {
        public string RegisterName { get; set; }

        public string RegisterHead { get; set; }

        public ushort RegisterNo { get; set; }

        public ushort RegisterQuantity { get; set; }

        public byte[] RegisterRangeData;

        /// <summary>
        /// The finalizer runs Dispose, which only sets a managed array reference to null.
        /// </summary>
        ~DVPRegisterRange()
        {
            Dispose();
        }

        public DVPRegisterRange()
        {
            RegisterRangeData = null;
        }

        /// <summary>
        /// If the source buffer is null, this instance keeps whatever buffer it already had, while
        /// the four scalar properties are still overwritten.
        /// </summary>
        public void copyRegisterValue(DVPRegisterRange source)
        {
            RegisterName = source.RegisterName;
            RegisterHead = source.RegisterHead;
            RegisterNo = source.RegisterNo;
            RegisterQuantity = source.RegisterQuantity;
            if (source.RegisterRangeData != null)
            {
                if (RegisterRangeData != null)
                {
                    RegisterRangeData = null;
                }
                RegisterRangeData = new byte[source.RegisterRangeData.Length];
                Array.Copy(source.RegisterRangeData, 0, RegisterRangeData, 0, source.RegisterRangeData.Length);
            }
        }

        /// <summary>
        /// The caller's array is only read, never replaced. A null argument throws
        /// NullReferenceException at Length, after the existing buffer has already been cleared.
        /// </summary>
        public void SetRegisterRangeData(ref byte[] RegisterRangeDataByteCode)
        {
            RegisterRangeData = null;
            RegisterRangeData = new byte[RegisterRangeDataByteCode.Length];
            Array.Copy(RegisterRangeDataByteCode, 0, RegisterRangeData, 0, RegisterRangeDataByteCode.Length);
        }

        public void Dispose()
        {
            if (RegisterRangeData != null)
            {
                RegisterRangeData = null;
            }
        }
    }
}
