/*
 * Builds one display row of an AS module diagnosis table from a group number, module number,
 * module name and error log entry supplied by the caller. The constructor picks an error text file
 * by location and device type, then loads it from the Language folder under the ISPSoft path with
 * the encoding that language needs. Description picks an ini section from the module found at that
 * location and reads the text for the error code. It falls back to the hex code when no file is
 * loaded or the key is missing. ErrorCode and Description are virtual so that a subclass can
 * supply its own text.
 */
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Text;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode
{
    public sealed partial class UserControl_Diagnosis
    {
        internal class VM_DdfDiagnosisAs
        {
            /// <summary>
            /// Initial device diagnose reference with device location index and settings file.
            /// 初始化設備診斷參考與設備位置索引和設置文件
            /// </summary>
            internal VM_DdfDiagnosisAs(NodeInfoShell nodeInfoShell, System.Nullable<System.Guid> nodeId, int bId, int sId, string name, AsErrorLogItem errorLogItem)
            {
                // nodeId must have a value, because Value is read without a check. Unlike the AH
                // row, bId and sId come from the caller rather than from a module lookup, so rows
                // for a main module can carry the location named by each log entry.
                _nodeInfoShell = nodeInfoShell;
                _nodeId = nodeId.Value;
                _bId = bId;
                _sId = sId;
                _name = name;
                _errorLogItem = errorLogItem;

                if (string.IsNullOrWhiteSpace(ProjectInfo.GetISPSoftPath()))
                {
                    _ini = null;
                    return;
                }

                string filePath = GetModuleErrLogFilePath();

                // GetModuleErrLogFilePath returns null for any location other than group 1, module
                // 0 on a non-AS device; no file is then opened and descriptions show the hex code.
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return;
                }

                string fileFullPath = Path.Combine(ProjectInfo.GetISPSoftPath(), "Language", filePath);

                // Traditional and simplified Chinese files need big5 and gb2312 decoding; other
                // languages use the Ini class's default reading.
                if (filePath.Contains("CHT"))
                {
                    _ini = new SolsaVel.Common.Utility.IO.Ini(fileFullPath, true, Encoding.GetEncoding("big5"));
                }
                else if (filePath.Contains("CHS"))
                {
                    _ini = new SolsaVel.Common.Utility.IO.Ini(fileFullPath, true, Encoding.GetEncoding("gb2312"));
                }
                else
                {
                    _ini = new SolsaVel.Common.Utility.IO.Ini(fileFullPath);
                }

                // A failed load is logged and then cleared, so GetDescription takes its hex
                // fallback instead of reading an unloaded file.
                if (!_ini.IsFileLoaded)
                {
                    Log.Write(Level.Error, "Cannot load ErrorLog language file");
                    _ini = null;
                    return;
                }
            }

            private readonly SolsaVel.Common.Utility.IO.Ini _ini;
            /// <summary>
            /// Protected so the custom-message subclass can format the same error code.
            /// </summary>
            protected readonly AsErrorLogItem _errorLogItem;
            private readonly System.Guid _nodeId;
            private readonly NodeInfoShell _nodeInfoShell;
            private readonly int _bId;
            private readonly int _sId;
            private readonly string _name;

            /// <summary>
            /// Group location number.
            /// 組位置編號
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.GroupNo))]
            public int GroupNo
            {
                get
                {
                    return _bId;
                }
            }

            /// <summary>
            /// Slot position number.
            /// 插槽位置號碼
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.ModuleNo))]
            public int ModuleNo
            {
                get
                {
                    // Unlike the AH row, the module number is shown exactly as given, without
                    // subtracting one.
                    return _sId;
                }
            }

            /// <summary>
            /// Module location name.
            /// 模塊位置名稱
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.ModuleName))]
            public string ModuleName
            {
                get
                {
                    return _name;
                }
            }

            /// <summary>
            /// Error code number.
            /// 錯誤代碼編號
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.ErrorCode))]
            public virtual string ErrorCode
            {
                get
                {
                    return "16#" + _errorLogItem.ErrorCode.ToString("X4");
                }
            }

            /// <summary>
            /// Date and time of the Error Log.
            /// 錯誤日誌的日期和時間
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.DateTime))]
            public string DateTime
            {
                get
                {
                    return GetDateTime();
                }
            }

            /// <summary>
            /// Error description.
            /// 錯誤描述
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Description))]
            public virtual string Description
            {
                get
                {
                    return GetDescription();
                }
            }

            /// <summary>
            /// Read and display device date and time display,yyyy/MM/dd HH:mm:ss.
            /// 讀取並顯示設備日期和時間顯示
            /// </summary>
            /// <returns></returns>
            private string GetDateTime()
            {
                if (_errorLogItem.DateTime.HasValue)
                {
                    // Missing timestamps give an empty cell; the slash and colon in this format
                    // are replaced by the current culture's separators.
                    return _errorLogItem.DateTime.Value.ToString("yyyy/MM/dd HH:mm:ss");
                }

                return string.Empty;
            }

            /// <summary>
            /// Configuration file that displays the specified device, example: ErrorLog_AS300_Modules_CHT.txt、ErrorLog_AS324MT_CHT.txt.
            /// 配置指定設備的文件，例如 ErrorLog_AS300_Modules_CHT.txt、ErrorLog_AS324MT_CHT.txt
            /// </summary>
            /// <returns></returns>
            private string GetModuleErrLogFilePath()
            {
                string currentLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                string fileName = null;
                DeviceType deviceType = Operator.GetNodeOperator(_nodeInfoShell).GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
                string languageCode = LanguageNameConverter.CultureNameToWindowsThreeLetter(currentLanguage);
                // Group 1, module 0 uses its own file. Any other location on an AS device uses the
                // AS300 modules file; for example, group 2, module 3 with language code CHT reads
                // ErrorLog_AS300_Modules_CHT.txt. All other cases return null.
                if (_bId == 1 && _sId == 0)
                {
                    fileName = "ErrorLog_AS324MT_" + languageCode + ".txt";
                }
                else if (deviceType == DeviceType.AS)
                {
                    // AS300 Language file identifier
                    fileName = "ErrorLog_AS300_Modules_" + languageCode + ".txt";
                }
                return fileName;
            }

            /// <summary>
            /// Read module description device diagnosis.
            /// 讀模塊描述設備診斷
            /// </summary>
            /// <returns></returns>
            private string GetDescription()
            {
                if (_ini == null)
                {
                    return "0x" + _errorLogItem.ErrorCode.ToString("X4");
                }

                // The module is looked up by location again on every read of Description, so the
                // text follows the node's current configuration.
                SolsaVel.Network.Operator.NodeOperator nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
                DeviceType deviceType = nodeOperator.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
                ModuleBase moduleBase = nodeOperator.GetModuleByLocation(_bId, _sId);

                // A location with no configured module falls back to the main module, which then
                // selects the 3002 section.
                if (moduleBase == null)
                {
                    moduleBase = nodeOperator.GetMainModuleBase();
                }

                string index = string.Empty;
                string moduleMachineCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;
                // The section depends on the module kind. The main module reads 3002, an AS module
                // matching one of the listed machine codes reads its own named section, and every
                // other AS module shares the (AdDaXaRtdTc) section.
                if (moduleBase.IsMainModule)
                {
                    index = "3002";
                }
                else if (deviceType == DeviceType.AS)
                {
                    if (moduleMachineCode == ((ModuleMachineCode)0x401).GetPrimaryKeyword())
                    {
                        index = "(AS00SCM)";
                    }
                    else if (moduleMachineCode == ((ModuleMachineCode)0x320).GetPrimaryKeyword())
                    {
                        index = "(AS02LC)";
                    }
                    else if (moduleMachineCode == ((ModuleMachineCode)0x501).GetPrimaryKeyword() ||
                             moduleMachineCode == ((ModuleMachineCode)0x502).GetPrimaryKeyword())
                    {
                        index = "(PU)";
                    }
                    else if (moduleMachineCode == ((ModuleMachineCode)0x403).GetPrimaryKeyword())
                    {
                        index = "(AS04SIL)";
                    }
                    else
                    {
                        index = "(AdDaXaRtdTc)";
                    }
                }

                string key = "Err" + _errorLogItem.ErrorCode.ToString("X4");

                // The key is built the same way as in the AH row, so code 0x70 reads Err0070. "%d"
                // becomes the module number as given, so module 4 turns "%d" into 4, whereas the
                // AH row substitutes the slot minus one.
                return _ini.ReadString(index, key, "0x" + _errorLogItem.ErrorCode.ToString("X4")).Replace("%d", _sId.ToString());
            }
        }
    }//Class end
}//Namespace end
