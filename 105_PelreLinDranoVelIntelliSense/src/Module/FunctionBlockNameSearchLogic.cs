/*
 * Builds completion entries for variables whose data type is a derived type that
 * pouManager.IsFbDerivedType accepts among the requested target types. The constructor takes the
 * global and POU trie managers from the IntelliSenseFunction, turns SearchAllOption on for the
 * global one and off for the POU one, and points the POU manager at pouId. Each search writes the
 * prefix into both managers' SearchText and reads their MatchedTrieNodes. Each node contributes
 * its first variable, which is filtered by type name. Sorted global names are then appended before
 * sorted local names. The managers are shared objects, so every search changes their state.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.IntelliSense.Module
{
	/// <summary>
	/// 實作功能塊名稱搜尋邏輯的類別。
	/// </summary>
	public class FunctionBlockNameSearchLogic : SearchLogicBase
	{
		#region 欄位

		private readonly GlobalTrieManager globalTrieManager;
		private readonly PouTrieManager pouTrieManager;
		private readonly PouManager pouManager;

		private readonly string pouName;
		private readonly Guid pouId;

		#endregion 欄位


		#region 建構式

		/// <summary>
		/// 建構 <see cref="FunctionBlockNameSearchLogic"/> 實體。
		/// </summary>
		/// <param name="intelliSenseFunction"><see cref="IntelliSenseFunction"/>。</param>
		/// <param name="pouManager"><see cref="PouManager"/>。</param>
		/// <param name="pouId"><see cref="Guid"/>。專案中所有 PLC Open XML 檔案的唯一 ID。</param>
		public FunctionBlockNameSearchLogic(IntelliSenseFunction intelliSenseFunction, PouManager pouManager, Guid pouId)
		{
			if (intelliSenseFunction != null)
			{
				this.globalTrieManager = intelliSenseFunction.GlobalTrieManager;
				this.pouTrieManager = intelliSenseFunction.PouTrieManager;

				// These flags are set on the manager instances themselves, so they stay in effect
				// for anything else holding the same instances.
				this.globalTrieManager.SearchAllOption = true;
				this.pouTrieManager.SearchAllOption = false;
			}

			this.pouManager = pouManager;

			this.pouId = pouId;
			this.pouTrieManager.CurrentPouId = pouId;
		}

		#endregion 建構式


		#region 方法

		/// <summary>
		/// 依據指定的搜尋文字（輸入的單字或單詞）與搜尋條件（<see cref="BaseType"/>），試圖取得符合條件的 <see cref="ICompletionData"/>，包括 Global Variable、Local Variable 等資料。
		/// </summary>
		/// <param name="prefix">搜尋文字。</param>
		/// <param name="targetTypes">搜尋條件陣列。</param>
		/// <param name="matchedItems">符合條件的 <see cref="ICompletionData"/>。</param>
		/// <returns>取得符合條件的 <see cref="ICompletionData"/> 結果，代表成功；否則，代表失敗。</returns>
		public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems)
		{
			bool result = false;
			List<Variable> globalVars;
			List<Variable> localVars;
			var resultGlobalVarNames = new List<string>();
			var resultLocalVarNames = new List<string>();

			// This query is lazy, so it runs again, calling IsFbDerivedType each time, for every
			// variable that isMatchedFbType checks. Example: a derived type named "TON" that
			// IsFbDerivedType accepts, next to an elementary type, yields just "TON".
			IEnumerable<string> fbNameList = targetTypes.Where(x => this.pouManager.IsFbDerivedType(x)).Select(x => ((x as DerivedType).Name));
			// With a null list, no search runs and the method returns false.
			if (matchedItems != null)
			{
				// Earlier contents are discarded even when this search finds nothing.
				matchedItems.Clear();

				// The node lists come back as new, non-null lists, so the Count checks below are
				// safe even when no search ran.
				GetTrieVariablesByPrefix(prefix, this.pouId, out globalVars, out localVars);
				if (globalVars.Count > 0)
				{
					foreach (Variable variable in globalVars)
					{
						if (isMatchedFbType(variable, fbNameList))
						{
							resultGlobalVarNames.Add(variable.Name);
						}
					}
				}
				if (localVars.Count > 0)
				{
					foreach (Variable variable in localVars)
					{
						if (isMatchedFbType(variable, fbNameList))
						{
							resultLocalVarNames.Add(variable.Name);
						}
					}
				}

				// Each group is sorted on its own, so global entries always come before local
				// ones, whatever their names.
				resultGlobalVarNames.Sort();
				resultLocalVarNames.Sort();

				matchedItems.AddRange(GetCompletionData(resultGlobalVarNames, "Global Variable", CompletionDataType.GlobalVar));
				matchedItems.AddRange(GetCompletionData(resultLocalVarNames, "Local Variable", CompletionDataType.LocalVar));
			}

			// The result is true only when at least one entry was added.
			if (matchedItems != null && matchedItems.Any())
			{
				result = true;
			}

			return result;
		}

		private void GetTrieVariablesByPrefix(string prefix, Guid pouID, out List<Variable> globalVars, out List<Variable> localVars)
		{
			List<VariableTrieNode> globalTrieNodes;
			List<VariableTrieNode> localTrieNodes;
			GetTrieNodesByPrefix(prefix, pouID, out globalTrieNodes, out localTrieNodes);

			// A node with several variables contributes only its first one, so every matched node
			// must hold at least one variable.
			globalVars = globalTrieNodes?.Select(x => x.Variables[0]).ToList();
			localVars = localTrieNodes?.Select(x => x.Variables[0]).ToList();
		}

		private List<VariableTrieNode> GetTrieNodesByPrefix(string prefix, Guid pouID, out List<VariableTrieNode> globalVars, out List<VariableTrieNode> localVars)
		{
			var result = new List<VariableTrieNode>();
			globalVars = new List<VariableTrieNode>();
			localVars = new List<VariableTrieNode>();

			// A default pouID skips the search, which leaves all lists empty and makes
			// TryGetMatchedItems return false.
			if (pouID != default(Guid))
			{
				// The managers are configured before MatchedTrieNodes is read. CurrentPouId is set
				// again here, so nothing relies on the value set in the constructor.
				this.globalTrieManager.SearchText = prefix;
				this.pouTrieManager.CurrentPouId = pouID;
				this.pouTrieManager.SearchText = prefix;

				result.AddRange(this.globalTrieManager.MatchedTrieNodes);
				result.AddRange(this.pouTrieManager.MatchedTrieNodes);

				// The global and local lists are kept apart so the caller can label and sort the
				// two groups separately.
				globalVars.AddRange(this.globalTrieManager.MatchedTrieNodes);
				localVars.AddRange(this.pouTrieManager.MatchedTrieNodes);
			}

			return result;
		}

		private bool isMatchedFbType(Variable variable, IEnumerable<string> fbNameList)
		{
			// Names are compared with InvariantCultureIgnoreCase, so a variable typed "ton"
			// matches "TON". A variable whose type is not a DerivedType never matches, and an
			// empty name list matches nothing.
			foreach (string s in fbNameList)
			{
				if (variable.DataType is DerivedType && (variable.DataType as DerivedType).Name.Equals(s, StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		#endregion 方法
	}
}
