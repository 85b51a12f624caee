/*
 * Holds the pens, brushes, colours and layout sizes used to draw the diagram, so rendering code
 * reads shared objects instead of creating its own. The constructor creates the drawing objects
 * once, and Dispose releases each of them. Sizes and colours such as the grid size and pin border
 * are constant expression-bodied properties. The two variable-name brushes can be replaced at
 * runtime, and their setters dispose the previous brush. SelectedOverlayPen is the exception: it
 * is built on every read and its colour depends on DebugMode.
 */
using Diagram.NET;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC.GraphicObject;
using System;
using System.Drawing;

namespace Obledex.GraphicEngine.CFC
{
    public sealed class GraphicParameters : IGraphicParameters, IDisposable
    {
        public GraphicParameters()
        {
            // PinBorderColor and PinBorderWidth are constants that do not depend on instance
            // state, so they can be read here before construction finishes; the result is a black
            // pen of width 1.
            PinBorderPen = new Pen(PinBorderColor, PinBorderWidth);

            // Uses the same colour as the pin border, so specific pins are filled in the border
            // colour.
            SpecificPinBrush = new SolidBrush(PinBorderColor);
            BlockBorderPen = new Pen(Color.Black, 2);

            BlockBgBrush = new SolidBrush(Color.White);
            BlockBgDisableBrush = new SolidBrush(Color.LightGray);

            // An alpha of 60 out of 255 makes the blue hint translucent, and the transparent pen
            // means only the fill is visible.
            PinHintBrush = new SolidBrush(Color.FromArgb(60, 0, 0, 255));
            PinHintPen = new Pen(Color.Transparent);

            // A dark green dash pattern, shifted by a dash offset of 2.
            SelectionAreaPen = new Pen(Color.FromArgb(255, 0, 100, 0), 1F)
            { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash, DashOffset = 2F };

            // An alpha of 10 makes the selection fill almost invisible over the diagram.
            SelectionAreaBrush = new SolidBrush(Color.FromArgb(10, 0, 255, 0));

            SelectedOverlayBrush = new SolidBrush(Color.FromArgb(15, 0, 145, 234));

            HoverAreaPen = new Pen(Color.LightGray, 1F);
            HoverAreaBrush = new SolidBrush(Color.FromArgb(70, 255, 255, 255));

            ExecutionOrderPen = new Pen(Color.FromArgb(255, 205, 205, 160));
            ExecutionOrderBgBrush = new SolidBrush(Color.FromArgb(255, 250, 250, 210));
            ExecutionOrderTextBrush = new SolidBrush(Color.FromArgb(255, 120, 70, 0));

            OutVarExecutionOrderPen = new Pen(Color.FromArgb(255, 205, 205, 160));
            OutVarExecutionOrderBgBrush = new SolidBrush(Color.FromArgb(255, 200, 191, 231));
            OutVarExecutionOrderTextBrush = new SolidBrush(Color.FromArgb(255, 8, 88, 32));

            CommentPen = new Pen(Color.FromArgb(255, 141, 196, 196));
            // The mask pen uses the same ARGB value as CommentBgBrush, so a line drawn with it
            // matches the comment background.
            CommentMaskPen = new Pen(Color.FromArgb(254, 218, 255, 255));
            CommentBgBrush = new SolidBrush(Color.FromArgb(254, 218, 255, 255));
            CommentTextBrush = new SolidBrush(Color.FromArgb(255, 0, 96, 96));

            MonitoringGraphicPen = new Pen(Color.FromArgb(255, 0, 0, 0));
            MonitoringGraphicMaskPen = new Pen(Color.FromArgb(254, 218, 255, 255));
            // An alpha of 125 makes the monitoring backgrounds about half transparent over what
            // lies beneath them.
            MonitoringGraphicBgBrush = new SolidBrush(Color.FromArgb(125, 218, 255, 255));
            MonitoringGraphicBgLightOnBrush = new SolidBrush(Color.FromArgb(125, 0, 0, 255));
            MonitoringGraphicBgLightOffBrush = new SolidBrush(Color.FromArgb(125, 135, 206, 250));
            MonitoringGraphicBgLightOnTextBrush = new SolidBrush(Color.FromArgb(254, 255, 255, 255));
            MonitoringGraphicBgLightOffTextBrush = new SolidBrush(Color.FromArgb(254, 0, 0, 0));
            // The number of decimal places shown starts at 3.
            DisplayDecimalPlace = new ReferenceByte(3);
            // These two go through the property setters; the backing fields are still null at this
            // point, so nothing is disposed.
            GlobalVarBrush = new SolidBrush(Color.FromArgb(254, 128, 0, 128));
            LocalVarBrush = new SolidBrush(Color.FromArgb(254, 0, 0, 0));
        }

        public ReferenceBool DisplayOutVarExecutionOrdId { get; } = new ReferenceBool();

        public ReferenceBool DisplayBlockExecutionOrdId { get; } = new ReferenceBool();

        public ReferenceBool DisplayMonitoringRect { get; } = new ReferenceBool();

        public bool DebugMode { get; set; }

        /// <summary>
        /// 網格大小=16
        /// </summary>
        public int GridSize => 16;

        /// <summary>
        /// 預設Block寬度 = 16 * 5
        /// </summary>
        public int DefaultBlockWidth => GridSize * 5;

