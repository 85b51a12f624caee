/*
 * Packages an IntelliSense lookup as read-only values: the item being edited, the typed text, the
 * edit canvas and area, and the candidate types.
 */
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// IntelliSense查找内容改变事件参数
    /// </summary>
    public class UpdateIntelliSenseContentEventArgs:EventArgs
    {
        public ISFCCommon Item { get; }
        public string InputText { get; }
        public Rect EditArea { get; }
        /// <summary>
        /// The sequence reference is stored as passed, so a lazy enumerable is evaluated only when
        /// a handler enumerates it.
        /// </summary>
        public IEnumerable<BaseType> Types { get; }
        public Canvas EditCanvas { get; }

        /// <summary>
        /// 初始化一个<see cref="T:PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.UpdateIntelliSenseContentEventArgs" />类的新实例。
        /// </summary>
        public UpdateIntelliSenseContentEventArgs(ISFCCommon item, Canvas editCanvas,Rect editArea,IEnumerable<BaseType> types, string inputText)
        {
            Item = item;
            EditCanvas = editCanvas;
            EditArea = editArea;
            Types = types;
            InputText = inputText;
        }
    }
}
