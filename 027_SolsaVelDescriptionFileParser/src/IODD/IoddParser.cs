/*
 * Loads an IO-Link device description file and wraps it with its path in a result object, or
 * returns a failure message. The target file must exist, and so must three standard definition
 * files in a fixed folder. The shared parser loads those definitions before it parses the target
 * file. Both parser errors and thrown exceptions become failures prefixed with the file name. For
 * Chinese or English environments, the texts are switched to that language when the parsed file
 * provides it.
 */
using SolsaVel.Common.Interface.DescriptionFile.IODD;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Structure.IODD;
using System;
using System.IO;
using System.Linq;
using TEConcept.IOLink.IODD;
using TEConcept.IOLink.IODD.Types;

namespace SolsaVel.DescriptionFile.Parser.IODD
{
    internal static class IoddParser
    {
        /// <summary>
        /// Standard definition files are looked up only in this subfolder of the IODD description
        /// path.
        /// </summary>
        private static readonly string _StandardDefinitionFolder = Path.Combine(Define.Project.ProjectInfo.DESCRIPTION_PATH_IODD, "Standard Definition");

        public static MyResult<IIoddInfo> GetIoddInfo(string filePath)
        {
            // The trailing space lets messages read as a sentence, e.g. "dev.xml is invalid.".
            string fileNameForMessage = Path.GetFileName(filePath) + " ";

            if (!File.Exists(filePath))
            {
                return MyResult<IIoddInfo>.Failure(fileNameForMessage + "is invalid.");
            }

            // Read before parsing; it picks the text language applied after a successful parse.
            var environmentLangauge = Define.Project.EnvironmentSettingInfo.Instance.InternationalInfo.OldLanguage;

            //設定IODD標準定義檔案
            string stdDefinationFile = Path.Combine(_StandardDefinitionFolder, "IODD-StandardDefinitions1.1.xml");
            if (!File.Exists(stdDefinationFile))
            {
                return MyResult<IIoddInfo>.Failure("Cannot find the file : " + stdDefinationFile);
            }

            string stdDefinitionFile_1_0_1 = Path.Combine(_StandardDefinitionFolder, "IODD-StandardDefinitions1.0.1.xml");
            if (!File.Exists(stdDefinitionFile_1_0_1))
            {
                return MyResult<IIoddInfo>.Failure("Cannot find the file : " + stdDefinitionFile_1_0_1);
            }

            //設定IODD Unit標準定義檔案
            string unitDefinitionFile = Path.Combine(_StandardDefinitionFolder, "IODD-StandardUnitDefinitions1.1.xml");
            if (!File.Exists(unitDefinitionFile))
            {
                return MyResult<IIoddInfo>.Failure("Cannot find the file : " + unitDefinitionFile);
            }

            // The definitions load only when the handler reports them not yet loaded, so later
            // calls skip this step.
            if (!IODDHandler_t.IsStandardDefinitionsLoaded())
            {
                IODDHandler_t.ParseStandardDefinition(stdDefinationFile, stdDefinitionFile_1_0_1, unitDefinitionFile);
            }

            string errorMessage = string.Empty;
            IOLinkDeviceDescription_t deviceDesc = null;

            // An exception's message is stored in errorMessage, so a thrown error and a reported
            // error both reach the same failure return.
            try
            {
                deviceDesc = IODDHandler_t.Parse(filePath, out errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                return MyResult<IIoddInfo>.Failure(fileNameForMessage + errorMessage);
            }

            // Only the two Chinese settings and English switch languages; any other setting keeps
            // the texts as parsed. Availability is checked on the static text collection the
            // handler filled.
            switch (environmentLangauge)
            {
                case EnvironmentSettingLanguage.ChineseTraditional:
                case EnvironmentSettingLanguage.ChineseSimplified:
                    if (IOLinkDeviceDescription_t.ExternalTextCollection.Languages.FirstOrDefault(x => x.Language == Languages.Chinese) != null)
                    {
                        // The description returned here replaces the parsed one, and errorMessage
                        // is overwritten for the check below.
                        deviceDesc = IODDHandler_t.SetNewLanguage(Languages.Chinese, out errorMessage);
                    }
                    break;
                case EnvironmentSettingLanguage.English:
                    if (IOLinkDeviceDescription_t.ExternalTextCollection.Languages.FirstOrDefault(x => x.Language == Languages.English) != null)
                    {
                        deviceDesc = IODDHandler_t.SetNewLanguage(Languages.English, out errorMessage);
                    }
                    break;
            }
            
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return MyResult<IIoddInfo>.Failure(fileNameForMessage + errorMessage);
            }

            // The model is stored with its source path.
            IoddInfo info = new IoddInfo()
            {
                IoddModel = deviceDesc,
                FilePath = filePath
            };

            return MyResult<IIoddInfo>.OK(info);
        }
    }
}
