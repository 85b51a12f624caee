/*
 * Defines a Boolean or Value box kind and a string-value change handler.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    public enum OnLineTextBoxType
    {
        Boolean,
        Value
    }

    public delegate void ValueChangedHandler(object sender, string value);
}
