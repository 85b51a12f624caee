/*
 * Fixed register-number ranges, as Start/End pairs, for the status and error-code blocks of
 * several protocols. CANopen, EIP and ModbusTCP each have one pair, while the Modbus ranges sit in
 * paired dictionaries looked up by an integer key.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public static class RegDefine
    {
        public static readonly int Status_AS_CANopen_Start = 826;
        public static readonly int Status_AS_CANopen_End = 829;

        public static readonly int ErrCode_AS_CANopen_Start = 830;
        public static readonly int ErrCode_AS_CANopen_End = 893;

        public static readonly int Status_AS_EIP_Start = 1408;
        public static readonly int Status_AS_EIP_End = 1439;

        public static readonly int ErrCode_AS_EIP_Start = 1020;
        public static readonly int ErrCode_AS_EIP_End = 1051;

        public static readonly int Status_AS_ModbusTCP_Start = 1232;
        public static readonly int Status_AS_ModbusTCP_End = 1263;

        public static readonly int ErrCode_AS_ModbusTCP_Start = 1152;
        public static readonly int ErrCode_AS_ModbusTCP_End = 1183;

        /// <summary>
        /// The Start and End dictionaries share the keys 1, 2, 4 and 5, so look up the same key in
        /// both: key 2 gives 928 and 959. A key in neither, such as 3, makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int, int> Status_AS_Modbus_Start = new Dictionary<int, int>() { { 1, 816 }, { 2, 928 }, { 4, 1776 }, { 5, 1888 } };
        public static readonly Dictionary<int, int> Status_AS_Modbus_End = new Dictionary<int, int>() { { 1, 847 }, { 2, 959 }, { 4, 1807 }, { 5, 1919 } };

        public static readonly Dictionary<int, int> ErrCode_AS_Modbus_Start = new Dictionary<int, int>() { { 1, 1340 }, { 2, 1380 }, { 4, 1440 }, { 5, 1480 } };
        public static readonly Dictionary<int, int> ErrCode_AS_Modbus_End = new Dictionary<int, int>() { { 1, 1371 }, { 2, 1411 }, { 4, 1471 }, { 5, 1511 } };
    }
}
