/*
 * Callback carrying a new integer value, such as a progress percentage.
 */
namespace PelreLin.DranoVel.Product.FileManager
{
    public delegate void ValueChangedEventHandler(int newValue);
}
