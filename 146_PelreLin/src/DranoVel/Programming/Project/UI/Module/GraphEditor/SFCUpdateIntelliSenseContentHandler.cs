using PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.Tag.Type;
using DevExpress.Xpf.Editors;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 更新智慧提示內容定義
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="edtCanvas"></param>
    /// <param name="edtArea"></param>
    /// <param name="types"></param>
    /// <param name="inputText"></param>
    public delegate void SFCUpdateIntelliSenseContentHandler(TextEditBase sender, Canvas edtCanvas, Rect edtArea, IEnumerable<BaseType> types, string inputText);
}
