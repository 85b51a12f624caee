using System;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Holds one fixed 131072-byte file-register image plus start and end positions.
    /// </summary>
    public class FileRegisterDataInfo
    {
        public byte[] ValueBuf;

        private Int32 iFileRegister_StartPos;
        private Int32 iFileRegister_EndPos;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileRegisterDataInfo"/> class.
        /// </summary>
        public FileRegisterDataInfo()
        {
            iFileRegister_StartPos = 0;
            iFileRegister_EndPos = 0;
            // 131072 bytes is 128 × 1024, the fixed image size that copyFileRegisterValue also
            // assumes.
            ValueBuf = new byte[131072];
        }

        /// <summary>
        /// Gets or sets the file register start pos.
        /// </summary>
        /// <value>The file register start pos.</value>
        public Int32 FileRegister_StartPos
        {
            get
            {
                return iFileRegister_StartPos;
            }
            set
            {
                iFileRegister_StartPos = value;
            }
        }

        /// <summary>
        /// Gets or sets the file register end pos.
        /// </summary>
        /// <value>The file register end pos.</value>
        public Int32 FileRegister_EndPos
        {
            get
            {
                return iFileRegister_EndPos;
            }
            set
            {
                iFileRegister_EndPos = value;
            }
        }

        /// <summary>
        /// Copies the file register value.
        /// </summary>
        /// <param name="SourceValue">The source value.</param>
        public void copyFileRegisterValue(FileRegisterDataInfo SourceValue)
        {
            iFileRegister_StartPos = SourceValue.FileRegister_StartPos;
            iFileRegister_EndPos = SourceValue.FileRegister_EndPos;
            // Always copies the whole 131072-byte image whatever the start and end positions are.
            // Because ValueBuf is a public field, both arrays must still be at least that long or
            // Array.Copy throws.
            Array.Copy(SourceValue.ValueBuf, 0, ValueBuf, 0, 131072);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="FileRegisterDataInfo"/> class.
        /// </summary>
        ~FileRegisterDataInfo()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Only drops the reference; any later use of ValueBuf fails with a
            // NullReferenceException.
            if (ValueBuf != null)
            {
                ValueBuf = null;
            }
        }
    }
}
