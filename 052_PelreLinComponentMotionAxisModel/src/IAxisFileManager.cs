/*
 * Factory contract that produces a writer and a reader for axis files.
 */
using PelreLin.Component.Motion.Axis.Model.FileManager;

namespace PelreLin.Component.Motion.Axis.Model
{
    public interface IAxisFileManager
    {
        FileWriter CreateFileWriter();
        FileReader CreateFileReader();
    }
}
