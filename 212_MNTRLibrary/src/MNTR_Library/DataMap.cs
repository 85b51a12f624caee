/*
 * Holds lookup tables that turn protocol code bytes into baud rates, sample times, channel limits,
 * checksum, variable, table and protocol kinds, plus a reverse type-to-code table. Its static
 * members hold the frame header byte patterns and a map from communication status to ack status,
 * and these are shared across instances. MNTR_Common.FindHeader walks HeaderList to classify
 * incoming bytes.
 */
using System;
using System.Collections.Generic;

namespace MNTR_Library
{
    internal class DataMap
    {
        /// <summary>
        /// Reading any of these tables with the indexer and a code that is not listed throws
        /// KeyNotFoundException, so use TryGetValue for untrusted bytes.
        /// </summary>
        public Dictionary<byte, int> Cmd0x76_Baudrate = new Dictionary<byte, int>()
        {
            {0x10,12000000 },
            { 0x01,921000},
            {0x02, 750000},
            { 0x03, 625000 },
            { 0x04, 256000},
            { 0x05, 115200 },
            { 0x06, 57600 },
            { 0x07, 38400 },
        };

        public Dictionary<byte,  int> Cmd0x76_CycleSampleTime = new Dictionary<byte, int>()
        {
            {0x10, 10 },
            { 0x01, 20},
            {0x02, 50},
            { 0x03, 100 },
            { 0x04,200},          
        };

        /// <summary>
        /// Keys are ushort, not byte; a byte code still works because it converts implicitly. The
        /// values 4, 8 and 20 match the channel buckets returned by MNTR_Common.GetMaxScopeChnNum.
        /// </summary>
        public Dictionary<ushort, byte> Cmd0x76_ChannelMaxNumber = new Dictionary<ushort, byte>()
        {
            {0x00, 4},
            {0x01, 8},
            {0x02, 20},
        };

        public Dictionary<byte, CheckSumType> Cmd0x74_CheckSumType = new Dictionary<byte, CheckSumType>()
        {
            {0x00, CheckSumType.LRC },
            {0x01, CheckSumType.CRC}
        };

        /// <summary>
        /// Code 0x00 yields a null Type, so callers must handle null before using the result, and
        /// 0xFF yields typeof(DBNull).
        /// </summary>
        public Dictionary<byte, Type> Cmd0x74_VariableType = new Dictionary<byte, Type>()
        {
            { 0x00, null },
            {0x01, typeof(byte) },
            {0x02, typeof(sbyte) },
            {0x03, typeof(ushort) },
            {0x04, typeof(short) },
            {0x05, typeof(UInt32)},
            {0x06, typeof(Int32)},
            {0x07, typeof(float)},
            {0x08, typeof(UInt64)},
            {0x09, typeof(Int64)},
            {0x0A, typeof(double)},
            {0xFF, typeof(DBNull)},
        };

        /// <summary>
        /// Reverse of Cmd0x74_VariableType without the 0x00 entry, because a Dictionary rejects a
        /// null key; keep both tables in step when adding a type.
        /// </summary>
        public Dictionary<Type, byte> Cmd0x7900_VariableTypeToCode = new Dictionary<Type, byte>()
        {
            {typeof(byte),0x01 },
            {typeof(sbyte),0x02 },
            {typeof(ushort),0x03 },
            {typeof(short),0x04 },
            {typeof(UInt32),0x05 },
            {typeof(Int32),0x06},
            {typeof(float),0x07},
            {typeof(UInt64),0x08},
            {typeof(Int64),0x09},
            {typeof(double),0x0A},
            {typeof(DBNull),0xFF},
        };

        public Dictionary<byte, TableType> Cmd0x74_TableType = new Dictionary<byte, TableType>()
        {
            { 0x00, TableType.Default_Monitor_Table},
            { 0x01, TableType.CANOpen_Table },
            { 0x02, TableType.Modbus_Table },
            { 0x03, TableType.Debug_Table },
        };

        /// <summary>
        /// No entry exists for 0x02, so that code fails a lookup.
        /// </summary>
        public Dictionary<byte, ProtocolVersion> Cmd0x76_ProtocolVersion = new Dictionary<byte, ProtocolVersion>()
        {
            {0x00, ProtocolVersion.MNTR1_0 },
            {0x01, ProtocolVersion.MNTR2_0 },
            {0x03, ProtocolVersion.MNTR3_0 }
        };

        public Dictionary<byte, byte> Cmd0x75_CPU_Address_Step = new Dictionary<byte, byte>
        {
            { 0x00, 0x02},
            { 0x01, 0x01}
        };

        //              (cpu idx, cpu tbl size)
        public Dictionary<(byte, byte), string> Cmd0x77_TableName = new Dictionary<(byte, byte), string>();

        /// <summary>
        /// FindHeader checks entries in this order: Scope compares four bytes from input index 0,
        /// while Cmd03 and Cmd06 compare two bytes from index 1. For example, input {0x01, 0xFF,
        /// 0x03, ...} matches Cmd03.
        /// </summary>
        public static List<(DataHeader header, byte[] code)> HeaderList = new List<(DataHeader header, byte[] code)>()
        {
            (DataHeader.Scope, new byte[]{ 0xFF, 0x77, 0xAA, 0x55} ),
            (DataHeader.Cmd03, new byte[]{ 0xFF, 0x03} ),
            (DataHeader.Cmd06, new byte[]{ 0xFF, 0x06} ),
        };

        /// <summary>
        /// Holds the same bytes as HeaderList, so a change to one must be copied to the other.
        /// </summary>
        public static Dictionary<DataHeader, byte[]> HeaderDictionary = new Dictionary<DataHeader, byte[]>()
         {
             { DataHeader.Scope, new byte[]{ 0xFF, 0x77, 0xAA, 0x55} },
             { DataHeader.Cmd03, new byte[]{ 0xFF, 0x03} },
             { DataHeader.Cmd06, new byte[]{ 0xFF, 0x06} },
         };

        /// <summary>
        /// CRC_Error is reported as Data_Error; the other statuses keep their names.
        /// </summary>
        public static Dictionary<PelreLin.CYVORA.Communication.Status, AckStatus> statusParser = new Dictionary<PelreLin.CYVORA.Communication.Status, AckStatus>()
        {
             { PelreLin.CYVORA.Communication.Status.Pass, AckStatus.Pass },
             { PelreLin.CYVORA.Communication.Status.Timeout, AckStatus.Timeout },
             { PelreLin.CYVORA.Communication.Status.CRC_Error, AckStatus.Data_Error },
             { PelreLin.CYVORA.Communication.Status.NA, AckStatus.NA },
        };
    }
}
