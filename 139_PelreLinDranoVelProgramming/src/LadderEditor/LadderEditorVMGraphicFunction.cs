/*
 * Drives printing and print preview of ladder networks. Views are resolved lazily through
 * delegates: the canvas view through a delegate from the constructor, and the variable table and
 * diagram control views through handlers the host assigns. Both print paths build a
 * LadderPrintCanvasData that copies display settings from the live canvas data and clones the
 * chosen networks. They then update it and either initialise the diagram control on first use or
 * re-render it. Preview first asks for a network range in a modal popup and defers showing the
 * preview to the dispatcher. The resolved views, worksheet and canvas data are cached after their
 * first non-null resolution.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.GraphicLangModel.Modules;
using PelreLin.DranoVel.Programming.GraphicLangModel.Modules.LadderPrintNetworkRange;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.View.LadderPrintNetworkRange;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public class LadderEditorVMGraphicFunction : ViewModelBase
    {
        /// <summary>
        /// Assigned by the host. The VariableTableView getter copies it into getVariableTableView
        /// on first use, so reassigning it after that has no effect on which view is used.
        /// </summary>
        public Func<object> OnGetVariableTableEvent;

        #region private property
        private Func<object> getVariableTableView;
        private Func<object> getLadderCanvasView;
        private ObservableCollection<Variable> variableWorkSheet;

        private GraphicProgCanvasData graphicCanvasData;
        private LadderDiagramControlView ladderDiagramControlView;
        private ICommand _printPreviewCommand;
        private ICommand _printCommand;
        #endregion private property

        #region public property
        public int GetVariableTableEventCount
        {
            // Number of delegates attached, or 0 while nothing is assigned.
            get { return OnGetVariableTableEvent == null ? 0 : OnGetVariableTableEvent.GetInvocationList().Length; }
        }

        public event Func<object> OnGetLadderDiagramControlViewEvent;

        public int GetLadderDiagramControlViewEventCount
        {
            get { return OnGetLadderDiagramControlViewEvent == null ? 0 : OnGetLadderDiagramControlViewEvent.GetInvocationList().Length; }
        }

        /// <summary>
        /// Tooltip text joins the localized print label with the Ctrl+P gesture as formatted by
        /// LadderEditorKeyGesture.
        /// </summary>
        private object tootipPrint = UIFrameworkManager.LanguageManager.GetString("BOP_PRINT") + " " + LadderEditorKeyGesture.GetEmbraceKeyGestureString(new KeyGesture(Key.P, ModifierKeys.Control));

        private object tootipPrintPreview = UIFrameworkManager.LanguageManager.GetString("BOP_PRINT_PREVIEW");
        #endregion public property

        #region private method

        /// <summary>
        /// The delegate is stored rather than invoked; LadderCanvasVM calls it on every access.
        /// </summary>
        public LadderEditorVMGraphicFunction(Func<object> getLadderCanvasView)
        {
            this.getLadderCanvasView = getLadderCanvasView;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Only the two handler sources are cleared; views, worksheet and canvas data already
        /// cached keep their values.
        /// </summary>
        public void OnClosed()
        {
            OnGetVariableTableEvent = null;
            OnGetLadderDiagramControlViewEvent = null;
        }

        /// <summary>
        /// The delegate must return a LadderCanvasView: any other result makes the as-cast null and
        /// the DataContext access throws.
        /// </summary>
        private LadderCanvasVM LadderCanvasVM
        {
            get { return (getLadderCanvasView.Invoke() as LadderCanvasView).DataContext as LadderCanvasVM; }
        }

        private VariableTableView VariableTableView
        {
            get
            {
                // Adopts the host's handler only once; while neither is set this returns null and
                // is retried next time.
                if (getVariableTableView == null)
                {
                    if (OnGetVariableTableEvent != null)
                    {
                        getVariableTableView = OnGetVariableTableEvent;
                    }
                }

                if (getVariableTableView != null)
                    return getVariableTableView.Invoke() as VariableTableView;
                else
                    return null;
            }
        }

        private ObservableCollection<Variable> VariableWorkSheet
        {
            get
            {
                if (variableWorkSheet == null)
                {
                    // Requires a resolvable variable table view, since DataContext is read on it
                    // before any null-conditional applies. A null result here is not cached, so
                    // the lookup repeats on the next access.
                    variableWorkSheet = ((VariableTableView.DataContext as VariableTableViewModel)?.VarWorkSheet)?.VariableWorkSheet;
                }

                return variableWorkSheet;
            }
        }

        private GraphicProgCanvasData GraphicCanvasData
        {
            get
            {
                if (this.graphicCanvasData == null)
                {
                    // Cached on first use, so the display settings and the network list used for
                    // preview come from this same object for the lifetime of the view model.
                    graphicCanvasData = LadderCanvasVM.GraphicCanvasModel();
                }

                return this.graphicCanvasData;
            }
        }

        private LadderPrintCanvasData PrintCanvasData { get; set; }

        private LadderDiagramControlView LadderDiagramControlView
        {
            get
            {
                // The view is fetched from the host once. A null result is retried, but a non-null
                // view is kept even after OnClosed.
                if (ladderDiagramControlView == null)
                {
                    if (OnGetLadderDiagramControlViewEvent != null)
                    {
                        ladderDiagramControlView =
                            OnGetLadderDiagramControlViewEvent.Invoke() as LadderDiagramControlView;
                    }
                }

                return ladderDiagramControlView;
            }
        }

        private LadderDiagramControlViewModel LadderDiagramControlVM
        {
            get { return this.LadderDiagramControlView?.DataContext as LadderDiagramControlViewModel; }
        }
        #endregion private property

        #region public property
        public object TootipPrint
        {
            get => this.tootipPrint;
            set
            {
                this.tootipPrint = value;
                RaisePropertyChanged("TootipPrint");
            }
        }
        public object TootipPrintPreview
        {
            get => this.tootipPrintPreview;
            set
            {
                this.tootipPrintPreview = value;
                RaisePropertyChanged("TootipPrintPreview");
            }
        }
        #endregion public property

        #region implemet command
        public ICommand PrintPreviewCommand
        {
            // Both commands are created on first access and then reused.
            get { return this._printPreviewCommand ?? (this._printPreviewCommand = DelegateCommandFactory.Create(OnPrintPreview, true)); }
        }

        public ICommand PrintCommand
        {
            get { return this._printCommand ?? (this._printCommand = DelegateCommandFactory.Create(OnPrint, true)); }
        }
        #endregion implemet command

        #region public method
        /// <summary>
        /// 可視
        /// </summary>
        public bool GraphicOperationVisible
        {
            get
            {
                return (bool)this.GetProperty(() => this.GraphicOperationVisible);
            }
            set
            {
                this.SetProperty(() => this.GraphicOperationVisible, value);
            }
        }

        /// <summary>
        /// 使用可否
        /// </summary>
        public bool GraphicOperationEnabled
        {
            get
            {
                return (bool)this.GetProperty(() => this.GraphicOperationEnabled);
            }
            set
            {
                this.SetProperty(() => this.GraphicOperationEnabled, value);
            }
        }

        public void OnPrint()
        {
            // Print takes every network, as the preview's default range does.
            var networks = LadderCanvasVM.GraphicCanvasModel().networks;
            CreatePrintCanvasData(new LadderPrintNetworkRangeManager(networks.Count), networks);
            this.PrintCanvasData.UpdateCanvas();
            // On the first print, reading the property is done only for its side effect of
            // resolving and caching the view. InitialPrintingDiagramControl then hands the view
            // model its data sources and renders. Later prints only re-render against the new
            // PrintCanvasData.
            if (ladderDiagramControlView == null)
            {
                var temp = this.LadderDiagramControlView;
                this.InitialPrintingDiagramControl();
            }
            else
            {
                this.OnRenderPrintingDiagramControl(LadderDiagramControlVM);
            }
            // Needs a diagram control view; if no handler supplied one, the property is null and
            // this call throws.
            this.LadderDiagramControlView.MainDiagramControl.Print();
        }

        public void OnPrintPreview()
        {
            ShowPrintNetworkRangeView();
        }

        private void ShowPrintNetworkRangeView()
        {
            // The list and manager captured here are the ones the execution action later uses,
            // after the user has edited the range through the popup's view model.
            var networks = GraphicCanvasData.networks;
            var manager = new LadderPrintNetworkRangeManager(networks.Count);

            var ladderPrintNetworkRangeVM = new LadderPrintNetworkRangeVM(manager);
            var ladderPrintNetworkContent = new LadderPrintNetworkRangeView(ladderPrintNetworkRangeVM);

            PopupWindowView popupView = new PopupWindowView()
                {
                    Title = UIFrameworkManager.LanguageManager.GetString("BOP_PRINT_SETTING"),
                    WindowStyle = WindowStyle.ToolWindow,
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    SizeToContent = SizeToContent.Height,
                    Width = 300,
                    ResizeMode = ResizeMode.NoResize,
                    ShowIcon = false,
                    CustomContent = ladderPrintNetworkContent
                };

            // Cancel only closes the popup; no print data is built.
            Action cancleAction = () => popupView.Close();

            Action executionAction = () =>
                {
                    // The popup closes before the loading indicator starts. The indicator is
                    // stopped only in the work that ShowPrintPreview queues on the dispatcher.
                    popupView.Close();
                    UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.Loading, "BOP_Loading"));

                    CreatePrintCanvasData(manager, networks);
                    ShowPrintPreview();
                };

            ladderPrintNetworkRangeVM.ExecutionAction = executionAction;
            ladderPrintNetworkRangeVM.CancelAction = cancleAction;

            // ShowDialog blocks until the popup closes, so both actions run while this method is
            // still on the stack.
            popupView.ShowDialog();
        }

        private void CreatePrintCanvasData(LadderPrintNetworkRangeManager manager, IList<INetwork> networks)
        {
            // Each call replaces PrintCanvasData with a new instance, so no networks carry over
            // from an earlier print.
            PrintCanvasData = new LadderPrintCanvasData();

            // 依據全局設定更新CanvasData
            PrintCanvasData.EventObject = GraphicCanvasData.EventObject;
            PrintCanvasData.ProjectEventObject = GraphicCanvasData.ProjectEventObject;
            PrintCanvasData.IsShowNetworkComment = GraphicCanvasData.IsShowNetworkComment;
            PrintCanvasData.IsShowVarComment = GraphicCanvasData.IsShowVarComment;
            PrintCanvasData.IsShowRegisterComment = GraphicCanvasData.IsShowRegisterComment;
            PrintCanvasData.SymbolModeSet = GraphicCanvasData.SymbolMode;
            PrintCanvasData.IsPrintingCanvasData = true;

            // Any range type other than these two cases leaves the print data with no networks.
            switch (manager.RangeType)
            {
                case LadderPrintNetworkRangeType.PartialNetwork:
                    {
                        // Indices are 1-based and inclusive. For example, StartIndex 3 and
                        // EndIndex 5 give Skip(2).Take(3), the third to fifth networks. Values
                        // outside 0..65535 make Convert.ToUInt16 throw an OverflowException. An
                        // end below the start gives a non-positive Take count and so no networks.
                        ushort startIndex = Convert.ToUInt16(manager.StartIndex);
                        ushort endIndex = Convert.ToUInt16(manager.EndIndex);

                        // OfType drops any network that is not a NetworkCanvasData.
                        var range = networks.Skip(startIndex - 1)
                                            .Take(endIndex - startIndex + 1)
                                            .OfType<NetworkCanvasData>();
                        PrintCanvasData.AddClonedNetworks(range);
                    }
                    break;
                case LadderPrintNetworkRangeType.AllNetwork:
                    PrintCanvasData.AddClonedNetworks(networks.OfType<NetworkCanvasData>());
                    break;
            }
        }

        /// <summary>
        /// The first preview initialises the diagram control in the same way as OnPrint; later ones
        /// re-render the cached control with the new print data.
        /// </summary>
        private void ShowPrintPreview()
        {
            this.PrintCanvasData.UpdateCanvas();

            if (ladderDiagramControlView == null)
            {
                var temp = this.LadderDiagramControlView;
                this.InitialPrintingDiagramControl();
            }
            else
            {
                this.OnRenderPrintingDiagramControl(this.LadderDiagramControlVM);
            }

            this.PrintCanvasData.CanPrintDocument = true;

            // Queuing at Background priority runs the preview after pending work of higher
            // priority, including rendering, has been processed.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                                       new Action(() =>
                                                                      {
                                                                          this.LadderDiagramControlView.MainDiagramControl.ShowPrintPreview();
                                                                          UIFrameworkManager.LoadingDecoratorManager.Stop();

                                                                          // After the preview call returns, the diagram view
                                                                          // model is closed and the print data dropped, so
                                                                          // each preview or print must rebuild PrintCanvasData
                                                                          // first.
                                                                          this.LadderDiagramControlVM.OnClosed();
                                                                          this.PrintCanvasData = null;                                                       
                                                                      }));
        }

        /// <summary>
        /// The work that is done in worker thread
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Expects a LadderDiagramControlViewModel as the worker argument and moves all UI work
            // onto the diagram view's dispatcher. It flags the cached live canvas data, not the
            // print data, as printable, and turns off line jumps before showing the preview.
            var ladderDiagramControlVM = e.Argument as LadderDiagramControlViewModel;
            LadderDiagramControlView.Dispatcher.BeginInvoke(new Action(
                                                                       () =>
                                                                       {
                                                                           this.OnRenderPrintingDiagramControl(ladderDiagramControlVM);
                                                                                                          
                                                                           this.graphicCanvasData.CanPrintDocument = true;

                                                                           this.LadderDiagramControlView.MainDiagramControl.LineJumpPlacement = DevExpress.Diagram.Core.LineJumpPlacement.None;
                                                                         
                                                                           
                                                                           this.LadderDiagramControlView.MainDiagramControl.ShowPrintPreview();

                                                                       }));
        }


        /// <summary>
        /// This method is executed when the work is done
        /// </summary>
        void bgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// This method is executed when thep progress is chanced 
        /// </summary>
        void bgwWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Does nothing when no diagram view is available. Otherwise it feeds the worksheet as the
        /// display source and the current print data as the calculation source, and then performs
        /// the first render.
        /// </summary>
        public void InitialPrintingDiagramControl()
        {
            if (this.LadderDiagramControlView != null)
            {
                var dataSource = new Dictionary<RenderType, object>()
                    {
                        {RenderType.Display, this.VariableWorkSheet},
                        {RenderType.Calculation, this.PrintCanvasData}
                    };

                this.LadderDiagramControlVM.InitialDiagramControl(dataSource);
                this.OnRenderPrintingDiagramControl(this.LadderDiagramControlVM);
            }
        }

        /// <summary>
        /// The width and height are applied to MainDiagramControl before OnRenderDiagramControl and
        /// InvalidateVisual run.
        /// </summary>
        public void OnRenderPrintingDiagramControl(LadderDiagramControlViewModel ladderDiagramControlVM)
        {
            /*The following execute order can not be changed!!!!!!!*/
            UpdateDiagramsSize(this.VariableWorkSheet, this.PrintCanvasData, ladderDiagramControlVM);
            ladderDiagramControlVM.OnRenderDiagramControl();
            ladderDiagramControlVM.InvalidateVisual();
        }

        private void UpdateDiagramsSize(ObservableCollection<Variable> variableWorkSheet,
                                        GraphicProgCanvasData graphicCanvasData,
                                        LadderDiagramControlViewModel ladderDiagramControlVM)
        {
            // Display always uses the VariableWorkSheet property, and Calculation uses the
            // graphicCanvasData argument, which is the print data when called from
            // OnRenderPrintingDiagramControl.
            var dataSource = new Dictionary<RenderType, object>()
                {
                    {RenderType.Display, this.VariableWorkSheet},
                    {RenderType.Calculation, graphicCanvasData}
                };
            // The print calculator is updated only when the view model has one.
            ladderDiagramControlVM.PrintCalculator?.SetCanvasData(graphicCanvasData);
            var diagramSize = ladderDiagramControlVM.UpdateDiagramsSize(dataSource);

            // The size the view model computes is applied directly to MainDiagramControl.
            this.LadderDiagramControlView.MainDiagramControl.Width = diagramSize.Width;
            this.LadderDiagramControlView.MainDiagramControl.Height = diagramSize.Height;
        }
        #endregion public method
    }
}
