/*
 * Compares library objects by FilePath alone, so two objects with the same path count as one in
 * sets and dictionaries, whatever their other fields hold.
 */
namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
    using System.Collections.Generic;

    class ILibraryObjectEqualityComparer : IEqualityComparer<ILibraryObject>
    {
        public bool Equals(ILibraryObject b1, ILibraryObject b2)
        {
            return (b1.FilePath == b2.FilePath);
        }

        public int GetHashCode(ILibraryObject bx)
        {
            return bx.FilePath.GetHashCode();
        }
    }
}
