/*
 * Gives a project read-write access to its file header and its content header.
 */
namespace PelreLin.DranoVel.Programming.Project.Header
{
    public interface IProjectHeader
    {
        FileHeader FileHeader { set; get; }

        ContentHeader ContentHeader { set; get; }
    }
}
