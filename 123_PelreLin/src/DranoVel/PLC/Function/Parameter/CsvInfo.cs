using System.Collections.Generic;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings
{
    /// <summary>
    /// The CSV layout of an IIoT function card, read from its description file: one entry per CSV file.
    /// </summary>
    public class CsvInfo : ICsvInfo
    {
        public IEnumerable<ICsvFileInfo> FileInfoList { get; set; }
    }

    /// <summary>
    /// One CSV file, named by file, with its items.
    /// </summary>
    public class CsvFileInfo : ICsvFileInfo
    {
        public string FileName { get; set; }

        public IEnumerable<ICsvFileItem> FileItemList { get; set; }
    }

    /// <summary>
    /// One entry of a CSV file, pairing a numeric id with a parameter number.
    /// </summary>
    public class CsvFileItem : ICsvFileItem
    {
        public uint Id { get; set; }

        public string ParamNo { get; set; }
    }
}
