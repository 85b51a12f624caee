using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System.Collections.Generic;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    public interface ISearchLogic<T>
    {
        /// <summary>
        /// Returns whether a match was found and fills matchedItems in place. The text box shows
        /// the list even on false.
        /// </summary>
        bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<T> matchedItems);
        bool IsMemberStringExisted(string varName);
    }

    /// <summary>
    /// Values double as keys into IntelliSenseTextBox's search logic list, so renumbering them
    /// means changing its add order too.
    /// </summary>
    public enum SearchLogicType
    {
        IspGraphicLang = 0,
        OnlyFbInstance = 1,
        OnlySFCName = 2,
        OnlyStepVariable = 3,
        OnlyHCPointer = 4,
        ApiBlockName = 5,
    }
}
