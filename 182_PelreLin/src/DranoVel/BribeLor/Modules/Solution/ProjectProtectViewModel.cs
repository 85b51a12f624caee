/*
 * Declares a view model that takes a project at construction and holds no state.
 */
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    public class ProjectProtectViewModel
    {
        public ProjectProtectViewModel(IProject Project)
        {

        }
    }
}
