/*
 * Base shape for text-carrying parts that links its rendering object to variable lookups, hover
 * feedback and drawing. The constructor hooks the rendering object's global and local variable
 * lookups to private handlers according to its ObjectType. Network editors are always hooked;
 * address edits and the five text kinds only when not read-only; symbol comments get the global
 * lookup only, and only when not read-only. Dispose clears the events and the fill, then unhooks
 * the same set. On mouse enter and leave the fill switches between the active and inactive brushes
 * when the rendering object allows mouse-over. Drawing goes to the rendering object unless an
 * alias text is set.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ShapeTextBase : ShapeBase, ITextProperty
    {
        public event MouseButtonEventHandler OnPreviewMouseDownEvent;
        /// <summary>
        /// Each counter here gives the subscriber count of its event, or 0 when it has none.
        /// </summary>
        public int PreviewMouseDownEventCount
        {
            get
            {
                if (OnPreviewMouseDownEvent == null)
                {
                    return 0;
                }

                return OnPreviewMouseDownEvent.GetInvocationList().Length;
            }
        }

        public event TryGetVarInGlobalHandler OnTryGetVarInGlobalEvent;
        public int TryGetVarInGlobalEventCount
        {
            get
            {
                if (OnTryGetVarInGlobalEvent == null)
                {
                    return 0;
                }

                return OnTryGetVarInGlobalEvent.GetInvocationList().Length;
            }
        }

        public event TryGetVarInLocalHandler OnTryGetVarInLocalEvent;
        public int TryGetVarInLocalEventCount
        {
            get
            {
                if (OnTryGetVarInLocalEvent == null)
                {
                    return 0;
                }

                return OnTryGetVarInLocalEvent.GetInvocationList().Length;
            }
        }
        public event GetNumberOfDecimalPlace OnGetNumberOfDecimalPlaceEvent;
        public int GetNumberOfDecimalPlaceEventCount
        {
            get
            {
                if (OnGetNumberOfDecimalPlaceEvent == null)
                {
                    return 0;
                }
                return OnGetNumberOfDecimalPlaceEvent.GetInvocationList().Length;
            }
        }
        public string Text { get; set; }
        /// <summary>
        /// Reads return Text; assignments are ignored.
        /// </summary>
        public string ReferenceName { get => Text; set { } }

        /// <summary>
        /// Any non-empty alias stops RenderCanvas from drawing; the empty default lets drawing go
        /// ahead.
        /// </summary>
        public string TextAlias { get; set; } = string.Empty;

        public ShapeTextBase(IRendering renderingObj) : base(renderingObj)
        {
            // Runs before derived constructors such as ShapeSymbolBase's, so these lookups are
            // attached before theirs.
            BindingRenderingEvents(RenderingObj as IObject);
        }

        public override void Dispose()
        {
            OnPreviewMouseDownEvent = null;
            OnTryGetVarInGlobalEvent = null;
            OnTryGetVarInLocalEvent = null;
            OnGetNumberOfDecimalPlaceEvent = null;
            Fill = null;
            UnBindingRenderingEvents(RenderingObj as IObject);
            base.Dispose();
        }

        private void BindingRenderingEvents(IObject part)
        {
            // The cast in each case must match the ObjectType it handles; types with no case get
            // nothing hooked.
            switch (part.ObjectType)
            {
                case OBJECT_TYPE.INSTRUCTION_BOX:
                case OBJECT_TYPE.STP_SYMBOL_EDIT:
                case OBJECT_TYPE.TXT_BOX:
                case OBJECT_TYPE.FB_CALLER:
                case OBJECT_TYPE.IN_OUT_PARAMETE:
                    if (!IsReadOnly)
                    {
                        (part as ObjectTextBase).OnTryGetVarInGlobalEvent += new TryGetVarInGlobalHandler(OnTryGetVarInGlobalHandler);
                        (part as ObjectTextBase).OnTryGetVarInLocalEvent += new TryGetVarInLocalHandler(OnTryGetVarInLocalHandler);
                    }
                    break;
                // Network editors are hooked whether or not the shape is read-only.
                case OBJECT_TYPE.NETWORK_EDITOR:
                    (part as ObjectTextBase).OnTryGetVarInGlobalEvent += new TryGetVarInGlobalHandler(OnTryGetVarInGlobalHandler);
                    (part as ObjectTextBase).OnTryGetVarInLocalEvent += new TryGetVarInLocalHandler(OnTryGetVarInLocalHandler);
                    break;
                case OBJECT_TYPE.STP_ADDRESS_EDIT:
                    if (!IsReadOnly)
                    {
                        (part as ObjAddressInfo).OnTryGetVarInGlobalEvent += new TryGetVarInGlobalHandler(OnTryGetVarInGlobalHandler);
                        (part as ObjAddressInfo).OnTryGetVarInLocalEvent += new TryGetVarInLocalHandler(OnTryGetVarInLocalHandler);
                    }
                    break;
                // Symbol comments get only the global lookup from this layer.
                case OBJECT_TYPE.SYMBOL_COMMENT:
                    if (!IsReadOnly)
                    {
                        (part as ObjSymbolAddressComment).OnTryGetVarInGlobalEvent += new TryGetVarInGlobalHandler(OnTryGetVarInGlobalHandler);
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors BindingRenderingEvents case by case, so Dispose removes exactly the delegates
        /// that were added.
        /// </summary>
        private void UnBindingRenderingEvents(IObject part)
        {
            switch (part.ObjectType)
            {
                case OBJECT_TYPE.INSTRUCTION_BOX:
                case OBJECT_TYPE.STP_SYMBOL_EDIT:
                case OBJECT_TYPE.TXT_BOX:
                case OBJECT_TYPE.FB_CALLER:
                case OBJECT_TYPE.IN_OUT_PARAMETE:
                    if (!IsReadOnly)
                    {
                        (part as ObjectTextBase).OnTryGetVarInGlobalEvent -= new TryGetVarInGlobalHandler(OnTryGetVarInGlobalHandler);
                        (part as ObjectTextBase).OnTryGetVarInLocalEvent -= new TryGetVarInLocalHandler(OnTryGetVarInLocalHandler);
                    }
                    break;
                case OBJECT_TYPE.NETWORK_EDITOR:
                    (part as ObjectTextBase).OnTryGetVarInGlobalEvent -= new TryGetVarInGlobalHandler(OnTryGetVarInGlobalHandler);
                    (part as ObjectTextBase).OnTryGetVarInLocalEvent -= new TryGetVarInLocalHandler(OnTryGetVarInLocalHandler);
                    break;
                case OBJECT_TYPE.STP_ADDRESS_EDIT:
                    if (!IsReadOnly)
                    {
                        (part as ObjAddressInfo).OnTryGetVarInGlobalEvent -= new TryGetVarInGlobalHandler(OnTryGetVarInGlobalHandler);
                        (part as ObjAddressInfo).OnTryGetVarInLocalEvent -= new TryGetVarInLocalHandler(OnTryGetVarInLocalHandler);
                    }
                    break;
                case OBJECT_TYPE.SYMBOL_COMMENT:
                    if (!IsReadOnly)
                    {
                        (part as ObjSymbolAddressComment).OnTryGetVarInGlobalEvent -= new TryGetVarInGlobalHandler(OnTryGetVarInGlobalHandler);
                    }
                    break;
            }
        }


        private Variable OnTryGetVarInGlobalHandler(string varName)
        {
            if (OnTryGetVarInGlobalEvent != null)
            {
                return OnTryGetVarInGlobalEvent(varName);
            }
            // Null when nobody subscribed.
            return null;
        }

        private Variable OnTryGetVarInLocalHandler(string varName)
        {
            if (OnTryGetVarInLocalEvent != null)
            {
                return OnTryGetVarInLocalEvent(varName);
            }
            // Null when nobody subscribed.
            return null;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Base handling runs before subscribers are told, and this shape is passed as the
            // sender.
            base.OnPreviewMouseDown(e);
            if (OnPreviewMouseDownEvent != null)
            {
                OnPreviewMouseDownEvent(this, e);
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // Only an ObjectTextBase rendering object with IsShowMouseOver set gets hover
            // feedback; otherwise the fill is left as it is.
            ObjectTextBase pije = RenderingObj as ObjectTextBase;
            if (pije == null || !pije.IsShowMouseOver)
            {
                return;
            }

            pije.Fill = pije.ActiveFillBrush();
            // For transition address parts, the active brush is replaced by the shared
            // ColorPattern.MouseEnterFill.
            if (pije is ObjAddressInfo && (pije as ObjAddressInfo).IsTransition) pije.Fill =ColorPattern.MouseEnterFill;

            // Requests a new render pass so the changed fill is drawn.
            InvalidateVisual();
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            ObjectTextBase pije = RenderingObj as ObjectTextBase;
            if (pije == null || !pije.IsShowMouseOver)
            {
                return;
            }
            // Leaving always returns to the inactive brush, transitions included.
            pije.Fill = pije.InactiveFillBrush();
            InvalidateVisual();
        }

        public override void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            // Draws only when TextAlias is exactly empty; a null RenderingObj draws nothing.
            if (TextAlias == string.Empty)
                RenderingObj?.RenderCanvas(drawingContext, isRealtimeSynchronization);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Calls ShapeBase's RenderCanvas directly, so the TextAlias test in the override above
            // does not apply on this path.
            base.RenderCanvas(drawingContext);
        }

        /// <summary>
        /// Explicit interface members map the ITextProperty alignments onto the element's own
        /// alignment properties.
        /// </summary>
        VerticalAlignment ITextProperty.VerticalAlignment
        {
            get => VerticalAlignment;
            set => VerticalAlignment = value;
        }

        HorizontalAlignment ITextProperty.HorizontalAlignment
        {
            get => HorizontalAlignment;
            set => HorizontalAlignment = value;
        }
        /// <summary>
        /// These three events are declared with counters, but this class hooks none of them to the
        /// rendering object.
        /// </summary>
        public event TryGetVarInLocalAndGlobalHandler OnTryGetVarInLocalAndGlobalEvent;
        public event TryGetVarAddressInLocalAndGlobalScopeHandler OnTryGetVarAddressInLocalAndGlobalScopeEvent;
        public event IsValidUserKeyinVarAddressHandler OnIsValidUserKeyinVarAddressEvent;
        public int TryGetVarInLocalAndGlobalCount => OnTryGetVarInLocalAndGlobalEvent?.GetInvocationList().Length ?? 0;
        public int TryGetVarAddressInLocalAndGlobalScopeEventCount => OnTryGetVarAddressInLocalAndGlobalScopeEvent?.GetInvocationList().Length ?? 0;
        public int IsValidUserKeyinVarAddressEventCount => OnIsValidUserKeyinVarAddressEvent?.GetInvocationList().Length ?? 0;
        /// <summary>
        /// Reports the same event as TryGetVarInLocalAndGlobalCount above.
        /// </summary>
        public int TryGetVarInLocalAndGlobalEventCount => OnTryGetVarInLocalAndGlobalEvent?.GetInvocationList().Length ?? 0;
    }
}
