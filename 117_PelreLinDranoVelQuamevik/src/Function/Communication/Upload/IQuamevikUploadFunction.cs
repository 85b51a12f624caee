/*
 * Describes one uploadable item by its UploadItem, the target path and the file name to use.
 */
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Upload
{
    public interface IQuamevikUploadFunction
    {
        UploadItem UploadItem { get; }

        string TargetPath { get; }

        string FileName { get; }
    }
}
