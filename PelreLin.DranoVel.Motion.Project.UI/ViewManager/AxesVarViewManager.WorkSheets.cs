namespace PelreLin.DranoVel.Motion.Project.UI.ViewManager
{
    using System.Collections.Specialized;
    using System.Windows.Controls;
    using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;

    public partial class AxesVarViewManager
    {
        /// <summary>
        /// Only removals matter here: the editor of an axis sheet that left the project is closed
        /// through its view model, and dropped from the cache.
        /// </summary>
        protected void AxesVarWorkSheetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (AxesVarWorkSheet workSheet in e.OldItems)
                {
                    UserControl view = null;
                    if (viewCache.CheckIsInCache(workSheet.GlobalId, out view))
                    {
                        (view.DataContext as DocumentPanelViewModel)?.Close();
                        viewCache.RemoveFromCache(workSheet.GlobalId);
                    }
                }
            }
        }
    }
}
