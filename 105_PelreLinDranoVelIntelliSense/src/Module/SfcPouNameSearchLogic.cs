/*
 * Completes program names for SFC programs anywhere in the project. It filters the manager's
 * program list to non-hidden SFC entries whose names start with the prefix, ignoring case. The
 * caller's list is then replaced with one entry per name.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.IntelliSense.Function;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.IntelliSense.Module {
  /// <summary>
  /// 提供全域範圍的 SFC 程式 Name 搜尋。
  /// </summary>
  public class SfcPouNameSearchLogic : SearchLogicBase {
    private readonly PouManager pouManager;

    public SfcPouNameSearchLogic(IntelliSenseFunction intelliSenseFunction) {
      // The manager is taken from the IntelliSense function given here and queried again on each
      // search.
      this.pouManager = intelliSenseFunction?.PouManager;
    }

    public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems) {
      bool result = false;
      IEnumerable<string> sourcePouName = from x in pouManager.GetProgramPouList()
                                          where x.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC
                                          where x.Name.StartsWith(prefix, ignoreCase) && !x.IsHidden
                                          select x.Name;

      // A null list gets nothing and the result is false; otherwise old entries are cleared before
      // the new ones are added.
      if(matchedItems != null) {
        matchedItems.Clear();
        matchedItems.AddRange(GetCompletionData(sourcePouName, "SFC Name", CompletionDataType.SfcPouName));
      }

      if(matchedItems != null && matchedItems.Any()) {
        result = true;
      }

      return result;
    }
  }
}
