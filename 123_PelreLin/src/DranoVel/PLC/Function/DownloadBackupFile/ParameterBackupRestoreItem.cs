/*
 * One row of the backup/restore target list: a selection flag, a display name, the parameter items
 * holding that target's IP address, ID, password and compatibility mode, and a packed ignore-check
 * number. Every property reads and writes through GetProperty and SetProperty of
 * NotifyPropertyChangedModel.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Plc.Function.DownloadBackupFile
{
    public class ParameterBackupRestoreItem : NotifyPropertyChangedModel
    {
        /// <summary>
        /// Nullable; GetExecutedDevice counts a row as chosen only when this is exactly true, so
        /// null and false both leave its bit clear.
        /// </summary>
        public bool? IsSelected { get { return GetProperty(() => IsSelected); } set { SetProperty(() => IsSelected, value); } }

        public string Name { get { return GetProperty(() => Name); } set { SetProperty(() => Name, value); } }

        public IParameterItem IPAddressParameter { get { return GetProperty(() => IPAddressParameter); } set { SetProperty(() => IPAddressParameter, value); } }

        public IParameterItem IDParameter { get { return GetProperty(() => IDParameter); } set { SetProperty(() => IDParameter, value); } }

        public IParameterItem IPasswordParameter { get { return GetProperty(() => IPasswordParameter); } set { SetProperty(() => IPasswordParameter, value); } }

        public IParameterItem ICompatibilityModeParameter { get { return GetProperty(() => ICompatibilityModeParameter); } set { SetProperty(() => ICompatibilityModeParameter, value); } }

        /// <summary>
        /// A plain number rather than a parameter item; GetParameterBackupRestoreItemsList packs
        /// four bit parameters into it, so bits 0 and 2 set give 5.
        /// </summary>
        public double IIgnoreCheckSettingParameter { get { return GetProperty(() => IIgnoreCheckSettingParameter); } set { SetProperty(() => IIgnoreCheckSettingParameter, value); } }

    }
}
