/*
 * A function tool within a device, held by name in IDevice.FunctionNode. It reports enable,
 * connection and online flags and whether data must be retained, holds its own download and upload
 * items and find/replace support, and reads and writes XML and project structures. Download and
 * upload requests arrive as untyped information objects, so each tool interprets its own argument.
 * It can also append tree nodes under a given node, supply a WPF view, and clean up before
 * removal.
 */
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Product.Function
{
    public interface IToolNode
    {
        string Name { get; }
        bool Enable { get; }
        object PasswordWindows { get; }
        bool IsConnected { get; }
        bool IsOnline { get; }
        bool HasToBeRetainData { get; }
        DownloadItem DownloadItem { get; }
        UploadItem UploadItem { get; }
        IFindReplace FindReplace { get; }
        void AppendXml(XElement source);
        void ParserXml(XElement source);
        object GetLatestProjectStructure();
        void LoadProjectStructure(Project_Device projectDevice);
        void DownloadToDevice(object information);
        void UploadFromDevice(object information);
        void StartDownloadToDevice(object information);
        void StopDownloadToDevice(object information);
        void StartUploadFromDevice(object information);
        void StopUploadFromDevice(object information);
        void AppendTreeNode(ITreeNodeItem sourceNode);
        FrameworkElement GetView();
        void CleanBeforeRemoveToolNode();
    }
}
