/*
 * Four modes with explicit values 0 to 3; OFFLINE is zero.
 */
namespace PelreLin.DranoVel.Programming.TextEditor
{
    public enum ONLINE_MODE
    {
        OFFLINE =0,
        MONITOR =1,
        DEBUG =2,
        EDIT =3,
    }
}
