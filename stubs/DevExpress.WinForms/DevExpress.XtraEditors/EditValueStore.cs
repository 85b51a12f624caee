// Stand-in for DevExpress XtraEditors: the edit value of an editor: a change may be cancelled by EditValueChanging, and is told by EditValueChanged.
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    internal sealed class EditValueStore
    {
        public object Value { get; private set; }
        public object OldValue { get; private set; }
        public bool Updating { get; private set; }

        /// <summary>Stores the value unless a handler cancels; shows it through <paramref name="show"/>; returns whether it changed.</summary>
        public bool Set(object editor, RepositoryItem properties, object value, ChangingEventHandler changing, EventHandler changed, Action<object> show)
        {
            if (Equals(Value, value) || Updating) return false;
            var e = new ChangingEventArgs(Value, value);
            changing?.Invoke(editor, e);
            properties.RaiseEditValueChanging(editor, e);
            Updating = true;
            try
            {
                if (e.Cancel)
                {
                    show(Value);
                    return false;
                }
                OldValue = Value;
                Value = e.NewValue;
                show(Value);
            }
            finally
            {
                Updating = false;
            }
            changed?.Invoke(editor, EventArgs.Empty);
            properties.RaiseEditValueChanged(editor);
            return true;
        }
    }
}
