/*
 * Holds the application-side hooks of a cam manager: identifier checks and data-change notices.
 * The four identifier events store nothing in this class; their accessors forward each handler to
 * one AppFuncIdentifierCheckHelper, which the manager reaches through IdentifierCheckHelper when
 * it tests candidate cam names. Data-change handlers are kept in a private delegate and called by
 * InformApplicationDataChanged, which the manager invokes after adding, deleting or pasting cams.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Common.Utils.Interface;
using System;

namespace PelreLin.Component.Motion.ECam.Model
{
	public abstract class ECamAppImpFuncObject : IAppImpFuncObject, IAppImpIdentifeCheck_EventHandler, IAppImpDataChangedEventHandler, ICommponentDataChangedMethod
	{
		/// <inheritdoc/>
		public event Func<string, bool> IsIdentifierNameRuleValidEvent
		{
			// The checker is created by a field initializer, which runs before any constructor
			// body, so subscribing never meets a null helper.
			add { identifierChecker.IsIdentifierNameRuleValidEvt += value; }
			remove { identifierChecker.IsIdentifierNameRuleValidEvt -= value; }
		}

		/// <inheritdoc/>
		public event Func<string, bool> IsIdentifierNameRepeatEvent
		{
			add { identifierChecker.IsIdentifierNameRepeatEvt += value; }
			remove { identifierChecker.IsIdentifierNameRepeatEvt -= value; }
		}

		/// <inheritdoc/>
		public event Func<string, string, bool> IsIdentifierModifyValidEvent
		{
			add { identifierChecker.IsIdentifierModifyValidEvt += value; }
			remove { identifierChecker.IsIdentifierModifyValidEvt -= value; }
		}

		/// <inheritdoc/>
		public event Func<string> GetIdentifierRegularExpressionEvent
		{
			add { identifierChecker.GetIdentifierRegularExpressionEvt += value; }
			remove { identifierChecker.GetIdentifierRegularExpressionEvt -= value; }
		}
		/// <summary>
		/// 訂閱資料變更Event
		/// </summary>
		private Action<IDataChangeAction> _AppDataChangeEvt;
		/// <summary>
		/// 訂閱數值修改event
		/// </summary>
		public event Action<IDataChangeAction> InformDataChangeEvent
		{
			add { this._AppDataChangeEvt += value; }
			remove { this._AppDataChangeEvt -= value; }
		}
		/// <summary>
		/// 識別名稱之檢查器
		/// </summary>
		private AppFuncIdentifierCheckHelper identifierChecker = new AppFuncIdentifierCheckHelper();
		/// <summary>
		/// 識別名稱之檢查器
		/// </summary>
		public AppFuncIdentifierCheckHelper IdentifierCheckHelper
		{
			get { return identifierChecker; }
		}
		/// <summary>
		/// 建構子
		/// </summary>
		public ECamAppImpFuncObject()
		{ }
		/// <summary>
		///  資料變更通知
		/// </summary>
		public void InformApplicationDataChanged(IDataChangeAction action)
		{
			// With no subscribers the delegate is null and the notice is dropped without error.
			this._AppDataChangeEvt?.Invoke(action);
		}


	}
}
