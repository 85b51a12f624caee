/*
 * Provides a text box that filters completion items as the user types and shows them in a list box
 * placed on the same Canvas, just below the box. The constructor registers the search logics. On
 * first load the control moves the list into the parent Canvas and hooks text changes, and each
 * change runs SetString, which asks one search logic for matches and fills the list sorted by
 * text. Key and mouse handlers move the selection and confirm or cancel. Confirming splices the
 * chosen item into the last text given to SetString and raises VariableSelected; cancelling raises
 * NoItemSelected.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.DranoVel.IntelliSense.CustomControl
{
    public class IntelliSenseTextBox : System.Windows.Controls.TextBox ,ICanShowFbMember
    {

        #region Events
        /// <summary>
        /// Raised by OnConfirm with the completed text, that is the input with its last dotted
        /// segment replaced by the chosen item.
        /// </summary>
        public event System.Action<string>                      VariableSelected;
        /// <summary>
        /// Raised by OnCancel on Escape or the Cancel key, whether or not the list is then hidden.
        /// </summary>
        public event Action NoItemSelected;
        #endregion
        public bool CanShowFbMember
        {
            get
            {
                // The fallback to false applies only if the default logic is absent.
                return defaultSearchLogic?.CanShowFbMember??false;
            }
        }

        /// <summary>
        /// Estimates how many rows fit on one page of the list from the ratio of viewport height to
        /// total scroll height.
        /// </summary>
        public int VisibleItemCount
        {
            get
            {
                if (listBox.Items.Count > 0)
                {
                    var scrollViewer = IntelliSenseUtility.FindVisualChild<ScrollViewer>(listBox);
                    if (scrollViewer != null && scrollViewer.ExtentHeight > 0)
                    {

                        // Example: 40 items, viewport 100 and extent 400 give ceil(40*100/400) =
                        // 10; a result of 1 or 2 is raised to 3, so paging moves at least three
                        // rows.
                        return Math.Max(3, (int)Math.Ceiling((listBox.Items.Count * scrollViewer.ViewportHeight) / scrollViewer.ExtentHeight));
                    }
                }
                // Returns 0 when the list is empty, has no ScrollViewer yet or has not been
                // measured, so paging from a selected row then leaves it where it is.
                return 0;
            }
        }
        private bool   isAutoWidth = true;

        /// <summary>
        /// Set or get whether the auto width is true, default is true.
        /// </summary>
        public bool IsAutoWidth
        {
            get
            {
                return isAutoWidth;
            }
            set
            {
                // Only a real change applies the alignment, so the initial true never sets Stretch
                // by itself.
                if (isAutoWidth != value)
                {
                    isAutoWidth = value;
                    SetHorizontalContentAlignment(isAutoWidth);
                }
            }
        }

        /// <summary>
        /// Stretch lets the content fill the box's width; Left keeps it at its natural width.
        /// </summary>
        private void SetHorizontalContentAlignment(bool isAutoWidth)
        {
            if (isAutoWidth)
            {
                this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            }
            else
            {
                this.HorizontalContentAlignment = HorizontalAlignment.Left;
            }
        }
        /// <summary>
        /// Set or get whether Close Window, default is false.
        /// </summary>
        public bool                       IsAutoCloseWindow {get;set;}
        /// <summary>
        /// Set or get whether target types, default is null.
        /// </summary>
        private IEnumerable<BaseType>     targetTypes;
        /// <summary>
        /// Passed to the search logic on every text change; when null at construction, no initial
        /// search runs.
        /// </summary>
        public IEnumerable<BaseType>      TargetTypes
        {
            get
            {
                return targetTypes;
            }
            set
            {
                targetTypes = value;
            }
        }

        /// <summary>
        /// Last text given to SetString; OnConfirm builds its result from this field, not from
        /// Text.
        /// </summary>
        private string                    inputText;
        private List<ISearchLogic<ICompletionData>>  searchLogics;
        /// <summary>
        /// Also held in searchLogics; HCPointerSearchLogic wraps it and CanShowFbMember reads from
        /// it.
        /// </summary>
        private IspGraphicLanguageSearchLogic        defaultSearchLogic;
        /// <summary>
        /// Logic that last produced matches, used by OnConfirm to decide whether to splice after
        /// the last dot; a search with no matches leaves it unchanged.
        /// </summary>
        private SearchLogicType                      currentSearchLogic;



        /// <summary>
        /// The ListBox supplied items for user to select
        /// </summary>
        protected ListBox        listBox       = new ListBox();
        private ToolTip          toolTip = new ToolTip();
        /// <summary>
        /// Parent is not known yet here, so attaching the list to the Canvas waits for the Loaded
        /// event.
        /// </summary>
        public IntelliSenseTextBox(string              inputText, 
                                   IEnumerable<BaseType> types, 
                                   IntelliSenseFunction intelliSenseFunction, 
                                   PouManager           pouManager, 
                                   DutManager           dutManager, 
                                   Guid                 pouId, 
                                   LibraryFunction      libraryFunction,
                                   SearchLogicType      searchLogicType = SearchLogicType.IspGraphicLang)
        {
            this.targetTypes     = types;
            // TryGetSearchLogic passes the integer value of SearchLogicType to TryGetValue on this
            // list, so reordering these Add calls can change which logic a type selects.
            searchLogics         = new List<ISearchLogic<ICompletionData>>();
            defaultSearchLogic   = new IspGraphicLanguageSearchLogic(intelliSenseFunction,pouId);
            searchLogics.Add(defaultSearchLogic);
            searchLogics.Add(new FunctionBlockInstanceSearchLogic(intelliSenseFunction,pouId));
            searchLogics.Add(new SfcPouNameSearchLogic(intelliSenseFunction));
            searchLogics.Add(new StepVariableNameSearchLogic(intelliSenseFunction));
            searchLogics.Add(new HCPointerSearchLogic(defaultSearchLogic));
            searchLogics.Add(new ApiBlockNameSearchLogic(intelliSenseFunction,pouId));

            // Chained assignment: Height becomes 100 and MinWidth takes the same value.
            this.MinWidth = this.Height = 100;
            if (targetTypes != null)
            {
                // Uses the caller's searchLogicType; later text changes fall back to the
                // IspGraphicLang default.
                SetString(inputText, targetTypes, searchLogicType);
            }
            listBox.ItemTemplate = GetListboxDataTempalte();
            // Registered with handledEventsToo so the press still arrives after the ListBoxItem
            // has handled it while selecting itself.
            listBox.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(ListBox_MouseLeftButtonDown), true);

            // Key.Cancel is a different key from Escape; this handler runs even while the list is
            // hidden.
            this.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Cancel)
                {
                    OnCancel();
                }
            };
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The list is attached only when the parent is a Canvas that does not hold it yet;
            // otherwise TextChanged is never hooked and typing does not refilter.
            if (this.Parent is Canvas && !(this.Parent as Canvas).Children.Contains(listBox))
            {
                (this.Parent as Canvas).Children.Add(listBox);
                listBox.MaxHeight             = 100;
                listBox.MinWidth              = 100;
                listBox.HorizontalAlignment   = HorizontalAlignment.Left;
                listBox.VerticalAlignment     = VerticalAlignment.Top;
                listBox.Visibility            = Visibility.Collapsed;
                listBox.KeyDown               += ListBox_KeyDown;
                this.TextChanged              += OnTextChagned;
            }

            // Unsubscribes so later Loaded events do not run this again.
            this.Loaded -= OnLoaded;
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e != null)
            {
                // While the list is hidden, every key reaches the text box unchanged.
                if (listBox.Visibility != System.Windows.Visibility.Visible)
                {
                    base.OnPreviewKeyDown(e);
                    return;
                }

                // Escape returns before base.OnPreviewKeyDown runs.
                if (e.Key == Key.Escape)
                {
                    OnCancel();
                    return;
                }
                else if (e.Key == Key.Return || e.Key == Key.Tab)
                {
                    //处理换行 判断是否回车
                    if (OnConfirm())
                    {
                        // Return or Tab is swallowed only when an item was confirmed; with no
                        // selection the key goes on to the text box.
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Down)
                {
                    // Down with no selection (-1) moves to the first item; e.Handled stays false,
                    // so the text box still sees the key.
                    if (listBox.SelectedIndex < listBox.Items.Count - 1)
                    {
                        listBox.SelectedIndex += 1;
                        listBox.ScrollIntoView(listBox.SelectedItem);
                    }
                }
                else if (e.Key == Key.Up)
                {
                    if (listBox.SelectedIndex > 0)
                    {
                        listBox.SelectedIndex -= 1;
                        listBox.ScrollIntoView(listBox.SelectedItem);
                    }
                }
            }
            base.OnPreviewKeyDown(e);
        }

        public void OnTextChagned(object sender,System.Windows.Controls.TextChangedEventArgs e)
        {
            OnTextChanged();
        }
        /// <summary>
        /// Always searches with the default IspGraphicLang logic, whatever logic the constructor
        /// used.
        /// </summary>
        protected void OnTextChanged()
        {
            SetString(Text, targetTypes);
        }

        protected void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e != null)
            {
                if (e.Key == Key.Escape)
                {
                    OnCancel();
                    return;
                }

                // Keys typed while the list has focus are sent back to the text box. Focus moves
                // before the character arrives, so the typed character lands in the text box and
                // refilters through TextChanged.
                this.Focus();
                // Moves the caret to the end so the typed character goes after the existing text.
                this.CaretIndex = Text.Length;
            }
        }

        private bool TryGetSearchLogic(SearchLogicType type, out ISearchLogic<ICompletionData> instance)
        {
            instance = null;

            // A failed lookup returns false with instance left null.
            if (searchLogics.Any() && searchLogics.TryGetValue((int)type, out var searchLogic))
            {
                instance = searchLogic;
                return true;
            }

            return false;
        }
        #region Event handlers

        private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the first press of a click on an item confirms; presses on the scrollbar or
            // the later presses of a double-click do not.
            if (e.ClickCount == 1 &&
                ItemsControl.ContainerFromElement(listBox, e.OriginalSource as DependencyObject) is ListBoxItem)
            {
                // The result is ignored and the press is not marked handled.
                OnConfirm();
            }
        }

        #endregion

        /// <summary>
        /// Runs one search and refreshes the list; currentSearchLogic changes only on a match. A
        /// null input skips the search and leaves the items as they were. Returns whether the logic
        /// reported matches.
        /// </summary>
        public bool SetString(string inputText,
                       IEnumerable<BaseType> targetTypes, 
                       SearchLogicType       searchLogicType = SearchLogicType.IspGraphicLang)
        {
            bool flag = false;
            if (inputText != null)
            {
                this.inputText = inputText;
                List<ICompletionData> filterItems = new List<ICompletionData>();

                if (TryGetSearchLogic(searchLogicType, out var searchLogic) &&
                    searchLogic.TryGetMatchedItems(inputText, targetTypes, ref filterItems))
                {
                    currentSearchLogic = searchLogicType;
                    flag = true;
                }
                // Runs even when nothing matched; if no logic was found, filterItems is still
                // empty and the list is cleared.
                UpdateListboxItemsSource(filterItems);
            }

            // Visibility follows the result only in auto-close mode, so a null input also hides
            // the list here; otherwise the caller decides when the list appears.
            if (IsAutoCloseWindow)
            {
                if (flag)
                    listBox.Visibility = Visibility.Visible;
                else
                    listBox.Visibility = Visibility.Collapsed;
            }
            return flag;
        }
        /// <summary>
        /// Returns false and raises no event when nothing is selected; it refocuses the text box in
        /// every case.
        /// </summary>
        protected bool OnConfirm()
        {
            bool flag = false;
            if (listBox.SelectedIndex >= 0)
            {
                string text = this.inputText;
                string selected = (listBox.SelectedItem as ICompletionData)?.Text;
                // A dot at index 0 does not count, so ".x" is replaced whole; OnlyStepVariable
                // also replaces the whole text.
                if (currentSearchLogic != SearchLogicType.OnlyStepVariable && text.LastIndexOf('.') > 0)
                {
                   var myint = text.LastIndexOf('.');
                    if (!text.EndsWith("."))
                    {
                        // Example: "Motor.Sp" with "Speed" selected has its last dot at 5;
                        // Remove(6) leaves "Motor.", and Insert(6, ...) gives "Motor.Speed". Input
                        // "Motor." skips the Remove and gives the same result.
                        text = text.Remove(myint + 1);
                    }

                    text = text.Insert(myint + 1, selected);
                }
                else
                {
                    text = selected;
                }

                VariableSelected?.Invoke(text);
                flag = true;
            }
            // Hides this text box, not just the list, whether or not an item was selected.
            if (IsAutoCloseWindow)
                this.Visibility = Visibility.Collapsed;

            this.Focus();
            return flag;
        }
        protected void OnCancel()
        {
            // Unlike a confirm, this hides only the list and leaves the text box visible.
            NoItemSelected?.Invoke();
            if (IsAutoCloseWindow)
                listBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Counterparts of the Up and Down keys for outside callers; they do nothing while the list
        /// is hidden.
        /// </summary>
        public void OnNext()
        {
            if (listBox.Visibility == Visibility.Visible && listBox.SelectedIndex < listBox.Items.Count - 1)
            {
                listBox.SelectedIndex += 1;
                listBox.ScrollIntoView(listBox.SelectedItem);
            }
        }

        public void OnPrevious()
        {
            if (listBox.Visibility == Visibility.Visible && listBox.SelectedIndex > 0)
            {
                listBox.SelectedIndex -= 1;
                listBox.ScrollIntoView(listBox.SelectedItem);
            }
        }

        /// <summary>
        /// Moves down one visible page, clamped to the last item; with nothing selected it selects
        /// the first item instead.
        /// </summary>
        public void OnPageDown()
        {
            if (listBox.Visibility == Visibility.Visible)
            {
                if (listBox.SelectedIndex < 0)
                {
                    listBox.SelectedIndex = 0;
                }
                else
                {
                    // Example: selection 5, a page of 10 and 12 items give 15, past the end, so 11
                    // is selected.
                    var nextIndex = listBox.SelectedIndex + VisibleItemCount;

                    if (nextIndex < listBox.Items.Count)
                    {
                        listBox.SelectedIndex = nextIndex;
                    }
                    else
                    {
                        listBox.SelectedIndex = listBox.Items.Count - 1;
                    }
                }
                
                listBox.ScrollIntoView(listBox.SelectedItem);
            }
        }

        public void OnPageUp()
        {
            if (listBox.Visibility == Visibility.Visible)
            {
                if (listBox.SelectedIndex < 0)
                {
                    listBox.SelectedIndex = 0;
                }
                else
                {
                    // Example: selection 4 and a page of 10 give -6, which clamps to 0.
                    var nextIndex = listBox.SelectedIndex - VisibleItemCount;

                    if (nextIndex >= 0)
                    {
                        listBox.SelectedIndex = nextIndex;
                    }
                    else
                    {
                        listBox.SelectedIndex = 0;
                    }
                }
                
                listBox.ScrollIntoView(listBox.SelectedItem);
            }
        }

        protected void UpdateListboxItemsSource(IEnumerable<ICompletionData> filterItems)
        {
            // OrderBy uses the default string comparer, which is culture-sensitive, and runs
            // lazily when the list enumerates ItemsSource; a null argument clears the list.
            var orderedList = filterItems?.OrderBy(x => x.Text);
            listBox.ItemsSource = orderedList;
        }

        protected void UpdateListboxPosition()
        {
            // Needs Parent to be a Canvas. Because OnLoaded aligned the list top-left, the margin
            // acts as its position: a box at (50, 20) with padding 2 and Height 100 gives margin
            // (52, 122).
            var transform       = this.TransformToAncestor(this.Parent as Canvas);
            Point lefttop       = transform.Transform(new Point(0, 0));
            double x            = lefttop.X;
            double y            = lefttop.Y;
            x += Padding.Left;
            y += Padding.Top;
            var thickness       = new Thickness(x, y + this.Height, 0, 0);
            listBox.SetCurrentValue(ListBox.MarginProperty, thickness);
        }



        /// <summary>
        /// With no items this only hides the list and leaves the old items in place.
        /// </summary>
        protected void ShowListbox(IEnumerable<ICompletionData> filterItems)
        {
            if (filterItems.Any())
            {
                UpdateListboxPosition();
                UpdateListboxItemsSource(filterItems);
                listBox.SelectedIndex = 0;
                listBox.Visibility    = Visibility.Visible;
            }
            else
            {
                listBox.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Builds the item template in code: a horizontal row with a 16x16 icon bound to each
        /// item's Image and a TextBlock bound to its Text.
        /// </summary>
        public DataTemplate GetListboxDataTempalte()
        {
            FrameworkElementFactory imageFactory = new FrameworkElementFactory(typeof(Image));
            Binding imgSourceBinding = new Binding();
            imgSourceBinding.Path = new PropertyPath("Image");
            imageFactory.SetBinding(Image.SourceProperty, imgSourceBinding);
            imageFactory.SetValue(Image.WidthProperty, 16.0);
            imageFactory.SetValue(Image.HeightProperty, 16.0);
            imageFactory.SetValue(Image.MarginProperty, new Thickness(0, 0, 2, 0));

            FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(TextBlock));
            Binding textBinding = new Binding("Text");
            textFactory.SetBinding(TextBlock.TextProperty, textBinding);

            FrameworkElementFactory dataFactory = new FrameworkElementFactory(typeof(StackPanel));
            dataFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            dataFactory.AppendChild(imageFactory);
            dataFactory.AppendChild(textFactory);
            DataTemplate data = new DataTemplate
            {
                VisualTree = dataFactory
            };
            return data;
        }
    }
}
