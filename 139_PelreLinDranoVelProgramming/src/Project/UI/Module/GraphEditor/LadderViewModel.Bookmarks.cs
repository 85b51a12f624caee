/*
 * Keeps the ladder editor in step with function-block variable edits, manages the document's
 * bookmarks, routes hotkeys and writes a contact's state to the device. Function-block POUs are
 * kept in FBUsages with event handlers attached, so renames, type and class edits trigger a usage
 * refresh on the canvas view model. Bookmarks live in two places: markers drawn on the canvas
 * through LadderEditorVM, and IBookMarkItem children under bookmarkParent, which InitBookMark
 * fetches from the IoC bookmark manager. Most public bookmark methods update the canvas first and
 * then the bookmark tree. Bookmark lines are one-based network numbers, while the canvas reports
 * zero-based indexes, so several methods add 1 when converting.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Caliburn.Micro;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;


namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Ladder editor view model
    /// </summary>
    public partial class LadderViewModel :
        DeviceDocumentPanelViewModel,
        IToolBoxFunction,
        IShowToolBox,
        ILibraryFunction,
        IDisposable,
        IPouEditor,
        IVarEditor, 
        IPreCheck,
        ICommandRerouter,
        IBookmarkBase, 
        IFindReplace, 
        IBatchReplaceRegister,
        IFindAllReference,
        IObserver,
        ISetRegisterable,
        IDebugable,
        IGraphicLangAddressUsages,
        IApiToolBoxFunction
    {
        #region FB's variable PropertyChanged event handler setter
        /// <summary>
        /// Detaches this editor's handlers from every tracked POU's worksheet and variables, then
        /// empties the map. Returns how many POUs were detached, or 0 when FBUsages is null or
        /// empty.
        /// </summary>
        private int DisposeFBusages()
        {
            int iResult = 0;
            if (FBUsages != null)
            {
                foreach (var onePair in FBUsages)
                {
                    POU pouTmp = onePair.Value;
                    // Both the collection handler and each variable's handler must be removed, or
                    // the POU keeps this editor alive and keeps calling into it after disposal.
                    pouTmp.GetVarWorkSheet().VariableWorkSheet.CollectionChanged -= FB_VariableWorkSheet_CollectionChanged;
                    foreach (Variable var in pouTmp.GetVarWorkSheet().VariableWorkSheet)
                    {
                        ((NotifyPropertyChanged)var).PropertyChanged -= FB_Variable_PropertyChanged;
                    }
                    // Counts POUs, not variables, so a map holding 3 function blocks returns 3
                    // however many variables they declare.
                    iResult++;
                }
                // Clearing only after every unsubscribe means no entry is dropped while its
                // handlers are still attached.
                FBUsages.Clear();
            }
            return iResult;
        }
        /// <summary>
        /// Registers a function block under its name and subscribes to its variable changes. Always
        /// returns true.
        /// </summary>
        private bool AddFBusage(string fbName, POU fbPOU)
        {
            // The map is created lazily, so DisposeFBusages must allow for a null FBUsages.
            if (FBUsages == null)
            {
                FBUsages = new Dictionary<string, POU>();
            }
            // If the key is exists, remove first.
            if (FBUsages.ContainsKey(fbName))
            {
                // Re-registering a name, even with the same POU, first detaches the old handlers.
                // This stops the same handler being attached twice and firing twice per change.
                POU oldPOU = FBUsages[fbName];
                oldPOU.GetVarWorkSheet().VariableWorkSheet.CollectionChanged -= FB_VariableWorkSheet_CollectionChanged;
                foreach (Variable var in oldPOU.GetVarWorkSheet().VariableWorkSheet)
                {
                    ((NotifyPropertyChanged)var).PropertyChanged -= FB_Variable_PropertyChanged;
                }
                // Removing before Add is required because Dictionary.Add throws on an existing
                // key.
                FBUsages.Remove(fbName);
            }
            // This is a new key, add it. 
            FBUsages.Add(fbName, fbPOU);
            // Only variables present right now get a PropertyChanged handler. The
            // CollectionChanged handler is the one that can react to variables added later.
            fbPOU.GetVarWorkSheet().VariableWorkSheet.CollectionChanged += FB_VariableWorkSheet_CollectionChanged;
            // Each variable is cast to NotifyPropertyChanged, so every entry in the worksheet must
            // derive from that type.
            foreach (Variable var in fbPOU.GetVarWorkSheet().VariableWorkSheet)
            {
                ((NotifyPropertyChanged)var).PropertyChanged += FB_Variable_PropertyChanged;
            }
            return true;
        }
        /// <summary>
        /// Reacts to edits of a function block's variables by asking the canvas view model to
        /// recompute where that block is used.
        /// </summary>
        private void FB_Variable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Variable tmpVar = sender as Variable;
            // A change to class, name or data type can change how the block's pins are drawn, so
            // usages are refreshed under the worksheet the variable currently belongs to.
            if (e.PropertyName == "VariableClass" || e.PropertyName == "Name" || e.PropertyName == "DataType")
            {
                ((((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM).RefreshFBusage(tmpVar.VarWorkSheetName, true);
            }
            else if (e.PropertyName == "VarWorkSheetName")
            {
                // An emptied worksheet name on a non-local variable means it has left its
                // worksheet. The refresh therefore has to use OldVarWorkSheetName, because the
                // current name no longer identifies the block.
                if (tmpVar.VarWorkSheetName == string.Empty && tmpVar.VariableClass != VarScope.Local)
                {
                    var canvasVM = (((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
                    // The canvas is redrawn only when the refresh reports at least one affected
                    // usage, which avoids a full UpdateCanvas when nothing changed.
                    if (canvasVM.RefreshFBusage(tmpVar.OldVarWorkSheetName, true) > 0)
                    {
                        canvasVM.UpdateCanvas(false);
                    }
                }
            }
        }
        #endregion

        #region IBookmarkManager implementation
        /// <summary>
        /// Gets or sets the with bookmark's parent item.
        /// </summary>
        /// <inheritdoc/>
        /// <value>
        /// The with bookmark's parent item.
        /// </value>
        public IBookMarkItem BookMarkParent
        {
            // Holds the per-document bookmark node. The setter lets code outside replace it
            // without rebinding ClearAllInDocEvent.
            get { return bookmarkParent; }
            set { bookmarkParent = value; }
        }

        /// <summary>
        /// Initializes the Ladder EditorViewModel.
        /// </summary>
        public void InitBookMark()
        {
            // The null check makes initialisation run once. UnBindBookmarkEvent resets the field
            // to null, which allows it to run again.
            if (bookmarkParent == null)
            {
                // The node is looked up by both DisplayName and GlobalId, so documents whose
                // display names match are still told apart by id.
                var bookmarkManager = IoC.Get<IBookMarkManager>();
                bookmarkParent = bookmarkManager.GetItem(this.DisplayName, this.GlobalId);
                BindBookmarkEvent(bookmarkParent);
                var handleBookmarkItems = BookMarkParent.ChildItems;
                if (handleBookmarkItems.Any())
                {
                    // Iterates over a ToList snapshot, so the assignments cannot be affected if
                    // ChildItems changes during the loop.
                    foreach (var item in handleBookmarkItems.ToList())
                    {
                        // Existing bookmarks, for example ones restored with the project, get a
                        // double-click handler that navigates in this editor. New items get
                        // OnMoveToBookmark through their constructor in GetCurrentBookmarkItem.
                        item.OnDoubleClick = this.onBookMarkShow;
                    }
                }
                //Reload bookmarks in the beginning
                ReloadBookmarks( bookmarkParent.ChildItems);

                //Get network index from selected bookmark 
                InitialNetworkIndexBySelectedBookmark();
            }
        }

        /// <summary>
        /// Reload bookmarks on the canvas.
        /// </summary>
        /// <param name="bookmarks"></param>
        private void ReloadBookmarks(IEnumerable<IBookMarkItem> bookmarks)
        {
            ((((LadderEditorView as LadderEditorView)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM)
                ?.GraphicCanvasModel()?.ReloadBookmarks(bookmarks);
        }

        /// <summary>
        /// Initializes the network index by selected bookmark.
        /// </summary>
        private void InitialNetworkIndexBySelectedBookmark()
        {
            // Uses the bookmark manager's currently selected item to choose which network this
            // editor should open on.
            var manager = IoC.Get<IBookMarkManager>();
            var item = manager.SelectedItem;
            if (item != null)
            {
                // A null Line or a value of 0 or less counts as having no target network, so
                // initialNetworkIndex keeps its previous value.
                if (item.Line != null && item.Line.Value > 0)
                {
                    var graphCanvasModel = ((((LadderEditorView as LadderEditorView)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM)?.GraphicCanvasModel();
                    if (graphCanvasModel != null)
                    {
                        // The value is only stored here, and only when a canvas model already
                        // exists. Other code is expected to scroll to it.
                        this.initialNetworkIndex = (int) item.Line;
                    }
                }
            }
        }

        /// <summary>
        /// Has the signature the OnDoubleClick slot expects and just forwards to the shared
        /// navigation path.
        /// </summary>
        private void onBookMarkShow(BookMarkEventArgs e)
        {
            OnMoveToBookmark(e);
        }

        /// <summary>
        /// Binds the bookmark event.
        /// </summary>
        /// <param name="bookmarkParent">The bookmark parent.</param>
        private void BindBookmarkEvent(IBookMarkItem bookmarkParent)
        {
            // Subscribing here means a "clear all in document" raised by the bookmark node also
            // removes the canvas markers, via OnClearAllBookmark.
            if (bookmarkParent != null)
            {
                bookmarkParent.ClearAllInDocEvent += OnClearAllBookmark;
            }

        }


        /// <summary>
        /// Un binds the bookmark event.
        /// </summary>
        /// <param name="bookmarkParent">The bookmark parent.</param>
        private void UnBindBookmarkEvent(ref IBookMarkItem bookmarkParent)
        {
            // Takes the reference by ref so that setting it to null also resets the caller's
            // variable, normally the bookmarkParent field. This re-arms InitBookMark.
            if (bookmarkParent != null)
            {
                // Every child's OnDoubleClick is set to null as well, so no bookmark item keeps a
                // reference to this editor after unbinding.
                bookmarkParent.ClearAllInDocEvent -= OnClearAllBookmark;
                bookmarkParent.ChildItems.ForEach(x =>
                {
                    x.OnDoubleClick = null;
                });
                bookmarkParent = null;
            }
        }

        /// <summary>
        /// Handler of Clear all bookmarkds in document.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BookMarkEventArgs"/> instance containing the event data.</param>
        protected void OnClearAllBookmark(object sender, BookMarkEventArgs e)
        {
            (((LadderEditorView as UserControl)?.DataContext as LadderEditorVM)).OnClearAllBookmark();
        }

        /// <summary>
        /// Gets or sets the index of the book.
        /// </summary>
        /// <value>
        /// The index of the book.
        /// </value>
        public int BookIndex { get; set; }

        /// <summary>
        /// Gets or sets the book u uid.
        /// </summary>
        /// <value>
        /// The book u uid.
        /// </value>
        public Guid BookUUID { get; set; }

        /// <summary>
        /// Gets the current bookmark item
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="networkIndex"></param>
        /// <returns></returns>
        private BookMarkItem GetCurrentBookmarkItem(long networkID = 0L, int networkIndex = 0)
        {
            // Builds a bookmark item for a network. When both arguments are 0 it uses the canvas's
            // current network, and it returns null when no network can be resolved.
            var ladderEditorVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var ladderCanvasVM = (ladderEditorVM.LadderCanvasView as UserControl)?.DataContext as LadderCanvasVM;
            
            // A networkIndex of 0 means "use the canvas's current network number". Callers that
            // pass an index convert it from zero-based to one-based first.
            BookIndex = networkIndex != 0 ? networkIndex : ladderCanvasVM.GetCurrentNetworkNum();
            var strDefaultName = "Network ";
            // The display name is "Network " followed by the number in parentheses, so BookIndex 3
            // gives "Network (3)". UpdateBookmarkInfo builds the same format.
            var displayName = string.Format("{0}({1})", strDefaultName, BookIndex.ToString());
            var bookmarkItem = new BookMarkItem(this.BookMarkParent.ContentId, displayName, BookIndex, OnMoveToBookmark);
            // ContentId identifies the network. It is the canvas's current network UUID when
            // networkID is 0, and otherwise the GUID that LongToGuid builds from the given id.
            bookmarkItem.ContentId = networkID == 0L ? ladderCanvasVM.GetCurrentNetworkUUID() : PelreLin.DranoVel.Programming.Model.Utilities.LongToGuid(networkID);
            // When the inline ST editor is showing, the caret line inside it is stored too, so the
            // bookmark points within the inline code.
            if (ladderEditorVM.IsShowActiveInlineEditor())
            {
                bookmarkItem.InlineLineNumber = (InlineSTView as STView).CurrentLineNumber;
            }
            // If the resolved id matches the GUID produced for id 0, no network was identified,
            // and null tells callers to add nothing.
            if (bookmarkItem.ContentId.ToString() == PelreLin.DranoVel.Programming.Model.Utilities.LongToGuid(0L).ToString())
            {
                bookmarkItem = null;
            }
            return bookmarkItem;
        }

        /// <summary>
        /// Toggle a bookmark in the document
        /// </summary>
        public void ToggleBookmark()
        {
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnToggleBookmark();
            // The canvas marker is toggled first. The item is then created for the current network
            // and handed to AddChildItem.
            var bookmarkItem = GetCurrentBookmarkItem();
            if (bookmarkItem != null)
            {
                this.BookMarkParent?.AddChildItem(bookmarkItem);
            }
        }
        /// <summary>
        /// Overload for a specific network. networkIndex is zero-based here, so network index 0
        /// becomes bookmark number 1.
        /// </summary>
        public void ToggleBookmark(long networkID, int networkIndex)
        {
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnToggleBookmark(networkID);
            // Adding 1 also keeps the value away from 0, which GetCurrentBookmarkItem would read
            // as "use the current network".
            var bookmarkItem = GetCurrentBookmarkItem(networkID, networkIndex + 1);
            if (bookmarkItem != null)
            {
                this.BookMarkParent?.AddChildItem(bookmarkItem);
            }
        }
        /// <summary>
        /// Show or hides all bookmarks in the document
        /// </summary>
        public void ShowHideBookmarks()
        {
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnShowHideBookmarks();
        }

        /// <summary>
        /// Enables a bookmark in the document
        /// </summary>
        public void EnableBookmark()
        {
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnEnableBookmark();
            // Like ToggleBookmark, the item for the current network is passed to AddChildItem
            // after the canvas update.
            var bookmarkItem = GetCurrentBookmarkItem();
            if (bookmarkItem != null)
            {
                this.BookMarkParent?.AddChildItem(bookmarkItem);
            }
        }
        /// <summary>
        /// Takes a specific network id and a zero-based index, and adds 1 to the index the same way
        /// the targeted ToggleBookmark does.
        /// </summary>
        public void DisableBookmark(long networkID, int networkIndex)
        {
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnDisableBookmark(networkID);
            var bookmarkItem = GetCurrentBookmarkItem(networkID, networkIndex + 1);
            if (bookmarkItem != null)
            {
                this.BookMarkParent?.AddChildItem(bookmarkItem);
            }
        }
        /// <summary>
        /// Passing 0L to the canvas and calling GetCurrentBookmarkItem with its defaults both
        /// target the current network.
        /// </summary>
        public void DisableBookmark()
        {
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnDisableBookmark(0L);
            var bookmarkItem = GetCurrentBookmarkItem();
            if (bookmarkItem != null)
            {
                this.BookMarkParent?.AddChildItem(bookmarkItem);
            }
        }

        /// <summary>
        /// Called when [bookmarks update sort index handler].
        /// </summary>
        /// <param name="bookIndexInfos">The book index infos.</param>
        private void OnBookmarksUpdateSortIndexHandler(Dictionary<Guid, int> bookIndexInfos)
        {
            // Applies new positions after networks are reordered. Each key is a bookmark's
            // ContentId and each value is the network's new zero-based index.
            foreach (var info in bookIndexInfos)
            {
                // Keys that match no child bookmark are skipped.
                var bookmark = this.BookMarkParent.GetChildItem(info.Key);
                if (bookmark != null)
                {
                    UpdateBookmarkInfo(info, bookmark);
                }
            }
        }

        /// <summary>
        /// Updates the bookmark information.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="bookmark">The bookmark.</param>
        private static void UpdateBookmarkInfo(KeyValuePair<Guid, int> info, IBookMarkItem bookmark)
        {
            // Converts the zero-based index to the one-based number used everywhere else. A value
            // of 4 gives "Network (5)" and sort index 5.
            var strDefaultName = "Network ";
            var displayName = string.Format("{0}({1})", strDefaultName, (info.Value + 1).ToString());
            bookmark.UpdateDisplayName(displayName);
            // The sort index is updated together with the name, so ordering and label agree.
            bookmark.UpdateSortIndex(info.Value + 1);
        }

        /// <summary>
        /// Moves the cursor to the next bookmark in the document
        /// </summary>
        public void NextBookmark()
        {
            (this.BookMarkParent)?.GetNext();
        }

        /// <summary>
        /// Moves the cursor to the previous bookmark in the document
        /// </summary>
        public void PreviousBookmark()
        {
            (this.BookMarkParent)?.GetPrevious();
        }

        /// <summary>
        /// Clears out all of the bookmarks in the document.
        /// </summary>
        public void RemoveAllBookmarks()
        {
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnClearAllBookmark();
            // The canvas markers are cleared before the bookmark tree, matching the order used by
            // the other clear and toggle methods.
            this.BookMarkParent?.ClearAll();
        }

        /// <summary>
        /// Moves the cursor to the next bookmark from the current active editor. Searches will wrap to the top of the next document if there are not more bookmarks in the current document
        /// </summary>
        public void NextInDocBookmark()
        {
            // Finds the first bookmark after the current network in the order ChildItems returns
            // them. If there is none, it wraps to the first bookmark of this same document.
            var canvasVM = (((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM)
                .LadderCanvasView as UserControl)?.DataContext as LadderCanvasVM;
            // The canvas index is zero-based, while bookmark Line values are one-based network
            // numbers, so 1 is added before comparing.
            var currentLineNumber = canvasVM.CurrentNetworkIndex() + 1;
            var sortedBookMarkItem = this.bookmarkParent.ChildItems.AsEnumerable();
            var firstNext = sortedBookMarkItem.FirstOrDefault(x => x.Line > currentLineNumber);
            if (firstNext == null)
            {
                firstNext = sortedBookMarkItem.FirstOrDefault();
            }
            if (firstNext != null)
            {
                this.OnMoveToBookmark(new BookMarkEventArgs(firstNext));
            }
        }

        /// <summary>
        /// Moves the cursor to the previous bookmark from the current active editor. Searches will wrap to the bottom of the previous document if there are not more bookmarks in the current document
        /// </summary>
        public void PreviousInDocBookmark()
        {
            // Mirror of NextInDocBookmark. It picks the last bookmark before the current network
            // and wraps to the last child when there is none.
            var canvasVM = (((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM)
                .LadderCanvasView as UserControl)?.DataContext as LadderCanvasVM;
            var currentLineNumber = canvasVM.CurrentNetworkIndex() + 1;
            var sortedBookMarkItem = this.bookmarkParent.ChildItems.AsEnumerable();
            var lastPrevious = sortedBookMarkItem.LastOrDefault(x => x.Line < currentLineNumber);
            if (lastPrevious == null)
            {
                lastPrevious = sortedBookMarkItem.LastOrDefault();
            }
            if (lastPrevious != null)
            {
                this.OnMoveToBookmark(new BookMarkEventArgs(lastPrevious));
            }
        }

        /// <summary>
        /// Clears out all of the bookmarks in the current active editor.
        /// </summary>
        public void ClearInDocBookmarks()
        {
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnClearAllBookmark();
            // Unlike RemoveAllBookmarks, the node is asked to clear only this document's items,
            // through ClearAllInDoc.
            this.BookMarkParent?.ClearAllInDoc();
        }

        /// <summary>
        /// Move to bookmark on line of Ladder.
        /// </summary>
        /// <param name="item">The item.</param>
        private void OnMoveToBookmark(BookMarkEventArgs item)
        {
            // Single navigation path used by double-click, in-document next and previous, and new
            // bookmark items.
            if (item == null)
            {
                return;
            }
            // The document is activated before scrolling, so the jump happens in the editor the
            // user sees.
            this.Activate();
            ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnMoveToBookmark(item.Item.Line.Value);
        }
        #endregion

        #region ICommandRerouter

        /// <summary>
        /// Whether or not the rule applies to the given KeyEventArgs instance.
        /// </summary>
        /// <param name="e">
        /// The KeyEventArgs value (possibly from <see cref="Keyboard.KeyDown"/>) to evaluate.
        /// </param>
        /// <returns>
        /// A boolean: true if the rule is applicable for the given parameter, false otherwise.
        /// </returns>
        public bool IsCommonHotKey(KeyEventArgs e)
        {
            // Hotkey classification is delegated to the editor view model, which owns the key
            // bindings.
            return ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).IsCommonHotKey(e);
        }

        /// <summary>
        /// Whether or not the rule applies to the given KeyEventArgs instance.
        /// </summary>
        /// <param name="e">
        /// The KeyEventArgs value (possibly from <see cref="Keyboard.KeyDown"/>) to evaluate.
        /// </param>
        /// <returns>
        /// A boolean: true if the rule is applicable for the given parameter, false otherwise.
        /// </returns>
        public bool IsDirectionKey(KeyEventArgs e)
        {
            bool bIndirectionKey = false;
            // Only the four arrow keys count. Modifier keys are not checked, so Shift+Left also
            // returns true.
            switch (e.Key)
            {
                case System.Windows.Input.Key.Left:
                case System.Windows.Input.Key.Right:
                case System.Windows.Input.Key.Up:
                case System.Windows.Input.Key.Down:
                    bIndirectionKey = true;
                    break;
            }
            return bIndirectionKey;
        }

        /// <summary>
        ///LadderTool button Hotkey
        /// </summary>
        public bool IsLadderToolButtonKey(KeyEventArgs e)
        {
            // Delegates, like IsCommonHotKey, to the editor view model.
            return ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).IsLadderToolButtonKey(e);
        }

        /// <summary>
        /// Returns true when the key was handled. Ctrl+Shift+S is handled here, and every other key
        /// goes to the editor view model.
        /// </summary>
        public bool OnExecuteLadderToolButtonKey(KeyEventArgs e)
        {
            var bProcessed = false;
            // Both left and right variants of Shift and Ctrl are accepted. The modifier state is
            // read live from Keyboard rather than from the event.
            if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift))
            {
                if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                {
                    if (e.Key == System.Windows.Input.Key.S)
                    {
                        // Ctrl+Shift+S moves focus between the variable table and the ladder
                        // canvas, in whichever direction is opposite to the current FocusView.
                        if (FocusView == VariableTableView)
                        {
                            ((((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as UserControl)?.DataContext as LadderCanvasVM).Focus();
                        }
                        else if (FocusView == LadderEditorView)
                        {
                            (VariableTableView as VariableTableView).Focusable = true;
                            ((VariableTableView as VariableTableView) as IInputElement).Focus();
                        }

                        // The key is reported as handled even when FocusView is neither view, so
                        // the editor view model never receives Ctrl+Shift+S.
                        bProcessed = true;
                        return bProcessed;
                    }
                }
            }

            // Keys not handled above go to the editor view model, and its result is returned
            // unchanged.
            bProcessed = ((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnExecuteLadderToolButtonKey(e);
            return bProcessed;
        }

        /// <summary>
        ///LadderTool button Hotkey
        /// </summary>
        public bool OnExecuteLadderDirectionKey(KeyEventArgs e)
        {
            // Arrow-key handling lives entirely in the editor view model.
            return ((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).OnExecuteLadderDirectionKey(e);
        }
        #endregion

        #region Interface implementation of IApiToolBoxFunction
        /// <summary>
        /// Forwards a help request for the named API to whoever subscribes to
        /// OnGraphicLangShowMarkDownHelpEvent. With no subscriber, nothing happens.
        /// </summary>
        public void OnGraphicLangShowMarkDownHelpHandler(string apiName)
        {
            // The explicit null check and the ?. both guard the invoke, so nothing is raised when
            // the event has no subscribers.
            if (this.OnGraphicLangShowMarkDownHelpEvent != null)
            {
                this.OnGraphicLangShowMarkDownHelpEvent?.Invoke(apiName);
            }
        }
        #endregion
        /// <summary>
        /// Writes a boolean to the device for the contact or value editor in focus. The address
        /// comes from the focused NO/NC contact or from a visible value editor, and the editor
        /// takes precedence.
        /// </summary>
        public void OnBoolStatusChangeAtContact(bool state)
        {
            var address = string.Empty;

            var currentCanvasVM = (((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as UserControl)?.DataContext as LadderCanvasVM;

            // The selected object is located by network id and object id. Any other block type
            // leaves the address empty, so only a visible value editor can supply one.
            var networkId = currentCanvasVM.GetCurrentNetworkID();
            var objId = currentCanvasVM.OnGetCurrentObjectID();

            var block = (((((currentCanvasVM.GraphicCanvasModel())).FindBlockByUUID(networkId, objId)) as BlockCanvasData));
            if (block != null)
            {
                // Only normally-open and normally-closed contacts provide an address of their own.
                if ((
                    block.ObjectType == OBJECT_TYPE.BLOCK_NO
                    || block.ObjectType == OBJECT_TYPE.BLOCK_NC))
                {
                    // If a contact is selected but the focus is not on the active shape, the
                    // method returns at once and ignores any value editor as well.
                    if (currentCanvasVM.IsFocusOnActiveShape() == false)
                    {
                        return;
                    }
                    // The address is read from the contact's first part of type BOOL. A missing
                    // part or one that is not ObjAddressInfo leaves it null, and nothing is
                    // written.
                    address = ((block.BlockParts.Where(x => x.ObjectType == OBJECT_TYPE.BOOL).FirstOrDefault()) as ObjAddressInfo)?.Address;
                }
            }
            // A visible value editor overrides the contact's address, whichever address was found
            // above.
            var valueEditor = currentCanvasVM.ActiveValueEditor;
            if (valueEditor != null && valueEditor.Visibility == System.Windows.Visibility.Visible)
            {
                // Only editor addresses starting with T, C, HC or ST are accepted. HC is listed
                // separately because it does not start with C.
                if ((
                     valueEditor.Address.StartsWith("T")
                      || valueEditor.Address.StartsWith("C")
                      || valueEditor.Address.StartsWith("HC")
                      || valueEditor.Address.StartsWith("ST")
                        ))
                {
                    if (valueEditor.Visibility == System.Windows.Visibility.Visible)
                    {
                        address = valueEditor.Address;
                    }
                }
                else
                {
                    // An editor with any other prefix clears the address, so nothing is written,
                    // even if a contact address was found.
                    address = string.Empty;
                }
            }

            // Nothing is sent when no usable address was found.
            if (!string.IsNullOrEmpty(address))
            {
                // The state is sent as its string form, "True" or "False", in bit format with the
                // BOOL display type. Nothing is sent if deviceInfoObject is null.
                this.deviceInfoObject?.WriteRegAdaptor.TrySetRegisterValue_WithPrefix(address, state.ToString(), DisplayFormat.Bit, DisplayBit.BOOL, 0, 0, false);
            }
        }
    }
}
