/*
 * Builds one display row of an AH module diagnosis table from a single error log entry. The
 * constructor finds the module's rack and slot through the node operator. It then loads the error
 * text file for the current UI language from the Language folder under the ISPSoft path. The
 * Display-attributed properties format the entry for the bound tree list. Description looks up the
 * error code in that file under the module's machine code, and falls back to the bare hex code
 * whenever the file is unavailable.
 */
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode
{
    public sealed partial class UserControl_Diagnosis
    {
        internal sealed class VM_DdfDiagnosisAh
        {
            /// <summary>
            /// nodeId must carry a value, because reading Value on an empty Nullable throws
            /// InvalidOperationException. Each instance opens and parses its own language file, so
            /// building one row per log entry reads the file once per entry.
            /// </summary>
            internal VM_DdfDiagnosisAh(NodeInfoShell nodeInfoShell, System.Nullable<System.Guid> nodeId, ModuleBase moduleBase, AhErrorLogItem errorLogItem)
            {
                _nodeInfoShell = nodeInfoShell;
                _nodeId = nodeId.Value;
                _moduleBase = moduleBase;
                Operator.GetNodeOperatorAH(_nodeInfoShell).GetModuleLocation(_moduleBase, out _bId, out _sId);

                // The slot shown, and substituted into texts, is one less than the location's sId;
                // for example, an sId of 3 appears as slot 2.
                _slotNo = _sId - 1;

                _errorLogItem = errorLogItem;

                //Initial device diagnose reference with device location index and settings file
                if (string.IsNullOrWhiteSpace(ProjectInfo.GetISPSoftPath()))
                {
                    // Without an install path there is no file to load, and a null _ini makes
                    // GetDescription return the hex code.
                    _ini = null;
                    return;
                }

                string filePath = GetModuleErrLogFilePath();

                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return;
                }

                string fileFullPath = System.IO.Path.Combine(ProjectInfo.GetISPSoftPath(), "Language", filePath);

                // Traditional and simplified Chinese files are decoded with big5 and gb2312; any
                // other language file is read with the Ini class's default handling.
                if (filePath.Contains("CHT"))
                {
                    _ini = new SolsaVel.Common.Utility.IO.Ini(fileFullPath, true, System.Text.Encoding.GetEncoding("big5"));
                }
                else if (filePath.Contains("CHS"))
                {
                    _ini = new SolsaVel.Common.Utility.IO.Ini(fileFullPath, true, System.Text.Encoding.GetEncoding("gb2312"));
                }
                else
                {
                    _ini = new SolsaVel.Common.Utility.IO.Ini(fileFullPath);
                }

                // A file that fails to load is handled like a missing one: the error is logged and
                // _ini is cleared, so descriptions fall back to the hex code.
                if (!_ini.IsFileLoaded)
                {
                    Log.Write(Level.Error, "Cannot load ErrorLog language file");
                    _ini = null;
                    return;
                }
            }

            private readonly SolsaVel.Common.Utility.IO.Ini _ini;
            private readonly AhErrorLogItem _errorLogItem;
            private readonly System.Guid _nodeId;
            private readonly int _bId;
            private readonly int _sId;
            private readonly int _slotNo;
            private readonly ModuleBase _moduleBase;
            private readonly NodeInfoShell _nodeInfoShell;

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.RackNo))]
            public int RackNo
            {
                get
                {
                    return _bId;
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.SlotNo))]
            public int SlotNo
            {
                get
                {
                    return _slotNo;
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.ModuleName))]
            public string ModuleName
            {
                get
                {
                    return _moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.ErrorCode))]
            public string ErrorCode
            {
                get
                {
                    // X4 pads to at least four upper-case hex digits, so an error code of 0x70
                    // shows as 16#0070.
                    return "16#" + _errorLogItem.ErrorCode.ToString("X4");
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.DateTime))]
            public string DateTime
            {
                get
                {
                    return GetDateTime();
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Description))]
            public string Description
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
                // Entries without a timestamp show an empty cell. In this custom format the slash
                // and the colon stand for the current culture's date and time separators, so the
                // output characters follow the UI culture.
                if (_errorLogItem.DateTime.HasValue)
                {
                    return _errorLogItem.DateTime.Value.ToString("yyyy/MM/dd HH:mm:ss");
                }

                return string.Empty;
            }

            /// <summary>
            /// Error log language file of the current UI language, example: ErrorLog_CHT.txt.
            /// 目前介面語言的錯誤日誌語言文件，例如 ErrorLog_CHT.txt
            /// </summary>
            /// <returns></returns>
            private string GetModuleErrLogFilePath()
            {
                // The culture name becomes a three-letter language code, so a code of CHT gives
                // ErrorLog_CHT.txt, which the constructor then reads as big5. The name is never
                // empty, because the prefix and extension are always added.
                string currentLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                DeviceType deviceType = Operator.GetNodeOperatorAH(_nodeInfoShell).GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
                string languageCode = LanguageNameConverter.CultureNameToWindowsThreeLetter(currentLanguage);
                string fileName = "ErrorLog_" + languageCode + ".txt";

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

                DeviceType deviceType = Operator.GetNodeOperatorAH(_nodeInfoShell).GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
                string moduleMachineCode = _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;

                // The key is Err followed by the four hex digits, so error code 0x1A2B is read as
                // Err1A2B.
                string key = "Err" + _errorLogItem.ErrorCode.ToString("X4");

                // The module's machine code is the ini section; unknown codes or keys give the hex
                // code, and "%d" becomes the displayed slot number, as in the SlotNo column.
                return _ini.ReadString(moduleMachineCode, key, "0x" + _errorLogItem.ErrorCode.ToString("X4")).Replace("%d", _slotNo.ToString());
            }
        }
    }//Class end
}//Namespace end
