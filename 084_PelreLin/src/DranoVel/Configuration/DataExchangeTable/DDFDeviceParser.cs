/*
 * Builds the read and write register tables for data exchange from a device description, one
 * static method per role or protocol. Each method gets the register list for the description's
 * current version from its parser, filters it into a read list and a write list, and returns them
 * as a tuple with the read list first. Nothing is kept between calls. The slave table also swaps
 * the E entries for one synthetic entry built by NewRegisterUnit.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.Collections.Generic;
using System.Linq;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public static class DDFDeviceParser
    {
        public static Tuple<List<RegisterUnit>, List<RegisterUnit>> GetMasterRegisterTableForModbus(DeviceDescription ddf)
        {
            List<RegisterUnit> registerList = new List<RegisterUnit>();
            // The out argument replaces the list created just above, so the result is whatever the
            // parser returns for ddf.CurrentVersion.
            ddf.Parser.GetRegisterList(ddf.CurrentVersion, out registerList);

            List<RegisterUnit> readList = new List<RegisterUnit>();
            List<RegisterUnit> writeList = new List<RegisterUnit>();


            // Modbus uses the register's own exchange visibility flags, so one register can land
            // in the read list, the write list, both or neither.
            readList = registerList.FindAll(regUnit => { return regUnit.DataExchReadLocalVisible; });
            writeList = registerList.FindAll(regUnit => { return regUnit.DataExchWriteLocalVisible; });

            return Tuple.Create(readList, writeList);
        }

        public static Tuple<List<RegisterUnit>, List<RegisterUnit>> GetMasterRegisterTableForEIP(DeviceDescription ddf)
        {
            List<RegisterUnit> registerList = new List<RegisterUnit>();
            ddf.Parser.GetRegisterList(ddf.CurrentVersion, out registerList);
            List<RegisterUnit> readList = new List<RegisterUnit>();
            List<RegisterUnit> writeList = new List<RegisterUnit>();
            // With the EIP_TAG_XYW test option on, Y words are added to reading, and X and Y words
            // to writing, on top of the D words and M bits both branches keep.
            if (PelreLin.DranoVel.Programming.Utility.Function.FileUtility.HasFwTestOptionEnable("EIP_TAG_XYW"))
            {
                readList = registerList.FindAll(regUnit => { return (regUnit.DeviceName.Equals(EnumRegisterDevices.D.ToString()) && regUnit.Type == Type.WORD) || (regUnit.DeviceName.Equals(EnumRegisterDevices.M.ToString()) && regUnit.Type == Type.BIT) || (regUnit.DeviceName.Equals(EnumRegisterDevices.Y.ToString()) && regUnit.Type == Type.WORD); });
                writeList = registerList.FindAll(regUnit => { return (regUnit.DeviceName.Equals(EnumRegisterDevices.D.ToString()) && regUnit.Type == Type.WORD) || (regUnit.DeviceName.Equals(EnumRegisterDevices.M.ToString()) && regUnit.Type == Type.BIT) || (regUnit.DeviceName.Equals(EnumRegisterDevices.X.ToString()) && regUnit.Type == Type.WORD) || (regUnit.DeviceName.Equals(EnumRegisterDevices.Y.ToString()) && regUnit.Type == Type.WORD); });
            }
            else
            {
                readList = registerList.FindAll(regUnit => { return (regUnit.DeviceName.Equals(EnumRegisterDevices.D.ToString()) && regUnit.Type == Type.WORD) || (regUnit.DeviceName.Equals(EnumRegisterDevices.M.ToString()) && regUnit.Type == Type.BIT); });
                writeList = registerList.FindAll(regUnit => { return (regUnit.DeviceName.Equals(EnumRegisterDevices.D.ToString()) && regUnit.Type == Type.WORD) || (regUnit.DeviceName.Equals(EnumRegisterDevices.M.ToString()) && regUnit.Type == Type.BIT); });
            }
            // OrderBy is stable, so units keep their parser order within one device name, e.g. D
            // entries come before M, then Y. The Select sets Type on the same objects it returns,
            // so an M BIT unit comes back as WORD.
            List<RegisterUnit> finalReadList = readList.OrderBy(item => item.DeviceName).Select(item => { item.Type = Type.WORD; return item; }).ToList();
            List<RegisterUnit> finalWriteList = writeList.OrderBy(item => item.DeviceName).Select(item => { item.Type = Type.WORD; return item; }).ToList();
            return Tuple.Create(finalReadList, finalWriteList);
        }

        public static Tuple<List<RegisterUnit>, List<RegisterUnit>> GetMasterRegisterTableForCANopen(DeviceDescription ddf)
        {
            List<RegisterUnit> registerList = new List<RegisterUnit>();
            ddf.Parser.GetRegisterList(ddf.CurrentVersion, out registerList);

            List<RegisterUnit> readList = new List<RegisterUnit>();
            List<RegisterUnit> writeList = new List<RegisterUnit>();


            // CANopen keeps only D words on both sides. FindAll builds two separate lists that
            // hold the same unit objects.
            readList = registerList.FindAll(regUnit => { return regUnit.DeviceName.Equals(EnumRegisterDevices.D.ToString()) && regUnit.Type == Type.WORD; });
            writeList = registerList.FindAll(regUnit => { return regUnit.DeviceName.Equals(EnumRegisterDevices.D.ToString()) && regUnit.Type == Type.WORD; });

            return Tuple.Create(readList, writeList);
        }

        public static Tuple<List<RegisterUnit>, List<RegisterUnit>> GetSlaveRegisterTable(DeviceDescription ddf)
        {
            // Drops D bit entries and every E entry whatever its type; both lists are filtered
            // with it after visibility is applied.
            Predicate<RegisterUnit> predicate = (item) =>
            {
                return (item.DeviceName.Equals(EnumRegisterDevices.D.ToString()) && item.Type == Type.BIT) ||
                       (item.DeviceName.Equals(EnumRegisterDevices.E.ToString()));
            };
            List<RegisterUnit> registerList_status = new List<RegisterUnit>();
            ddf.Parser.GetRegisterList(ddf.CurrentVersion, out registerList_status);

            List<RegisterUnit> registerList_control = new List<RegisterUnit>();
            // A second parser call supplies the write side, so reading and writing are built from
            // separate list instances.
            ddf.Parser.GetRegisterList(ddf.CurrentVersion, out registerList_control);

            // Checked before the predicate strips E entries, so their presence is remembered for
            // the replacement below.
            var exist = registerList_status.Exists(regUnit => { return regUnit.DeviceName.Equals(EnumRegisterDevices.E.ToString()); });
            List<RegisterUnit> readList = new List<RegisterUnit>();
            List<RegisterUnit> writeList = new List<RegisterUnit>();
            readList = registerList_status.FindAll(regUnit => { return regUnit.Visible; });
            // Writing also excludes X registers, which reading keeps if visible.
            writeList = registerList_control.FindAll(regUnit => { return regUnit.Visible && !regUnit.DeviceName.Equals(EnumRegisterDevices.X.ToString()); });
            readList.RemoveAll(predicate);
            writeList.RemoveAll(predicate);
            if (exist)
            {
                // All E entries collapse into one WORD entry in hexadecimal input, starting at
                // user address 0 and memory start 65024, ten addresses long. The same object is
                // added to both lists.
                RegisterUnit registerUnit = NewRegisterUnit(EnumRegisterDevices.E.ToString(), Type.WORD, InputBase.HEXADECIMAL, false, 0, Convert.ToUInt64(65024), 10);
                readList.Add(registerUnit);
                writeList.Add(registerUnit);
            }
            return Tuple.Create(readList, writeList);
        }

        /// <summary>
        /// Builds a unit with exactly one address range; the parser-side AddressInfo is given null.
        /// </summary>
        public static RegisterUnit NewRegisterUnit(string registerName, Type dataType, InputBase baseType, bool canDot, ulong userBeginAddress, ulong modbusBeginAddress, ulong addressLength)
        {
            return new RegisterUnit()
            {
                DeviceName = registerName,
                Type = dataType,
                InputBase = baseType,
                CanDot = canDot,
                AddressInfoList = new List<RegisterUnit.AddressInfo>()
            {
                new RegisterUnit.AddressInfo(null)
                {
                    // The user-facing start goes to DeviceStart, while the value passed as
                    // modbusBeginAddress goes to HexMemoryStart.
                    DeviceStart = userBeginAddress,
                    HexMemoryStart = modbusBeginAddress,
                    AddressLength =addressLength
                }
            }
            };
        }
    }
}
