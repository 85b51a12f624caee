/*
 * Serial port settings from a description file, all kept as text rather than numbers.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ICom
    {
        string Interface { get; }

        string BaudRate { get; }

        string DataFormat { get; }

        string StationNum { get; }

        string Mode { get; }

    }

}
