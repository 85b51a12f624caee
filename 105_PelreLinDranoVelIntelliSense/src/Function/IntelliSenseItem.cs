/*
 * Adapts a VariableTrieNode to IIntelliSenseItem by handing the node's Name to DisplayName and its
 * Variable to ReferenceObject. A null node makes the constructor assign nothing.
 */
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.IntelliSense.Function
{
	/// <summary>
	/// 實作 <see cref="IIntelliSenseItem"/> 的類別。
	/// </summary>
	public class IntelliSenseItem : IIntelliSenseItem
	{
		#region 建構式

		public IntelliSenseItem(VariableTrieNode node)
		{
			if (node != null)
			{
				DisplayName = node.Name;
				// This reads the node's Variable property, while FunctionBlockNameSearchLogic
				// reads entries from the node's Variables list instead.
				ReferenceObject = node.Variable;
			}
		}

		#endregion 建構式

		#region IIntelliSenseItem 成員

		public string DisplayName
		{
			get
			{
				throw new NotSupportedException();
			}

			set
			{
				throw new NotSupportedException();
			}
		}

		public Image Glyph
		{
			get
			{
				throw new NotSupportedException();
			}

			set
			{
				throw new NotSupportedException();
			}
		}

		public object ReferenceObject
		{
			get
			{
				throw new NotSupportedException();
			}

			set
			{
				throw new NotSupportedException();
			}
		}

		#endregion IIntelliSenseItem 成員
	}
}
