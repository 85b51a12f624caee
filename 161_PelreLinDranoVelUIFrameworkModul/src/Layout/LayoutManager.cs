/*
 * Keeps the shell's registry of docked panels and document tabs and places their views into a
 * DevExpress DockLayoutManager, which must be assigned before any Add method runs. View models go
 * into layouts, an observable collection. Document panels also keep their DevDocumentPanelEx host
 * in documents, so closing can detach the view and the data context. Setting ActiveLayoutPanel
 * decides the current document, rewires load-state forwarding and raises change events. A cap set
 * through SetDocumentCanOpenMaxQuantity limits how many document panels may be open, and a
 * localized message is shown when the cap is reached.
 */
using DevExpress.Xpf.Docking;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;


namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    [Export(typeof(ILayoutManager)), PartCreationPolicy(CreationPolicy.Shared)]
    public partial class LayoutManager : ILayoutManager, ILoadStateInfo
    {
        #region Private Members
        /// <summary>
        /// -1 means no limit; any other value is the largest number of document panels
        /// AddDocumentPanel accepts.
        /// </summary>
        private int documentCanOpenMaxQuantity = -1;

        /// <summary>
        /// Holds the view models of every registered panel and document; document panels are told
        /// apart by implementing IDocumentPanel.
        /// </summary>
        private ObservableCollection<ILayout> layouts;

        /// <summary>
        /// Holds the DevExpress hosts of open documents, matched to their view models through
        /// DataContext when a document closes.
        /// </summary>
        private List<DevDocumentPanelEx> documents;

        private ILayoutPanel activeLayoutPanel;

        /// <summary>
        /// Only changed by CheckCurrentDocument and ClearCurrentDocument, which also move the
        /// LoadStateEvent subscription so that exactly this document's loading events are
        /// forwarded.
        /// </summary>
        private IDocumentPanel currentDocument;

        [Import]
        private IShell shell;
        #endregion

        #region Public Properties



        public int DocumentCanOpenMaxQuantity { get { return documentCanOpenMaxQuantity; } }

        public event EventHandler ActiveLayoutPanelChanged;

        public event EventHandler CurrentDocumentChanged;

        public event EventHandler<LoadStateEventArgs> LoadStateEvent;

        public IEnumerable<ILayout> Layouts
        {
            get { return layouts; }
        }

        public ILayoutPanel ActiveLayoutPanel
        {
            get { return activeLayoutPanel; }
            set
            {
                // The equality check keeps re-assigning the same panel from raising events.
                // CheckCurrentDocument runs before ActiveLayoutPanelChanged, so handlers already
                // see the updated CurrentDocument.
                if (activeLayoutPanel != value)
                {
                    activeLayoutPanel = value;
                    CheckCurrentDocument(activeLayoutPanel);
                    ActiveLayoutPanelChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public IDocumentPanel CurrentDocument
        {
            get { return currentDocument; }
        }

        /// <summary>
        /// Gets the opened documents
        /// </summary>
        public IEnumerable<IDocumentPanel> OpendedDocuments
        {
            // Filters layouts on every read, so the result reflects documents added or removed
            // since the last enumeration.
            get { return layouts.OfType<IDocumentPanel>(); }
        }

        /// <summary>
        /// Gets the layout manager
        /// </summary>
        public DockLayoutManager DockLayoutManager
        {
            get;
            set;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutManager"/> class.
        /// </summary>
        private LayoutManager()
        {
            this.layouts = new ObservableCollection<ILayout>();
            this.layouts.CollectionChanged += OnLayoutsChanged;
            this.documents = new List<DevDocumentPanelEx>();
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Add layout panel to layout manager.
        /// </summary>
        /// <param name="viewModel">The layout located.</param>
        /// <param name="isActive">A value indicating whether this instance is active.</param>
        public void AddLayoutPanel(ILayoutPanel viewModel, bool isActive = true)
        {
            var manager = this.DockLayoutManager;
            var panel = new DevExpress.Xpf.Docking.LayoutPanel
            {
                Content = viewModel,
                DataContext = viewModel
            };

            // The panel is placed into the layout group whose name matches the view model's
            // TargetName. If no group matches, the DevExpress panel is not placed anywhere, but
            // the view model is still added to layouts below, with no check for an existing entry.
            var common = manager.FindName(viewModel.TargetName) as LayoutGroup;
            if (common != null)
            {
                common.Add(panel);
            }

            panel.IsActive = isActive;

            layouts.Add(viewModel);
        }

        public void AddLayout(FrameworkElement view, ILayout layout)
        {
            // Every call reopens and activates the layout. Content is assigned only the first
            // time, so a repeated call keeps the earlier view.
            layout.IsClosed = false;
            layout.IsActive = true;

            if (!layouts.Contains(layout))
            {
                layout.Content = view;
                this.layouts.Add(layout);
            }
        }

        /// <summary>
        /// Adds a layout panel.
        /// </summary>
        /// <param name="view">The show view.</param>
        /// <param name="isActive">A value indicating whether this instance is active.</param>
        public void AddLayoutPanel(FrameworkElement view, bool isActive = true)
        {
            var manager = this.DockLayoutManager;

            // A view whose DataContext is not an ILayoutPanel, or whose target group is missing,
            // is silently ignored. A view model already in layouts is not added twice.
            var model = view.DataContext as ILayoutPanel;
            var panel = new DevExpress.Xpf.Docking.LayoutPanel
            {
                Content = view,
                DataContext = model,
                ClosingBehavior = DevExpress.Xpf.Docking.ClosingBehavior.HideToClosedPanelsCollection,
            };

            if (model != null)
            {
                if (!layouts.Contains(model))
                {
                    var common = manager.FindName(model.TargetName) as LayoutGroup;
                    if (common != null)
                    {
                        common.Add(panel);
                        panel.IsActive = isActive;
                        layouts.Add(model);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the document view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="isActive">A value indicating whether this instance is active.</param>
        /// <returns>true add sucessed .false otheriwise.</returns>
        public bool AddDocumentPanel(FrameworkElement view, bool isActive = true)
        {
            bool flag = true;

            // Example: with the cap at 5 and five document panels in layouts, a new view is
            // refused, flag becomes false and the message shows the number 5. A view whose
            // UserControl DataContext matches an existing ContentId passes and is only
            // reactivated. A cap of 0 refuses every new document.
            if (documentCanOpenMaxQuantity != -1)
            {
                var documentPanelLayouts = layouts.Where(layout => layout is IDocumentPanel);

                if (!CheckUserControlIsExist(view) &&
                   documentPanelLayouts.Count() >= documentCanOpenMaxQuantity)
                {
                    flag = false;

                    // The message box service is initialized on demand with the DevExpress window
                    // implementation before the first message is shown.
                    if (!DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.IsInitFinish)
                    {
                        DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.InitialMessageBoxService(new DXWindowMessageBoxService());
                    }
                    var tmpFormatString = UIFrameworkManager.LanguageManager.GetString("BOP_DOCUMENTPANEL_AMOUNT_GREATER_THAN_UPPER_LIMIT");
                    var tmpCaption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                    DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(string.Format(tmpFormatString, documentCanOpenMaxQuantity),
                                                                                        tmpCaption,
                                                                                        null,
                                                                                        MessageBoxButton.OK,
                                                                                        MessageBoxImage.Asterisk,
                                                                                        ButtonType.System);
                }
            }

            // A null view adds nothing, yet the method still returns flag.
            if (view != null && flag)
            {
                DockLayoutManager manager = this.DockLayoutManager;

                IDocumentPanel viewModel = view.DataContext as IDocumentPanel;

                DevDocumentPanelEx dp = new DevDocumentPanelEx
                {
                    Content = view,
                    DataContext = viewModel
                };

                if (viewModel != null)
                {
                    if (!layouts.Contains(viewModel))
                    {
                        // Documents go into the last DocumentGroup inside the group named
                        // CenterHost. A tabbed group that destroys its closed children is created
                        // the first time there is none.
                        var center = manager.FindName("CenterHost") as LayoutGroup;
                        DocumentGroup documentGroup;

                        if (center.Items.OfType<DocumentGroup>().Count() == 0)
                        {
                            DocumentGroup group = new DocumentGroup
                            {
                                BindableName = "DocumentHost",
                                DestroyOnClosingChildren = true,
                                MDIStyle = MDIStyle.Tabbed,
                                ClosePageButtonShowMode = ClosePageButtonShowMode.InActiveTabPageHeaderAndMdiHeader,
                                TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.None,
                            };
                            center.Add(group);
                            documentGroup = group;
                        }
                        else
                        {
                            DocumentGroup group = center.Items.OfType<DocumentGroup>().Last();
                            documentGroup = group;
                        }

                        // LoadBegin and LoadComplete bracket Open and the insertion into the
                        // group, so listeners can show a loading indicator only for documents that
                        // ask for it.
                        if (viewModel.IsShowLoadingDecorator == true)
                        {
                            LoadStateEvent?.Invoke(this, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));

                        }

                        viewModel.Open();

                        documentGroup.Add(dp);

                        // Forces a layout pass on the group before the new panel is activated.
                        documentGroup.UpdateLayout();

                        dp.IsActive = isActive;

                        documents.Add(dp);
                        layouts.Add(viewModel);

                        if (viewModel.IsShowLoadingDecorator == true)
                        {
                            LoadStateEvent?.Invoke(this, new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));

                        }
                    }
                    else
                    {
                        // A document that is already registered is only brought forward, and no
                        // second host is created.
                        viewModel.IsActive = true;
                    }
                }
            }
            return flag;
        }

        public void ShowLayout(ILayout layout, bool activateOnOpen)
        {
            // Only layouts already registered are reopened. Activation is queued on the
            // dispatcher, so it runs after the current UI work instead of immediately.
            if (this.Layouts.Contains(layout))
            {
                layout.IsClosed = false;
                Application.Current.Dispatcher.BeginInvoke((Action)(() => { layout.IsActive = true; }));
            }
        }

        private void CheckCurrentDocument(ILayoutPanel panel)
        {
            IDocumentPanel current = panel as IDocumentPanel;
            // Activating a panel that is not a document leaves the current document unchanged;
            // only a different document panel causes a switch.
            if (current != null && currentDocument != current)
            {
                // The previous document loses its current flag and its event subscription first,
                // so load-state events from a background document are no longer forwarded.
                if (currentDocument != null)
                {
                    currentDocument.IsCurrentDocumentPanel = false;
                    currentDocument.LoadStateEvent -= CurrentDocument_LoadStateEvent;
                }
                currentDocument = current;
                currentDocument.IsCurrentDocumentPanel = true;
                currentDocument.LoadStateEvent += CurrentDocument_LoadStateEvent;
                CurrentDocumentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invokes the document changed event. Use this if external dependencies need updating.
        /// </summary>
        public void InvokeDocumentChangedEvent()
        {
            CurrentDocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Currents the document load state event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LoadStateEventArgs"/> instance containing the event data.</param>
        private void CurrentDocument_LoadStateEvent(object sender, LoadStateEventArgs e)
        {
            // Re-raises the current document's load state with the document as sender, so
            // subscribers to the manager get it without tracking documents themselves.
            LoadStateEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Auto Hide all layout panel.
        /// </summary>
        public void AutoHideAllLayoutPanel()
        {
            // AutoHidden is changed only on entries that are ILayoutPanel; other layouts are
            // skipped.
            foreach (var layout in layouts)
            {
                if (layout is ILayoutPanel)
                {
                    layout.AutoHidden = true;
                }
            }
        }

        /// <summary>
        /// Dock all layout panel.
        /// </summary>
        public void DockAllLayoutPanel()
        {
            foreach (var layout in layouts)
            {
                if (layout is ILayoutPanel)
                {
                    layout.AutoHidden = false;
                }
            }
        }

        public void CloseAllDocumentPanels()
        {
            // The loop runs over a copy, so enumeration stays valid if closing a document removes
            // it from layouts.
            var documentPanels = new List<IDocumentPanel>(layouts.OfType<IDocumentPanel>());
            foreach (IDocumentPanel dc in documentPanels)
            {
                if (dc != null)
                {
                    dc.Close();
                }
            }
        }

        /// <summary>
        /// Determines whether [contains document] [the specified content].
        /// </summary>
        /// <param name="contentId">The content.</param>
        /// <returns>
        ///   <c>true</c> if [contains document] [the specified content]; otherwise, <c>false</c>.
        /// </returns>
        public bool CheckDocumentPanelIsExist(object contentId)
        {
            // contentId is compared with Equals on the argument, so it must not be null. A match
            // on any layout, not only documents, returns true.
            if (layouts.Where(item => contentId.Equals(item.ContentId)).Any())
            {
                return true;
            }
            return false;
        }

        public bool CheckUserControlIsExist(Object contentId)
        {
            // Only a UserControl with a DataContext is checked; its DataContext's ContentId is
            // compared with == against each registered layout. Any other argument yields false.
            if (contentId is System.Windows.Controls.UserControl && (contentId as System.Windows.Controls.UserControl).DataContext != null)
            {

                if (layouts
                    .Where(layout =>
                    (layout.ContentId ==
                     ((contentId as System.Windows.Controls.UserControl).DataContext as LayoutPanelViewModel).ContentId)).Any())
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Activates the document panel.
        /// </summary>
        /// <param name="contentId">The content.</param>
        public void ActivateDocumentPanel(object contentId)
        {
            // This local query over layouts hides the documents field, and only the first layout
            // with a matching ContentId is activated.
            var documents = layouts.Where(item => contentId.Equals(item.ContentId));
            if (documents.Any())
            {
                documents.First().Activate();
            }
        }

        /// <summary>
        /// Clears the state of the current document.
        /// </summary>
        private void ClearCurrentDocument()
        {
            // Does nothing when there is no current document, so CurrentDocumentChanged is raised
            // only on an actual change.
            if (currentDocument != null)
            {
                currentDocument.IsCurrentDocumentPanel = false;
                currentDocument.LoadStateEvent -= CurrentDocument_LoadStateEvent;
                currentDocument = null;
                CurrentDocumentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void OnLayoutRequestClose(object sender, EventArgs e)
        {
            var layout = sender as ILayout;
            if (layout != null)
            {
                // Every closing layout is flagged closed, but only document panels are removed
                // from layouts; other panels stay registered and can be shown again.
                layout.IsClosed = true;
                if (layout is IDocumentPanel)
                {
                    var document = layout as IDocumentPanel;

                    var documentPanels = documents.Where(obj => obj.DataContext.Equals(document));
                    if (documentPanels.Any())
                    {
                        // ToList takes a snapshot because entries are removed from documents
                        // inside the loop. Clearing Content and DataContext detaches the view and
                        // the view model from the DevExpress host.
                        foreach (DevDocumentPanelEx dp in documentPanels.ToList())
                        {
                            dp.Content = null;
                            dp.DataContext = null;
                            documents.Remove(dp);
                        }
                    }

                    // The view model is disposed only when it opts in through
                    // IsEnableDisposeWhenClosed.
                    if (document.IsEnableDisposeWhenClosed)
                    {
                        (layout as IDisposable).Dispose();
                    }

                    layouts.Remove(layout);
                }
            }
        }

        /// <summary>
        /// Reset all layout panel.
        /// </summary>
        public void ResetAllLayoutPanel()
        {
            foreach (var layout in this.Layouts)
            {
                // Reset is called on each registered panel that implements ILayoutPanel, document
                // panels included when they do.
                if (layout is ILayoutPanel)
                {
                    (layout as ILayoutPanel).Reset();
                }
            }
        }

        public void SetDocumentCanOpenMaxQuantity(int number)
        {
            // The value is taken as is. -1 turns the cap off, and it is checked only when a later
            // AddDocumentPanel runs, so documents that are already open stay open.
            this.documentCanOpenMaxQuantity = number;
        }

        #endregion
    }
}
