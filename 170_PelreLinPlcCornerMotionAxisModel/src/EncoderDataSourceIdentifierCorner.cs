/*
 * Encoder data source identifier for Corner axes; it adds WRITE_EXT to the base class's supported
 * data type list.
 */
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.EnumDef;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class EncoderDataSourceIdentifierCorner : EncoderDataSourceIdentifier
    {
        public EncoderDataSourceIdentifierCorner()
        {
            this._SupportDataTypeList.Add(DataTypeDef.WRITE_EXT);
        }
    }
}
