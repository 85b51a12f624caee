/*
 * Plain row type whose settable properties describe one logged register: id, name, register type
 * and address, data type and decimal places.
 */
using SolsaVel.Language;
using CsvHelper;
using CsvHelper.Configuration;
using SolsaVel.Common.Utility;

namespace SolsaVel.Network.DeviceBase
{
    internal sealed class CsvLogTable
    {
        public byte ID { get; set; }

        public string Name { get; set; }
        public int RegisterType { get; set; }

        public ushort RegisterAddress { get; set; }
        public int DataType { get; set; }

        public ushort DecimalPlaces { get; set; }

        public CsvLogTable()
        {
        }
    }
}
