/*
 * Offers scope-based completion limited to BOOL, INT and REAL variables, by putting those three
 * types in place of whatever target types the caller passes and then running the inherited scope
 * search unchanged.
 */
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.IntelliSense.Function;
using ICSharpCode.AvalonEdit.CodeCompletion;

using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.IntelliSense.Module
{
  public class PhysicalAxisSearchLogic : ScopeSearchLogic
  {
    public PhysicalAxisSearchLogic(IntelliSenseFunction intelliSenseFunction, Guid pouId) : base (intelliSenseFunction, pouId)
    {
    }

    public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems)
    {
      const ElementaryDataType boolType = ElementaryDataType.BOOL;
      const ElementaryDataType intType = ElementaryDataType.INT;
      const ElementaryDataType realType = ElementaryDataType.REAL;

      // The targetTypes argument is ignored, and this fixed list is what the base search filters
      // on.
      IEnumerable<BaseType> searchTypes = new List<BaseType>
      {
        new ElementaryType(boolType),
        new ElementaryType(intType),
        new ElementaryType(realType)
      };

      return base.TryGetMatchedItems(prefix, searchTypes, ref matchedItems);
    }
  }
}
