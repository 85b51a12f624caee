using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// Holds the header fields and data cells of one imported CSV of register settings as raw
    /// strings. The dictionaries start empty rather than null, while DataColumnName stays null
    /// until assigned.
    /// </summary>
    public class AddressEditCsvContent
    {
        /// <summary>
        /// 是否有重复的变量名
        /// </summary>
        public bool HasDupEditName { get; set; }

        /// <summary>
        /// Company
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Software
        /// </summary>
        public string Software { get; set; }

        /// <summary>
        /// ProductType
        /// </summary>
        public string ProductType { get; set; }

        /// <summary>
        /// Register Address
        /// </summary>
        public string Register { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Bind Format
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Bind Bit
        /// </summary>
        public string Bit { get; set; }

        /// <summary>
        /// Bind Start
        /// </summary>
        public string Start { get; set; }

        /// <summary>
        /// Bind End
        /// </summary>
        public string End { get; set; }


        /// <summary>
        /// Data Column Name
        /// </summary>
        public string[] DataColumnName { get; set; }

        /// <summary>
        /// Data Row Name
        /// </summary>
        public Dictionary<int, string> DataRowName { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// Data Items
        /// </summary>
        public Dictionary<string, string> DataItems { get; set; } = new Dictionary<string, string>();
    }
}
