/*
 * Holds the state of the Find and Replace panel: the search options, the text in the find and
 * replace boxes, a short most-recent-first history for each box, and the enabled flags of the four
 * action buttons. A change to the tab, the search scope, the look-at mode or either text box goes
 * to UpdateButtonEnabledProperty. That method recomputes the flags from those values and from the
 * answers of the HasAnyIFindReplaceEvent and IsOnlneEvent handlers, and each command's CanExecute
 * returns one of those flags. Running a command first moves the words used to the top of their
 * history and trims it. It then passes a FindReplaceInfo snapshot of the current options to the
 * matching OnXxxClick delegate that the owner sets.
 */
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Linq;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults {
	/// <summary>
	/// 代表Find &amp; Replace面板的 view model
	/// </summary>
	public class FindReplaceViewModel : LayoutPanelViewModel {
		/// <summary>
		/// 检查搜寻是否有多余的笔数
		/// </summary>
		public event Func<bool> HasAnyIFindReplaceEvent;

		/// <summary>
		/// 检查搜寻是否是在Online模式
		/// </summary>
		public event Func<bool> IsOnlneEvent;
		/// <summary>
		/// 焦点移动到Find view的文字框事件
		/// </summary>
		public event Action FocusOnFindValueInFindViewEvent;

		/// <summary>
		/// 焦点移动到Replace view的文字框事件
		/// </summary>
		public event Action FocusOnFindValueInReplaceViewEvent;

		#region Properties
		/// <summary>
		/// 面板名称
		/// </summary>
		public override string ObjectName => "FindReplacePanel";

		/// <summary>
		/// 选取页数
		/// </summary>
		public int SelectedTabIndex {
			get {
				return GetProperty(() => SelectedTabIndex);
			}
			set {
				// Switching tabs recomputes the button flags, because in current-device or
				// current-project scope ReplaceAllEnabled is updated only while tab 0 or 1 is
				// selected.
				SetProperty(() => SelectedTabIndex, value, OnSelectedTabIndexChanged);
			}
		}

		/// <summary>
		/// Find &amp; Replace是在角落panel的右上位置
		/// </summary>
		protected override LayoutPanelPosition WorkspaceName => LayoutPanelPosition.Right;

		/// <summary>
		/// 勾选Match Case的属性
		/// </summary>
		public bool IsCheckedMatchCase {
			get {
				return GetProperty(() => IsCheckedMatchCase);
			}
			set {
				SetProperty(() => IsCheckedMatchCase, value);
			}
		}

		/// <summary>
		/// 勾选Match Whole Word的属性
		/// </summary>
		public bool IsCheckedMatchWholeWord {
			get {
				return GetProperty(() => IsCheckedMatchWholeWord);
			}
			set {
				SetProperty(() => IsCheckedMatchWholeWord, value);
			}
		}

		/// <summary>
		/// 勾选Use Regular Expressions的属性
		/// </summary>
		public bool IsCheckedUserRegularExpressions {
			get {
				return GetProperty(() => IsCheckedUserRegularExpressions);
			}
			set {
				SetProperty(() => IsCheckedUserRegularExpressions, value);
			}
		}

		/// <summary>
		/// 勾选Wildcards的属性
		/// </summary>
		public bool IsCheckedWildcards {
			get {
				return GetProperty(() => IsCheckedWildcards);
			}
			set {
				SetProperty(() => IsCheckedWildcards, value);
			}
		}

		/// <summary>
		/// 搜寻方向
		/// </summary>
		public SearchDirection SearchDirection {
			get {
				return GetProperty(() => SearchDirection);
			}
			set {
				SetProperty(() => SearchDirection, value);
			}
		}

		/// <summary>
		/// Find的笔数上限值
		/// </summary>
		public int FindRecordMaxValue {
			get {
				return GetProperty(() => FindRecordMaxValue);
			}
			set {
				SetProperty(() => FindRecordMaxValue, value);
			}
		}

		/// <summary>
		/// Find Combo项目字串
		/// </summary>
		public String FindEditorValue {
			get {
				return GetProperty(() => FindEditorValue);
			}
			set {
				// Every edit of the find text re-evaluates the buttons, so Find All turns on as
				// soon as the box is non-empty and turns off again when the box is cleared.
				SetProperty(() => FindEditorValue, value, OnFindEditorValueChanged);
			}
		}

		/// <summary>
		/// Find Combo的文字改变时候触发
		/// </summary>
		void OnFindEditorValueChanged() {
			OnTextChanged();
		}

		/// <summary>
		/// Find Combo项目是否可以输入
		/// </summary>
		public Boolean IsEnableFindInput {
			get {
				return GetProperty(() => IsEnableFindInput);
			}
			set {
				SetProperty(() => IsEnableFindInput, value);
			}
		}

		/// <summary>
		/// 启动Replace TextBox
		/// </summary>
		public Boolean IsEnableReplaceInput {
			get {
				return GetProperty(() => IsEnableReplaceInput);
			}
			set {
				SetProperty(() => IsEnableReplaceInput, value);
			}
		}

		/// <summary>
		/// Backing list for the find history. It stays private so that only RecordOrCollectionItems
		/// and CollectionRecordLimitValue reorder or trim it, while the view reads it through
		/// FindRecordItems.
		/// </summary>
		private UIObservableCollection<String> findRecordItems;
		/// <summary>
		/// Find的纪录集合
		/// </summary>
		public System.Collections.Generic.IEnumerable<String> FindRecordItems => findRecordItems;


		/// <summary>
		/// Replace的笔数上限值
		/// </summary>
		public int ReplaceRecordMaxValue {
			get {
				return GetProperty(() => ReplaceRecordMaxValue);
			}
			set {
				SetProperty(() => ReplaceRecordMaxValue, value);
			}
		}

		/// <summary>
		/// Replace Combo项目字串
		/// </summary>
		public String ReplaceEditorValue {
			get {
				return GetProperty(() => ReplaceEditorValue);
			}
			set {
				// The replace text affects only the Replace and Replace All flags, and both of
				// them need it to be non-empty.
				SetProperty(() => ReplaceEditorValue, value, OnReplaceEditorValueChagned);
			}
		}

		/// <summary>
		/// Replace combo文字改变的时候
		/// </summary>
		void OnReplaceEditorValueChagned() {
			OnTextChanged();
		}

		private UIObservableCollection<String> replaceRecordItems;
		/// <summary>
		/// Replace的纪录集合
		/// </summary>
		public System.Collections.Generic.IEnumerable<String> ReplaceRecordItems => replaceRecordItems;

		/// <summary>
		/// 搜寻档案目录
		/// </summary>
		public SearchDocumentMode SearchDocumentMode {
			get {
				return GetProperty(() => SearchDocumentMode);
			}
			set {
				// The scope decides whether the two Next buttons can be used at all, so a scope
				// change recomputes every flag.
				SetProperty(() => SearchDocumentMode, value, OnSearchDocumentModeChanged);
			}
		}

		void OnSearchDocumentModeChanged() {
			UpdateButtonEnabledProperty();
		}

		void OnSelectedTabIndexChanged() {
			UpdateButtonEnabledProperty();
		}

		/// <summary>
		/// 更新按钮的启动属性
		/// </summary>
		public void UpdateButtonEnabledProperty() {

			// A null handler counts as false, which turns off all four buttons. If the event has
			// several subscribers, the Func delegate returns the value of the last one invoked.
			if (this.HasAnyIFindReplaceEvent?.Invoke() ?? false) {
				//Find next、find all、replace next、replace all 显示
				Boolean IsFindInputWordEnabled = !string.IsNullOrEmpty(this.FindEditorValue);//按钮是否已经可以启动
				Boolean IsReplaceInputWordEnabled = !string.IsNullOrEmpty(this.ReplaceEditorValue);//按钮是否已经可以启动
				// Instructions look-at mode blocks both replace buttons but leaves the find
				// buttons alone.
				Boolean IsInstructionSearchMode = this.ProgrammingLookAtMode == ProgrammingLookAtMode.Instructions;

				this.FindAllEnabled = IsFindInputWordEnabled;
				// In whole-device or whole-project scope only the All actions are offered, and
				// stepping to the next match is switched off. Example: find "abc", replace "x",
				// offline, not in Instructions mode, tab 1: FindAll and ReplaceAll are true,
				// FindNext and ReplaceNext are false.
				if (this.SearchDocumentMode == SearchDocumentMode.CurrentDevice || this.SearchDocumentMode == SearchDocumentMode.CurrentProject) {
					this.FindNextEnabled = this.ReplaceNextEnabled = false;
					// On any other tab index ReplaceAllEnabled keeps the value it last had.
					if (this.SelectedTabIndex == 0 || this.SelectedTabIndex == 1) {
						// A null IsOnlneEvent handler yields null, which is not true, so a missing
						// handler is treated as offline and does not block replacing.
						this.ReplaceAllEnabled = (this.IsOnlneEvent?.Invoke() != true) && !IsInstructionSearchMode && IsFindInputWordEnabled && IsReplaceInputWordEnabled;
					}
				} else {
					this.FindNextEnabled = IsFindInputWordEnabled;
					// In other scopes Replace and Replace All share one condition. Being online,
					// or leaving the replace box empty, turns both off, while Find Next still
					// follows the find box.
					this.ReplaceNextEnabled = this.ReplaceAllEnabled = (this.IsOnlneEvent?.Invoke() != true) && !IsInstructionSearchMode && IsFindInputWordEnabled && IsReplaceInputWordEnabled;
				}
			} else {
				// When there is nothing to search, every button is forced off whatever the text or
				// scope.
				this.ReplaceAllEnabled = this.FindAllEnabled = this.FindNextEnabled = this.ReplaceNextEnabled = false;
			}
		}

		/// <summary>
		/// ProgrammingLookAtMode
		/// </summary>
		public ProgrammingLookAtMode ProgrammingLookAtMode {
			get {
				return GetProperty(() => ProgrammingLookAtMode);
			}
			set {
				// A change of look-at mode recomputes the flags, because Instructions mode
				// controls whether replacing is allowed.
				SetProperty(() => ProgrammingLookAtMode, value, OnProgrammingLookAtModeChanged);
			}
		}

		void OnProgrammingLookAtModeChanged() {
			UpdateButtonEnabledProperty();
		}

		public bool FindNextEnabled {
			get {
				return GetProperty(() => FindNextEnabled);
			}
			set {
				SetProperty(() => FindNextEnabled, value);
			}
		}

		public bool FindAllEnabled {
			get {
				return GetProperty(() => FindAllEnabled);
			}
			set {
				SetProperty(() => FindAllEnabled, value);
			}
		}

		public bool ReplaceNextEnabled {
			get {
				return GetProperty(() => ReplaceNextEnabled);
			}
			set {
				SetProperty(() => ReplaceNextEnabled, value);
			}
		}

		public bool ReplaceAllEnabled {
			get {
				return GetProperty(() => ReplaceAllEnabled);
			}
			set {
				SetProperty(() => ReplaceAllEnabled, value);
			}
		}

		public ICommand FindNextCommand {
			get; private set;
		}

		public ICommand FindAllCommand {
			get; private set;
		}

		public ICommand ReplaceCommand {
			get; private set;
		}

		public ICommand ReplaceAllCommand {
			get; private set;
		}

		#endregion

		#region Delegates ---------------------------------------------------------------------------------
		public Action<IFindReplaceInfo> OnFindNextClick {
			get; set;
		}

		public Action<IFindReplaceInfo> OnFindAllClick {
			get; set;
		}

		public Action<IFindReplaceInfo> OnReplaceClick {
			get; set;
		}

		public Action<IFindReplaceInfo> OnReplaceAllClick {
			get; set;
		}
		#endregion

		#region Constructor -------------------------------------------------------------------------------
		public FindReplaceViewModel() {
			this.DisplayName = "Find and Replace";
			this.Key = "BOP_FINDREPLACE";
			// Down is the default direction, and Reset restores the same value.
			this.SearchDirection = SearchDirection.Down;

			//记录一笔搜寻纪录
			this.FindRecordMaxValue = 5;
			// Each history holds at most this many entries. CollectionRecordLimitValue applies the
			// limit after every command.
			this.findRecordItems = new UIObservableCollection<String>();

			//记录一笔替换纪录
			this.ReplaceRecordMaxValue = 5;
			this.replaceRecordItems = new UIObservableCollection<String>();

			//初始化各个按钮的Command
			this.FindNextCommand = DelegateCommandFactory.Create(OnFindNext, CanFindNext);
			// Each command pairs an action with a CanExecute that only reads the matching Enabled
			// flag, so UpdateButtonEnabledProperty alone decides whether a button is enabled.
			this.FindAllCommand = DelegateCommandFactory.Create(OnFindAll, CanFindAll);
			this.ReplaceCommand = DelegateCommandFactory.Create(OnReplace, CanReplace);
			this.ReplaceAllCommand = DelegateCommandFactory.Create(OnReplaceAll, CanReplaceAll);
		}

		/// <summary>
		/// Shared target of both text-box change callbacks.
		/// </summary>
		private void OnTextChanged() {
			this.UpdateButtonEnabledProperty();
		}

		#endregion

		#region Event Handlers ----------------------------------------------------------------------------
		protected virtual void OnFindNext() {
			// The word is recorded before the delegate runs, so the history is updated even when
			// no OnFindNextClick handler is set.
			this.RecordOrCollectionItems(this.findRecordItems, this.FindEditorValue);
			// Trimming runs after the insert. Each call adds at most one entry, so removing one
			// entry brings the count back to the limit.
			this.CollectionRecordLimitValue(this.findRecordItems, this.FindRecordMaxValue);

			// The snapshot carries no replace text. If the delegate is null, the only effect of
			// the command is the history update.
			this.OnFindNextClick?.Invoke(new FindReplaceInfo {
				FindEditorValue = this.FindEditorValue,
				IsCheckedMatchCase = this.IsCheckedMatchCase,
				IsCheckedMatchWholeWord = this.IsCheckedMatchWholeWord,
				IsCheckedUserRegularExpressions = this.IsCheckedUserRegularExpressions,
				IsCheckedWildcards = this.IsCheckedWildcards,
				SearchDirection = this.SearchDirection,
				SearchDocumentMode = this.SearchDocumentMode,
				ProgrammingLookAtMode = this.ProgrammingLookAtMode,
				ActionMode = FindReplaceActionMode.FindNext,
			});
		}

		protected virtual void OnFindAll() {
			//记录到searchCollection
			this.RecordOrCollectionItems(this.findRecordItems, this.FindEditorValue);
			this.CollectionRecordLimitValue(this.findRecordItems, this.FindRecordMaxValue);

			this.OnFindAllClick?.Invoke(new FindReplaceInfo {
				FindEditorValue = this.FindEditorValue,
				IsCheckedMatchCase = this.IsCheckedMatchCase,
				IsCheckedMatchWholeWord = this.IsCheckedMatchWholeWord,
				IsCheckedUserRegularExpressions = this.IsCheckedUserRegularExpressions,
				IsCheckedWildcards = this.IsCheckedWildcards,
				SearchDirection = this.SearchDirection,
				SearchDocumentMode = this.SearchDocumentMode,
				ProgrammingLookAtMode = this.ProgrammingLookAtMode,
				ActionMode = FindReplaceActionMode.FindAll,
			});
		}

		protected virtual void OnReplace() {
			// Replace records both words, the find history first and then the replace history, and
			// trims each one to its own limit.
			this.RecordOrCollectionItems(this.findRecordItems, this.FindEditorValue);
			this.CollectionRecordLimitValue(this.findRecordItems, this.FindRecordMaxValue);
			this.RecordOrCollectionItems(this.replaceRecordItems, this.ReplaceEditorValue);
			this.CollectionRecordLimitValue(this.replaceRecordItems, this.ReplaceRecordMaxValue);

			// A null or empty replace text is sent as "", so handlers always receive a string.
			this.OnReplaceClick?.Invoke(new FindReplaceInfo {
				FindEditorValue = this.FindEditorValue,
				ReplaceEditorValue = string.IsNullOrEmpty(this.ReplaceEditorValue) ? "" : this.ReplaceEditorValue,
				IsCheckedMatchCase = this.IsCheckedMatchCase,
				IsCheckedMatchWholeWord = this.IsCheckedMatchWholeWord,
				IsCheckedUserRegularExpressions = this.IsCheckedUserRegularExpressions,
				IsCheckedWildcards = this.IsCheckedWildcards,
				SearchDirection = this.SearchDirection,
				SearchDocumentMode = this.SearchDocumentMode,
				ProgrammingLookAtMode = this.ProgrammingLookAtMode,
				ActionMode = FindReplaceActionMode.Replace,
			});
		}

		protected virtual void OnReplaceAll() {
			this.RecordOrCollectionItems(this.findRecordItems, this.FindEditorValue);
			this.CollectionRecordLimitValue(this.findRecordItems, this.FindRecordMaxValue);
			this.RecordOrCollectionItems(this.replaceRecordItems, this.ReplaceEditorValue);
			this.CollectionRecordLimitValue(this.replaceRecordItems, this.ReplaceRecordMaxValue);

			// Here ReplaceEditorValue is passed as it stands, without the null-to-empty step used
			// for Replace.
			this.OnReplaceAllClick?.Invoke(new FindReplaceInfo {
				FindEditorValue = this.FindEditorValue,
				ReplaceEditorValue = this.ReplaceEditorValue,
				IsCheckedMatchCase = this.IsCheckedMatchCase,
				IsCheckedMatchWholeWord = this.IsCheckedMatchWholeWord,
				IsCheckedUserRegularExpressions = this.IsCheckedUserRegularExpressions,
				IsCheckedWildcards = this.IsCheckedWildcards,
				SearchDirection = this.SearchDirection,
				SearchDocumentMode = this.SearchDocumentMode,
				ProgrammingLookAtMode = this.ProgrammingLookAtMode,
				ActionMode = FindReplaceActionMode.ReplaceAll
			});
		}

		/// <summary>
		/// 将于find 或replace的字串加入搜寻清单
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="word"></param>
		private void RecordOrCollectionItems(UIObservableCollection<String> collection, String word) {
			// Looks for an exact, case-sensitive match, since ignoreCase is false. Example: the
			// history ["b","a"] with word "a" becomes ["a","b"]; with word "c" it becomes
			// ["c","b","a"]; with word "A" it becomes ["A","b","a"].
			if (string.IsNullOrEmpty(collection.FirstOrDefault(s => (string.Compare(s, word, false) == 0)))) {
				//如果该笔资料不存在，做Add列表
				collection.Insert(0, word);
			} else {
				//将该笔资料移动到第一笔
				collection.Move(collection.IndexOf(word), 0);
			}
		}

		/// <summary>
		/// 超过笔数上限时移除最后一笔
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="maxValue"></param>
		private void CollectionRecordLimitValue(UIObservableCollection<String> collection, int maxValue) {
			// Only one entry, the last and oldest, is dropped. With a limit of 5 and 6 entries,
			// the 5 most recent remain.
			if (collection.Count > maxValue) {
				collection.RemoveAt(collection.Count - 1);
			}
		}
	   
		#endregion
	 
		/// <summary>
		/// Clears both histories and both texts, sets the direction back to Down and unchecks all
		/// options. Tab, scope, look-at mode and history limits are kept. Clearing the texts runs
		/// their change callbacks, so the button flags are recomputed.
		/// </summary>
		public override void Reset() {
			this.findRecordItems.Clear();
			this.FindEditorValue = string.Empty;
			this.ReplaceEditorValue = string.Empty;
			this.replaceRecordItems.Clear();
			this.SearchDirection = SearchDirection.Down;
			this.IsCheckedMatchCase = false;
			this.IsCheckedMatchWholeWord = false;
			this.IsCheckedUserRegularExpressions = false;
			this.IsCheckedWildcards = false;
		}

		#region CanExecute Method
		/// <summary>
		/// 检查Find Next 是否要执行
		/// </summary>
		/// <returns></returns>
		private bool CanFindNext() {
			// Reads the stored flag rather than recomputing it, so the result reflects the last
			// UpdateButtonEnabledProperty call.
			return this.FindNextEnabled;
		}

		/// <summary>
		/// 检查Find All 是否要执行
		/// </summary>
		/// <returns></returns>
		private bool CanFindAll() {
			return this.FindAllEnabled;
		}

		/// <summary>
		/// 检查Replace 是否要执行
		/// </summary>
		/// <returns></returns>
		private bool CanReplace() {
			return this.ReplaceNextEnabled;
		}

		/// <summary>
		/// 检查Replace All 是否要执行
		/// </summary>
		/// <returns></returns>
		private bool CanReplaceAll() {
			return this.ReplaceAllEnabled;
		}

		/// <summary>
		/// 查询栏显示
		/// </summary>
		public void ShowFindView() {
			// The tab is set only when it differs, and a change also recomputes the flags through
			// OnSelectedTabIndexChanged. The focus event is raised in every case, so a repeated
			// call still moves focus back to the find box.
			if (this.SelectedTabIndex != 0) {
				this.SelectedTabIndex = 0;
			}
			this.FocusOnFindValueInFindViewEvent?.Invoke();
		}

		/// <summary>
		/// 替换栏显示
		/// </summary>

		public void ShowReplaceView() {
			// Same pattern for the Replace tab at index 1, then focus moves to that view's text
			// box.
			if (this.SelectedTabIndex != 1) {
				this.SelectedTabIndex = 1;
			}
			this.FocusOnFindValueInReplaceViewEvent?.Invoke();
		}
		#endregion
	}
}
