/*
 * Opens the popups and editor requests for axis variable worksheets. It keeps references to the
 * programming project, the motion function and the address manager, and subscribes to worksheet
 * list changes when constructed. Error messages and program locations are matched to worksheets by
 * name and passed on to GetAxesVarEditor. The properties popup and the add-worksheet popup are
 * modal windows centred on the main window, and events from their view models close them. The tree
 * node manager supplies the layer-name lookup through GetNodeLayerName.
 */
namespace PelreLin.DranoVel.Motion.Project.UI.ViewManager
{
    using PelreLin.DranoVel.Motion.Project.BaseProject;
    using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
    using PelreLin.DranoVel.Motion.Project.Instance;
    using PelreLin.DranoVel.Motion.Project.UI.Function;
    using PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar;
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.Utility.Debug;
    using PelreLin.DranoVel.Programming.UI.Utility.Error;
    using PelreLin.DranoVel.Programming.UI.Utility.Function;
    using PelreLin.DranoVel.Programming.Utility.Error;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.WindowView;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using PelreLin.DranoVel.Programming.UI.Utility.View;

    public partial class AxesVarViewManager : IErrorMessageHandler
    {
        protected ProgrammingProject programmingProject;
        protected MotionProjectFunction motionFunction;

        protected AddressManager addressManager;

        /// <summary>
        /// CloseAllView empties this cache.
        /// </summary>
        private ViewCacheSystem viewCache = new ViewCacheSystem();
        private Func<Guid, object> getNodeLayerName = null;

        public event System.Action<AxesVarWorkSheet> OnAxesVarEditorViewAdded;

        public AxesVarViewManager(ProgrammingProject programmingProject, MotionProjectFunction motionFunction, AddressManager addressManager)
        {
            this.programmingProject = programmingProject;
            this.motionFunction = motionFunction;
            this.addressManager = addressManager;
            motionFunction.MotionProject.AxesVarManager.AxesVarWorkSheetList.CollectionChanged += AxesVarWorkSheetCollectionChanged;
        }

        /// <summary>
        /// The setter is write-only. AxesVarTreeNodeManager's constructor assigns it.
        /// </summary>
        public Func<Guid, object> GetNodeLayerName { set => getNodeLayerName = value; }
        public AddressManager AddressManager
        {
            get => addressManager;
            set
            {
                if (addressManager != value)
                { 
                    addressManager = value;
                }
            }
        }

        public void CloseAllView()
        {
            viewCache.ClearCache();
        }

        public void HandleErrorMessage(ErrorMessage error)
        {
            OnAxesVarEditorByName(error.Source, error.Line ?? 0);
        }

        /// <summary>
        /// Open AxesVarEditor by given name.
        /// </summary>
        /// <param name="name">For searching VarWorkSheet.</param>
        /// <param name="line">Editor will focus the given line.</param>
        public virtual void OnAxesVarEditorByName(string name, int line)
        {
            // Names are compared ignoring case. Every worksheet whose name matches gets a
            // GetAxesVarEditor call, not only the first one.
            foreach (AxesVarWorkSheet workSheet in motionFunction.MotionProject.AxesVarManager.AxesVarWorkSheetList)
            {
                if (workSheet.Name.EqualsIgnoreCase(name))
                {
                    GetAxesVarEditor(workSheet, line);
                }
            }
        }

        /// <summary>
        /// Locating error location coordinate
        /// </summary>
        /// <param name="programLocation">Error location.</param>
        public virtual void OnAxesVarEditorByName(ProgramLocation programLocation)
        {
            foreach (var workSheet in motionFunction.MotionProject.AxesVarManager.AxesVarWorkSheetList)
            {
                if (workSheet.Name.EqualsIgnoreCase(programLocation.SourceName))
                {
                    GetAxesVarEditor(workSheet, programLocation.MainLocation + 1);
                }
            }
        }

        /// <summary>
        /// Open AxesVar editor
        /// </summary>
        /// <param name="workSheet"></param>
        /// <remarks>
        /// Implement in DS layer.
        /// </remarks>
        public virtual void OnOpenAxesVarEditor(AxesVarWorkSheet workSheet)
        {
        }



        /// <summary>
        /// Get the ViewModel as show in View .
        /// </summary>
        /// <param name="workSheet"></param>
        /// <param name="line"></param>
        public virtual void GetAxesVarEditor(AxesVarWorkSheet workSheet, int line)
        {
        }

        /// <summary>
        /// Show Properties of AxesVarWorkSheet
        /// </summary>
        /// <param name="axesVarWorkSheet">Properties content</param>
        public virtual void OnPopupAxisVarPropertiesView(AxesVarWorkSheet axesVarWorkSheet)
        {
            AxesVarWorkSheetPropertiesView contentView = new AxesVarWorkSheetPropertiesView();
            PopupWindowView popupWindowView = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES"),
                CustomContent = contentView,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };
            AxesVarWorkSheetPropertiesViewModel viewModel = new AxesVarWorkSheetPropertiesViewModel(axesVarWorkSheet, programmingProject, motionFunction.MotionProject, motionFunction.KeyWordManager);
            contentView.DataContext = viewModel;

            // Both Confirmed and Cancel close the window. Key presses in the window are forwarded
            // to the view model, which decides how to react to them.
            viewModel.Confirmed += (object s, EventArgs e) => popupWindowView.Close();
            viewModel.Cancel += (object s, EventArgs e) => popupWindowView.Close();
            popupWindowView.KeyDown += (object s, KeyEventArgs args) => viewModel.OnKeyDown(args);

            // ShowDialog blocks until one of the handlers above closes the window.
            popupWindowView.ShowDialog();
        }

        public void AddAxes(AxesVarWorkSheet axesVarWorkSheet)
        {
        }

        /// <summary>
        /// Show AxesVarWorkSheet adding PopupWindow.
        /// </summary>
        public virtual void OnAddAxesVarWorkSheet()
        {
            AddItemView contentView = new AddItemView();
            PopupWindowView popupWindowView = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("MOT_AddAxis"),
                CustomContent = contentView,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };
            // The current worksheet list is passed to MotionFactory.GetLogicAsixID, and the result
            // goes to the view model as maxLogicAxis.
            uint maxLogicAxis = MotionFactory.GetLogicAsixID(motionFunction.MotionProject.AxesVarManager.AxesVarWorkSheetList, -1);
            AddAxesVarWorkSheetViewModel viewModel = new AddAxesVarWorkSheetViewModel(motionFunction.MotionProject, motionFunction.KeyWordManager, maxLogicAxis);
            contentView.DataContext = viewModel;

            // Handlers run in the order they were added. Adding a worksheet therefore closes the
            // popup first and then calls OnOpenAxesVarEditor with the new worksheet.
            viewModel.AddAxesVarWorkSheet += v => popupWindowView.Close();
            viewModel.AddAxesVarWorkSheet += this.OnOpenAxesVarEditor;
            viewModel.Cancel += (object s, EventArgs e) => popupWindowView.Close();
            popupWindowView.KeyDown += (object s, KeyEventArgs args) => viewModel.OnKeyDown(args);

            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// 開啟 AxesVar Editor
        /// </summary>
        /// <param name="workSheet"></param>
        /// <param name="varName">AxesVar名稱即分頁名稱</param>
        public void OnAxesVarEditor(AxesVarWorkSheet workSheet, string varName)
        {
        }

        public void ClosedEventHandler(object sender, EventArgs e, AxesVarWorkSheet workSheet)
        {
        }
    }
}
