/*
 * Shows completion candidates in a WPF list under an editor and turns the user's pick into a final
 * variable string. SetString sends the typed text to one of several search logics picked by
 * SearchLogicType, then shows the matches sorted by Text. Confirmation can come from Enter, a
 * mouse click or a selection change, and raises VariableSelected with the pick merged into the
 * text after its last dot. The flags isDefaultSelection, isKeySelection, isScrollMouseDown and
 * isClickConfirmed stop selection changes made by code, keys or the scroll bar from confirming. A
 * tooltip beside the list shows the selected item's description.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelreLin.DranoVel.IntelliSense.CustomControl
{
    /// <summary>
    /// 列出並篩選匹配輸入文字的項目
    /// </summary>
    public class IntelliSenseListBox : ListBox, ICanShowFbMember
    {
        /// <summary>
        /// Types last given to the constructor or the property; SetString takes its own types
        /// argument and does not change this field.
        /// </summary>
        IEnumerable<BaseType> targetTypes;
        /// <summary>
        /// Text from the last SetString call with non-null input, used by OnConfirm to build the
        /// result.
        /// </summary>
        string inputText;

        /// <summary>
        /// Filled once in the constructor and read through TryGetSearchLogic.
        /// </summary>
        List<ISearchLogic<ICompletionData>> searchLogics;
        IspGraphicLanguageSearchLogic defaultSearchLogic;
        ApiBlockNameSearchLogic apiBlockNameSearchLogic;
        /// <summary>
        /// Logic whose last search found items; it decides in OnConfirm whether the pick is merged
        /// after a dot.
        /// </summary>
        SearchLogicType currentSearchLogic;

        bool isDefaultSelection;    // SelectionChanged event時設為true 避免SelectionChanged造成Confirm行為 (如IntelliSense window自動出現)
        /// <summary>
        /// Set while keys or the navigation methods move the selection, so ConditionalConfirm skips
        /// the change they cause.
        /// </summary>
        bool isKeySelection;
        /// <summary>
        /// Set by a press on the list's scroll bar so the next selection check does not confirm.
        /// </summary>
        bool isScrollMouseDown;
        bool isClickConfirmed;      // 同一次點擊中SelectionChanged已Confirm時設為true

        public event Action<string> VariableSelected;
        public event Action NoItemSelected;

        public bool CanShowFbMember
        {
            // False when there is no default logic.
            get { return defaultSearchLogic?.CanShowFbMember ?? false; }
        }

        public int VisibleItemCount
        {
            get
            {
                // No visuals means the template is not applied yet, so no page size can be
                // measured.
                if (VisualChildrenCount <= 0) return 0;

                var scrollViewer = IntelliSenseUtility.FindVisualChild<ScrollViewer>(this);
                // The item count is scaled by the visible fraction of the scroll extent, with a
                // floor of 3; e.g. 50 items, viewport 200 and extent 1000 give 10, and 2 items
                // fully shown give 3.
                if (scrollViewer != null && scrollViewer.ExtentHeight > 0)
                {
                    // 至少3筆
                    return Math.Max(3, (int)Math.Ceiling(Items.Count * scrollViewer.ViewportHeight / scrollViewer.ExtentHeight));
                }
                return 0;
            }
        }

        private bool isAutoWidth = true;
        public bool IsAutoWidth
        {
            get { return isAutoWidth; }
            set
            {
                if (isAutoWidth != value)
                {
                    isAutoWidth = value;
                    SetHorizontalContentAlignment(isAutoWidth);
                }
            }
        }

        /// <summary>
        /// Stretch lets item content fill the list width; Left sizes items to their content.
        /// </summary>
        void SetHorizontalContentAlignment(bool isAutoWidth)
        {
            if (isAutoWidth)
            {
                HorizontalContentAlignment = HorizontalAlignment.Stretch;
            }
            else
            {
                HorizontalContentAlignment = HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// When true, SetString, OnConfirm and OnCancel also hide or show the list.
        /// </summary>
        public bool IsAutoCloseWindow
        {
            get; set;
        }

        public IEnumerable<BaseType> TargetTypes
        {
            get { return targetTypes; }
            set
            {
                targetTypes = value;
            }
        }

        private bool canShowLogicCompareCommandList = true;
        /// <summary>
        /// The next three setters pass the flag on to the API block-name logic; the constructor
        /// always creates it, so the field is set before any setter runs.
        /// </summary>
        public bool CanShowLogicCompareCommandList
        {
            get { return canShowLogicCompareCommandList; }
            set 
            { 
                canShowLogicCompareCommandList = value;
                apiBlockNameSearchLogic.CanShowLogicCompareCommandList = value;
            }
        }

        private bool canShowLogicCommandList = true;
        public bool CanShowLogicCommandList
        {
            get { return canShowLogicCommandList; }
            set 
            {
                canShowLogicCommandList = value;
                apiBlockNameSearchLogic.CanShowLogicCommandList = value;
            }
        }

        private bool canShowFbOnlyApi = true;
        public bool CanShowFbOnlyApi
        {
            get { return canShowFbOnlyApi; }
            set 
            { 
                canShowFbOnlyApi = value;
                apiBlockNameSearchLogic.CanShowFbOnlyApi = value;
            }
        }

        public bool NeedExtendSearchTimerCounter { get; set; }
        ToolTip toolTip = new ToolTip();

        public IntelliSenseListBox(string inputText, IEnumerable<BaseType> types, IntelliSenseFunction intelliSenseFunction,
            Guid pouId, SearchLogicType searchLogicType = SearchLogicType.IspGraphicLang)
        {
            // The constructor's inputText is stored only through SetString, which runs only when
            // types is non-null.
            targetTypes = types;
            searchLogics = new List<ISearchLogic<ICompletionData>>();
            // The default logic is shared with HCPointerSearchLogic, which is built from it.
            defaultSearchLogic = new IspGraphicLanguageSearchLogic(intelliSenseFunction, pouId);

            searchLogics.Add(defaultSearchLogic);
            searchLogics.Add(new FunctionBlockInstanceSearchLogic(intelliSenseFunction, pouId));
            searchLogics.Add(new SfcPouNameSearchLogic(intelliSenseFunction));
            searchLogics.Add(new StepVariableNameSearchLogic(intelliSenseFunction));
            searchLogics.Add(new HCPointerSearchLogic(defaultSearchLogic));
            apiBlockNameSearchLogic = new ApiBlockNameSearchLogic(intelliSenseFunction, pouId);
            searchLogics.Add(apiBlockNameSearchLogic);

            MinWidth = Height = 100;

            if (targetTypes != null)
            {
                SetString(inputText, targetTypes, searchLogicType);
            }

            ItemTemplate = GetListboxDataTempalte();
            // Registered with handledEventsToo set to true, so the handler still runs after the
            // list items have marked the press as handled.
            AddHandler(MouseLeftButtonDownEvent,
                     new MouseButtonEventHandler(ListBox_MouseLeftButtonDown),
                     true);
            // Key.Cancel goes to the same path as Escape in OnPreviewKeyDown.
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Cancel)
                {
                    OnCancel();
                }
            };
            this.SelectionChanged += completionList_SelectionChanged;
            CreateNewToolTip();
            Loaded += IntelliSenseListBox_Loaded;
        }

        /// <summary>
        /// The scroll bar comes from the control template, so it is found and hooked only after
        /// loading.
        /// </summary>
        void IntelliSenseListBox_Loaded(object sender, RoutedEventArgs e)
        {
            var sb= IntelliSenseUtility.FindVisualChild<System.Windows.Controls.Primitives.ScrollBar>(this);
            if (sb != null)
            {
                sb.PreviewMouseDown += ScrollBar_PreviewMouseDown;
            }
        }

        /// <summary>
        /// 依類型取得搜尋邏輯
        /// </summary>
        bool TryGetSearchLogic(SearchLogicType type, out ISearchLogic<ICompletionData> instance)
        {
            // The enum is cast to int and used as the key into searchLogics; when nothing matches,
            // instance stays null and false is returned.
            instance = null;

            ISearchLogic<ICompletionData> has;
            if (searchLogics.Any() && searchLogics.TryGetValue((int)type, out has))
            {
                instance = has;
                return true;
            }
            return false;
        }

        /// <summary>
        /// ConditionalConfirm runs before base.OnSelectionChanged raises SelectionChanged, so the
        /// flags it checks are those from the previous step.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            ConditionalConfirm();
            base.OnSelectionChanged(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter confirms and then clears the key flag, so the next selection change can
                // confirm again.
                case Key.Return:
                    OnConfirm();
                    isKeySelection = false;
                    break;
                case Key.Escape:
                    OnCancel();
                    break;
                // Any other key marks the coming selection change as keyboard-driven, so arrow
                // keys move through items without confirming.
                default:
                    isKeySelection = true;
                    break;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// 如果用滑鼠選取item時Confirm
        /// </summary>
        private void ConditionalConfirm()
        {
            // Only one flag is consumed per call, checked in order: scroll bar, default selection,
            // key move; with none set, the change is treated as a mouse pick and confirmed.
            if (isScrollMouseDown)
            {
                isScrollMouseDown = false;
            }
            else
            {
                if (isDefaultSelection)
                {
                    isDefaultSelection = false;
                }
                else if (isKeySelection)
                {
                    isKeySelection = false;
                }
                else
                {
                    OnConfirm();
                    // Records that this click has already confirmed, so
                    // ListBox_MouseLeftButtonDown does not confirm a second time.
                    isClickConfirmed = true;
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Each new press starts with the flag cleared, before any selection change that press
            // causes.
            isClickConfirmed = false;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Clicking an item that is already selected raises no selection change, so this handler
        /// confirms it; when the click did change the selection, the flag is cleared and nothing
        /// more is done.
        /// </summary>
        private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isClickConfirmed)
            {
                isClickConfirmed = false;
                return;
            }
            ConditionalConfirm();
        }

        private void ScrollBar_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isScrollMouseDown = true;
        }

        public bool SetString(string inputText, IEnumerable<BaseType> targetTypes, SearchLogicType searchLogicType = SearchLogicType.IspGraphicLang, bool needExtendSearchTimerCounter = false)
        {
            bool hasFilterItems = false;
            // With null input, the items, stored text and current logic stay as they were and the
            // result is false.
            if (inputText != null)
            {
                this.inputText = inputText;
                List<ICompletionData> filterItems = new List<ICompletionData>();

                ISearchLogic<ICompletionData> searchLogic;
                if (TryGetSearchLogic(searchLogicType, out searchLogic))
                {
                    // The extend-timer option applies only to the graphic-language logic; the
                    // other logics ignore it.
                    if (searchLogic as IspGraphicLanguageSearchLogic != null)
                    {
                        (searchLogic as IspGraphicLanguageSearchLogic).NeedExtendSearchTimerCounter = needExtendSearchTimerCounter;
                    }
                    if (searchLogic.TryGetMatchedItems(inputText, targetTypes, ref filterItems))
                    {
                        // The current logic changes only when its search finds something, so a
                        // failed search keeps the earlier value for OnConfirm.
                        currentSearchLogic = searchLogicType;
                        hasFilterItems = true;
                    }
                }
                // The list is replaced even when nothing matched, leaving it empty.
                UpdateListboxItemsSource(filterItems);
            }

            if (IsAutoCloseWindow)
            {
                if (hasFilterItems)
                    Visibility = Visibility.Visible;
                else
                    Visibility = Visibility.Hidden;
            }
            return hasFilterItems;
        }

        /// <summary>
        /// False when no logic is found for the type; otherwise the logic's own answer is returned.
        /// </summary>
        public bool IsMemberStringExisted(string varName, SearchLogicType searchLogicType = SearchLogicType.IspGraphicLang)
        {
            ISearchLogic<ICompletionData> searchLogic;
            return TryGetSearchLogic(searchLogicType, out searchLogic) &&
                   searchLogic.IsMemberStringExisted(varName);
        }

        public bool OnConfirm()
        {
            bool isConfirmed = false;
            // With nothing selected, no event is raised, but an auto-close list is still hidden.
            if (SelectedIndex >= 0)
            {
                var strVar = inputText;
                var selected = (SelectedItem as ICompletionData)?.Text;
                // Merging happens only when the text has a dot after its first character and the
                // pick does not start with one; e.g. "fb1.IN" with "OUT" has its last dot at 3, is
                // cut to "fb1." and becomes "fb1.OUT", while "fb1." gets "OUT" added directly.
                if (!selected.StartsWith(".") && //skip if it was a member FB type of FB.IN
                    currentSearchLogic != SearchLogicType.OnlyStepVariable &&
                    currentSearchLogic != SearchLogicType.ApiBlockName &&
                    strVar.LastIndexOf('.') > 0)
                {
                    int dotIndex = strVar.LastIndexOf('.');
                    if (!strVar.EndsWith("."))
                    {
                        strVar = strVar.Remove(dotIndex + 1);
                    }
                    strVar = strVar.Insert(dotIndex + 1, selected);
                }
                else
                {
                    // Step-variable and API-block searches, picks starting with ".", and text
                    // without such a dot all yield the pick alone.
                    strVar = selected;
                }
                VariableSelected?.Invoke(strVar);
                isConfirmed = true;
            }
            if (IsAutoCloseWindow)
            {
                Visibility = Visibility.Hidden;
            }
            return isConfirmed;
        }

        public void OnCancel()
        {
            // The description tooltip is closed before listeners learn that nothing was picked.
            toolTip.IsOpen = false;
            NoItemSelected?.Invoke();
            if (IsAutoCloseWindow)
            {
                Visibility = Visibility.Hidden;
            }
        }

        public void SelectDefaultFirst()
        {
            if (Visibility == Visibility.Visible && SelectedIndex < Items.Count - 1)
            {
                // The key flag is set before the index changes so the selection change it causes
                // is not confirmed.
                isKeySelection = true;
                SelectedIndex = 0;
                ScrollIntoView(SelectedItem);
            }
        }

        public void OnNext()
        {
            // Nothing happens at the last item or while the list is hidden.
            if (Visibility == Visibility.Visible && SelectedIndex < Items.Count - 1)
            {
                isKeySelection = true;
                SelectedIndex += 1;
                ScrollIntoView(SelectedItem);
            }
        }

        public void OnPrevious()
        {
            if (Visibility == Visibility.Visible && SelectedIndex > 0)
            {
                isKeySelection = true;
                SelectedIndex -= 1;
                ScrollIntoView(SelectedItem);
            }
        }

        public void OnPageDown()
        {
            if (Visibility == Visibility.Visible)
            {
                isKeySelection = true;
                // With no selection, paging only selects the first item.
                if (SelectedIndex < 0)
                {
                    SelectedIndex = 0;
                }
                else
                {
                    // Moves by one measured page and stops at the last item; e.g. index 5 with 10
                    // visible in 12 items lands on 11.
                    int selectIndex = SelectedIndex + VisibleItemCount;
                    if (selectIndex < Items.Count)
                    {
                        SelectedIndex = selectIndex;
                    }
                    else
                    {
                        SelectedIndex = Items.Count - 1;
                    }
                }
                ScrollIntoView(SelectedItem);
            }
        }

        public void OnPageUp()
        {
            if (Visibility == Visibility.Visible)
            {
                isKeySelection = true;
                if (SelectedIndex < 0)
                {
                    SelectedIndex = 0;
                }
                else
                {
                    // Moves back by one measured page and stops at index 0.
                    int selectIndex = SelectedIndex - VisibleItemCount;
                    if (selectIndex >= 0)
                    {
                        SelectedIndex = selectIndex;
                    }
                    else
                    {
                        SelectedIndex = 0;
                    }
                }
                ScrollIntoView(SelectedItem);
            }
        }

        /// <summary>
        /// 更新item清單
        /// </summary>
        /// <param name="filterItems"></param>
        protected void UpdateListboxItemsSource(IEnumerable<ICompletionData> filterItems)
        {
            // Items are only sorted by Text; a null input gives a null ItemsSource, which clears
            // the list.
            var distinct = filterItems?.OrderBy(x => x.Text);
            ItemsSource = distinct;
        }

        public DataTemplate GetListboxDataTempalte()
        {
            // Each row shows a 16x16 icon bound to Image with a 2-unit right margin, then a text
            // block bound to Text, laid out side by side.
            FrameworkElementFactory imageFactory = new FrameworkElementFactory(typeof(Image));
            Binding imageBinding = new Binding();
            imageBinding.Path = new PropertyPath("Image");
            imageFactory.SetBinding(Image.SourceProperty, imageBinding);
            imageFactory.SetValue(Image.WidthProperty, 16.0);
            imageFactory.SetValue(Image.HeightProperty, 16.0);
            imageFactory.SetValue(Image.MarginProperty, new Thickness(0, 0, 2, 0)); //margin right

            FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(TextBlock));
            Binding textBinding = new Binding("Text");
            textFactory.SetBinding(TextBlock.TextProperty, textBinding);

            FrameworkElementFactory stackPanel = new FrameworkElementFactory(typeof(StackPanel));

            stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            stackPanel.AppendChild(imageFactory);
            stackPanel.AppendChild(textFactory);

            DataTemplate listboxTemplate = new DataTemplate()
            {
                VisualTree = stackPanel
            };

            return listboxTemplate;
        }

        private void completionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = SelectedItem as ICompletionData;
            // A null selection, such as after the items are replaced, selects the first item and
            // marks it as a default pick; the nested selection change then uses up the flag in
            // ConditionalConfirm instead of confirming.
            if (item == null)
            {
                if (Items.Count > 0)
                {
                    isDefaultSelection = true;
                    SelectedItem = Items[0];
                }
                return;
            }

            var obj = item.Description;
            if (obj != null)
            {
                // A string description gets a fresh tooltip holding a wrapping TextBlock; any
                // other object becomes the content of the current tooltip as it is.
                var text = obj as string;
                if (text != null)
                {
                    CreateNewToolTip();
                    toolTip.Content = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap };
                }
                else
                {
                    toolTip.Content = obj;
                }
                // The tooltip opens only for non-blank string descriptions.
                if (!string.IsNullOrWhiteSpace(text))
                {
                    toolTip.IsOpen = true;
                }
            }
            else
            {
                // Selecting an item without a description closes any tooltip still open.
                toolTip.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the old tooltip before replacing it, so no earlier instance stays open, and
        /// places the new one to the right of the list.
        /// </summary>
        private void CreateNewToolTip()
        {
            toolTip.IsOpen = false;
            toolTip = new ToolTip();
            toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
            toolTip.PlacementTarget = this;
        }
    }
}
