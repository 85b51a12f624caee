/*
 * Byte-offset tables for the ECam communication buffers. Each enum member is the previous member
 * plus that field's byte size, so a value is where its field starts and the last member is the
 * total size of the header or item. The AS and C2000 layouts are kept side by side for the cam
 * data header, the cam table header and the table items. Two more enums lay out the servo data
 * headers. The table encoder uses ECamTableItemAS to size and place each item.
 */
namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal enum ECamDataCommHeaderAS
    {
        DataLength = 0,
        CamID = (DataLength + 4),
        SymbolName = (CamID + 2),
        /// <summary>
        /// SymbolName reserves 32 bytes, so in the AS header the raw-data address starts at 38 and
        /// the raw data at 54; the C2000 header has no name field and its raw data starts at 22.
        /// </summary>
        RawDataBeginAddr = (SymbolName + 32),
        RawDataLength = (RawDataBeginAddr + 4),
        HeaderCheckSum = (RawDataLength + 4),
        RawDataCheckSum = (HeaderCheckSum + 4),
        //Begin of Rawdata Array
        RawDataBegin = (RawDataCheckSum + 4),
    };

    internal enum ECamDataCommHeaderC2000
    {
        DataLength = 0,
        CamID = (DataLength + 4),
        RawDataBeginAddr = (CamID + 2),
        RawDataLength = (RawDataBeginAddr + 4),
        HeaderCheckSum = (RawDataLength + 4),
        RawDataCheckSum = (HeaderCheckSum + 4),
        //Begin of Rawdata Array
        RawDataBegin = (RawDataCheckSum + 4),
    };

    internal enum ECamServoDataCommHeader
    {
        ServoNumber = 0,
        /// <summary>
        /// ServoNumber is one byte and ServoDataArrayNumber is two, so ServoSyncPLC starts at 3 and
        /// the ECam item data at 4.
        /// </summary>
        ServoDataArrayNumber = (ServoNumber + 1),
        ServoSyncPLC = (ServoDataArrayNumber + 2),
        ServoEcamItem = (ServoSyncPLC + 1),
    };
    internal enum ECamServoUploadDataCommHeader
    {
        ServoNumber = 0,
        ServoDataArrayNumber = (ServoNumber + 1),
        ServoEcamSegNumber = (ServoDataArrayNumber + 2),
        ServoSyncPLC = (ServoEcamSegNumber + 2),
        ServoECAMName = (ServoSyncPLC + 1),
    };

    internal enum ECamTableDataCommHeaderAS
    {
        //ECamTable的Header資訊(6 bytes)
        TableHeaderLength = 0,
        ECamCount = (TableHeaderLength + 2),
        ItemLength = (ECamCount + 2),

        //Header區段Checksum(4 bytes)(存放TableHeaderLength、ECamCount、ItemLength的Checksum)
        HeaderCheckSum = (ItemLength + 2),

        //ECamTable中Item區段的Checksum(4 bytes)
        TableInfoCheckSum = (HeaderCheckSum + 4),
        //ECamTable中的Item  
        TableBegin = (TableInfoCheckSum + 4),
    };

    internal enum ECamTableDataCommHeaderC2000
    {
        //ECamTable的Header資訊(6 bytes)
        TableHeaderLength = 0,
        ECamCount = (TableHeaderLength + 2),
        ItemLength = (ECamCount + 2),

        //Header區段Checksum(4 bytes)(存放TableHeaderLength、ECamCount、ItemLength的Checksum)
        HeaderCheckSum = (ItemLength + 2),

        //ECamTable中Item區段的Checksum(4 bytes)
        TableInfoCheckSum = (HeaderCheckSum + 4),
        //ECamTable中的Item  
        TableBegin = (TableInfoCheckSum + 4),
    };

    internal enum ECamTableItemAS
    {
        ID = 0,
        RawDataCheckSum = (ID + 2),
        Identifier = (RawDataCheckSum + 4),
        /// <summary>
        /// Identifier takes 32 bytes, which makes ItemEnd 38, the size of one AS table item.
        /// </summary>
        ItemEnd = (Identifier + 32),
    };
    internal enum ECamTableItemC2000
    {
        ID = 0,
        HeaderCheckSum = (ID + 2),
        RawDataCheckSum = (HeaderCheckSum + 4),
        ItemEnd = (RawDataCheckSum + 4),

    };
}
