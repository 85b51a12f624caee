/*
 * A WPF user control hosts an instruction editor where the user types an instruction as
 * space-separated words, and it drives an IntelliSense popup by raising events to outside
 * subscribers. Enter and Escape either confirm or cancel the open suggestion list or pass the
 * typed text to the KeyinInstructionViewModel held in DataContext. Each edit is queued on the
 * dispatcher and then located by caret word, which is stored in KeyinIdx. Suggestions are then
 * requested for the first word, or for parameters using pin types supplied by
 * OnGetInstructionPinTypesEvent. SetInstruction later writes a chosen suggestion into word
 * KeyinIdx and puts the caret after it.
 */
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.LibraryUI.KeyinInstruction;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using ColorPattern = PelreLin.DranoVel.Programming.Model.ColorPattern;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// KeyinInstructionView.xaml 的互動邏輯
    /// </summary>
    public partial class KeyinInstructionView : UserControl
    {
        /// <summary>
        /// On Get Instruction Pin Types Event
        /// </summary>
        public event GetInstructionPinTypesHandler OnGetInstructionPinTypesEvent;

        /// <summary>
        /// Get count of "On Get Instruction Pin Types Event"
        /// </summary>
        public int GetInstructionPinTypesEventCount
        {
            get
            {
                // A field-like event is null until something subscribes, so null means zero
                // handlers; otherwise the count is the number of delegates in the multicast
                // invocation list.
                if (OnGetInstructionPinTypesEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnGetInstructionPinTypesEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// On Update IntelliSense Content Event
        /// </summary>
        public event UpdateIntelliSenseContentHandler OnUpdateIntelliSenseContentEvent;

        /// <summary>
        /// Get count of "OnUpdateIntelliSenseContent" Event
        /// </summary>
        public int UpdateIntelliSenseContentCount
        {
            // Same null-means-zero count as the pin types event, so callers can check whether a
            // handler is already attached before adding another.
            get
            {
                if (OnUpdateIntelliSenseContentEvent == null)
                {
                    return 0;
                }
                return OnUpdateIntelliSenseContentEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// On MoveTo Next IntelliSense Item Event
        /// </summary>
        public event MoveToNextIntelliSenseItemHandler OnMoveToNextIntelliSenseItemEvent;

        /// <summary>
        /// Get count of "On MoveTo Next IntelliSense Item" Event
        /// </summary>
        public int MoveToNextIntelliSenseItemCount
        {
            get
            {
                if (OnMoveToNextIntelliSenseItemEvent == null)
                {
                    return 0;
                }
                return OnMoveToNextIntelliSenseItemEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// On MoveTo Previous IntelliSense Item Event
        /// </summary>
        public event MoveToPreviousIntelliSenseItemHandler OnMoveToPreviousIntelliSenseItemEvent;

        /// <summary>
        /// Get count of "On MoveTo Previous IntelliSense Item" Event
        /// </summary>
        public int MoveToPreviousIntelliSenseItemCount
        {
            get
            {
                if (OnMoveToPreviousIntelliSenseItemEvent == null)
                {
                    return 0;
                }
                return OnMoveToPreviousIntelliSenseItemEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// On PageUp IntelliSense Item Event
        /// </summary>
        public event PageUpIntelliSenseItemHandler OnPageUpIntelliSenseEvent;

        /// <summary>
        /// Get count of "On PageUp IntelliSense Item" Event
        /// </summary>
        public int PageUpIntelliSenseCount
        {
            get
            {
                if (OnPageUpIntelliSenseEvent == null)
                {
                    return 0;
                }
                return OnPageUpIntelliSenseEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// On PageDown IntelliSense Item Event
        /// </summary>
        public event PageDownIntelliSenseItemHandler OnPageDownIntelliSenseEvent;

        /// <summary>
        /// Get count of "On PageDown IntelliSense Item" Event
        /// </summary>
        public int PageDownIntelliSenseCount
        {
            get
            {
                if (OnPageDownIntelliSenseEvent == null)
                {
                    return 0;
                }
                return OnPageDownIntelliSenseEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// On Confirm IntelliSense Content Event
        /// </summary>
        public event ConfirmIntelliSenseContentHandler OnConfirmIntelliSenseContentEvent;

        /// <summary>
        /// Get count of "On Confirm IntelliSense Content" Event
        /// </summary>
        public int ConfirmIntelliSenseContentCount
        {
            get
            {
                if (OnConfirmIntelliSenseContentEvent == null)
                {
                    return 0;
                }
                return OnConfirmIntelliSenseContentEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// On Cancel IntelliSense Content Event
        /// </summary>
        public event CancelIntelliSenseContentHandler OnCancelIntelliSenseContentEvent;

        /// <summary>
        /// Get count of "OnCancel IntelliSense Content" Event
        /// </summary>
        public int CancelIntelliSenseContentCount
        {
            get
            {
                if (OnCancelIntelliSenseContentEvent == null)
                {
                    return 0;
                }
                return OnCancelIntelliSenseContentEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// On Hide IntelliSense Popup Event
        /// </summary>
        public event CancelIntelliSenseContentHandler OnHideIntelliSensePopupEvent;

        /// <summary>
        /// Get count of "On CancelIntelliSensePopup" Event
        /// </summary>
        public int HideIntelliSensePopupCount
        {
            get
            {
                if (OnHideIntelliSensePopupEvent == null)
                {
                    return 0;
                }
                return OnHideIntelliSensePopupEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// On Is IntelliSense Content Exist Event
        /// </summary>
        public event IsIntelliSenseContentExistHandler OnIsIntelliSenseContentExistEvent;

        /// <summary>
        /// Get count of "OnIsIntelliSenseContentExist" Event
        /// </summary>
        public int IsIntelliSenseContentExistEventCount
        {
            get
            {
                if (OnIsIntelliSenseContentExistEvent == null)
                {
                    return 0;
                }
                return OnIsIntelliSenseContentExistEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// One-based position of the space-separated word that holds the caret, where 1 is the
        /// first word. InsEditor_EditValueChangedSync sets it, and SetInstruction and
        /// FocusOnInstructionEditor read it to choose which word to replace and where to put the
        /// caret.
        /// </summary>
        private int KeyinIdx = 1;

        /// <summary>
        /// Keyin instruction view
        /// </summary>
        public KeyinInstructionView(KeyEventArgs e)
        {
            this.InitializeComponent();
            // Previewing key presses lets Enter and Escape be handled here before the editor
            // processes them itself.
            this.InsEditor.PreviewKeyDown += InsEditor_PreviewKeyDownHandler;

            // Each relay handler is attached only while the editor's event of the same name has no
            // subscribers, so building a second view over the same editor does not make it raise
            // the relay twice.
            if (this.InsEditor.MoveToNextIntelliSenseItemCount == 0)
            {
                this.InsEditor.OnMoveToNextIntelliSenseItemEvent += this.OnMoveToNextIntelliSenseItemHandler;
            }
            if (this.InsEditor.MoveToPreviousIntelliSenseItemCount == 0)
            {
                this.InsEditor.OnMoveToPreviousIntelliSenseItemEvent += this.OnMoveToPreviousIntelliSenseItemHandler;
            }

            if (this.InsEditor.PageUpIntelliSenseCount == 0)
            {
                this.InsEditor.OnPageUpIntelliSenseEvent += this.OnPageUpIntelliSenseItemHandler;
            }
            if (this.InsEditor.PageDownIntelliSenseCount == 0)
            {
                this.InsEditor.OnPageDownIntelliSenseEvent += this.OnPageDownIntelliSenseItemHandler;
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            // Detaches everything this view attached to the editor, then disposes the editor and
            // drops this view's own subscribers.
            this.InsEditor.PreviewKeyDown -= InsEditor_PreviewKeyDownHandler;
            this.InsEditor.EditValueChanged -= InsEditor_EditValueChanged;

            // Removal mirrors the constructor and runs only when the editor currently has
            // subscribers for that event.
            if (this.InsEditor.MoveToNextIntelliSenseItemCount > 0)
            {
                this.InsEditor.OnMoveToNextIntelliSenseItemEvent -= this.OnMoveToNextIntelliSenseItemHandler;
            }
            if (this.InsEditor.MoveToPreviousIntelliSenseItemCount > 0)
            {
                this.InsEditor.OnMoveToPreviousIntelliSenseItemEvent -= this.OnMoveToPreviousIntelliSenseItemHandler;
            }

            if (this.InsEditor.PageUpIntelliSenseCount > 0)
            {
                this.InsEditor.OnPageUpIntelliSenseEvent -= this.OnPageUpIntelliSenseItemHandler;
            }
            if (this.InsEditor.PageDownIntelliSenseCount > 0)
            {
                this.InsEditor.OnPageDownIntelliSenseEvent -= this.OnPageDownIntelliSenseItemHandler;
            }


            // The editor is disposed before the events are cleared. Nulling the events releases
            // outside subscribers, and because every raise uses ?.Invoke, a late raise after
            // Dispose does nothing.
            this.InsEditor.Dispose();
            this.OnGetInstructionPinTypesEvent = null;
            this.OnUpdateIntelliSenseContentEvent = null;
            this.OnMoveToNextIntelliSenseItemEvent = null;
            this.OnMoveToPreviousIntelliSenseItemEvent = null;
            this.OnPageUpIntelliSenseEvent = null;
            this.OnPageDownIntelliSenseEvent = null;
            this.OnConfirmIntelliSenseContentEvent = null;
            this.OnCancelIntelliSenseContentEvent = null;
            this.OnHideIntelliSensePopupEvent = null;
            this.OnIsIntelliSenseContentExistEvent = null;
        }

        /// <summary>
        /// Set focus to editor after initialize component
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitialized(EventArgs e)
        {
            // Focus is requested after base initialization so typing goes straight into the editor
            // once the view is created.
            base.OnInitialized(e);
            this.InsEditor.Focus();
        }

        /// <summary>
        /// Preview key down handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void InsEditor_PreviewKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // The popup's answer decides the branch. With no subscriber, ?.Invoke yields null,
                // which is not true, so Enter falls through and adds the raw editor text as an
                // instruction.
                if (this.OnIsIntelliSenseContentExistEvent?.Invoke() == true)
                {
                    //confirm IntelliSense
                    this.OnConfirmIntelliSenseContentEvent?.Invoke();
                    // Focus is restored through the dispatcher rather than immediately, so it runs
                    // after this key handler has returned and the confirm work has been posted.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                    {
                        this.FocusOnInstructionEditor();
                    }));
                }
                else
                {
                    ((KeyinInstructionViewModel)this.DataContext).OnAddInstruction(this.InsEditor.Text);
                }
                // Marking the key handled stops the editor from also acting on Enter.
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // Escape follows the same pattern: it closes the suggestion list if one is
                // showing, otherwise it asks the view model to cancel the whole key-in.
                if (this.OnIsIntelliSenseContentExistEvent?.Invoke() == true)
                {
                    //cancel IntelliSense
                    this.OnCancelIntelliSenseContentEvent?.Invoke();
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                    {
                        this.FocusOnInstructionEditor();
                    }));
                }
                else
                {
                    ((KeyinInstructionViewModel)this.DataContext).OnCancel();
                }
                // Handled here for the same reason as Enter, so the editor never sees Escape.
                e.Handled = true;
            }
        }

        
        
        /// <summary>
        /// Runs from the dispatcher queue with the text captured when the edit happened. It finds
        /// which word the caret is in, then asks subscribers to refresh suggestions for either the
        /// instruction name or a parameter.
        /// </summary>
        private void InsEditor_EditValueChangedSync(string edtValue)
        {
            // A null value, such as an editor with no value, refreshes the popup with an empty
            // search string and no type filter.
            if (edtValue == null)
            {
                var tempValue = string.Empty;
                this.OnUpdateIntelliSenseContentEvent?.Invoke(this, Rect.Empty, null, tempValue, SearchLogicType.OTHER, false);
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                {
                    this.FocusOnInstructionEditor();
                }));
                return;
            }
            // Splitting on a single space keeps empty entries. "A  B" gives three words, with an
            // empty one in the middle, and text ending in a space gives a trailing empty word.
            string[] s = edtValue.Split(' ');

            if (edtValue != string.Empty && s != null && s.Length > 0)
            {
                string value = s[0];

                // Walks word lengths, adding one for each separator, until the running length
                // reaches the caret. For "MOV A B" with the caret at 5: 3 < 5, so len becomes 4
                // and KeyinIdx 2; then 5 >= 5 stops at KeyinIdx 2, the word "A". The last word
                // always reaches the full text length, so KeyinIdx never exceeds s.Length.
                this.KeyinIdx = 1;
                int len = 0;
                foreach (string sVal in s)
                {
                    len += sVal.Length;
                    if (len >= this.InsEditor.CaretIndex)
                    {
                        break;
                    }
                    len++;
                    this.KeyinIdx++;
                }

                // When there is only one word or the caret sits in the first one, the first word
                // is searched as a name with no parameter type list.
                if (s.Length == 1 || this.KeyinIdx == 1)
                {
                    this.OnUpdateIntelliSenseContentEvent?.Invoke(this, Rect.Empty, null, value, SearchLogicType.OTHER, false);
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                    {
                        this.FocusOnInstructionEditor();
                    }));
                }
                else
                {
                    // idx counts the words after the first, including a trailing empty word. For
                    // "MOV A " it is 2.
                    int idx = s.Length - 1;
                    List<List<BaseType>> paramTypeLst = new List<List<BaseType>>();
                    GraphicDefition.OBJECT_TYPE instrType = GraphicDefition.OBJECT_TYPE.OBJECT_TYPE_UNKNOWN;
                    // The subscriber fills paramTypeLst and instrType by reference. No subscriber,
                    // or a false return, leaves isSucceed false, and then no refresh happens.
                    bool isSucceed = this.OnGetInstructionPinTypesEvent?.Invoke(value, idx, ref paramTypeLst, ref instrType) == true;

                    if (isSucceed)
                    {
                        //Keyin第一項為方法名稱！
                        if (instrType == GraphicDefition.OBJECT_TYPE.OBJECT_TYPE_METHOD)
                        {
                            // For a method, parameter suggestions appear only once at least two
                            // words follow the name. With "CALL x" (idx 1), nothing is refreshed.
                            if (idx > 1)
                            {
                                var cValue = s[s.Length - 1];
                                // The search text is the last word of the line, whichever word the
                                // caret is in, and it is filtered by the first type list returned.
                                this.OnUpdateIntelliSenseContentEvent?.Invoke(this, Rect.Empty, paramTypeLst[0], cValue, SearchLogicType.PARAMETER, false);
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                                {
                                    this.FocusOnInstructionEditor();
                                }));
                            }
                        }
                        else
                        {
                            // Non-method instructions refresh parameter suggestions from the
                            // second word onward, using the same last-word search text.
                            var cValue = s[s.Length - 1];
                            this.OnUpdateIntelliSenseContentEvent?.Invoke(this, Rect.Empty, paramTypeLst[0], cValue, SearchLogicType.PARAMETER, false);
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                            {
                                this.FocusOnInstructionEditor();
                            }));
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Value change event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void InsEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Both the focus restore and the processing are queued at DataBind priority. The
            // dispatcher runs items of equal priority in the order queued, so focus is restored
            // before the edit is analysed.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
            {
                this.FocusOnInstructionEditor();
            }));

            // Calling with both arguments null reads the editor's current DisplayText, which lets
            // code force a refresh. Otherwise the new value comes from the event, and a null
            // NewValue becomes a null string that the sync method treats as empty.
            string edtValue = sender == null && e == null
                ? this.InsEditor.DisplayText : e.NewValue?.ToString();
            // The value is captured now and handed to the queued call, so the sync method sees the
            // text of this edit even if more edits arrive first.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
            {
                this.InsEditor_EditValueChangedSync(edtValue);
            }));
        }

        /// <summary>
        /// Get keyin x offset
        /// </summary>
        /// <returns></returns>
        public double GetKeyinXOffset()
        {
            // pos.X is this control's origin expressed in editor coordinates, so its negation is
            // the editor's left offset inside this control. For example, an editor 10 units in
            // gives pos.X = -10.
            Point pos = this.TranslatePoint(new Point(0, 0), this.InsEditor);
            // Measures the whole edit value using the editor's font family, style, weight, stretch
            // and size, so the width matches the rendered text.
            FormattedText ft = new FormattedText(this.InsEditor.EditValue == null ? string.Empty : this.InsEditor.EditValue.ToString(),
                TextPattern.Culture,
                FlowDirection.LeftToRight,
                new Typeface(this.InsEditor.FontFamily, this.InsEditor.FontStyle,
                this.InsEditor.FontWeight, this.InsEditor.FontStretch),
                this.InsEditor.FontSize,
                ColorPattern.DefaultStroke,
                null, TextPattern.TextFormatMode);

            // The pure(raw) keyin position --> tag : KeyinXOffsetRaw
            var KeyinXOffsetRaw = -pos.X + ft.Width;

            // Editor offset plus text width gives the x position of the end of the typed text in
            // this control's coordinates. With an offset of 10 and a width of 40, the result is
            // 50.
            return KeyinXOffsetRaw;
        }

        /// <summary>
        /// Set keyin instruction
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string SetInstruction(string str)
        {
            // Rebuilds the line word by word, putting str in place of word KeyinIdx and following
            // every kept word with a space. With "MOV A B", KeyinIdx 2 and str "R1", the result is
            // "MOV R1 B ".
            string ret = string.Empty;
            string edtValue = this.InsEditor.EditValue == null ? string.Empty : this.InsEditor.EditValue.ToString();
            int idx = this.InsEditor.CaretIndex;
            var sArr = edtValue.Split(' ');

            for (int i = 0; i < sArr.Length; i++)
            {
                if (i == (this.KeyinIdx - 1))
                {
                    ret += (str + " ");
                }
                else if ((i != sArr.Length - 1) || sArr[i] != string.Empty)
                {
                    ret += (sArr[i] + " ");
                }
            }

            ((KeyinInstructionViewModel)this.DataContext).InstructionValue = ret;
            // The caret move is queued with the key-in index flag after the view model's
            // InstructionValue is updated, so it reads the rebuilt text and lands just after the
            // inserted word.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
            {
                this.FocusOnInstructionEditor(true);
            }));


            return ret;
        }

        /// <summary>
        /// On Move To Next IntelliSense Item
        /// </summary>
        public void OnMoveToNextIntelliSenseItemHandler()
        {
            // Re-raises the editor's navigation event to this view's own subscribers. With no
            // subscriber, nothing happens.
            this.OnMoveToNextIntelliSenseItemEvent?.Invoke();
        }

        /// <summary>
        /// On Move To Previous IntelliSense Item
        /// </summary>
        public void OnMoveToPreviousIntelliSenseItemHandler()
        {
            this.OnMoveToPreviousIntelliSenseItemEvent?.Invoke();
        }

        /// <summary>
        /// On PageUp IntelliSense Item
        /// </summary>
        public void OnPageUpIntelliSenseItemHandler()
        {
            // Page up and page down are relayed the same way as the single-step moves.
            this.OnPageUpIntelliSenseEvent?.Invoke();
        }

        /// <summary>
        /// On PageDown IntelliSense Item
        /// </summary>
        public void OnPageDownIntelliSenseItemHandler()
        {
            this.OnPageDownIntelliSenseEvent?.Invoke();
        }

        /// <summary>
        /// Focuses this control and then the editor. When asked, it also places the caret right
        /// after the word at KeyinIdx in the view model's InstructionValue.
        /// </summary>
        private void FocusOnInstructionEditor(bool isFocusOnKeyinIndex = false)
        {
            this.Focus();
            this.InsEditor.Focus();

            if (isFocusOnKeyinIndex)
            {
                var instrText = ((KeyinInstructionViewModel)this.DataContext).InstructionValue == null
                    ? string.Empty : ((KeyinInstructionViewModel)this.DataContext).InstructionValue;
                var sArr = instrText.Split(' ');
                int len = 0;
                // Sums each word's length plus one separator for the first KeyinIdx words. For
                // "MOV R1 B " with KeyinIdx 2, that is (3+1)+(2+1) = 7, just before "B". If the
                // text has fewer words than KeyinIdx, len stays 0 and the caret goes to the start.
                if (sArr.Length > (this.KeyinIdx - 1))
                {
                    for (int i = 0; i < this.KeyinIdx; i++)
                    {
                        len += (sArr[i].Length + 1);
                    }
                }
                int idx;
                // Empty text splits into one empty word, which would give len 1, past the end.
                // This check pins the caret to 0 instead.
                if (instrText.Length == 0)
                {
                    idx = 0;
                }
                else
                {
                    idx = len;
                }
                this.InsEditor.Select(idx, 0);
            }
        }

        /// <summary>
        /// Focus on editor
        /// </summary>
        public void FocusEditor()
        {
            this.Focus();
            this.InsEditor.Focus();
            // Puts the caret at the end of the view model's text. InstructionValue must be
            // non-null here, since its Length is read directly.
            this.InsEditor.Select(((KeyinInstructionViewModel)this.DataContext).InstructionValue.Length, 0);
        }
    }
}
