using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// Header section of an EDS file; dates and times stay as raw strings because their formats
    /// vary between files.
    /// </summary>
    public class File : IFile
    {
        /// <summary>
        /// This attribute is a string used for describing the file.
        /// </summary>
        public string DescText { get; set; }

        /// <summary>
        /// This attribute provides a string that defines the date when the file was created.
        /// This attribute follows the standard date format:  MM-DD-YYYY(MM can be 1 or 01)
        /// </summary>
        public string CreateDate { get; set; }

        /// <summary>
        /// This attribute provides a string that defines the time when the file was created. 
        /// Some EDS file do not contain the "CreateTime" keyword.
        /// If this attribute exists, the format should follow the standard time format: HH:MM:SS(HH can be 3 or 03)
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// This attribute provides a string that defines the date when the file was last modified.
        /// </summary>
        public string ModDate { get; set; }

        /// <summary>
        /// This attribute provides a string that defines the time when the file was last modified.
        /// Some EDS file do not contain the "ModTime" keyword.
        /// If this attribute exists, the format should follow the standard time format: HH:MM:SS(HH can be 3 or 03)
        /// </summary>
        public string ModTime { get; set; }

        /// <summary>
        /// This attribute is the revision of the EDS file format used to compose this particular EDS file.
        /// </summary>
        public string Revision { get; set; }
        /// <summary>
        /// No parsing or checking is done here; values are stored as read.
        /// </summary>
        public string HomeURL { get; set; }
        public File_Exclude Exclude { get; set; }
        /// <summary>
        /// Kept as text rather than a number, so no conversion can fail when the file is loaded.
        /// </summary>
        public string EDSFileCRC { get; set; }

        /// <summary>
        /// Every property stays null until the reader sets it, since this constructor assigns
        /// nothing.
        /// </summary>
        public File()
        {

        }
    }
}
