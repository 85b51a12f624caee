/*
 * Shows the results of a Find All or Replace All in the bottom panel: the list of result items, a
 * heading built from the action and its words, and a localized count line. Localized labels are
 * loaded from the injected ILanguageManager when the object is built and again on each language
 * change. Both computed texts are re-raised whenever the labels or the result list change.
 * Double-clicking a result runs that item's own OnDoubleClick action.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults {
	/// <summary>
	/// 代表搜寻结果的 view model
	/// </summary>
	public class SearchResultsViewModel : LayoutPanelViewModel
	{
		/// <summary>
		/// Created by ResultItemDoubleClickCommand the first time it is read, and reused after
		/// that.
		/// </summary>
		private ICommand resultItemDoubleClickCommand;

		/// <summary>
		/// 执行动作 Panel 在预设的位置
		/// </summary>
		protected override LayoutPanelPosition WorkspaceName => LayoutPanelPosition.Bottom;

		/// <summary>
		/// 面板名称
		/// </summary>
		public override string ObjectName => "SearchResultsPanel";

		/// <summary>
		/// 目前选择的搜寻结果项目
		/// </summary>
		public BindableCollection<IFindResultInfo> ResultItems { get; }

		/// <summary>
		/// 目前选取的搜寻结果
		/// </summary>
		public IFindResultInfo SelectedItem { get; set; }

		/// <summary>
		/// 发生双击搜寻结果的 Command
		/// </summary>
		public ICommand ResultItemDoubleClickCommand => this.resultItemDoubleClickCommand ?? (this.resultItemDoubleClickCommand = DelegateCommandFactory.Create<MouseButtonEventArgs>(this.OnResultItemDoubleClick));

		protected ILanguageManager languageManager;

		/// <summary>
		/// Localized labels; they stay empty until ChangeLanguage fills them from the constructor.
		/// </summary>
		string findAllWord = string.Empty;
		string replaceallWord = string.Empty;
		string numberFindingResultsWord = string.Empty;

		/// <summary>
		/// 搜寻成功结果的类型
		/// </summary>
		public string SearchConditionContent {
			get {
				var content = string.Empty;
				// Only FindAll and ReplaceAll produce text; FindNext, Replace and any other mode
				// give an empty string. Example: with label L, FindText "abc" and ReplaceText "x",
				// ReplaceAll gives L "abc" , "x".
				switch (ActionMode) {
					case FindReplaceActionMode.FindAll:
						content = string.Format("{0} \"{1}\"", findAllWord, FindText);
						break;
					case FindReplaceActionMode.ReplaceAll:
						content = string.Format("{0} \"{1}\" , \"{2}\"", replaceallWord, FindText, ReplaceText);
						break;
				}
				return content;
			}
		}

		/// <summary>
		/// 搜寻目标字串
		/// </summary>
		public string FindText {
			get {
				return GetProperty(() => FindText);
			}
			set {
				SetProperty(() => FindText, value);
			}
		}

		/// <summary>
		/// 搜寻取代字串
		/// </summary>
		public string ReplaceText {
			get {
				return GetProperty(() => ReplaceText);
			}
			set {
				SetProperty(() => ReplaceText, value);
			}
		}

		/// <summary>
		/// 搜寻成功结果的笔数
		/// </summary>
		public string ResultStatisticsContent => numberFindingResultsWord + ": " + this.ResultItems.Count.ToString();

		/// <summary>
		/// 执行搜寻动作的夹带讯息
		/// </summary>
		public FindReplaceActionMode ActionMode {
			get {
				return GetProperty(() => ActionMode);
			}
			set {
				SetProperty(() => ActionMode, value);
				// SearchConditionContent is computed, so its change is raised here. The FindText
				// and ReplaceText setters do not raise it; that happens only here, on a list
				// change or on a language change.
				RaisePropertyChanged(() => SearchConditionContent);
			}
		}

		/// <summary>
		/// 初始化搜寻结果 view model 的新执行个体
		/// </summary>
		public SearchResultsViewModel(ILanguageManager manager)
		{
			this.DisplayName = "Search Results";
			this.Key = "BOP_SearchResults";
			this.ResultItems = new BindableCollection<IFindResultInfo>();
			// Adding or clearing results raises this event, which refreshes the count line.
			this.ResultItems.CollectionChanged += this.ResultItems_CollectionChanged;
			this.languageManager = manager;
			this.languageManager.LanguageChanged += LanguageManager_LanguageChanged;
			// Called last, so the labels are in place before the view first reads the computed
			// texts.
			ChangeLanguage();
		}

		/// <summary>
		/// 销毁 EventHandle
		/// </summary>
		~SearchResultsViewModel()
		{
			// Detaches both handlers that the constructor attached.
			this.ResultItems.CollectionChanged -= this.ResultItems_CollectionChanged;
			this.languageManager.LanguageChanged -= LanguageManager_LanguageChanged;
		}

		public override void Reset() {
			this.ResultItems.Clear();
			// FindNext makes SearchConditionContent empty, and the Clear above has already
			// refreshed the count to zero.
			this.ActionMode = FindReplaceActionMode.FindNext;
		}

		/// <summary>
		/// 每当结果项目 Double-Click 执行此方法
		/// </summary>
		/// <param name="e">代表<see cref="System.Windows.Input.MouseButtonEventArgs"/></param>
		protected void OnResultItemDoubleClick(MouseButtonEventArgs e)
		{
			// Acts only while the left button is pressed. A null selected item or a null action
			// does nothing.
			if (e.LeftButton == MouseButtonState.Pressed) {
				this.SelectedItem?.OnDoubleClick?.Invoke();
			}
		}

		private void ChangeLanguage() {
			findAllWord = languageManager.GetString("BOP_FINDALL");
			replaceallWord = languageManager.GetString("BOP_REPLACEALL");
			numberFindingResultsWord = languageManager.GetString("BOP_NUMBERFINDRESULT");
			RaiseLanguageProperty();
		}

		private void RaiseLanguageProperty() {
			this.RaisePropertyChanged(() => this.SearchConditionContent);
			this.RaisePropertyChanged(() => this.ResultStatisticsContent);
		}

		/// <summary>
		/// 每当搜寻项目集合改变执行此方法
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/></param>
		protected void ResultItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			RaiseLanguageProperty();
		}

		protected void LanguageManager_LanguageChanged(object sender, EventArgs e) {
			ChangeLanguage();
		}
	}
}
