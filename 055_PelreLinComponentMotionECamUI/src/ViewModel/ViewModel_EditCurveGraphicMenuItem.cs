/*
 * Abstract base for a chart context-menu builder: a subclass fills the given DevExpress PopupMenu
 * using the chart hit information and the clicked location.
 */
using PelreLin.Component.Common.UI;
using DevExpress.XtraBars;
using DevExpress.XtraCharts;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    public abstract class ViewModel_EditCurveGraphicMenuItem : ViewModelBase
    {
        /// <summary>
        /// 產生菜單
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="hi"></param>
        /// <param name="location"></param>
        public abstract void CreateMenuItem(PopupMenu menu, ChartHitInfo hi, Vector location);
    }
}
