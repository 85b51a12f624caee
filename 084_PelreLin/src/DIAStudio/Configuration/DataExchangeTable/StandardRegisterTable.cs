/*
 * Fills caller-supplied remote read and write lists with predefined RegisterUnit entries, one set
 * for standard Modbus names and one for AH device areas. It also maps a register name to its
 * StandardModbus member. Both fill methods create each unit once and add some instances to both
 * lists, so the lists share those objects. Addition order matters, because RegisterTables picks
 * the first unit of a data type with Find. RegisterTables.IsStandardRegister relies on
 * GetStandardModbusRegType to tell standard names from device names.
 */
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Configuration.DataExchangeTable;

namespace PelreLin.DIAStudio.Configuration.DataExchangeTable
{
    public class StandardRegisterTable
    {
        public StandardRegisterTable()
        {
        }
        /// <summary>
        ///  先把Modbus Standard的暫存器建立
        /// </summary>
        /// <param name="readRemoteRegTableList"></param>
        /// <param name="writeRemoteRegTableList"></param>
        public void GetSlaveStandardRegisterUnitList(ref List<RegisterUnit> readRemoteRegTableList, ref List<RegisterUnit> writeRemoteRegTableList)
        {
            // Both lists must already exist. The method only appends, so entries already present
            // stay ahead of these in Find order, and a second call adds duplicates.
            RegisterUnit reg1 = RegisterUnit.NewRegisterUnit(DataHandling.EnumNameToString(StandardModbus.MODBUS_Coil_Hex), Type.BIT, InputBase.HEXADECIMAL, false, 0, 0, 65536, false, 0, 15);//0x 16進位 因為沒有08 所以顯示也是沒有寫08(16進位-->08)
            RegisterUnit reg2 = RegisterUnit.NewRegisterUnit(DataHandling.EnumNameToString(StandardModbus.MODBUS_Input_Coil_Hex), Type.BIT, InputBase.HEXADECIMAL, false, 0, 0, 65536, false, 0, 15);
            RegisterUnit reg3 = RegisterUnit.NewRegisterUnit(DataHandling.EnumNameToString(StandardModbus.MODBUS_Register_Hex), Type.WORD, InputBase.HEXADECIMAL, false, 0, 0, 65536, false, 0, 15);
            RegisterUnit reg4 = RegisterUnit.NewRegisterUnit(DataHandling.EnumNameToString(StandardModbus.MODBUS_Input_Register_Hex), Type.WORD, InputBase.HEXADECIMAL, false, 0, 0, 65536, false, 0, 15);
            // reg5 and reg6 share one name and differ only in Type, WORD versus BIT. They are also
            // the only units here whose fifth argument is 1 instead of 0.
            RegisterUnit reg5 = RegisterUnit.NewRegisterUnit(DataHandling.EnumNameToString(StandardModbus.MODBUS_6_Digit), Type.WORD, InputBase.DECIMAL, false, 1, 0, 65536, false, 0, 15);
            RegisterUnit reg6 = RegisterUnit.NewRegisterUnit(DataHandling.EnumNameToString(StandardModbus.MODBUS_6_Digit), Type.BIT, InputBase.DECIMAL, false, 1, 0, 65536, false, 0, 15);
            RegisterUnit reg7 = RegisterUnit.NewRegisterUnit(DataHandling.EnumNameToString(StandardModbus.MODBUS_Single_Register_Hex), Type.WORD, InputBase.HEXADECIMAL, false, 0, 0, 65536, false, 0, 15);
            RegisterUnit reg8 = RegisterUnit.NewRegisterUnit(DataHandling.EnumNameToString(StandardModbus.MODBUS_Single_Coil_Hex), Type.BIT, InputBase.HEXADECIMAL, false, 0, 0, 65536, false, 0, 15);

            // The read list gets reg1 to reg6 in order, so Find picks reg1 as its first BIT unit
            // and reg3 as its first WORD unit. reg2 and reg4 appear only in this list.
            readRemoteRegTableList.Add(reg1);
            readRemoteRegTableList.Add(reg2);
            readRemoteRegTableList.Add(reg3);
            readRemoteRegTableList.Add(reg4);
            readRemoteRegTableList.Add(reg5);
            readRemoteRegTableList.Add(reg6);

            // The write list gets reg1, reg3, reg8, reg7, reg5, reg6. Its first BIT and first WORD
            // are again reg1 and reg3. reg7 and reg8 appear only here. reg1, reg3, reg5 and reg6
            // are the same objects as in the read list, so editing one changes both lists.
            writeRemoteRegTableList.Add(reg1);
            writeRemoteRegTableList.Add(reg3);
            writeRemoteRegTableList.Add(reg8);
            writeRemoteRegTableList.Add(reg7);
            writeRemoteRegTableList.Add(reg5);
            writeRemoteRegTableList.Add(reg6);
        }

