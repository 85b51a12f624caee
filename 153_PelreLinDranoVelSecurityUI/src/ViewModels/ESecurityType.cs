/*
 * Two security kinds, Password and ID, with the fixed values 0 and 1.
 */
namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public enum ESecurityType
    {
        Password = 0,
        ID = 1
    }
}
