/*
 * Shows a settings dialog for a two-argument counter call at the caret and writes the user's
 * values back into the editor text. The owner calls AddOrRemoveHIghSpeedCounterMenuItem with the
 * word under the caret, which adds or removes a context-menu command. That call also stores the
 * device type for later use. Running the command finds the call text, parses it with StScanner and
 * resolves the arguments through TextEditorVM. It then fills the externally assigned
 * HighSpeedCounterDialog, shows it, and replaces both arguments in one document update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using WinForms = System.Windows.Forms;
using ICSharpEditor = ICSharpCode.AvalonEdit;

namespace PelreLin.DranoVel.Programming.TextEditor.Function
{
    public class HighSpeedCounterOperator
    {
        private readonly string programmingDir = IconPath.ProgrammingDir;
        private ICSharpEditor.TextEditor avalonEdit;
        private StScanner stScanner;
        private ObservableCollection<ICommandModel> offlineContextMenu;
        private CommandViewModel highSpeedCounterCommand;
        /// <summary>
        /// Every match against this name ignores case, both for the caret word and for the parsed
        /// function name.
        /// </summary>
        private static string API_NAME = "DCNT";

        public WinForms.Form HighSpeedCounterDialog { get; set; }
        public TextEditorVM TextEditorVM { get; set; }
        private string deviceProductType = string.Empty;

        /// <summary>
        /// The command's can-execute delegate always returns true, so the entry is enabled whenever
        /// it is in the menu; running it calls OnOpenHighSpeedCounterDialog.
        /// </summary>
        public HighSpeedCounterOperator(ICSharpEditor.TextEditor avalonEdit, StScanner stScanner, ObservableCollection<ICommandModel> offlineContextMenu)
        {
            this.avalonEdit = avalonEdit;
            this.stScanner = stScanner;
            this.offlineContextMenu = offlineContextMenu;

            //建立HighSpeedCounter OfflineContextMenu
            highSpeedCounterCommand = TextEditorUtility.GetCommandVM("HighSpeedCounter", new Uri(programmingDir + "PRG_HighSpeed counter_32x32.ico"), new Action(OnOpenHighSpeedCounterDialog), () => { return true; }, "HPC_UI_TitleName", null);
        }
        /// <summary>
        /// Membership is checked before inserting or removing, so repeated calls never duplicate
        /// the entry, and an insert always puts it at the top of the menu. The device type is
        /// stored on every call, even when the menu is unchanged.
        /// </summary>
        public void AddOrRemoveHIghSpeedCounterMenuItem(string text, string DeviceProductType)
        {
            deviceProductType = DeviceProductType;
            if (!string.IsNullOrEmpty(API_NAME))
            {
                if (text.EqualsIgnoreCase(API_NAME)) //是high speed counter函式
                {
                    if (!offlineContextMenu.Contains(highSpeedCounterCommand)) //尚未加入menu
                    {
                        offlineContextMenu.Insert(0, highSpeedCounterCommand);
                    }
                }
                else //不是high speed counter函式
                {
                    if (offlineContextMenu.Contains(highSpeedCounterCommand)) //已經加入menu
                    {
                        offlineContextMenu.Remove(highSpeedCounterCommand);
                    }
                }
            }
        }


        /// <summary>
        /// The snippet is located first and parsed second; if either step fails, nothing is shown.
        /// The dialog receives display values, not source text, so the arguments are resolved
        /// before it opens.
        /// </summary>
        private void OnOpenHighSpeedCounterDialog()
        {
            if (TryGetDcntCodeSnippet(out string dcntSnippet, out int startDcntSnippet, out int endDcntSnippet) && TryGetDcntParams(dcntSnippet, out StFuncInfo funcInfo))
            {
                Keyboard.Focus(avalonEdit);
                if (HighSpeedCounterDialog != null)
                {
                    // TryGetDcntParams has already required exactly two parameters, so this array
                    // normally holds two entries.
                    var args = funcInfo?.ParameterList?.Select(x => x.Text)?.ToArray();
                    if (args != null && args.Length > 1)
                    {
                        Variable getVar = null;
                        // An untouched copy of the argument texts, kept so resolved values can be
                        // mapped back to the original names after the dialog closes.
                        var originalArgs = args.ToArray();
                        // The first argument is shown as the variable's address when the name is a
                        // known local or global variable with a non-blank address; otherwise the
                        // typed text is shown.
                        if (TextEditorVM?.ProgrammingProject?.TryGetVarInLocalAndGlobal(TextEditorVM?.LocalVarWorkSheet as LocalVarWorkSheet, args[0], out Variable varobj) == true)
                        {
                            if (!string.IsNullOrWhiteSpace(varobj.Address))
                            {
                                args[0] = varobj.Address; 
                            }
                        }
                        // The second argument is swapped only for a SimpleValue initial value with
                        // non-blank text; other initial-value kinds leave the name as written.
                        if(TextEditorVM?.ProgrammingProject?.TryGetVarInLocalAndGlobal(TextEditorVM?.LocalVarWorkSheet as LocalVarWorkSheet, args[1], out getVar) == true)
                        {
                            if (getVar?.InitialValue is SimpleValue && !string.IsNullOrWhiteSpace(getVar.InitialValue.ToString()))
                            {
                                args[1] = getVar.InitialValue.ToString();
                            }
                        }

                        // A dialog value left equal to a resolved address or initial value keeps
                        // the original variable name in the code.
                        if (ShowHighSpeedCounterDialog(args[0], args[1], out string setParam1, out string setParam2))
                        {
                            if (setParam1 == args[0]) setParam1 = originalArgs[0];
                            if (setParam2 == args[1]) setParam2 = originalArgs[1];
                            ReplaceDcntParams(startDcntSnippet, endDcntSnippet, funcInfo, setParam1, setParam2);
                        }
                    }
                }
                else
                {
                    // A missing dialog produces a message only for this one device type; for any
                    // other type the command silently does nothing.
                    if (deviceProductType == "AS300N-A")
                        MessageBoxService.Show(
                        UIFrameworkManager.LanguageManager.GetString("HPC_UI_ERROR_NO_INPUT_POINTS"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"),
                        MessageBoxImage.Information);

                }
            }
        }

        /// <summary>
        /// 取得HighSpeedCounter的程式碼片段
        /// </summary>
        /// <param name="startOffst">dcnt起始offset</param>
        /// <param name="endOffset">dcnt結束offset</param>
        private bool TryGetDcntCodeSnippet(out string dcntSnippet, out int startOffst, out int endOffset)
        {
            dcntSnippet = string.Empty;
            startOffst = endOffset = -1;
            // The search for the closing semicolon starts at the caret, not at the end of the
            // function name.
            int currentOffset = avalonEdit.CaretOffset;
            var TextDocument = avalonEdit.TextArea.Document;
            string totalText = TextDocument.Text;
            // The call starts at the beginning of the word found around the caret. If no semicolon
            // follows, false is returned with startOffst already set but endOffset still -1.
            if (TextDocument.GetTextbyTwowardUntilStopChar(currentOffset, out int startFuncNameOffset, out int endFuncNameOffset, TextEditorVM.singleVariableSplitChars).EqualsIgnoreCase(API_NAME)) //確保是dcnt
            {
                startOffst = startFuncNameOffset;
                int endDcntSnippet = totalText.IndexOf(';', currentOffset); //找;的位置; 
                if (endDcntSnippet > -1) //找有找到;
                {
                    endOffset = endDcntSnippet;
                    // The length includes the semicolon: a name starting at 10 with ';' at 25
                    // gives a 16-character snippet.
                    dcntSnippet = TextDocument.GetText(startOffst, endOffset - startOffst + 1);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 取得HighSpeedCounter的杈入參數
        /// </summary>
        private bool TryGetDcntParams(string dcntSnippet, out StFuncInfo funcInfo)
        {
            funcInfo = null;
            if (!string.IsNullOrEmpty(dcntSnippet) && stScanner != null)
            {
                // The snippet must yield exactly one function; zero or several matches are
                // rejected.
                var fuxcInfos = stScanner.ScanFuncInfo(dcntSnippet).ToArray();
                if (fuxcInfos != null && fuxcInfos.Length == 1)
                {
                    var funcName = fuxcInfos[0].Main.Text;
                    var funcParams = fuxcInfos[0].ParameterList;
                    if (funcName.EqualsIgnoreCase(API_NAME) && funcParams.Count == 2) //確保是dcnt且為兩個參數
                    {
                        funcInfo = fuxcInfos[0];
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 顯示HighSpeedCounter對話框
        /// </summary>
        private bool ShowHighSpeedCounterDialog(string counter, string arrivalValue, out string ReturnValue1, out string ReturnValue2)
        {
            // Both outputs stay empty unless the user confirms with OK.
            bool isOK = false;
            string returnValue1 = string.Empty;
            string returnValue2 = string.Empty;
            if (HighSpeedCounterDialog != null)
            {
                ((dynamic)HighSpeedCounterDialog).SettingValue(counter, arrivalValue);
                if (HighSpeedCounterDialog.ShowDialog() == WinForms.DialogResult.OK)
                {
                    returnValue1 = ((dynamic)HighSpeedCounterDialog).ReturnValue1;
                    returnValue2 = ((dynamic)HighSpeedCounterDialog).ReturnValue2;
                    isOK = true;
                }
            }
            ReturnValue1 = returnValue1;
            ReturnValue2 = returnValue2;
            return isOK;
        }
        /// <summary>
        /// 將回傳參數取代舊參數
        /// </summary>
        private void ReplaceDcntParams(int startDcntSnippet, int endDcntSnippet, StFuncInfo funcInfo, string setParam1, string setParam2)
        {
            // The -1 markers from TryGetDcntCodeSnippet and an inverted range both stop the edit
            // here.
            if (startDcntSnippet > -1 && endDcntSnippet > -1 && startDcntSnippet < endDcntSnippet)
            {
                var funcName = funcInfo.Main.Text;
                var funcParams = funcInfo.ParameterList.ToArray();
                // An empty value from the dialog cancels both replacements, so the call is never
                // left with a blank argument.
                if (funcName.EqualsIgnoreCase(API_NAME) && funcParams.Length == 2 && !string.IsNullOrEmpty(setParam1) && !string.IsNullOrEmpty(setParam2))
                {
                    var param1 = funcParams[0];
                    var param2 = funcParams[1];
                    var TextDocument = avalonEdit.TextArea.Document;
                    // Parameter start indexes are relative to the snippet and were taken before
                    // any edit. Replacing the first argument moves everything after it: replacing
                    // a 3-character argument with a 5-character one gives a shift of 2, so the
                    // second replacement starts 2 characters later. This assumes the first
                    // parameter comes before the second.
                    int shiftCount = setParam1.Length - param1.Text.Length; //兩個長度差異，對第二個參數取代時修正偏移量
                    // Wrapping both replacements in one update makes them a single undo step and
                    // delays change notifications until EndUpdate.
                    TextDocument.BeginUpdate();
                    TextDocument.Replace(startDcntSnippet + param1.StartIndex, param1.Text.Length, setParam1);
                    TextDocument.Replace(startDcntSnippet + param2.StartIndex + shiftCount, param2.Text.Length, setParam2);
                    TextDocument.EndUpdate();
                }
            }
        }
    }
}
