/*
 * Turns a DevExpress combo box into an autocomplete field. On key presses and SetString it asks
 * SearchLogic to match the current Text against BaseTypes. SetString sorts the matches by Text and
 * makes them the ItemsSource, which a template built in code draws as an icon beside a label. The
 * key handlers only open or close the popup from the match result. BaseTypes and SearchLogic must
 * both be set before any matching has an effect, because a missing SearchLogic makes every match
 * call yield null.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Tag.Type;
using DevExpress.Xpf.Editors;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PelreLin.DranoVel.IntelliSense.CustomControl
{
    public class IntelliSenseComboBoxEdit : ComboBoxEdit
    {
        #region - Event -

        public event Action<string> VariableSelected;

        public event Action NoItemSelected;

        #endregion - Event -

        #region - Property -
        /// <summary>
        /// 用於Var類型的控制項, 變數型別
        /// </summary>
        public IEnumerable<BaseType> BaseTypes
        {
            get { return (IEnumerable<BaseType>)GetValue(BaseTypesProperty); }
            set { SetValue(BaseTypesProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so assigning BaseTypes refreshes nothing by itself. The new
        /// value takes effect at the next key event or SetString call.
        /// </summary>
        public static readonly DependencyProperty BaseTypesProperty = DependencyProperty.Register("BaseTypes", typeof(IEnumerable<BaseType>), typeof(IntelliSenseComboBoxEdit));

        /// <summary>
        /// ISearchLogic ICompletionData/嵌入式指令專用的資料型別
        /// </summary>
        public ISearchLogic<ICompletionData> SearchLogic
        {
            get { return (ISearchLogic<ICompletionData>)GetValue(SearchLogicProperty); }
            set { SetValue(SearchLogicProperty, value); }
        }

        /// <summary>
        /// When SearchLogic is unset, each TryGetMatchedItems call below yields null. Neither key
        /// handler then touches the popup, and SetString returns false while replacing ItemsSource
        /// with an empty sequence.
        /// </summary>
        public static readonly DependencyProperty SearchLogicProperty = DependencyProperty.Register("SearchLogic", typeof(ISearchLogic<ICompletionData>), typeof(IntelliSenseComboBoxEdit));

        /// <summary>
        /// Only controls whether SetString may open the popup. When false, SetString still replaces
        /// the items but leaves IsPopupOpen as it was.
        /// </summary>
        public bool IsAutoCloseWindow { get; set; } = true;

        public int VisibleItemCount
        {
            get
            {
                // Gives 0 until the template has produced a ScrollViewer with a nonzero extent,
                // for example before the first layout pass.
                if (VisualChildrenCount > 0)
                {
                    ScrollViewer scrollViewer = IntelliSenseUtility.FindVisualChild<ScrollViewer>(this);

                    if (scrollViewer != null && scrollViewer.ExtentHeight > 0)
                    {
                        // Scales the item count by the visible fraction of the list, with a floor
                        // of 3. For example, 40 items with a viewport of 200 and an extent of 800
                        // give ceil(40*200/800) = 10. Two items that fit entirely give 2, which is
                        // raised to 3.
                        return Math.Max(3, (int)Math.Ceiling(Items.Count * scrollViewer.ViewportHeight / scrollViewer.ExtentHeight));
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Starts true but is never applied in the constructor, so HorizontalContentAlignment keeps
        /// its base value until IsAutoWidth actually changes.
        /// </summary>
        bool isAutoWidth = true;
        public bool IsAutoWidth
        {
            get
            {
                return isAutoWidth;
            }
            set
            {
                if (isAutoWidth != value)
                {
                    isAutoWidth = value;
                    SetHorizontalContentAlignment(isAutoWidth);
                }
            }
        }


        private void SetHorizontalContentAlignment(bool isAutoWidth)
        {
            if (isAutoWidth == true)
            {
                HorizontalContentAlignment = HorizontalAlignment.Stretch;
            }
            else
            {
                HorizontalContentAlignment = HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// A plain CLR property backed by a field, unlike BaseTypes, so it cannot be the target of
        /// a binding.
        /// </summary>
        IEnumerable<BaseType> targetTypes;
        public IEnumerable<BaseType> TargetTypes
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
        #endregion - Property -

        /// <summary>
        /// One ToolTip instance is reused, and its Content is replaced on each selection change.
        /// </summary>
        ToolTip toolTip = new ToolTip();

        public IntelliSenseComboBoxEdit() : base()
        {
            ApplyTemplate();

            // 設定ListBox每一項目的Image與Text
            ItemTemplate = GetListboxDataTempalte();
            // 設定IsTextEditable後Padding才能生效
            IsTextEditable = true;
            // 設定關閉▼符號, 顯示內容為TextBox/ComboBox方式
            ShowEditorButtons = false;
        }

        #region - Override Function -

        /// <summary>
        /// Preview key down fires before the key edits Text, so the match reflects the text as it
        /// was before this key. The matched list is thrown away here. Only a Down press with a true
        /// result opens the popup.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e != null)
            {
                string name = Text;

                List<ICompletionData> list = new List<ICompletionData>();

                bool? notAddEnding = SearchLogic?.TryGetMatchedItems(name, BaseTypes, ref list);

                if (e.Key == Key.Down)
                {
                    if (notAddEnding == true)
                    {
                        IsPopupOpen = true;
                    }
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Preview key up fires after the key has changed Text, so the popup closes as soon as the
        /// new text matches nothing. A null result, meaning no SearchLogic, leaves the popup alone.
        /// Both paths call the base handler exactly once.
        /// </summary>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            if (e != null)
            {
                string name = Text;

                List<ICompletionData> list = new List<ICompletionData>();

                bool? notAddEnding = SearchLogic?.TryGetMatchedItems(name, BaseTypes, ref list);

                if (notAddEnding == false)
                {
                    IsPopupOpen = false;

                    base.OnPreviewKeyUp(e);

                    return;
                }
            }

            base.OnPreviewKeyUp(e);
        }
        #endregion - Override Function -


        #region - Public Function -

        /// <summary>
        /// Runs the same matching as SetString(string) against the control's current Text.
        /// </summary>
        public bool SetString()
        {
            return SetString(Text);
        }

        /// <summary>
        /// 設定Listbox中的Item Key集合(重資料)
        /// </summary>
        /// <param name="inputText"></param>
        public bool SetString(string inputText)
        {
            // Set only when SearchLogic returns true. The method returns this value, and it
            // decides whether the popup may open.
            bool containtsData = false;

            // Code Completion功能
            bool setStringCorrectString = false;

            if (inputText != null && BaseTypes != null)
            {
                List<ICompletionData> list = new List<ICompletionData>();

                bool? notAdddEnding = SearchLogic?.TryGetMatchedItems(inputText, BaseTypes, ref list);

                if (notAdddEnding == true)
                {
                    containtsData = true;

                    // A single match that equals the last dotted segment means the text is already
                    // complete. For "Motor.Sp" with the single match "Speed", the leaf "Sp"
                    // differs and the popup opens. For "Motor.Speed" the leaf equals "Speed" and
                    // the popup is not opened, though it is not closed either.
                    if (list.Count == 1)
                    {
                        string leafText = "";
                        GetLeafText(inputText, ref leafText);

                        if (list.FirstOrDefault().Text.Equals(leafText))
                        {
                            setStringCorrectString = true;
                        }
                    }
                }

                // Runs whether or not anything matched, so items left from an earlier input are
                // dropped when nothing matches now.
                UpdateSortedItems(list);
            }

            // This method can only open the popup. Closing happens in OnPreviewKeyUp.
            if (IsAutoCloseWindow)
            {
                if (containtsData == true && setStringCorrectString == false)
                {
                    IsPopupOpen = true;
                }
            }

            return containtsData;
        }

        /// <summary>
        /// code completion for 嵌入式指令 加入葉節點
        /// </summary>
        /// <param name="inputText"></param>
        /// <param name="leafText"></param>
        private void GetLeafText(string inputText, ref string leafText)
        {
            // Keeps the text after the last dot. "a.b.c" gives "c", "a." gives an empty string,
            // and "abc" has no dot so it is returned whole.
            if (inputText.Contains("."))
            {
                if (inputText.EndsWith("."))
                {
                    leafText = "";
                }
                else
                {
                    int dotIndex = inputText.LastIndexOf(".");

                    leafText = inputText.Remove(0, dotIndex + 1);
                }
            }
            else
            {
                leafText = inputText;
            }
        }

        public bool IsMemberStringExisted(string varName, SearchLogicType searchLogicType = SearchLogicType.IspGraphicLang)
        {
            // Answers false when no SearchLogic is set.
            return SearchLogic?.IsMemberStringExisted(varName) ?? false;
        }

        #endregion - Public Function -

        #region - Function -

        /// <summary>
        /// OrderBy is deferred, so sorting happens when the control enumerates ItemsSource. A null
        /// argument sets ItemsSource to null.
        /// </summary>
        protected void UpdateSortedItems(IEnumerable<ICompletionData> filterItems)
        {
            //排序ListBox項目
            var sortedItems = filterItems?.OrderBy(x => x.Text);

            ItemsSource = sortedItems;
        }

        /// <summary>
        /// Builds the item template in code: a horizontal StackPanel holding a 16x16 Image bound to
        /// each item's Image property, with a 2-unit right margin, and a TextBlock bound to its
        /// Text. Both paths match ICompletionData members.
        /// </summary>
        public DataTemplate GetListboxDataTempalte()
        {
            FrameworkElementFactory imageFactory = new FrameworkElementFactory(typeof(Image));
            Binding bindingImageName = new Binding();
            bindingImageName.Path = new PropertyPath("Image");
            imageFactory.SetBinding(Image.SourceProperty, bindingImageName);
            imageFactory.SetValue(Image.WidthProperty, 16.0);
            imageFactory.SetValue(Image.HeightProperty, 16.0);
            imageFactory.SetValue(Image.MarginProperty, new Thickness(0, 0, 2, 0));

            FrameworkElementFactory textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
            Binding bindingTextName = new Binding("Text");
            textBlockFactory.SetBinding(TextBlock.TextProperty, bindingTextName);

            FrameworkElementFactory panelFactory = new FrameworkElementFactory(typeof(StackPanel));
            panelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panelFactory.AppendChild(imageFactory);
            panelFactory.AppendChild(textBlockFactory);

            DataTemplate template = new DataTemplate();
            template.VisualTree = panelFactory;

            return template;
        }

        /// <summary>
        /// Listbox中的Item Tooltip中呈現Description
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void completionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selections that are not ICompletionData, including a cleared selection.
            if (!(SelectedItem is ICompletionData data))
            {
                return;
            }

            var description = data.Description;

            if (description != null)
            {
                // Description is typed as object. A string is wrapped in a wrapping TextBlock, and
                // any other object becomes the tooltip content directly.
                string stringDescription = description as string;

                if (stringDescription != null)
                {
                    // XML comment (usually ///-comment)
                    toolTip.Content = new TextBlock
                    {
                        Text = stringDescription,
                        TextWrapping = TextWrapping.Wrap
                    };
                }
                else
                {
                    // other tooltip provider which can be used to create a rich tooltip
                    toolTip.Content = description;
                }

                // Only a non-blank string opens the tooltip. Rich content or a blank string is
                // assigned, but IsOpen keeps its previous state.
                if (!string.IsNullOrWhiteSpace(stringDescription))
                {
                    toolTip.IsOpen = true;
                }
            }
            else
            {
                // A null description closes any open tooltip.
                toolTip.IsOpen = false;
            }
        }
        #endregion - Function -
    }
}
