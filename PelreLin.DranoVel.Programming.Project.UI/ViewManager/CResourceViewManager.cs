using System;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    /// <summary>
    /// Opens the C-language resources of the project in the C editor, one editor per resource.
    /// </summary>
    public class CResourceViewManager : IErrorMessageHandler
    {
        private readonly ProgrammingProjectFunction programmingFunction;
        private readonly ViewCacheSystem viewCache = new ViewCacheSystem();
        private Func<Guid, object> getNodeLayerName;

        public CResourceViewManager(ProgrammingProjectFunction programmingFunction)
        {
            this.programmingFunction = programmingFunction;
        }

        public Func<Guid, object> GetNodeLayerName { set { getNodeLayerName = value; } }

        /// <summary>Adds variables to the monitor table, as the other editors' managers offer it (set by the device; added for 117).</summary>
        public Action<System.Collections.Generic.List<PelreLin.DranoVel.VariableTable.VariableModel>> AddVariableToMonitorTableDelegate { get; set; }

        /// <summary>Adds variables to the data tracer / data logger, as the other editors' managers offer it (set by the PLC device, 123).</summary>
        public Action<System.Collections.Generic.List<PelreLin.DranoVel.VariableTable.VariableModel>> AddVariableToDataTracerDelegate { get; set; }
        public Action<System.Collections.Generic.List<PelreLin.DranoVel.VariableTable.VariableModel>> AddVariableToDataLoggerDelegate { get; set; }

        public void OnCResourceEditor(POU resource)
        {
            var view = GetEditor(resource);
            UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
        }

        public void OpenEditorAtProgramLocation(ProgramLocation location)
        {
            POU resource = null;
            if (programmingFunction.ProgrammingProject?.CLangResourceManager?.TryGetCResourceByName(location.SourceName, out resource) != true)
                return;
            location.IsSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(GetEditor(resource), true);
        }

        public void HandleErrorMessage(ErrorMessage error)
        {
            OpenEditorAtProgramLocation(new ProgramLocation { SourceName = error.Source });
        }

        public void CloseAllView()
        {
            viewCache.ClearCache();
        }

        private UserControl GetEditor(POU resource)
        {
            if (viewCache.CheckIsInCache(resource.GlobalId, out UserControl view))
                return view;
            view = programmingFunction.PouViewManager.GetCView(resource);
            if (view.DataContext is DeviceDocumentPanelViewModel vm)
            {
                vm.GetToolTip = () => getNodeLayerName?.Invoke(resource.GlobalId);
                vm.Closed += (s, e) => viewCache.RemoveFromCache(resource.GlobalId);
            }
            viewCache.AddIntoCache(resource.GlobalId, view);
            return view;
        }
    }
}
