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
