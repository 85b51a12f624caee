/*
 * Holds the identity fields of a command 0x02 reply and turns its raw status bytes into an
 * MCUStatus value.
 */
using System;

namespace PelreLin.CYVORA.Communication
{
    public enum MCUStatus
    {
        InitStatus = 0x01,
        ROM_Code_Protection_Disable = 0x02,
        User_Flash_Erase_Completed = 0x04,
        USer_Flash_Program_Completed = 0x08,
        Exception = 0x09
    }
    public class ACMD_Cmd02_Status
    {
        public byte[] Product;
        public byte[] Machine;
        public byte[] ODMCode;
        public byte[] HWVer;
        public byte[] LoaderVer;
        public byte[] UserFWVer;
        public byte[] MCU_ID_Code;
        internal byte[] _MCU_Status;

        public MCUStatus MCU_Status
        {
            get
            {
                // Only byte 1 is read, so _MCU_Status needs at least two bytes. Raw 0x00, 0x01,
                // 0x02 and 0x04 map to InitStatus, ROM_Code_Protection_Disable,
                // User_Flash_Erase_Completed and USer_Flash_Program_Completed; any other byte,
                // e.g. 0x03, gives Exception.
                if (_MCU_Status[1] == 0x00) //Loader Mode
                {
                    return MCUStatus.InitStatus;
                }
                else if (_MCU_Status[1] == 0x01)//User Mode
                {
                    return MCUStatus.ROM_Code_Protection_Disable;
                }
                else if (_MCU_Status[1] == 0x02)//User Mode
                {
                    return MCUStatus.User_Flash_Erase_Completed;
                }
                else if (_MCU_Status[1] == 0x04)//User Mode
                {
                    return MCUStatus.USer_Flash_Program_Completed;
                }
                else
                {
                    return MCUStatus.Exception;
                }
            }
        }
    }
}
