/*
 * Static dispatcher with two jobs: it turns a device profile into a series-specific E-Cam manager,
 * and it sends E-Cam data or managers to series-specific UI handlers. Each method tests the
 * runtime type with "as" in a fixed order and stops at the first match. The methods cover
 * different sets of series. When nothing matches, the dialog methods quietly do nothing, and the
 * two creation methods return null. DevicePackageECam calls these methods for its API, and the
 * docking container calls CreateUserControl to build its inner page.
 */
using System;
using System.Windows.Forms;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Plc.AH.Motion.ECam.Model;
using PelreLin.Plc.WJ.Motion.ECam.Model;
using PelreLin.Plc.AS.Motion.ECam.Model;
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Plc.DVP.Motion.ECam.Model;

namespace PelreLin.Designer.Application.Package.ECam
{
    static class PackageFactory
    {
        /// <summary>
        /// Maps a profile to its manager; each series profile gets its own
        /// manager. Returns null for any other profile.
        /// </summary>
        internal static IECamManager CreateManager(DeviceProfile deviceProfile, string modelName)
        {
            // Profiles are compared with Equals in the order below, and the model name is passed
            // to the chosen constructor unchanged. For example, DeviceProfile.DVP with "DVPES3"
            // gives an ECamManagerDVP named "DVPES3".
            string deviceName = modelName;
            if (deviceProfile.Equals(DeviceProfile.AHMotion))
            {
                return new ECamManagerAH(deviceName);
            }
            else if (deviceProfile.Equals(DeviceProfile.WJMotion))
            {
                return new ECamManagerWJ(deviceName);
            }
            else if (deviceProfile.Equals(DeviceProfile.AS))
            {
                return new ECamManagerAS(deviceName);
            }
            else if (deviceProfile.Equals(DeviceProfile.Corner))
            {
                return new ECamManagerCorner(deviceName);
            }
            else if (deviceProfile.Equals(DeviceProfile.DVP))
            {
                return new ECamManagerDVP(deviceName);
            }
            else if (deviceProfile.Equals(DeviceProfile.VFD_C2000)) //支持 C2000
            {
                // C2000 has its own manager type, separate from the other series.
                return new ECamManagerC2000(deviceName);
            }

            return null;
        }

        /// <summary>
        /// Covers all six data types, tested in the order AH, WJ, AS, Corner, DVP, C2000. C2000
        /// pages come from a handler in the AS series UI namespace. Data of any other type returns
        /// null, and the docking container then passes that null on as its inner control.
        /// </summary>
        internal static Control CreateUserControl(IECamData ecamData)
        {
            ECamDataAH ecamAH = ecamData as ECamDataAH;
            if (ecamAH != null)
            {
                return PelreLin.Plc.AH.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerAH.CreateECamUserControlPage(ecamAH);
            }
            ECamDataWJ ecamWJ = ecamData as ECamDataWJ;
            if (ecamWJ != null)
            {
                return PelreLin.Plc.WJ.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerWJ.CreateECamUserControlPage(ecamWJ);
            }
            ECamDataAS ecamAS = ecamData as ECamDataAS;
            if (ecamAS != null)
            {
                return PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerAS.CreateECamUserControlPage(ecamAS);
            }
            ECamDataCorner ecamCorner = ecamData as ECamDataCorner;
            if (ecamCorner != null)
            {
                return PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerCorner.CreateECamUserControlPage(ecamCorner);
            }
            ECamDataDVP ecameDVP = ecamData as ECamDataDVP;
            if (ecameDVP != null)
            {
                return PelreLin.Plc.DVP.Motion.ECam.UI.ECamAppFunctionalHandlerDVP.CreateECamUserControlPage(ecameDVP);
            }
            ECamDataC2000 ecamC2000 = ecamData as ECamDataC2000; //E-Cam 支持 C2000
            if (ecamC2000 != null)
            {
                return PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerC2000.CreateECamUserControlPage(ecamC2000);
            }

            return null;
        }

