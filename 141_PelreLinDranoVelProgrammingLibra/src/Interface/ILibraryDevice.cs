/*
 * Describes a device by its library, that library's information, a PLC-function flag and a list of
 * series names.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface ILibraryDevice
    {
        ILibraryObject Library { get; }
        bool HasPlcFunction { get; }
        ILibraryInformation LibraryInfomation { get; }
        List<string> GetSeriesList();
    }
}
