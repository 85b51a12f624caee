using System.ComponentModel;

namespace SolsaVel.Programming.CFC.GraphicObject
{
	/// <summary>
	/// Pin 擁有可被設值功能的模型介面
	/// </summary>
	public interface IPinCanSeOrReset : INotifyPropertyChanged
	{
		/// <summary>
		/// 是否可對應此 PIN 設值
		/// </summary>
		bool CanSetOrReset
		{
			// Settable, so an editor can switch the set or reset option per pin.
			get; set;
		}
	}
}
