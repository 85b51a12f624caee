/*
 * Minimal device contract that exposes only a file type code.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
	public interface IDevice
	{
		FileTypeCode Type { get; }
	}
}
