/*
 * Holds the fields of a fixed header record: checksum, version, model, date bytes, a
 * duplicate-file flag, flash buffer size and start address, source size, begin address, a
 * four-character ID and two reserved byte blocks. The constructor writes the ID characters P, N,
 * T, 1 and sets every other field to zero.
 */
namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public class PositioningPlanTableFileFormat
    {

        public uint FileChkSum;
        public uint FileVersion;
        public uint ModelName;
        public ushort Year;
        public byte Month;
        public byte Day;
        public byte IsFromDupFile;
        public uint CommBufInFlashSize;
        public uint CommBufInFlashBegAddr;
        public uint SourceFileSize;
        public uint BegAddr;
        public char[] PositioningPlanTableFileID = new char[4];
        /// <summary>
        /// The reserved blocks are 8 and 211 bytes. New byte arrays already start at zero, so the
        /// constructor loops change nothing.
        /// </summary>
        public byte[] Reserve1 = new byte[8];
        public byte[] Reserve2 = new byte[211];

        public PositioningPlanTableFileFormat()
        {
            PositioningPlanTableFileID[0] = 'P';
            PositioningPlanTableFileID[1] = 'N';
            PositioningPlanTableFileID[2] = 'T';
            PositioningPlanTableFileID[3] = '1';
            for ( int i = 0; i < Reserve1.Length; i++ )
            {
                Reserve1[i] = 0;
            }
            FileChkSum = 0;
            FileVersion = 0;
            ModelName = 0;
            Year = 0;
            Month = 0;
            Day = 0;
            for (int i = 0; i < Reserve2.Length; i++)
            {
                Reserve2[i] = 0;
            }
            IsFromDupFile = 0 ;
            CommBufInFlashSize = 0;
            CommBufInFlashBegAddr = 0 ;
            SourceFileSize = 0 ;
            BegAddr = 0;
        }


    }

}
