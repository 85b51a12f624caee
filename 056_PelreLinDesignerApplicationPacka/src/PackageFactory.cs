/*
 * Maps each controller family (AH, WJ, Corner, DVP) to its own manager, controls and dialogs, so
 * DevicePackageAxis can stay free of family-specific types. Every method chooses a branch by
 * profile equality or runtime type checks. For unmatched inputs it returns null or does nothing,
 * and callers treat that as "not supported".
 */
using System;
using System.Diagnostics.Contracts;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Plc.AH.Motion.Axis.Model;
using PelreLin.Plc.AH.Motion.Axis.UI;
using PelreLin.Plc.AH.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;

namespace PelreLin.Designer.Application.Package.Axis
{
    /// <summary>
    /// The factory to compose AH, WJ, etc. target implements.
    /// </summary>
    internal static class PackageFactory
    {
        /// <summary>
        /// Profiles are compared with Equals in the order AH, WJ, Corner, DVP. Any other profile
        /// yields null, which the caller turns into an exception.
        /// </summary>
        internal static AxisPoolManager CreateManager(DeviceProfile deviceProfile, string modelName)
        {
            string m = modelName;
            if (deviceProfile.Equals(DeviceProfile.AHMotion))
            {
                return new AxisPoolManagerAH(m);
            }
            else if (deviceProfile.Equals(DeviceProfile.WJMotion))
            {
                return new AxisPoolManagerWJ(m);
            }
            else if (deviceProfile.Equals(DeviceProfile.Corner))
            {
                return new AxisPoolManagerCorner(m);
            }
            else if (deviceProfile.Equals(DeviceProfile.DVP))
            {
                return new AxisPoolManagerDVP(m);
            }

            return null;
        }

        internal static Control CreateUserControl(IAxisSetting group)
        {
            // AH settings get their view model and parameter page built here. The other families
            // hand off to their own handler, and unknown settings give null.
            if (group is AxisSettingAH)
            {
                var service = new ViewModel_XtraUserControl_AxisParameterPage_AH(group);
                XtraUserControl_AxisParameterPage_AH control = new XtraUserControl_AxisParameterPage_AH();
                control.SetModel(service);
                return control;
            }
            else if (group is AxisSettingWJ axisGroupWJ)
            {
                return AxisAppFunctionalHandlerWJ.CreateAxisUserControlPage(axisGroupWJ);
            }
            else if (group is AxisSettingCorner axisGroupCorner)
            {
                return AxisAppFunctionalHandlerCorner.CreateAxisUserControlPage(axisGroupCorner);
            }
            else if (group is AxisSettingDVP axisGroupDVP)
            {
                return AxisAppFunctionalHandlerDVP.CreateAxisUserControlPage(axisGroupDVP);
            }

            return null;
        }

        internal static void ShowPropertiesDialogOnAxisNode(IAxisPoolManager manager)
        {
            // Only WJ managers that allow editing get a dialog. Device name, master ID, baud rate
            // and sync time are shown, but only the sync time is written back after OK.
            if (manager is IAxisPoolManagerPropertiesCanEdit)
            {
                if (manager is AxisPoolManagerWJ)
                {
                    var properties = manager.Properties as AxisPropertiesWJ;
                    var dlg = new PelreLin.Plc.WJ.Motion.Axis.UI.XtraForm_AxisPoolProperties();
                    dlg.DeviceName = properties.DeviceName;
                    dlg.MasterId = properties.MasterID;
                    dlg.BaudRate = properties.BaudRate;
                    dlg.SyncProcuderTime = properties.SyncProcuderTime;

                    var result = dlg.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        properties.SyncProcuderTime = dlg.SyncProcuderTime;
                    }
                }
            }
        }

        internal static ViewModel_XtraForm_NewAxis CreateViewModel_NewAxisForm(IAxisPoolManager axisManager, string defaultIdentifier)
        {
            // AH uses the base new-axis view model, while WJ and Corner get their own subclasses.
            // Any other manager, DVP included, gets null, which makes AddAxis return false.
            if (axisManager is AxisPoolManagerAH)
            {
                return new ViewModel_XtraForm_NewAxis(axisManager, defaultIdentifier);
            }
            else if (axisManager is AxisPoolManagerWJ)
            {
                return new PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel.ViewModel_XtraForm_NewAxis_WJ(axisManager, defaultIdentifier);
            }
            else if (axisManager is AxisPoolManagerCorner)
            {
                return new PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel.ViewModel_XtraForm_NewAxisCorner(axisManager, defaultIdentifier);
            }

            return null;
        }

        internal static void OpenAxisImportDialog(IAxisSetting group)
        {
            // Import, export and importing an existing axis setting file are Corner-only here;
            // other types pass through without any effect.
            if (group is AxisSettingCorner axisGroupCorner)
            {
                AxisAppFunctionalHandlerCorner.OpenAxisImportDialog(axisGroupCorner);
            }
        }

        internal static void OpenAxisExportDialog(IAxisSetting group)
        {
            if (group is AxisSettingCorner axisGroupCorner)
            {
                AxisAppFunctionalHandlerCorner.OpenAxisExportDialog(axisGroupCorner);
            }
        }

        internal static void ImportExistAxisSettingFile(IAxisPoolManager manager)
        {
            if (manager is AxisPoolManagerCorner axisPoolManagerCorner)
            {
                AxisAppFunctionalHandlerCorner.ImportExistAxisSettingFile(axisPoolManagerCorner);
            }
        }

        internal static void ShowPropertiesDialogOnAxisSettingNode(IAxisSetting group)
        {
            // Unlike its neighbours this applies no type filter and hands every setting to the
            // shared handler.
            AxisAppFunctionalHandler.ShowPropertiesDialogOnAxisSettingNode(group);
        }
    }
}
