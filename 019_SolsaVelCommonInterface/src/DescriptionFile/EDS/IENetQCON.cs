/*
 * Numbered entry giving an origination time in milliseconds, at most 65535.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IENetQCON 
    {
        uint Number { get; }
        /// <summary>
        /// {millisecond}
        ///  ENetQCON（規範文件內無此格式TAG）
        ///  Example: 1000
        /// </summary>
        ushort ConnectionOriginationTime { get; }
    }
}
