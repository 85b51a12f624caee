/*
 * Shape for a symbol/address comment that relays the rendering object's comment questions to its
 * own subscribers. The constructor hooks four events of the rendering ObjSymbolAddressComment to
 * private handlers, and Dispose unhooks them. Both steps act only when the rendering object's type
 * is SYMBOL_COMMENT and the shape is not read-only. Each handler forwards to the matching public
 * event on this shape and returns a fallback when nobody subscribed: false, an empty string or the
 * default comment text. NetworkEventObj is copied down to the rendering object whenever it
 * changes.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ShapeSymbolAddressComment : ShapeAddressInfo
    {
        private INetworkEventObject _networkEventObj;
        public INetworkEventObject NetworkEventObj
        {
            get => _networkEventObj;
            set
            {
                // Only a different reference is stored and passed on, so assigning the same object
                // again does nothing.
                if (value != _networkEventObj)
                {
                    _networkEventObj = value;
                    (RenderingObj as ObjSymbolAddressComment).NetworkEventObj = _networkEventObj;
                }
            }
        }
        public event IsShowRegisterCommentHandler OnIsShowRegisterCommentEvent;
        /// <summary>
        /// Each of these counters gives the subscriber count of its event, or 0 when none is
        /// attached.
        /// </summary>
        public int IsShowRegisterCommentCount
        {
            get
            {
                if (OnIsShowRegisterCommentEvent == null)
                {
                    return 0;
                }

                return OnIsShowRegisterCommentEvent.GetInvocationList().Length;
            }
        }

        public event IsCommentAvailableHandler OnIsCommentAvailableEvent;
        public int IsCommentAvailableCount
        {
            get
            {
                if (OnIsCommentAvailableEvent == null)
                {
                    return 0;
                }

                return OnIsCommentAvailableEvent.GetInvocationList().Length;
            }
        }

        public event TryGetCommentByAddressHandler OnTryGetCommentByAddressEvent;
        public int TryGetCommentByAddressEventCount
        {
            get
            {
                if (OnTryGetCommentByAddressEvent == null)
                {
                    return 0;
                }

                return OnTryGetCommentByAddressEvent.GetInvocationList().Length;
            }
        }

        public event GetVariableCommentHandler GetVariableCommentEvent;
        public int GetVariableCommentEventCount
        {
            get
            {
                return GetVariableCommentEvent?.GetInvocationList().Length ?? 0;
            }
        }

        public ShapeSymbolAddressComment(IRendering renderingObj) : base(renderingObj)
        {
            // Hooks the rendering object's comment queries to this shape's handlers; Dispose
            // removes the same set.
            BindingRenderingEvents(RenderingObj as IObject);
        }

        public override void Dispose()
        {
            // Uses the same ObjectType and IsReadOnly tests as the binding, so the same four
            // handlers are removed.
            UnBindingRenderingEvents(RenderingObj as IObject);
            base.Dispose();
        }


        /// <summary>
        /// Adds to the symbol-mode and variable lookups that ShapeSymbolBase and ShapeTextBase hook
        /// for comments; this layer hooks only the comment-text queries.
        /// </summary>
        protected void BindingRenderingEvents(IObject part)
        {
            if (part.ObjectType == OBJECT_TYPE.SYMBOL_COMMENT)
            {
                // Read-only shapes leave these rendering events unhooked, so the rendering object
                // gets no answer from this shape.
                if (!IsReadOnly)
                {
                    (part as ObjSymbolAddressComment).OnIsShowRegisterCommentEvent += new IsShowRegisterCommentHandler(OnIsShowRegisterCommentHandler);
                    (part as ObjSymbolAddressComment).OnIsCommentAvailableEvent += new IsCommentAvailableHandler(OnIsCommentAvailableHandler);
                    (part as ObjSymbolAddressComment).OnTryGetCommentByAddressEvent += new TryGetCommentByAddressHandler(OnTryGetCommentByAddressHandler);
                    (part as ObjSymbolAddressComment).GetVariableCommentEvent += new GetVariableCommentHandler(OnGetVariableCommentHandler);
                }
            }
        }
        /// <summary>
        /// Removing a new delegate built from the same method and the same target detaches the one
        /// added earlier, because delegate equality compares both.
        /// </summary>
        private void UnBindingRenderingEvents(IObject part)
        {
            if (part.ObjectType == OBJECT_TYPE.SYMBOL_COMMENT)
            {
                if (!IsReadOnly)
                {
                    (part as ObjSymbolAddressComment).OnIsShowRegisterCommentEvent -= new IsShowRegisterCommentHandler(OnIsShowRegisterCommentHandler);
                    (part as ObjSymbolAddressComment).OnIsCommentAvailableEvent -= new IsCommentAvailableHandler(OnIsCommentAvailableHandler);
                    (part as ObjSymbolAddressComment).OnTryGetCommentByAddressEvent -= new TryGetCommentByAddressHandler(OnTryGetCommentByAddressHandler);
                    (part as ObjSymbolAddressComment).GetVariableCommentEvent -= new GetVariableCommentHandler(OnGetVariableCommentHandler);
                }
            }
        }

        /// <summary>
        /// False when nobody subscribed; with several subscribers the value returned is the last
        /// one's, as for any multicast delegate.
        /// </summary>
        private bool OnIsShowRegisterCommentHandler()
        {
            return (OnIsShowRegisterCommentEvent != null && OnIsShowRegisterCommentEvent());
        }

        /// <summary>
        /// isCanEdit is passed by reference, so a subscriber may change it; with no subscriber it
        /// keeps the caller's value and the result is false.
        /// </summary>
        private bool OnIsCommentAvailableHandler(string address, ref bool isCanEdit)
        {
            return (OnIsCommentAvailableEvent != null && OnIsCommentAvailableEvent(address, ref isCanEdit));
        }

        private string OnTryGetCommentByAddressHandler(string address)
        {
            if (OnTryGetCommentByAddressEvent != null)
            {
                return OnTryGetCommentByAddressEvent(address);
            }
            // With no subscriber the caller gets an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Public pass-through straight to the rendering object's own sync handler; symbolName may
        /// be rewritten there.
        /// </summary>
        public void OnSyncSymbolAndAddressHandler(ref string symbolName)
        {
            (RenderingObj as ObjSymbolAddressComment).OnSyncSymbolAndAddressHandler(ref symbolName);
        }

        private string OnGetVariableCommentHandler(string varName, out bool isSubCmt)
        {
            // An out parameter must be set on every path, so it starts false. With no subscriber
            // the result is GraphicProgCommon.COMMENT_DEFAULT_STR. A subscriber that returns null
            // also yields that default text, but isSubCmt keeps the value the subscriber set.
            isSubCmt = false;
            return GetVariableCommentEvent?.Invoke(varName, out isSubCmt) ?? GraphicProgCommon.COMMENT_DEFAULT_STR;
        }
    }
}
