/*
 * Shape for symbol-bearing parts that answers mode, variable, data-type and symbol-sync queries
 * from its rendering object. The parts are instruction boxes, symbol edits, text boxes, FB
 * callers, in/out parameters, address edits and symbol comments. The constructor hooks a subset of
 * the rendering object's events to private handlers, chosen by its ObjectType; apart from the
 * colour lookup, these are hooked only when the shape is not read-only. Each handler forwards to
 * the public event of the same name, so the owner subscribes here rather than on the rendering
 * object, and each supplies a fallback when nothing is subscribed. Dispose clears this shape's
 * events and unhooks the same subset.
 */
using System.Windows;

using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ShapeSymbolBase : ShapeTextBase
    {
        public event DragEventHandler OnPreviewDropEvent;
        /// <summary>
        /// Each counter here reports the subscriber count of the event above it, or 0 when it has
        /// none.
        /// </summary>
        public int PreviewDropEventCount
        {
            get
            {
                if (OnPreviewDropEvent == null)
                {
                    return 0;
                }

                return OnPreviewDropEvent.GetInvocationList().Length;
            }
        }
        public event GetSymbolModeHandler OnGetSymbolModeEvent;
        public int GetSymbolModeEventCount
        {
            get
            {
                if (OnGetSymbolModeEvent == null)
                {
                    return 0;
                }

                return OnGetSymbolModeEvent.GetInvocationList().Length;
            }
        }

        public event TryGetVarInstanceInLocalAndGlobalByAddressHandler OnTryGetVarInstanceInLocalAndGlobalByAddressEvent;
        public int TryGetVarInstanceInLocalAndGlobalByAddressEventCount
        {
            get
            {
                if (OnTryGetVarInstanceInLocalAndGlobalByAddressEvent == null)
                {
                    return 0;
                }

                return OnTryGetVarInstanceInLocalAndGlobalByAddressEvent.GetInvocationList().Length;
            }
        }

        public event TryGetVarInLocalAndGlobalByAddressHandler OnTryGetVarInLocalAndGlobalByAddressEvent;
        public int TryGetVarInLocalAndGlobalByAddressEventCount
        {
            get
            {
                if (OnTryGetVarInLocalAndGlobalByAddressEvent == null)
                {
                    return 0;
                }

                return OnTryGetVarInLocalAndGlobalByAddressEvent.GetInvocationList().Length;
            }
        }
        /// <summary>
        /// Hides the ShapeTextBase event of the same name, and the counter below hides the base
        /// counter. Code holding a ShapeSymbolBase reference reaches these, while code holding a
        /// ShapeTextBase reference reaches the base ones.
        /// </summary>
        public event TryGetVarInLocalAndGlobalHandler OnTryGetVarInLocalAndGlobalEvent;
        public int TryGetVarInLocalAndGlobalEventCount
        {
            get
            {
                if (OnTryGetVarInLocalAndGlobalEvent == null)
                {
                    return 0;
                }

                return OnTryGetVarInLocalAndGlobalEvent.GetInvocationList().Length;
            }
        }

        public event TryGetDutHandler OnTryGetDutEvent;
        public int TryGetDutEventCount
        {
            get
            {
                if (OnTryGetDutEvent == null)
                {
                    return 0;
                }

                return OnTryGetDutEvent.GetInvocationList().Length;
            }
        }

        public event SyncSymbolAndAddressHandler OnSyncSymbolAndAddressEvent;
        public int SyncSymbolAndAddressEventCount
        {
            get
            {
                if (OnSyncSymbolAndAddressEvent == null)
                {
                    return 0;
                }

                return OnSyncSymbolAndAddressEvent.GetInvocationList().Length;
            }
        }

        public ShapeSymbolBase(IRendering renderingObj) : base(renderingObj)
        {
            // Runs after ShapeTextBase's constructor has done its own binding, so handlers from
            // both layers end up on the same rendering object.
            BindingRenderingEvents(RenderingObj as IObject);
        }

        /// <summary>
        /// The colours of the network that the shape stands in.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, System.Drawing.Color> GetColorsHandler()
        {
            // Returns null when the parent network is null or is not a NetworkCanvasData.
            return (ParentNetwork as NetworkCanvasData)?.GetColorsHandler();
        }

        public override void Dispose()
        {
            // Clearing the subscriber lists does not detach anything from the rendering object;
            // the unbinding step below does that.
            OnPreviewDropEvent = null;

            OnGetSymbolModeEvent = null;
            OnTryGetVarInstanceInLocalAndGlobalByAddressEvent = null;
            OnTryGetVarInLocalAndGlobalByAddressEvent = null;
            OnTryGetVarInLocalAndGlobalEvent = null;
            OnTryGetDutEvent = null;
            OnSyncSymbolAndAddressEvent = null;
            UnBindingRenderingEvents(RenderingObj as IObject);
            base.Dispose();
        }

        private void BindingRenderingEvents(IObject part)
        {
            // ObjectType decides which cast is valid: ObjectSymbolBase for the five text kinds,
            // ObjAddressInfo for address edits and ObjSymbolAddressComment for comments. Any other
            // type gets nothing hooked here.
            switch (part.ObjectType)
            {
                case OBJECT_TYPE.INSTRUCTION_BOX:
                case OBJECT_TYPE.STP_SYMBOL_EDIT:
                case OBJECT_TYPE.TXT_BOX:
                case OBJECT_TYPE.FB_CALLER:
                case OBJECT_TYPE.IN_OUT_PARAMETE:
                    (part as ObjectSymbolBase).GetColorsEvent += new GetColorsHandler(GetColorsHandler);
                    // The colour lookup above is hooked even for read-only shapes; everything
                    // inside this block is not.
                    if (!IsReadOnly)
                    {
                        (part as ObjectSymbolBase).OnGetSymbolModeEvent += new GetSymbolModeHandler(OnGetSymbolModeHandler);
                        (part as ObjectSymbolBase).OnTryGetVarInstanceInLocalAndGlobalByAddressEvent += new TryGetVarInstanceInLocalAndGlobalByAddressHandler(OnTryGetVarInstanceInLocalAndGlobalByAddressHandler);
                        (part as ObjectSymbolBase).OnTryGetVarInLocalAndGlobalByAddressEvent += new TryGetVarInLocalAndGlobalByAddressHandler(OnTryGetVarInLocalAndGlobalByAddressHandler);
                        (part as ObjectSymbolBase).OnTryGetVarInLocalAndGlobalEvent += new TryGetVarInLocalAndGlobalHandler(OnTryGetVarInLocalAndGlobalHandler);
                        (part as ObjectSymbolBase).OnTryGetDutEvent += new TryGetDutHandler(TryGetDutHandler);
                        (part as ObjectSymbolBase).OnSyncSymbolAndAddressEvent += NormalEdt_OnSyncSymbolAndAddressEvent;
                    }
                    break;
                // Address edits only ask this layer for the symbol mode.
                case OBJECT_TYPE.STP_ADDRESS_EDIT:
                    if (!IsReadOnly)
                    {
                        (part as ObjAddressInfo).OnGetSymbolModeEvent += new GetSymbolModeHandler(OnGetSymbolModeHandler);
                    }
                    break;
                // Comments get mode and name lookups here; ShapeSymbolAddressComment hooks their
                // comment-text queries.
                case OBJECT_TYPE.SYMBOL_COMMENT:
                    if (!IsReadOnly)
                    {
                        (part as ObjSymbolAddressComment).OnGetSymbolModeEvent += new GetSymbolModeHandler(OnGetSymbolModeHandler);
                        (part as ObjSymbolAddressComment).OnTryGetVarInLocalAndGlobalEvent += new TryGetVarInLocalAndGlobalHandler(OnTryGetVarInLocalAndGlobalHandler);
                    }
                    break;
            }
        }

        /// <summary>
        /// Adapter with the ref signature, so a sync request from the rendering object reaches this
        /// shape's subscribers; with none, symbolName comes back unchanged.
        /// </summary>
        private void NormalEdt_OnSyncSymbolAndAddressEvent(ref string symbolName)
        {
            if (OnSyncSymbolAndAddressEvent != null)
            {
                OnSyncSymbolAndAddressEvent(ref symbolName);
            }
        }

        /// <summary>
        /// Must match BindingRenderingEvents case by case; any handler left out stays attached to
        /// the rendering object after Dispose.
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
                    (part as ObjectSymbolBase).GetColorsEvent -= new GetColorsHandler(GetColorsHandler);
                    if (!IsReadOnly)
                    {
                        (part as ObjectSymbolBase).OnGetSymbolModeEvent -= new GetSymbolModeHandler(OnGetSymbolModeHandler);
                        (part as ObjectSymbolBase).OnTryGetVarInstanceInLocalAndGlobalByAddressEvent -= new TryGetVarInstanceInLocalAndGlobalByAddressHandler(OnTryGetVarInstanceInLocalAndGlobalByAddressHandler);
                        (part as ObjectSymbolBase).OnTryGetVarInLocalAndGlobalByAddressEvent -= new TryGetVarInLocalAndGlobalByAddressHandler(OnTryGetVarInLocalAndGlobalByAddressHandler);
                        (part as ObjectSymbolBase).OnTryGetVarInLocalAndGlobalEvent -= new TryGetVarInLocalAndGlobalHandler(OnTryGetVarInLocalAndGlobalHandler);

                        (part as ObjectSymbolBase).OnTryGetDutEvent -= new TryGetDutHandler(TryGetDutHandler);
                        (part as ObjectSymbolBase).OnSyncSymbolAndAddressEvent -= NormalEdt_OnSyncSymbolAndAddressEvent;
                    }
                    break;
                case OBJECT_TYPE.STP_ADDRESS_EDIT:
                    if (!IsReadOnly)
                    {
                        (part as ObjAddressInfo).OnGetSymbolModeEvent -= new GetSymbolModeHandler(OnGetSymbolModeHandler);
                    }
                    break;
                case OBJECT_TYPE.SYMBOL_COMMENT:
                    if (!IsReadOnly)
                    {
                        (part as ObjSymbolAddressComment).OnGetSymbolModeEvent -= new GetSymbolModeHandler(OnGetSymbolModeHandler);
                        (part as ObjSymbolAddressComment).OnTryGetVarInLocalAndGlobalEvent -= new TryGetVarInLocalAndGlobalHandler(OnTryGetVarInLocalAndGlobalHandler);
                    }
                    break;
            }
        }

        private SYMBOL_MODE OnGetSymbolModeHandler()
        {
            if (OnGetSymbolModeEvent != null)
            {
                return OnGetSymbolModeEvent();
            }

            // Without a subscriber the mode falls back to SYMBOL_DISPLAY_HARDWARE.
            return SYMBOL_MODE.SYMBOL_DISPLAY_HARDWARE;
        }

        private bool OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable)
        {
            // False with no subscriber, and variable keeps whatever the caller passed in.
            return (OnTryGetVarInstanceInLocalAndGlobalByAddressEvent != null && OnTryGetVarInstanceInLocalAndGlobalByAddressEvent(address, ref variable));
        }

        private bool OnTryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName)
        {
            // False with no subscriber, and varName keeps whatever the caller passed in.
            return (OnTryGetVarInLocalAndGlobalByAddressEvent != null && OnTryGetVarInLocalAndGlobalByAddressEvent(address, ref varName));
        }

        /// <summary>
        /// Public so other code can call it directly; returns null when no one subscribed,
        /// otherwise whatever the subscriber returns.
        /// </summary>
        public Variable OnTryGetVarInLocalAndGlobalHandler(string varName)
        {
            if (OnTryGetVarInLocalAndGlobalEvent != null)
            {
                return OnTryGetVarInLocalAndGlobalEvent(varName);
            }
            return null;
        }

        public bool TryGetDutHandler(string typeName, out DataType dataType)
        {
            // Set to null first because an out parameter must be assigned on every path, including
            // the false result when no one subscribed.
            dataType = null;
            return (OnTryGetDutEvent != null && OnTryGetDutEvent(typeName, out dataType));
        }

        protected override void OnPreviewDrop(DragEventArgs e)
        {
            // Base drop handling runs first; subscribers then see the same event arguments, with
            // this shape as the sender.
            base.OnPreviewDrop(e);
            if (OnPreviewDropEvent != null)
            {
                OnPreviewDropEvent(this, e);
            }

        }
    }
}
