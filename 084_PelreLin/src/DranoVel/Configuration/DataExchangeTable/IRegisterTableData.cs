/*
 * Pairs two change-notification methods with two events, each carrying the read/write direction
 * and the new slave address or register text.
 */
using System;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public interface IRegisterTableData
    {
        void SlaveAddressChanged(RWAttribute rw, string curAddress);

        void SlaveRegisterChanged(RWAttribute rw, string curRegister);

        event Action<RWAttribute, string> SettingSlaveAddressEvent;

        event Action<RWAttribute, string> SettingSlaveRegisterEvent;
    }
}