        /// <summary>
        /// Only Corner, AS, DVP and C2000 data open a property dialog. AH, WJ or unknown data falls
        /// through, nothing opens, and the caller is not told.
        /// </summary>
        internal static void OpenECamPropertyDialog(IECamData ecamData)
        {
            ECamDataCorner ecamCorner = ecamData as ECamDataCorner;
            if (ecamCorner != null)
            {
                PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerCorner.OpenECamPropertyDialog(ecamCorner);
                return;
            }
            ECamDataAS ecamAS = ecamData as ECamDataAS;
            if (ecamAS != null)
            {
                PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerAS.OpenECamPropertyDialog(ecamAS);
                return;
            }
            ECamDataDVP ecamDVP = ecamData as ECamDataDVP;
            if (ecamDVP != null)
            {
                PelreLin.Plc.DVP.Motion.ECam.UI.ECamAppFunctionalHandlerDVP.OpenECamPropertyDialog(ecamDVP);
                return;
            }
            ECamDataC2000 ecamC2000 = ecamData as ECamDataC2000; //E-Cam Property Dialog 支持 C2000
            if (ecamC2000 != null)
            {
                PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerC2000.OpenECamPropertyDialog(ecamC2000);
                return;
            }
        }

        /// <summary>
        /// Import covers Corner, AS and C2000 only. For any other type this method does nothing.
        /// </summary>
        internal static void OpenECamImportDialog(IECamData ecamData)
        {
            ECamDataCorner ecamCorner = ecamData as ECamDataCorner;
            if (ecamCorner != null)
            {
                PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerCorner.OpenECamImportDialog(ecamCorner);
                return;
            }
            ECamDataAS ecamAS = ecamData as ECamDataAS;
            if (ecamAS != null)
            {
                PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerAS.OpenECamImportDialog(ecamAS);
                return;
            }
            ECamDataC2000 ecamC2000 = ecamData as ECamDataC2000; //Import 支持 C2000
            if (ecamC2000 != null)
            {
                PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerC2000.OpenECamImportDialog(ecamC2000);
                return;
            }
        }

        /// <summary>
        /// Export covers the same three types as import: Corner, AS and C2000.
        /// </summary>
        internal static void OpenECamExportDialog(IECamData ecamData)
        {
            ECamDataCorner ecamCorner = ecamData as ECamDataCorner;
            if (ecamCorner != null)
            {
                PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerCorner.OpenECamExportDialog(ecamCorner);
                return;
            }
            ECamDataAS ecamAS = ecamData as ECamDataAS;
            if (ecamAS != null)
            {
                PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerAS.OpenECamExportDialog(ecamAS);
                return;
            }
            ECamDataC2000 ecamC2000 = ecamData as ECamDataC2000; //Export 支持 C2000
            if (ecamC2000 != null)
            {
                PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerC2000.OpenECamExportDialog(ecamC2000);
                return;
            }
        }

        /// <summary>
        /// Only AS data is handled, and isDownload is passed unchanged to the AS handler's dialog.
        /// </summary>
        internal static void OpenECamDownloadUploadDialog(IECamData ecamData, bool isDownload)
        {
            ECamDataAS ecamAS = ecamData as ECamDataAS;
            if (ecamAS != null)
            {
                PelreLin.Plc.AS.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerAS.OpenECamDownloadDialog(ecamAS, isDownload);
                return;
            }
        }

        /// <summary>
        /// Tests the type of the manager, not of the data. Only a Corner manager triggers the
        /// import.
        /// </summary>
        internal static void ImportExistECamTable(IECamManager manager)
        {
            ECamManagerCorner ecamCorner = manager as ECamManagerCorner;
            if (ecamCorner != null)
            {
                PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel.ECamAppFunctionalHandlerCorner.ImportExistECamTable(ecamCorner);
                return;
            }
        }
    }
}
