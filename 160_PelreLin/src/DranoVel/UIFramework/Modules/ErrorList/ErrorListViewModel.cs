/*
 * Backs the bottom-docked error list panel by forwarding its filters, selection and items to the
 * injected error list manager and adding localized count labels. The constructor subscribes to
 * every item collection, to the manager's PropertyChanged and to LanguageChanged, then loads the
 * labels once. Collection changes refresh the counts and FilteredItems, the manager's
 * FilteredItems and FocusItem notifications are passed on under the same names, and a language
 * switch reloads the labels. Double-clicking a row runs the current item's OnClick.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;


namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    public class ErrorListViewModel : LayoutPanelViewModel
    {
        private IErrorListManager errorListManager;
        private ILanguageManager languageManager;
        /// <summary>
        /// Localized labels set by ChangeLanguage and appended after the counts in ErrorContent,
        /// WarningContent and InfoContent.
        /// </summary>
        private string errorContent;
        private string warningContent;
        private string infoContent;

        public override string ObjectName { get { return "ErrorListPanel"; } }
        protected override LayoutPanelPosition WorkspaceName
        {
            get { return LayoutPanelPosition.Bottom; }
        }

        /// <summary>
        /// 顯示錯誤
        /// </summary>
        public bool IsShowErrors
        {
            // The manager raises FilteredItems on a change, which ErrorListManager_PropertyChanged
            // forwards.
            get { return this.errorListManager.IsShowErrors; }
            set
            {
                this.errorListManager.IsShowErrors = value;
            }
        }

        /// <summary>
        /// 顯示警告
        /// </summary>
        public bool IsShowWarnings
        {
            get { return this.errorListManager.IsShowWarnings; }
            set
            {
                this.errorListManager.IsShowWarnings = value;
            }
        }

        /// <summary>
        /// 顯示資訊
        /// </summary>
        public bool IsShowInfos
        {
            get { return this.errorListManager.IsShowInfos; }
            set
            {
                this.errorListManager.IsShowInfos = value;
            }
        }

        public string ErrorContent
        {
            // Joins the count and the label: 3 errors with a label of "Error" give "3 Error".
            // Counts follow the selected type, not the show flags.
            get { return errorListManager.ErrorItemCount.ToString() + " " + errorContent; }
        }

        public string WarningContent
        {
            get { return errorListManager.WarningItemCount.ToString() + " " + warningContent; }
        }

        public string InfoContent
        {
            get { return errorListManager.InfoItemCount.ToString() + " " + infoContent; }
        }

        /// <summary>
        /// 當前項目
        /// </summary>
        public IErrorListItem FocusItem
        {
            get { return this.errorListManager.FocusItem; }
            set { this.errorListManager.FocusItem = value; }
        }

        /// <summary>
        /// 所有項目
        /// </summary>
        public IEnumerable<IErrorListItem> FilteredItems
        {
            get { return this.errorListManager.FilteredItems; }
        }

        /// <summary>
        /// Kept here, apart from the manager's FocusItem; it is what OnRowDoubleClickCommand acts
        /// on.
        /// </summary>
        public IErrorListItem CurrentItem
        {
            get { return this.GetProperty(() => CurrentItem); }
            set { this.SetProperty(() => CurrentItem, value); }
        }

        /// <summary>
        /// Only stored and notified here; none of the code here reads it to choose what is
        /// displayed.
        /// </summary>
        private ErrorListType compilerType = ErrorListType.Compiler;
        public ErrorListType CompilerType
        {
            get { return compilerType; }
            set
            {
                SetProperty<ErrorListType>(ref compilerType, value, "CompilerType");
            }
        }

        public IEnumerable<ErrorListTypeData> TypeSources
        {
            get
            {
                return this.errorListManager.TypeSources;
            }
        }
        public ErrorListTypeData SelectTypeData
        {
            get { return this.errorListManager.SelectTypeData; }
            set
            {
                // Changing the selection switches the manager's collection, so the counts are
                // re-raised here to match it.
                this.errorListManager.SelectTypeData = value;
                RaisePropertyChanged(() => ErrorContent);
                RaisePropertyChanged(() => WarningContent);
                RaisePropertyChanged(() => InfoContent);
            }
        }


        public IErrorListManager GetErrorListManagerContent()
        {
            return errorListManager;
        }

        public ErrorListViewModel(IErrorListManager errorListManager, ILanguageManager languageManager)
        {
            DisplayName = "Error List"; Key = "BOP_ErrorList";
            this.errorListManager = errorListManager;
            (this.errorListManager as ErrorListManager).RegisterCollectionChange(Items_CollectionChanged);
            this.errorListManager.PropertyChanged += ErrorListManager_PropertyChanged;
            this.languageManager = languageManager;
            this.languageManager.LanguageChanged += LanguageManager_LanguageChanged;
            // Loads the labels now so the count texts have them before any language change occurs.
            this.ChangeLanguage();
        }

        public void ChangeCompilerType(ErrorListType type)
        {
            // Throws if TypeSources has no entry for type; SelectTypeData is raised afterwards
            // because its setter notifies only the counts.
            SelectTypeData = TypeSources.Where((data) => data.Value == type).First();
            RaisePropertyChanged("SelectTypeData");
        }
        /// <summary>
        /// 使用者雙擊清單項目時觸發此事件
        /// </summary>
        public void OnRowDoubleClickCommand()
        {
            // Does nothing when no row is current or it has no action.
            if (CurrentItem?.OnClick != null)
            {
                CurrentItem.OnClick.Invoke();
            }
        }

        private void ChangeLanguage()
        {
            errorContent = languageManager.GetString("CMS_ERROR");
            warningContent = languageManager.GetString("CMS_WARNING");
            infoContent = languageManager.GetString("EPT_INFO");
            RaisePropertyChanged(() => ErrorContent);
            RaisePropertyChanged(() => WarningContent);
            RaisePropertyChanged(() => InfoContent);
            // SelectTypeData is re-raised so selectors re-read the localized Description of the
            // selected type.
            RaisePropertyChanged(() => SelectTypeData);
        }

        public override void Reset()
        {
            // Empties every collection in the manager, the combined one included.
            errorListManager.ClearItems();
        }

        /// <summary>
        /// Attached to every type's collection, so any add or clear, even in an unselected type,
        /// refreshes the counts and the list.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => ErrorContent);
            RaisePropertyChanged(() => WarningContent);
            RaisePropertyChanged(() => InfoContent);
            RaisePropertyChanged(() => FilteredItems);
        }

        private void ErrorListManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FilteredItems")
            {
                RaisePropertyChanged(() => FilteredItems);
            }
            else if (e.PropertyName == "FocusItem")
            {
                RaisePropertyChanged(() => FocusItem);
            }
            else
                return;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ChangeLanguage();
        }
    }
}
