namespace PelreLin.DranoVel
{
    /// <summary>
    /// A service that holds data of the open project and drops it when the project is closed.
    /// </summary>
    public interface IDetachProject
    {
        void DetachProject();
    }
}
