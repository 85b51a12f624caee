/*
 * View model for the right-hand toolbox panel. Most properties are views over an IToolBoxManager:
 * the view model listens to the manager's PropertyChanged and re-raises the matching names under
 * its own property names, and it forwards every change of the layout's current document to the
 * manager. TheUrl mirrors DisplayContent when that content is a string and is cleared when no
 * document is current.
 */
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;
    using PelreLin.DranoVel.UIFramework.Modules.TabView;
    using System;
    using System.Linq;
    using System.Text;

    public class ToolBoxViewModel : LayoutPanelViewModel, IToolBoxViewModel
    {
        #region Field

        private byte[] _htmlByteData;

        /// <summary>
        /// 搜索框文本限制
        /// </summary>
        private int _searchTextMaxLength;

        private string _theUrl;

        /// <summary>
        /// 工具箱管理
        /// </summary>
        private IToolBoxManager _toolBoxManager;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="manager"></param>
        public ToolBoxViewModel(IToolBoxManager manager)
        {
            DisplayName = "ToolBox";
            this.Key = "BOP_ToolBox";
            TheUrl = string.Empty;

            _toolBoxManager = manager;
            // The subscription follows storing the manager, since the handler reads DisplayContent
            // from it.
            _toolBoxManager.PropertyChanged += ToolBoxManager_PropertyChanged;

            SearchTextMaxLength = 30;
            // The document-change handler is attached by event name through the framework's weak
            // event handler manager rather than with +=.
            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<EventArgs>(UIFrameworkManager.LayoutManager, "CurrentDocumentChanged", LayoutManager_CurrentDocumentChanged);
        }

        #region UI绑定属性

        /// <summary>
        /// 模块标识
        /// </summary>
        public override string ObjectName { get; } = "DIAToolBoxPanel";
		
        /// <summary>
        /// 控件
        /// </summary>
        public object DisplayContent
        {
            get
            {
                return _toolBoxManager.DisplayContent;
            }
        }
		
        /// <summary>
        /// 是否存在标签项
        /// </summary>
        public bool HasTabItems
        {
            get
            {
                // False when there is no manager or no tab view model; otherwise true only if at
                // least one tab item exists.
                if (_toolBoxManager != null)
                {
                    ITabViewModel TabViewModel = _toolBoxManager.TabViewModel;
                    if (TabViewModel == null)
                        return false;

                    return TabViewModel.TabItems.Count() > 0;
                }
                return false;
            }
        }

        public byte[] HtmlByteData
        {
            get { return _htmlByteData; }
            set { Set(ref _htmlByteData, value); }
        }

        public bool IsEnable
        {
            get
            {
                if (_toolBoxManager != null)
                {
                    return _toolBoxManager.IsEnable;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取DropDown控件NullString的文本。
        /// </summary>
        public string NullSearchText
        {
            get
            {
                // Looked up on each read, so raising NullSearchText after a language change makes
                // the view fetch the text in the new language.
                return UIFrameworkManager.LanguageManager.GetString("BOP_TOOLBOX_SEARCH_TOOLBOX");
            }
        }
		
        /// <summary>
        /// 搜索文本
        /// </summary>
        public string SearchedText
        {
            get
            {
                return _toolBoxManager.SearchText;
            }
            set
            {
                // Writes only on a real change; any SearchText notification from the manager comes
                // back as a SearchedText change through ToolBoxManager_PropertyChanged.
                if (_toolBoxManager.SearchText != value)
                {
                    _toolBoxManager.SearchText = value;
                }
            }
        }

        /// <summary>
        /// 搜索文本的最大长度
        /// </summary>
        public int SearchTextMaxLength
        {
            get { return _searchTextMaxLength; }
            set { Set(ref _searchTextMaxLength, value); }
        }

        public ITabViewModel TabViewModel
        {
            get { return _toolBoxManager.TabViewModel; }
        }

        public string TheUrl
        {
            get { return _theUrl; }
            set { Set(ref _theUrl, value); }
        }

        /// <summary>
        /// 选择的标签工具箱
        /// </summary>
        public IToolBoxTabItemViewModel ToolBoxTabItem
        {
            // The selection lives in the manager; this property only reads and writes it and
            // raises nothing itself.
            get { return _toolBoxManager.ToolBoxTabItem; }
            set { _toolBoxManager.ToolBoxTabItem = value; }
        }

        /// <summary>
        /// 工作区名称
        /// </summary>
        protected override LayoutPanelPosition WorkspaceName
        {
            get
            {
                return LayoutPanelPosition.Right;
            }
        }

        #endregion

        public void UpdaePage(String url)
        {
            TheUrl = url;
        }

        /// <summary>
        /// 界面语言变更触发
        /// </summary>
        protected override void OnLanguageChanged()
        {
            RaisePropertyChanged("NullSearchText");
            RaisePropertyChanged("DisplayContent");
            // TheUrl is recomputed from DisplayContent and becomes null whenever the content is
            // not a string.
            TheUrl = DisplayContent as string;
        }

        /// <summary>
        /// 切换Document视图触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LayoutManager_CurrentDocumentChanged(object sender, EventArgs e)
        {
            // The manager is told first, which may change DisplayContent and with it TheUrl;
            // clearing TheUrl afterwards leaves an empty URL whenever no document is current.
            _toolBoxManager.CurrentDocumentChanged(UIFrameworkManager.LayoutManager.CurrentDocument);
            if (UIFrameworkManager.LayoutManager.CurrentDocument == null)
                TheUrl = string.Empty;
        }

        private void ToolBoxManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Maps manager property names to this view model's: DisplayContent keeps its name and
            // also refreshes TheUrl, SearchText becomes SearchedText, TabItems becomes HasTabItems
            // and IsEnable keeps its name; other names are ignored.
            if (e.PropertyName == "DisplayContent")
            {
                RaisePropertyChanged("DisplayContent");
                TheUrl = DisplayContent as string;
            }
            else if (e.PropertyName == "SearchText")
            {
                RaisePropertyChanged("SearchedText");
            }
            else if (e.PropertyName == "TabItems")
            {
                RaisePropertyChanged("HasTabItems");
            }
            else if (e.PropertyName == "IsEnable")
            {
                RaisePropertyChanged("IsEnable");
            }
        }
    }
}
