/*
 * Project structure contracts: a name and a Version, plus a variant carrying the file path that
 * the planner sets after loading.
 */
using System;

namespace PelreLin.DranoVel.ProjectFile
{
    public interface IProjectStructure
    {
        string Name { get; set; }
        Version Version { get; set; }
    }

    public interface IProjectStructureXml : IProjectStructure
    {
        string FilePath { get; set; }
    }
}
