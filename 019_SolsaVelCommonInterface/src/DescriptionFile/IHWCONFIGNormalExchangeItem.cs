using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using System.ComponentModel;

namespace SolsaVel.Common.Interface.DescriptionFile
{
	/// <summary>
	/// Property change events let views refresh after ResetItem copies new values.
	/// </summary>
	public interface IHWCONFIGNormalExchangeItem : ITag, INotifyPropertyChanged
	{
		long BitBegin { get; }
		DataUnit DataUnit { get; }
		long ItemId { get; }
		long Length { get; }
		string Name { get; }
		long WordBegin { get; }

		void ResetItem(INormalExchangeItem normalExchangeItem);

		/// <summary>The device addresses the item takes, as the usage list shows them.</summary>
		string GetDeviceRangeString();
	}
}