        /// <summary>
        /// 預設標籤寬度 = 16 * 4
        /// </summary>
        public int DefaultLabelWidth => GridSize * 4;

        /// <summary>
        /// 背景顏色 = 白色
        /// </summary>
        public Color BackgroundColor => Color.White;

        /// <summary>
        /// 腳位 邊線寬度 = 1
        /// </summary>
        public int PinBorderWidth => 1;

        /// <summary>
        /// 腳位 邊線顏色 = 黑色
        /// </summary>
        public Color PinBorderColor => Color.Black;

        public Brush SpecificPinBrush { get; }

        public Pen PinBorderPen { get; }

        public Pen BlockBorderPen { get; }

        public Brush BlockBgBrush { get; }

        public Brush BlockBgDisableBrush { get; }

        public Brush PinHintBrush { get; }

        public Pen PinHintPen { get; }

        public Pen SelectionAreaPen { get; }

        public Brush SelectionAreaBrush { get; }

        /// <summary>
        /// Each read returns a new Pen that this class does not keep, so the caller owns it and
        /// must dispose it. It is red when DebugMode is set and blue otherwise.
        /// </summary>
        public Pen SelectedOverlayPen => DebugMode ? new Pen(Color.FromArgb(255, 255, 0, 0), 2F) :
            new Pen(Color.FromArgb(255, 0, 145, 236), 2F);
        public Brush SelectedOverlayBrush { get; }

        public Pen HoverAreaPen { get; }

        public Brush HoverAreaBrush { get; }

        public Pen ExecutionOrderPen { get; }

        public Brush ExecutionOrderBgBrush { get; }

        public Brush ExecutionOrderTextBrush { get; }

        public Pen OutVarExecutionOrderPen { get; }

        public Brush OutVarExecutionOrderBgBrush { get; }

        public Brush OutVarExecutionOrderTextBrush { get; }

        public Pen MonitoringGraphicMaskPen { get; }

        public Pen MonitoringGraphicPen { get; }

        public Brush MonitoringGraphicBgBrush { get; }

        public Brush MonitoringGraphicBgLightOnBrush { get; }

        public Brush MonitoringGraphicBgLightOffBrush { get; }

        public Brush MonitoringGraphicBgLightOnTextBrush { get; }

        public Brush MonitoringGraphicBgLightOffTextBrush { get; }

        public Pen CommentPen { get; }

        public Pen CommentMaskPen { get; }

        public Brush CommentBgBrush { get; }

        public Brush CommentTextBrush { get; }

        public ReferenceByte DisplayDecimalPlace { get; }



        /// <summary>
        /// Backing field for GlobalVarBrush; this instance owns whatever brush it holds.
        /// </summary>
        private Brush globalBrush;
        public Brush GlobalVarBrush
        {
            get => globalBrush;
            // Callers must pass a brush they hand over, because the held brush is disposed first,
            // even when it is the same object.
            set
            {
                this.globalBrush?.Dispose();
                this.globalBrush = value;
            }
        }

        private Brush localBrush;
        /// <summary>
        /// Follows the same ownership rule as GlobalVarBrush: the previous brush is disposed before
        /// the new one is stored.
        /// </summary>
        public Brush LocalVarBrush
        {
            get => localBrush;
            set
            {
                this.localBrush?.Dispose();
                this.localBrush = value;
            }
        }

        /// <summary>
        /// Releases every pen and brush the constructor created, plus the current variable brushes.
        /// Pens returned by SelectedOverlayPen are not stored, so they are not released here. After
        /// this call, the getters still return the disposed objects.
        /// </summary>
        public void Dispose()
        {
            PinBorderPen?.Dispose();
            SpecificPinBrush?.Dispose();
            BlockBorderPen?.Dispose();
            BlockBgBrush?.Dispose();
            BlockBgDisableBrush?.Dispose();
            PinHintBrush?.Dispose();
            PinHintPen?.Dispose();
            SelectionAreaPen?.Dispose();
            SelectionAreaBrush?.Dispose();
            SelectedOverlayBrush?.Dispose();
            HoverAreaPen?.Dispose();
            HoverAreaBrush?.Dispose();
            ExecutionOrderPen?.Dispose();
            ExecutionOrderBgBrush?.Dispose();
            ExecutionOrderTextBrush?.Dispose();
            OutVarExecutionOrderPen?.Dispose();
            OutVarExecutionOrderBgBrush?.Dispose();
            OutVarExecutionOrderTextBrush?.Dispose();
            CommentPen?.Dispose();
            CommentMaskPen?.Dispose();
            CommentBgBrush?.Dispose();
            CommentTextBrush?.Dispose();
            MonitoringGraphicPen?.Dispose();
            MonitoringGraphicMaskPen?.Dispose();
            MonitoringGraphicBgBrush?.Dispose();
            MonitoringGraphicBgLightOnBrush?.Dispose();
            MonitoringGraphicBgLightOffBrush?.Dispose();
            MonitoringGraphicBgLightOnTextBrush?.Dispose();
            MonitoringGraphicBgLightOffTextBrush?.Dispose();
            // Disposes through the backing fields rather than the setters, and the null checks
            // cover a brush set to null.
            globalBrush?.Dispose();
            localBrush?.Dispose();
        }
    }
}
