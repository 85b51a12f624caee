/*
 * Describes a file that can be saved in place or to a path, relocated, and checked for
 * modification.
 */
namespace PelreLin.DIAStudio.IO
{
    public interface IFileInfo
    {
        bool Save();
        void Save(string fullPath);
        void ChangePath(string fullPath);
        bool IsModified { get; }
        string Directory { get; }
        string FileName { get; }
    }
}
