/*
 * Backs a small key-in panel where the user types an instruction line for a graphical program
 * editor and confirms it as a block. The key that opened the panel, or a passed string, seeds
 * InstructionValue. Confirming normalizes the text into space-separated tokens, and
 * ParseInstruction classifies the first token as a key-in command, inline ST alias, function block
 * or function POU, library API or compare command. AddInstruction then hands the resulting
 * BlockInfo to the host. Every project lookup goes through events the host subscribes, and in
 * monitor-modify online mode the operands are checked before AddInstruction is raised.
 */
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Option;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using static PelreLin.DranoVel.Programming.Utility.Access;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Tag.Type;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Motion.Project;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class KeyinInstructionViewModel : DocumentPanelViewModel, IDisposable
    {
        #region Common
        /// <summary>
        /// Each Count property in this region returns the number of delegates in its event's
        /// invocation list, or 0 when nothing is subscribed; for example, one handler added twice
        /// gives 2.
        /// </summary>
        public int CancelCount
        {
            get
            {
                return Cancel == null ? 0 : Cancel.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Raised by OnCancel with this view model as the argument.
        /// </summary>
        public event System.Action<object> Cancel;

        /// <summary>
        /// Raised with two null arguments by OnAddInstruction once the text is non-empty, before
        /// parsing starts.
        /// </summary>
        public event System.Action<object, DevExpress.Xpf.Editors.EditValueChangedEventArgs> ConfirmEvent;

        public int AddInstructionCount
        {
            get
            {
                return AddInstruction == null ? 0 : AddInstruction.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Final result of a confirm, in the order OnAddInstruction passes it: sender, upper-cased
        /// instruction name, block type, built BlockInfo (null when nothing matched), compare OR
        /// flag, operand tokens, FB instance name and code language.
        /// </summary>
        public event System.Action<object, string, INSTRUCTION_TYPE, BlockInfo, bool, string[], string, ProgrammingLanguage> AddInstruction;

        public int ShowInstructionWizardEventCount
        {
            get
            {
                return ShowInstructionWizardEvent == null ? 0 : ShowInstructionWizardEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Raised by OnShowInstructionWizard with an empty name, INSTR_API_BLOCK and the current
        /// text split on spaces.
        /// </summary>
        public event System.Action<object, string, INSTRUCTION_TYPE, string[]> ShowInstructionWizardEvent;

        public int GraphicLangTryGetFbPouByNameCount
        {
            get
            {
                return this.OnGraphicLangTryGetFbPouByNameEvent == null ? 0 : this.OnGraphicLangTryGetFbPouByNameEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// ParseInstruction tries this lookup first; when it reports a function block POU, the
        /// function lookup below is skipped.
        /// </summary>
        public event GraphicLangTryGetFbPouByNameHandler OnGraphicLangTryGetFbPouByNameEvent;

        public int GraphicLangTryGetFunctionPouByNameCount
        {
            get
            {
                return this.OnGraphicLangTryGetFunctionPouByNameEvent == null ? 0 : this.OnGraphicLangTryGetFunctionPouByNameEvent.GetInvocationList().Length;
            }
        }

        public event GraphicLangTryGetFunctionPouByNameHandler OnGraphicLangTryGetFunctionPouByNameEvent;

        public int GraphicLangTryGetCompareCommandByInstructionCount
        {
            get
            {
                return this.OnGraphicLangTryGetCompareCommandByInstructionEvent == null ? 0 : this.OnGraphicLangTryGetCompareCommandByInstructionEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// All of ParseInstruction's inline ST, POU, API and compare classification runs only while
        /// this handler is subscribed. The by-name handler is tried only when this one fails and
        /// both the by-name and the name-mapping handlers are subscribed.
        /// </summary>
        public event GraphicLangTryGetCompareCommandByInstructionHandler OnGraphicLangTryGetCompareCommandByInstructionEvent;

        public int GraphicLangTryGetCompareCommandByNameCount
        {
            get
            {
                return this.OnGraphicLangTryGetCompareCommandByNameEvent == null ? 0 : this.OnGraphicLangTryGetCompareCommandByNameEvent.GetInvocationList().Length;
            }
        }

        public event GraphicLangTryGetCompareCommandByNameHandler OnGraphicLangTryGetCompareCommandByNameEvent;

        public int TryGetCompareInstructionByInstructionNameEventCount
        {
            get
            {
                return this.OnTryGetCompareInstructionByInstructionNameEvent == null ? 0 : this.OnTryGetCompareInstructionByInstructionNameEvent.GetInvocationList().Length;
            }
        }

        public event GraphicLangTryGetCompareInstructionByInstructionNameHandler OnTryGetCompareInstructionByInstructionNameEvent;

        public int IsValidObjectNameCount
        {
            get
            {
                return this.OnIsValidObjectNameEvent == null ? 0 : this.OnIsValidObjectNameEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Used by IsExistNotDefinedSymbol; without a subscriber that check lets every operand
        /// pass.
        /// </summary>
        public event IsValidObjectNameHandler OnIsValidObjectNameEvent;

        public int GetOnlineModeEventCount
        {
            get
            {
                return this.OnGetOnlineModeEvent == null ? 0 : this.OnGetOnlineModeEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Queried once per confirm when subscribed; only MONITOR_MODIFY triggers the operand check
        /// before AddInstruction.
        /// </summary>
        public event GetOnlineModeHandler OnGetOnlineModeEvent;

        public int TryGetVarInLocalAndGlobalCount
        {
            get
            {
                return this.OnTryGetVarInLocalAndGlobalEvent == null ? 0 : this.OnTryGetVarInLocalAndGlobalEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// A non-null result means the operand names an existing local or global variable.
        /// </summary>
        public event TryGetVarInLocalAndGlobalHandler OnTryGetVarInLocalAndGlobalEvent;

        public int GraphicLangIsValidUserKeyinVarAddressEventCount
        {
            get
            {
                return this.OnGraphicLangIsValidUserKeyinVarAddressEvent == null ? 0 : this.OnGraphicLangIsValidUserKeyinVarAddressEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Receives a candidate address string and returns whether the host accepts it. It is used
        /// both to normalize address tokens and to let addresses pass the online operand check.
        /// </summary>
        public event GraphicLangIsValidUserKeyinVarAddressHandler OnGraphicLangIsValidUserKeyinVarAddressEvent;

        public int GetPOUtypeEventCount
        {
            get
            {
                return this.OnGetPOUtypeEvent == null ? 0 : this.OnGetPOUtypeEvent.GetInvocationList().Length;
            }
        }

        public event Func<PouType> OnGetPOUtypeEvent;

        public int IsToolExistedEventCount
        {
            get
            {
                return this.OnIsToolExistedEvent == null ? 0 : this.OnIsToolExistedEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Asked with LDToolPattern.Motion in the key-in command path of ParseInstruction.
        /// </summary>
        public event Func<LDToolPattern, bool> OnIsToolExistedEvent;

        public int SetDialogTopmostEventCount
        {
            get
            {
                return this.OnSetDialogTopmostEvent == null ? 0 : this.OnSetDialogTopmostEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Called with false just before the inline ST warning box is shown and with true after it
        /// closes.
        /// </summary>
        public event Action<bool> OnSetDialogTopmostEvent;

        #endregion

        #region class member....

        /// <summary>
        /// Product type and series decide whether POU names are matched and built with their
        /// namespace; when this is null, plain names are used.
        /// </summary>
        public DeviceInfoObject DeviceInfoObject
        {
            get;
            set;
        }

        /// <summary>
        /// Text of the panel. It is set by KeyProcess, the confirm path and bindings, and read by
        /// the wizard and the JUMP and API paths.
        /// </summary>
        public string InstructionValue
        {
            get
            {
                return GetProperty(() => InstructionValue);
            }
            set
            {
                SetProperty(() => InstructionValue, value);
            }
        }

        public int UpdateIntelliSenseContentCount
        {
            get
            {
                return OnUpdateIntelliSenseContentEvent == null ? 0 : OnUpdateIntelliSenseContentEvent.GetInvocationList().Length;
            }
        }

        public event UpdateIntelliSenseContentHandler OnUpdateIntelliSenseContentEvent;

        #endregion

        #region PROPERTY
        /// <summary>
        /// Must be set before parsing reaches the API lookup, since ParseInstruction reads
        /// LibraryFunction.ApiLibraryManager without a null check.
        /// </summary>
        public LibraryFunction LibraryFunction
        {
            get
            {
                return libraryFunction;
            }
            set
            {
                libraryFunction = value;
            }
        }


        /// <summary>
        /// Set on the dispatcher after construction; Hidden rather than Collapsed keeps the wizard
        /// control's layout space.
        /// </summary>
        public Visibility InstructionWizardOperationVisible { get { return GetProperty(() => InstructionWizardOperationVisible); } set { SetProperty(() => InstructionWizardOperationVisible, value); } }

        /// <summary>
        /// Optional; when set, its TailOnlyObjectType decides the last flag used to build an inline
        /// ST block.
        /// </summary>
        public IGraphicProgEditingRules EditRules
        {
            get;
            set;
        }
        #endregion

        #region COMMAND PROPERTY
        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards.
        /// </summary>
        public ICommand ShowInstructionWizardCommand
        {
            get
            {
                if (showInstructionWizardCommand == null)
                {
                    showInstructionWizardCommand = DelegateCommandFactory.Create(OnShowInstructionWizard, true);
                }
                return showInstructionWizardCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = DelegateCommandFactory.Create(OnCancel, true);
                }
                return cancelCommand;
            }
        }

        /// <summary>
        /// Binds to the parameterless OnAddInstruction, which confirms whatever text is already in
        /// InstructionValue.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                if (confirmCommand == null)
                {
                    confirmCommand = DelegateCommandFactory.Create(OnAddInstruction, true);
                }
                return confirmCommand;
            }
        }
        #endregion

        #region class member
        /// <summary>
        /// Shared utility instances, passed into ParseInstruction to build block info.
        /// </summary>
        private InstructionUtil InstructionUtility = InstructionUtil.Instance();

        private InstructionUIUtil InstructionUIUtility = InstructionUIUtil.Instance();

        private LibraryFunction libraryFunction;

        private ICommand showInstructionWizardCommand;

        private ICommand cancelCommand;

        private ICommand confirmCommand;
        #endregion

        // when ImeProcessed, KeyEventArgs will get another event & KeyEventArgs for Shift and KeyCode
        public KeyinInstructionViewModel(KeyEventArgs e, string instruction, bool instructionWizardVisible = false)
        {
            // The key is translated synchronously, but wizard visibility is queued on the
            // application dispatcher at Normal priority. It therefore still holds its default
            // value right after construction, and Application.Current must exist.
            KeyProcess(e, instruction);
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                UpdateFuntions(instructionWizardVisible);
            }
            ));
        }

        private void UpdateFuntions(bool instructionWizardVisible = false)
        {
            InstructionWizardOperationVisible = instructionWizardVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        public void KeyProcess(KeyEventArgs e, string instruction)
        {
            // Generate InstructionValue
            if (e != null)
            {
                // Get actual input char
                if (e.Key == System.Windows.Input.Key.ImeProcessed)
                {
                    // An IME-processed key carries the real key in ImeProcessedKey; it becomes
                    // text only while a Shift key is held, otherwise the panel starts empty.
                    if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift))
                    {
                        InstructionValue = Model.Utilities.GetShiftKeyChar(e, e.ImeProcessedKey.ToString());
                    }
                    else
                    {
                        InstructionValue = string.Empty;
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Space)
                {
                    // A space that opens the panel is not kept as text.
                    InstructionValue = string.Empty;
                }
                else
                {
                    // Any other key goes through GetShiftKeyChar with the key's enum name, for
                    // example the name "L" for Key.L.
                    InstructionValue = Model.Utilities.GetShiftKeyChar(e, e.Key.ToString());
                }
            }
            else
            {
                // Without a key event the given string is used, normalized to single-space tokens
                // without address conversion; a null string throws here because Split is called on
                // it.
                InstructionValue = NormalizeKeyinString(instruction);
            }

            RaisePropertyChanged(InstructionValue);
        }

        /// <summary>
        /// Splits on single spaces and joins each token with a trailing space, so "LD M0.0" becomes
        /// "LD M0.0 ". Empty tokens are removed.
        /// </summary>
        private string NormalizeKeyinString(string keyin, bool needNormalizeAddress = false)
        {
            // Splitting only on ' ' leaves tabs inside tokens, and a string of spaces alone
            // becomes an empty result.
            var normalizedString = string.Empty;
            var items = keyin.Split(' ').ToList();
            items.RemoveAll(s => s == string.Empty);
            foreach (var item in items)
            {
                var normalizedItem = item;
                string normalizeAddr;
                // With needNormalizeAddress, a token is replaced by its converted address form
                // only when the host validates that form; a token the host rejects stays exactly
                // as typed.
                if (needNormalizeAddress && TryGetNormalizeAddress(item, out normalizeAddr))
                {
                    normalizedItem = normalizeAddr;
                }
                // Every kept token gets a trailing space, so a non-empty result always ends in one
                // and a later Split(' ') yields a final empty element; for example, "LD M0.0 "
                // splits to LD, M0.0 and an empty string.
                normalizedString = normalizedString + normalizedItem + " ";
            }

            return normalizedString;
        }

        private bool TryGetNormalizeAddress(string text, out string normalizeAddr)
        {
            // NormalizeIspAddress converts the token first, and the host's validation handler then
            // decides whether the conversion is used.
            string convertedText = PelreLin.DranoVel.Programming.Utility.Function.NormalizeUtility.NormalizeIspAddress(text);

            // Without a subscribed handler the result is false and the text is kept unchanged.
            bool result = OnGraphicLangIsValidUserKeyinVarAddressEvent?.Invoke(convertedText) ?? false;
            normalizeAddr = result ? convertedText : text;

            return result;
        }

        public void Dispose()
        {
            // Nulling these events releases the host handlers this view model holds, so later
            // raises of them do nothing.
            Cancel = null;
            AddInstruction = null;
            ShowInstructionWizardEvent = null;
            OnGraphicLangTryGetFbPouByNameEvent = null;
            OnGraphicLangTryGetFunctionPouByNameEvent = null;
            OnGraphicLangTryGetCompareCommandByInstructionEvent = null;
            OnGraphicLangTryGetCompareCommandByNameEvent = null;
            OnTryGetCompareInstructionByInstructionNameEvent = null;
            OnIsValidObjectNameEvent = null;
            OnGetOnlineModeEvent = null;
            OnTryGetVarInLocalAndGlobalEvent = null;
            OnGraphicLangIsValidUserKeyinVarAddressEvent = null;
            OnGetPOUtypeEvent = null;
            OnIsToolExistedEvent = null;
            OnSetDialogTopmostEvent = null;
        }
        #region COMMAND
        #region SHOW_INSTRUCTION_WIZARD_COMMAND

        // This function checks the length of instruction and pouName. 
        // If the lengths of them are same, then check if they are equal.
        // If the lengths of them are 1 and 2, then check if the first string of Instruction and second string of pouName
        // If the first and second strings of them are equal, then return true.
        //
        // Example:
        // Instruction = evt00
        // pouName = ProEvt.evt00
        // If we do not have these lines of parsing string, the outcome is mismatch.
        // After converting the evt00 to ProEvt.evt00, the outcome will be matched. 
        private static bool checkIfInstAndPouNameMatch(string Instruction, string pouName)
        {
            // Splitting on '.' separates a namespace prefix. Equal segment counts compare the
            // whole strings ignoring case; for example, Inst.x against A.B.x gives 2 and 3
            // segments, so no match, and 2 against 1 never matches either.
            string[] instStrArray = Instruction.Split('.');
            string[] pouArray = pouName.Split('.');

            if (instStrArray.Length == pouArray.Length)
            {
                if (Instruction.EqualsIgnoreCase(pouName))
                    return true;
                else
                    return false;
            }
            else if (instStrArray.Length == 1 && pouArray.Length == 2)
            {
                if (instStrArray[0].EqualsIgnoreCase(pouArray[1]))
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        public void OnShowInstructionWizard()
        {
            // A null value becomes empty, so Split returns one empty token instead of throwing.
            InstructionValue = InstructionValue == null ? string.Empty : InstructionValue;
            var InstructionWizardInitialData = InstructionValue.Split(' ');
            if (ShowInstructionWizardEvent != null)
                ShowInstructionWizardEvent?.Invoke(this, string.Empty, INSTRUCTION_TYPE.INSTR_API_BLOCK, InstructionWizardInitialData);
        }

        /// <summary>
        /// Classifies the first token and fills the ref outputs. Handlers come from parameters that
        /// shadow the same-named members, while InstructionValue, DeviceInfoObject, EditRules and
        /// OnSetDialogTopmostEvent are still read from the instance. Outputs no branch touches keep
        /// the caller's values, and block stays null unless a branch builds it.
        /// </summary>
        public void ParseInstruction(ref string Instruction, ref INSTRUCTION_TYPE type, out BlockInfo block, ref bool isOrBlock,
            ref string instanceName, ref string[] parseString, ref ProgrammingLanguage codeLanguage,
            GraphicLangTryGetFbPouByNameHandler OnGraphicLangTryGetFbPouByNameEvent,
            GraphicLangTryGetFunctionPouByNameHandler OnGraphicLangTryGetFunctionPouByNameEvent,
            GraphicLangTryGetCompareCommandByInstructionHandler OnGraphicLangTryGetCompareCommandByInstructionEvent,
            GraphicLangTryGetCompareCommandByNameHandler OnGraphicLangTryGetCompareCommandByNameEvent,
            GraphicLangTryGetCompareInstructionByInstructionNameHandler OnGraphicLangTryGetCompareInstructionByInstructionNameEvent,
            System.Func<PouType> OnGetPOUtypeEvent,
            System.Func<PelreLin.DranoVel.Programming.Utility.Pattern.LDToolPattern, bool> OnIsToolExistedEvent,
            InstructionUtil InstructionUtility,
            LibraryFunction LibraryFunction,
            InstructionUIUtil InstructionUIUtility,
            bool ignoreReturn = false, ApiInfo apiScope = null)
        {
            ProgrammingApi api = null;
            // Instruction is always replaced by the first token, whatever the caller passed in.
            Instruction = parseString[0];
            block = null;
            POU ppou = null;
            bool isDefapi = false;
            // Key-in commands are recognized by upper-casing the token, but only when no apiScope
            // is given; this branch never builds a block.
            if (ProgrammingDef.IsValidKeyinCommand(Instruction.ToUpper()) && apiScope == null)
            {
                if (Instruction.ToUpper() == InstructionPattern.JUMP)   //"jump"
                {
                    // For JUMP the tokens are re-split from the stored text. On the confirm path
                    // that text was normalized without address conversion and ends in a space, so
                    // address forms revert to what was typed and a final empty token appears.
                    parseString = InstructionValue?.Split(' ');
                    return;
                }

                // The POU-type handler is called here only when the motion tool exists and both
                // handlers are subscribed.
                if (OnIsToolExistedEvent != null && OnIsToolExistedEvent(LDToolPattern.Motion) && OnGetPOUtypeEvent != null)
                {
                    OnGetPOUtypeEvent();
                }
                
                return;
            }

            bool isFBType = false;
            bool isFuntionType = false;
            // ppou receives the matching POU from whichever lookup succeeds.
            isFBType = OnGraphicLangTryGetFbPouByNameEvent == null ? false :
                OnGraphicLangTryGetFbPouByNameEvent(Instruction, out ppou);
            if (!isFBType)
            {
                isFuntionType = OnGraphicLangTryGetFunctionPouByNameEvent == null ? false :
                    OnGraphicLangTryGetFunctionPouByNameEvent(Instruction, out ppou);
            }

            if (OnGraphicLangTryGetCompareCommandByInstructionEvent != null)
            {
                string formatedCommand = "";
                int parameterCount = 0;
                List<string> parameterName = new List<string>();
                List<List<Tag.Type.BaseType>> parameterTypeList = new List<List<Tag.Type.BaseType>>();
                bool isCompareInstruction = OnGraphicLangTryGetCompareCommandByInstructionEvent(Instruction, ref formatedCommand, ref parameterCount, ref parameterName, ref parameterTypeList, ref isOrBlock);

                if (!isCompareInstruction && OnGraphicLangTryGetCompareCommandByNameEvent != null && OnGraphicLangTryGetCompareInstructionByInstructionNameEvent != null)
                {
                    // The by-name lookup fills the same parameter outputs. On success the typed
                    // name becomes formatedCommand and Instruction is swapped for the name the
                    // mapping handler returns, which the alias test and later branches then use.
                    isCompareInstruction = OnGraphicLangTryGetCompareCommandByNameEvent(Instruction, ref parameterCount, ref parameterName, ref parameterTypeList, ref isOrBlock);

                    if (isCompareInstruction)
                    {
                        formatedCommand = Instruction;
                        Instruction = OnGraphicLangTryGetCompareInstructionByInstructionNameEvent(Instruction);
                    }

                }

                //判断是不是内联ST的系统别名
                if (Instruction == ProgrammingSettingOption.Instance().InlineBlockAlias)
                {
                    //通过Warning信息让用户选择是否来插入ST语言背景的内联块
                    bool isChooseInlineStLanguageBlock = false;
                    // show warning info ,for conflict variable recognition
                    if (isFBType)
                    {
                        // The alias test above is an exact, case-sensitive comparison. When a
                        // function block POU shares the alias name, the user chooses: Yes builds
                        // an inline ST block, and No falls through to the function block path
                        // below. A function POU with that name gets no prompt.
                        OnSetDialogTopmostEvent?.Invoke(false);
                        string strWarning =
                            UIFrameworkManager.LanguageManager.GetString("PRG_INLINE_ST_NAME_EXIST") + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("PRG_INLINE_ST_YES_INSERT") + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("PRG_INLINE_ST_NO_INSERT");
                        // Only a Yes result selects the inline block; any other result leaves the
                        // choice false.
                        if (MessageBoxResult.Yes ==
                            MessageBoxService.Show(strWarning,
                                UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), 
								string.Empty, 
								MessageBoxButton.YesNo, 
								MessageBoxImage.Warning, 
								ButtonType.OkCancel))
                        {
                            isChooseInlineStLanguageBlock = true;
                        }
                        OnSetDialogTopmostEvent?.Invoke(true);

                        if (isChooseInlineStLanguageBlock)
                        {
                            codeLanguage = ProgrammingLanguage.ST;
                            type = INSTRUCTION_TYPE.INLINE_ST_BLOCK;
                            block = GetInlineBlockInfo(parseString, Instruction);
                            return;
                        }

                    }
                    else
                    {
                        // Without a clashing function block the alias always becomes an inline ST
                        // block.
                        codeLanguage = ProgrammingLanguage.ST;
                        type = INSTRUCTION_TYPE.INLINE_ST_BLOCK;
                        block = GetInlineBlockInfo(parseString, Instruction);
                        return;
                    }
                }

                // POU blocks take priority over library APIs and compare commands with the same
                // name.
                if (isFBType || isFuntionType)
                {
                    // The code language follows the POU's own language, or LD when ppou is null.
                    codeLanguage = ppou?.CodeLanguage ?? ProgrammingLanguage.LD;
                    LocalVarWorkSheet pouVarWorkSheet =  ppou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                    // Inputs plus in-outs become the block's parameters, and outputs become its
                    // results.
                    List<Variable> attr = pouVarWorkSheet.GetInputAndInOutVariables().ToList();
                    List<Variable> ret = pouVarWorkSheet.GetOutputVariables().ToList();
                    type = isFBType ? INSTRUCTION_TYPE.FB_BLOCK : INSTRUCTION_TYPE.FUNCIOTN_BLOCK;
                    if (type == INSTRUCTION_TYPE.FUNCIOTN_BLOCK && ignoreReturn)
                    {
                        // With ignoreReturn, a function gets GraphicProgCommon.FC_DEFAULT_STR
                        // inserted right after its parameters, but only the first
                        // parseString.Length items are copied back. The array keeps its length and
                        // loses its last token; for example, attr.Count 2 and tokens ADD a b c
                        // become ADD a b FC_DEFAULT_STR.
                        List<string> newList = parseString.ToList();
                        if (parseString.Length > (attr.Count + 1))
                        {
                            newList.Insert(attr.Count + 1, GraphicProgCommon.FC_DEFAULT_STR);
                        }
                        for (int i = 0; i < parseString.Length; i++)
                        {
                            parseString[i] = newList[i];
                        }
                    }

                    // The POU's return value is appended as an extra result named after the POU,
                    // typed with its ReturnType and scoped VAR_IN_OUT.
                    Variable retVar = new Variable(ppou.Name, ppou.ReturnType, VarScope.VAR_IN_OUT);
                    ret.Add(retVar);

                    isDefapi = false;
                    // Namespaces apply only when the device's product type and series support
                    // them; without DeviceInfoObject they do not.
                    if (DeviceInfoObject != null)
                        isDefapi = DeviceOption.IsSupportNameSpace(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries);
                    var pouName = isDefapi ? ppou.FullName : ppou.Name;
                    // The match decides two things: whether the second token is taken as the FB
                    // instance name, and whether the typed name is kept as the block's VarName.
                    bool isCurrentInstructionMatchPouName = checkIfInstAndPouNameMatch(Instruction, pouName);
                    if (isFBType && isCurrentInstructionMatchPouName)
                    {
                        if ((parseString.Length > 1))
                        {
                            instanceName = parseString[1];
                        }
                    }

                    // For a function block the second token is removed from the arguments; for
                    // example, FB1 inst a b passes FB1 a b.
                    List<string> arguments = parseString.ToList();
                    if (arguments.Count > 1 && type == INSTRUCTION_TYPE.FB_BLOCK)
                    {
                        arguments.RemoveAt(1);
                    }

                    string nameSpace = isDefapi ? ppou.NameSpace : "";

                    // The block is built from the POU's plain Name, with the namespace passed
                    // separately.
                    block = InstructionUtility.GetFBBlockInfo(nameSpace, ppou.Name, attr, ret, arguments.ToArray(), string.Empty);
                    if (!isCurrentInstructionMatchPouName)
                    {
                        // When the typed name did not match the POU name, the typed text is kept
                        // as the block's VarName.
                        block.VarName = Instruction;
                    }

                }
                else if (LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(Instruction, out api))
                {
                    // API blocks get both the parsed tokens and a fresh split of the stored text.
                    type = INSTRUCTION_TYPE.INSTR_API_BLOCK;
                    block = InstructionUIUtility.GetBlockInfo(api, parseString, InstructionValue?.Split(' '));
                }
                else if (isCompareInstruction)
                {
                    // Compare blocks use the formatted command from whichever compare lookup
                    // succeeded. If no branch matched, type and block keep their incoming values,
                    // which are INVALID_BLOCK and null on the confirm path.
                    type = INSTRUCTION_TYPE.COMPARE_BLOCK;
                    block = InstructionUtility.GetLogicBlockInfo(formatedCommand, parameterCount, parameterTypeList, parseString);
                }
            }
        }

        private BlockInfo GetInlineBlockInfo(string[] parseString, string Instruction)
        {
            BlockInfo inlineBlock = null;
            List<string> newList = parseString.ToList();
            // With only the alias token present nothing is removed, so the alias itself becomes
            // the inline text. On the confirm path the tokens alias, a, b and a trailing empty one
            // join to "a b ".
            if (newList.Count > 1)
            {
                newList.RemoveAt(0);
            }
            string inputString = string.Join(" ", newList.ToArray());
            // If connected line is the block outlink, return the IST inline block
            if (this.EditRules != null && IsOutLinkBlock(this.EditRules, OBJECT_TYPE.InlineSTBlockOut))
            {
                // The last argument is false when the inline ST out-link object type is tail-only
                // under the current rules, and true otherwise or when EditRules is null.
                inlineBlock = InstructionUtility.GetInlineBlockInfo(Instruction, inputString, true, false);
            }
            else
                inlineBlock = InstructionUtility.GetInlineBlockInfo(Instruction, inputString, true, true);
            return inlineBlock;
        }

        public void OnAddInstruction(string instructionValue)
        {
            // A non-empty argument replaces the stored text and an empty one keeps it. A null
            // argument also replaces it, which makes the next check return.
            if (instructionValue != string.Empty)
            {
                InstructionValue = instructionValue;
            }

            if(string.IsNullOrEmpty(InstructionValue))
            {
                return;
            }

            // ConfirmEvent fires before parsing, so its handlers see the confirm even when parsing
            // later yields no block.
            ConfirmEvent?.Invoke(null, null);
            // The stored text keeps the typed address forms, while the tokens below use
            // address-normalized forms.
            InstructionValue = NormalizeKeyinString(InstructionValue);

            string[] parseString = NormalizeKeyinString(InstructionValue, true).Split(' ');

            //Deal with ctrl+v copied instruction with better format, not by GUI KeyIn. e.g. "                                     LD     M0.0"
            //No such case when typing the instruction in GUI KeyIn with extra Blank in front.
            if (parseString.Length == 0)
            {
                return;
            }

            // Parse kerned instruction
            string Instruction = string.Empty;
            INSTRUCTION_TYPE type = INSTRUCTION_TYPE.INVALID_BLOCK;
            BlockInfo block = null;
            bool isOrBlock = false;// Signify if the input of | is valid.
            string instanceName = string.Empty;
            ProgrammingLanguage codeLanguage = ProgrammingLanguage.LD;
            // The class's own events and utilities are passed in, with ignoreReturn false and no
            // apiScope.
            ParseInstruction(ref Instruction, ref type, out block, ref isOrBlock,
                ref instanceName, ref parseString, ref codeLanguage,
                OnGraphicLangTryGetFbPouByNameEvent,
                OnGraphicLangTryGetFunctionPouByNameEvent,
                OnGraphicLangTryGetCompareCommandByInstructionEvent,
                OnGraphicLangTryGetCompareCommandByNameEvent,
                OnTryGetCompareInstructionByInstructionNameEvent,
                OnGetPOUtypeEvent,
                OnIsToolExistedEvent,
                InstructionUtility,
                LibraryFunction,
                InstructionUIUtility);

            // Only in MONITOR_MODIFY mode can an undefined operand stop the insert; otherwise
            // AddInstruction is raised with the same arguments.
            if (OnGetOnlineModeEvent != null && OnGetOnlineModeEvent() == ProgrammingDef.ONLINE_MODE.MONITOR_MODIFY)
            {
                if (IsExistNotDefinedSymbol(parseString))
                {
                    return;
                }
                // The instruction name is upper-cased only here, after parsing has used its typed
                // case.
                AddInstruction?.Invoke(this, Instruction.ToUpper(), type, block, isOrBlock, parseString, instanceName, codeLanguage);
            }
            else
            {
                AddInstruction?.Invoke(this, Instruction.ToUpper(), type, block, isOrBlock, parseString, instanceName, codeLanguage);
            }
        }

        private bool IsExistNotDefinedSymbol(string[] parseString)
        {
            // isValidInput turns true when an operand is rejected, and a true result makes
            // OnAddInstruction stop before AddInstruction.
            bool isValidInput = false;
            // With no operands, or no object-name handler, nothing is checked and false lets the
            // insert proceed.
            if (parseString.Length <= 1)
            {
                return isValidInput;
            }

            if (OnIsValidObjectNameEvent == null)
            {
                return isValidInput;
            }

            // Index 0 is the instruction and is skipped. The loop does not stop at the first
            // rejection, so one confirm can show several messages.
            for (int i = 1; i < parseString.Length; i++)
            {
                // Only tokens that look like identifiers within the length limit are checked; all
                // other tokens pass.
                if (IdentifierPattern.IsValidMultiLangIdentifier(parseString[i]) && IdentifierPattern.IsLengthUnderLimit(parseString[i]))
                {

                    bool isValidDirectAddress = OnGraphicLangIsValidUserKeyinVarAddressEvent != null ? OnGraphicLangIsValidUserKeyinVarAddressEvent(parseString[i]) : false;

                    bool isConstants = Utility.Conversion.Utilities.IsConstants(parseString[i]);
                    // A token that is not a known object name, a host-accepted address or a
                    // constant gets the generic invalid message.
                    if (OnIsValidObjectNameEvent(parseString[i]) == false && isValidDirectAddress == false && isConstants == false)
                    {
                        MsgUtility.ShowInvalidErrorMessge(string.Empty, string.Empty);

                        isValidInput = true;
                    }
                    else
                    {
                        //have to check the value valid to add
                        bool b_AddSymbol = OnTryGetVarInLocalAndGlobalEvent?.Invoke(parseString[i]) != null;
                        // A known name that is not an existing local or global variable, and not a
                        // constant or address, is rejected with the warning that symbols cannot be
                        // added during online edit.
                        if (!b_AddSymbol && !isConstants && !isValidDirectAddress)
                        {
                            isValidInput = true;
                            if (!b_AddSymbol)
                            {
                                string dialogTitle = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_SYMBOL_ON_ONLINE_EDIT_MODE"), dialogTitle, null, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                    }
                }
            }

            return isValidInput;
        }

        private bool IsOutLinkBlock(IGraphicProgEditingRules editRules, OBJECT_TYPE objType)
        {
            // Reads TailOnlyObjectType from the EditRules property, so callers check that property
            // for null first.
            bool isOutLinkBlock = false;
            // If connected line is the block outlink, close this block.
            if (EditRules.TailOnlyObjectType.Contains(objType))
            {
                isOutLinkBlock = true;
            }
            return isOutLinkBlock;
        }

        private void OnAddInstruction()
        {
            // Empty text means the current InstructionValue is confirmed.
            OnAddInstruction(string.Empty);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this);
        }
        #endregion
        #endregion
    }
}
