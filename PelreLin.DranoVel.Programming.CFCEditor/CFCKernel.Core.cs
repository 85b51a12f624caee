using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    /// <summary>
    /// The CFC editor's controller: it draws the canvas of one work sheet on the hosting form,
    /// turns the form's mouse and keys into edits and carries out the view model's commands.
    /// </summary>
    partial class CFCKernel
    {
        /// <summary>Clipboard format under which copied graphics are kept as XML.</summary>
        private const string CFC_FORMAT = "PelreLin.DranoVel.CFC";

        private readonly CanvasForm canvasForm;
        internal readonly CAVCanvas m_pCanvas;
        private readonly ComboBox DevNameEdit = new ComboBox();
        private readonly TextBox cxMemo1 = new TextBox { Multiline = true };
        private readonly Timer timer = new Timer { Interval = 16 };

        private ToolTypes m_nTool = ToolTypes.ToolSelector;
        private MouseButtons m_nMouseDown = MouseButtons.None;
        private CAVGraphic m_pSelectedGraphic;
        private CAVGraphic m_pSelectedGraphic2;
        private CAVGraphic m_pNearestPinGraphic;
        private CAVGraphic m_pLastFocusedGraphic;
        private Point m_MouseBeginPoint;
        private Point m_MouseLastPoint;
        private Point m_MouseCurrentPoint;
        private Point m_LastClientPoint;
        private Rectangle m_CanvasFocusRect;
        private Rectangle m_CanvasUpdateRect;
        private bool m_bInvalidated;
        private bool m_bNeedFinishRightNow;
        private bool m_bDblClick;
        private float m_fZoomRatio = 1.0f;

        /// <summary>
        /// Builds the canvas of the sheet on the form; a non-empty instance name opens the sheet
        /// as a read-only instance view.
        /// </summary>
        public CFCKernel(ref CanvasForm canvasForm, string instName, CFCWorkSheet cfcWorkSheet)
        {
            this.canvasForm = canvasForm;
            InstName = instName ?? "";
            m_pCanvas = new CAVCanvas(cfcWorkSheet);
            m_pCanvas.Subscribe(this);

            DevNameEdit.Visible = false;
            cxMemo1.Visible = false;
            canvasForm.Controls.Add(DevNameEdit);
            canvasForm.Controls.Add(cxMemo1);

            canvasForm.Paint += CanvasForm_Paint;
            canvasForm.MouseDoubleClick += CanvasForm_MouseDoubleClick;
            canvasForm.MouseMove += CanvaForm_MouseMove;
            canvasForm.MouseUp += CanvasForm_MouseUp;
            canvasForm.KeyPress += CanvasForm_KeyPress;
            canvasForm.KeyDown += CanvasForm_KeyDown;
            canvasForm.Resize += CanvasForm_Resize;
            timer.Tick += Timer_Tick;
            AdjustWorkspace();
        }

        /// <summary>Name of the block instance shown; empty for the editable sheet.</summary>
        public string InstName { get; private set; }

        /// <summary>Machine-type code of the target (see Utilities.IsBasicOperator).</summary>
        public int MachineType { get; set; }

        /// <summary>Extra width, in 16-pixel grid steps, given to variables and blocks.</summary>
        public int FBWidthFactor { get; set; }

        /// <summary>Scroll the canvas while dragging beyond its edge.</summary>
        public bool AutoAdjustWorkspace { get; set; } = true;

        /// <summary>Move dragged graphics pixel by pixel instead of by grid steps.</summary>
        public bool SmoothMotion { get; set; }

        private float GetZoomRatio()
        {
            return m_fZoomRatio;
        }

        /// <summary>
        /// The gray border left and above the drawing when the view is larger than the zoomed
        /// drawing (the drawing is centred); none when it scrolls.
        /// </summary>
        private Size GetGrayOffset(bool zoomed)
        {
            SizeF frame = GetAVCanvasFrameSize();
            float ratio = zoomed ? GetZoomRatio() : 1.0f;
            int w = Math.Max(0, (int)((canvasForm.ClientSize.Width - frame.Width * ratio) / 2));
            int h = Math.Max(0, (int)((canvasForm.ClientSize.Height - frame.Height * ratio) / 2));
            return canvasForm.AutoScrollMinSize.Width > canvasForm.ClientSize.Width ? Size.Empty : new Size(w, h);
        }

        private void CanvasForm_Paint(object sender, PaintEventArgs e)
        {
            m_bInvalidated = false;
            m_CanvasUpdateRect = Rectangle.Empty;
            m_CanvasFocusRect = Rectangle.Empty;
            Size gray = GetGrayOffset(true);
            e.Graphics.ScaleTransform(GetZoomRatio(), GetZoomRatio());
            DrawOn(e.Graphics, canvasForm.HorizontalScroll.Value - gray.Width, canvasForm.VerticalScroll.Value - gray.Height);
        }

        /// <summary>Makes the scrolling area as large as the zoomed drawing plus a screen of room.</summary>
        private void AdjustWorkspace()
        {
            SizeF frame = GetAVCanvasFrameSize();
            canvasForm.AutoScrollMinSize = new Size((int)(frame.Width * GetZoomRatio()) + canvasForm.ClientSize.Width / 2,
                                                    (int)(frame.Height * GetZoomRatio()) + canvasForm.ClientSize.Height / 2);
            canvasForm.Invalidate();
        }

        /// <summary>Asks the bound commands to query again whether they can run.</summary>
        private void AdjustButtonEnable()
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        private void KeyPressF1()
        {
        }

        /// <summary>
        /// Ends what is going on: closes the name editor (taking its text), forgets the pointer's
        /// targets and closes open undo groups, as the flags ask. False when an editor was open.
        /// </summary>
        private bool ResetAllState(bool closeEditor, bool clearPointer, bool closeUndoGroup)
        {
            bool wasEditing = DevNameEdit.Visible || cxMemo1.Visible;
            if (closeEditor && wasEditing)
            {
                CAVGraphic edited = m_pCanvas.GetSelectedGraphics().FirstOrDefault();
                string text = DevNameEdit.Visible ? DevNameEdit.Text : cxMemo1.Text;
                DevNameEdit.Hide();
                cxMemo1.Hide();
                if (edited is CAVFBGraphic && edited.GetFrame().Height != 16)
                {
                    ((CAVFBGraphic)edited).InstanceName = text;
                }
                else if (edited != null)
                {
                    SetBoxGraphicTitle(edited, text, m_pCanvas.m_pPou);
                }
            }
            if (clearPointer)
            {
                m_nMouseDown = MouseButtons.None;
                m_pSelectedGraphic = null;
                m_pSelectedGraphic2 = null;
                m_pNearestPinGraphic = null;
                m_bNeedFinishRightNow = false;
                m_bDblClick = false;
            }
            if (closeUndoGroup)
            {
                m_pCanvas.GetUndoList().StopUndoGroup(true);
                foreach (CAVGraphic graphic in m_pCanvas.GetSelectedGraphics())
                {
                    graphic.SetHasUndoMove(false);
                }
            }
            return !wasEditing;
        }

        private void SetHorizontalScrollValue(HScrollProperties scroll, int value)
        {
            scroll.Value = Math.Max(scroll.Minimum, Math.Min(value, Math.Max(scroll.Minimum, scroll.Maximum - scroll.LargeChange + 1)));
        }

        private void SetVerticalScrollValue(VScrollProperties scroll, int value)
        {
            scroll.Value = Math.Max(scroll.Minimum, Math.Min(value, Math.Max(scroll.Minimum, scroll.Maximum - scroll.LargeChange + 1)));
        }

        private void ShiftVerticalScrollPosition(VScrollProperties scroll, int offset)
        {
            SetVerticalScrollValue(scroll, scroll.Value + offset);
        }

        private void EnableMonitoring(bool enabled)
        {
            m_pCanvas.SetMonitoring(enabled);
            timer.Enabled = enabled;
        }

        /// <summary>Type name of the variable a monitor box shows (its owner's first pin).</summary>
        private string GetMonitoringType(CAVMonitoringGraphic graphic)
        {
            var pin = graphic.GetSuperGraphic()?.GetSubGraphics().OfType<CAVPinGraphic>().FirstOrDefault();
            return pin?.Type?.ToString() ?? "";
        }

        /// <summary>Takes every link off the selected blocks and variables (one undo step).</summary>
        private void ClearSelectedFBLines()
        {
            m_pCanvas.GetUndoList().StartUndoGroup();
            foreach (CAVGraphic graphic in m_pCanvas.GetSelectedGraphics().ToList())
            {
                foreach (CAVGraphic pin in graphic.GetSubGraphics().ToList())
                {
                    if (pin is CAVInPinGraphic)
                    {
                        ((CAVInPinGraphic)pin).SetOutPinGraphic(null);
                    }
                    else if (pin is CAVOutPinGraphic)
                    {
                        ((CAVOutPinGraphic)pin).ClearInPinGraphics();
                    }
                }
            }
            m_pCanvas.GetUndoList().StopUndoGroup(false);
        }

        private void UpdateFBTitles(CAVCanvas pCanvas, string oldTitle, string newTitle)
        {
            foreach (CAVFBGraphic fb in pCanvas.GetRootFBGraphic().GetSubGraphics().OfType<CAVFBGraphic>())
            {
                if (fb.InstanceName == oldTitle)
                {
                    fb.InstanceName = newTitle;
                }
            }
        }

        private void UpdateVariableTitles(CAVCanvas pCanvas, string oldTitle, string newTitle)
        {
            foreach (CAVVariableGraphic variable in pCanvas.GetRootVariableGraphic().GetSubGraphics().OfType<CAVVariableGraphic>())
            {
                if (variable.Title == oldTitle)
                {
                    variable.Title = newTitle;
                }
            }
        }

        #region execution order
        /// <summary>
        /// The blocks' execution order is their place in the sheet's block list. Reorders the list
        /// to the given order as one undo step.
        /// </summary>
        private void SetExecutionOrder(List<Block> order)
        {
            var blocks = m_pCanvas.CfcWorkSheet.CfcBlockList;
            if (order.SequenceEqual(blocks))
            {
                return;
            }
            var before = blocks.ToList();
            for (int i = 0; i < order.Count; i++)
            {
                blocks.Move(blocks.IndexOf(order[i]), i);
            }
            if (m_pCanvas.GetUndoList().IsAllowedToAddUndo())
            {
                m_pCanvas.GetUndoList().AddUndo(new CAVUndoExecutionOrder<Block>(blocks, before));
            }
            m_pCanvas.Redraw();
        }

        private List<Block> SelectedBlocks()
        {
            return m_pCanvas.GetSelectedGraphics().OfType<CAVFBGraphic>().Select(g => (Block)g.GraphObject).ToList();
        }

        /// <summary>The selected blocks run first, in their present order among themselves.</summary>
        public void ExecutionOrderFront()
        {
            if (IsInstanceForm())
            {
                return;
            }
            var selected = SelectedBlocks();
            var blocks = m_pCanvas.CfcWorkSheet.CfcBlockList;
            SetExecutionOrder(blocks.Where(selected.Contains).Concat(blocks.Where(b => !selected.Contains(b))).ToList());
        }

        /// <summary>The selected blocks run last, in their present order among themselves.</summary>
        public void ExecutionOrderBack()
        {
            if (IsInstanceForm())
            {
                return;
            }
            var selected = SelectedBlocks();
            var blocks = m_pCanvas.CfcWorkSheet.CfcBlockList;
            SetExecutionOrder(blocks.Where(b => !selected.Contains(b)).Concat(blocks.Where(selected.Contains)).ToList());
        }

        /// <summary>Each selected block runs one place earlier.</summary>
        public void ExecutionOrderUp()
        {
            if (IsInstanceForm())
            {
                return;
            }
            var selected = SelectedBlocks();
            var order = m_pCanvas.CfcWorkSheet.CfcBlockList.ToList();
            for (int i = 1; i < order.Count; i++)
            {
                if (selected.Contains(order[i]) && !selected.Contains(order[i - 1]))
                {
                    var b = order[i]; order[i] = order[i - 1]; order[i - 1] = b;
                }
            }
            SetExecutionOrder(order);
        }

        /// <summary>Each selected block runs one place later.</summary>
        public void ExecutionOrderDown()
        {
            if (IsInstanceForm())
            {
                return;
            }
            var selected = SelectedBlocks();
            var order = m_pCanvas.CfcWorkSheet.CfcBlockList.ToList();
            for (int i = order.Count - 2; i >= 0; i--)
            {
                if (selected.Contains(order[i]) && !selected.Contains(order[i + 1]))
                {
                    var b = order[i]; order[i] = order[i + 1]; order[i + 1] = b;
                }
            }
            SetExecutionOrder(order);
        }

        /// <summary>Orders the blocks as they stand on the sheet: top to bottom, then left to right.</summary>
        public void ExecutionOrderTopology()
        {
            if (IsInstanceForm())
            {
                return;
            }
            SetExecutionOrder(m_pCanvas.CfcWorkSheet.CfcBlockList.OrderBy(b => b.GraphPosition.Y).ThenBy(b => b.GraphPosition.X).ToList());
        }

        /// <summary>
        /// Orders the blocks along the data flow: a block runs after every block linked to its
        /// inputs; blocks in a feedback loop keep their order after the others.
        /// </summary>
        public void ExecutionOrderDataFlow()
        {
            if (IsInstanceForm())
            {
                return;
            }
            var graphics = m_pCanvas.GetRootFBGraphic().GetSubGraphics().OfType<CAVFBGraphic>().ToList();
            Func<Block, IEnumerable<Block>> sources = block => graphics.Where(g => g.GraphObject == block)
                .SelectMany(g => g.GetSubGraphics().OfType<CAVInPinGraphic>())
                .Select(p => p.GetOutPinGraphic()?.GetSuperGraphic() as CAVFBGraphic)
                .Where(s => s != null).Select(s => (Block)s.GraphObject);
            var remaining = m_pCanvas.CfcWorkSheet.CfcBlockList.ToList();
            var order = new List<Block>();
            bool placed = true;
            while (placed)
            {
                placed = false;
                foreach (var block in remaining.ToList())
                {
                    if (sources(block).All(s => s == block || order.Contains(s)))
                    {
                        order.Add(block);
                        remaining.Remove(block);
                        placed = true;
                        break;
                    }
                }
            }
            order.AddRange(remaining);
            SetExecutionOrder(order);
        }
        #endregion
    }
}