        /// <summary>
        /// Same contract as the standard version: both lists must be non-null, and this method only
        /// appends. It builds fourteen units and shares twelve of them between the two lists.
        /// </summary>
        public void GetSlaveAHCommonRegisterUnitList(ref List<RegisterUnit> readRemoteRegTableList, ref List<RegisterUnit> writeRemoteRegTableList)
        {
            // The fourth argument is true only for the X and Y bit units; every other unit passes
            // false.
            RegisterUnit reg1 = RegisterUnit.NewRegisterUnit("X", Type.BIT, InputBase.DECIMAL, true, 0, 24576, 2048, false, 0, 15);//從0x6000開始，0x6000-0x67FF,共2048個Bit
            RegisterUnit reg2 = RegisterUnit.NewRegisterUnit("X", Type.WORD, InputBase.DECIMAL, false, 0, 32768, 128, false, 0, 15);//從0x8000開始，共128個Reg
            RegisterUnit reg3 = RegisterUnit.NewRegisterUnit("Y", Type.BIT, InputBase.DECIMAL, true, 0, 40960, 2048, false, 0, 15);//從0xA000開始，0xA000-0xA7FF,共2048個Bit
            RegisterUnit reg4 = RegisterUnit.NewRegisterUnit("Y", Type.WORD, InputBase.DECIMAL, false, 0, 40960, 128, false, 0, 15);//從0xA000開始，共128個Reg   
            RegisterUnit reg5 = RegisterUnit.NewRegisterUnit("M", Type.BIT, InputBase.DECIMAL, false, 0, 0, 8192, false, 0, 15);//從0開始，0-8191,共8192Bit
            RegisterUnit reg6 = RegisterUnit.NewRegisterUnit("SM", Type.BIT, InputBase.DECIMAL, false, 0, 16384, 2048, false, 0, 15);//從0x4000開始，0x4000-0x47FF,共2048個Bit
            RegisterUnit reg7 = RegisterUnit.NewRegisterUnit("SR", Type.WORD, InputBase.DECIMAL, false, 0, 49152, 2048, false, 0, 15);//從0xC000開始，共2048個Reg
            RegisterUnit reg8 = RegisterUnit.NewRegisterUnit("D", Type.WORD, InputBase.DECIMAL, false, 0, 0, 16384, false, 0, 15);//從0開始，0-16383,共16384Reg
            RegisterUnit reg9 = RegisterUnit.NewRegisterUnit("S", Type.BIT, InputBase.DECIMAL, false, 0, 20480, 2048, false, 0, 15);//從0x5000開始，0x5000-0x57FF,共2048個Bit
            RegisterUnit reg10 = RegisterUnit.NewRegisterUnit("T", Type.BIT, InputBase.DECIMAL, false, 0, 57344, 2048, false, 0, 15);//從0xE000開始，0xE000-0xE7FF,共2048個Bit
            RegisterUnit reg11 = RegisterUnit.NewRegisterUnit("T", Type.WORD, InputBase.DECIMAL, false, 0, 57344, 2048, false, 0, 15);//從0xE000開始，共2048個Reg
            RegisterUnit reg12 = RegisterUnit.NewRegisterUnit("C", Type.BIT, InputBase.DECIMAL, false, 0, 61440, 2048, false, 0, 15);//從0xF000開始，0xF000-0xF7ff,共2048個Bit
            RegisterUnit reg13 = RegisterUnit.NewRegisterUnit("C", Type.WORD, InputBase.DECIMAL, false, 0, 61440, 2048, false, 0, 15);//從0xF000開始，共2048個Reg
            RegisterUnit reg14 = RegisterUnit.NewRegisterUnit("E", Type.WORD, InputBase.DECIMAL, false, 0, 65024, 32, false, 0, 15);//從0xFE00開始，共32個Reg

            // All fourteen units go to the read list. There Find returns reg1, the X bit unit, for
            // BIT and reg2, the X word unit, for WORD.
            readRemoteRegTableList.Add(reg1);
            readRemoteRegTableList.Add(reg2);

            readRemoteRegTableList.Add(reg3);
            readRemoteRegTableList.Add(reg4);

            readRemoteRegTableList.Add(reg5);

            readRemoteRegTableList.Add(reg6);
            readRemoteRegTableList.Add(reg7);

            readRemoteRegTableList.Add(reg8);

            readRemoteRegTableList.Add(reg9);

            readRemoteRegTableList.Add(reg10);
            readRemoteRegTableList.Add(reg11);

            readRemoteRegTableList.Add(reg12);
            readRemoteRegTableList.Add(reg13);

            readRemoteRegTableList.Add(reg14);

            // The write list omits both X units, leaving twelve entries. So Find returns reg3, the
            // Y bit unit, for BIT and reg4, the Y word unit, for WORD.
            writeRemoteRegTableList.Add(reg3);
            writeRemoteRegTableList.Add(reg4);

            writeRemoteRegTableList.Add(reg5);

            writeRemoteRegTableList.Add(reg6);
            writeRemoteRegTableList.Add(reg7);

            writeRemoteRegTableList.Add(reg8);

            writeRemoteRegTableList.Add(reg9);

            writeRemoteRegTableList.Add(reg10);
            writeRemoteRegTableList.Add(reg11);

            writeRemoteRegTableList.Add(reg12);

            writeRemoteRegTableList.Add(reg13);

            writeRemoteRegTableList.Add(reg14);
        }
        //從大Enum判斷是哪個CoType
        public static StandardModbus GetStandardModbusRegType(string value)
        {
            // Matches value against each member name with an exact, case-sensitive Equals. Null or
            // a name that is no member gives INVAILD, and so does the text "INVAILD" itself.
            StandardModbus result = StandardModbus.INVAILD;
            if (value == null) return result;

            foreach (string str in Enum.GetNames(typeof(StandardModbus)))
            {
                if (value.Equals(str))
                {
                    // The string comes from Enum.GetNames, so TryParse succeeds, and break stops
                    // at the first equal name.
                    Enum.TryParse(str, out result);
                    break;
                }
            }
            return result;
        }

    }
}
