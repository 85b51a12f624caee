using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Tag.Type;
using SolsaVel.Programming.CFC.Command;

namespace SolsaVel.Programming.CFC.GraphicObject
{
	/// <summary>
	/// Exposes what a monitoring rectangle may write to its variable and which types it accepts.
	/// </summary>
	public interface IGraphObjWithMonitoringRect
	{
		/// <summary>
		/// 變數是否可設為真或假
		/// </summary>
		MonitorAttribute CanSetOnOff
		{
			get;
		}

		/// <summary>
		/// 變數是否可設定特定值
		/// </summary>
		MonitorAttribute CanSetValue
		{
			get;
		}

		/// <summary>
		/// 參數集合的文字敘述（通常拿來放 Symbol Name）
		/// </summary>
		string Expression
		{
			get;
		}

		/// <summary>
		/// 目前物件可接受的 Type 集合
		/// </summary>
		IEnumerable<BaseType> TypeList
		{
			get;
		}

		/// <summary>
		/// The types on the connected pin's side, kept apart from the types this object accepts.
		/// </summary>
		IEnumerable<BaseType> ConnectPinTypeList
		{
			get;
		}

	}
}
