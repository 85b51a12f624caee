/*
 * Collects folder and file paths for axis data. Two settable paths start empty. The remaining
 * paths are fixed, relative and sit under a Data folder: homing images, homing documents, axis
 * system data, the servo device information XML and two description-file folders.
 */
using System.ComponentModel.DataAnnotations;

namespace PelreLin.Component.Motion.Axis.Model
{
    //系統檔案路徑
    static public class AxisSysDataPath
    {
        static public string ApplicationPath { get; set; } = string.Empty;
        static public string LoggerPath { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the other directory paths, this one has no trailing backslash.
        /// </summary>
        static public string HomingDir
        {
            get { return @"\Data\Img\AxisIco\IDB_HOME_MODE"; }
        }

        static public string HomingDocDir
        {
            get { return @"\Data\Sys\Axis\HomingDoc\"; }
        }
        static public string SysAxisDir
        {
            get { return @"\Data\Sys\Axis\"; }
        }

        static public string ServoDeviceInformationFile
        {
            get { return @"\Data\Sys\Axis\ServoDeviceInformation.xml"; }
        }

        static public string CEdsFilePath
        {
            get { return @"\Data\CEds\"; }
        }

        static public string EEesFilePath
        {
            get { return @"\Data\EEds\"; }
        }

    }
}
