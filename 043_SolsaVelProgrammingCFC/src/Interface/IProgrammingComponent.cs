using PelreLin.Component.Common.Utils.Interface;

namespace SolsaVel.Programming.CFC.Interface
{
	/// <summary>
	/// 程式編輯元件的介面
	/// </summary>
	public interface IProgrammingComponent
	{
		/// <summary>
		/// 物件實作 ICompImpFuncObject 功能的屬性
		/// </summary>
		IAppImpFuncObject AppImpFuncObj
		{
			// Getter only; the object supplies this and callers cannot replace it.
			get;
		}
	}
}
