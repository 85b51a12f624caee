using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// Remote register picker of a Modbus slave addressed by standard Modbus: the locations are the
    /// standard register kinds (the units of the remote table named after StandardModbus members)
    /// and the address is the plain register number.
    /// </summary>
    public class StandardModbusReferenceViewModel : RegisterTableViewModel
    {
        public StandardModbusReferenceViewModel(List<RegisterUnit> registerTableList, Type selectedDataType, string curRegister, StandardModbus standardModbus,
            string groupBoxTitle, RWAttribute rw, IRegisterTableData registerTableData)
            : base(registerTableList, selectedDataType, null, groupBoxTitle, false, rw, registerTableData)
        {
            int index = AddressLocationList.IndexOf(standardModbus.ToString());
            if (index >= 0)
            {
                SelectedLocationIndex = index;
                SelectedLocation = AddressLocationList[index];
            }
            string address = new ModbusData().RemoveHexTextFormatConverter(curRegister);
            if (!string.IsNullOrEmpty(address))
            {
                SelectedLength = address;
            }
        }

        /// <summary>The register number and the standard kind picked; false when the number is out of the kind's range.</summary>
        public bool GetDeviceResult(ref string deviceResult, ref StandardModbus standardModbus)
        {
            int index = SelectedLocationIndex;
            standardModbus = index >= 0 && index < AddressLocationList.Count && Enum.TryParse(AddressLocationList[index], out StandardModbus kind)
                ? kind : StandardModbus.INVAILD;
            deviceResult = SelectedLength?.ToString();
            return standardModbus != StandardModbus.INVAILD && CheckLength(SelectedLength);
        }
    }
}
