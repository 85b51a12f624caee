/*
 * Keeps a shared breakpoint view model showing the breakpoint collection of the current debuggable
 * document, and routes each editor's debug events to its device's breakpoint collection. From
 * construction, the layout manager's Layouts collection is watched. Added debuggable editors on
 * the same device as the shown collection are stored and hooked, and removed ones are unstored and
 * unhooked. Setting BreakPointViewModel subscribes to current-document changes, and each change
 * swaps the collection the view model holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    /// <summary>
    /// MEF's Shared policy gives one instance per container, so every importer of BreakPointManager
    /// gets the same view model and editor list.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared), Export(typeof(BreakPointManager))]
    public class BreakPointManager : NotifyPropertyChangedModel, IDetachProject
    {
        #region Private Fields
        /// <summary>
        /// Editors added in OnLayoutsChanged whose events are routed to their device's breakpoint
        /// collection; they are removed again when their layout leaves the layout manager.
        /// </summary>
        private List<IDebugable> openEditors = new List<IDebugable>();

        private ILayoutManager layoutManager;
        #endregion

        #region Public Properties
        public List<IDebugable> OpenEditors => openEditors;
        public BreakPointViewModel BreakPointViewModel
        {
            get { return GetProperty(() => BreakPointViewModel); }
            set
            {
                // Once the value is stored, the current-document subscription is attached, so
                // document switches reach this view model.
                SetProperty(() => BreakPointViewModel, value, () => AttachWeakEvent());
            }
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="layoutManager">layoutManager.</param>
        [ImportingConstructor]
        public BreakPointManager(ILayoutManager layoutManager)
        {
            this.layoutManager = layoutManager;

            // The as-cast yields null unless Layouts is really an ObservableCollection<ILayout>,
            // and the next line would then throw a NullReferenceException, so this is a
            // precondition on the layout manager.
            ObservableCollection<ILayout> tempLayoutCollection = layoutManager.Layouts as ObservableCollection<ILayout>;
            tempLayoutCollection.CollectionChanged += OnLayoutsChanged;
        }

        /// <summary>
        /// Call it when detach the project.
        /// </summary>
        public void DetachProject()
        {
            // Before any view model is assigned, detaching the project does nothing.
            if (BreakPointViewModel != null)
            {
                BreakPointViewModel.DetachProject();
            }
        }

        #region LayoutManager
        /// <summary>
        /// Attach LayoutManager current document changed event.
        /// </summary>
        private void AttachWeakEvent()
        {
            // The handler is registered through the framework's weak event handler manager, using
            // the event's name rather than a direct += subscription.
            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<EventArgs>(layoutManager, nameof(layoutManager.CurrentDocumentChanged), LayoutManager_CurrentDocumentChanged);
        }

        /// <summary>
        /// LayoutManager current document changed event.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void LayoutManager_CurrentDocumentChanged(object sender, EventArgs e)
        {
            SwapBreakPointCollection(layoutManager.CurrentDocument);
        }

        private void SwapBreakPointCollection(ILayoutPanel document)
        {
            // Documents that are not IDebugable, including null, leave the shown collection
            // unchanged. For example, switching from a debuggable editor to another panel keeps
            // the previous editor's breakpoints showing.
            if (document is IDebugable)
            {
                IDebugable tempDocument = document as IDebugable;
                // If the document has no device info or no collection, the view model's collection
                // becomes null.
                BreakPointViewModel.BreakPointCollection = tempDocument?.DeviceInfoObject?.BreakPointCollection;
            }
        }
        #endregion

        #region Editor
        private void OnLayoutsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The device name is read once for the whole change. If no collection is shown, or its
            // device name is blank, no added editor is registered. For example, with the shown
            // collection on device "A", a new editor on "A" is tracked and hooked, while one on
            // "B" is ignored.
            string deviceInformationName = BreakPointViewModel?.BreakPointCollection?.DeviceInfoObject?.Name;

            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                foreach (object item in e.NewItems)
                {
                    if (item is IDebugable)
                    {
                        IDebugable editor = item as IDebugable;

                        if (!string.IsNullOrWhiteSpace(deviceInformationName)
                            && string.Equals(editor.DeviceInfoObject?.Name, deviceInformationName))
                        {
                            openEditors.Add(editor);
                            AttachEditorEvents(editor);
                        }
                    }
                }
            }

            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                // Each removed item is cast to ILayout by the foreach, so an item of another type
                // would throw InvalidCastException.
                foreach (ILayout item in e.OldItems)
                {
                    // Remove deleted editors.
                    if (item is IDebugable)
                    {
                        IDebugable editor = item as IDebugable;
                        // List.Remove drops only the first matching entry and returns false for
                        // editors never added, but detaching still runs in that case.
                        openEditors.Remove(editor);
                        DetachEditorEvents(editor);
                    }
                }
            }
        }

        private void AttachEditorEvents(IDebugable editor)
        {
            // An editor whose device has no collection gets no handlers, although OnLayoutsChanged
            // has already added it to openEditors.
            BreakPointCollection breakPointCollection = editor?.DeviceInfoObject?.BreakPointCollection;

            if (breakPointCollection != null)
            {
                editor.StartDebugEvent += breakPointCollection.OnStartDebug;
                editor.StopDebugEvent += breakPointCollection.OnStopDebug;
                editor.StartContinueRunEvent += breakPointCollection.OnStartContinueRun;
                editor.StopContinueRunEvent += breakPointCollection.OnStopContinueRun;
                editor.ClearAllBreakPointEvent += breakPointCollection.OnClearAllBreakPoint;
                editor.NextBreakPointEvent += breakPointCollection.OnNextBreakPoint;
                editor.AddBreakPointEvent += breakPointCollection.OnAddBreakPoint;
                editor.DeleteBreakPointEvent += breakPointCollection.OnDeleteBreakPoint;
                editor.StepIntoBreakPointEvent += breakPointCollection.OnStepIntoBreakPoint;
                editor.StepOverBreakPointEvent += breakPointCollection.OnStepOverBreakPoint;
                editor.StepOutBreakPointEvent += breakPointCollection.OnStepOutBreakPoint;
                editor.GoToCurrentStepEvent += breakPointCollection.OnGoToCurrentStep;
                editor.ReloadBreakPointEvent += breakPointCollection.OnReloadBreakPoint;
            }
        }

        private void DetachEditorEvents(IDebugable editor)
        {
            // The collection is looked up again at removal time. The handlers only come off if
            // this is the same collection object the editor was hooked to in AttachEditorEvents.
            BreakPointCollection breakPointCollection = editor?.DeviceInfoObject?.BreakPointCollection;

            if (breakPointCollection != null)
            {
                editor.StartDebugEvent -= breakPointCollection.OnStartDebug;
                editor.StopDebugEvent -= breakPointCollection.OnStopDebug;
                editor.StartContinueRunEvent -= breakPointCollection.OnStartContinueRun;
                editor.StopContinueRunEvent -= breakPointCollection.OnStopContinueRun;
                editor.ClearAllBreakPointEvent -= breakPointCollection.OnClearAllBreakPoint;
                editor.NextBreakPointEvent -= breakPointCollection.OnNextBreakPoint;
                editor.AddBreakPointEvent -= breakPointCollection.OnAddBreakPoint;
                editor.DeleteBreakPointEvent -= breakPointCollection.OnDeleteBreakPoint;
                editor.StepIntoBreakPointEvent -= breakPointCollection.OnStepIntoBreakPoint;
                editor.StepOverBreakPointEvent -= breakPointCollection.OnStepOverBreakPoint;
                editor.StepOutBreakPointEvent -= breakPointCollection.OnStepOutBreakPoint;
                editor.GoToCurrentStepEvent -= breakPointCollection.OnGoToCurrentStep;
                editor.ReloadBreakPointEvent -= breakPointCollection.OnReloadBreakPoint;
            }
        }
        #endregion
    }
}
