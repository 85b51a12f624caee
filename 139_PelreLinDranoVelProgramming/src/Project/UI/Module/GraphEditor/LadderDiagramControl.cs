/*
 * Extends the DevExpress diagram control for a ladder diagram editor, limiting zoom and relaying
 * layout passes to a render callback object. While IsDiagramRendering is true, every LayoutUpdated
 * pass calls EndRendering on the object passed to SetRenderEvent. IsWaitForPrintPreview reads and
 * clears that flag in one call. Each time the template is applied, the KeyDown and KeyUp handlers
 * already on the template's ScrollViewer are found through reflection and unsubscribed. Dispose
 * unhooks the layout handler and drops every subscriber of the four public events.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using DevExpress.Diagram.Core;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class LadderDiagramControl : DiagramControl, IDisposable
    {
        /// <summary>
        /// ToolTip 출력을 위한 DependencyProperty
        /// </summary>
        public static readonly DependencyProperty HoveredItemProperty = DependencyProperty.Register("HoveredItem", typeof(DiagramItem), typeof(LadderDiagramControl), null);

        /// <summary>
        /// ToolTip 출력을 위한 DependencyProperty
        /// </summary>
        public static readonly DependencyProperty HoveredItemProperty1 = DependencyProperty.Register("HoveredItem1", typeof(DiagramItem), typeof(LadderDiagramControl), null);

        /// <summary>
        /// SelectAll 키 이벤트 처리를 위한 Dependency Property
        /// </summary>
        public static readonly DependencyProperty SelectAllCommandProperty = DependencyProperty.Register("SelectAllCommand", typeof(ICommand), typeof(LadderDiagramControl), null);

        /// <summary>
        /// SelectAll에 사용할 Dependency Property
        /// </summary>
        public static readonly DependencyProperty SelectAllStringProperty = DependencyProperty.Register("SelectAllString", typeof(string), typeof(LadderDiagramControl), null);

        /// <summary>
        /// Receives EndRendering calls; while it is null, layout passes do nothing.
        /// </summary>
        public IRenderEventObject EventObj { get; set; }

        /// <summary>
        /// This class only clears the flag, in IsWaitForPrintPreview, so EndRendering keeps firing
        /// on each layout pass until that call.
        /// </summary>
        public bool IsDiagramRendering = false;

        public event Action<object, Point> UpdateDragDropObject;

        public event Func<Guid, bool> CheckTransitionExistEvent;

        public event Func<object, bool> CheckDeviceIsSameEvent;

        public event Func<bool> CheckIsOnlineMode;

        /// <summary>
        /// 생성자
        /// </summary>
        public LadderDiagramControl()
        {
            // Zoom is bounded between half and four times the normal size.
            MaxZoomFactor = 4;
            MinZoomFactor = 0.5;

            // Dispose removes this self-subscription.
            LayoutUpdated += LayoutUpdatedHandler;
        }

        public void SetRenderEvent(IRenderEventObject eventObj)
        {
            EventObj = eventObj;
        }

        public void Dispose()
        {
            LayoutUpdated -= LayoutUpdatedHandler;

            // Assigning null to these field-like events drops all of their subscribers at once, so
            // the control no longer references the host objects behind them.
            UpdateDragDropObject = null;
            CheckTransitionExistEvent = null;
            CheckDeviceIsSameEvent = null;
            CheckIsOnlineMode = null;
        }

        public void LayoutUpdatedHandler(object sender, EventArgs e)
        {
            if (EventObj != null && IsDiagramRendering == true)
            {
                EventObj.EndRendering();
            }
        }

        public bool IsWaitForPrintPreview()
        {
            // Returns the old value and clears it, so two calls in a row return true and then
            // false when rendering was flagged.
            var loc_IsWait = IsDiagramRendering;

            IsDiagramRendering = false;

            return loc_IsWait;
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
            return CreateContextMenu();
        }

        protected override void OnItemsDeleting(DevExpress.Xpf.Diagram.DiagramItemsDeletingEventArgs e)
        {
            base.OnItemsDeleting(e);
        }

        protected override void OnItemsChanged(DevExpress.Xpf.Diagram.DiagramItemsChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }



        private bool OnCheckTransitionExist(Guid id)
        {
            // With no subscriber the check returns false.
            return CheckTransitionExistEvent?.Invoke(id) ?? false;
        }

        private void RemoveDevDefaultHotKey()
        {
        }

        private ScrollViewer scrollviewer;
        public override void OnApplyTemplate()
        {
            // The old ScrollViewer is handled before the template replaces it; Do runs its action
            // only on a non-null reference, so the first call does nothing.
            DettachFromScrollViewer();
            base.OnApplyTemplate();
            // A template without a part named ScrollViewer leaves the field null, while a part of
            // another type makes the cast throw.
            scrollviewer = (ScrollViewer)GetTemplateChild("ScrollViewer");
            AttachToScrollViewer();
        }

        void AttachToScrollViewer()
        {
            // The attach and detach paths both strip the key handlers, so after a template change
            // the ScrollViewer loses every KeyDown and KeyUp handler it had at that moment.
            scrollviewer.Do(x =>
            {
                RemoveKeyDownEvent(x);
                RemoveKeyUpEvent(x);
            });
        }

        void DettachFromScrollViewer()
        {
            scrollviewer.Do(x =>
            {
                RemoveKeyDownEvent(x);
                RemoveKeyUpEvent(x);
            });
        }

        /// <summary>
        /// The handlers of a routed event on the element, read through WPF's non-public EventHandlersStore.
        /// </summary>
        private static RoutedEventHandlerInfo[] GetRoutedEventHandlers(UIElement element, RoutedEvent routedEvent)
        {
            // EventHandlersStore is a non-public UIElement property that is null while no routed
            // handler has been added, which yields an empty array.
            var store = typeof(UIElement).GetProperty("EventHandlersStore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(element, null);
            if (store == null)
                return new RoutedEventHandlerInfo[0];
            var method = store.GetType().GetMethod("GetRoutedEventHandlers", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The store's GetRoutedEventHandlers is looked up by name and invoked for the one
            // routed event; a null result becomes an empty array.
            return (RoutedEventHandlerInfo[])method.Invoke(store, new object[] { routedEvent }) ?? new RoutedEventHandlerInfo[0];
        }

        private void RemoveKeyDownEvent(ScrollViewer b)
        {
            foreach (var iter in GetRoutedEventHandlers(b, UIElement.KeyDownEvent))
            {
                // Each delegate is cast to KeyEventHandler before unsubscribing, so a handler of
                // any other delegate type would throw InvalidCastException here.
                b.KeyDown -= (KeyEventHandler)iter.Handler;
            }
        }
        private void RemoveKeyUpEvent(ScrollViewer b)
        {
            foreach (var iter in GetRoutedEventHandlers(b, UIElement.KeyUpEvent))
            {
                // Same removal as for KeyDown, applied to the KeyUp routed event.
                b.KeyUp -= (KeyEventHandler)iter.Handler;
            }
        }
    }
}
