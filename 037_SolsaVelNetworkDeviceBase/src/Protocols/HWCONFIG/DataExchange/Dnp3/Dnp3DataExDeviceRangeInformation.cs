/*
 * Presents one DNP3 data exchange entry as a D-type device range, so it can be listed with other
 * device ranges. The constructor reads the local start address and the remote node quantity from
 * the entry into the range fields. It also keeps the entry itself, plus its remote session, data
 * type, format and point number.
 */
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using static SolsaVel.ProjectFile.V0008.Dnp3;

namespace SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.DataExchange.Dnp3
{
    internal class Dnp3DataExDeviceRangeInformation : IDeviceRangeInformation
    {
        public Dnp3DataExDeviceRangeInformation(IDnp3DataExchangeInfo data)
        {
            this.Description = "DNP3 data exchange";
            this.DataType = DataType.D;
            this.StartValue = data.LocalStartAddress;
            // Size and both fill sizes all take the remote node quantity, so the range spans
            // exactly as many addresses as there are remote nodes.
            this.Size = data.RemoteNodeQuantity;
            this.FillSize = data.RemoteNodeQuantity;
            this.WordCountFillSize = data.RemoteNodeQuantity;

            this.Data = data;
            this.Session = data.RemoteSessionNumber;
            this.RemoteDataType = data.RemoteDataType;
            this.RemoteDataFormat = data.RemoteDataFormat;
            this.RemoteDataPointNumber = data.RemoteNodeNumber;
        }



        public string Description { get; }

        public DataType DataType { get; }

        public uint StartValue { get; }

        public uint Size { get; }


        public uint FillSize { get; }

        public uint WordCountFillSize { get; }

        public IDnp3DataExchangeInfo Data { get; }
        public uint Session { get; }
        public RemoteDataType RemoteDataType { get; set; }
        public RemoteDataFormat RemoteDataFormat { get; set; }
        public uint RemoteDataPointNumber { get; set; }

        /// <summary>
        /// A quantity of 0 gives the N/A text, 1 gives a single address, and more give the first
        /// and last address. For example, start 100 and quantity 5 give 100 and 100 + 5 - 1 = 104,
        /// each prefixed by the data type's display name.
        /// </summary>
        public override string ToString()
        {
            if (this.WordCountFillSize < 1)
                return "N/A (Size too small)";

            var sDataType = this.DataType.GetDisplayName();
            if (this.WordCountFillSize < 2)
                return $"{sDataType}{this.StartValue}";
            else
                return $"{sDataType}{this.StartValue} - {sDataType}{this.StartValue + this.WordCountFillSize - 1}";
        }
    }
}
