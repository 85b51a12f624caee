/*
 * Supplies the defaults and shared helpers that the completion search classes build on. The
 * virtual search finds nothing until a subclass overrides it. The helpers turn name lists into
 * completion entries, cut a dotted input at its last separator, and build type lists for
 * subclasses to filter on. The comparison field gives subclasses one case-insensitive,
 * culture-invariant rule for matching names.
 */
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.IntelliSense.Module {
  public class SearchLogicBase : ISearchLogic<ICompletionData> {
    protected readonly StringComparison ignoreCase = StringComparison.InvariantCultureIgnoreCase;

    /// <summary>
    /// By default no match is reported and matchedItems is left untouched.
    /// </summary>
    public virtual bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems) {
      return false;
    }

    /// <summary>
    /// By default every member name counts as existing.
    /// </summary>
    public virtual bool IsMemberStringExisted(string varName) {
      return true;
    }

    /// <summary>
    /// Each name becomes one entry with the same description and type, in source order, and an
    /// empty source yields an empty list.
    /// </summary>
    protected List<ICompletionData> GetCompletionData(IEnumerable<string> source, string description, CompletionDataType completionDataType) {
      List<ICompletionData> data = new List<ICompletionData>();
      foreach(string item in source) {
        data.Add(new CompletionData(item, description, completionDataType));
      }

      return data;
    }

    /// <summary>
    /// 削除輸入字尾中引入字前的所有字元。
    /// </summary>
    /// <param name="substring">被包含的引入字。</param>
    /// <param name="inputString">輸入字尾 </param>
    /// <returns></returns>
    protected bool TryTruncateBeforeSubstring(string substring, ref string inputString) {
      // With no match, or a match at index 0, the method returns false and leaves the input
      // unchanged. Otherwise it keeps what follows the one character at the last match, so "a.b.c"
      // with "." gives index 3 and "c".
      int splitIndex = inputString.LastIndexOf(substring);
      if(splitIndex > 0) {
        // 將 Tccol.Par 改為 Par
        inputString = inputString.Substring(splitIndex + 1);
        return true;
      }

      return false;
    }

    /// <summary>
    /// 削除輸入字尾中引入字後的所有字元。
    /// </summary>
    /// <param name="substring">被包含的引入字。</param>
    /// <param name="inputString">輸入字尾。</param>
    /// <returns></returns>
    protected bool TryTruncateAfterSubstring(string substring, ref string inputString) {
      // This uses the same rule as above but keeps the part before the last match, so "a.b.c"
      // becomes "a.b".
      int splitIndex = inputString.LastIndexOf(substring);
      if(splitIndex > 0) {
        //將 Tccol.Par改為 Tccol
        inputString = inputString.Substring(0, splitIndex);
        return true;
      }

      return false;
    }

    /// <summary>
    /// STEP, ACTION and TRANSITION are added by name as derived types after the elementary list.
    /// </summary>
    protected IEnumerable<BaseType> GetElementaryAndSfcTypes() {
      List<BaseType> matchedItemsTypes = new List<BaseType>();
      matchedItemsTypes.AddRange(GetElementaryTypes());
      matchedItemsTypes.Add(new DerivedType("STEP"));
      matchedItemsTypes.Add(new DerivedType("ACTION"));
      matchedItemsTypes.Add(new DerivedType("TRANSITION"));

      return matchedItemsTypes;
    }

    protected IEnumerable<BaseType> GetElementaryTypes() {
      return new List<BaseType> {
        new ElementaryType(ElementaryDataType.USINT),
        new ElementaryType(ElementaryDataType.REAL),
        new ElementaryType(ElementaryDataType.BOOL),
        new ElementaryType(ElementaryDataType.DINT),
        new ElementaryType(ElementaryDataType.UDINT),
        new ElementaryType(ElementaryDataType.LWORD),
        new ElementaryType(ElementaryDataType.EPA_AXIS_GROUP_OBJECT),
        new ElementaryType(ElementaryDataType.LREAL),
        new ElementaryType(ElementaryDataType.MC_DynamicLimitsType),
        new ElementaryType(ElementaryDataType.ASMC_INSPECTION_TYPE)
      };
    }


  }
}
