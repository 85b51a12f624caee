using System;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// The initial-value dialog of a variable of an electronic-cam table. It edits the values as
    /// <see cref="InitialValueViewModel"/> does, and asks its window to close once the values are
    /// confirmed or the dialog is cancelled.
    /// </summary>
    public class EcamInitialValueViewModel : InitialValueViewModel
    {
        public EcamInitialValueViewModel(VariableModel selectVar)
            : base(selectVar)
        {
            Confirmed += () => Close?.Invoke(this, EventArgs.Empty);
            Cancel += (s, e) => Close?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Close;
    }
}
