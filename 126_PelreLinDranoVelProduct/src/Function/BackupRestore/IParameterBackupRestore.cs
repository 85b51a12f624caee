/*
 * Parameter backup and restore with change notification. It exposes a restore file name and path,
 * and builds a device's download request, reporting failure through the bool result and
 * errorMessage.
 */
using System.ComponentModel;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Product.Device;

namespace PelreLin.DranoVel.Product.Function.BackupRestore
{
    public interface IParameterBackupRestore : INotifyPropertyChanged
    {
        string RestoreFileName { get; }
        string BackupRestorePath { get; }
        bool GetDownloadParameterBackupFileRequest(IDevice device, out string errorMessage, out DownloadParameterBackupFileRequest downloadParameterBackupFileRequest);
    }
}
