using System;
using System.Collections.Generic;
using System.ComponentModel;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Tag.Type;

namespace SolsaVel.Programming.CFC.GraphicObject
{
	/// <summary>
	/// Raises PropertyChanged, so bound editor views follow modifier and negation changes.
	/// </summary>
	public interface IPinBase : INotifyPropertyChanged
	{
		/// <summary>
		/// 作為 Logic 的功能方塊
		/// </summary>
		IFBDObject FBDObject
		{
			get;
		}

		/// <summary>
		/// FBDObject 屬性中被 JumpLabelObj 物件可記錄的型態集合
		/// </summary>
		IEnumerable<BaseType> TypeList
		{
			// The types this pin may carry, as drawn from its FBDObject.
			get;
		}

		/// <summary>
		/// The edge modifier, <see cref="EdgeModifierType"/>
		/// </summary>
		EdgeModifierType EdgeModifier
		{
			// Kept apart from StorageModifier, so a pin can hold both an edge and a storage
			// modifier.
			get;
			set;
		}

		/// <summary>
		/// 儲存修飾類型，控制值如何存到變數 <see cref="StorageModifierType"/>
		/// </summary>
		StorageModifierType StorageModifier
		{
			get;
			set;
		}

		/// <summary>
		/// 反向顯示，將值反向執行
		/// </summary>
		bool Negated
		{
			get;
			set;
		}

		/// <summary>
		/// 用來存放所有與 Parent Object 相關的 GraphObjectComment
		/// </summary>
		System.Collections.ObjectModel.ObservableCollection<Comment> CommentList
		{
			get;
		}

		/// <summary>
		/// 判斷此 PIN 為 In Pin 或 Out Pin <see cref="PinDirection"/>
		/// </summary>
		PinDirection PinDirection
		{
			// Fixed for a pin by the getter alone; input pins sit left and output pins right.
			get;
		}

		/// <summary>
		/// 物件的唯一GlobalId ，可綁定於Project
		/// </summary>
		Guid GlobalId
		{
			get; set;
		}

		/// <summary>
		/// 所屬 BaseGraphObject Object
		/// </summary>
		BaseGraphObject Parent
		{
			get;
		}

		/// <summary>
		/// 記錄 Pin 之間的連線集合
		/// </summary>
		ObservableCollectionEx<IPinBase> ConnectionList
		{
			// Uses ObservableCollectionEx rather than a plain list, so views can observe
			// connection changes.
			get;
		}
	}
}
