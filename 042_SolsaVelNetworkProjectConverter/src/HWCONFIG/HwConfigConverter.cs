/*
 * Gives static load and save entry points for several hardware configuration file formats, passing
 * each call to that format's reader or writer and returning its MyResult unchanged.
 * GetIspSoftIniLanguage is the one method with its own logic: it checks that the file exists,
 * loads the INI through LoadIspSoftIni, and turns the stored language code into a culture name.
 * The parameter-file reader instead reports errors through an out string.
 */
using DeviceType = SolsaVel.Define.Enum.DeviceType;
using System;
using System.IO;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.Language;
using SolsaVel.Network.ProjectConverter.HWCONFIG.ParameterRW;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.ProjectConverter.HWCONFIG
{
    public sealed class HwConfigConverter
    {
        #region HW.ex

        public static MyResult<HwExInfo> LoadHwExForAs(DeviceType deviceType, string exfilePath)
        {
            return HwEx.Load(deviceType, exfilePath);
        }

        /// <summary>
        /// This calls the same HwEx.Load as LoadHwExForAs with the same arguments, so this method
        /// does nothing different for the Ah case; the result depends only on deviceType and the
        /// file.
        /// </summary>
        public static MyResult<HwExInfo> LoadHwExForAh(DeviceType deviceType, string parafilePath)
        {
            return HwEx.Load(deviceType, parafilePath);
        }

        public static MyResult<bool> SaveHwEx(HwExInfo hwExInfo, string filePath)
        {
            return HwEx.Save(hwExInfo, filePath);
        }

        #endregion HW.ex

        #region HW.dlhw

        public static MyResult<HwDlhwInfo> LoadHwDlhw(DeviceType deviceType, string filePath)
        {
            return HwDlhw.Load(deviceType, filePath);
        }

        public static MyResult<bool> SaveHwDlhw(HwDlhwInfo hwDlhwInfo, string filePath)
        {
            return HwDlhw.Save(hwDlhwInfo, filePath);
        }

        #endregion HW.dlhw

        #region HW.hw

        public static MyResult<IspSoftIniInfo> LoadIspSoftIni(string filePath)
        {
            return IspSoftIni.Load(filePath);
        }

        public static MyResult<string> GetIspSoftIniLanguage(string iniPath)
        {
            // Checking up front means a missing file returns a message naming the path, not
            // whatever error the INI loader would give.
            if (!File.Exists(iniPath))
            {
                return MyResult<string>.Failure(string.Format(Message.FilePathDoesNotExist, iniPath));
            }

            MyResult<IspSoftIniInfo> result = LoadIspSoftIni(iniPath);
            // On failure, the loader's error message is copied into a string-typed result, because
            // the two result types differ.
            if (!result.Result)
            {
                return MyResult<string>.Failure(result.ErrorMessage);
            }

            // The code is trimmed and upper-cased before lookup, so " enu " from the file reaches
            // the converter as "ENU".
            return MyResult<string>.OK(LanguageNameConverter.WindowsThreeLetterToCultureName(result.ReturnValue.Language.Trim().ToUpperInvariant()));
        }

        public static MyResult<bool> SaveIspSoftIni(IspSoftIniInfo hwIniInfo, string filePath)
        {
            return IspSoftIni.Save(hwIniInfo, filePath);
        }

        #endregion HW.hw

        #region HW.hw

        public static MyResult<HwHwInfo> LoadHwHw(DeviceType deviceType, string filePath)
        {
            return HwHwFile.Load(deviceType, filePath);
        }

        public static MyResult<bool> SaveHwHw(HwHwInfo hwHwInfo, string filePath)
        {
            return HwHwFile.Save(hwHwInfo, filePath);
        }

        #endregion HW.hw

        #region HW.para(Parameters.nrw)
        public static MyResult<HwParaInfo> LoadHwPara(DeviceType deviceType, string filePath)
        {
            return HwPara.Load(deviceType, filePath);
        }

        public static MyResult<bool> SaveHwPara(HwParaInfo hwParaInfo, string filePath)
        {
            return HwPara.Save(hwParaInfo, filePath);
        }

        /// <param name="filePath">參數檔路徑</param>
        /// <param name="errorMessage">執行過程的錯誤訊息</param>
        public static AsParameterInfo GetAsParameterFileInfo(string filePath, out string errorMessage)
        {
            errorMessage = string.Empty;
            AsParameterFileInfo fInfo = new AsParameterFileInfo(filePath);
            // The parser sets errorMessage and returns the parsed info, and both are passed to the
            // caller unchanged.
            return fInfo.Parse(out errorMessage);
        }

        #endregion HW.para(Parameters.nrw)
    }
}
