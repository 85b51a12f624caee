/*
 * Writes project files for this device with empty DUT data and DUT table data, so those sections
 * carry no bytes.
 */
using PelreLin.Component.Motion.ECam.Model.FileManager;
using System.Collections.Generic;
using PelreLin.Component.Motion.ECam.Model;



namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class FileWriterC2000
        : FileWriter
    {
        public FileWriterC2000(ECamManagerC2000 manager)
            : base(manager)
        { }

        protected override List<byte> CreateDutData()
        {
            return new List<byte>()
            {
            };
        }

        protected override System.Collections.Generic.List<byte> CreateDutTableData()
        {
            return new List<byte>()
            {
            };
        }
    }
}
