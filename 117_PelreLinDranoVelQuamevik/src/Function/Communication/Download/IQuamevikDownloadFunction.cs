/*
 * Describes one downloadable item: its DownloadItem, its manifest text, and a method that writes
 * the download file to a given path.
 */
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Download
{
    public interface IQuamevikDownloadFunction
    {
        DownloadItem DownloadItem { get; }

        string ManifestText { get; }

        bool GenerateDownloadFile(string path);
    }
}
