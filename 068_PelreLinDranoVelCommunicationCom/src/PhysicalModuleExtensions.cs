/*
 * Computes the CRC-32 codes, using System.IO.Hashing, that IOModuleDataInfo combines into its I/O
 * table code. Multi-byte numbers are turned big-endian before hashing, so the code does not depend
 * on the machine's byte order. The list overloads return the live Crc32 so the caller can keep
 * appending, while the single-module overload finishes the hash and returns its four bytes.
 */
using System;
using System.IO;
using System.IO.Hashing;
using System.Linq;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public static class PhysicalModuleExtensions
    {
        public static byte[] CalculateIOTableCode(this PhysicalModule src)
        {
            // Wraps the module in a one-element array and finishes the hash, giving the same four
            // bytes as hashing a list that holds only this module.
            return CalculateIOTableCode(new PhysicalModule[] { src }).GetHashAndReset();
        }

        public static Crc32 CalculateIOTableCode(this IEnumerable<PhysicalModule> src)
        {
            // All modules share one accumulator, so the result depends on the order of the
            // modules.
            Crc32 calc = new Crc32();

            foreach (var PM in src)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // A module with no ParameterData adds no parameter bytes.
                    var userParameterDatas = PM.ParameterData?.UserParameterDataList;
                    foreach (var data in userParameterDatas ?? Enumerable.Empty<ParameterValue>())
                    {
                        byte[] bytes;


                        switch (data.Value)
                        {
                            // Byte arrays are written as stored and skip the reversal below by way
                            // of continue.
                            case byte[] values:

                                // 因為 byte[] 已能確保順序為大端 (Big-Endian)
                                ms.Write(values, 0, values.Length);
                                continue;

                            case Int16 values:
                                bytes = BitConverter.GetBytes(values);
                                break;

                            case UInt16 values:
                                bytes = BitConverter.GetBytes(values);
                                break;

                            case Int32 values:
                                bytes = BitConverter.GetBytes(values);
                                break;

                            case UInt32 values:
                                bytes = BitConverter.GetBytes(values);
                                break;

                            case float values:
                                bytes = BitConverter.GetBytes(values);
                                break;

                            case double values:
                                bytes = BitConverter.GetBytes(values);
                                break;

                            // Any other type, and a null value, throws NotSupportedException,
                            // which stops the whole hash.
                            default:
                                throw new NotSupportedException($"The type ({data.Value?.GetType().FullName}) of ParameterData is not supported.");
                        }

                        // Makes numbers big-endian: UInt16 0x1234 is written as 12 34. A float or
                        // double is reversed as a whole, unlike the word swap in PackUserData.
                        if ((bytes.Length > 1) && (BitConverter.IsLittleEndian))
                        {
                            Array.Reverse(bytes);
                        }

                        ms.Write(bytes, 0, bytes.Length);
                    }
                    // Append(Stream) reads from the current position, and the writes left that
                    // position at the end, so without this rewind no parameter bytes would reach
                    // the hash.
                    ms.Position = 0;

                    // Rack and slot are ints, so each adds four bytes; rack 1 becomes 00 00 00 01
                    // after the reversal below.
                    var rackNo = BitConverter.GetBytes(PM.RackNo);
                    var slotNo = BitConverter.GetBytes(PM.SlotNo);
                    // ConfigData must be set; a null one throws here, before anything from this
                    // module reaches the hash.
                    var moduleID = BitConverter.GetBytes(PM.ConfigData.moduleID);
                    var inputStartNo = BitConverter.GetBytes(PM.ConfigData.dInStartNo);
                    var inputLength = BitConverter.GetBytes(PM.ConfigData.dInLength);
                    var outputStartNo = BitConverter.GetBytes(PM.ConfigData.dOutStartNo);
                    var outputLength = BitConverter.GetBytes(PM.ConfigData.dOutLength);
                    var xStartNo = BitConverter.GetBytes(PM.ConfigData.xStartNo);
                    var xLength = BitConverter.GetBytes(PM.ConfigData.xLength);
                    var yStartNo = BitConverter.GetBytes(PM.ConfigData.yStartNo);
                    var yLength = BitConverter.GetBytes(PM.ConfigData.yLength);
                    var buffer1_D_StartNo = BitConverter.GetBytes(PM.ConfigData.buffer1_D_StartNo);
                    var buffer2_D_StartNo = BitConverter.GetBytes(PM.ConfigData.buffer2_D_StartNo);

                    // The function-card flag is the first byte hashed for each module, ahead of
                    // rack and slot.
                    calc.Append(new byte[] { (PM.IsSupportFunctionCard ? (byte)0x01 : (byte)0x00)});

                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(rackNo);
                        Array.Reverse(slotNo);
                        Array.Reverse(moduleID);
                        Array.Reverse(inputStartNo);
                        Array.Reverse(inputLength);
                        Array.Reverse(outputStartNo);
                        Array.Reverse(outputLength);
                        Array.Reverse(xStartNo);
                        Array.Reverse(xLength);
                        Array.Reverse(yStartNo);
                        Array.Reverse(yLength);
                        Array.Reverse(buffer1_D_StartNo);
                        Array.Reverse(buffer2_D_StartNo);
                    }

                    // This append order is part of the code, so any change in order or width gives
                    // a different CRC.
                    calc.Append(rackNo);
                    calc.Append(slotNo);
                    // Hashes the version bytes as stored, with no reversal.
                    calc.Append(PM.ConfigData.version);
                    calc.Append(moduleID);
                    calc.Append(inputStartNo);
                    calc.Append(inputLength);
                    calc.Append(outputStartNo);
                    calc.Append(outputLength);
                    calc.Append(xStartNo);
                    calc.Append(xLength);
                    calc.Append(yStartNo);
                    calc.Append(yLength);
                    calc.Append(buffer1_D_StartNo);
                    calc.Append(buffer2_D_StartNo);

                    // Parameter bytes come last for each module, after all of its configuration
                    // fields.
                    calc.Append(ms);
                }
            }

            // Returned unfinished, so the caller reads it with GetCurrentHash or GetHashAndReset.
            return calc;
        }

        /// <summary>
        /// Hashes the CPU parameter blocks in sequence order as one stream; a null sequence or a
        /// null RawData throws.
        /// </summary>
        public static Crc32 CalculateIOTableCode(this IEnumerable<ParameterDataInfo.CPUParameter> src)
        {
            Crc32 calc = new Crc32();

            using (MemoryStream ms = new MemoryStream())
            {
                foreach (var ROM in src)
                {
                    var rawData = ROM.RawData;
                    // On little-endian machines, reverses each block longer than one byte as a
                    // whole, so 01 02 03 04 is hashed as 04 03 02 01.
                    if ((ROM.RawData.Length > 1)
                            && (BitConverter.IsLittleEndian))
                    {
                        // A copy is reversed, so the caller's RawData keeps its byte order.
                        rawData = (byte[])ROM.RawData.Clone();
                        Array.Reverse(rawData);
                    }

                    ms.Write(rawData, 0, rawData.Length);
                }
                // Rewinds the stream so that Append(Stream) reads it from the start.
                ms.Position = 0;

                calc.Append(ms);
            }

            // Left unfinished so that IOModuleDataInfo can append the zero bytes and the module
            // codes to the same CRC.
            return calc;
        }
    }
}
