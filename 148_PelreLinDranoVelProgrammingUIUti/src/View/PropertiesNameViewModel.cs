/*
 * Backs a properties dialog that edits a POU's name, comment and object-oriented attributes, and
 * picks the task that runs a program. The constructors look the name up first as a program POU and
 * then as a function POU; for a program they also find the task whose instances include that name.
 * Name is validated through IDataErrorInfo: the indexer runs Check only for "Name". Check applies
 * its identifier, length, keyword and duplicate rules only when the name differs, ignoring case,
 * from the original held in checkName. The CanShow* properties are computed from IsSupportOOP and
 * the POU type, and most user edits invoke FlagPropChangedAction with true.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Threading.Tasks;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Motion.Project;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// Check and CheckIsValidNameWithOtherRule are virtual and most fields are protected, so a
    /// subclass can change the validation rules and reuse the stored project state.
    /// </summary>
    public class PropertiesNameViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region 欄位
        protected PelreLin.DranoVel.Programming.Project.ProgrammingProject programmingProject;
        /// <summary>
        /// Set only by the constructor that takes a MotionProject; otherwise it stays null, and the
        /// duplicate-name check then skips the motion project.
        /// </summary>
        protected PelreLin.DranoVel.Motion.Project.MotionProject motionProject;
        protected KeyWordManager keyWordManager;
        protected bool canShowReturnType;
        protected ObservableCollection<AccessSpecifier> accessSpecifierSupportList;
        protected POU pou;
        protected bool isSupportOOP;
        protected AccessSpecifier accessSpecifier;
        private bool isFunction;
        private bool isProgram;
        private bool isAbstract;
        private bool isFinal;
        private bool useExtends;
        private bool useImplements;
        protected UnassignedPOU unassignedPOU;
        protected PouInstance pouInstance;
        /// <summary>
        /// The task that held the program's instance when the dialog opened. SelectedTask searches
        /// this task, not the newly chosen one, for the existing PouInstance.
        /// </summary>
        protected IecTask oldTask;
        protected IecTask selectedTask;
        /// <summary>
        /// Holds a width in WPF GridLength text form. The constructor taking a help path sets it to
        /// "*" when a path is given and to "0" when it is not.
        /// </summary>
        protected string supportWebPreviewWidth = "0";
        protected string name = string.Empty;
        protected string comment = string.Empty;
        /// <summary>
        /// The name at construction. Check compares the current name against it, so an unchanged
        /// name is never reported as invalid.
        /// </summary>
        protected string checkName = string.Empty;
        protected bool isEnabled = true;
        protected bool isStandardProject = true;
        private string extends = string.Empty;
        private string implements = string.Empty;
        /// <summary>
        /// The last result of the IDataErrorInfo indexer; it is empty when the last queried column
        /// had no error or passed.
        /// </summary>
        protected string error = string.Empty;
        #endregion
        #region Constructor
        /// <summary>
        /// If name is a program POU, isProgram becomes true and both oldTask and selectedTask point
        /// to the first task holding an instance with that name, or to null if no task does. The
        /// function lookup runs only after the program lookup fails. If neither lookup succeeds,
        /// isProgram and isFunction both stay false.
        /// </summary>
        public PropertiesNameViewModel(string name, string comment, string helpPath, bool isEnableRename, PelreLin.DranoVel.Programming.Project.ProgrammingProject programmingProject, KeyWordManager keyWordManager)
        {
            this.name = name;

            this.checkName = name;
            this.comment = comment;
            this.HelpPath = helpPath;
            this.isEnabled = isEnableRename;
            this.programmingProject = programmingProject;
            this.keyWordManager = keyWordManager;
            if (programmingProject.PouManager.TryGetProgramPouByName(name, out this.pou))
            {
                this.isProgram = true;
                this.selectedTask = this.oldTask = programmingProject.TaskManager.TaskList.FirstOrDefault(t => t.POUInstances.Any(p => p.Name.Equals(this.name)));
            }
            else if (programmingProject.PouManager.TryGetFuncPouByName(name, out this.pou))
            {
                this.isFunction = true;
            }

            // A null helpPath also differs from "", so it selects "*" here as well.
            if (helpPath != "")
            {
                this.SupportWebPreviewWidth = "*";
            }
            else
            {
                this.SupportWebPreviewWidth = "0";
            }
        }

        public PropertiesNameViewModel(string name,
                                      string comment,
                                      string helpPath,
                                      bool isEnableRename,
                                      PelreLin.DranoVel.Programming.Project.ProgrammingProject programmingProject,
                                      KeyWordManager keyWordManager,
                                      TaskFileReader taskFileReader) : this(name, comment, helpPath, isEnableRename, programmingProject, keyWordManager)
        {
            // The task is not awaited, so the constructor can return while the culture check is
            // still running, and any reload of the task XML can happen afterwards.
            TryReloadTasks(taskFileReader);
        }

        /// <summary>
        /// This variant also keeps a MotionProject, so duplicate-name checks cover it too. It
        /// assigns selectedTask but not oldTask, and it leaves the preview width at the field
        /// default "0".
        /// </summary>
        public PropertiesNameViewModel(string name, 
                                        string comment, 
                                        string helpPath, 
                                        bool isEnableRename, 
                                        PelreLin.DranoVel.Programming.Project.ProgrammingProject programmingProject,
                                        PelreLin.DranoVel.Motion.Project.MotionProject motionProject,
                                        KeyWordManager keyWordManager)
        {
            this.name = name;

            this.checkName = name;
            this.comment = comment;
            this.HelpPath = helpPath;
            this.isEnabled = isEnableRename;
            this.programmingProject = programmingProject;
            this.motionProject = motionProject;
            this.keyWordManager = keyWordManager;
            if (programmingProject.PouManager.TryGetProgramPouByName(name, out this.pou))
            {
                this.isProgram = true;
                this.selectedTask = programmingProject.TaskManager.TaskList.FirstOrDefault(t => t.POUInstances.Any(p => p.Name.Equals(this.name)));
            }
            else if (programmingProject.PouManager.TryGetFuncPouByName(name, out this.pou))
            {
                this.isFunction = true;
            }
        }

        #endregion
        #region 支援設備
        /// <summary>
        /// 目前支援裝置
        /// </summary>
        public DeviceInfoObject DeviceInfoObject { set; get; }
        #endregion
        #region 說明網址
        public string HelpPath { set; get; }
        #endregion
        #region 名稱
        /// <summary>
        /// 取得或設定名稱
        /// </summary>
        public string Name
        {
            get { return this.name; }
            // FlagPropChangedAction is invoked on every assignment, even when SetProperty finds
            // the value unchanged.
            set
            {
                this.SetProperty(ref this.name, value, () => this.Name);
                this.FlagPropChangedAction?.Invoke(true);
            }
        }
        #endregion
        #region 說明
        public string SupportWebPreviewWidth
        {
            get { return this.supportWebPreviewWidth; }
            set
            {
                    this.SetProperty(ref this.supportWebPreviewWidth, value, () => this.SupportWebPreviewWidth);

            }
        }
        /// <summary>
        /// 名稱驗證用
        /// </summary>
        public string CheckName
        {
            get { return this.checkName; }
            set
            {
                this.SetProperty(ref this.checkName, value, "CheckName");
                
            }
        }
        /// <summary>
        /// 取得或設定comment
        /// </summary>
        public string Comment
        {
            get { return this.comment; }
            set
            {
                this.SetProperty(ref this.comment, value, () => this.Comment);
                FlagPropChangedAction?.Invoke(true);
            }
        }


        /// <summary>
        /// 取得或設定能否設定
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.SetProperty(ref this.isEnabled, value, () => this.IsEnabled); }
        }
        #endregion
        #region 能否顯示回傳類型
        /// <summary>
        /// 能否顯示回傳類型
        /// </summary>
        public bool CanShowReturnType
        {
            get
            {
                return this.canShowReturnType;
            }
            set
            {
                if (this.canShowReturnType != value)
                {
                    this.canShowReturnType = value;
                    this.RaisePropertyChanged(() => this.CanShowReturnType);
                }
            }
        }
        #endregion
        #region 是否為標準專案
        /// <summary>
        /// 判斷是否為標準專案
        /// </summary>
        public bool IsStandardProject
        {
            get
            {
                return this.isStandardProject;
            }
            set
            {
                if (this.isStandardProject != value)
                {
                    this.isStandardProject = value;
                    this.RaisePropertyChanged(() => this.CanShowAccessSpecifier);
                }
            }
        }
        #endregion
        #region 是否支援OOP
        /// <summary>
        /// 取得或設定是否支援OOP
        /// </summary>
        public bool IsSupportOOP
        {
            get
            {
                return this.isSupportOOP;
            }

            set
            {
                // All five CanShow* properties read IsSupportOOP, so each is re-raised when it
                // changes.
                if (this.isSupportOOP != value)
                {
                    this.isSupportOOP = value;
                    this.RaisePropertyChanged("CanShowAccessSpecifier");
                    this.RaisePropertyChanged("CanShowExtends");
                    this.RaisePropertyChanged("CanShowImplements");
                    this.RaisePropertyChanged("CanShowFinal");
                    this.RaisePropertyChanged("CanShowAbstract");
                }
            }
        }
        #endregion
        #region 支援的AccessSpecifierList
        /// <summary>
        /// 取得或設定支援的AccessSpecifierList
        /// </summary>
        public ObservableCollection<AccessSpecifier> AccessSpecifierSupportList
        {
            get
            {
                return this.accessSpecifierSupportList;
            }

            set
            {
                // CanShowAccessSpecifier depends on the list being non-empty, so it is re-raised
                // along with the list. Adding items to the same collection instance does not pass
                // through this setter.
                if (this.accessSpecifierSupportList != value)
                {
                    this.accessSpecifierSupportList = value;
                    this.RaisePropertyChanged(() => this.CanShowAccessSpecifier);
                    this.RaisePropertyChanged(() => this.AccessSpecifierSupportList);
                }
            }
        }
        #endregion
        #region AccessSpecifier
        /// <summary>
        /// 取得或設定AccessSpecifier
        /// </summary>
        public AccessSpecifier AccessSpecifier
        {
            get
            {
                return this.accessSpecifier;
            }

            set
            {
                // Only a real change raises the notification and invokes the modified-flag action.
                if (this.accessSpecifier != value)
                {
                    this.accessSpecifier = value;
                    this.RaisePropertyChanged("AccessSpecifier");
                    this.FlagPropChangedAction?.Invoke(true);
                }
            }
        }
        #endregion
        #region 能否顯示AccessSpecifier
        /// <summary>
        /// 取得能否顯示AccessSpecifier(在IsSupportOOP為true的情況下，AccessSpecifierSupportList有數值才會顯示)
        /// </summary>
        public bool CanShowAccessSpecifier
        {
            get
            {
                // For example, OOP on with a two-item list gives true, and OOP on with a null or
                // empty list gives false. OOP off gives false whatever the list holds.
                if (this.IsSupportOOP == false)
                {
                    return false;
                }

                var supportList = this.AccessSpecifierSupportList;

                return supportList != null && supportList.Any();

            }
        }
        #endregion
        #region 能否顯示Extends
        /// <summary>
        /// 取得能否顯示Extends
        /// </summary>
        public bool CanShowExtends
        {
            get
            {
                // With no POU, the null-conditional comparisons evaluate to false, so Extends is
                // shown only for function blocks and classes.
                return this.IsSupportOOP && (pou?.PouType == PouType.FUNCTION_BLOCK || pou?.PouType == PouType.CLASS);
            }
        }
        #endregion
        #region 能否顯示Implements
        /// <summary>
        /// 取得能否顯示Implements
        /// </summary>
        public bool CanShowImplements
        {
            get
            {
                return this.IsSupportOOP && pou?.PouType == PouType.FUNCTION_BLOCK;
            }
        }
        #endregion
        #region 能否顯示Final
        /// <summary>
        /// 取得能否顯示Final
        /// </summary>
        public bool CanShowFinal
        {
            get
            {
                return this.IsSupportOOP && pou?.PouType == PouType.FUNCTION_BLOCK;
            }
        }
        #endregion
        #region 能否顯示Abstract
        /// <summary>
        /// 取得能否顯示Abstract
        /// </summary>
        public bool CanShowAbstract
        {
            get
            {
                // This is also true when the POU's MethodOwner is a function block. A null POU or
                // a null owner yields false.
                return this.IsSupportOOP && (pou?.PouType == PouType.FUNCTION_BLOCK || pou?.MethodOwner?.PouType == PouType.FUNCTION_BLOCK);
            }
        }
        #endregion
        #region IsAbstract
        /// <summary>
        /// 取得或設定IsAbstract
        /// </summary>
        public bool IsAbstract
        {
            get
            {
                return this.isAbstract;
            }

            set
            {
                // Unlike Name and AccessSpecifier, this setter and the Final, Extends and
                // Implements setters notify and invoke FlagPropChangedAction even when the value
                // is unchanged.
                this.isAbstract = value;
                this.RaisePropertyChanged("IsAbstract");
                this.FlagPropChangedAction?.Invoke(true);
            }
        }
        #endregion
        #region IsFinal
        /// <summary>
        /// 取得或設定IsFinal
        /// </summary>
        public bool IsFinal
        {
            get
            {
                return this.isFinal;
            }

            set
            {
                this.isFinal = value;
                this.RaisePropertyChanged("IsFinal");
                this.FlagPropChangedAction?.Invoke(true);
            }
        }
        #endregion
        #region 設定而或非使用Extends
        /// <summary>
        /// 設定而或非使用Extends
        /// </summary>
        public bool UseExtends
        {
            get
            {
                return this.useExtends;
            }

            set
            {
                this.useExtends = value;
                this.RaisePropertyChanged("UseExtends");
                this.FlagPropChangedAction?.Invoke(true);
            }
        }
        #endregion
        #region 設定而或非使用Implements
        /// <summary>
        /// 設定而或非使用Implements
        /// </summary>
        public bool UseImplements
        {
            get
            {
                return this.useImplements;
            }

            set
            {
                this.useImplements = value;
                this.RaisePropertyChanged("UseImplements");
                this.FlagPropChangedAction?.Invoke(true);
            }
        }
        #endregion
        #region Extends
        /// <summary>
        /// 取得或設定Extends
        /// </summary>
        public string Extends
        {
            get
            {
                return this.extends;
            }

            set
            {
                // Extends and Implements are plain strings here; this class applies no name rules
                // to them.
                this.extends = value;
                this.RaisePropertyChanged("Extends");
                this.FlagPropChangedAction?.Invoke(true);
            }
        }
        #endregion
        #region Implements
        /// <summary>
        /// 取得或設定Implements
        /// </summary>
        public string Implements
        {
            get
            {
                return this.implements;
            }

            set
            {
                this.implements = value;
                this.RaisePropertyChanged("Implements");
                this.FlagPropChangedAction?.Invoke(true);
            }
        }
        #endregion
        #region POU
        /// <summary>
        /// 取得或設定POU
        /// </summary>
        public POU POU
        {
            get
            {
                return this.pou;
            }

            set
            {
                // Loads the editable attributes from the newly assigned POU. UseExtends and
                // UseImplements go through their setters, which raise their notifications and
                // invoke FlagPropChangedAction once each. The access specifier, extends,
                // implements, final and abstract values are written straight to fields without
                // per-property notifications. The CanShow* flags are re-raised because they depend
                // on the POU type.
                if (this.pou != value)
                {
                    this.pou = value;
                    this.accessSpecifier = this.pou.AccessSpecifier;
                    this.UseExtends = this.pou.UseExtends;
                    this.UseImplements = this.pou.UseImplements;
                    this.extends = this.pou.Extends;
                    this.implements = this.pou.Implements;
                    this.isFinal = this.pou.IsFinal;
                    this.isAbstract = this.pou.IsAbstract;
                    this.RaisePropertyChanged("CanShowAccessSpecifier");
                    this.RaisePropertyChanged("CanShowExtends");
                    this.RaisePropertyChanged("CanShowImplements");
                    this.RaisePropertyChanged("CanShowFinal");
                    this.RaisePropertyChanged("CanShowAbstract");
                }
            }
        }
        #endregion
        #region 是否為Function
        /// <summary>
        /// 取得是否為Function
        /// </summary>
        public bool IsFunction
        {
            get
            {
                return this.isFunction;
            }
        }
        #endregion
        #region 是否為Program
        /// <summary>
        /// 取得是否為Program
        /// </summary>
        public bool IsProgram
        {
            get
            {
                return this.isProgram;
            }
        }
        #endregion
        #region 任務列表
        /// <summary>
        /// 取得任務列表
        /// </summary>
        public ObservableCollection<IecTask> CorrespondTaskList
        {
            get
            {
                // On the E_DVP platform, the list comes from GetAsSortedTask; otherwise the task
                // manager's own TaskList is returned. When DeviceInfoObject is missing, nulls are
                // passed to GetFwPlatform.
                if (DeviceOption.GetFwPlatform(DeviceInfoObject?.ProductType, DeviceInfoObject?.ProductSeries) == DeviceOption.E_FW_PLATFORM.E_DVP)
                {
                    return LanguageEditorUtility.GetAsSortedTask(this.programmingProject.TaskManager.TaskList);
                }

                return this.programmingProject.TaskManager.TaskList;
            }
        }
        #endregion
        #region 未被分派的Pou
        /// <summary>
        /// 取得未被分派的Pou
        /// </summary>
        public UnassignedPOU UnassignedPOU
        {
            get
            {
                return this.unassignedPOU;
            }
        }
        #endregion
        #region PouInstance
        /// <summary>
        /// 取得PouInstance
        /// </summary>
        public PouInstance PouInstance
        {
            get
            {
                return this.pouInstance;
            }
        }
        #endregion
        #region 舊的任務
        /// <summary>
        /// 取得或設定OldTask
        /// </summary>
        public IecTask OldTask
        {
            get
            {
                return this.oldTask;
            }

            set
            {
                this.oldTask = value;
            }
        }
        #endregion
        #region SelectedTask
        /// <summary>
        /// 取得或設定SelectedTask
        /// </summary>
        public IecTask SelectedTask
        {
            get
            {
                return this.selectedTask;
            }

            set
            {
                // Null and same-task assignments are ignored. Before switching, the program's
                // current instance is looked up by name in oldTask. If there is none, including
                // when oldTask is null, the matching entry in the task manager's UnassignedPOUList
                // is looked up instead. Both results are exposed through PouInstance and
                // UnassignedPOU, and oldTask itself is not changed.
                if (this.selectedTask != value && value != null)
                {
                    this.pouInstance = this.oldTask?.POUInstances?.FirstOrDefault(p => p.Name.Equals(this.name));

                    if (this.pouInstance == null)
                    {
                        this.unassignedPOU = this.programmingProject?.TaskManager?.UnassignedPOUList?.FirstOrDefault(p => p.POUBase.Name.Equals(this.name));
                    }
                    this.selectedTask = value;
                    this.FlagPropChangedAction?.Invoke(true);
                }
            }
        }
        #endregion
        #region  Flag PropChanged Action
        /// <summary>
        /// 旗標PorpChanged的Action
        /// </summary>
        public Action<bool> FlagPropChangedAction { get; set; }
        #endregion
        #region 檢查
        /// <summary>
        /// 檢查是否可用
        /// </summary>
        protected virtual string Check()
        {
            // Returns a localized error message, or CheckResult.Pass as text. For example, if the
            // original name is "Main", editing it to "MAIN" passes without any checks, while
            // "Main2" goes through each rule in turn and the first failure decides the message.
            if (!this.checkName.EqualsIgnoreCase(this.name))
            {
                // Empty, malformed, over-length and reserved-keyword names all get the same
                // "invalid" message, and only the duplicate rule yields a different one. Because
                // the empty check comes first, the later checks never see an empty name.
                if (string.IsNullOrEmpty(this.name))
                {
                    return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
                }

                if (!IdentifierPattern.IsValidMultiLangIdentifier(this.name))
                {
                    return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
                }

                if (!IdentifierPattern.IsLengthUnderLimit(this.name))
                {
                    return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
                }

                if (!this.keyWordManager.IsValidObjectName(this.name))
                {
                    return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
                }

                if (!this.CheckIsValidNameWithOtherRule(this.name))
                {
                    return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
                }

                return CheckResult.Pass.ToString();
            }

            return CheckResult.Pass.ToString();
        }
        #endregion
        #region 檢查名稱是否正確(其他規則)
        /// <summary>
        /// 檢查名稱是否正確(其他規則)
        /// </summary>
        /// <param name="name">名稱</param>
        /// <returns>檢查結果</returns>
        protected virtual bool CheckIsValidNameWithOtherRule(string name)
        {
            // Starts as true, so when neither project is present the name counts as usable. The
            // motion project is consulted only if the programming project found no duplicate. Both
            // checks use the current name field.
            var result = true;
            if (this.programmingProject != null)
            {
                result = !this.programmingProject.CheckIsObjectNameDuplicated(this.name);
            }

            if (result && this.motionProject != null)
            {
                result = !this.motionProject.CheckIsObjectNameDuplicated(this.name);
            }
            return result;
        }
        #endregion
        #region 嘗試重新載入工作
        /// <summary>
        /// 嘗試重新載入工作
        /// </summary>
        /// <param name="taskFileReader">任務檔</param>
        private async Task TryReloadTasks(TaskFileReader taskFileReader)
        {
            // The task XML is reloaded for the current UI culture only when the reader reports
            // that the loaded tasks do not match that culture.
            if (!await taskFileReader.CheckTaskCultureSynced(this.programmingProject.TaskManager, UIFrameworkManager.LanguageManager.CurrentCulture))
            {
                taskFileReader.ReloadTaskXMLByCulture(this.programmingProject.TaskManager, UIFrameworkManager.LanguageManager.CurrentCulture);
            }
        }
        #endregion
        #region IDataErrorInfo
        #region Error
        /// <summary>
        /// 取得錯誤
        /// </summary>
        public string Error
        {
            get { return this.error; }
        }
        #endregion
        #region IsValid
        /// <summary>
        /// 取得是否可用
        /// </summary>
        public bool IsValid
        {
            // Runs the full Check, including the duplicate searches, on every read; no result is
            // cached.
            get { return this.Check() == CheckResult.Pass.ToString(); }
        }
        #endregion
        #region IDataErrorInfo this
        /// <summary>
        ///  IDataErrorInfo this檢查
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // The error is cleared first, so any column other than "Name" reports no error.
                // For "Name", a pass result is mapped to the empty string, which IDataErrorInfo
                // treats as valid. IsValid is re-raised after every query so that bindings to it
                // refresh along with the validation.
                this.error = string.Empty;
                if (columnName=="Name")
                {
                    this.error = this.Check();

                    if (this.error == CheckResult.Pass.ToString())
                    {
                        this.error = string.Empty;
                    }
                }
                this.RaisePropertyChanged(() => this.IsValid);
                return this.error;
            }
        }
        #endregion
        #endregion
    }
};
