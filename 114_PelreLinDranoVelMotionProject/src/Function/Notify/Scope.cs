namespace PelreLin.DranoVel.Motion.Project.Function.Notify
{
    /// <summary>
    /// Says whether a notification stays local or goes out globally.
    /// </summary>
    public enum Scope
    {
        Local,    //locale message
        Global   //global message
    }
}
