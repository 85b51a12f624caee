namespace PelreLin.DranoVel.UIFramework.Globalization
{
    public interface IMessage
    {
    }
}
