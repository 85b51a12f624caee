using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
	/// <summary>
	/// 檔案型態的介面 (.eds / .xml) 
	/// </summary>
	public interface IFile
	{
		/// <summary>
		/// The type is fixed by each implementation; only the path changes.
		/// </summary>
		FileTypeCode Type { get; }

		string FilePath { get; }
	}
}
