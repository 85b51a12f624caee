/*
 * Contract for a project's name, directory, kind and creation state. The kinds are standard,
 * library and system library, and the state shows whether the project was created, loaded, or
 * neither.
 */
namespace PelreLin.DranoVel.Programming.Project
{
    public interface IProgrammingProjectInfo
    {
        string ProjectName { get; set; }
        string ProjectDriectory { get; set; }
        ProgrammingProjectType ProjectType { get; set; }
        StateOfCreateProgrammingProject State { get; set; }
    }

    public enum ProgrammingProjectType
    {
        StandardProject,
        LibraryProject,
        SystemLibrary
    }

    public enum StateOfCreateProgrammingProject
    {
        Created,
        Loaded,
        None
    }
}
