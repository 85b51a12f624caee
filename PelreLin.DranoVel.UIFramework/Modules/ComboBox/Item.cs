namespace PelreLin.DranoVel.UIFramework.Modules.ComboBox
{
    public class Item
    {
    }
}
