/*
 * Connects the ladder editor's view-model to online value writes, name-change notifications, the
 * IntelliSense popup, the instruction toolbox and library lookups. Editor requests arrive at
 * OnUpdateIntelliSenseContent. It builds one shared IntelliSenseListBox, subscribes
 * VariableSelected and NoItemSelected, and shows or hides the popup through the LadderEditorVM
 * found in LadderEditorView's DataContext. The navigation, confirm and cancel methods forward to
 * that same list box. Shared state includes intelliSenseListBox, currActiveEditor, the cached
 * ToolboxItems list and the PouNameChanged subscriptions held on the FB POUs of the current
 * pouManager, which the PouManager setter moves when the manager is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using System.Windows;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Programming.Utility.Function;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Project.IspProject;
using GraphicDef = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using ProgrammingLibraryManager = PelreLin.DranoVel.Programming.Library.LibraryManager.ProgrammingLibraryManager;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	public partial class LadderViewModel : DeviceDocumentPanelViewModel,
									IToolBoxFunction,
									IShowToolBox,
									ILibraryFunction,
									IDisposable,
									IPouEditor,
									IVarEditor,
                                    IPreCheck,
                                    ICommandRerouter,
                                    IBookmarkBase,
                                    IFindReplace,
                                    IBatchReplaceRegister,
                                    IFindAllReference,
                                    IObserver,
                                    ISetRegisterable,
                                    IDebugable,
                                    IGraphicLangAddressUsages,
                                    IApiToolBoxFunction
    {
        #region IObserver

        /// <summary>
        /// Writes a value typed into an online value setting to the device. It folds the setting,
        /// fills in a display format, rejects strings that are too long, tries the register write
        /// and, only on success, mirrors the text into the canvas. For example, a StringType of
        /// Length 10 accepts at most 9 bytes under Encoding.Default, so a 10-character ASCII value
        /// shows the warning and nothing is written.
        /// </summary>
        private void OnValueChangedHandler(object sender, string value)
        {
            // The sender is expected to be the ObjValueSetting whose value changed, and its
            // address, format, size and IDs drive everything below.
            var objValueSetting = sender as ObjValueSetting;

            objValueSetting.FoldingInSetting();

            // An Undefined format is replaced by the setting's default before the write, so the
            // register call always receives a concrete display format.
            if(objValueSetting.DispFormat == DisplayFormat.Undefined)
            {
                objValueSetting.DispFormat = objValueSetting.DefaultDispFormat;
            }

            // strlength stays 0 for non-string types and is passed to the write call as is; for
            // strings it carries the declared length.
            int strlength = 0;
            if (objValueSetting.DataType is StringType)
            {
                strlength = (objValueSetting.DataType as StringType).Length;
                if (Encoding.Default.GetBytes(value).Length > strlength - 1)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE"),
                        UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null,
                        MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.NoButtonMapping);
                        return;
                }
            }

            // Walks the view chain: LadderEditorView's DataContext is the LadderEditorVM, whose
            // LadderCanvasView's DataContext is the LadderCanvasVM. The null-conditional operators
            // stop at the first missing link.
            LadderEditorVM ladderEditorVm = (this?.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            LadderCanvasView ladderCanvasView = ladderEditorVm?.LadderCanvasView as LadderCanvasView;
            LadderCanvasVM ladderCanvasVM = ladderCanvasView?.DataContext as LadderCanvasVM;

            // The write is tried only when a device info object exists. On success the canvas's
            // online value object gets the same text, so the displayed value matches what was
            // sent. On failure the canvas is left unchanged.
            if (deviceInfoObject != null && deviceInfoObject.WriteRegAdaptor.TrySetRegisterValue_WithPrefix(objValueSetting.Address, value, objValueSetting.DispFormat, objValueSetting.DispSize, 0,
               strlength, isIecDecimalPlace))
            {
                ladderCanvasVM.SyncOnlineValueSettingToOnlineValueObj(objValueSetting.NetworkID, objValueSetting.ID, objValueSetting.SettingArea, value);
            }

            // The scroll position is restored whether or not the write succeeded.
            ladderCanvasView.AsyncScrollToCurrectOffset();
        }

        /// <summary>
        /// Handles property changes from the worksheet, transitions and SFC actions. The three
        /// checks are independent, so one notification can both rebuild the view-model and rename
        /// it.
        /// </summary>
        public void LadderCodeBodyChanged(object sender, PropertyChangedEventArgs e, LDWorkSheet ldWorkSheet, string PouName = "", string memberName = "")
        {
            if (e.PropertyName == "CodeWorkSheet")
            {
                // Dispose runs before ReInitialization, so the rebuild from the new worksheet
                // starts from the disposed state rather than on top of the current one.
                Dispose();
                ReInitialization(ldWorkSheet);
            }

            if (sender is Transition)
            {
                // For a transition sender, the coil texts are refreshed on every property change,
                // not only when the name changes.
                CheckTransitionName(sender, ldWorkSheet);
                var currTransition = sender as Transition;
                
                if (e.PropertyName == "Name" || e.PropertyName == "Name")
                {
                    // InitializeName receives the owner's name as the POU name and the
                    // transition's name as the member name.
                    InitializeName(currTransition.Owner.Name, currTransition.Name);
                }
            }

            if (sender is SfcAction)
            {
                var currSfcAction = sender as SfcAction;
                if (e.PropertyName == "Name" || e.PropertyName == "Name")
                {
                    InitializeName(currSfcAction.Owner.Name, currSfcAction.Name);
                }
            }
        }
        
        /// <summary>
        /// Only a Name change triggers the rename. The names come from the caller's arguments, not
        /// from the sender.
        /// </summary>
        public void LadderPouNameChanged(object sender, PropertyChangedEventArgs e, string pouName, string memberName = "")
        {
            if (e.PropertyName == "Name")
            {
                InitializeName(pouName, memberName);
            }
        }

        /// <summary>
        /// 如果 Transition 名稱改變, Transition Coil 的名稱也要跟著改變
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ldWorkSheet"></param>
        private void CheckTransitionName(object sender, LDWorkSheet ldWorkSheet)
        {
            // The transition's Name is used both to update the transition coil in the data loader
            // and as the new text written into coil blocks.
            var trGlobalId = (sender as Transition).Name;
            ldWorkSheet.ProgrammingDataLoader.ModifyTransitionCoil(trGlobalId);

            // Only the first network of the worksheet is scanned, and a worksheet with no networks
            // skips the text update entirely.
            if (ldWorkSheet.GraphicCanvasData.networks.Count > 0)
            {
                foreach (var obj in (ldWorkSheet.GraphicCanvasData.networks[0] as NetworkCanvasData).BlockObjs())
                {
                    // A block counts as a coil when its first part's ObjectType is COIL. Every
                    // text part of such a block then gets the transition name and is redrawn.
                    if (obj is BlockCanvasData && (obj as BlockCanvasData).BlockParts.First().ObjectType == GraphicDef.OBJECT_TYPE.COIL)
                    {
                        foreach (var objParts in (obj as BlockCanvasData).BlockParts)
                        {
                            if (objParts is ObjectTextBase)
                            {
                                (objParts as ObjectTextBase).Text = trGlobalId;
                                (objParts as ObjectTextBase).InvalidateVisual();
                            }
                        }
                    }
                }
            }
        }

        #endregion IObserver

        #region IDebugable

        /// <summary>
        /// Returns true when the device's online edit target is null or empty, equals POUName, or
        /// equals POUName followed by "." and MemberName. For example, with POUName "Main" and
        /// MemberName "T1", the target "Main.T1" gives true and "Main.T2" gives false. A null
        /// deviceInfoObject yields a null target and therefore true.
        /// </summary>
        public bool IsOnlineEditTarget()
        {
            var onlineEditTarget = deviceInfoObject?.OnlineEditTarget;
            return (onlineEditTarget == POUName) || (onlineEditTarget == POUName + "." + MemberName) || string.IsNullOrEmpty(onlineEditTarget);
        }

        #endregion IDebugable

        #region IGraphicLangAddressUsages

        /// <summary>
        /// Each read pulls the list again from the canvas view-model through the editor view chain
        /// and stores it in allRegisterUsageList before returning it, so callers always get the
        /// canvas's current list. The getter needs the editor view and canvas to be loaded.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get
            {
                var ladderEditor = ((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView;

                var ladderCanvasVM = ladderEditor.DataContext as LadderCanvasVM;

                allRegisterUsageList = ladderCanvasVM.AllRegisterUsageList;

                return allRegisterUsageList;
            }
        }

        /// <summary>
        /// The event arguments are not inspected; any modification notice simply makes the canvas
        /// reload its address comments.
        /// </summary>
        public void AddressCommentModifiedHandler(object sender, ProjectModifiedEventArgs args)
        {
            var ladderEditor = ((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView;
            ladderEditor.RefreshAddressComments();
        }

        #endregion IGraphicLangAddressUsages

        #region IApiToolBoxFunction

        /// <summary>
        /// 需提供指令是否存在的Function給圖型化使用
        /// </summary>
        public event GraphicLangTryGetFbPouByNameHandler GraphicLangTryGetFbPouByNameEvent;
        /// <summary>
        /// Raised to ask whether an instruction is a compare command; it pairs with the FB POU
        /// lookup event declared above.
        /// </summary>
        public event GraphicLangTryGetCompareCommandByInstructionHandler GraphicLangTryGetCompareCommandByInstructionEvent;

        #endregion IApiToolBoxFunction

        #region ILDToolBoxFunction

        /// <summary>
        /// A fixed key that identifies the instruction toolbox for this editor.
        /// </summary>
        public string ToolBoxKey
        {
            get
            {
                return "BOP_TB_Instruction";
            }
        }
        #endregion ILDToolBoxFunction

        #region ILibraryFunction

        /// <summary>
        /// A plain accessor. GetToolboxItems, GetApiHelpUrl, the library manager methods and the
        /// API lookups below all read through it.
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
        #endregion ILibraryFunction

        #region IIntelliSenseFunction

        public IntelliSenseFunction IntelliSenseFunction
        {
            get
            {
                return intelliSenseFunction;
            }

            set
            {
                intelliSenseFunction = value;
            }
        }
        #endregion IIntelliSenseFunction

        #region IntelliSense

        public ProgrammingProject ProgrammingProject
        {
            get
            {
                return programmingProject;
            }

            set
            {
                programmingProject = value;
            }
        }

        public PouManager PouManager
        {
            get
            {
                return pouManager;
            }

            set
            {
                // Assigning the same instance does nothing. Otherwise the handlers are removed
                // from the old manager's FB POUs before the field changes and added to the new
                // manager's afterwards, so the old POUs stop calling FB_PouNameChanged.
                if (pouManager != value)
                {
                    UnBindingFBNameChanged();
                    pouManager = value;
                    BindingFBNameChanged();
                }
            }
        }

        /// <summary>
        /// 綁定 PouName 改變 Event.
        /// 請避免其他 Function 使用到 GlobalFBPouList.
        /// </summary>
        private void BindingFBNameChanged()
        {
            // A null manager or an empty FB list subscribes nothing. The list is read at binding
            // time, so this method does not subscribe FB POUs that the manager gains later.
            var fbPouLst = pouManager?.GetFbPouList();
            if (fbPouLst != null && fbPouLst.Any())
            {
                foreach(var fbPou in fbPouLst)
                {
                    fbPou.PouNameChanged += FB_PouNameChanged;
                }
            }
          
        }

        /// <summary>
        /// Pou Name 改變 Event.
        /// 目前在啟用 IntelliSense 時, 會在 PopUp 內利用GlobalFBPouList判斷是否有使用到相對應的 FB.
        /// 若是沒有 UnBinding 則新舊 Function 會互相註冊導致被呼叫.
        /// 此 Window 關閉要 UnBinding, 否則會發生舊的 Window 被呼叫
        /// </summary>
        private void UnBindingFBNameChanged()
        {
            // The FB list is fetched again from the current manager. Removing a handler that was
            // never attached is a no-op for C# events, so POUs added after binding cause no error
            // here.
            var fbPouLst = pouManager?.GetFbPouList();
            if (fbPouLst != null && fbPouLst.Any())
            {
                foreach (var fbPou in fbPouLst)
                {
                    fbPou.PouNameChanged -= FB_PouNameChanged;
                }
            }
        }

        /// <summary>
        /// Auto-property with no side effects, unlike the PouManager setter above.
        /// </summary>
        public PouVarsDiffManager PouVarsDiffManager { get; set; }

        public DutManager DutManager
        {
            get
            {
                return dutManager;
            }

            set
            {
                dutManager = value;
            }
        }

        #endregion IntelliSense

        #region Utility

        /// <summary>
        /// Returns false only when all three hold: the firmware platform is E_AS, the POU is a
        /// FUNCTION_BLOCK, and the instruction is a pulse API. For example, a pulse API in a
        /// FUNCTION_BLOCK POU on another platform returns true. VariableSelected uses this to
        /// reject a choice.
        /// </summary>
        private bool CheckIsValidFBInstructionsForAS(string instruction)
        {
            if(DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.E_AS &&
                POUType == PouType.FUNCTION_BLOCK &&
                ApiCategoryManager.Instance.IsPulseApi(instruction) == true)
            {
                return false;
            }
            return true;
        }

        #endregion Utility

        #region IntelliSense

        /// <summary>
        /// 當Intelliense需要變數或API列表時，讓專案更新內容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="types"></param>
        /// <param name="inputText"></param>
        private void OnUpdateIntelliSenseContent(object sender, Rect edtArea, List<BaseType> types, string inputText, IntelliSense.Module.SearchLogicType searchLogicType = IntelliSense.Module.SearchLogicType.Normal, bool needExtendSearchTimerCounter = false)
        {
            // The editor that raised the request is remembered on every call, so VariableSelected
            // later writes into that same editor.
            currActiveEditor = sender as ObjEditorBase;

            // The list box is created at most once and is reused afterwards. Later calls only feed
            // it the new input text and types.
            if (intelliSenseListBox == null)      //第一次(只做一次)
            {
                POU pou = null;
                // The POU id comes from the variable table's current POU, or falls back to
                // ContentId when the view is missing or returns null.
                object pouContentId = (VariableTableView as VariableTableView)?.GetCurrentPouId() ?? ContentId;    //判斷是否存在
                // If the project is null or the POU cannot be found, no list box is created. The
                // SetString call below then yields false and the hide branch runs.
                if(ProgrammingProject?.TryGetPouByGlobalId(pouContentId, out pou) == true)
                {
                    intelliSenseListBox = new IntelliSenseListBox(inputText, types, IntelliSenseFunction, pou.GlobalId, searchLogicType);

                    var ladderVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                    // The logic compare command list is offered only when the canvas has the NA
                    // tool pattern, and FB-only APIs only in a function block editor. Both default
                    // to false when the editor view-model is missing.
                    intelliSenseListBox.CanShowLogicCompareCommandList = ladderVM?.OnIsToolExisted(LDToolPattern.NA) ?? false;
                    intelliSenseListBox.CanShowFbOnlyApi = ladderVM?.IsFunctionBlock ?? false;

                    // Subscription happens together with creation, so the handlers are attached
                    // once per list box.
                    BindingIntelliSenseEvent(intelliSenseListBox);
                }
            }

            //設定 intelliSenseListBox
            if (intelliSenseListBox?.SetString(inputText, types, searchLogicType, needExtendSearchTimerCounter) ?? false)
            {
                (this.LadderEditorView as UserControl)?.DataContext.IsInstanceOf<LadderEditorVM>(vm => {
                    // Shown only when SetString returns true; in any other case, including a
                    // missing list box, the else branch hides the popup.
                    vm.ShowIntellisensePopup(edtArea, intelliSenseListBox);
                });

                // A popup with no selection gets its first item selected, and the selected item is
                // then scrolled into view.
                if (intelliSenseListBox.SelectedIndex < 0)
                {
                    intelliSenseListBox.SelectDefaultFirst();
                }
                intelliSenseListBox.ScrollIntoView(intelliSenseListBox.SelectedItem);
            }
            else
            {
                (this.LadderEditorView as UserControl)?.DataContext.IsInstanceOf<LadderEditorVM>(vm => {
                    vm.HideIntellisensePopup(intelliSenseListBox);
                });
            }
        }

        /// <summary>
        /// The handlers are attached to the field, not to the parameter; the two refer to the same
        /// object at the one call site.
        /// </summary>
        private void BindingIntelliSenseEvent(IntelliSenseListBox intelliSenseListBox)
        {
            if (this.intelliSenseListBox != null)
            {
                this.intelliSenseListBox.VariableSelected += VariableSelected;
                this.intelliSenseListBox.NoItemSelected += NoItemSelected;
            }
        }
        /// <summary>
        /// Removes both handlers, clears ItemsSource and nulls the field, all on the field. The
        /// next OnUpdateIntelliSenseContent call then builds a fresh list box.
        /// </summary>
        private void UnBindingIntelliSenseEvent(ref IntelliSenseListBox intelliSenseListBox)
        {
            if (this.intelliSenseListBox != null)
            {
                this.intelliSenseListBox.VariableSelected -= VariableSelected;
                this.intelliSenseListBox.NoItemSelected -= NoItemSelected;
                this.intelliSenseListBox.ItemsSource = null;
                this.intelliSenseListBox = null;
            }
        }


        /// <summary>
        /// Applies a chosen entry. Both the canvas check and the platform check must pass;
        /// otherwise an error box is shown and the editor text and popup are left as they were. On
        /// success the text is replaced, the popup is hidden, the canvas is notified, and focus
        /// returns with the caret at the end. For example, a 3-character entry gives Select(3, 0).
        /// </summary>
        private void VariableSelected(string str)
        {
            LadderEditorVM ladderEditorVM = (this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM;
            var ladderCanvasView = (ladderEditorVM.LadderCanvasView as LadderCanvasView);
            LadderCanvasVM ladderCanvasVM = ladderCanvasView.DataContext as LadderCanvasVM;
            if (!(ladderCanvasVM.CheckStringIsValidForNedAndPed(str) && CheckIsValidFBInstructionsForAS(str)))
            {
                ShowInvalidErrorMessge();
                return;
            }

            (currActiveEditor as TextEdit).Text = str;
            ladderEditorVM.HideIntellisensePopup(intelliSenseListBox);

            ladderCanvasVM.OnIntellisenseItemSelected();

            //附加功能 #0013891  當從 IntelliSense PopUp 產生 Command 機制時, 自動將游標移到該 API 參數項目
            currActiveEditor.Focus();
            (currActiveEditor as TextEdit).Select((currActiveEditor as TextEdit).Text.Length, 0);
            // The flag is set last, after the caret has been placed in the editor.
            ladderCanvasVM.IsGotoPosition = true;
        }

        /// <summary>
        /// Hides the popup when nothing was chosen. Focus goes back to the active editor only while
        /// the editor is in active editor mode.
        /// </summary>
        private void NoItemSelected()
        {
            LadderEditorVM ladderEditorVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            ladderEditorVM.HideIntellisensePopup(intelliSenseListBox);

            if (IsOnActiveEditorMode())
            {
                var ladderCanvasView = ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView;
                (ladderCanvasView?.DataContext as LadderCanvasVM)?.FocusOnActiveEditor();
            }
        }

        /// <summary>
        /// 選擇intelliSenseListBox中的下一個變數
        /// </summary>
        private void OnMoveToNextIntelliSenseItem()
        {
            // Each navigation method does nothing until the list box exists, so keys pressed
            // before the first content request are ignored.
            if (intelliSenseListBox != null)
            {
                intelliSenseListBox.OnNext();
            }
        }

        /// <summary>
        /// 選擇intelliSenseListBox中的前一個變數
        /// </summary>
        private void OnMoveToPreviousIntelliSenseItem()
        {
            if (intelliSenseListBox != null)
            {
                intelliSenseListBox.OnPrevious();
            }
        }

        /// <summary>
        /// 當Intelliense開啟時，以PageUp鍵搜尋該intellisense內容鍵一頁。
        /// </summary>
        private void OnPageUpIntelliSense()
        {
            if (intelliSenseListBox != null)
            {
                intelliSenseListBox.OnPageUp();
            }
        }

        /// <summary>
        /// 當Intelliense開啟時，以PageDown鍵搜尋該intellisense內容鍵一頁。
        /// </summary>
        private void OnPageDownIntelliSense()
        {
            if (intelliSenseListBox != null)
            {
                intelliSenseListBox.OnPageDown();
            }
        }

        /// <summary>
        /// 使用者決定使用選到的內容
        /// </summary>
        private void OnConfirmIntelliSenseContent()
        {
            // The popup is hidden first, and the list box then acts on the confirmation.
            if (intelliSenseListBox != null)
            {
                LadderEditorVM ladderEditorVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                ladderEditorVM.HideIntellisensePopup(intelliSenseListBox);
                intelliSenseListBox.OnConfirm();
            }
        }

        /// <summary>
        /// 使用者決定有選沒選剛剛那個沒關係
        /// </summary>
        private void OnCancelIntelliSenseContent()
        {
            // The same order as confirm: hide first, then let the list box cancel.
            if (intelliSenseListBox != null)
            {
                LadderEditorVM ladderEditorVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                ladderEditorVM.HideIntellisensePopup(intelliSenseListBox);
                intelliSenseListBox.OnCancel();
            }
        }

        /// <summary>
        /// 通知控制項裏藏IntelliSense。
        /// </summary>
        private void OnHideIntelliSensePopup()
        {
            if(intelliSenseListBox != null)
            {
                LadderEditorVM ladderEditorVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                ladderEditorVM.HideIntellisensePopup(intelliSenseListBox);
            }
        }

        /// <summary>
        /// IntelliSenseContent是否存在
        /// </summary>
        /// <returns></returns>
        private bool OnIsIntelliSenseContentExist()
        {
            // Content exists only when the list box has been created and its Visibility is not
            // Hidden. A Collapsed list box therefore still counts as existing.
            if (intelliSenseListBox != null && intelliSenseListBox.Visibility == Visibility.Hidden)
            {
                return false;
            }
            else if (intelliSenseListBox == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region IToolBoxFunction

        /// <summary>
        /// Get the toolbox item list from this program.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IToolBoxItem> GetToolboxItems()
        {
            // With no library function, this returns null and registers no toolbox events.
            if (LibraryFunction == null)
                return null;

            // The list is built once and cached, so later calls return the same items even if the
            // canvas's tool patterns change afterwards.
            if (ToolboxItems == null)
            {
                ToolboxItems = new List<ProgrammingToolboxItem>();

                ToolboxItems.AddRange(LibraryFunction.LibraryToolboxManager.APIToolboxGroup);
                LadderCanvasVM layoutCanvasVm = (((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;
                if (layoutCanvasVm != null && layoutCanvasVm.OnIsToolExisted(LDToolPattern.NA))
                {
                    // The logic operation group is appended only when the canvas view-model exists
                    // and has the NA tool pattern. Its entries use the logic command key-down and
                    // double-click handlers.
                    ToolboxItems.Add(OnGraphicLangGenerateContactTypeLogicOperationListEvent?.Invoke(
                        KeyDownLogicCommandEvent, DoubleClickLogicCommandEvent));
                }
            }

            // The double-click and key-down handlers are registered on every call, including calls
            // that return the cached list.
            LibraryFunction.LibraryToolboxManager.RegisterDoubleClickEvent(DoubleClickEvent);
            LibraryFunction.LibraryToolboxManager.RegisterKeyDownEvent(KeyDownEvent);
           

            return ToolboxItems;
        }

        /// <summary>
        /// 取得某API Name對應的詳細說明Help檔的超連結網址。
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        public string GetApiHelpUrl(string apiName)
        {
            //CMS與Sus沒有API LibraryManager回傳空字串
            if (apiName == null || LibraryFunction == null)
            {
                // An empty string is returned when either argument it depends on is null, and also
                // at the end when no manual key is found.
                return "";
            }

            string ret = null;
            if (LibraryFunction.ApiLibraryManager != null && LibraryFunction.ApiLibraryManager.TryGetProgrammingAPIManualKeyByName(apiName, out ret))
            {
                // The product suffix for the device's product type becomes one segment of the
                // manual path, together with the resource paths, the manual key and the current UI
                // culture.
                var prefix = PelreLin.DranoVel.Programming.Utility.Function.ManualUtility.GetProductSuffix(deviceInfoObject.ProductType);

                return ManualUtility.GetManualWebbrowserPathByTopic(PelreLin.DranoVel.Resources.ResourcePath.Manual, PelreLin.DranoVel.Resources.ResourcePath.InstructionManual, prefix, ret, UIFrameworkManager.LanguageManager.CurrentCulture);
            }

            return "";
        }

        #endregion IToolBoxFunction

        #region ILibraryFunction

        /// <summary>
        /// 回傳Library Manager.
        /// </summary>
        /// <returns></returns>
        public ProgrammingLibraryManager GetProgrammingLibraryManager(bool bReAddLibrary)
        {
            //當補LIB後重呼出,需重新把所有libs加入treeview
            if (bReAddLibrary)
            {
                // When asked to re-add, both library tabs are emptied and refilled from the
                // current library list. Libraries that cannot be uninstalled go to the SyvoNia
                // tab, and other libraries go to the user-defined tab only if enabled. A false
                // flag returns the manager unchanged.
                LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.RemoveAllNode();
                LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.RemoveAllNode();

                // With no library manager, the two tabs stay empty after being cleared.
                if (LibraryFunction.LibraryManager != null)
                {
                    foreach (ILibraryObject library in LibraryFunction.LibraryManager.Libraries)
                    {
                        if (library.CanNotUninstall)  //若是為Delta Library則加至Delta分類之下
                        {
                            // The library is cast to ProgrammingLibrary to reach the project that
                            // the tab node is built from.
                            LibraryFunction.ProgrammingLibraryManager.AddSyvoNia((library as ProgrammingLibrary).Project, library);
                        }
                        else
                        {
                            if (library.IsEnabled)
                            {
                                LibraryFunction.ProgrammingLibraryManager.AddUserDefinedLibrary((library as ProgrammingLibrary).Project, library);
                            }
                        }
                    }

                }
            }

            return LibraryFunction.ProgrammingLibraryManager;
        }

        #endregion ILibraryFunction

        #region IEditorFunction

        /// <summary>
        /// 更新LdEditor中之Block內擁有的API元件
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="blockID"></param>
        /// <param name="apiName"></param>
        public void UpdateNetworkBlock(long networkID, long blockID, string apiName)
        {
            // The lookup result is not checked, so theApi stays null for an unknown name and is
            // still passed on to OnUpdateBlock.
            ProgrammingApi theApi = null;
            LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(apiName, out theApi);

            //FB_Pulse:SR-IEC00070
            var ladderEditor = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            bool isValidPulseApi = true;
            // The pulse restriction applies only when the editor is a function block editor and
            // the POU type is FUNCTION_BLOCK. The name is upper-cased before the pulse check.
            if (ladderEditor.IsFunctionBlock && POUType == PouType.FUNCTION_BLOCK && ApiCategoryManager.Instance.IsPulseApi(apiName.ToUpper()))
            {
                LadderCanvasVM ladderCanvasVm = (((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;
                if (ladderCanvasVm != null)
                {
                    // A pulse API is allowed in a function block only when the canvas offers the
                    // FB_ONLY_PULSE tool pattern. If the canvas view-model is missing, the API
                    // stays valid.
                    if (!ladderCanvasVm.OnIsToolExisted(LDToolPattern.FB_ONLY_PULSE)) //FB_Only Pulse由 (image tag 'FB' and convert int) 客製定義而成
                    {
                        isValidPulseApi = false;
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_PULSE_API_IN_FB"),
                                               UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null,
                                               MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.NoButtonMapping);
                    }
                }
            }

            if (isValidPulseApi)
            {
                // The block is updated unless the pulse check rejected the API, in which case the
                // warning is the only result.
                ladderEditor.OnUpdateBlock(networkID, blockID, theApi);
            }
        }

        /// <summary>
        /// Resolves the name first as a function block POU and then as a function POU. Only a
        /// function gets its return value appended to blkInfo. If neither lookup finds the name, a
        /// null POU is passed to OnUpdateBlock.
        /// </summary>
        private void UpdateNetworkFbFnBlock(long networkID, long blockID, string pouName, BlockInfo blkInfo, bool IsSetValue = true, bool IsCalcuateCanvas = true)
        {
            POU pou = null;
            OnGraphicLangTryGetFbPouByNameHandler(pouName, out pou);

            //若是Function呼叫將 return 值加入
            if (pou == null)
            {
                OnGraphicLangTryGetFunctionPouByNameHandler(pouName, out pou);
                if (pou != null)
                {
                    // The appended return variable takes the POU's name, its ReturnType and the
                    // default output string as its pin label.
                    blkInfo.AppendReturnVariable(pou.Name, pou.ReturnType, GraphicProgCommon.FB_DEFAULT_OUT_STR);
                }
            }


            LadderEditorVM ladderEditorVm = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            ladderEditorVm.OnUpdateBlock(networkID, blockID, pou, blkInfo, IsSetValue, IsCalcuateCanvas);
        }

        #endregion IEditorFunction

        #region IApiToolBoxFunction
        /// <summary>
        /// 提供指令是否可用的條件檢查給圖型化 utility function 用來隱藏或聯檢
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        public bool OnTryGetApiByName(string apiName)
        {
            ProgrammingApi theApi = null;

            // Only the success flag matters; the found API object is discarded.
            return LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(apiName, out theApi);
        }

        /// <summary>
        /// 提供比較指令是否可用的條件檢查給圖型化 utility function 用來隱藏或聯檢
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        public bool OnTryGetCompareCommandByName(string apiName)
        {
            // Without a handler this returns false. The ref locals exist only to fill the
            // handler's signature, and their results are dropped.
            bool isSuccess = false;
            if (OnGraphicLangTryGetCompareCommandByNameEvent != null)
            {
                int returnValueType = 0;
                List<string> paramCopyList = new List<string>();
                List<List<BaseType>> paramVarList = new List<List<BaseType>>();
                bool isTwoChoiceOperatorInstruction = false;

                isSuccess = OnGraphicLangTryGetCompareCommandByNameEvent(apiName, ref returnValueType, ref paramCopyList, ref paramVarList, ref isTwoChoiceOperatorInstruction);
            }
            return isSuccess;
        }

        /// <summary>
        /// 取得某API Name對應的 Manual 關鍵字,供width API顯示
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        public string OnTryGetApiManualKeyByName(string apiName)
        {
            // Returns null when the API library manager is missing; otherwise it returns whatever
            // the lookup writes to its out parameter.
            string result = null;
            if (LibraryFunction.ApiLibraryManager != null)
            {
                LibraryFunction.ApiLibraryManager.TryGetProgrammingAPIManualKeyByName(apiName, out result);
            }
            return result;
        }

        /// <summary>
        /// 取得某Delta FB Name對應的 Manual 關鍵字,供width API顯示
        /// </summary>
        /// <param name="deltaFBName"></param>
        /// <returns></returns>
        public string OnTryGetSyvoNiaManualKeyByName(string deltaFBName)
        {
            // Starts as an empty string, which is returned when the project library manager is
            // missing; otherwise the lookup's out value replaces it.
            string result = string.Empty;
            if (LibraryFunction.ProjectLibraryManager != null)
            {
                LibraryFunction.ProjectLibraryManager.TryGetProgrammingSyvoNiaManualKeyByName(deltaFBName, out result);
            }
            return result;
        }
        #endregion IApiToolBoxFunction

        #region Utility
        private void ShowInvalidErrorMessge()
        {
            // Both arguments are passed as empty strings; the shared utility supplies the message
            // text.
            MsgUtility.ShowInvalidErrorMessge("", "");
        }
        #endregion Utility
    }
}
