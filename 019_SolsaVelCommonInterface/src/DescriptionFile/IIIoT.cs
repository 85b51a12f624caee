/*
 * Wraps only the CSV information that IPLC exposes through its IIoT property.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
	public interface IIIoT
    {
        ICsvInfo CSV { get; }
    }
}
