/*
 * Abstract base that stores a shared node list, a factory for the diagram control manager and an
 * external-software helper, all supplied through the constructor. Derived managers read them
 * through protected members and implement the toolbar-link and redraw members. Disposal drops the
 * factory and helper references, after which asking for the diagram control manager yields null
 * instead of invoking the factory.
 */
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraBars;
using System;

namespace SolsaVel.ProjectTreeManager
{
    /// <summary>
    /// 建構 IProjectManager 的基底;
    /// 
    /// 一個 ProjectManagerBase = 一個 <see cref="ProjectTreeCustomNodeList"/> + 一種 LineType
    /// （可以函式 <see cref="GetBarItemLinkCollection"/> 返回值得知是什麼 LineType ProjectManagerBase 在管理）
    /// </summary>
    public abstract class ProjectManagerBase : SolsaVel.IProjectTreeManager.IProjectTreeManager, IDisposable
    {
        #region Fields

        /// <summary>
        /// Kept readonly and left untouched by Dispose, so the list stays usable by whoever passed
        /// it in.
        /// </summary>
        protected readonly BindingListEx<ProjectTreeCustomNodeBase> ProjectTreeCustomNodeList;
        private IExternalSoftwareHelper _externalSoftwareHelper;
        private Func<IDiagramControlManager> _getDiagramControlManager;

        #endregion Fields

        #region Constructors

        public ProjectManagerBase(
            BindingListEx<ProjectTreeCustomNodeBase> projectTreeCustomNodeList,
            Func<IDiagramControlManager> getDiagramControlManager,
            IExternalSoftwareHelper externalSoftwareHelper)
        {
            ProjectTreeCustomNodeList = projectTreeCustomNodeList;
            _getDiagramControlManager = getDiagramControlManager;
            _externalSoftwareHelper = externalSoftwareHelper;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Each read returns a new lambda that looks up the field only when invoked, so a delegate
        /// taken before Dispose returns null afterwards rather than calling the released factory.
        /// </summary>
        protected Func<IDiagramControlManager> GetDiagramControlManager =>
            () => this.InvokeGetDiagramControlManager();

        protected IExternalSoftwareHelper ExternalSoftwareHelper => _externalSoftwareHelper;

        #endregion Properties

        #region Methods

        public abstract BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock);

        public abstract void Redraw();

        #endregion Methods

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// The flag makes repeated calls do nothing; references are cleared only when disposing is
        /// true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _getDiagramControlManager = null;
                    _externalSoftwareHelper = null;
                }
                disposedValue = true;
            }
        }

        // 加入此程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private IDiagramControlManager InvokeGetDiagramControlManager()
        {
            // Yields null after Dispose or when a null factory was passed to the constructor.
            return _getDiagramControlManager?.Invoke();
        }

        #endregion IDisposable Support
    }
}
