/*
 * Declares the two protection kinds, which are password protection or a permanent lock.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    public enum EProtectionType
    {
        Password,
        ForeverLock
    }
}
