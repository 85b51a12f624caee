/*
 * Describes one input or output data-exchange row for a general EtherNet/IP device, whose quantity
 * comes from the connection's size and format fields in the EDS description. Input rows use the
 * target-to-originator fields and output rows the originator-to-target fields, each turned into a
 * ConfigData of type Quantity.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using System;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public class DataExchangeInfoRow_GeneralDevice :
        DataExchangeInfoRowBase, IDataExchangeInfoRow_GeneralDevice
    {
        public DataExchangeInfoRow_GeneralDevice(DataExchangeInfoRowTypeOptions rowType,
                                                 IConnectionNBase connectionNBase,
                                                 Action<string, string, string, string> showMessageNotify)
            : base(rowType, connectionNBase, showMessageNotify)
        {
            // In EtherNet/IP, T→O data flows from the target device to the originator, so it feeds
            // the input row; O→T feeds the output row.
            if (rowType == DataExchangeInfoRowTypeOptions.Input)
            {
                this.SetQuantity(connectionNBase.TtoOSizeField,
                                 connectionNBase.TtoOSize,
                                 connectionNBase.TtoOFormatField,
                                 connectionNBase.TtoOFormat);
            }
            else
            {
                this.SetQuantity(connectionNBase.OtoTSizeField,
                                 connectionNBase.OtoTSize,
                                 connectionNBase.OtoTFormatField,
                                 connectionNBase.OtoTFormat);
            }

            // Rows of this type always use word format.
            this.TransferFormat = TransferFormat.Word;
        }

        public override DataExchangeRemoteRowType RemoteRowType
        {
            get { return DataExchangeRemoteRowType.Structure; }
        }

        /// <summary>
        /// Holds nothing that needs releasing.
        /// </summary>
        public override void Dispose()
        {
        }


        /// <summary>
        /// Returns a fixed label chosen by row direction instead of an address.
        /// </summary>
        public override string GetRemoteAddress()
        {
            if (this.RowType == DataExchangeInfoRowTypeOptions.Input)
            {
                return "Input";
            }
            else
            {
                return "Output";
            }
        }

        /// <summary>
        /// EdsReader.GetQuantity fills paramN from the given fields. The quantity shares the base
        /// row's message callback, so its range errors reach the same handler.
        /// </summary>
        private void SetQuantity(ConnectionManager_ConnectionN_Size sizeField, object size,
                                 ConnectionManager_ConnectionN_Format formatField, object format)
        {
            IParamN paramN;

            EdsReader.GetQuantity(sizeField, size, formatField, format, out paramN);
            this.Quantity = new ConfigData(ConfigDataType.Quantity, paramN, base.ShowMessageNotify);
        }
    }
}
