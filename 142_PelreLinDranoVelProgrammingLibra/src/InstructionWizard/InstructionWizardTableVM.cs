/*
 * Holds the API entry picked in an instruction wizard table and keeps the view state in step with
 * it. Whenever ApiInfo changes, the view model recomputes which UI sections are visible, passes
 * the new entry to subscribers, re-raises IsValid and writes a fresh HTML help page for the web
 * control to show. The constructor reads the device flags once from the InstructionWizardManager,
 * and these drive the visibility rules. The same manager supplies pin validation and, through its
 * ApiLibraryManager, the manual topic that the help command opens.
 */
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Core.Native;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.View;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    public class InstructionWizardTableVM : NotifyPropertyChangedModel
    {
        public event Action<ApiInfo> ApiInfoChanged;
        public event Action FbInstanceBaseTypesChanged;


        /// <summary>
        /// Set once in the constructor, which dereferences it; later reads use ?. so a missing
        /// manager makes pin checks and manual lookups fall through rather than throw.
        /// </summary>
        private InstructionWizardManager instructionWizardManager;

        #region Command

        #region Single Command Parameter

        private ICommand helpCmd;

        #endregion

        public ICommand HelpCmd
        {
            // Created lazily on first read and cached, so every binding gets the same command
            // instance.
            get { return helpCmd ?? (helpCmd = DelegateCommandFactory.Create(InvokeHelp, true)); }
        }

        #endregion

        #region Properties

        public string ProductType { get; private set; }
        public string ProductSeries { get; private set; }

        /// <summary>
        /// Setting this raises no change notification; callers must call RaiseIsValidApiInfoEvent
        /// afterwards so that bindings to IsValid are refreshed.
        /// </summary>
        public bool IsValidFbInstanceComboBoxEdit { get; set; } = true;

        public bool IsVfdSeries
        {
            get { return GetProperty(() => IsVfdSeries); }
            set { SetProperty(() => IsVfdSeries, value); }
        }

        public bool IsASSeries
        {
            get { return GetProperty(() => IsASSeries); }
            set { SetProperty(() => IsASSeries, value); }
        }

        public ApiInfo ApiInfo
        {
            get { return GetProperty(() => this.ApiInfo); }
            set { SetProperty(() => this.ApiInfo, value, OnApiInfoChanged); }
        }

        /// <summary>
        /// Visibility is updated before IsValid is raised because IsValidApiInfo reads
        /// CanShowFbInstance, which UpdateVisibleStatus sets from the new entry.
        /// </summary>
        private void OnApiInfoChanged()
        {
            UpdateVisibleStatus();
            if (this.ApiInfoChanged != null)
            {
                this.ApiInfoChanged(this.ApiInfo);
            }
            
            RaiseIsValidApiInfoEvent();
            UpdateMarkdownHelp();
        }

        /// <summary>
        /// Computed on every read and never stored, so bindings see a new value only when
        /// RaiseIsValidApiInfoEvent fires.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.IsValidApiInfo();
            }
        }

        public bool CanShowApiNumber
        {
            get { return GetProperty(() => CanShowApiNumber); }
            set { SetProperty(() => CanShowApiNumber, value); }
        }


        public bool CanShowSupportType
        {
            get { return GetProperty(() => CanShowSupportType); }
            set { SetProperty(() => CanShowSupportType, value); }
        }

        public bool CanShowHelpWebView
        {
            get { return GetProperty(() => CanShowHelpWebView); }
            set { SetProperty(() => CanShowHelpWebView, value); }
        }

        public bool CanShowNibble
        {
            get { return GetProperty(() => CanShowNibble); }
            set { SetProperty(() => CanShowNibble, value); }
        }

        public bool CanShowVariableTypeAndClass
        {
            get { return GetProperty(() => CanShowVariableTypeAndClass); }
            set { SetProperty(() => CanShowVariableTypeAndClass, value); }
        }

        public bool CanShowFbInstance
        {
            get { return GetProperty(() => CanShowFbInstance); }
            set { SetProperty(() => CanShowFbInstance, value); }
        }

        public ISearchLogic<ICompletionData> PinInfoSearchLogic
        {
            get { return GetProperty(() => PinInfoSearchLogic); }
            set { SetProperty(() => PinInfoSearchLogic, value); }
        }

        public ISearchLogic<ICompletionData> FbInstanceSearchLogic
        {
            get { return GetProperty(() => FbInstanceSearchLogic); }
            set { SetProperty(() => FbInstanceSearchLogic, value); }
        }

        public IEnumerable<BaseType> FbInstanceBaseTypes
        {
            get { return GetProperty(() => FbInstanceBaseTypes); }
            set { SetProperty(() => FbInstanceBaseTypes, value, OnFbInstanceBaseTypesChanged); }
        }

        /// <summary>
        /// Builds one row per pin, with blank address and initial value, renders the page through
        /// MarkdownUtil, clears old pages, writes the new one and points the browser at it; with no
        /// entry selected it leaves the previous page in place.
        /// </summary>
        private void UpdateMarkdownHelp()
        {
            if (this.ApiInfo == null)
            {
                return;
            }
            ObservableCollection<MarkdownUtil.MarkdownVarItem> list = new ObservableCollection<MarkdownUtil.MarkdownVarItem>();
            foreach (PinInfo Item in this.ApiInfo.PinInfos)
            {
                MarkdownUtil.MarkdownVarItem ItemTemp = new MarkdownUtil.MarkdownVarItem
                {
                    strName = Item.Name,
                    strComment = Item.Comment,
                    strAddr = "",
                    strInit = ""
                };
                list.Add(ItemTemp);
            }

            string strParameter = UIFrameworkManager.LanguageManager.GetString("PRG_APIEditor_Parameter");
            string strParameterDescription = UIFrameworkManager.LanguageManager.GetString("PRG_APIEditor_ParameterDescription");

            string strDstHtml = MarkdownUtil.MarkdownGetLibItemApiWizard(MarkdownUtil.PouType.FUNCTION, this.ApiInfo.Name, "", this.ApiInfo.Comment, list, strParameter, strParameterDescription);
            if (this.ApiInfo.LibFilePath != null)
            {
                // Removes every .html file in the library folder, not only this API's page, so
                // pages written earlier for other entries are gone.
                deleteAllHtmlFile(this.ApiInfo.LibFilePath);
            }
            if (getHelpPath() != "")
            {
                System.IO.File.WriteAllText(getHelpPath(), strDstHtml, System.Text.Encoding.Default);
            }
            WebBrowserViewModel.TheURL = getHelpPath();
        }

        /// <summary>
        /// Uses the library folder, or the temp folder when the entry has no library path, creates
        /// it if missing, and builds a file name from the API name with each invalid file-name
        /// character replaced by '_'. For example, "MOV:X" becomes "MOV_X.html".
        /// </summary>
        private string getHelpPath()
        {
            string strDstPath = this.ApiInfo.LibFilePath;
            if (strDstPath == null)
            {
                strDstPath = System.IO.Path.GetTempPath();
                // GetTempPath ends with a directory separator; trimming it keeps the "\\" join
                // below from producing a doubled separator.
                strDstPath = strDstPath.Substring(0, strDstPath.Length - 1);
            }
            if (!System.IO.Directory.Exists(strDstPath))
            {
                PelreLin.DranoVel.IO.Directory.CreateDirectory(strDstPath);
            }
            string strFileName = this.ApiInfo.Name;
            char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
            foreach (char item in invalidFileNameChars)
            {
                strFileName = strFileName.Replace(item.ToString(), "_");
            }
            return strDstPath + "\\" + strFileName + ".html";
        }

        /// <summary>
        /// An empty folder string or a folder that does not exist leaves the disk untouched.
        /// </summary>
        private void deleteAllHtmlFile(string strFolder)
        {
            if (strFolder == "")
            {
                return;
            }
            if (System.IO.Directory.Exists(strFolder))
            {
                foreach (string file in System.IO.Directory.GetFiles(strFolder, "*.html"))
                {
                    System.IO.File.Delete(file);
                }
            }
        }

        private WebControlViewModel m_webBrowserViewModel = new WebControlViewModel();
        public WebControlViewModel WebBrowserViewModel
        {
            get
            {
                return m_webBrowserViewModel;
            }
            set
            {
                // Only a different instance is stored; assigning the same reference again changes
                // nothing and raises no notification.
                if (!object.ReferenceEquals(m_webBrowserViewModel, value))
                {
                    m_webBrowserViewModel = value;
                    this.SetProperty(() => this.WebBrowserViewModel, value);
                }
            }
        }

        private void OnFbInstanceBaseTypesChanged()
        {
            FbInstanceBaseTypesChanged?.Invoke();
        }
        #endregion


        /// <summary>
        /// Copies product type and series from the manager, then derives the VFD flag and the
        /// AS-platform flag, which UpdateVisibleStatus later reads.
        /// </summary>
        public InstructionWizardTableVM(InstructionWizardManager instructionWizardManager)
        {
            this.instructionWizardManager = instructionWizardManager;

            this.ProductType = instructionWizardManager.ProductType;
            this.ProductSeries = instructionWizardManager.ProductSeries;
            var info = instructionWizardManager.DeviceInfoObject;
            var platform = DeviceOption.GetFwPlatform(info.ProductType, info.ProductSeries);
            IsVfdSeries = instructionWizardManager.IsVfdSeries;
            // The AS platform (E_AS, which also takes every series GetFwPlatform does not know) hides the help view
            // for API entries.
            IsASSeries = platform == DeviceOption.E_FW_PLATFORM.E_AS;

            // Every section starts hidden until an ApiInfo is assigned; CanShowFbInstance keeps
            // its default.
            CanShowApiNumber = false;
            CanShowSupportType = false;
            CanShowHelpWebView = false;
            CanShowNibble = false;
            CanShowVariableTypeAndClass = false;
            // Replaces the instance made by the field initializer; because the reference differs,
            // the setter stores it and raises a change.
            WebBrowserViewModel = new WebControlViewModel();
        }

        public void RaiseIsValidApiInfoEvent()
        {
            RaisePropertyChanged("IsValid");
        }

        #region Invoke

        public void InvokeHelp()
        {
            string manualKey;
            var productSuffix = ManualUtility.GetProductSuffix(ProductType);
            // Nothing opens when no entry is selected or the library has no manual key for its
            // name.
            if (ApiInfo != null && this.TryGetApiManualKeyByName(ApiInfo.Name, out manualKey))
            {
                ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual,
                    productSuffix, manualKey, UIFrameworkManager.LanguageManager.CurrentCulture,
                    true);
            }
        }

        /// <summary>
        /// Returns false with an empty key when either the manager or its ApiLibraryManager is
        /// absent.
        /// </summary>
        private bool TryGetApiManualKeyByName(string apiName, out string manualKey)
        {
            manualKey = string.Empty;
            ApiLibraryManager apiLibraryManager = instructionWizardManager?.ApiLibraryManager;
            if (apiLibraryManager != null)
            {
                return apiLibraryManager.TryGetProgrammingAPIManualKeyByName(apiName, out manualKey);
            }

            return false;
        }

        #endregion

        /// <summary>
        /// An entry is invalid when the FB-instance box is shown but marked invalid; API entries
        /// also need every pin to pass the manager's check; FB, FC and Library entries are
        /// otherwise valid; null or other scopes are invalid.
        /// </summary>
        public bool IsValidApiInfo()
        {
            if (this.ApiInfo != null)
            {
                if (CanShowFbInstance && !IsValidFbInstanceComboBoxEdit)
                {
                    return false;
                }
                else if (this.ApiInfo.SearchScope == SearchScope.API)
                {
                    // The comparison with false means a null manager gives null, so the pin counts
                    // as valid. For example, with three pins where the manager rejects one, Any
                    // returns true and the entry is invalid.
                    return !this.ApiInfo.PinInfos.Any(
                        x => instructionWizardManager?.IsValidPinInfo(this.ApiInfo.SearchScope, x) == false);
                }
                else if (this.ApiInfo.SearchScope == SearchScope.FB || this.ApiInfo.SearchScope == SearchScope.FC || this.ApiInfo.SearchScope == SearchScope.Library)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the entry's scope and the device flags to the section flags; for scopes other than
        /// API, FB, FC and Library, only CanShowFbInstance is updated and the other flags keep
        /// their previous values.
        /// </summary>
        public void UpdateVisibleStatus()
        {
            if (this.ApiInfo == null)
            {
                this.CanShowApiNumber = this.CanShowSupportType = this.CanShowHelpWebView = this.CanShowNibble = false;
                this.CanShowVariableTypeAndClass = false;
                this.CanShowFbInstance = false;
                return;
            }
            else if (this.ApiInfo.SearchScope == SearchScope.API)
            {
                this.CanShowApiNumber = true;
                // VFD devices show nibble and support type but hide variable type and class; other
                // devices get the reverse.
                this.CanShowNibble = this.CanShowSupportType = this.IsVfdSeries;
                this.CanShowVariableTypeAndClass = !this.IsVfdSeries;
                // The help view is hidden for API entries on the AS platform.
                this.CanShowHelpWebView = !this.IsASSeries;
            }
            else if (this.ApiInfo.SearchScope == SearchScope.FB || this.ApiInfo.SearchScope == SearchScope.FC || this.ApiInfo.SearchScope == SearchScope.Library)
            {
                this.CanShowApiNumber = this.CanShowSupportType = this.CanShowNibble = false;
                this.CanShowVariableTypeAndClass = true;
                this.CanShowHelpWebView = true;
            }
            // Applied for every non-null entry, whatever its scope.
            this.CanShowFbInstance = this.ApiInfo.CanShowFbInstance;
        }
    }
}
