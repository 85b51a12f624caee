/*
 * Distinguishes local scope from global scope in notifications.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    public enum Scope
    {
        Local,
        Global
    }
}
