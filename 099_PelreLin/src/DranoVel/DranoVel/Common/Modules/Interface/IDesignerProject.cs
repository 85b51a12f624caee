/*
 * Lets a designer open a project from the full path of its file.
 */
namespace PelreLin.DranoVel.DranoVel.Common.Modules.Interface
{
    public interface IDesignerProject
    {
        void OpenProject(string fullPath);
    }
}
