using PelreLin.DranoVel.Product.Modules.Layouts;

namespace PelreLin.DranoVel.Vfd.Function.ParameterBackupRestore
{
    /// <summary>The backup/restore page of one drive.</summary>
    public class VfdParameterBackupRestoreViewModel : DeviceDocumentPanel
    {
        public VfdParameterBackupRestoreViewModel(VfdParameterBackupRestore parameterBackupRestore)
            : base(parameterBackupRestore?.Device)
        {
            ParameterBackupRestore = parameterBackupRestore;
            Key = "VfdParameterBackupRestore";
        }

        public VfdParameterBackupRestore ParameterBackupRestore { get; private set; }
    }
}
