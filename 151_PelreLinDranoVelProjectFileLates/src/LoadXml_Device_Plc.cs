/*
 * Fills a Project_Device from a PlcDevice XML element by walking the names of PlcSupportedFunction
 * in declaration order. For each name it looks for a direct child element with exactly that name,
 * and a missing child is logged and skipped. Five names have loaders. Each creates a fresh
 * Project_* object on the device and hands it, with the child element, to its LoadXml_* class. The
 * other names are logged as not implemented when their element is present. The first loader that
 * reports failure stops the walk with false, and exceptions also give false.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using System.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_Device_Plc
    {
        #region Constants
        /// <summary>
        /// Member names double as XML element names and as the switch labels below. Renaming a
        /// member changes which element is read, and the element falls into the default branch
        /// unless the label changes too.
        /// </summary>
        private enum PlcSupportedFunction
        {
            PLCCommunication,
            ParameterSetting,
            PlcAddressFunction,
            SecurityManager,
            PlcProgrammingProjectFunction,
            PlcMonitorFunction,
            PlcPositionPlanTableFunction,
            HWCONFIG,
            PlcIspCompilationFunction,
            PlcSystemInfoManager,
            DownloadBackupFile,
            PlcDownloadBackupFile,
            PLC_DATA_TRACER,
            PlcDataLogger
        }

        public static readonly string PLC_DEVICE_NODENAME = "PlcDevice";
        #endregion
        #region Variables
        private readonly Project_Device _projectDevice;
        private readonly XElement _xmlDevice;
        #endregion Variables

        #region Constructors
        public LoadXml_Device_Plc(Project_Device projectDevice, XElement xmlDevice)
        {
            _projectDevice = projectDevice;
            _xmlDevice = xmlDevice;
        }
        #endregion Constructors

        #region Methods
        public bool LoadXmlDevicePlc()
        {
            try
            {
                // 將PlcSupportedFunction(Enum類別)轉換為字串陣列
                List<string> plcSupportedFunctionList = Enum.GetNames(typeof(PlcSupportedFunction)).ToList();

                foreach (var plcFunctionName in plcSupportedFunctionList)
                {
                    // Element checks direct children only and matches case-sensitively, unlike the
                    // Tc loader, which searches all descendants.
                    XElement xmlElement = _xmlDevice.Element((XName)plcFunctionName);

                    if (xmlElement == null)
                    {
                        LogService.Error($"[ProjectManagement] XML檔案中沒有該功能的存檔內容: {plcFunctionName}");
                        continue;
                    }

                    switch (plcFunctionName)
                    {
                        case "PLCCommunication":
                            // The new object is attached before loading, so on failure the device
                            // keeps a partly filled object; the same holds for each case below.
                            _projectDevice.Communication = new Project_Communication();
                            LoadXml_Communication loadxml_PLCCommunication = new LoadXml_Communication(_projectDevice.Communication, xmlElement);
                            if (!(loadxml_PLCCommunication.LoadCommunicationXml())) { LogService.Error($"[ProjectManagement] LoadXmlDevicePlc Communication fail"); return false; }
                            break;
                        case "ParameterSetting":
                            _projectDevice.ParameterSetting = new Project_ParameterSetting();
                            LoadXml_ParameterSetting loadxml_ParameterSetting = new LoadXml_ParameterSetting(_projectDevice.ParameterSetting, xmlElement);
                            if (!(loadxml_ParameterSetting.LoadParameterSettingXml())) { LogService.Error($"[ProjectManagement] LoadXmlDevicePlc ParameterSetting fail"); return false; }
                            break;
                        case "PLC_DATA_TRACER":
                            _projectDevice.DataTracer = new Project_DataTracer();
                            LoadXml_DataTracer loadxml_DataTracer = new LoadXml_DataTracer(_projectDevice.DataTracer, xmlElement);
                            if (!(loadxml_DataTracer.LoadDataTracerXml())) { LogService.Error($"[ProjectManagement] LoadXmlDevicePlc DataTracer fail"); return false; }
                            break;
                        case "PlcDataLogger":
                            _projectDevice.DataLogger = new Project_DataLogger();
                            LoadXml_DataLogger loadxml_DataLogger = new LoadXml_DataLogger(_projectDevice.DataLogger, xmlElement);
                            if (!(loadxml_DataLogger.LoadDataLoggerXml())) { LogService.Error($"[ProjectManagement] LoadXmlDevicePlc DataLogger fail"); return false; }
                            break;
                        case "HWCONFIG":
                            _projectDevice.HardwareConfiguration = new Project_HardwareConfiguration();
                            LoadXml_HardwareConfiguration loadxml_HardwareConfiguration = new LoadXml_HardwareConfiguration(_projectDevice.HardwareConfiguration, xmlElement);
                            if (!(loadxml_HardwareConfiguration.LoadHardwareConfigurationXml())) { LogService.Error($"[ProjectManagement] LoadXmlDevicePlc HardwareConfiguration fail"); return false; }
                            break;
                        // This branch is reached for the nine listed names that have no loader,
                        // and only when their element exists.
                        default:
                            LogService.Error($"[ProjectManagement] Not implement function: {plcFunctionName}");
                            break;
                    }
                }

                // The method also returns true when no listed element was found, since missing
                // elements are only logged.
                return true;
            }
            catch (Exception e)
            {
                LogService.Error($"[ProjectManagement] LoadXmlDevicePlc failed", e);
                return false;
            }
        }
        #endregion Methods
    }
}
