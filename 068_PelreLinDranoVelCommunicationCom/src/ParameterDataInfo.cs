/*
 * Collects CPU parameter descriptions keyed by Modbus address and decodes their raw reply bytes
 * into typed values. Callers register each address either with a type and byte size or with raw
 * bytes. Both Add overloads ignore an address already in the list, so the first registration wins.
 * Each CPUParameter turns its RawData into a value of its ValueType, and DumpDataInfo writes the
 * whole list to ErrorProcessor.Record.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// For cpu parameter received data parser
    /// </summary>
    public class ParameterDataInfo
    {
        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public object DeviceID { get; set; }

        public List<CPUParameter> CPUParameterList { get; set; }

        public ParameterDataInfo()
        {
            CPUParameterList = new List<CPUParameter>();
        }

        public void Add<T>(ushort address) where T : unmanaged
        {
            // Marshal.SizeOf gives the unmanaged size, so Add<ushort> records 2 bytes, Add<int> 4
            // and Add<double> 8.
            Add(address, typeof(T), System.Runtime.InteropServices.Marshal.SizeOf<T>());
        }

        public void Add(ushort address, byte[] rawData)
        {
            // Because an existing address makes this return early, raw bytes passed here for an
            // address already registered with a type are dropped.
            bool exist = CPUParameterList.Any(x => x.ModbusAddress == address);
            if (exist)
                return;

            // ToArray stores a copy, so later changes to the caller's array do not reach the
            // entry. A null array throws.
            CPUParameterList.Add(
                new CPUParameter()
                {
                    ModbusAddress = address,
                    RawData = rawData.ToArray(),
                });
        }

        public void Add(ushort modbusAddress, Type type, int size)
        {
            bool exist = CPUParameterList.Any(x => x.ModbusAddress == modbusAddress);
            if (exist)
                return;

            CPUParameterList.Add(
                new CPUParameter()
                {
                    ModbusAddress = modbusAddress,
                    ValueType = type,
                    ValueTypeSize = size,
                });
        }

        public void DumpDataInfo()
        {
            string data = "\n# Dump - ParameterDataInfo";
            // A null or empty list makes this test false, so only the heading line is recorded.
            // Otherwise a total follows, then one numbered block per parameter such as
            // [0]CPUParameter:.
            if (this.CPUParameterList?.Count > 0)
            {
                data += $"(Total: { this.CPUParameterList.Count })\n";
                for (int i = 0; i < CPUParameterList.Count; i++)
                {
                    string deviceHeader = string.Empty;
                    string deviceInfo = string.Empty;

                    deviceHeader = "[" + i + "]" + $"CPUParameter: \n";
                    CPUParameterList[i].DumpDataInfo(out deviceInfo);
                    data += deviceHeader + deviceInfo + "\n";
                }
            }

            ErrorProcessor.Record(data);
        }

        public class CPUParameter
        {
            public int ModbusAddress { get; set; }

            public byte[] RawData { get; set; }

            public Type ValueType { get; set; }

            public int ValueTypeSize { get; set; }

            public object GetValue()
            {
                object result = null;
                bool littleEndian = BitConverter.IsLittleEndian;

                // With no reply bytes yet, the result is null rather than a default value.
                if (this.RawData == null)
                    return result;

                if (this.ValueType.Equals(typeof(UInt16)))
                {
                    // Numeric types go through CommProcessUtilies.ToStructure together with the
                    // host byte-order flag. A ValueType matching none of the listed types leaves
                    // the result null.
                    result = CommProcessUtilies.ToStructure<ushort>(RawData, littleEndian);
                }
                else if (this.ValueType.Equals(typeof(Int16)))
                {
                    result = CommProcessUtilies.ToStructure<short>(RawData, littleEndian);
                }
                else if (this.ValueType.Equals(typeof(UInt32)))
                {
                    result = CommProcessUtilies.ToStructure<uint>(RawData, littleEndian);
                }
                else if (this.ValueType.Equals(typeof(Int32)))
                {
                    result = CommProcessUtilies.ToStructure<int>(RawData, littleEndian);
                }
                else if (this.ValueType.Equals(typeof(UInt64)))
                {
                    result = CommProcessUtilies.ToStructure<ulong>(RawData, littleEndian);
                }
                else if (this.ValueType.Equals(typeof(Int64)))
                {
                    result = CommProcessUtilies.ToStructure<long>(RawData, littleEndian);
                }
                else if (this.ValueType.Equals(typeof(float)))
                {
                    result = CommProcessUtilies.ToStructure<float>(RawData, littleEndian);
                }
                else if (this.ValueType.Equals(typeof(double)))
                {
                    result = CommProcessUtilies.ToStructure<double>(RawData, littleEndian);
                }
                else if (this.ValueType.Equals(typeof(string)))
                {
                    // Strings are read as UTF-16 little-endian with every NUL character removed,
                    // so bytes 41 00 42 00 00 00 become AB.
                    result = System.Text.Encoding.Unicode.GetString(this.RawData).Replace("\0", string.Empty);
                }
                return result;
            }

            public void DumpDataInfo(out string data)
            {
                data = String.Empty;

                // The address prints as four upper-case hex digits, so 4096 shows as 1000. RawData
                // prints as hyphen-separated hex such as 01-2A. A null RawData makes the length
                // test false and prints nothing.
                data = $"ModbusAddress: { ModbusAddress.ToString("X4") }\n" +
                    $"ValueType: { ValueType?.ToString() }\n" +
                    $"ValueTypeSize: { ValueTypeSize }\n" +
                     $"RawData: { (RawData?.Length >= 0 ? BitConverter.ToString(RawData) : string.Empty) }\n";
            }
        }
    }
}
