/*
 * Fills a Project_Device from a TcDevice XML element, the decrypted content of a .tc file, by
 * reading the communication and parameter-setting sections named in TcSupportedFunction. For each
 * name it takes the first element with that name at any depth, and logs and skips the name when no
 * such element exists. Otherwise it creates the matching Project_* object on the device and runs
 * its LoadXml_* loader. A loader failure or an exception returns false. Otherwise the method
 * returns true, even when neither section was present.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using System.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_Device_Tc
    {
        #region Constants
        private enum TcSupportedFunction
        {
            TCCommunication,
            ParameterSetting
        }

        public static readonly string TC_DEVICE_NODENAME = "TcDevice";
        #endregion
        #region Variables
        private readonly Project_Device _projectDevice;
        private readonly XElement _xmlDevice;
        #endregion Variables

        #region Constructors
        public LoadXml_Device_Tc(Project_Device projectDevice, XElement xmlDevice)
        {
            _projectDevice = projectDevice;
            _xmlDevice = xmlDevice;
        }
        #endregion Constructors

        #region Methods
        public bool LoadXmlDeviceTc()
        {
            try
            {
                // 將TcSupportedFunction(Enum類別)轉換為字串陣列
                List<string> tcSupportedFunctionList = Enum.GetNames(typeof(TcSupportedFunction)).ToList();

                foreach (var tcFunctionName in tcSupportedFunctionList)
                {
                    // Descendants searches the whole subtree, so a nested element with the same
                    // name is also accepted, and the first one in document order wins.
                    XElement xmlElement = _xmlDevice.Descendants(tcFunctionName).FirstOrDefault();

                    if (xmlElement == null)
                    {
                        LogService.Error($"[ProjectManagement] XML檔案中沒有該功能的存檔內容: {tcFunctionName}");
                        continue;
                    }

                    switch (tcFunctionName)
                    {
                        case "TCCommunication":
                            _projectDevice.Communication = new Project_Communication();
                            LoadXml_Communication loadxml_TCCommunication = new LoadXml_Communication(_projectDevice.Communication, xmlElement);
                            if (!(loadxml_TCCommunication.LoadCommunicationXml())) { LogService.Error($"[ProjectManagement] LoadXmlDeviceTc Communication fail"); return false; }
                            break;
                        case "ParameterSetting":
                            _projectDevice.ParameterSetting = new Project_ParameterSetting();
                            LoadXml_ParameterSetting loadxml_ParameterSetting = new LoadXml_ParameterSetting(_projectDevice.ParameterSetting, xmlElement);
                            if (!(loadxml_ParameterSetting.LoadParameterSettingXml())) { LogService.Error($"[ProjectManagement] LoadXmlDeviceTc ParameterSetting fail"); return false; }
                            break;
                        // This runs only if a name is added to TcSupportedFunction without a
                        // matching case.
                        default:
                            LogService.Error($"[ProjectManagement] Not implement function: {tcFunctionName}");
                            break;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                LogService.Error($"[ProjectManagement] LoadXmlDeviceTc failed", e);
                return false;
            }
        }
        #endregion Methods
    }
}
