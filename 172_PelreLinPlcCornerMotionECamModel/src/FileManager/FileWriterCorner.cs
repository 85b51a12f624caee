using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using PelreLin.Component.Common.Utils;
using System.Collections.Generic;

namespace PelreLin.Plc.Corner.Motion.ECam.Model.FileManager
{
    /// <summary>
    /// Represent what the infomation will save to file.
    /// </summary>
    internal class FileWriterCorner : FileWriter
    {
        public FileWriterCorner(ECamManagerCorner manager) : base(manager)
        {

        }

        /// <summary>
        /// Create ECam global data.
        /// </summary>
        protected override List<byte> CreateDutData()
        {
            // An empty list, so no global data bytes are produced.
            return new List<byte>();
        }

        /// <summary>
        /// Create ECam table data.
        /// </summary>
        protected override List<byte> CreateDutTableData()
        {
            // An empty list, so no table data bytes are produced.
            return new List<byte>();
        }
    }
}
