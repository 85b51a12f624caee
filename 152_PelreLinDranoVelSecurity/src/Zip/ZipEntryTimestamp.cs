using System;

namespace PelreLin.DranoVel.Security.Zip
{
    /// <summary>
    /// An enum that specifies the type of timestamp available on the zip entry.
    /// </summary>
    [Flags]
    public enum ZipEntryTimestamp
    {
        /// <summary>
        /// No timestamps with zip entries. 
        /// </summary>
        None = 0x00,

        /// <summary>
        /// The DOS-style timestamp.
        /// </summary>
        DOS = 0x01,
        
        /// <summary>
        /// The Windows (NTFS) timestamp.
        /// </summary>
        Windows = 0x02,
        
        /// <summary>
        /// The Unix 32-bit format - the time_t time format. This
        /// is the number of seconds elapsed since 00:00:00 UTC on 1 January 1970.
        /// </summary>
        Unix = 0x04,

        /// <summary>
        /// The format employed by the Info-ZIP tools.
        /// </summary>
        InfoZip1 = 0x08
    }
}
