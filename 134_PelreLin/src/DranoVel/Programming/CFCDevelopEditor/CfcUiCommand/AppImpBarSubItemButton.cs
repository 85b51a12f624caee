/*
 * Builds the editor's menu buttons for bookmarks and for sending a selected variable to the data
 * logger or data tracer. AppImpBarSubItemButton stores the CFCEditViewModel that every derived
 * button reads, and passes image and hotkey conversions on to ImageAndHotkeyConverter. Each
 * bookmark button asks the ICommandManager, resolved through Caliburn's IoC, for the
 * CommandViewModel registered under a command type, and takes its shortcut, glyph and caption key
 * from it; a click calls a bookmark method on the view model, and MenuBookmark groups the four
 * buttons. The two data buttons work out a text from the designer's selected element and hand it
 * to a VariableTableViewModel. Enabled, Visible and Caption are worked out again on each read from
 * the controller's CanEdit and the current selection, not stored.
 */
using Obledex.GraphicEngine.CFC;
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Caliburn.Micro;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    /// <summary>
    /// UI GraphicEngine Button 的基底客製化類別
    /// </summary>
    internal class AppImpBarSubItemButton : TBarSubItemButton
    {
        #region ~~~Variable~~~
        /// <summary>
        /// Shared by every derived button and assigned in the base constructor, so it is already
        /// set when a derived constructor body runs and subscribes its click handlers.
        /// </summary>
        protected CFCEditViewModel vModel;
        #endregion

        #region ~~~Constructor~~~
        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="cfcViewModel"> CFCEditViewModel </param>
        internal AppImpBarSubItemButton(CFCEditViewModel cfcViewModel)
        {
            // The base constructor runs before any derived constructor body, which is why the
            // derived constructors can read vModel right away.
            vModel = cfcViewModel;
        }
        #endregion

        #region ~~~Property~~~
        /// <summary> Controller </summary>
        protected Controller pController
        {
            get
            {
                // Read through vModel each time the property is accessed, so it follows whatever
                // Controller the view model currently holds; if vModel is null, this access throws
                // a NullReferenceException instead of returning null.
                return vModel.Controller;
            }
        }
        #endregion

        #region ~~~Function~~~
        /// <summary> KeyGesture 型態轉 System.Windows.Forms.Keys 型態 </summary>
        /// <param name="keyGesture"> KeyGesture </param>
        /// <returns> System.Windows.Forms.Keys </returns>
        protected Keys KeyGestureToFormKeys(KeyGesture keyGesture)
        {
            // Needed because ShortCutKey takes a Windows Forms Keys value, while the command
            // supplies a WPF KeyGesture.
            return ImageAndHotkeyConverter.KeyGestureToFormKeys(keyGesture);
        }

        /// <summary> BitmapImage 轉 Bitmap </summary>
        /// <param name="imageSource"> BitmapImage </param>
        /// <returns> Bitmap </returns>
        protected Image BitmapImageToBitmap(ImageSource imageSource)
        {
            // Turns a WPF ImageSource into the System.Drawing image that the menu item's Image
            // property takes.
            return ImageAndHotkeyConverter.BitmapImageToBitmap(imageSource);
        }

        /// <summary> 從 URI 取得 DrawingImage </summary>
        /// <param name="uri"> Image </param>
        /// <returns> Bitmap </returns>
        protected Image GetDrawingImageFromURI(string uri)
        {
            // Loads the image named by a URI string through the shared converter; MenuBookmark and
            // the data buttons use it, while the bookmark buttons use command glyphs.
            return ImageAndHotkeyConverter.GetDrawingImageFromURI(uri);
        }
        #endregion
    }

    /// <summary>
    /// 書籤_下一個按鈕
    /// </summary>
    internal class ButtonBookmarkNextInDoc : AppImpBarSubItemButton
    {
        //功能及快捷鍵
        private CommandViewModel _BookmarkNext;

        #region ~~~Constructor~~~
        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="cfcViewModel"> CFCEditViewModel </param>
        internal ButtonBookmarkNextInDoc(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // 取得按鈕的快捷鍵
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            // The CommandViewModel looked up by command type supplies three things used here:
            // KeyGesture for the shortcut, Glyph for the image, and Key for the localized caption.
            _BookmarkNext = commandManager.GetCommand(typeof(BookmarkNextInDocCommand));
            this.ShortCutKey = this.KeyGestureToFormKeys(_BookmarkNext.KeyGesture);
            // 取得按鈕圖案
            this.Image = this.BitmapImageToBitmap(_BookmarkNext.Glyph);
            // The null-conditional call means a click does nothing when no view model was passed
            // in.
            OnButtonClickEvt += () => { vModel?.OnNextInDoc(); };
        }
        #endregion

        #region ~~~Property~~~
        /// <inheritdoc />
        public override bool Enabled
        {
            get
            {
                // Count() walks ChildItems, so a document with zero bookmarks disables the button
                // and one or more enables it.
                if (vModel.BookMarkParent.ChildItems.Count() == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                // Hidden whenever the controller does not allow editing, whatever the bookmark
                // count.
                if (!pController.CanEdit)
                {
                    return false;
                }
                return true;
            }
        }

        /// <inheritdoc />
        public override string Caption
        {
            get
            {
                // The caption is looked up from the language manager on each read, using the
                // command's Key, and is not stored in the button.
                return UIFrameworkManager.LanguageManager.GetString(_BookmarkNext.Key);
            }
        }
        #endregion
    }

    /// <summary>
    /// 書籤_上一個按鈕
    /// </summary>
    internal class ButtonBookmarkPreviousInDoc : AppImpBarSubItemButton
    {
        //功能及快捷鍵
        private CommandViewModel _BookmarkPrevious;

        #region ~~~Constructor~~~
        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="cfcViewModel"> CFCEditViewModel </param>
        internal ButtonBookmarkPreviousInDoc(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // 取得按鈕的快捷鍵
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            // Same setup as the next-bookmark button, but driven by the registered
            // BookmarkPreviousInDocCommand.
            _BookmarkPrevious = commandManager.GetCommand(typeof(BookmarkPreviousInDocCommand));
            this.ShortCutKey = this.KeyGestureToFormKeys(_BookmarkPrevious.KeyGesture);
            // 取得按鈕圖案
            this.Image = this.BitmapImageToBitmap(_BookmarkPrevious.Glyph);

            OnButtonClickEvt += () => { vModel?.OnPreviousInDoc(); };
        }
        #endregion

        #region ~~~Property~~~
        /// <inheritdoc />
        public override bool Enabled
        {
            get
            {
                // Enabled under the same rule as the next button: only when at least one bookmark
                // exists.
                if (vModel.BookMarkParent.ChildItems.Count() == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                if (!pController.CanEdit)
                {
                    return false;
                }
                return true;
            }
        }

        /// <inheritdoc />
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString(_BookmarkPrevious.Key);
            }
        }
        #endregion
    }

    /// <summary>
    /// 書籤_清除此文件全部書籤按鈕
    /// </summary>
    internal class ButtonClearAllBookmarksInDoc : AppImpBarSubItemButton
    {
        //功能及快捷鍵
        private CommandViewModel _clearAllBookmark;

        #region ~~~Constructor~~~
        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="cfcViewModel"> CFCEditViewModel </param>
        internal ButtonClearAllBookmarksInDoc(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // 取得按鈕的快捷鍵
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            // The clear-all button draws its shortcut, glyph and caption key from
            // BookmarksClearAllInDocCommand.
            _clearAllBookmark = commandManager.GetCommand(typeof(BookmarksClearAllInDocCommand));
            ShortCutKey = KeyGestureToFormKeys(_clearAllBookmark.KeyGesture);
            // 取得按鈕圖案
            Image = BitmapImageToBitmap(_clearAllBookmark.Glyph);

            // When vModel is null, the null-conditional call skips the clear.
            OnButtonClickEvt += () => { vModel?.OnClearAllInDocBookmarks(); };
        }
        #endregion

        #region ~~~Property~~~
        /// <inheritdoc />
        public override bool Enabled
        {
            get
            {
                // With no bookmarks there is nothing to clear, so the button is disabled.
                if (vModel.BookMarkParent.ChildItems.Count() == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                if (!pController.CanEdit)
                {
                    return false;
                }
                return true;
            }
        }

        /// <inheritdoc />
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString(_clearAllBookmark.Key);
            }
        }
        #endregion
    }

    /// <summary>
    /// 書籤_切換按鈕
    /// </summary>
    internal class ButtonToggleBookmark : AppImpBarSubItemButton
    {
        //功能及快捷鍵
        private CommandViewModel _toggleBookmark;

        #region ~~~Constructor~~~
        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="cfcViewModel"> CFCEditViewModel </param>
        internal ButtonToggleBookmark(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // 取得按鈕的快捷鍵
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            _toggleBookmark = commandManager.GetCommand(typeof(BookmarkToggleCommand));
            ShortCutKey = KeyGestureToFormKeys(_toggleBookmark.KeyGesture);
            // 取得按鈕圖案
            Image = BitmapImageToBitmap(_toggleBookmark.Glyph);

            // The handler checks CanEdit and the selection again at click time. The bookmark is
            // toggled only when editing is allowed and the selected element is a CAVFBGraphic;
            // otherwise the click returns without effect.
            OnButtonClickEvt += () =>
            {
                var gfControl = vModel.CfcContainer.GraphicControl;
                var selectedElement = gfControl.Designer.SelectedElement;
                if (!pController.CanEdit || selectedElement == null || !(selectedElement is CAVFBGraphic))
                {
                    return;
                }
                vModel?.SetResetBookmark();
            };
        }
        #endregion

        #region ~~~Property~~~
        /// <inheritdoc />
        public override bool Enabled
        {
            get
            {
                // Every step of the chain is null-conditional, so a missing container, graphic
                // control or designer gives null, and a null never passes the is-test; the button
                // is then disabled.
                var gfControl = vModel.CfcContainer?.GraphicControl;
                var selectedElement = gfControl?.Designer?.SelectedElement;
                if (selectedElement is CAVFBGraphic)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                if (!pController.CanEdit)
                {
                    return false;
                }
                return true;
            }
        }

        /// <inheritdoc />
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString(_toggleBookmark.Key);
            }
        }
        #endregion
    }

    /// <summary>
    /// 書籤清單
    /// </summary>
    internal class MenuBookmark : AppImpBarSubItemMenu
    {
        #region ~~~Constructor~~~
        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="cfcViewModel"> CFCEditViewModel </param>
        internal MenuBookmark(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // The menu icon comes from a pack URI resource, not from a command glyph.
            this.Image = this.GetDrawingImageFromURI("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tab.ico");

            // 加入UIMenuItems
            this.BtnToggleBookmark = new ButtonToggleBookmark(cfcViewModel);
            // Each child button gets the same view model, so they all share the same bookmark list
            // and controller.
            this.BtnBookmarkPreviousInDoc = new ButtonBookmarkPreviousInDoc(cfcViewModel);
            this.BtnBookmarkNextInDoc = new ButtonBookmarkNextInDoc(cfcViewModel);
            this.BtnClearAllBookmarksInDoc = new ButtonClearAllBookmarksInDoc(cfcViewModel);

            // The order of this list sets the order of the submenu entries: toggle, previous,
            // next, clear all.
            this.AddMenuItemRange(new List<IMenuItem>
            {
                this.BtnToggleBookmark,
                this.BtnBookmarkPreviousInDoc,
                this.BtnBookmarkNextInDoc,
                this.BtnClearAllBookmarksInDoc
            });
        }
        #endregion

        #region ~~~Property~~~
        /// <inheritdoc />
        public override string Caption
        {
            get
            {
                // The caption comes from a fixed resource key, not from a command.
                return UIFrameworkManager.LanguageManager.GetString("BOP_Bookmark");
            }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                // vModel and pController are inherited from AppImpBarSubItemMenu. The whole
                // submenu is shown only when editing is allowed and a CAVFBGraphic is selected, so
                // the previous, next and clear entries are reachable only while such an element is
                // selected.
                if (!pController.CanEdit)
                {
                    return false;
                }

                var gfControl = vModel.CfcContainer?.GraphicControl;
                var selectedElement = gfControl?.Designer?.SelectedElement;
                if (selectedElement is CAVFBGraphic)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region ~~~UIMenuItems~~~
        /// <summary>
        /// BtnToggleBookmark
        /// </summary>
        internal IMenuItem BtnToggleBookmark { get; }

        /// <summary>
        /// BtnBookmarkPreviousInDoc
        /// </summary>
        internal IMenuItem BtnBookmarkPreviousInDoc { get; }

        /// <summary>
        /// BtnBookmarkNextInDoc
        /// </summary>
        internal IMenuItem BtnBookmarkNextInDoc { get; }

        /// <summary>
        /// BtnClearAllBookmarksInDoc
        /// </summary>
        internal IMenuItem BtnClearAllBookmarksInDoc { get; }
        #endregion
    }

    /// <summary>
    /// AddVarToDataLogger選項按鈕
    /// </summary>
    internal class ButtonAddVarToDataLogger : AppImpBarSubItemButton
    {
        #region ~~~Variable~~~

        /// <summary>
        /// VariableTableViewModel
        /// </summary>
        private PelreLin.DranoVel.VariableTable.VariableTableViewModel _variableTableViewModel;

        #endregion ~~~Variable~~~

        #region ~~~Constructor~~~

        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="cfcViewModel"> CFCEditViewModel </param>
        internal ButtonAddVarToDataLogger(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // The VariableTableViewModel is resolved once, here, from the DataContext of the view
            // model's VariableTableView. If that view is missing or of another type, the field
            // stays null: clicks then do nothing and Enabled stays false.
            this._variableTableViewModel = (vModel?.VariableTableView as VariableTable.VariableTableView)?.DataContext as VariableTable.VariableTableViewModel;
            // 讀取按鈕圖片
            this.Image = this.GetDrawingImageFromURI(UI.Utility.Resource.IconPath.GetCommissionPath("CMS_Osciliscope"));
            // SelectedText is worked out again at click time, so the value sent is the selection
            // at the moment of the click.
            OnButtonClickEvt += () => { this._variableTableViewModel?.TryAddVarToDataLogger(this.SelectedText); };
        }

        #endregion ~~~Constructor~~~

        #region ~~~Property~~~

        /// <inheritdoc />
        public override bool Enabled
        {
            // The variable table view model decides whether the text can be added; without one,
            // the button is disabled.
            get { return this._variableTableViewModel?.CanAddVarToDataLogger(this.SelectedText) ?? false; }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                var displayName = this.SelectedText;
               
                // Visibility depends only on whether a name can be derived, so the button can be
                // visible but disabled when the view model refuses the name.
                return !string.IsNullOrEmpty(displayName);
                
            }
        }

        /// <inheritdoc />
        public override string Caption { get { return UIFrameworkManager.LanguageManager.GetString("PRG_AddWatchToDataLogger"); } }

        /// <summary>
        /// 回傳被選取變數值
        /// </summary>
        private string SelectedText
        {
            get
            {
                // An empty string is the result for any selection not handled below, and it hides
                // the button through Visible.
                var selectedText = string.Empty;
                // Every hop is null-conditional, so a missing view model, container, control or
                // designer leaves select null, and the result stays empty.
                var select = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (select is CAVVariableGraphic variable && variable.GraphObject != null)
                {
                    if (variable.GraphObject is InVariable par)
                    {
                        // The input variable's own Expression is used by default.
                        selectedText = par.Expression;
                        // Only with exactly one connection is the block pin name tried; zero or
                        // several connections keep the Expression.
                        if (par.ConnectionList.Count == 1)
                        {
                            // The as-cast yields null when the connection is not a BlockVariable;
                            // block is then null and the Expression is kept.
                            var pin = par.ConnectionList[0] as BlockVariable;
                            var block = pin?.ParentBlock;
                            if (block != null && block.IsEnableInstanceName && par.Expression == "...")
                            {
                                // This applies when the Expression is the literal "..." and the
                                // connected block has instance names enabled. For example,
                                // instance Timer1 with formal parameter IN gives "Timer1.IN".
                                selectedText = $"{block.InstanceName}.{pin.FormalParameter}";
                            }
                        }
                    }
                    else if (variable.GraphObject is OutVariable outVariable)
                    {
                        // Output variables follow the same rule as input variables: take the
                        // Expression, then replace a "..." placeholder with instance.pin when the
                        // single connection is a block pin.
                        selectedText = outVariable.Expression;
                        if (outVariable.ConnectionList.Count == 1)
                        {
                            var pin = outVariable.ConnectionList[0] as BlockVariable;
                            var block = pin?.ParentBlock;
                            if (block != null && block.IsEnableInstanceName && outVariable.Expression == "...")
                            {
                                selectedText = $"{block.InstanceName}.{pin.FormalParameter}";
                            }
                        }
                    }
                }
                else if (select is CAVFBGraphic fbGraphic && fbGraphic?.Block != null && fbGraphic.Block.IsEnableInstanceName)
                {
                    // A selected CAVFBGraphic block with instance names enabled contributes its
                    // bare instance name.
                    selectedText = fbGraphic.Block.InstanceName;
                }

                return selectedText;
            }
        }

        #endregion
    }

    /// <summary>
    /// AddVarToDataTracer選項按鈕
    /// </summary>
    internal class ButtonAddVarToDataTracer : AppImpBarSubItemButton
    {
        #region ~~~Variable~~~

        /// <summary>
        /// VariableTableViewModel
        /// </summary>
        private PelreLin.DranoVel.VariableTable.VariableTableViewModel _variableTableViewModel;

        #endregion ~~~Variable~~~

        #region ~~~Constructor~~~
        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="cfcViewModel"> CFCEditViewModel </param>
        internal ButtonAddVarToDataTracer(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // This is resolved once, in the same way as the data logger button; a null result
            // disables the button and makes clicks do nothing.
            this._variableTableViewModel = (vModel?.VariableTableView as VariableTable.VariableTableView)?.DataContext as VariableTable.VariableTableViewModel;
            // 讀取按鈕圖片
            this.Image = this.GetDrawingImageFromURI(UI.Utility.Resource.IconPath.GetCommissionPath("CMS_Osciliscope"));
            OnButtonClickEvt += () => { this._variableTableViewModel?.TryAddVarToDataTracer(this.SelectedText); };
        }
        #endregion ~~~Constructor~~~

        #region ~~~Property~~~

        /// <inheritdoc />
        public override bool Enabled
        {
            // Uses CanAddVarToDataTracer, not the logger check; it is false when no view model was
            // found.
            get { return this._variableTableViewModel?.CanAddVarToDataTracer(this.SelectedText) ?? false; }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get
            {
                var displayName = this.SelectedText;

                // As with the logger button, the button is shown whenever any name can be derived,
                // whether or not the tracer accepts it.
                return !string.IsNullOrEmpty(displayName);
            }
        }

        /// <inheritdoc />
        public override string Caption { get { return UIFrameworkManager.LanguageManager.GetString("PRG_AddWatchToOscilloscopse"); } }

        /// <summary>
        /// 取得選取值
        /// </summary>
        private string SelectedText
        {
            get
            {
                // This repeats the logger button's derivation step for step, so both buttons
                // produce the same text for the same selection.
                var selectedText = string.Empty;
                var select = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (select is CAVVariableGraphic variable && variable.GraphObject != null)
                {
                    if (variable.GraphObject is InVariable par)
                    {
                        selectedText = par.Expression;
                        if (par.ConnectionList.Count == 1)
                        {
                            var pin = par.ConnectionList[0] as BlockVariable;
                            var block = pin?.ParentBlock;
                            if (block != null && block.IsEnableInstanceName && par.Expression == "...")
                            {
                                // This gives, for example, "Timer1.IN" when the expression is
                                // "..." and it is wired to one pin of an instance-named block.
                                selectedText = $"{block.InstanceName}.{pin.FormalParameter}";
                            }
                        }
                    }
                    else if (variable.GraphObject is OutVariable outVariable)
                    {
                        selectedText = outVariable.Expression;
                        if (outVariable.ConnectionList.Count == 1)
                        {
                            var pin = outVariable.ConnectionList[0] as BlockVariable;
                            var block = pin?.ParentBlock;
                            if (block != null && block.IsEnableInstanceName && outVariable.Expression == "...")
                            {
                                selectedText = $"{block.InstanceName}.{pin.FormalParameter}";
                            }
                        }
                    }
                }
                else if (select is CAVFBGraphic fbGraphic && fbGraphic?.Block != null && fbGraphic.Block.IsEnableInstanceName)
                {
                    // A selected block with instance names enabled contributes only its instance
                    // name.
                    selectedText = fbGraphic.Block.InstanceName;
                }

                return selectedText;
            }
        }
        #endregion

    }
}
