/*
 * Tree node that links a double-click action to an editor-opening event carrying the node's
 * Content.
 */
using System;
using System.ComponentModel.Composition;
using GalaSoft.MvvmLight;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Base
{
    public class LibraryItem : LibraryBase
    {

        public LibraryItem()
        {
            // The default action forwards Content to OpenEditor subscribers and does nothing when
            // none are attached.
            DoubleClick = () =>
            {
                OpenEditor?.Invoke(Content);
            };
        }

        public Action DoubleClick { get; set; }

        public object Content { get; set; }

        public bool isBindingOpenEditor()
        {
            // True when any OpenEditor handler exists or when DoubleClick points to a method named
            // "NodeDoubleClick"; throws if DoubleClick is null.
            if (OpenEditor != null || !(DoubleClick.Method.Name != "NodeDoubleClick"))
            {
                return true;
            }
            return false;
        }

        public event Action<object> OpenEditor;
    }
}
