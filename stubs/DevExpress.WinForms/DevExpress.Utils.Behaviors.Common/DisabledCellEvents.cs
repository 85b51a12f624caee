// Stand-in for DevExpress Utils.Behaviors.Common: the behavior that asks, cell by cell, whether a grid cell is disabled.
using System;
using System.ComponentModel;

namespace DevExpress.Utils.Behaviors.Common
{
    public class ProcessCellEventArgs : EventArgs
    {
        public ProcessCellEventArgs(object source, string fieldName) { Source = source; FieldName = fieldName; }

        /// <summary>The row object of the cell.</summary>
        public object Source { get; }
        public string FieldName { get; }
        public bool Disabled { get; set; }
    }

    public class DisabledCellEvents : Component
    {
        public DisabledCellEvents() { }

        public DisabledCellEvents(IContainer container) { container.Add(this); }

        public event EventHandler<ProcessCellEventArgs> ProcessingCell;

        /// <summary>Whether the handlers disable the cell of this row object.</summary>
        public bool IsCellDisabled(object source, string fieldName)
        {
            var args = new ProcessCellEventArgs(source, fieldName);
            ProcessingCell?.Invoke(this, args);
            return args.Disabled;
        }
    }
}
