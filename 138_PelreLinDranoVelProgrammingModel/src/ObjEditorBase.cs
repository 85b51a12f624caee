using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Tag.Type;

using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 更新 IntelliSense 內容事件委派
    /// </summary>
    public delegate void UpdateIntelliSenseContentHandler( ObjEditorBase sender, Rect edtArea, List<BaseType> types, string inputText, SearchLogicType searchLogicType = SearchLogicType.And );
}

namespace PelreLin.DranoVel.IntelliSense.Module
{
    // Kept below the IntelliSense part: the model's editor delegate names it.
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
        And = 6,
        Contains = 7,
        Normal = 8,
        BeginWith = 9,
        // Two-condition searches of the SFC editor: the first contains or begins with, the third contains.
        C1_Contain_C3_Contain = 10,
        C1_StartWith_C3_Contain = 11,
        MixType_Para = 12,
        OTHER,
        PARAMETER,
        SFC_Step,
        Variable,
        Variable_Addr,
    }
}
