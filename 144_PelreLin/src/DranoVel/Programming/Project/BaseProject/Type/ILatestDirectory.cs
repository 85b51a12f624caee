/*
 * Exposes a settable latest file name and a read-only latest directory path.
 */
namespace PelreLin.DranoVel.Programming.Project.BaseProject.Type
{
    public interface ILatestDirectory
    {
        string LatestFileName { get; set; }
        string LatestDirectory { get; }
    }
}
