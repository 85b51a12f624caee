/*
 * Extends the DevExpress diagram control for SFC editing: it filters and forwards drag-and-drop
 * payloads, builds a context menu from shared commands, tracks the current connector and the items
 * under the pointer in dependency properties, and strips key handlers from the template's scroll
 * viewer. Host code makes decisions through the Check* events and receives drops through
 * UpdateDragDropObject, with a point in document coordinates. Deletions requested from the
 * view-model side go through DeletingSFCItem. It checks removeItem, the batch the diagram itself
 * last began deleting in OnDeletingItems, so items already leaving the diagram are not deleted
 * twice. SFCDiagramControlExtension reads WPF's non-public handler store by reflection so the
 * scroll viewer's existing KeyDown and KeyUp handlers can be listed and removed.
 */
using PelreLin.DranoVel.Core.DragDrop;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Windows.Input;
using DevExpress.Mvvm.Native;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCDiagramControl : DiagramControl
    {

        public static readonly DependencyProperty CurrentConnectorProperty = DependencyProperty.Register("CurrentConnector", typeof(DiagramConnector), typeof(SFCDiagramConnector), null);

        public static readonly DependencyProperty HoveredItemProperty = DependencyProperty.Register("HoveredItem", typeof(DiagramItem), typeof(SFCDiagramControl), null);

        public static readonly DependencyProperty HoveredItemProperty1 = DependencyProperty.Register("HoveredItem1", typeof(DiagramItem), typeof(SFCDiagramControl), null);

        public static readonly DependencyProperty SelectAllCommandProperty = DependencyProperty.Register("SelectAllCommand", typeof(ICommand), typeof(SFCDiagramControl), null);

        public static readonly DependencyProperty SelectAllStringProperty = DependencyProperty.Register("SelectAllString", typeof(string), typeof(SFCDiagramControl), null);

        /// <summary>
        /// Items from the most recent OnDeletingItems call. Nothing here resets it, so it keeps the
        /// last batch until the next delete replaces it.
        /// </summary>
        private IEnumerable<DiagramItem> removeItem;

        public DiagramConnector CurrentConnector
        {
            get { return (DiagramConnector)GetValue(CurrentConnectorProperty); }
            set { SetValue(CurrentConnectorProperty, value); }
        }

        public DiagramItem HoveredItem
        {
            get { return (DiagramItem)GetValue(HoveredItemProperty); }
            set { SetValue(HoveredItemProperty, value); }
        }

        public DiagramItem HoveredItem1
        {
            get { return (DiagramItem)GetValue(HoveredItemProperty1); }
            set { SetValue(HoveredItemProperty1, value); }
        }

        public ICommand SelectAllCommand
        {
            get { return (ICommand)GetValue(SelectAllCommandProperty); }
            set { SetValue(SelectAllCommandProperty, value); }
        }

        public string SelectAllString
        {
            get { return (string)GetValue(SelectAllStringProperty); }
            set { SetValue(SelectAllStringProperty, value); }
        }

        public bool ToolBarIsPopupOpen { get; set; }

        public event Action<object, Point> UpdateDragDropObject;

        /// <summary>
        /// Queried during drag-over with a tree node's ContentId; no subscriber counts as false, so
        /// record drags are refused.
        /// </summary>
        public event Func<Guid, bool> CheckTransitionExistEvent;

        /// <summary>
        /// Receives the dragged variable's DeviceInfoObject; no subscriber counts as false, so
        /// variable drags are refused.
        /// </summary>
        public event Func<object, bool> CheckDeviceIsSameEvent;

        /// <summary>
        /// Only a subscriber returning true blocks dragging; no subscriber leaves drag-over checks
        /// active.
        /// </summary>
        public event Func<bool> CheckIsOnlineMode;

        static SFCDiagramControl()
        {
            // Registers the custom connector type with the diagram so the DevExpress item
            // registry, which serialization uses, knows it.
            DiagramControl.ItemTypeRegistrator.Register(typeof(SFCDiagramConnector));
        }

        private SFCDiagramCommand emptyCommand = new SFCDiagramCommand();

        public SFCDiagramControl()
        {
            // Keeps CurrentConnector, HoveredItem and HoveredItem1 in step with the diagram's
            // toolbox, selection and pointer-hover events.
            ItemInitializing += SFCDiagramControl_ItemInitializing;
            AddingNewItem += SFCDiagramControl_AddingNewItem;
            SelectionChanged += SFCDiagramControl_SelectionChanged;
            QueryConnectionPoints += SFCDiagramControl_QueryConnectionPoints;
            QueryItemsAction += SFCDiagramControl_QueryItemsAction;
            QueryItemSnapping += SFCDiagramControl_QueryItemSnapping;
            //避免SFC圖素大小改變時，視窗縮放會有問題，設定最大倍率為4倍，最小倍率為0.5倍
            MaxZoomFactor = 4;
            MinZoomFactor = 0.5;
        }

        public void DeletingSFCItem(SFCRemoveData deleteitem)
        {
            // removeItem is set only in OnDeletingItems; before any delete it is null and is
            // treated as empty.
            var item = (removeItem ?? Enumerable.Empty<DiagramItem>()).Where(i => ((FrameworkElement)i).DataContext.Equals(deleteitem.RemoveItem));
            if (item.Any() == false)
            {
                // Otherwise every diagram item bound to that view-model object is deleted, and
                // IsDelete is set to tell the caller. When no item matches, IsDelete keeps its
                // prior value.
                var children = from ii in Items
                               where ((FrameworkElement)ii).DataContext.Equals(deleteitem.RemoveItem)
                               select ii;
                if (children.Any())
                {
                    DeleteItems(children.ToList());
                    deleteitem.IsDelete = true;
                }
            }
        }

        public DiagramCommandsBase CreateCommands()
        {
            return null;
        }

        protected override IEnumerable<IBarManagerControllerAction> CreateContextToolBar()
        {
            return null;
        }

        public IEnumerable<IBarManagerControllerAction> GetContextMenu()
        {
            // Public entry to the protected menu builder; each call builds a new list of bar
            // items.
            return CreateContextMenu();
        }

        protected override IEnumerable<IBarManagerControllerAction> CreateContextMenu()
        {
            // Entries reuse the shared command view models, so glyph, caption, command and key
            // gesture match the application's main commands.
            var cutCommandViewModel = UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand));
            var copyCommandViewModel = UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand));
            var pasteCommandViewModel = UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand));
            var removeCommandViewModel = UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand));
            var selectAllCommandViewModel = UIFrameworkManager.CommandManager.GetCommand(typeof(SelectAllCommand));

            var contextMenu = new List<IBarManagerControllerAction>();
            contextMenu.Add(new BarButtonItem()
            {
                Glyph = cutCommandViewModel.Glyph,
                Content = cutCommandViewModel.DisplayName,
                Command = cutCommandViewModel.Command,
                CommandParameter = cutCommandViewModel.CommandParameter,
                KeyGesture = cutCommandViewModel.KeyGesture
            });
            contextMenu.Add(new BarButtonItem()
            {
                Glyph = copyCommandViewModel.Glyph,
                Content = copyCommandViewModel.DisplayName,
                Command = copyCommandViewModel.Command,
                CommandParameter = copyCommandViewModel.CommandParameter,
                KeyGesture = copyCommandViewModel.KeyGesture
            });
            contextMenu.Add(new BarButtonItem()
            {
                Glyph = pasteCommandViewModel.Glyph,
                Content = pasteCommandViewModel.DisplayName,
                Command = pasteCommandViewModel.Command,
                CommandParameter = pasteCommandViewModel.CommandParameter,
                KeyGesture = pasteCommandViewModel.KeyGesture
            });
            contextMenu.Add(new BarButtonItem()
            {
                Glyph = removeCommandViewModel.Glyph,
                Content = removeCommandViewModel.DisplayName,
                Command = removeCommandViewModel.Command,
                CommandParameter = removeCommandViewModel.CommandParameter,
                KeyGesture = removeCommandViewModel.KeyGesture
            });

            contextMenu.Add(new BarItemSeparator());

            // Select All is added without a glyph, unlike the four edit commands above it.
            contextMenu.Add(new BarButtonItem()
            {
                Content = selectAllCommandViewModel.DisplayName,
                Command = selectAllCommandViewModel.Command,
                CommandParameter = selectAllCommandViewModel.CommandParameter,
                KeyGesture = selectAllCommandViewModel.KeyGesture
            });

            return contextMenu;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            // Starts from None so any payload that fails the checks below, or throws, is refused.
            e.Effects = DragDropEffects.None;
            // In online mode the drag is marked handled with None, so nothing can be dropped.
            if (CheckIsOnlineMode?.Invoke() == true)
            {
                e.Handled = true;
                return;
            }
            try
            {
                if (e.Data.GetDataPresent(typeof(DevExpress.Xpf.Core.RecordDragDropData)))
                {
                    var rddData = (DevExpress.Xpf.Core.RecordDragDropData)e.Data.GetData(typeof(DevExpress.Xpf.Core.RecordDragDropData));
                    // A tree-record drag is accepted as Move when at least one TreeNodeItem's
                    // ContentId names an existing transition; the loop stops at the first match. A
                    // ContentId that is not a Guid throws, and the catch below leaves the effect
                    // at None.
                    if (rddData != null && rddData.Records != null && ((object[])rddData.Records).Count() > 0)
                    {
                        foreach (var item in (object[])rddData.Records)
                        {
                            if (item is TreeNodeItem)
                            {
                                var data = item as TreeNodeItem;
                                var existTrans = OnCheckTransitionExist((Guid)data.ContentId);
                                if (existTrans == true)
                                {
                                    e.Effects = DragDropEffects.Move;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (e.Data.GetDataPresent("ProgrammingCommand"))
                {
                    // Programming-command payloads are always allowed, as Copy.
                    e.Effects = DragDropEffects.Copy;
                }
                else if (e.Data.GetDataPresent("Variable"))
                {
                    object checkBarCodeReaderSettingDataGroup = e.Data.GetData("Variable");
                    if (checkBarCodeReaderSettingDataGroup != null)
                    {
                        // A payload that is not a DragDropObject, or lacks the DeviceInfo or
                        // Variable key, throws here and is caught, so the effect stays None.
                        Dictionary<string, object> dataGroup = (checkBarCodeReaderSettingDataGroup as DragDropObject).Data;
                        var devInfo = dataGroup["DeviceInfo"] as DeviceInfoObject;
                        var isSameDevice = false;
                        var isOffline = false;
                        if (devInfo != null)
                        {
                            isSameDevice = CheckDeviceIsSameEvent?.Invoke(devInfo) ?? false;
                            isOffline = !devInfo.IsOnline;
                        }
                        // Variables are accepted only from the same device while that device is
                        // offline; a missing DeviceInfo leaves both flags false.
                        if (isSameDevice == true && isOffline == true)
                        {
                            // The first BOOL elementary variable, or derived type named STEP (any
                            // case), sets Move. For example, [INT, BOOL] skips INT and accepts on
                            // BOOL; [INT, REAL] stays None.
                            foreach (var item in dataGroup["Variable"] as List<Variable>)
                            {
                                if (item.DataType is ElementaryType)
                                {
                                    if ((item.DataType as ElementaryType).DataType == ElementaryDataType.BOOL)
                                    {
                                        e.Effects = DragDropEffects.Move;
                                        break;
                                    }
                                    continue;
                                }
                                if (item.DataType is DerivedType)
                                {
                                    if ((item.DataType as DerivedType).Name.EqualsIgnoreCase("STEP"))
                                    {
                                        e.Effects = DragDropEffects.Move;
                                        break;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
            }
            // Marked handled even after a caught exception, so the effect chosen so far stands.
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            try
            {
                object data = null;
                // Payloads are picked in the same order as in OnDragOver. For record and variable
                // drops Effects is reset to None; command drops keep the effect from drag-over.
                if (e.Data.GetDataPresent(typeof(DevExpress.Xpf.Core.RecordDragDropData)))
                {
                    Console.WriteLine("record data");
                    data = e.Data.GetData(typeof(DevExpress.Xpf.Core.RecordDragDropData));
                    e.Effects = DragDropEffects.None;
                }
                else if (e.Data.GetDataPresent("ProgrammingCommand"))
                {
                    Console.WriteLine("bar data");
                    data = e.Data.GetData("ProgrammingCommand");
                }
                else if (e.Data.GetDataPresent("Variable"))
                {
                    Console.WriteLine("variable data");
                    data = e.Data.GetData("Variable");
                    e.Effects = DragDropEffects.None;
                }
                var point = e.GetPosition(this);
                // Converts the pointer from control coordinates to diagram document coordinates
                // before handing the payload to the host. When no known format matched, the host
                // receives null data.
                var p = PointToDocument(point);
                UpdateDragDropObject?.Invoke(data, p);
            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
            }
            // Runs after the host callback, even if reading the payload threw.
            base.OnDrop(e);
        }

        protected override DiagramConnector CreateConnector()
        {
            return new SFCDiagramConnector();
        }

        protected override void OnDeletingItems(DiagramDeletingItemsEventArgs e)
        {
            // Saves the batch so a later DeletingSFCItem call can tell which items are already
            // being removed.
            removeItem = e.Items;
            base.OnDeletingItems(e);
        }

        protected override void OnItemsDeleting(DiagramItemsDeletingEventArgs e)
        {
            base.OnItemsDeleting(e);
        }

        protected override void OnItemsChanged(DiagramItemsChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }

        private bool OnCheckTransitionExist(Guid id)
        {
            // Treats a missing subscriber as "no such transition".
            return CheckTransitionExistEvent?.Invoke(id) ?? false;
        }

        private void SFCDiagramControl_QueryConnectionPoints(object sender, DiagramQueryConnectionPointsEventArgs e)
        {
            var fromItem = e.HoveredItem;
            // HoveredItem is updated only while a connector being drawn has a begin item;
            // otherwise it keeps its last value.
            if (e.Connector.BeginItem != null)
            {
                HoveredItem = e.HoveredItem;
            }
        }

        private void SFCDiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            // Only a connector selection updates CurrentConnector. Selecting a shape or clearing
            // the selection leaves the previous connector in place.
            if (PrimarySelection is DiagramConnector)
            {
                CurrentConnector = PrimarySelection as DiagramConnector;
            }
        }

        private void SFCDiagramControl_AddingNewItem(object sender, DiagramAddingNewItemEventArgs e)
        {
            // Adding any new item clears both the tracked connector and the hover target.
            CurrentConnector = null;
            HoveredItem = null;
        }

        private void SFCDiagramControl_ItemInitializing(object sender, DiagramItemInitializingEventArgs e)
        {
            // A connector created from the toolbox becomes the current connector before it is
            // placed.
            if (e.ItemUsage == DevExpress.Diagram.Core.ItemUsage.Toolbox)
            {
                if (e.Item is DiagramConnector)
                {
                    CurrentConnector = e.Item as DiagramConnector;
                }
            }
        }

        private void RemoveDevDefaultHotKey()
        {
        }


        private void SFCDiagramControl_QueryItemSnapping(object sender, DiagramQueryItemSnappingEventArgs e)
        {
            var item = e.Item;
        }

        private void SFCDiagramControl_QueryItemsAction(object sender, DiagramQueryItemsActionEventArgs e)
        {
            // Records the item the diagram highlights during an item action, such as a drag over
            // another item.
            HoveredItem1 = e.HighlightedItem;
        }

        ScrollViewer scrollviewer;
        public override void OnApplyTemplate()
        {
            // Strips key handlers from the previous scroll viewer before the template changes,
            // then from the new template part. With no scroll viewer, Do skips the action.
            DettachFromScrollViewer();
            base.OnApplyTemplate();
            scrollviewer = GetTemplateChild("ScrollViewer") as ScrollViewer;
            AttachToScrollViewer();
        }
        private void AttachToScrollViewer()
        {
            scrollviewer.Do(x =>
            {
                RemoveKeyDownEvent(x);
                RemoveKeyUpEvent(x);
            });
        }
        private void DettachFromScrollViewer()
        {
            scrollviewer.Do(x =>
            {
                RemoveKeyDownEvent(x);
                RemoveKeyUpEvent(x);
            });
        }


        void RemoveKeyDownEvent(ScrollViewer b)
        {
            // 要把原有的Hotkey拔除
            // 利用Reflection的方式，拔除內建KeyDown
            var TheKeyDown = b.GetRoutedEventHandlers(UIElement.KeyDownEvent);
            
            // Removes every KeyDown handler found on the scroll viewer, including ones added by
            // the control's template. Each entry is cast to KeyEventHandler before removal.
            foreach(var item in TheKeyDown)
            {
                b.KeyDown -= (KeyEventHandler)item.Handler;
            }
        }

        void RemoveKeyUpEvent(ScrollViewer b)
        {
            // Same as RemoveKeyDownEvent, but for KeyUp handlers.
            var TheKeyDown = b.GetRoutedEventHandlers(UIElement.KeyUpEvent);
            foreach (var item in TheKeyDown)
            {
                b.KeyUp -= (KeyEventHandler)item.Handler;
            }
        }
   
    }

    public static class SFCDiagramControlExtension
    {

        public static RoutedEventHandlerInfo[] GetRoutedEventHandlers(
                this UIElement element, RoutedEvent routedEvent)
        {
            // UIElement keeps routed handlers in a non-public EventHandlersStore property, which
            // is null until a handler is added; in that case an empty array is returned.
            var eventHandlersStoreProperty = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.NonPublic | BindingFlags.Instance);
            var eventHandlersStore = eventHandlersStoreProperty.GetValue(element, null);
            if (eventHandlersStore == null)
            {
                return new RoutedEventHandlerInfo[0];
            }

            var getRoutedEventHandlers = eventHandlersStore.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // Calls the store's own lookup for the given routed event and maps a null result to an
            // empty array, so callers can always loop over the result.
            var result = (RoutedEventHandlerInfo[])getRoutedEventHandlers.Invoke(eventHandlersStore, new object[] { routedEvent });
            return result ?? new RoutedEventHandlerInfo[0];
        }
    }

}
