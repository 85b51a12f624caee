namespace PelreLin.Plc.AS.Motion.ECam.Model.FileManager
{
    using System;

    /// <summary>
    /// Holds one cam profile's checksum, name and ID as entries of the table.
    /// </summary>
    internal class ECamVarTableAS
    {
        internal ECamVarTableAS()
        {
        }

        /// <summary>
        /// 存放此ECam Item的RawData的Checksum
        /// </summary>
        public uint RawDataCheckSum { get; set; }
        /// <summary>
        /// ECam名称
        /// </summary>
        public String ECamName { get; set; }
        /// <summary>
        /// ECam的ID
        /// </summary>
        public int ECamId { get; set; }
    }
}
