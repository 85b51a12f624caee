/*
 * Adds batch register replacement to the AS device. Register pairs built from the batch list go
 * into a new replace-all request, which keeps only the caller's search scope and is run through
 * the device's own ReplaceAll. Two helpers check whether an element's type attribute names an
 * input or output etube sheet.
 */
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.PLC;
namespace PelreLin.DranoVel.PLC
{
	using PelreLin.DranoVel.PLC.Devices;
	using PelreLin.DIAStudio.Programming.Compilation;
	using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
	using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
	using PelreLin.DranoVel.Programming.UI.Utility.Function;
	using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
	using System;
	using System.Collections.Generic;
	using System.Xml.Linq;

	/// <summary>Represents a device in the DIA-Studio project, specifically the AS device.</summary>
	public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
	{
		/// <summary>
		/// Each batch entry becomes an old/new register text pair through the address manager,
		/// which is passed as null when AddressFunction is null. ReplaceAll's results are returned
		/// as a new list.
		/// </summary>
		public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
		{
			List<IFindResultInfo> result = new List<IFindResultInfo>();
			List<Tuple<string, string>> _strPairs = new BatchReplaceRegisterStrategy(AddressFunction?.AddressManager).GetRegisterPairs(batchList);

			// Find and replace texts are empty because the replacements come from
			// BatchRegisterPairs. Only SearchDocumentMode is copied from the caller's info.
			IFindReplaceInfo _info = BatchReplaceRegisterStrategy.GetReplaceAllTextStrategy(string.Empty, string.Empty);

			_info.SearchDocumentMode = info.SearchDocumentMode;
			_info.CurrentDevice = Name;
			_info.ActionMode = FindReplaceActionMode.BatchReplace;

			_info?.BatchRegisterPairs?.AddRange(_strPairs);

			var replaceAll = this.ReplaceAll(_info);
			result.AddRange(replaceAll);

			return result;
		}

		private static readonly string mutextName = "AS";
		/// <summary>
		/// Returns false for a null element or a missing type attribute. Otherwise it compares the
		/// attribute with the enum member's name, here "InputEtube".
		/// </summary>
		private bool isInputEtube(XElement el) 
		{
			return  el?.Attribute(STR_type)?.Value == GlobalVarSheetType.InputEtube.ToString();
		}
		private bool isOutEtube(XElement el)
		{
			return  el?.Attribute(STR_type)?.Value == GlobalVarSheetType.OutputEtube.ToString();
		}
	}
}
