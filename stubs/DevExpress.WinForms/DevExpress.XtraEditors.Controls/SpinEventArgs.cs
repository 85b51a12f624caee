// Stand-in for DevExpress XtraEditors.Controls: the arguments of a spin editor's step and of an invalid entered value.
using System;

namespace DevExpress.XtraEditors.Controls
{
    public class SpinEventArgs : System.ComponentModel.HandledEventArgs
    {
        public SpinEventArgs(bool isSpinUp) { IsSpinUp = isSpinUp; }
        public bool IsSpinUp { get; }
    }

    public delegate void SpinEventHandler(object sender, SpinEventArgs e);

    public class InvalidValueExceptionEventArgs : EventArgs
    {
        public InvalidValueExceptionEventArgs(object value) { Value = value; }
        public object Value { get; }
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; } = ExceptionMode.DisplayError;
    }

    public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }

    public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);
}
