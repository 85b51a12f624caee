/*
 * Hosts the module-setting designer diagram and binds it to a view model built from the given
 * manager. It keeps the diagram's zoom ratio and the view model's percentage zoom value in step.
 * Zoom requests from the constructor, the Loaded event, the diagram's own zoom changes, the spin
 * buttons and the zoom edit box all pass through ViewZoomUpdate. That method clamps and rounds the
 * value and writes only the sides that differ. Mouse and load handlers manage which module of the
 * main rack is selected, and disposal unhooks the Loaded handler.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Configuration.CommonModelVFD.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using PelreLin.DranoVel.ProjectFile.Latest;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Editors;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.View
{
    /// <summary>
    /// ModuleSettingDesignerView.xaml 的互動邏輯
    /// </summary>
    public partial class ModuleSettingDesignerView : UserControl, IDisposable
    {
        private ModuleSettingDesignerViewModel designerViewModel;
        private ModuleSettingManager moduleSettingManager;

        private bool disposedValue;

        public ModuleSettingDesignerView(ModuleSettingManager moduleSettingManager)
        {
            InitializeComponent();

            this.moduleSettingManager = moduleSettingManager;

            designerViewModel = new ModuleSettingDesignerViewModel(moduleSettingManager);

            this.DataContext = designerViewModel;

            // Queued on the dispatcher instead of run here, so the 100 percent zoom is applied
            // after construction has finished.
            this.Dispatcher.BeginInvoke((Action)(() => AdjustZoomFactor(100)));

            this.Loaded += ModuleSettingDesignerView_Loaded;
        }

        /// <summary>
        /// Restores the zoom percentage already held by the view model, which can differ from the
        /// 100 percent default queued in the constructor.
        /// </summary>
        private void ModuleSettingDesignerView_Loaded(object sender, RoutedEventArgs e)
        {
            AdjustZoomFactor(designerViewModel.ZoomValue);
        }

        private void mainRackListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView lv = sender as ListView;

            // Reassigns only when a list item is actually selected and the rack differs, so a
            // matching selection causes no extra property change.
            if (designerViewModel.SelectedRack != moduleSettingManager.MainRack && lv.SelectedItem != null)
            {
                designerViewModel.SelectedRack = moduleSettingManager.MainRack;
            }
        }

        private void mainRackListView_Loaded(object sender, RoutedEventArgs e)
        {
            designerViewModel.SelectedRack = moduleSettingManager.MainRack;
        }

        /// <summary>
        /// The source argument is not used; only the main rack's selected module is cleared.
        /// </summary>
        private void ClearSelection(object source)
        {
            designerViewModel.ModuleSettingManager.MainRack.SelectModule = null;
        }

        private void dcVfdHWView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on any element whose data context is not a GeneralModule, such as empty
            // diagram space, clears the selection; a press on a module keeps it.
            if (e.OriginalSource is FrameworkElement && !(((FrameworkElement)e.OriginalSource).DataContext is GeneralModule))
            {
                ClearSelection(e.Source);
            }
        }

        private void dcVfdHWView_Loaded(object sender, RoutedEventArgs e)
        {
            dcVfdHWView.ScrollToPoint(new Point(0, 0), HorizontalAlignment.Left, VerticalAlignment.Top);
            // Selects the first VFD_M module. If there is none, FirstOrDefault yields null and
            // nothing is selected.
            designerViewModel.ModuleSettingManager.MainRack.SelectModule = designerViewModel.ModuleSettingManager.MainRack.ModuleList.FirstOrDefault(x => x.ModuleType == HWProductFunction.VFD_M);
        }

        private void dcVfdHWView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key;
        }

        private void dcVfdHWView_DragOver(object sender, DragEventArgs e)
        {
        }

        private void IntervalShape_MouseEnter(object sender, MouseEventArgs e)
        {
            return;
        }

        private void IntervalShape_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void dcVfdHWView_ZoomFactorChanged(object sender, DiagramZoomFactorChangedEventArgs e)
        {
            // The diagram reports a ratio, so a value of 1.25 becomes 125 before being treated
            // like any other percentage input.
            double percentzoom = e.NewValue * 100;

            ViewZoomUpdate(percentzoom);
        }

        private void AdjustZoomFactor(double zoomValue)
        {
            ViewZoomUpdate(zoomValue);
        }

        private void AdjustZoomBarFactor(double zoomBarValue)
        {
            ViewZoomUpdate(zoomBarValue);
        }

        private void ViewZoomUpdate(double inputValue)
        {
            bool toAlign = false;
            double ratio = 0;
            // Clamps the ratio to 0.5–4 and rounds it to two decimals. For example, 37 gives 0.37,
            // which is clamped to 0.5; 450 is clamped to 4; and 123.456 gives 1.23456, which
            // rounds to 1.23, or 123 percent.
            double _percentZoom = inputValue / 100;
            if (_percentZoom < 0.5)
            {
                ratio = 0.5;
            }
            else if (_percentZoom > 4)
            {
                ratio = 4;
            }
            else
            {
                ratio = Math.Round(_percentZoom, 2, MidpointRounding.AwayFromZero);
            }

            double percentZoom = ratio * 100;

            // Each side is written only when it differs, so a repeat call with the same value
            // changes nothing and does not realign the page.
            if (dcVfdHWView.ZoomFactor != ratio)
            {
                dcVfdHWView.ZoomFactor = ratio;
                toAlign = true;
            }

            if (designerViewModel.ZoomValue != percentZoom)
            {
                designerViewModel.ZoomValue = percentZoom;
                toAlign = true;
            }

            if (toAlign)
                dcVfdHWView.AlignPage(HorizontalAlignment.Stretch, VerticalAlignment.Top);

            // Runs on every call, even when no zoom value changed.
            dcVfdHWView.BringItemsIntoView(dcVfdHWView?.Items, DevExpress.Diagram.Core.BringIntoViewMode.MinimalScrolling);

        }

        /// <summary>
        /// Steps by one percent from the view model's current value; the result is still clamped by
        /// ViewZoomUpdate.
        /// </summary>
        private void SpinEdit_Spin(object sender, SpinEventArgs e)
        {
            double zoomValue = designerViewModel.ZoomValue;
            if (e.IsSpinUp)
            {
                zoomValue += 1;
            }
            else
            {
                zoomValue -= 1;
            }

            AdjustZoomFactor(zoomValue);
        }

        private void ZoomValueSpinEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // Starts from the current zoom percentage before the edit box text is parsed as a
                // new percentage.
                double percentZoom = designerViewModel.ZoomValue;
                double.TryParse(e.NewValue.ToString(), out percentZoom);
                ViewZoomUpdate(percentZoom);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Unhooks the Loaded handler added in the constructor; the flag keeps repeat calls
                // from doing this twice.
                this.Loaded -= ModuleSettingDesignerView_Loaded;

                disposedValue = true;
            }
        }

        /// <summary>
        /// Explicit implementation, so Dispose is reachable only through an IDisposable reference
        /// to this control.
        /// </summary>
        void IDisposable.Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
