using System.ComponentModel;

namespace SolsaVel.Programming.CFC.GraphicObject
{
	/// <summary>
	/// Pin 擁有可反向顯示的模型介面
	/// </summary>
	public interface IPinCanSetNegated : INotifyPropertyChanged
	{
		/// <summary>
		/// 是否可設定值反向
		/// </summary>
		bool CanSetNegated
		{
			// Gates whether the pin's Negated value may be changed.
			get; set;
		}
	}
}
