using System;
using System.Globalization;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors.Repository;

namespace Obledex.Diagram.Shared.Diagram
{
    /// <summary>
    /// The zoom of a diagram view from its ribbon: zoom in and out step by step, a list of
    /// percentages to choose from (100% is the view's default zoom) and the relayout button that
    /// goes back to 100%; the list shows the zoom the diagram is at.
    /// </summary>
    public sealed class DiagramPanZoomHelper : IDisposable
    {
        private const float ZoomStep = 1.25f;
        private static readonly int[] Percentages = { 25, 50, 75, 100, 125, 150, 200, 300, 400 };

        private readonly double _zoomFactor100Percent;
        private readonly DiagramControl _diagramControl;
        private readonly BarButtonItem _relayout;
        private readonly BarButtonItem _zoomOut;
        private readonly BarButtonItem _zoomIn;
        private readonly BarEditItem _zoomCombo;
        private readonly RepositoryItemComboBox _zoomComboItems;
        private bool _updatingCombo;

        public DiagramPanZoomHelper(double zoomFactor100Percent, DiagramControl diagramControl, BarButtonItem relayout,
            BarButtonItem zoomOut, BarButtonItem zoomIn, BarEditItem zoomCombo, RepositoryItemComboBox zoomComboItems)
        {
            _zoomFactor100Percent = zoomFactor100Percent;
            _diagramControl = diagramControl;
            _relayout = relayout;
            _zoomOut = zoomOut;
            _zoomIn = zoomIn;
            _zoomCombo = zoomCombo;
            _zoomComboItems = zoomComboItems;
        }

        /// <summary>
        /// The network views' form: the pan-and-zoom button shows or hides the pan-and-zoom control.
        /// </summary>
        public DiagramPanZoomHelper(double zoomFactor100Percent, DiagramControl diagramControl, BarButtonItem relayout,
            BarButtonItem zoomOut, BarButtonItem zoomIn, BarEditItem zoomCombo, RepositoryItemComboBox zoomComboItems,
            BarButtonItem panAndZoom, DiagramPanAndZoomControl panAndZoomControl)
            : this(zoomFactor100Percent, diagramControl, relayout, zoomOut, zoomIn, zoomCombo, zoomComboItems)
        {
            panAndZoom.ItemClick += (s, e) => panAndZoomControl.Visible = !panAndZoomControl.Visible;
        }

        public void Setup()
        {
            _zoomComboItems.Items.Clear();
            foreach (int percentage in Percentages)
                _zoomComboItems.Items.Add(percentage + "%");
            _zoomIn.ItemClick += ZoomIn_ItemClick;
            _zoomOut.ItemClick += ZoomOut_ItemClick;
            _relayout.ItemClick += Relayout_ItemClick;
            _zoomCombo.EditValueChanged += ZoomCombo_EditValueChanged;
            ShowZoom();
        }

        private void ZoomIn_ItemClick(object sender, ItemClickEventArgs e) => SetZoom(_diagramControl.ZoomFactor * ZoomStep);

        private void ZoomOut_ItemClick(object sender, ItemClickEventArgs e) => SetZoom(_diagramControl.ZoomFactor / ZoomStep);

        private void Relayout_ItemClick(object sender, ItemClickEventArgs e) => SetZoom((float)_zoomFactor100Percent);

        private void ZoomCombo_EditValueChanged(object sender, EventArgs e)
        {
            if (_updatingCombo) return;
            string text = Convert.ToString(_zoomCombo.EditValue, CultureInfo.InvariantCulture)?.Trim().TrimEnd('%');
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double percentage) && percentage > 0)
                SetZoom((float)(_zoomFactor100Percent * percentage / 100));
        }

        /// <summary>Zooms within the diagram's limits and shows the new zoom in the list.</summary>
        private void SetZoom(float zoomFactor)
        {
            var view = _diagramControl.OptionsView;
            _diagramControl.ZoomFactor = Math.Max(view.MinZoomFactor, Math.Min(view.MaxZoomFactor, zoomFactor));
            ShowZoom();
        }

        private void ShowZoom()
        {
            _updatingCombo = true;
            _zoomCombo.EditValue = Math.Floor(_diagramControl.ZoomFactor / _zoomFactor100Percent * 100) + "%";
            _updatingCombo = false;
        }

        public void Dispose()
        {
            _zoomIn.ItemClick -= ZoomIn_ItemClick;
            _zoomOut.ItemClick -= ZoomOut_ItemClick;
            _relayout.ItemClick -= Relayout_ItemClick;
            _zoomCombo.EditValueChanged -= ZoomCombo_EditValueChanged;
        }
    }
}
