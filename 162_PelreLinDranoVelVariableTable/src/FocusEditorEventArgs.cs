using System;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// Data of <see cref="FocusEditorEventHandler"/>: the editor that takes the keyboard focus.
    /// </summary>
    public class FocusEditorEventArgs : EventArgs
    {
        public FocusEditorEventArgs(object editor)
        {
            Editor = editor;
        }

        public object Editor { get; }
    }
}
