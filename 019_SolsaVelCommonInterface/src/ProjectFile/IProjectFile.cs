/*
 * Declares a contract for objects exposing a settable name and version.
 */
using System;

namespace SolsaVel.Common.Interface.ProjectFile
{
    public interface IProjectFile
    {
        string Name { get; set; }
        Version Version { get; set; }
    }
}
