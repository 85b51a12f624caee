/*
 * Wraps one axis pool manager for the designer: it builds it, runs user actions against it and
 * releases it. CreateManager turns a device profile into a manager through PackageFactory, then
 * loads the configuration and DDF file name into it before Init. Most later calls read the private
 * manager field. Actions that change axes or open dialogs first refuse to run while an
 * AxisPoolManager reports it is online. Dispose, or the next CreateManager, releases the current
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.Model;
using FileManager = PelreLin.Component.Motion.Axis.Model.FileManager;
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Component.Motion.Axis.UI.Dialog;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using System.Diagnostics;
using System.Windows.Forms;
using SolsaVel.Common.Logger;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Designer.Application.Package.Axis
{
    public class DevicePackageAxis : DevicePackageBase, IDisposable
    {
        #region fn. Public properties

        /// <summary>
        /// Holds the only manager this package works on. CreateManager replaces it and Dispose
        /// clears it, so every member below sees null until CreateManager has run.
        /// </summary>
        private IAxisPoolManager manager = null;
        public IAxisPoolManager Manager
        {
            get { return manager; }
        }

        #endregion

        public DevicePackageAxis()
        {
        }

        public void SetLoggerPath(string path)
        {
            // Stores the path for the axis components and moves the logger's output there too, so
            // both agree on one directory.
            AxisSysDataPath.LoggerPath = path;
            Log.ChangeDirectory(path);
        }

        public override bool IsSupportMachineType(string machineName)
        {
            // Accepts the WJ, Corner and ES3 series through the base-class checks and rejects
            // every other machine name.
            if (IsWJ_MachineSeries(machineName) ||
                IsCorner_MachineSeries(machineName) ||
                IsES3_MachineSeries(machineName)
                )
                return true;
            else
                return false;
        }

        public IAxisPoolManager CreateManager(string modelName, string ddfFile, string configXmlStr)
        {
            // Resolves the machine name to its profile, then defers to the profile overload, which
            // does the real construction.
            DeviceProfile profile = GetDeviceProfileByMachineName(modelName);

            return CreateManager(profile, modelName, ddfFile, configXmlStr);
        }

        public IAxisPoolManager CreateManager(DeviceProfile profile, string modelName, string ddfFile, string configXmlStr)
        {
            // The old manager is disposed before it is replaced, so two managers never hold
            // resources at once.
            manager?.Dispose();

            // The startup path is set before the factory builds the manager.
            AxisSysDataPath.ApplicationPath = System.Windows.Forms.Application.StartupPath;
            manager = PackageFactory.CreateManager(profile, modelName);
            if (manager == null)
            {
                var st = new StackTrace();
                // Frame 0 is this method, so frame 1 names its caller. Called through the string
                // overload, the message therefore ends with "CreateManager".
                throw new Exception("Cannot create AxisManager. \n" + st.GetFrame(1).GetMethod().Name);
            }

            // Configuration and DDF file name are both set before Init, so initialization sees
            // them. Init only runs when the manager is an AxisPoolManager.
            manager.Configuration.ParsingXmlStr(configXmlStr);

            manager.DescriptionLoader.DdfFileName = ddfFile;

            (manager as AxisPoolManager)?.Init();
            return manager;
        }

        public void ChangeDeviceTo(string newDeviceName)
        {
            // Switching is only allowed within the same profile. The manager keeps its axes and
            // only its device name changes; a different profile throws the localized
            // incompatibility message.
            DeviceProfile curProfile = ((AxisPoolManager)manager).Profile;
            DeviceProfile newProfile = GetDeviceProfileByMachineName(newDeviceName);

            if (curProfile.Equals(newProfile))
            {
                (manager as AxisPoolManager)?.ChangeDeviceNameTo(newDeviceName);
                return;
            }

            throw new System.Exception(ResourceGeneral.TheDeviceIsIncompatibleNotAllowdToSwitchDevice);
        }

        public Control CreateUserControl(IAxisSetting axis)
        {
            // Builds the docking container for the axis and loads its content with
            // ReloadControl(false) before handing it back.
            var xtraUserControlContainer = new XtraUserControlDockingContainerAxis(axis);
            xtraUserControlContainer.ReloadControl(false);
            return xtraUserControlContainer;
        }

        /// <summary>
        /// Returns true and sets both outputs only when the user confirms the new-axis dialog. A
        /// full pool, a missing view model or a cancelled dialog give false with axis and ctrl left
        /// null, while an unusable manager state throws.
        /// </summary>
        public bool AddAxis(out IAxisSetting axis, out Control ctrl)
        {
            axis = null;
            ctrl = null;

            IAxisPoolManager manager = Manager;
            if (manager == null)
            {
                throw new Exception("There is no AxisManager!");
            }

            if (manager is AxisPoolManager axisPoolManager && axisPoolManager.IsOnlineState.Value)
            {
                throw new Exception("Please Off-line first!");
            }

            if (!manager.Properties.IsSupportAddAxis)
            {
                throw new Exception("Not support to add axis.");
            }

            if (manager.AppImpFuncObj == null)
            {
                throw new Exception("There is no AppImpFuncObj!");
            }

            // The limit is only enforced when the properties ask for it. For example, with
            // SupportMaxGroupNumber 8 and 8 axes present, the user gets a warning ending in "8"
            // and no axis is added.
            if ((manager.Properties as AxisProperties).IsCheckMaxSupportAxisNumberWhenAdding
                && (manager.GetAxes().Count()) >= manager.Properties.SupportMaxGroupNumber)
            {
                DisplayTool.MessageBox(ResourceAxis.AxisNumberExceedsLimit + manager.Properties.SupportMaxGroupNumber.ToString(), ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            #region Create AxisImpObj, Check it.

            var _impObj = manager.AppImpFuncObj as AxisAppImpFuncObject;
            AppFuncIdentifierCheckHelper identifierChecker = _impObj.IdentifierCheckHelper;
            AxisAPIFuncObject _apiObject = (manager.APIFuncObj as AxisAPIFuncObject);

            // A candidate name counts as free only if the API object has no such identifier and
            // the checker reports no repeat. The generator tries names from the "Axis_" prefix
            // until this returns true.
            Func<string, bool> isValidate = (str) => { return !_apiObject.IsIdentifierExists(str) && !identifierChecker.IsIdentifierNameRepeat(str); };
            string defaultIdentifier = PelreLin.Component.Common.Utils.IdentifierUtils.GenerateNewIdentifier("Axis_", isValidate);

            #endregion

            // The factory returns null for managers with no new-axis form, and then no dialog is
            // shown.
            ViewModel_XtraForm_NewAxis viewModel = PackageFactory.CreateViewModel_NewAxisForm(manager, defaultIdentifier);
            if (viewModel == null)
            {
                return false;
            }

            XtraForm_NewAxis dlg = new XtraForm_NewAxis(viewModel);

            DialogResult result = dlg.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The view model builds the axis from the dialog input and its parameters are
                // initialized before its control is created.
                axis = viewModel.CreateAxis();
                (axis as AxisSetting).ParameterInitialize();

                ctrl = CreateUserControl(axis);
                return true;
            }

            return false;
        }

        public void DeleteAxisGroup(IAxisSetting group)
        {
            IAxisPoolManager manager = Manager;
            if (manager == null)
            {
                throw new Exception("There is no AxisManager!");
            }

            // Managers that are not AxisPoolManager skip the online check through the `?? false`.
            if ((manager as AxisPoolManager)?.IsOnlineState.Value ?? false)
            {
                throw new Exception("Please Off-line first!");
            }

            manager.DeleteAxis(group);
        }

        public string Copy(IEnumerable<IAxisSetting> axisSettings)
        {
            // Gives an empty string rather than null when there is no AxisPoolManager to serialize
            // the settings.
            return (manager as AxisPoolManager)?.Copy(axisSettings)
                ?? string.Empty;
        }

        public IEnumerable<IAxisSetting> Paste(string clipboardData)
        {
            AxisPoolManager axisPoolManager = this.manager as AxisPoolManager;
            if (axisPoolManager != null)
            {
                if (axisPoolManager.IsOnlineState.Value)
                    throw new Exception("Please Off-line first!");

                // Pasting is refused while online. Without an AxisPoolManager the method returns
                // null instead of an empty list, so callers must check.
                return axisPoolManager.Paste(clipboardData);
            }

            return null;
        }

        #region fn. export dialog

        public void ShowPropertiesDialogOnAxisNode()
        {
            IAxisPoolManager manager = Manager;
            if (manager == null)
            {
                throw new Exception("There is no AxisManager!");
            }

            if ((manager as AxisPoolManager)?.IsOnlineState.Value ?? false)
            {
                throw new Exception("Please Off-line first!");
            }

            // The factory only shows a dialog for managers whose properties can be edited.
            PackageFactory.ShowPropertiesDialogOnAxisNode(manager);
        }

        #endregion

        #region fn. import dialog

        /// <summary>
        /// when import file.
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public void OpenImportDialog(IAxisSetting group)
        {
            if ((manager as AxisPoolManager)?.IsOnlineState.Value ?? false)
            {
                throw new Exception("Please Off-line first!");
            }

            // Only Corner settings open a dialog; the factory ignores other types.
            PackageFactory.OpenAxisImportDialog(group);
        }

        #endregion

        #region fn. new/replace/open/close export dialog

        public void OpenExportDialog(IAxisSetting group)
        {
            PackageFactory.OpenAxisExportDialog(group);
        }

        #endregion

        #region fn. import .axis file

        /// <summary>
        /// Works on the manager passed in, not on the field, so the online check applies to that
        /// argument.
        /// </summary>
        public void ImportExistAxisSettingFile(IAxisPoolManager manager)
        {
            if ((manager as AxisPoolManager)?.IsOnlineState.Value ?? false)
            {
                throw new Exception("Please Off-line first!");
            }

            PackageFactory.ImportExistAxisSettingFile(manager);
        }

        #endregion

        #region fn. export single axis

        public void ShowPropertiesDialogOnAxisSettingNode(IAxisSetting group)
        {
            if ((manager as AxisPoolManager)?.IsOnlineState.Value ?? false)
            {
                throw new Exception("Please Off-line first!");
            }

            PackageFactory.ShowPropertiesDialogOnAxisSettingNode(group);
        }

        #endregion

        public bool CanAddAndDelete()
        {
            // With no manager yet this answers true; only a manager that forbids adding axes gives
            // false.
            if (manager != null && !manager.Properties.IsSupportAddAxis)
            {
                return false;
            }

            return true;
        }

        public bool ClipBoardDataCanPaste(string clipboardData)
        {
            try
            {
                if (manager != null && !manager.Properties.IsSupportAddAxis)
                {
                    return false;
                }

                // Cheap format check first, then the clipboard's device profile must match the
                // current manager's profile. Any exception during parsing or comparison gives
                // false.
                if (!FileManager.ComponentAxisXmlKeyWords.IsAxisSettingXmlFormat(clipboardData))
                {
                    return false;
                }

                var p = manager as AxisPoolManager;
                var reader = new FileManager.SourceCodeXmlFormatReader(clipboardData);
                return p.IsSameDeviceProfile(reader.GetDeviceProfile());
            }
            catch
            {
                return false;
            }
        }

        public bool CanAxisSettingCopy()
        {
            if (manager != null && !manager.Properties.IsSupportAddAxis)
            {
                return false;
            }

            return true;
        }

        public ICompileErrors Compile()
        {
            if (manager == null)
            {
                throw new Exception("There is no AxisManager!");
            }

            // Only managers that implement ICompile are built. Errors are read after Compile
            // finishes, and other managers give null instead of an empty error list.
            if (manager is ICompile compileTarget)
            {
                compileTarget.Compile();

                return compileTarget.GetCompileErrors();
            }

            return null;
        }

        #region IDisposable Members

        public void SetProjectModifiedToFalse()
        {
            // Both this and SetOnlineState forward to the manager's API object and do nothing when
            // there is no manager.
            if (Manager != null)
            {
                (Manager.APIFuncObj as AxisAPIFuncObject).SetProjectModifiedToFalse();
            }
        }

        public void SetOnlineState(bool enable)
        {
            if (Manager != null)
            {
                (Manager.APIFuncObj as AxisAPIFuncObject).SetOnlineState(enable);
            }
        }

        public void Dispose()
        {
            manager?.Dispose();
            // Clearing the field makes later calls see no manager, and stops a later CreateManager
            // from disposing the same manager again.
            manager = null;
        }

        #endregion
    }
}
