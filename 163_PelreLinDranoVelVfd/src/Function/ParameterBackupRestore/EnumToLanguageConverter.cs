/*
 * Turns enum values into localized display text and drives a view that copies the current device's
 * backup/restore settings to other devices. The view model must be built with its owning view
 * model, because the device list it builds in the constructor leaves out the owner's device.
 * InitialBackupRestoreItemsList can be called again to rebuild the list. OnCopyCommand walks that
 * list, gives each item a Success or Failure status, and the converter shows that status as text.
 * Exceptions in both methods are caught and passed to WriteErrorLogMessage, which names the
 * calling method from the stack trace.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Log = PelreLin.DranoVel.IO.LogService;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Communication.UI;
using PelreLin.DranoVel.Communication;

using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Product.Function.BackupRestore;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.Vfd.Device;


namespace PelreLin.DranoVel.Vfd.Function.ParameterBackupRestore
{
    /// <summary>
    /// Null becomes DependencyProperty.UnsetValue so the binding falls back to its own default; any
    /// non-null value that is not an Enum throws InvalidCastException at the cast below.
    /// </summary>
    public class EnumToLanguageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;

            // The check compares names, not values, so a member named None of any enum type is
            // shown as blank text. Items that have not been processed yet carry ResultStatus.None
            // and so show an empty cell.
            if (value.ToString() == ResultStatus.None.ToString())
                return string.Empty;

            return EnumHelper.GetLanguageDescription<Enum>((Enum)value);
        }

        /// <summary>
        /// Enum.ToObject accepts only integral or enum values, so a description string passed back
        /// here throws ArgumentException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enum.ToObject(targetType, value);
        }
    }

    /// <summary>
    /// Lists the devices that can receive the current device's settings and applies those settings
    /// to the items the user has selected.
    /// </summary>
    public class VfdParameterBackupRestoreCopyToDeviceViewModel : DeviceDocumentPanel ,IDisposable
    {

        /// <summary>
        /// Prefix placed before the type and method name in every log entry this class writes.
        /// </summary>
        public const string ERROR_TITLE_NAME = "[VfdParameterBackupRestoreCopyToDeviceViewModel]";

        #region 依赖字段
        /// <summary>
        /// 所属設備主畫面VM
        /// </summary>
        private VfdParameterBackupRestoreViewModel parameterBackupRestoreViewModel;

        /// <summary>
        /// 拷贝命令
        /// </summary>
        private ICommand copyCommand = null;
        #endregion

        #region 属性
        /// <summary>
        /// Raised through RaiseCanceled; all subscribers are dropped on Dispose.
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// The setter only assigns the field, so a bound view sees only changes made to the
        /// collection itself.
        /// </summary>
        public ObservableCollection<BackupRestoreItem> BackupRestoreItemsList { get { return backupRestoreItemsList; } set { backupRestoreItemsList = value; } }

        /// <summary>
        /// The command is created on first read and cached, so every later read returns the same
        /// instance.
        /// </summary>
        public ICommand CopyCommand { get { return copyCommand = copyCommand ?? DelegateCommandFactory.Create(this.OnCopyCommand, true); } }
        #endregion
        private ObservableCollection<BackupRestoreItem> backupRestoreItemsList = new ObservableCollection<BackupRestoreItem>();
        private bool disposedValue;

        #region 建構式
        /// <summary>
        /// The owner is stored before the list is built because the filter compares each device
        /// against the owner's device; a null owner gives an empty list.
        /// </summary>
        public VfdParameterBackupRestoreCopyToDeviceViewModel(VfdParameterBackupRestoreViewModel parameterBackupRestoreViewModel)
        {
            this.parameterBackupRestoreViewModel = parameterBackupRestoreViewModel;
           
            InitialBackupRestoreItemsList();
        }
        #endregion


        /// <summary>
        /// The disposedValue guard turns a second call into a no-op. The method disposes each
        /// non-null item and then drops the list. After that, InitialBackupRestoreItemsList and
        /// OnCopyCommand hit a null list, and the resulting exception is caught and logged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                Canceled = null;
                parameterBackupRestoreViewModel = null;
                copyCommand = null;
                foreach(var item in this.backupRestoreItemsList)
                {
                    if (item != null)
                        item.Dispose();
                }
                backupRestoreItemsList = null;
                BackupRestoreItemsList = null;
                disposedValue = true;
            }
        }

        // override finalizer only if 'Dispose(bool disposing)' has code to free unmanaged resources
        ~VfdParameterBackupRestoreCopyToDeviceViewModel()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(false);
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
        }

        #region 方法
        /// <summary>
        /// 初始化備份還原Items清單來源
        /// </summary>
        public void InitialBackupRestoreItemsList()
        {
            try
            {
                // First pass: gather every device from DeviceManager by index that has
                // backup/restore enabled; the count is read again on each loop iteration.
                List<IDevice> currDeviceList = new List<IDevice>();

                // 將符合條件的設備加入currDeviceList
                for (int index = 0; index < DeviceManager.GetDeviceCount(); index++)
                {
                    IDevice deviceItem = DeviceManager.GetDevice(index);
                    if (deviceItem != null && deviceItem.EnableBackupRestore)
                        currDeviceList.Add(deviceItem);
                }
                // Clearing before adding keeps repeated calls from duplicating items, and leaves
                // an empty list when no device qualifies.
                backupRestoreItemsList.Clear();
                if (currDeviceList.Count() > 0)
                {
                    foreach (var device in currDeviceList)
                    {
                        // Only offline devices whose name differs from the source device are
                        // offered. Example: with source A, offline B and online C, only B is
                        // listed.
                        if (device != null && device.EnableBackupRestore && device.IsOnLine == false && parameterBackupRestoreViewModel != null && parameterBackupRestoreViewModel.ParameterBackupRestore != null &&
                            parameterBackupRestoreViewModel.ParameterBackupRestore.Device != null && device.Name != parameterBackupRestoreViewModel.ParameterBackupRestore.Device.Name)
                        {
                            // New items start unselected with status None, which the converter
                            // shows as blank. The device reference is kept for OnCopyCommand.
                            BackupRestoreItem backupRestoreItem = new BackupRestoreItem();
                            backupRestoreItem.IsSelected = false;
                            backupRestoreItem.Name = device.Name;
                            backupRestoreItem.ResultStatus = ResultStatus.None;
                            backupRestoreItem.Description = string.Empty;
                            backupRestoreItem.Device = device;

                            backupRestoreItemsList.Add(backupRestoreItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception partway through leaves only the items added before it in the list.
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        
        /// <summary>
        /// 引发取消事件
        /// </summary>
        private void RaiseCanceled()
        {
            // Copying the delegate to a local keeps it from turning null between the check and the
            // call if a handler unsubscribes.
            EventHandler handler = Canceled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

         #endregion

 
        /// <summary>
        /// 備份還原功能按鈕Command
        /// </summary>
        public void OnCopyCommand()
        {
            try
            { 
                foreach (var backupRestoreItem in backupRestoreItemsList)
                {
                    if(backupRestoreItem != null)
                    {
                        // Every item is reset, including unselected ones, so results from an
                        // earlier run are cleared.
                        backupRestoreItem.Description = string.Empty;
                        backupRestoreItem.ResultStatus = ResultStatus.None;
                        if (backupRestoreItem.IsSelected == true)
                        {
                            // The 'as' cast yields null for a device that is not a VfdDevice, and
                            // such an item is marked Failure.
                            VfdDevice vfdDevice = backupRestoreItem.Device as VfdDevice;
                            if(vfdDevice != null && vfdDevice.ParameterBackupRestore != null&&parameterBackupRestoreViewModel!=null&&parameterBackupRestoreViewModel.ParameterBackupRestore != null)
                            {
                                // The password and compatibility flags are assigned from the
                                // source settings; Success below means these assignments were
                                // made.
                                vfdDevice.ParameterBackupRestore.Password = parameterBackupRestoreViewModel.ParameterBackupRestore.Password;
                                vfdDevice.ParameterBackupRestore.CompatibilityCheckMode = parameterBackupRestoreViewModel.ParameterBackupRestore.CompatibilityCheckMode;
                                vfdDevice.ParameterBackupRestore.AllowDiffPowerSegmentsCopy = parameterBackupRestoreViewModel.ParameterBackupRestore.AllowDiffPowerSegmentsCopy;
                                vfdDevice.ParameterBackupRestore.AllowDiffSeriesCopy = parameterBackupRestoreViewModel.ParameterBackupRestore.AllowDiffSeriesCopy;
                                vfdDevice.ParameterBackupRestore.AllowDiffVersionsCopy = parameterBackupRestoreViewModel.ParameterBackupRestore.AllowDiffVersionsCopy;
                                vfdDevice.ParameterBackupRestore.AllowDiffVoltagesCopy = parameterBackupRestoreViewModel.ParameterBackupRestore.AllowDiffVoltagesCopy;
                                backupRestoreItem.ResultStatus = ResultStatus.Success; 
                            }
                            else
                            {
                                backupRestoreItem.ResultStatus = ResultStatus.Failure;
                            }
                        }
                    }
                } 
            }
            catch (Exception ex)
            {
                // If an exception stops the loop, earlier items keep their new status and later
                // ones stay at None.
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// Frame 1 is the method that called this one, so the message reads like
        /// "[VfdParameterBackupRestoreCopyToDeviceViewModel]VfdParameterBackupRestoreCopyToDeviceViewModel/OnCopyCommand
        /// ". Nothing is written when needWriteToLogFile is false.
        /// </summary>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "",
                                string otherMessage = "", Exception ex = null)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame sf = st.GetFrame(1); // -1 on Call Stack
            System.Reflection.MethodBase ownMethod = sf.GetMethod();
            string errMessage = ownTitle + ownMethod.ReflectedType.Name +
                                    "/" + ownMethod.Name + " " + otherMessage;

            if (ex != null)
            {
                if (needWriteToLogFile == true) Log.Error(errMessage, ex);
            }
            else
            {
                if (needWriteToLogFile == true) Log.Error(errMessage);
            }
        } 
    }
}
