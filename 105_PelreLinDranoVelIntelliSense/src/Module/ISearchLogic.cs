/*
 * TryGetMatchedItems fills the caller's list with items matching a prefix, limited by the target
 * types, and reports success; IsMemberStringExisted checks a name.
 */
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System.Collections.Generic;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    public interface ISearchLogic<T>
    {
        bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<T> matchedItems);
        bool IsMemberStringExisted(string varName);
    }
}
