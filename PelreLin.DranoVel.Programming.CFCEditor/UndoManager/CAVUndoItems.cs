using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using PelreLin.DranoVel.Programming.Project.GraphObject;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager
{
    /// <summary>An item added to a model list: undo takes it out, redo puts it back at its place.</summary>
    public class CAVUndoAddItem<T> : ICUndoData
    {
        private readonly IList<T> list;
        private readonly T item;
        private int index;

        public CAVUndoAddItem(IList<T> list, T item)
        {
            this.list = list;
            this.item = item;
        }

        public void UndoAction()
        {
            index = list.IndexOf(item);
            list.Remove(item);
        }

        public void RedoAction()
        {
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), item);
        }
    }

    /// <summary>An item removed from a model list: undo puts it back where it stood.</summary>
    public class CAVUndoRemoveItem<T> : ICUndoData
    {
        private readonly IList<T> list;
        private readonly T item;
        private readonly int index;

        public CAVUndoRemoveItem(IList<T> list, T item, int index = -1)
        {
            this.list = list;
            this.item = item;
            this.index = index < 0 ? list.IndexOf(item) : index;
        }

        public void UndoAction()
        {
            list.Insert(index < 0 ? list.Count : Math.Min(index, list.Count), item);
        }

        public void RedoAction()
        {
            list.Remove(item);
        }
    }

    /// <summary>
    /// Base of the steps that keep one value of a graphic: undo and redo both swap the kept value
    /// with the graphic's current one.
    /// </summary>
    public abstract class CAVUndoSwap<TGraphic, TValue> : ICUndoData where TGraphic : CAVGraphic
    {
        protected readonly TGraphic graphic;
        private TValue value;

        protected CAVUndoSwap(TGraphic graphic)
        {
            this.graphic = graphic;
            value = Get();
        }

        protected abstract TValue Get();
        protected abstract void Set(TValue v);

        private void Swap()
        {
            TValue current = Get();
            Set(value);
            value = current;
        }

        public void UndoAction() { Swap(); }
        public void RedoAction() { Swap(); }
    }

    public class CAVUndoMove : CAVUndoSwap<CAVGraphic, PointF>
    {
        public CAVUndoMove(CAVGraphic graphic) : base(graphic) { }
        protected override PointF Get() { return graphic.GetFrameOrigin(); }
        protected override void Set(PointF v) { graphic.SetFrameOrigin(v); }
    }

    public class CAVUndoResize : CAVUndoSwap<CAVGraphic, SizeF>
    {
        public CAVUndoResize(CAVGraphic graphic) : base(graphic) { }
        protected override SizeF Get() { return graphic.GetFrame().Size; }
        protected override void Set(SizeF v) { graphic.SetFrameSize(v); }
    }

    public class CAVUndoText : CAVUndoSwap<CAVPathGraphic, string>
    {
        public CAVUndoText(CAVPathGraphic graphic) : base(graphic) { }
        protected override string Get() { return graphic.Title; }
        protected override void Set(string v) { graphic.Title = v; }
    }

    public class CAVUndoInstance : CAVUndoSwap<CAVFBGraphic, string>
    {
        public CAVUndoInstance(CAVFBGraphic graphic) : base(graphic) { }
        protected override string Get() { return graphic.InstanceName; }
        protected override void Set(string v) { graphic.InstanceName = v; }
    }

    public class CAVUndoEnabled : CAVUndoSwap<CAVFBGraphic, bool>
    {
        public CAVUndoEnabled(CAVFBGraphic graphic) : base(graphic) { }
        protected override bool Get() { return graphic.IsActivate; }
        protected override void Set(bool v) { graphic.IsActivate = v; }
    }

    public class CAVUndoNegate : CAVUndoSwap<CAVPinGraphic, bool>
    {
        public CAVUndoNegate(CAVPinGraphic graphic) : base(graphic) { }
        protected override bool Get() { return graphic.Negated; }
        protected override void Set(bool v) { graphic.Negated = v; }
    }

    public class CAVUndoEdgeModifierType : CAVUndoSwap<CAVPinGraphic, EdgeModifierType>
    {
        public CAVUndoEdgeModifierType(CAVPinGraphic graphic) : base(graphic) { }
        protected override EdgeModifierType Get() { return graphic.EdgeModifier; }
        protected override void Set(EdgeModifierType v) { graphic.EdgeModifier = v; }
    }

    /// <summary>The set/reset storage modifier of an input pin.</summary>
    public class CAVUndoSet : CAVUndoSwap<CAVInPinGraphic, StorageModifierType>
    {
        public CAVUndoSet(CAVInPinGraphic graphic) : base(graphic) { }
        protected override StorageModifierType Get() { return graphic.StorageModifier; }
        protected override void Set(StorageModifierType v) { graphic.StorageModifier = v; }
    }

    /// <summary>
    /// The source of an input pin, kept by ids so that it still applies after the pins' graphics
    /// were made anew (a block deleted and brought back by undo).
    /// </summary>
    public class CAVUndoSetOutpin : ICUndoData
    {
        private readonly Guid inPin;
        private Guid outPin;
        private readonly CAVCanvas canvas;

        public CAVUndoSetOutpin(Guid inPin, Guid outPin, CAVCanvas canvas)
        {
            this.inPin = inPin;
            this.outPin = outPin;
            this.canvas = canvas;
        }

        private void Swap()
        {
            var pin = canvas.FindPinGraphic(inPin) as CAVInPinGraphic;
            if (pin == null)
            {
                return;
            }
            Guid current = pin.GetOutPinGraphic() != null ? pin.GetOutPinGraphic().Guid : Guid.Empty;
            pin.SetOutPinGraphic(canvas.FindPinGraphic(outPin) as CAVOutPinGraphic);
            outPin = current;
        }

        public void UndoAction() { Swap(); }
        public void RedoAction() { Swap(); }
    }

    /// <summary>The execution order: the block list as it stood before and after a reorder.</summary>
    public class CAVUndoExecutionOrder<T> : ICUndoData
    {
        private readonly ObservableCollection<T> list;
        private readonly List<T> before;
        private readonly List<T> after;

        public CAVUndoExecutionOrder(ObservableCollection<T> list, List<T> before)
        {
            this.list = list;
            this.before = before;
            after = new List<T>(list);
        }

        private void Apply(List<T> order)
        {
            for (int i = 0; i < order.Count; i++)
            {
                int from = list.IndexOf(order[i]);
                if (from != i)
                {
                    list.Move(from, i);
                }
            }
        }

        public void UndoAction() { Apply(before); }
        public void RedoAction() { Apply(after); }
    }
}
