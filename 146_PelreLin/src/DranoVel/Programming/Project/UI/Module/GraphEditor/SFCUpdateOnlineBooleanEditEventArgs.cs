/*
 * Describes a request to show or update an online boolean edit for one SFC item; the item and show
 * flag are fixed at construction, and the canvas and area can be set later.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCUpdateOnlineBooleanEditEventArgs : EventArgs
    {
        public Canvas edtCanvas { get; set; }
        public Rect edtArea { get; set; }
        public ISFCCommon SourceItem { get; }
        /// <summary>
        /// Defaults to false when the constructor's second argument is omitted.
        /// </summary>
        public bool IsShow { get; }

        /// <summary>
        /// 初始化一个<see cref="T:PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.SFCUpdateOnlineBooleanEditEventArgs" />类的新实例。
        /// </summary>
        public SFCUpdateOnlineBooleanEditEventArgs(ISFCCommon item, bool isShow = false)
        {
            SourceItem = item;
            IsShow = isShow;
        }
    }
}
