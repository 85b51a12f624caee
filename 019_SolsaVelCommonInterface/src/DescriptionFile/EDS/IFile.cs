/*
 * Describes the read-only header of a parsed EDS file. Description, creation and modification date
 * and time, revision, home URL, CRC are plain strings, beside an Exclude setting.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// EDS File Information
    /// </summary>
    public interface IFile
    {
        string DescText { get; }

        string CreateDate { get; }

        string CreateTime { get; }

        string ModDate { get; }

        string ModTime { get; }

        string Revision { get; }

        string HomeURL { get; }

        File_Exclude Exclude { get; }

        string EDSFileCRC { get; }
    }
}
