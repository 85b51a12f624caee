using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.Observer;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas
{
    /// <summary>
    /// The drawing of one CFC work sheet: a graphic for every block, variable and comment of the
    /// sheet, kept in step with the sheet's lists (an item added to a list gets its graphic, a
    /// removed one loses it, both recorded for undo), the selection and the undo history.
    /// Observers (the kernel) hear of every change to repaint.
    /// </summary>
    public class CAVCanvas : Subject
    {
        private const int ArrangeMargin = 48;
        private const int ArrangeGap = 96;
        private const int ArrangeRowGap = 32;

        private readonly CAVUndoList undoList = new CAVUndoList();
        private readonly List<CAVGraphic> selectedGraphics = new List<CAVGraphic>();
        private readonly CAVContainerGraphic rootGraphic = new CAVContainerGraphic();
        private readonly CAVContainerGraphic rootFBGraphic = new CAVContainerGraphic();
        private readonly CAVContainerGraphic rootVariableGraphic = new CAVContainerGraphic();
        private readonly CAVContainerGraphic rootCommentGraphic = new CAVContainerGraphic();
        private bool monitoring;
        private bool crossingLine;
        private bool hideDetail;

        /// <summary>The area being drawn, in canvas units; graphics outside it are skipped.</summary>
        public RectangleF m_ClipRect = new RectangleF(0, 0, 100000, 100000);
        public Pou m_pPou;

        public CAVCanvas(CFCWorkSheet cfcWorkSheet)
        {
            CfcWorkSheet = cfcWorkSheet;
            rootGraphic.AddSubgraphic(rootFBGraphic);
            rootGraphic.AddSubgraphic(rootVariableGraphic);
            rootGraphic.AddSubgraphic(rootCommentGraphic);
            rootGraphic.SetCanvas(this);

            undoList.StopRecording();
            Added(cfcWorkSheet.CfcBlockList);
            Added(cfcWorkSheet.CfcVariableList);
            Added(cfcWorkSheet.CfcCommentList);
            undoList.StartRecording();
            ClearSelectedGraphics();

            cfcWorkSheet.CfcBlockList.CollectionChanged += ListChanged;
            cfcWorkSheet.CfcVariableList.CollectionChanged += ListChanged;
            cfcWorkSheet.CfcCommentList.CollectionChanged += ListChanged;
        }

        public CFCWorkSheet CfcWorkSheet { get; private set; }
        public bool IsOnlineEditing { get; set; }
        public bool IsDebugMode { get; set; }

        public CAVUndoList GetUndoList() { return undoList; }
        public bool IsMonitoring() { return monitoring; }
        public void SetMonitoring(bool state) { monitoring = state; Redraw(); }
        public bool IsHideDetail() { return hideDetail; }
        public bool IsEnableCrossingLine() { return crossingLine; }
        public void EnableCrossingLine(bool enable) { crossingLine = enable; Redraw(); }
        public Color GetDefaultVarColor() { return Color.FromArgb(255, 0, 0, 0); }
        public Color GetGlobolVarColor() { return Color.FromArgb(255, 0, 128, 0); }
        public Color GetLocalVarColor() { return Color.FromArgb(255, 0, 0, 255); }

        public CAVGraphic GetRootGraphic() { return rootGraphic; }
        public CAVGraphic GetRootFBGraphic() { return rootFBGraphic; }
        public CAVGraphic GetRootVariableGraphic() { return rootVariableGraphic; }
        public CAVGraphic GetRootCommentGraphic() { return rootCommentGraphic; }

        public void Redraw()
        {
            SubjectDidChanged(null, 0);
        }

        #region selection
        public List<CAVGraphic> GetSelectedGraphics() { return selectedGraphics; }

        public void AddSelectedGraphic(CAVGraphic graphic)
        {
            if (graphic == null || selectedGraphics.Contains(graphic))
            {
                return;
            }
            selectedGraphics.Add(graphic);
            graphic.SetSelected(true);
        }

        public void RemoveSelectedGraphic(CAVGraphic graphic)
        {
            if (selectedGraphics.Remove(graphic))
            {
                graphic.SetSelected(false);
            }
        }

        public void ClearSelectedGraphics()
        {
            foreach (var graphic in selectedGraphics.ToList())
            {
                RemoveSelectedGraphic(graphic);
            }
        }
        #endregion

        #region walking the graphics
        private List<CAVGraphic>[] TopLevelLists()
        {
            return new[] { rootFBGraphic.GetSubGraphics(), rootVariableGraphic.GetSubGraphics(), rootCommentGraphic.GetSubGraphics() };
        }

        /// <summary>
        /// Steps through every top-level graphic (blocks, then variables, then comments). Start with
        /// a null list; each call sets list and index to the next graphic, false after the last.
        /// </summary>
        public bool GetNextGraphicIter(ref List<CAVGraphic> parentGraphics, ref int index)
        {
            var lists = TopLevelLists();
            int listIndex;
            if (parentGraphics == null)
            {
                listIndex = 0;
                index = 0;
            }
            else
            {
                listIndex = Array.IndexOf(lists, parentGraphics);
                if (listIndex < 0)
                {
                    return false;
                }
                index++;
            }
            while (listIndex < lists.Length)
            {
                if (index < lists[listIndex].Count)
                {
                    parentGraphics = lists[listIndex];
                    return true;
                }
                listIndex++;
                index = 0;
            }
            return false;
        }

        public IEnumerable<CAVGraphic> AllTopLevelGraphics()
        {
            return TopLevelLists().SelectMany(l => l);
        }

        public void GetAllBoxGraphics(ref List<CAVGraphic> boxGraphics)
        {
            boxGraphics = AllTopLevelGraphics().Where(g => g is CAVBoxGraphic).ToList();
        }

        /// <summary>The graphic drawn on top at the point; index is its place among its siblings.</summary>
        public CAVGraphic GetHitAVGraphic(PointF point, ref int index)
        {
            CAVGraphic hit = rootGraphic.HitTest(point, 0);
            index = hit == null ? -1 : hit.GetMyIndex();
            return hit;
        }

        /// <summary>The pin whose id is given, on any block or variable.</summary>
        public CAVPinGraphic FindPinGraphic(Guid guid)
        {
            if (guid == Guid.Empty)
            {
                return null;
            }
            return AllTopLevelGraphics().SelectMany(g => g.GetSubGraphics()).OfType<CAVPinGraphic>().FirstOrDefault(p => p.Guid == guid);
        }

        /// <summary>Width and height that hold every graphic.</summary>
        public SizeF GetFrameSize()
        {
            float w = 0, h = 0;
            foreach (var g in AllTopLevelGraphics())
            {
                RectangleF r = g.GetClipRect();
                w = Math.Max(w, r.Right);
                h = Math.Max(h, r.Bottom);
            }
            return new SizeF(w, h);
        }
        #endregion

        #region drawing
        public void UpdateDrawBuffer(Graphics graphics, SizeF offset, float scale)
        {
            var state = graphics.Save();
            graphics.TranslateTransform(offset.Width, offset.Height);
            graphics.ScaleTransform(scale, scale);
            RectangleF visible = graphics.VisibleClipBounds;
            m_ClipRect = visible;
            foreach (var g in AllTopLevelGraphics())
            {
                CAVGraphic graphic = g;
                graphic.Draw(ref graphics);
            }
            graphics.Restore(state);
        }

        public void DrawLines(Graphics graphics, SizeF offset, float scale)
        {
            var state = graphics.Save();
            graphics.TranslateTransform(offset.Width, offset.Height);
            graphics.ScaleTransform(scale, scale);
            foreach (var pin in AllTopLevelGraphics().SelectMany(g => g.GetSubGraphics()).OfType<CAVOutPinGraphic>())
            {
                pin.DrawLines(ref graphics);
            }
            graphics.Restore(state);
        }

        public void RemoveAllDebugGraphics()
        {
            foreach (var fb in rootFBGraphic.GetSubGraphics().OfType<CAVFBGraphic>())
            {
                fb.IsDebugPoint = false;
            }
        }
        #endregion

        #region keeping the graphics in step with the sheet
        private void ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    Added((IList)sender, e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    Removed((IList)sender, e.OldItems, e.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    Removed((IList)sender, e.OldItems, e.OldStartingIndex);
                    Added((IList)sender, e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (var g in AllTopLevelGraphics().Where(g => g.GraphObject != null && ContainerOf(g.GraphObject) != null).ToList())
                    {
                        if (!((IList)sender).Contains(g.GraphObject))
                        {
                            g.GetSuperGraphic().RemoveGraphic(g);
                        }
                    }
                    break;
                // a move changes the execution order only
            }
        }

        private void Added(IList list)
        {
            Added(list, list);
        }

        private void Added(IList list, IList items)
        {
            foreach (object item in items)
            {
                CAVGraphic graphic = CreateGraphic(item);
                if (graphic == null)
                {
                    continue;
                }
                if (undoList.IsAllowedToAddUndo())
                {
                    undoList.AddUndo(UndoOf(typeof(CAVUndoAddItem<>), list, item, -1));
                }
                ContainerOf(item).AddSubgraphic(graphic);
            }
            ConnectPins();
        }

        private void Removed(IList list, IList items, int index)
        {
            undoList.StartUndoGroup();
            foreach (object item in items)
            {
                CAVGraphic graphic = AllTopLevelGraphics().FirstOrDefault(g => g.GraphObject == item);
                if (graphic != null)
                {
                    graphic.GetSuperGraphic().RemoveGraphic(graphic);
                }
                // recorded after the unlinking, so that undo brings the item back before its links
                if (undoList.IsAllowedToAddUndo())
                {
                    undoList.AddUndo(UndoOf(typeof(CAVUndoRemoveItem<>), list, item, index));
                }
            }
            undoList.StopUndoGroup(false);
        }

        /// <summary>The add/remove undo step typed for the list's item type.</summary>
        private static ICUndoData UndoOf(Type generic, IList list, object item, int index)
        {
            Type itemType = list.GetType().GetGenericArguments()[0];
            Type type = generic.MakeGenericType(itemType);
            return (ICUndoData)(generic == typeof(CAVUndoAddItem<>)
                ? Activator.CreateInstance(type, list, item)
                : Activator.CreateInstance(type, list, item, index));
        }

        private CAVGraphic ContainerOf(object item)
        {
            if (item is Block)
            {
                return rootFBGraphic;
            }
            if (item is InVariable || item is OutVariable)
            {
                return rootVariableGraphic;
            }
            if (item is Comment)
            {
                return rootCommentGraphic;
            }
            return null;
        }

        private static CAVGraphic CreateGraphic(object item)
        {
            if (item is Block)
            {
                return new CAVFBGraphic((Block)item);
            }
            if (item is InVariable)
            {
                return new CAVInVarGraphic((InVariable)item);
            }
            if (item is OutVariable)
            {
                return new CAVOutVarGraphic((OutVariable)item);
            }
            if (item is Comment)
            {
                return new CAVFreeCommentGraphic((Comment)item);
            }
            return null;
        }

        /// <summary>
        /// Joins every input pin whose model names a source to that source's pin, as the sheet was
        /// saved; not recorded for undo.
        /// </summary>
        private void ConnectPins()
        {
            bool recording = undoList.IsRecording();
            undoList.StopRecording();
            foreach (var pin in AllTopLevelGraphics().SelectMany(g => g.GetSubGraphics()).OfType<CAVInPinGraphic>())
            {
                if (pin.GetOutPinGraphic() == null && pin.ConnectObject != Guid.Empty)
                {
                    var source = FindPinGraphic(pin.ConnectObject) as CAVOutPinGraphic;
                    if (source != null)
                    {
                        pin.SetOutPinGraphic(source);
                    }
                }
            }
            if (recording)
            {
                undoList.StartRecording();
            }
        }
        #endregion

        /// <summary>
        /// Adds what the clipboard holds (blocks, variables, comments as the sheet writes them) to
        /// the sheet, the first item's corner at the point; the new graphics are selected.
        /// </summary>
        public void Paste(XElement root, Point point)
        {
            var items = new List<IFBDObject>();
            foreach (XElement element in root.Elements())
            {
                IFBDObject item = null;
                if (element.Name.LocalName == PLCopenXMLTag.Block)
                {
                    item = new Block(0, "");
                }
                else if (element.Name.LocalName == PLCopenXMLTag.InVariable)
                {
                    item = new InVariable(0);
                }
                else if (element.Name.LocalName == PLCopenXMLTag.OutVariable)
                {
                    item = new OutVariable(0);
                }
                else if (element.Name.LocalName == PLCopenXMLTag.Comment)
                {
                    item = new Comment(0);
                }
                if (item != null)
                {
                    item.ParseXml(element);
                    items.Add(item);
                }
            }
            if (items.Count == 0)
            {
                return;
            }
            int dx = point.X - items.Min(i => i.GraphPosition.X);
            int dy = point.Y - items.Min(i => i.GraphPosition.Y);
            ClearSelectedGraphics();
            undoList.StartUndoGroup();
            foreach (var item in items)
            {
                item.GraphPosition.X += dx;
                item.GraphPosition.Y += dy;
                if (item is Block)
                {
                    CfcWorkSheet.CfcBlockList.Add((Block)item);
                }
                else if (item is Comment)
                {
                    CfcWorkSheet.CfcCommentList.Add((Comment)item);
                }
                else
                {
                    CfcWorkSheet.CfcVariableList.Add(item);
                }
            }
            undoList.StopUndoGroup(false);
        }

        /// <summary>
        /// Lays the chart out from left to right along its links: input variables in the first
        /// column, each block one column right of the right-most block or variable that feeds it,
        /// output variables after their source; a column's graphics are stacked in their current
        /// top-to-bottom order. Comments stay where they are. One undo step.
        /// </summary>
        public void ArrangeGraphics()
        {
            var boxes = AllTopLevelGraphics().Where(g => g is CAVFBGraphic || g is CAVVariableGraphic).ToList();
            if (boxes.Count == 0)
            {
                return;
            }
            var column = new Dictionary<CAVGraphic, int>();
            var visiting = new HashSet<CAVGraphic>();
            Func<CAVGraphic, int> columnOf = null;
            columnOf = g =>
            {
                int c;
                if (column.TryGetValue(g, out c))
                {
                    return c;
                }
                if (!visiting.Add(g))
                {
                    return 0; // a feedback loop
                }
                c = 0;
                foreach (var pin in g.GetSubGraphics().OfType<CAVInPinGraphic>())
                {
                    var source = pin.GetOutPinGraphic();
                    if (source != null && source.GetSuperGraphic() != null && boxes.Contains(source.GetSuperGraphic()))
                    {
                        c = Math.Max(c, columnOf(source.GetSuperGraphic()) + 1);
                    }
                }
                visiting.Remove(g);
                column[g] = c;
                return c;
            };
            boxes.ForEach(g => columnOf(g));

            undoList.StartUndoGroup();
            float x = ArrangeMargin;
            foreach (var col in boxes.GroupBy(g => column[g]).OrderBy(grp => grp.Key))
            {
                float y = ArrangeMargin;
                float width = 0;
                foreach (var g in col.OrderBy(g => g.GetFrame().Y).ThenBy(g => g.GetFrame().X))
                {
                    g.SetFrameOrigin(x, y);
                    g.SetHasUndoMove(false);
                    y += g.GetFrame().Height + ArrangeRowGap;
                    width = Math.Max(width, g.GetFrame().Width);
                }
                x += width + ArrangeGap;
            }
            undoList.StopUndoGroup(false);
            Redraw();
        }
    }
}
