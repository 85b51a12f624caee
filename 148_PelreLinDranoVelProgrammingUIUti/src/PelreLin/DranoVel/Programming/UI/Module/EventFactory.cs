/*
 * Wires the shapes drawn on a graphic programming canvas to handlers on their network and canvas,
 * and later removes those handlers and disposes the shapes. Each shape's OBJECT_TYPE decides which
 * mouse, drop, tooltip, colour and lookup events it receives. Network-level shapes use the three
 * network methods and block-level shapes use the three block methods; binding a block shape always
 * unbinds it first. The block methods share four fields across calls: a block shape clears them
 * and records its read-only state, and later calls for that block's symbols, online value lists,
 * pin addresses and comments read and fill them. A block must therefore be processed before its
 * children, on the same instance.
 */
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.UI.Module
{
    /// <summary>
    /// Besides the shared instance, this class keeps per-block context in the four fields declared
    /// below, so the result of a call depends on which calls were made before it on the same
    /// instance.
    /// </summary>
    public class EventFactory
    {
        /// <summary>
        /// Shared instance, created lazily by Instance(). It is volatile so that a thread reading
        /// it outside the lock sees either null or an object that another thread has fully
        /// constructed and published.
        /// </summary>
        private static volatile EventFactory instance;

        /// <summary>
        /// Lock object used only by Instance() to serialise creation of the shared object; the
        /// shown code assigns it only here.
        /// </summary>
        private static object lockHelper = new object();

        /// <summary>
        /// The constructor is public, so callers can create separate instances as well. Each
        /// instance has its own read-only flag and record fields, and shapes bound through one
        /// instance are never linked to records held by another.
        /// </summary>
        public EventFactory() : base()
        {
        }

        /// <summary>
        /// Returns the shared instance, creating it on first use with double-checked locking. The
        /// unlocked test lets later calls return without taking the lock, and the test repeated
        /// inside the lock ensures that only one object is created when several threads reach the
        /// null case together.
        /// </summary>
        public static EventFactory Instance()
        {
            if (EventFactory.instance == null)
            {
                lock (EventFactory.lockHelper)
                {
                    // Two threads can both pass the outer test. The second thread to get the lock
                    // finds the field already set here and does not create another object.
                    if (EventFactory.instance == null)
                    {
                        EventFactory.instance = new EventFactory();
                    }
                }
            }

            return EventFactory.instance;
        }

        /// <summary>
        /// Read-only state of the block processed most recently. Every block case clears it; for
        /// OBJ_BLOCK_STANDARD_FUNCTION, binding and disposing then set it from the rendering
        /// object's IsReadOnly. The symbol, input-pin-address and symbol-address-comment cases read
        /// it to decide whether to skip their editing handlers.
        /// </summary>
        private bool isBlockReadOnly;

        /// <summary>
        /// Symbol shape seen most recently by a symbol case. The symbol cases assign it and the
        /// block cases clear it. Instance-list, input-pin-address and symbol-address-comment cases
        /// attach their OnSyncSymbolAndAddressHandler to its OnSyncSymbolAndAddressEvent, and the
        /// unbind and dispose methods remove those links through it.
        /// </summary>
        private ShapeSymbolBase edtRecord;

        /// <summary>
        /// Symbol-address comment seen most recently. The comment cases set it when the block is
        /// not read-only, and the block cases clear it. It is read only by the non-null test that
        /// comes just before the comment is linked to edtRecord.
        /// </summary>
        private ShapeSymbolAddressComment cmntRecord;

        /// <summary>
        /// Online shape seen most recently. It is set by the instance-list case, and by the block
        /// case when the block is an editable ShapeOnlineObjBase; the block cases clear it.
        /// Address, format and local-constant symbols link edtRecord's sync event to this shape's
        /// handler.
        /// </summary>
        private ShapeOnlineObjBase onlineInfoRecord;

        /// <summary>
        /// Attaches canvas and network handlers to a network label, a network description or an
        /// empty function block; any other object type passes through unchanged. This method does
        /// not unbind first, so only the count guards stop a repeated call from adding a second
        /// copy of the guarded handlers.
        /// </summary>
        public void BindingNetworkElement(GraphicProgCanvasData graph, NetworkCanvasData nw, IObject shapeItem)
        {
            OBJECT_TYPE type = shapeItem.ObjectType;

            switch (type)
            {
                case OBJECT_TYPE.OBJ_NETWORK_LABEL:
                    {
                        // A shape typed OBJ_NETWORK_LABEL that is not a ShapeNetworkLabelEditor
                        // gets nothing, because the as-cast yields null and the whole block is
                        // skipped.
                        ShapeNetworkLabelEditor labelEditor = shapeItem as ShapeNetworkLabelEditor;
                        if (labelEditor != null)
                        {
                            // Each guarded += here runs only while the editor reports a count of 0
                            // for that event. Any nonzero count leaves that event as it is.
                            if (labelEditor.HitNetworkBgEditorEventCount == 0)
                            {
                                // Background hits are answered by the canvas object graph, not by
                                // the network nw. This is one of the places where both parameters
                                // are needed.
                                labelEditor.OnHitNetworkBgEditorEvent += new OnHitNetworkBgEditorHandler(graph.ObjHitNetworkBgEditor);
                            }

                            if (labelEditor.EmptyLabelEventCount == 0)
                            {
                                // Here nw must be non-null. UnBindingNetworkElement, by contrast,
                                // tolerates a null network for this handler.
                                labelEditor.OnEmptyLabelEvent += new System.EventHandler(nw.OnEmptyLabel);
                            }

                            // The tooltip handler has no count guard. Each call adds one more
                            // MouseMove subscription and each UnBindingNetworkElement call removes
                            // one, so binds and unbinds of a label need to be paired.
                            labelEditor.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                        }
                        break;
                    }
                case OBJECT_TYPE.OBJ_NETWORK_DESCRIPTION:
                    {
                        // Descriptions only get the background-hit link; they get no empty-label
                        // or tooltip handler.
                        ShapeNetworkEditorBase description = shapeItem as ShapeNetworkEditorBase;
                        if (description != null)
                        {
                            if (description.HitNetworkBgEditorEventCount == 0)
                            {
                                description.OnHitNetworkBgEditorEvent += new OnHitNetworkBgEditorHandler(graph.ObjHitNetworkBgEditor);
                            }
                        }
                        break;
                    }
                case OBJECT_TYPE.OBJ_FUNCTION_EMPTYBLOCK:
                    {
                        // The type pattern and the count test share one condition. A shape that is
                        // not a ShapeNetworkEditorBase, or that already reports a nonzero count,
                        // is skipped without error.
                        if (shapeItem is ShapeNetworkEditorBase networkEditor && networkEditor.HitNetworkBgEditorEventCount == 0)
                        {
                            networkEditor.OnHitNetworkBgEditorEvent += new OnHitNetworkBgEditorHandler(graph.ObjHitNetworkBgEditor);
                        }
                        break;
                    }

            }
        }

        /// <summary>
        /// Reverses BindingNetworkElement for the same three object types, running each guarded
        /// removal only when the shape's count is above 0. graph is dereferenced inside those
        /// branches, while every use of nw is behind a null test, so a network that no longer
        /// exists can be passed as null.
        /// </summary>
        public void UnBindingNetworkElement(GraphicProgCanvasData graph, NetworkCanvasData nw, IObject shapeItem)
        {
            OBJECT_TYPE type = shapeItem.ObjectType;

            switch (type)
            {
                case OBJECT_TYPE.OBJ_NETWORK_LABEL:
                    {
                        ShapeNetworkLabelEditor labelEditor = shapeItem as ShapeNetworkLabelEditor;
                        if (labelEditor != null)
                        {
                            // Removing a freshly created delegate works because delegates bound to
                            // the same target and method compare equal. This removes the handler
                            // that was added during binding.
                            if (labelEditor.HitNetworkBgEditorEventCount > 0)
                            {
                                labelEditor.OnHitNetworkBgEditorEvent -= new OnHitNetworkBgEditorHandler(graph.ObjHitNetworkBgEditor);
                            }

                            if (labelEditor.EmptyLabelEventCount > 0)
                            {
                                if (nw != null) labelEditor.OnEmptyLabelEvent -= new System.EventHandler(nw.OnEmptyLabel);
                            }

                            // The tooltip handler is removed whenever a network is supplied, with
                            // no count guard. Removing a handler that was never added leaves the
                            // event unchanged.
                            if (nw != null)
                            {
                                labelEditor.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                            }
                        }
                        break;
                    }
                case OBJECT_TYPE.OBJ_NETWORK_DESCRIPTION:
                    {
                        ShapeNetworkEditorBase description = shapeItem as ShapeNetworkEditorBase;
                        if (description != null)
                        {
                            if (description.HitNetworkBgEditorEventCount > 0)
                            {
                                description.OnHitNetworkBgEditorEvent -= new OnHitNetworkBgEditorHandler(graph.ObjHitNetworkBgEditor);
                            }
                        }
                        break;
                    }
                case OBJECT_TYPE.OBJ_FUNCTION_EMPTYBLOCK:
                    {
                        // Uses the same combined type and count test as binding, mirrored with >
                        // 0.
                        if (shapeItem is ShapeNetworkEditorBase networkEditor && networkEditor.HitNetworkBgEditorEventCount > 0)
                        {
                            networkEditor.OnHitNetworkBgEditorEvent -= new OnHitNetworkBgEditorHandler(graph.ObjHitNetworkBgEditor);
                        }
                        break;
                    }

            }
        }

        /// <summary>
        /// Attaches the network's handlers to one block-level shape, chosen by its OBJECT_TYPE. It
        /// first calls UnBindingBlockElement on the same shape, which removes earlier copies of
        /// most unguarded handlers before they are added again. It then updates the shared fields:
        /// block cases reset them, symbol cases set edtRecord, online lists set onlineInfoRecord
        /// and comments set cmntRecord.
        /// </summary>
        public void BindingBlockElement(GraphicProgCanvasData graph, NetworkCanvasData nw, IObject shapeItem)
        {
            // This call runs before the switch, so the unbind step's own field updates happen
            // first. Those updates clear the fields for block cases and set edtRecord,
            // onlineInfoRecord or cmntRecord for the others; the cases below then overwrite or
            // build on them.
            UnBindingBlockElement(graph, nw, shapeItem);

            OBJECT_TYPE type = shapeItem.ObjectType;

            switch (type)
            {
                // Function-style blocks start a new block context. The four per-block fields are
                // reset before the block's read-only state is taken.
                case OBJECT_TYPE.OBJ_BLOCK_STANDARD_FUNCTION:
                case OBJECT_TYPE.OBJ_FUNCTION_STARTUP_BLOCK:
                case OBJECT_TYPE.OBJ_FUNCTION_MASTERON_BLOCK:
                    {
                        this.isBlockReadOnly = false;
                        this.edtRecord = null;
                        this.cmntRecord = null;
                        this.onlineInfoRecord = null;

                        // These object types must be ShapeBase instances. For anything else the
                        // as-cast gives null and the next line throws a NullReferenceException.
                        ShapeBase baseItem = shapeItem as ShapeBase;
                        baseItem.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (baseItem.GetColorsEventCount == 0)
                        {
                            baseItem.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                        }

                        // Only standard functions carry a read-only state. For startup and
                        // master-on blocks the flag stays false, so their symbols and pins get
                        // editing handlers.
                        if (baseItem.ObjectType == OBJECT_TYPE.OBJ_BLOCK_STANDARD_FUNCTION)
                        {
                            // The rendering object must implement IObject, and its IsReadOnly
                            // becomes the flag that later symbol, pin and comment calls test. For
                            // example, a read-only standard function sets the flag to true; the
                            // address symbol bound next then gets tooltip and colour handlers but
                            // no click, drop or lookup handlers.
                            this.isBlockReadOnly = (baseItem.RenderingObj as IObject).IsReadOnly;
                        }

                        // A read-only standard function keeps its tooltip and colours but gets no
                        // click handlers and no online callbacks.
                        if (this.isBlockReadOnly == false)
                        {
                            baseItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                            baseItem.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);

                            // Only block shapes that are online objects get the monitoring and
                            // address callbacks below; other blocks stop after the two click
                            // handlers.
                            if (baseItem is ShapeOnlineObjBase objBase)
                            {
                                // The eight callbacks here are guarded separately. A block that
                                // already reports a nonzero count for one event keeps its existing
                                // handler for that event and still gets the others.
                                if (objBase.IsDeviceDisplayOctCount == 0)
                                {
                                    objBase.OnIsDeviceDisplayOctEvent += new IsDeviceDisplayOctHandler(nw.OnIsDeviceDisplayOctHandler);
                                }

                                if (objBase.IsOnlineEventCount == 0)
                                {
                                    objBase.OnIsOnlineEvent += new IsOnlineHandler(nw.OnIsOnlineHandler);
                                }

                                if (objBase.IsEnabledNetworkEventCount == 0)
                                {
                                    objBase.OnIsEnabledNetworkEvent += new IsOnlineHandler(nw.OnIsEnabledHandler);
                                }

                                ShapeOnlineObjBase onlineObjBase = baseItem as ShapeOnlineObjBase;
                                // Recording the block as the online shape lets address, format and
                                // local-constant symbols bound after it link their sync event to
                                // it, provided the IDs match (see the symbol case).
                                this.onlineInfoRecord = onlineObjBase;

                                if (onlineObjBase.TryGetVarAddressInLocalAndGlobalScopeEventCount == 0)
                                {
                                    onlineObjBase.OnTryGetVarAddressInLocalAndGlobalScopeEvent += new TryGetVarAddressInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressInLocalAndGlobalScopeHandler);
                                }

                                if (onlineObjBase.TryGetVarAddressTypeInLocalAndGlobalScopeEventCount == 0)
                                {
                                    onlineObjBase.OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent += new TryGetVarAddressTypeInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler);
                                }

                                if (onlineObjBase.IsValidUserKeyinVarAddressEventCount == 0)
                                {
                                    onlineObjBase.OnIsValidUserKeyinVarAddressEvent += new IsValidUserKeyinVarAddressHandler(nw.OnIsValidUserKeyinVarAddressHandler);
                                }

                                if (onlineObjBase.IsMonitorableAddressEventCount == 0)
                                {
                                    onlineObjBase.OnIsMonitorableAddressEvent += new IsMonitorableAddressHandler(nw.OnIsMonitorableAddressHandler);
                                }

                                if (onlineObjBase.GetMonitorTypeModeEventCount == 0)
                                {
                                    onlineObjBase.OnGetMonitorTypeModeEvent += new GetMonitorTypeModeHanlder(nw.OnGetMonitorTypeModeHandler);
                                }
                            }
                        }
                        break;
                    }
                // Function blocks and control-flow shapes reset the context as functions do, but
                // they have no read-only state and no online callbacks.
                case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK:
                case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK_EN_ENO:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_RETURN:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_IF:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSIF:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSE:
                    {
                        // Clearing the flag here means that a read-only state left by an earlier
                        // standard function does not carry over to this block's children.
                        this.isBlockReadOnly = false;
                        this.edtRecord = null;
                        this.cmntRecord = null;
                        this.onlineInfoRecord = null;

                        ShapeBase baseItem = shapeItem as ShapeBase;
                        baseItem.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (baseItem.GetColorsEventCount == 0)
                        {
                            baseItem.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                        }

                        // These are attached with no read-only test; the flag was cleared just
                        // above in any case.
                        baseItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                        baseItem.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);
                    }
                    break;
                // Operators do not touch the shared fields, so symbols bound after an operator
                // still see the context of the previous block. The operator's colour handler has
                // no count guard, unlike the other cases.
                case OBJECT_TYPE.OBJ_STANDARD_OPERATOR:
                    {
                        ((shapeItem as ShapeBase)).PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                        ((shapeItem as ShapeBase)).PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);
                        (shapeItem as ShapeBase).GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                    }
                    break;
                // Inline editors only get the network's inline-editor handler for the left button;
                // no shared field changes.
                case OBJECT_TYPE.OBJ_INLINE_EDITOR:
                    ((shapeItem as ShapeTextBase)).PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitInlineEditorHandler);
                    break;
                // Every hit rectangle gets a colour handler, with no count guard. Any further
                // handlers depend on the parent object type, which is read from its ObjHitRect
                // rendering object.
                case OBJECT_TYPE.OBJECT_HIT_RECT:
                    {
                        ShapeHitRect hitRect = shapeItem as ShapeHitRect;
                        hitRect.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);

                        // The rendering object must be an ObjHitRect; its ParentObjectType selects
                        // the branch below.
                        ObjHitRect objHitRect = (hitRect.RenderingObj as ObjHitRect);
                        OBJECT_TYPE parentObjType = objHitRect.ParentObjectType;

                        switch (parentObjType)
                        {
                            // These seven parent types get selection plus the connect,
                            // arrow-hiding, vertical-line start and stop, and hover callbacks,
                            // each guarded by its own count. For example, a rectangle whose parent
                            // is OBJ_CONTROL_FLOW_ELSE gets all six, while a parent of
                            // OBJ_CONTROL_FLOW_IF goes to the next case.
                            case OBJECT_TYPE.OBJ_FUNCTION_STARTUP_BLOCK:
                            case OBJECT_TYPE.OBJ_FUNCTION_MASTERON_BLOCK:
                            case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK:
                            case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK_EN_ENO:
                            case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSIF:
                            case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSE:
                            case OBJECT_TYPE.OBJ_STANDARD_OPERATOR:
                                {
                                    if (hitRect.ObjHitSelectEventCount == 0)
                                    {
                                        hitRect.OnObjHitSelectEvent += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                    }

                                    if (hitRect.ConnectVerticalLineCount == 0)
                                    {
                                        hitRect.OnConnectVerticalLineEvent += new ConnectVerticalLineHandler(nw.OnConnectVerticalLineHandler);
                                    }

                                    if (hitRect.HideAllDraggingArrowCount == 0)
                                    {
                                        hitRect.OnHideAllDraggingArrowEvent += new HideAllDraggingArrowHandler(nw.OnHideAllDraggingArrowHandler);
                                    }

                                    if (hitRect.StartVerticalLineEventCount == 0)
                                    {
                                        hitRect.OnStartVerticalLineEvent += new StartVerticalLineHandler(nw.OnStartVerticalLineHandler);
                                    }

                                    if (hitRect.StopVerticalLineEventCount == 0)
                                    {
                                        hitRect.OnStopVerticalLineEvent += new System.EventHandler(nw.OnStopVerticalLineHandler);
                                    }

                                    if (hitRect.ShowAllowedHoverRectByVerticalLineEventCount == 0)
                                    {
                                        hitRect.OnShowAllowedHoverRectByVerticalLineEvent += new System.EventHandler(nw.OnShowAllowedHoverRectByVerticalLineHandler);
                                    }
                                }

                                break;

                            // Standard functions, RETURN and IF get only OnObjHitSelectEvent and
                            // none of the vertical-line callbacks.
                            case OBJECT_TYPE.OBJ_BLOCK_STANDARD_FUNCTION:
                            case OBJECT_TYPE.OBJ_CONTROL_FLOW_RETURN:
                            case OBJECT_TYPE.OBJ_CONTROL_FLOW_IF:
                                {
                                    if (hitRect.ObjHitSelectEventCount == 0)
                                    {
                                        hitRect.OnObjHitSelectEvent += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                    }
                                }
                                break;

                            // Rectangles on a vertical line are handled by hit area. Top-in and
                            // bottom-out areas only select, while left-expand and right-shrink
                            // areas also take drops and arrow queries. Any other HitType gets
                            // nothing beyond the colour handler.
                            case OBJECT_TYPE.OBJ_VERTICAL_LINE:
                                {
                                    if (objHitRect.HitType == HIT_TYPE.HIT_TOP_IN || objHitRect.HitType == HIT_TYPE.HIT_BOTTOM_OUT)
                                    {
                                        // Both buttons go straight to the selection handler
                                        // through the preview events, not through
                                        // OnObjHitSelectEvent. These subscriptions have no count
                                        // guard.
                                        hitRect.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                        hitRect.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                    }
                                    else if (objHitRect.HitType == HIT_TYPE.HIT_LEFT_V_EXPAND || objHitRect.HitType == HIT_TYPE.HIT_RIGHT_V_SHRINK)
                                    {
                                        if (hitRect.ObjHitSelectEventCount == 0)
                                        {
                                            // For expand and shrink areas, OnObjHitSelectEvent is
                                            // answered by the vertical-line handler instead of the
                                            // plain selection handler. The preview mouse events
                                            // still go to OnObjHitSelectHandler.
                                            hitRect.OnObjHitSelectEvent += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitVerticalLineHandler);

                                        }

                                        hitRect.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                        hitRect.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);

                                        if (hitRect.IsDragDropLibraryDataEventCount == 0)
                                        {
                                            hitRect.OnIsDragDropLibraryDataEvent += new IsDragDropLibraryDataHandler(nw.OnIsDragDropLibraryDataHandler);
                                        }

                                        if (hitRect.HitOnArrowEventCount == 0)
                                        {
                                            hitRect.OnHitOnArrowEvent += new HitOnArrowHandler(nw.OnHitOnArrowHandler);
                                        }

                                        if (hitRect.IsAllowHitOnRectArrowEventCount == 0)
                                        {
                                            hitRect.OnIsAllowHitOnRectArrowEvent += new IsAllowHitOnArrowHandler(nw.OnIsAllowHitOnRectArrowHandler);
                                        }

                                        // Drop handling has no guard, like the preview mouse
                                        // events, and relies on the unbind at the start of the
                                        // method to avoid duplicates.
                                        hitRect.PreviewDrop += new System.Windows.DragEventHandler(nw.OnObjArrowHitDropHandler);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                // Direction arrows get drop and arrow callbacks only when the direction computed
                // from their hit type is one of the four listed. Any other result leaves the shape
                // with no handlers from this method.
                case OBJECT_TYPE.OBJ_HIT_DIRECTION:
                    {
                        ShapeHitDirection direction = shapeItem as ShapeHitDirection;
                        // The rendering object must be an ObjHitDirection. The unbind and dispose
                        // methods repeat the same GetDirection call with the same second argument,
                        // so all three make the same choice for a given shape.
                        INSERT_DIRECTION dir = Utilities.GetDirection((direction.RenderingObj as ObjHitDirection).HitType, true);
                        if (dir == INSERT_DIRECTION.IDIR_UP || dir == INSERT_DIRECTION.IDIR_DOWN || dir == INSERT_DIRECTION.IDIR_LEFT || dir == INSERT_DIRECTION.IDIR_RIGHT)
                        {
                            direction.PreviewDrop += new System.Windows.DragEventHandler(nw.OnObjArrowHitDropHandler);

                            if (direction.IsDragDropLibraryDataEventCount == 0)
                            {
                                direction.OnIsDragDropLibraryDataEvent += new IsDragDropLibraryDataHandler(nw.OnIsDragDropLibraryDataHandler);
                            }

                            if (direction.HitOnArrowEventCount == 0)
                            {
                                direction.OnHitOnArrowEvent += new HitOnArrowHandler(nw.OnHitOnArrowHandler);
                            }

                            if (direction.IsAllowHitOnDirectionArrowEventCount == 0)
                            {
                                direction.OnIsAllowHitOnDirectionArrowEvent += new IsAllowHitOnArrowHandler(nw.OnIsAllowHitOnDirectionArrowHandler);
                            }
                        }
                    }
                    break;
                // Symbol shapes first record themselves in edtRecord. Later instance-list, pin and
                // comment calls can then link to this symbol, and this case can compare it with
                // onlineInfoRecord below.
                case OBJECT_TYPE.OBJ_POINTER_SYMBOL:
                case OBJECT_TYPE.OBJ_VALUE_SYMBOL:
                case OBJECT_TYPE.OBJ_ADDRESS_SYMBOL:
                case OBJECT_TYPE.OBJ_FORMAT_SYMBOL:
                case OBJECT_TYPE.OBJ_LOCAL_CONSTANT_SYMBOL:
                    {
                        this.edtRecord = shapeItem as ShapeSymbolBase;
                        ShapeSymbolBase symbolBase = shapeItem as ShapeSymbolBase;
                        // Tooltip and colours are attached before the read-only test, so symbols
                        // of a read-only block still get tooltips and colours.
                        symbolBase.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (symbolBase.GetColorsEventCount == 0)
                        {
                            symbolBase.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                        }

                        // For a read-only block (flag set by the standard function bound before
                        // it), the case ends here. The symbol then gets no click, drop or lookup
                        // handlers and no sync link.
                        if (this.isBlockReadOnly) break;

                        // Left-button, right-button and drop events go to the network's editor
                        // handlers. These three have no count guard; the unbind at the start of
                        // the method removes their earlier copies.
                        symbolBase.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        symbolBase.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        symbolBase.PreviewDrop += new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);

                        // The lookup callbacks are guarded one by one. A symbol that already
                        // reports subscribers for one of them keeps that event as it is and still
                        // gets the rest.
                        if (symbolBase.GetSymbolModeEventCount == 0)
                        {
                            symbolBase.OnGetSymbolModeEvent += new GetSymbolModeHandler(nw.OnGetSymbolModeHandler);
                        }

                        if (symbolBase.TryGetVarInGlobalEventCount == 0)
                        {
                            symbolBase.OnTryGetVarInGlobalEvent += new TryGetVarInGlobalHandler(nw.OnTryGetVarInGlobalHandler);
                        }

                        if (symbolBase.TryGetVarInLocalEventCount == 0)
                        {
                            symbolBase.OnTryGetVarInLocalEvent += new TryGetVarInLocalHandler(nw.OnTryGetVarInLocalHandler);
                        }

                        if (symbolBase.TryGetVarInstanceInLocalAndGlobalByAddressEventCount == 0)
                        {
                            symbolBase.OnTryGetVarInstanceInLocalAndGlobalByAddressEvent += new TryGetVarInstanceInLocalAndGlobalByAddressHandler(nw.OnTryGetVarInstanceInLocalAndGlobalByAddressHandler);
                        }

                        if (symbolBase.TryGetVarInLocalAndGlobalByAddressEventCount == 0)
                        {
                            symbolBase.OnTryGetVarInLocalAndGlobalByAddressEvent += new TryGetVarInLocalAndGlobalByAddressHandler(nw.OnTryGetVarInLocalAndGlobalByAddressHandler);
                        }

                        if (symbolBase.TryGetVarInLocalAndGlobalEventCount == 0)
                        {
                            symbolBase.OnTryGetVarInLocalAndGlobalEvent += new TryGetVarInLocalAndGlobalHandler(nw.OnTryGetVarInLocalAndGlobalHandler);
                        }

                        if (symbolBase.TryGetDutEventCount == 0)
                        {
                            symbolBase.OnTryGetDutEvent += new TryGetDutHandler(nw.TryGetDutHandler);
                        }

                        // Address, format and local-constant symbols can be linked to an online
                        // shape; pointer and value symbols get a decimal-places callback instead.
                        if (shapeItem.ObjectType == (OBJECT_TYPE.OBJ_ADDRESS_SYMBOL) || shapeItem.ObjectType == (OBJECT_TYPE.OBJ_FORMAT_SYMBOL) || shapeItem.ObjectType == (OBJECT_TYPE.OBJ_LOCAL_CONSTANT_SYMBOL))
                        {
                            // There is nothing to link when no online shape has been seen since
                            // the last block reset, for example when a symbol is bound before its
                            // instance list. In that order the instance-list case makes the link
                            // instead.
                            if (this.onlineInfoRecord == null || this.edtRecord == null) break;

                            // The IDs are compared as nullable longs, and a rendering object of
                            // another type yields null through ?.ID. Example: online ID 17 and
                            // symbol ID 17 link; 17 and 18 do not; 17 and null do not. Two null
                            // IDs compare equal, so they also link.
                            long? onlineID = (this.onlineInfoRecord.RenderingObj as ObjOnlineObjBase)?.ID;
                            long? nameID = (this.edtRecord.RenderingObj as ObjectBase)?.ID;

                            if (onlineID == nameID)
                            {
                                // After this, raising edtRecord's OnSyncSymbolAndAddressEvent
                                // calls the online shape's handler. This link has no count guard.
                                this.edtRecord.OnSyncSymbolAndAddressEvent += new SyncSymbolAndAddressHandler(this.onlineInfoRecord.OnSyncSymbolAndAddressHandler);
                            }
                        }
                        else if (shapeItem.ObjectType == (OBJECT_TYPE.OBJ_POINTER_SYMBOL) || shapeItem.ObjectType == (OBJECT_TYPE.OBJ_VALUE_SYMBOL))
                        {
                            // Pointer and value symbols ask the network for the number of decimal
                            // places; this method never links them for symbol-address syncing.
                            if (symbolBase.GetNumberOfDecimalPlaceEventCount == 0)
                            {
                                symbolBase.OnGetNumberOfDecimalPlaceEvent += new GetNumberOfDecimalPlace(nw.OnGetNumberOfDecimalPlaceHandler);
                            }
                        }
                    }
                    break;
                // Property and action-step editors get PreviewMouseDown, which fires for any mouse
                // button, so one editor handler serves both left and right clicks. They also get a
                // tooltip handler and a guarded colour handler, whatever the read-only flag.
                case OBJECT_TYPE.OBJ_PROPERTY_EDITOR:
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;
                        shape.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (shape.GetColorsEventCount == 0)
                        {
                            shape.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                        }
                    }
                    break;
                case OBJECT_TYPE.OBJ_ACTIONSTEP_EDITOR:
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;
                        shape.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (shape.GetColorsEventCount == 0)
                        {
                            shape.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                        }
                    }
                    break;
                // Tag editors split the left and right buttons and accept drops like symbols do.
                // They look up variables only through the separate global and local callbacks, and
                // they ignore the read-only flag.
                case OBJECT_TYPE.OBJ_TAG_EDITOR:
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;
                        shape.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        shape.PreviewDrop += new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);
                        shape.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (shape.TryGetVarInGlobalEventCount == 0)
                        {
                            shape.OnTryGetVarInGlobalEvent += new TryGetVarInGlobalHandler(nw.OnTryGetVarInGlobalHandler);
                        }

                        if (shape.TryGetVarInLocalEventCount == 0)
                        {
                            shape.OnTryGetVarInLocalEvent += new TryGetVarInLocalHandler(nw.OnTryGetVarInLocalHandler);
                        }

                        if (shape.GetColorsEventCount == 0)
                        {
                            shape.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                        }
                    }
                    break;
                // For online value lists, the case configures the value object, attaches
                // monitoring, formatting, enum and address callbacks, records the shape in
                // onlineInfoRecord and links it to the current symbol.
                case OBJECT_TYPE.OBJ_INSTANCE_LIST:
                    {
                        ShapeOnlineObjBase shapeOnlineObj = shapeItem as ShapeOnlineObjBase;
                        // The value object comes from RenderingObj when the item is a
                        // ShapeOnlineObjBase, or from the item itself when it is an
                        // ObjOnlineValue. The lines after these two assignments use shapeOnlineObj
                        // directly, so the item must be a ShapeOnlineObjBase for the case to
                        // complete.
                        ObjOnlineValue onlineValue = shapeOnlineObj != null ? (shapeOnlineObj.RenderingObj as ObjOnlineValue) : (shapeItem as ObjOnlineValue);

                        // IsForceHidden is set on every bind from the network event object's
                        // OnIsFbDefHandler result, so it reflects the network's answer at bind
                        // time.
                        onlineValue.IsForceHidden = nw.EventObject.OnIsFbDefHandler();
                        onlineValue.ProjectEventObject = nw.ProjectEventObject;

                        if (shapeOnlineObj.IsDeviceDisplayOctCount == 0)
                        {
                            shapeOnlineObj.OnIsDeviceDisplayOctEvent += new IsDeviceDisplayOctHandler(nw.OnIsDeviceDisplayOctHandler);
                        }

                        if (shapeOnlineObj.IsOnlineEventCount == 0)
                        {
                            shapeOnlineObj.OnIsOnlineEvent += new IsOnlineHandler(nw.OnIsOnlineHandler);
                        }

                        if (shapeOnlineObj.IsEnabledNetworkEventCount == 0)
                        {
                            shapeOnlineObj.OnIsEnabledNetworkEvent += new IsOnlineHandler(nw.OnIsEnabledHandler);
                        }

                        if (shapeOnlineObj.TryGetDefaultDisplayFormatEventCount == 0)
                        {
                            shapeOnlineObj.OnTryGetDefaultDisplayFormatEvent += new TryGetDefaultDisplayFormatHandler(nw.OnTryGetDefaultDisplayFormatHandler);
                        }

                        if (shapeOnlineObj.TryGetDisplayStringEventCount == 0)
                        {
                            shapeOnlineObj.OnTryGetDisplayStringEvent += new TryGetDisplayString(nw.OnTryGetDisplayStringHandler);
                        }

                        if (shapeOnlineObj.GetNumberOfDecimalPlaceEventCount == 0)
                        {
                            shapeOnlineObj.OnGetNumberOfDecimalPlaceEvent += new GetNumberOfDecimalPlace(nw.OnGetNumberOfDecimalPlaceHandler);
                        }

                        if (shapeOnlineObj.TryGetVarInLocalAndGlobalCount == 0)
                        {
                            shapeOnlineObj.OnTryGetVarInLocalAndGlobalEvent += new TryGetVarInLocalAndGlobalHandler(nw.OnTryGetVarInLocalAndGlobalHandler);
                        }

                        if (shapeOnlineObj.GetEnumDefinedEventCount == 0)
                        {
                            shapeOnlineObj.OnGetEnumDefinedEvent += new GetEnumDefinedHandler(nw.OnGetEnumDefinedHandler);
                        }

                        if (shapeOnlineObj.GetEnumValueEventCount == 0)
                        {
                            shapeOnlineObj.OnGetEnumValueEvent += new GetEnumValueHandler(nw.OnGetEnumValueHandler);
                        }

                        // This guard also covers the two preview mouse handlers, which are added
                        // only while the enum-defined count is 0. UnBindingBlockElement removes
                        // those two handlers without any guard.
                        if (shapeOnlineObj.IsEnumDefinedEventCount == 0)
                        {
                            shapeOnlineObj.OnIsEnumDefinedEvent += new IsEnumDefinedHandler(nw.OnIsEnumDefinedHandler);

                            shapeOnlineObj.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnOnlineFoldingOutValueHandler);
                            shapeOnlineObj.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitOnlineActionHandler);
                        }

                        if (shapeOnlineObj.GetColorsEventCount == 0)
                        {
                            shapeOnlineObj.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                        }
                        // From here on, address, format and local-constant symbols bound later
                        // compare their IDs against this shape.
                        this.onlineInfoRecord = shapeItem as ShapeOnlineObjBase;

                        ShapeOnlineObjBase onlineObjBase = shapeItem as ShapeOnlineObjBase;

                        if (onlineObjBase.TryGetVarAddressInLocalAndGlobalScopeEventCount == 0)
                        {
                            onlineObjBase.OnTryGetVarAddressInLocalAndGlobalScopeEvent += new TryGetVarAddressInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressInLocalAndGlobalScopeHandler);
                        }

                        if (onlineObjBase.TryGetVarAddressTypeInLocalAndGlobalScopeEventCount == 0)
                        {
                            onlineObjBase.OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent += new TryGetVarAddressTypeInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler);
                        }

                        // The tooltip subscription has no guard; the unbind at the start of the
                        // method removes the previous one.
                        onlineObjBase.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (onlineObjBase.IsValidUserKeyinVarAddressEventCount == 0)
                        {
                            onlineObjBase.OnIsValidUserKeyinVarAddressEvent += new IsValidUserKeyinVarAddressHandler(nw.OnIsValidUserKeyinVarAddressHandler);
                        }

                        if (onlineObjBase.IsMonitorableAddressEventCount == 0)
                        {
                            onlineObjBase.OnIsMonitorableAddressEvent += new IsMonitorableAddressHandler(nw.OnIsMonitorableAddressHandler);
                        }

                        // This links the current symbol to the list without comparing IDs, unlike
                        // the symbol case. If the symbol is bound before the list, the link is
                        // made here. If the list is bound before the symbol, the symbol case makes
                        // the link only when the IDs match.
                        if (this.edtRecord != null && shapeOnlineObj != null)
                        {
                            this.edtRecord.OnSyncSymbolAndAddressEvent += new SyncSymbolAndAddressHandler(shapeOnlineObj.OnSyncSymbolAndAddressHandler);
                        }
                    }
                    break;
                // Input pin addresses are skipped for read-only blocks and for shapes that are not
                // ShapeAddressInfo. Otherwise they get editor mouse and drop handlers, lookups,
                // colours and a sync link to the current symbol.
                case OBJECT_TYPE.OBJ_INPUTPIN_ADDRESS:
                    {
                        if (this.isBlockReadOnly) break;

                        ShapeAddressInfo addressInfo = shapeItem as ShapeAddressInfo;
                        // Items that are not ShapeAddressInfo get nothing attached. Past this
                        // test, the pin's ObjAddressInfo rendering object receives the network's
                        // ProjectEventObject before any handler is attached.
                        if (addressInfo == null) break;

                        (addressInfo == null ? (shapeItem as ObjAddressInfo) : (addressInfo.RenderingObj as ObjAddressInfo)).ProjectEventObject = nw.ProjectEventObject;
                        addressInfo.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        addressInfo.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        addressInfo.PreviewDrop += new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);

                        if (addressInfo.IsFunctionBlockEventCount == 0)
                        {
                            addressInfo.OnIsFunctionBlockEvent += new IsFunctionBlockHandler(nw.OnIsFunctionBlockHandler);
                        }

                        if (addressInfo.IsTransitionEventCount == 0)
                        {
                            addressInfo.OnIsTransitionEvent += new IsTransitionHandler(nw.OnIsTransitionHandler);
                        }

                        if (addressInfo.TryGetVarAddressInLocalAndGlobalScopeEventCount == 0)
                        {
                            addressInfo.OnTryGetVarAddressInLocalAndGlobalScopeEvent += new TryGetVarAddressInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressInLocalAndGlobalScopeHandler);
                        }

                        addressInfo.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);


                        if (addressInfo.IsValidUserKeyinVarAddressEventCount == 0)
                        {
                            addressInfo.OnIsValidUserKeyinVarAddressEvent += new IsValidUserKeyinVarAddressHandler(nw.OnIsValidUserKeyinVarAddressHandler);
                        }

                        if (addressInfo.GetSymbolModeEventCount == 0)
                        {
                            addressInfo.OnGetSymbolModeEvent += new GetSymbolModeHandler(nw.OnGetSymbolModeHandler);
                        }

                        if (addressInfo.TryGetVarInGlobalEventCount == 0)
                        {
                            addressInfo.OnTryGetVarInGlobalEvent += new TryGetVarInGlobalHandler(nw.OnTryGetVarInGlobalHandler);
                        }

                        if (addressInfo.TryGetVarInLocalEventCount == 0)
                        {
                            addressInfo.OnTryGetVarInLocalEvent += new TryGetVarInLocalHandler(nw.OnTryGetVarInLocalHandler);
                        }

                        // Links the current symbol to the pin with no ID comparison and no count
                        // guard. If no symbol has been seen since the last block reset, the pin
                        // stays unlinked.
                        if (this.edtRecord != null)
                        {
                            this.edtRecord.OnSyncSymbolAndAddressEvent += new SyncSymbolAndAddressHandler(addressInfo.OnSyncSymbolAndAddressHandler);
                        }

                        if (addressInfo.GetColorsEventCount == 0)
                        {
                            addressInfo.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                        }
                    }
                    break;
                // These types are explicit no-ops and get no handlers here. Types not listed
                // anywhere in the switch also pass through without effect, since there is no
                // default case.
                case OBJECT_TYPE.OBJ_BLOCK_VALUE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_POINTER:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_REFERENCE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_POINTERVALUE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_REFERENCEVALUE:
                case OBJECT_TYPE.OBJ_BLOCK_SYMBOL:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS:
                case OBJECT_TYPE.OBJ_BLOCK_FORMAT:
                case OBJECT_TYPE.OBJ_BLOCK_LOCAL_CONST:
                case OBJECT_TYPE.OBJ_GROUP_BLOCK:
                case OBJECT_TYPE.OBJ_WATCH_OPERAND:
                case OBJECT_TYPE.OBJ_TOGGLE_BOX:
                case OBJECT_TYPE.OBJ_ADDRESS_COMMENT:
                case OBJECT_TYPE.OBJ_INSTANCE_COMMENT:
                case OBJECT_TYPE.OBJ_IMAGE_SURROGATE:
                    break;

                // For editable blocks, the comment shape is recorded in cmntRecord and given the
                // network's event object. It then gets description clicks, lookups, comment
                // queries, a tooltip, a sync link and colours. For read-only blocks nothing is
                // recorded or attached.
                case OBJECT_TYPE.OBJ_SYMBOL_ADDRESS_COMMENT:
                    {
                        if (!this.isBlockReadOnly)
                        {
                            this.cmntRecord = shapeItem as ShapeSymbolAddressComment;

                            ShapeSymbolAddressComment block = shapeItem as ShapeSymbolAddressComment;
                            block.NetworkEventObj = nw.EventObject;
                            if (block != null)
                            {
                                // PreviewMouseDown catches any button and sends it to the
                                // description handler; symbols, by contrast, split left and right.
                                block.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitDescriptionHandler);

                                if (block.IsFunctionBlockEventCount == 0)
                                {
                                    block.OnIsFunctionBlockEvent += new IsFunctionBlockHandler(nw.OnIsFunctionBlockHandler);
                                }

                                if (block.IsTransitionEventCount == 0)
                                {
                                    block.OnIsTransitionEvent += new IsTransitionHandler(nw.OnIsTransitionHandler);
                                }

                                if (block.GetSymbolModeEventCount == 0)
                                {
                                    block.OnGetSymbolModeEvent += new GetSymbolModeHandler(nw.OnGetSymbolModeHandler);
                                }

                                if (block.TryGetVarAddressInLocalAndGlobalScopeEventCount == 0)
                                {
                                    block.OnTryGetVarAddressInLocalAndGlobalScopeEvent += new TryGetVarAddressInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressInLocalAndGlobalScopeHandler);
                                }

                                if (block.IsShowRegisterCommentCount == 0)
                                {
                                    block.OnIsShowRegisterCommentEvent += new IsShowRegisterCommentHandler(nw.OnIsShowRegisterCommentHandler);
                                }

                                if (block.IsCommentAvailableCount == 0)
                                {
                                    block.OnIsCommentAvailableEvent += new IsCommentAvailableHandler(nw.OnIsCommentAvailableHandler);
                                }

                                if (block.TryGetCommentByAddressEventCount == 0)
                                {
                                    block.OnTryGetCommentByAddressEvent += new TryGetCommentByAddressHandler(nw.OnTryGetCommentByAddressHandler);
                                }

                                if (block.TryGetVarInLocalAndGlobalEventCount == 0)
                                {
                                    block.OnTryGetVarInLocalAndGlobalEvent += new TryGetVarInLocalAndGlobalHandler(nw.OnTryGetVarInLocalAndGlobalHandler);
                                }

                                if (block.TryGetVarInGlobalEventCount == 0)
                                {
                                    block.OnTryGetVarInGlobalEvent += new TryGetVarInGlobalHandler(nw.OnTryGetVarInGlobalHandler);
                                }

                                if (block.IsValidUserKeyinVarAddressEventCount == 0)
                                {
                                    block.OnIsValidUserKeyinVarAddressEvent += new IsValidUserKeyinVarAddressHandler(nw.OnIsValidUserKeyinVarAddressHandler);
                                }

                                if (block.GetVariableCommentEventCount == 0)
                                {
                                    block.GetVariableCommentEvent += new GetVariableCommentHandler(nw.GetVariableComment);
                                }

                                block.MouseMove += new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                                // cmntRecord was assigned from this same shape just above. The
                                // test therefore checks that the cast succeeded and that a symbol
                                // has been seen since the last block reset.
                                if (this.cmntRecord != null && this.edtRecord != null)
                                {
                                    this.edtRecord.OnSyncSymbolAndAddressEvent += new SyncSymbolAndAddressHandler(block.OnSyncSymbolAndAddressHandler);
                                }
                            }
                            // Colours are attached outside the null test but inside the read-only
                            // test, so comments of read-only blocks get no colour handler.
                            if (block.GetColorsEventCount == 0)
                            {
                                block.GetColorsEvent += new GetColorsHandler(nw.GetColorsHandler);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Reverses BindingBlockElement for the same object types, using &gt; 0 guards where
        /// binding used == 0 and unguarded removals where binding added without a guard. It updates
        /// the shared fields as binding does. For hit rectangles and direction arrows it also
        /// disposes the shape after removing its handlers.
        /// </summary>
        public void UnBindingBlockElement(GraphicProgCanvasData graph, NetworkCanvasData nw, IObject shapeItem)
        {
            OBJECT_TYPE type = shapeItem.ObjectType;

            switch (type)
            {
                case OBJECT_TYPE.OBJ_BLOCK_STANDARD_FUNCTION:
                case OBJECT_TYPE.OBJ_FUNCTION_STARTUP_BLOCK:
                case OBJECT_TYPE.OBJ_FUNCTION_MASTERON_BLOCK:
                    {
                        // The flag is cleared here and not read back from the rendering object. As
                        // a result, the read-only branch below is always taken in this method, and
                        // a stand-alone unbind leaves the flag false for the children processed
                        // next.
                        this.isBlockReadOnly = false;
                        this.edtRecord = null;
                        this.cmntRecord = null;
                        this.onlineInfoRecord = null;

                        ShapeBase baseItem = shapeItem as ShapeBase;
                        baseItem.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (baseItem.GetColorsEventCount > 0)
                        {
                            baseItem.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }

                        if (this.isBlockReadOnly == false)
                        {
                            baseItem.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                            baseItem.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);

                            // A block shape that is not an online object has no monitor callbacks
                            // to remove, matching the type test used when binding.
                            ShapeOnlineObjBase objBase = baseItem as ShapeOnlineObjBase;
                            if (objBase == null) break;

                            if (objBase.IsDeviceDisplayOctCount > 0)
                            {
                                objBase.OnIsDeviceDisplayOctEvent -= new IsDeviceDisplayOctHandler(nw.OnIsDeviceDisplayOctHandler);
                            }

                            if (objBase.IsOnlineEventCount > 0)
                            {
                                objBase.OnIsOnlineEvent -= new IsOnlineHandler(nw.OnIsOnlineHandler);
                            }

                            if (objBase.IsEnabledNetworkEventCount > 0)
                            {
                                objBase.OnIsEnabledNetworkEvent -= new IsOnlineHandler(nw.OnIsEnabledHandler);
                            }

                            ShapeOnlineObjBase onlineObjBase = baseItem as ShapeOnlineObjBase;
                            // The block is recorded as the online shape, as in binding, so a
                            // symbol unbound next removes its sync link from this shape.
                            this.onlineInfoRecord = onlineObjBase;

                            if (onlineObjBase.TryGetVarAddressInLocalAndGlobalScopeEventCount > 0)
                            {
                                onlineObjBase.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= new TryGetVarAddressInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressInLocalAndGlobalScopeHandler);
                            }

                            if (onlineObjBase.TryGetVarAddressTypeInLocalAndGlobalScopeEventCount > 0)
                            {
                                onlineObjBase.OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent -= new TryGetVarAddressTypeInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler);
                            }

                            if (onlineObjBase.IsValidUserKeyinVarAddressEventCount > 0)
                            {
                                onlineObjBase.OnIsValidUserKeyinVarAddressEvent -= new IsValidUserKeyinVarAddressHandler(nw.OnIsValidUserKeyinVarAddressHandler);
                            }

                            if (onlineObjBase.IsMonitorableAddressEventCount > 0)
                            {
                                onlineObjBase.OnIsMonitorableAddressEvent -= new IsMonitorableAddressHandler(nw.OnIsMonitorableAddressHandler);
                            }

                            if (onlineObjBase.GetMonitorTypeModeEventCount > 0)
                            {
                                onlineObjBase.OnGetMonitorTypeModeEvent -= new GetMonitorTypeModeHanlder(nw.OnGetMonitorTypeModeHandler);
                            }
                        }
                        break;
                    }
                case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK:
                case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK_EN_ENO:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_RETURN:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_IF:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSIF:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSE:
                    {
                        this.isBlockReadOnly = false;
                        this.edtRecord = null;
                        this.cmntRecord = null;
                        this.onlineInfoRecord = null;

                        ShapeBase baseItem = shapeItem as ShapeBase;
                        baseItem.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (baseItem.GetColorsEventCount > 0)
                        {
                            baseItem.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }

                        // These are removed without guards, matching the unguarded adds in
                        // binding.
                        baseItem.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                        baseItem.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);
                    }
                    break;
                // Operators leave the shared fields untouched here as well; their colour handler
                // is removed without a guard.
                case OBJECT_TYPE.OBJ_STANDARD_OPERATOR:
                    {
                        (shapeItem as ShapeBase).PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                        (shapeItem as ShapeBase).PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);

                        (shapeItem as ShapeBase).GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                    }
                    break;
                case OBJECT_TYPE.OBJ_INLINE_EDITOR:
                    (shapeItem as ShapeTextBase).PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitInlineEditorHandler);
                    break;
                // Hit-rectangle handlers are removed by parent type, mirroring binding, and then
                // the shape is disposed.
                case OBJECT_TYPE.OBJECT_HIT_RECT:
                    {
                        ShapeHitRect hitRect = shapeItem as ShapeHitRect;

                        if (hitRect.GetColorsEventCount > 0)
                        {
                            hitRect.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }

                        ObjHitRect objHitRect = (hitRect.RenderingObj as ObjHitRect);
                        OBJECT_TYPE parentObjType = objHitRect.ParentObjectType;

                        switch (parentObjType)
                        {
                            case OBJECT_TYPE.OBJ_FUNCTION_STARTUP_BLOCK:
                            case OBJECT_TYPE.OBJ_FUNCTION_MASTERON_BLOCK:
                            case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK:
                            case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK_EN_ENO:
                            case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSIF:
                            case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSE:
                            case OBJECT_TYPE.OBJ_STANDARD_OPERATOR:
                                {
                                    if (hitRect.ObjHitSelectEventCount > 0)
                                    {
                                        hitRect.OnObjHitSelectEvent -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                    }

                                    if (hitRect.ConnectVerticalLineCount > 0)
                                    {
                                        hitRect.OnConnectVerticalLineEvent -= new ConnectVerticalLineHandler(nw.OnConnectVerticalLineHandler);
                                    }

                                    if (hitRect.HideAllDraggingArrowCount > 0)
                                    {
                                        hitRect.OnHideAllDraggingArrowEvent -= new HideAllDraggingArrowHandler(nw.OnHideAllDraggingArrowHandler);
                                    }

                                    if (hitRect.StartVerticalLineEventCount > 0)
                                    {
                                        hitRect.OnStartVerticalLineEvent -= new StartVerticalLineHandler(nw.OnStartVerticalLineHandler);
                                    }

                                    if (hitRect.StopVerticalLineEventCount > 0)
                                    {
                                        hitRect.OnStopVerticalLineEvent -= new System.EventHandler(nw.OnStopVerticalLineHandler);
                                    }

                                    if (hitRect.ShowAllowedHoverRectByVerticalLineEventCount > 0)
                                    {
                                        hitRect.OnShowAllowedHoverRectByVerticalLineEvent -= new System.EventHandler(nw.OnShowAllowedHoverRectByVerticalLineHandler);
                                    }
                                }

                                break;

                            case (OBJECT_TYPE.OBJ_BLOCK_STANDARD_FUNCTION):
                            case (OBJECT_TYPE.OBJ_CONTROL_FLOW_RETURN):
                            case (OBJECT_TYPE.OBJ_CONTROL_FLOW_IF):

                                if (hitRect.ObjHitSelectEventCount > 0)
                                {
                                    hitRect.OnObjHitSelectEvent -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                }

                                break;

                            case OBJECT_TYPE.OBJ_VERTICAL_LINE:
                                {
                                    if (objHitRect.HitType == HIT_TYPE.HIT_TOP_IN || objHitRect.HitType == HIT_TYPE.HIT_BOTTOM_OUT)
                                    {
                                        hitRect.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                        hitRect.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                    }
                                    else if (objHitRect.HitType == HIT_TYPE.HIT_LEFT_V_EXPAND || objHitRect.HitType == HIT_TYPE.HIT_RIGHT_V_SHRINK)
                                    {
                                        if (hitRect.ObjHitSelectEventCount > 0)
                                        {
                                            // The handler must be the vertical-line method used in
                                            // binding. A delegate for any other method would not
                                            // compare equal, and the bound handler would stay
                                            // attached.
                                            hitRect.OnObjHitSelectEvent -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitVerticalLineHandler);
                                        }

                                        hitRect.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                        hitRect.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);

                                        if (hitRect.IsDragDropLibraryDataEventCount > 0)
                                        {
                                            hitRect.OnIsDragDropLibraryDataEvent -= new IsDragDropLibraryDataHandler(nw.OnIsDragDropLibraryDataHandler);
                                        }

                                        if (hitRect.HitOnArrowEventCount > 0)
                                        {
                                            hitRect.OnHitOnArrowEvent -= new HitOnArrowHandler(nw.OnHitOnArrowHandler);
                                        }

                                        if (hitRect.IsAllowHitOnRectArrowEventCount > 0)
                                        {
                                            hitRect.OnIsAllowHitOnRectArrowEvent -= new IsAllowHitOnArrowHandler(nw.OnIsAllowHitOnRectArrowHandler);
                                        }

                                        hitRect.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjArrowHitDropHandler);
                                    }
                                }

                                break;
                        }

                        // Dispose runs after all the removals. Every hit rectangle that reaches
                        // this case is disposed, whatever its parent type.
                        hitRect.Dispose();
                    }
                    break;
                // The same GetDirection test as in binding decides which removals run. The arrow
                // is disposed in every case.
                case OBJECT_TYPE.OBJ_HIT_DIRECTION:
                    {
                        ShapeHitDirection direction = shapeItem as ShapeHitDirection;
                        INSERT_DIRECTION dir = Utilities.GetDirection((direction.RenderingObj as ObjHitDirection).HitType, true);
                        if (dir == INSERT_DIRECTION.IDIR_UP || dir == INSERT_DIRECTION.IDIR_DOWN || dir == INSERT_DIRECTION.IDIR_LEFT || dir == INSERT_DIRECTION.IDIR_RIGHT)
                        {
                            direction.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjArrowHitDropHandler);

                            if (direction.IsDragDropLibraryDataEventCount > 0)
                            {
                                direction.OnIsDragDropLibraryDataEvent -= new IsDragDropLibraryDataHandler(nw.OnIsDragDropLibraryDataHandler);
                            }

                            if (direction.HitOnArrowEventCount > 0)
                            {
                                direction.OnHitOnArrowEvent -= new HitOnArrowHandler(nw.OnHitOnArrowHandler);
                            }

                            if (direction.IsAllowHitOnDirectionArrowEventCount > 0)
                            {
                                direction.OnIsAllowHitOnDirectionArrowEvent -= new IsAllowHitOnArrowHandler(nw.OnIsAllowHitOnDirectionArrowHandler);
                            }
                        }

                        direction.Dispose();
                    }
                    break;
                // As in binding, the symbol becomes edtRecord first. The sync removal below, and
                // later pin, list and comment unbinds, then act on this symbol.
                case (OBJECT_TYPE.OBJ_POINTER_SYMBOL):
                case (OBJECT_TYPE.OBJ_VALUE_SYMBOL):
                case (OBJECT_TYPE.OBJ_ADDRESS_SYMBOL):
                case (OBJECT_TYPE.OBJ_FORMAT_SYMBOL):
                case (OBJECT_TYPE.OBJ_LOCAL_CONSTANT_SYMBOL):
                    {
                        this.edtRecord = shapeItem as ShapeSymbolBase;
                        ShapeSymbolBase symbolBase = shapeItem as ShapeSymbolBase;
                        symbolBase.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (symbolBase.GetColorsEventCount > 0)
                        {
                            symbolBase.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }

                        // Mirrors binding: while isBlockReadOnly is true, only the tooltip and
                        // colour handlers are removed.
                        if (this.isBlockReadOnly) break;
                        symbolBase.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        symbolBase.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        symbolBase.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);

                        if (symbolBase.GetSymbolModeEventCount > 0)
                        {
                            symbolBase.OnGetSymbolModeEvent -= new GetSymbolModeHandler(nw.OnGetSymbolModeHandler);
                        }

                        if (symbolBase.TryGetVarInGlobalEventCount > 0)
                        {
                            symbolBase.OnTryGetVarInGlobalEvent -= new TryGetVarInGlobalHandler(nw.OnTryGetVarInGlobalHandler);
                        }

                        if (symbolBase.TryGetVarInLocalEventCount > 0)
                        {
                            symbolBase.OnTryGetVarInLocalEvent -= new TryGetVarInLocalHandler(nw.OnTryGetVarInLocalHandler);
                        }

                        if (symbolBase.TryGetVarInstanceInLocalAndGlobalByAddressEventCount > 0)
                        {
                            symbolBase.OnTryGetVarInstanceInLocalAndGlobalByAddressEvent -= new TryGetVarInstanceInLocalAndGlobalByAddressHandler(nw.OnTryGetVarInstanceInLocalAndGlobalByAddressHandler);
                        }

                        if (symbolBase.TryGetVarInLocalAndGlobalByAddressEventCount > 0)
                        {
                            symbolBase.OnTryGetVarInLocalAndGlobalByAddressEvent -= new TryGetVarInLocalAndGlobalByAddressHandler(nw.OnTryGetVarInLocalAndGlobalByAddressHandler);
                        }

                        if (symbolBase.TryGetVarInLocalAndGlobalEventCount > 0)
                        {
                            symbolBase.OnTryGetVarInLocalAndGlobalEvent -= new TryGetVarInLocalAndGlobalHandler(nw.OnTryGetVarInLocalAndGlobalHandler);
                        }

                        if (symbolBase.TryGetDutEventCount > 0)
                        {
                            symbolBase.OnTryGetDutEvent -= new TryGetDutHandler(nw.TryGetDutHandler);
                        }

                        if (shapeItem.ObjectType == OBJECT_TYPE.OBJ_ADDRESS_SYMBOL ||
                            shapeItem.ObjectType == OBJECT_TYPE.OBJ_FORMAT_SYMBOL ||
                            shapeItem.ObjectType == OBJECT_TYPE.OBJ_LOCAL_CONSTANT_SYMBOL)
                        {
                            // Removal needs an online shape, a symbol and a nonzero sync count. No
                            // ID comparison is made; if the two were never linked, removing the
                            // handler leaves the event unchanged.
                            if (this.onlineInfoRecord == null || this.edtRecord == null || this.edtRecord.SyncSymbolAndAddressEventCount == 0) break;

                            this.edtRecord.OnSyncSymbolAndAddressEvent -= new SyncSymbolAndAddressHandler(this.onlineInfoRecord.OnSyncSymbolAndAddressHandler);
                        }
                        else if (shapeItem.ObjectType == OBJECT_TYPE.OBJ_POINTER_SYMBOL || shapeItem.ObjectType == OBJECT_TYPE.OBJ_VALUE_SYMBOL)
                        {
                            if (symbolBase.GetNumberOfDecimalPlaceEventCount > 0)
                            {
                                symbolBase.OnGetNumberOfDecimalPlaceEvent -= new GetNumberOfDecimalPlace(nw.OnGetNumberOfDecimalPlaceHandler);
                            }
                        }
                    }
                    break;
                case (OBJECT_TYPE.OBJ_PROPERTY_EDITOR):
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;
                        shape.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (shape.GetColorsEventCount > 0)
                        {
                            shape.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }
                    }
                    break;
                case (OBJECT_TYPE.OBJ_ACTIONSTEP_EDITOR):
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;
                        shape.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (shape.GetColorsEventCount > 0)
                        {
                            shape.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }
                    }
                    break;
                case (OBJECT_TYPE.OBJ_TAG_EDITOR):
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;
                        shape.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        shape.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);
                        shape.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (shape.TryGetVarInGlobalEventCount > 0)
                        {
                            shape.OnTryGetVarInGlobalEvent -= new TryGetVarInGlobalHandler(nw.OnTryGetVarInGlobalHandler);
                        }

                        if (shape.TryGetVarInLocalEventCount > 0)
                        {
                            shape.OnTryGetVarInLocalEvent -= new TryGetVarInLocalHandler(nw.OnTryGetVarInLocalHandler);
                        }

                        if (shape.GetColorsEventCount > 0)
                        {
                            shape.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }
                    }
                    break;
                // Removes the online list's callbacks. IsForceHidden and ProjectEventObject on the
                // value object are left as binding set them.
                case (OBJECT_TYPE.OBJ_INSTANCE_LIST):
                    {
                        ShapeOnlineObjBase onlineObj = shapeItem as ShapeOnlineObjBase;

                        if (onlineObj.IsDeviceDisplayOctCount > 0)
                        {
                            onlineObj.OnIsDeviceDisplayOctEvent -= new IsDeviceDisplayOctHandler(nw.OnIsDeviceDisplayOctHandler);
                        }

                        if (onlineObj.IsOnlineEventCount > 0)
                        {
                            onlineObj.OnIsOnlineEvent -= new IsOnlineHandler(nw.OnIsOnlineHandler);
                        }

                        if (onlineObj.IsEnabledNetworkEventCount > 0)
                        {
                            onlineObj.OnIsEnabledNetworkEvent -= new IsOnlineHandler(nw.OnIsEnabledHandler);
                        }

                        if (onlineObj.TryGetDefaultDisplayFormatEventCount > 0)
                        {
                            onlineObj.OnTryGetDefaultDisplayFormatEvent -= new TryGetDefaultDisplayFormatHandler(nw.OnTryGetDefaultDisplayFormatHandler);
                        }

                        if (onlineObj.TryGetDisplayStringEventCount > 0)
                        {
                            onlineObj.OnTryGetDisplayStringEvent -= new TryGetDisplayString(nw.OnTryGetDisplayStringHandler);
                        }

                        if (onlineObj.GetNumberOfDecimalPlaceEventCount > 0)
                        {
                            onlineObj.OnGetNumberOfDecimalPlaceEvent -= new GetNumberOfDecimalPlace(nw.OnGetNumberOfDecimalPlaceHandler);
                        }

                        if (onlineObj.TryGetVarInLocalAndGlobalCount > 0)
                        {
                            onlineObj.OnTryGetVarInLocalAndGlobalEvent -= new TryGetVarInLocalAndGlobalHandler(nw.OnTryGetVarInLocalAndGlobalHandler);
                        }

                        if (onlineObj.GetEnumDefinedEventCount > 0)
                        {
                            onlineObj.OnGetEnumDefinedEvent -= new GetEnumDefinedHandler(nw.OnGetEnumDefinedHandler);
                        }

                        if (onlineObj.GetEnumValueEventCount > 0)
                        {
                            onlineObj.OnGetEnumValueEvent -= new GetEnumValueHandler(nw.OnGetEnumValueHandler);
                        }

                        if (onlineObj.IsEnumDefinedEventCount > 0)
                        {
                            onlineObj.OnIsEnumDefinedEvent -= new IsEnumDefinedHandler(nw.OnIsEnumDefinedHandler);
                        }

                        // These two are removed unconditionally, although binding added them only
                        // under the enum-defined guard.
                        onlineObj.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnOnlineFoldingOutValueHandler);
                        onlineObj.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitOnlineActionHandler);

                        if (onlineObj.GetColorsEventCount > 0)
                        {
                            onlineObj.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }
                        // The list is recorded as the online shape, so address symbols unbound
                        // later remove their link to it.
                        this.onlineInfoRecord = shapeItem as ShapeOnlineObjBase;

                        ShapeOnlineObjBase onlineObjBase = shapeItem as ShapeOnlineObjBase;
                        if (onlineObjBase.TryGetVarAddressInLocalAndGlobalScopeEventCount > 0)
                        {
                            onlineObjBase.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= new TryGetVarAddressInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressInLocalAndGlobalScopeHandler);
                        }

                        if (onlineObjBase.TryGetVarAddressTypeInLocalAndGlobalScopeEventCount > 0)
                        {
                            onlineObjBase.OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent -= new TryGetVarAddressTypeInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler);
                        }

                        onlineObjBase.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                        if (onlineObjBase.IsValidUserKeyinVarAddressEventCount > 0)
                        {
                            onlineObjBase.OnIsValidUserKeyinVarAddressEvent -= new IsValidUserKeyinVarAddressHandler(nw.OnIsValidUserKeyinVarAddressHandler);
                        }

                        if (onlineObjBase.IsMonitorableAddressEventCount > 0)
                        {
                            onlineObjBase.OnIsMonitorableAddressEvent -= new IsMonitorableAddressHandler(nw.OnIsMonitorableAddressHandler);
                        }


                        // The sync link is removed only when a symbol is recorded and its sync
                        // count is above 0.
                        if (this.edtRecord == null || this.edtRecord.SyncSymbolAndAddressEventCount == 0) break;

                        this.edtRecord.OnSyncSymbolAndAddressEvent -= new SyncSymbolAndAddressHandler(onlineObj.OnSyncSymbolAndAddressHandler);

                    }
                    break;
                // Mirrors the pin case of binding: pins of read-only blocks are skipped. There is
                // no null test on the cast, so the item must be a ShapeAddressInfo.
                case (OBJECT_TYPE.OBJ_INPUTPIN_ADDRESS):
                    {
                        if (this.isBlockReadOnly) break;
                        ShapeAddressInfo addressInfo = shapeItem as ShapeAddressInfo;
                        addressInfo.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        addressInfo.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        addressInfo.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);

                        if (addressInfo.IsFunctionBlockEventCount > 0)
                        {
                            addressInfo.OnIsFunctionBlockEvent -= new IsFunctionBlockHandler(nw.OnIsFunctionBlockHandler);
                        }

                        if (addressInfo.IsTransitionEventCount > 0)
                        {
                            addressInfo.OnIsTransitionEvent -= new IsTransitionHandler(nw.OnIsTransitionHandler);
                        }

                        if (addressInfo.TryGetVarAddressInLocalAndGlobalScopeEventCount > 0)
                        {
                            addressInfo.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= new TryGetVarAddressInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressInLocalAndGlobalScopeHandler);
                        }

                        addressInfo.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                        if (addressInfo.IsValidUserKeyinVarAddressEventCount > 0)
                        {
                            addressInfo.OnIsValidUserKeyinVarAddressEvent -= new IsValidUserKeyinVarAddressHandler(nw.OnIsValidUserKeyinVarAddressHandler);
                        }

                        if (addressInfo.GetSymbolModeEventCount > 0)
                        {
                            addressInfo.OnGetSymbolModeEvent -= new GetSymbolModeHandler(nw.OnGetSymbolModeHandler);
                        }

                        if (addressInfo.TryGetVarInGlobalEventCount > 0)
                        {
                            addressInfo.OnTryGetVarInGlobalEvent -= new TryGetVarInGlobalHandler(nw.OnTryGetVarInGlobalHandler);
                        }

                        if (addressInfo.TryGetVarInLocalEventCount > 0)
                        {
                            addressInfo.OnTryGetVarInLocalEvent -= new TryGetVarInLocalHandler(nw.OnTryGetVarInLocalHandler);
                        }

                        // Unlinks the pin from the current symbol while that symbol still reports
                        // sync subscribers.
                        if (this.edtRecord != null && this.edtRecord.SyncSymbolAndAddressEventCount > 0)
                        {
                            this.edtRecord.OnSyncSymbolAndAddressEvent -= new SyncSymbolAndAddressHandler(addressInfo.OnSyncSymbolAndAddressHandler);
                        }

                        if (addressInfo.GetColorsEventCount > 0)
                        {
                            addressInfo.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                        }
                    }
                    break;
                case OBJECT_TYPE.OBJ_BLOCK_VALUE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_POINTER:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_REFERENCE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_POINTERVALUE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_REFERENCEVALUE:
                case OBJECT_TYPE.OBJ_BLOCK_SYMBOL:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS:
                case OBJECT_TYPE.OBJ_BLOCK_FORMAT:
                case OBJECT_TYPE.OBJ_BLOCK_LOCAL_CONST:
                case OBJECT_TYPE.OBJ_GROUP_BLOCK:
                case OBJECT_TYPE.OBJ_WATCH_OPERAND:
                case OBJECT_TYPE.OBJ_TOGGLE_BOX:
                case OBJECT_TYPE.OBJ_ADDRESS_COMMENT:
                case OBJECT_TYPE.OBJ_INSTANCE_COMMENT:
                case OBJECT_TYPE.OBJ_IMAGE_SURROGATE:
                    break;

                // Mirrors binding: only comments of editable blocks are processed, and the shape
                // is recorded in cmntRecord before its handlers are removed.
                case OBJECT_TYPE.OBJ_SYMBOL_ADDRESS_COMMENT:
                    {
                        if (!this.isBlockReadOnly)
                        {
                            this.cmntRecord = shapeItem as ShapeSymbolAddressComment;

                            ShapeSymbolAddressComment block = shapeItem as ShapeSymbolAddressComment;
                            block.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitDescriptionHandler);

                            if (block.IsFunctionBlockEventCount > 0)
                            {
                                block.OnIsFunctionBlockEvent -= new IsFunctionBlockHandler(nw.OnIsFunctionBlockHandler);
                            }

                            if (block.IsTransitionEventCount > 0)
                            {
                                block.OnIsTransitionEvent -= new IsTransitionHandler(nw.OnIsTransitionHandler);
                            }

                            if (block.GetSymbolModeEventCount > 0)
                            {
                                block.OnGetSymbolModeEvent -= new GetSymbolModeHandler(nw.OnGetSymbolModeHandler);
                            }

                            if (block.TryGetVarAddressInLocalAndGlobalScopeEventCount > 0)
                            {
                                block.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= new TryGetVarAddressInLocalAndGlobalScopeHandler(nw.OnTryGetVarAddressInLocalAndGlobalScopeHandler);
                            }

                            if (block.IsShowRegisterCommentCount > 0)
                            {
                                block.OnIsShowRegisterCommentEvent -= new IsShowRegisterCommentHandler(nw.OnIsShowRegisterCommentHandler);
                            }

                            if (block.IsCommentAvailableCount > 0)
                            {
                                block.OnIsCommentAvailableEvent -= new IsCommentAvailableHandler(nw.OnIsCommentAvailableHandler);
                            }

                            if (block.TryGetCommentByAddressEventCount > 0)
                            {
                                block.OnTryGetCommentByAddressEvent -= new TryGetCommentByAddressHandler(nw.OnTryGetCommentByAddressHandler);
                            }

                            if (block.TryGetVarInLocalAndGlobalEventCount > 0)
                            {
                                block.OnTryGetVarInLocalAndGlobalEvent -= new TryGetVarInLocalAndGlobalHandler(nw.OnTryGetVarInLocalAndGlobalHandler);
                            }

                            if (block.TryGetVarInGlobalEventCount > 0)
                            {
                                block.OnTryGetVarInGlobalEvent -= new TryGetVarInGlobalHandler(nw.OnTryGetVarInGlobalHandler);
                            }

                            if (block.IsValidUserKeyinVarAddressEventCount > 0)
                            {
                                block.OnIsValidUserKeyinVarAddressEvent -= new IsValidUserKeyinVarAddressHandler(nw.OnIsValidUserKeyinVarAddressHandler);
                            }

                            if (block.GetVariableCommentEventCount > 0)
                            {
                                block.GetVariableCommentEvent -= new GetVariableCommentHandler(nw.GetVariableComment);
                            }

                            block.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                            if (this.cmntRecord != null && this.edtRecord != null && this.edtRecord.SyncSymbolAndAddressEventCount > 0)
                            {
                                this.edtRecord.OnSyncSymbolAndAddressEvent -= new SyncSymbolAndAddressHandler(block.OnSyncSymbolAndAddressHandler);
                            }
                            if (block.GetColorsEventCount > 0)
                            {
                                block.GetColorsEvent -= new GetColorsHandler(nw.GetColorsHandler);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Disposes network-level shapes by type: statement, table view, time chart, diagram and
        /// rich-text shapes as ShapeBase; title and comment as ShapeTextBase; and description and
        /// empty block as ShapeNetworkEditorBase. Only the label also loses a handler before it is
        /// disposed, and no block-level field is touched.
        /// </summary>
        public void DisposeNetworkElement(GraphicProgCanvasData graph, NetworkCanvasData nw, IObject shapeItem)
        {
            OBJECT_TYPE type = shapeItem.ObjectType;

            switch (type)
            {
                // The ?. makes a shape of another class a no-op instead of an exception.
                case OBJECT_TYPE.OBJ_NETWORK_STATEMENT:
                case OBJECT_TYPE.OBJ_NETWORK_TABLEVIEW:
                case OBJECT_TYPE.OBJ_NETWORK_TIMECHART:
                case OBJECT_TYPE.OBJ_NETWORK_DIAGRAM:
                case OBJECT_TYPE.OBJ_NETWORK_RICHTEXTEDITOR:
                    {
                        (shapeItem as ShapeBase)?.Dispose();
                    }
                    break;

                case OBJECT_TYPE.OBJ_NETWORK_TITLE:
                case OBJECT_TYPE.OBJ_NETWORK_COMMENT:
                    {
                        (shapeItem as ShapeTextBase)?.Dispose();
                    }
                    break;

                // The label's tooltip handler is removed before disposal, and nw must be non-null
                // for this. Its background-hit and empty-label handlers are removed only by
                // UnBindingNetworkElement.
                case OBJECT_TYPE.OBJ_NETWORK_LABEL:
                    {
                        ShapeNetworkLabelEditor labelEditor = shapeItem as ShapeNetworkLabelEditor;
                        if (labelEditor != null)
                        {
                            labelEditor.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                            labelEditor?.Dispose();
                        }
                        break;
                    }

                case OBJECT_TYPE.OBJ_NETWORK_DESCRIPTION:
                    {
                        (shapeItem as ShapeNetworkEditorBase)?.Dispose();
                    }
                    break;

                case OBJECT_TYPE.OBJ_FUNCTION_EMPTYBLOCK:
                    {
                        ShapeNetworkEditorBase shapeBase = shapeItem as ShapeNetworkEditorBase;

                        // Shapes of this type that are not ShapeNetworkEditorBase are skipped.
                        if (!(shapeItem is ShapeNetworkEditorBase)) break;

                        shapeBase.Dispose();
                    }

                    break;
            }
        }

        /// <summary>
        /// Disposes block-level shapes and removes a reduced set of handlers: mostly mouse, tooltip
        /// and drop subscriptions plus sync links, but not the guarded lookup callbacks. In most
        /// cases Dispose is called before the removals. The shared fields are updated as in
        /// binding, including the read-only state of standard functions, so children disposed after
        /// their block see that block's state.
        /// </summary>
        public void DisposeBlockElement(GraphicProgCanvasData graph, NetworkCanvasData nw, IObject shapeItem)
        {
            OBJECT_TYPE type = shapeItem.ObjectType;

            switch (type)
            {
                case OBJECT_TYPE.OBJ_BLOCK_STANDARD_FUNCTION:
                case OBJECT_TYPE.OBJ_FUNCTION_STARTUP_BLOCK:
                case OBJECT_TYPE.OBJ_FUNCTION_MASTERON_BLOCK:
                    {
                        this.isBlockReadOnly = false;
                        this.edtRecord = null;
                        this.cmntRecord = null;
                        this.onlineInfoRecord = null;

                        ShapeBase baseItem = shapeItem as ShapeBase;

                        baseItem.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        if (baseItem != null)
                        {
                            baseItem.Dispose();
                        }

                        // Unlike UnBindingBlockElement, this reads IsReadOnly again after the
                        // reset. For a read-only standard function, the symbols disposed next skip
                        // the editing-handler and sync removals, while input pins and
                        // symbol-address comments are skipped entirely, Dispose included.
                        if (baseItem.ObjectType == OBJECT_TYPE.OBJ_BLOCK_STANDARD_FUNCTION)
                        {
                            this.isBlockReadOnly = (baseItem.RenderingObj as IObject).IsReadOnly;
                        }

                        baseItem.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                        baseItem.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);
                    }
                    break;

                // Function blocks and control-flow shapes reset the shared fields; they have no
                // read-only state.
                case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK:
                case OBJECT_TYPE.OBJ_BLOCK_FUNCTIONBLOCK_EN_ENO:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_RETURN:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_IF:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSIF:
                case OBJECT_TYPE.OBJ_CONTROL_FLOW_ELSE:
                    {
                        this.isBlockReadOnly = false;
                        this.edtRecord = null;
                        this.cmntRecord = null;
                        this.onlineInfoRecord = null;

                        ShapeBase baseItem = shapeItem as ShapeBase;

                        if (shapeItem is ShapeBase)
                        {
                            baseItem.Dispose();
                        }

                        baseItem.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        baseItem.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                        baseItem.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);
                    }
                    break;
                // Operators leave the shared fields as they are, and their colour handler is not
                // removed here.
                case OBJECT_TYPE.OBJ_STANDARD_OPERATOR:
                    {
                        ShapeBase baseItem = shapeItem as ShapeBase;

                        if (shapeItem is ShapeBase)
                        {
                            baseItem.Dispose();
                        }

                        baseItem.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectLeftButtonActionHandler);
                        baseItem.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitObjectRightButtonActionHandler);
                    }
                    break;
                case OBJECT_TYPE.OBJ_INLINE_EDITOR:
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;

                        if (shapeItem is ShapeTextBase)
                        {
                            shape.Dispose();
                        }

                        shape.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitInlineEditorHandler);
                    }
                    break;
                // Only rectangles on a vertical line have handlers removed here, after which every
                // hit rectangle is disposed. The selection and guarded callbacks added for other
                // parent types are not removed by this method.
                case OBJECT_TYPE.OBJECT_HIT_RECT:
                    {
                        ShapeHitRect hitRect = shapeItem as ShapeHitRect;
                        ObjHitRect objHitRect = (hitRect.RenderingObj as ObjHitRect);
                        OBJECT_TYPE parentObjType = objHitRect.ParentObjectType;

                        switch (parentObjType)
                        {
                            case OBJECT_TYPE.OBJ_VERTICAL_LINE:
                                {
                                    if (objHitRect.HitType == HIT_TYPE.HIT_TOP_IN || objHitRect.HitType == HIT_TYPE.HIT_BOTTOM_OUT)
                                    {
                                        hitRect.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                        hitRect.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                    }
                                    else if (objHitRect.HitType == HIT_TYPE.HIT_LEFT_V_EXPAND ||
                                             objHitRect.HitType == HIT_TYPE.HIT_RIGHT_V_SHRINK)
                                    {
                                        hitRect.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);
                                        hitRect.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitSelectHandler);

                                        hitRect.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjArrowHitDropHandler);
                                    }
                                }
                                break;
                        }

                        hitRect.Dispose();
                    }
                    break;

                // Drop removal follows the same GetDirection test as binding, and the arrow is
                // disposed regardless of the result.
                case OBJECT_TYPE.OBJ_HIT_DIRECTION:
                    {
                        ShapeHitDirection direction = shapeItem as ShapeHitDirection;
                        INSERT_DIRECTION dir = Utilities.GetDirection((direction.RenderingObj as ObjHitDirection).HitType, true);
                        if (dir == INSERT_DIRECTION.IDIR_UP || dir == INSERT_DIRECTION.IDIR_DOWN || dir == INSERT_DIRECTION.IDIR_LEFT || dir == INSERT_DIRECTION.IDIR_RIGHT)
                        {
                            direction.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjArrowHitDropHandler);
                        }

                        direction.Dispose();
                    }
                    break;
                // Symbols become edtRecord, so pins, lists and comments disposed afterwards remove
                // their sync links from this symbol.
                case OBJECT_TYPE.OBJ_POINTER_SYMBOL:
                case OBJECT_TYPE.OBJ_VALUE_SYMBOL:
                case OBJECT_TYPE.OBJ_ADDRESS_SYMBOL:
                case OBJECT_TYPE.OBJ_FORMAT_SYMBOL:
                case OBJECT_TYPE.OBJ_LOCAL_CONSTANT_SYMBOL:
                    {
                        this.edtRecord = shapeItem as ShapeSymbolBase;
                        ShapeSymbolBase symbolBase = shapeItem as ShapeSymbolBase;

                        if (symbolBase != null)
                        {
                            symbolBase.Dispose();
                        }

                        symbolBase.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        // Symbols of read-only blocks stop after Dispose and the tooltip removal.
                        if (this.isBlockReadOnly) break;

                        symbolBase.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        symbolBase.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        symbolBase.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);

                        if (shapeItem.ObjectType == OBJECT_TYPE.OBJ_ADDRESS_SYMBOL ||
                            shapeItem.ObjectType == OBJECT_TYPE.OBJ_FORMAT_SYMBOL ||
                            shapeItem.ObjectType == OBJECT_TYPE.OBJ_LOCAL_CONSTANT_SYMBOL)
                        {
                            // Unlinks the symbol from the recorded online shape when both exist
                            // and the symbol still reports sync subscribers. Pointer and value
                            // symbols have no such step here.
                            if (this.onlineInfoRecord == null || this.edtRecord == null || this.edtRecord.SyncSymbolAndAddressEventCount == 0) break;

                            this.edtRecord.OnSyncSymbolAndAddressEvent -= new SyncSymbolAndAddressHandler(this.onlineInfoRecord.OnSyncSymbolAndAddressHandler);
                        }
                    }
                    break;
                // Property and action-step editors lose their any-button and tooltip handlers
                // after Dispose; their colour handler is not removed here.
                case OBJECT_TYPE.OBJ_PROPERTY_EDITOR:
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;

                        if (shapeItem is ShapeTextBase)
                        {
                            shape.Dispose();
                        }

                        shape.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                    }
                    break;
                case OBJECT_TYPE.OBJ_ACTIONSTEP_EDITOR:
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;

                        if (shapeItem is ShapeTextBase)
                        {
                            shape.Dispose();
                        }

                        shape.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                    }
                    break;
                // Tag editors lose their click, drop and tooltip handlers after Dispose; their
                // lookup and colour callbacks are not removed here.
                case OBJECT_TYPE.OBJ_TAG_EDITOR:
                    {
                        ShapeTextBase shape = shapeItem as ShapeTextBase;

                        if (shapeItem is ShapeTextBase)
                        {
                            shape.Dispose();
                        }

                        shape.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        shape.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        shape.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);
                        shape.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                    }
                    break;

                // Online lists are disposed, lose their mouse and tooltip handlers, are recorded
                // as the online shape and are unlinked from the current symbol. Their monitoring
                // and lookup callbacks are left attached.
                case OBJECT_TYPE.OBJ_INSTANCE_LIST:
                    {
                        ShapeOnlineObjBase onlineObj = shapeItem as ShapeOnlineObjBase;
                        if (onlineObj != null)
                        {
                            onlineObj.Dispose();
                        }

                        onlineObj.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnOnlineFoldingOutValueHandler);
                        onlineObj.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitOnlineActionHandler);
                        this.onlineInfoRecord = shapeItem as ShapeOnlineObjBase;

                        (shapeItem as ShapeOnlineObjBase).MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);

                        // If no symbol has been recorded since the last block reset, or that
                        // symbol has no sync subscribers, the list has no link to remove.
                        if (this.edtRecord == null || this.edtRecord.SyncSymbolAndAddressEventCount == 0) break;

                        this.edtRecord.OnSyncSymbolAndAddressEvent -= new SyncSymbolAndAddressHandler(onlineObj.OnSyncSymbolAndAddressHandler);
                    }
                    break;

                // Pins of read-only blocks are left undisposed; other pins are disposed and lose
                // their editor, tooltip and drop handlers and their link to the current symbol.
                case OBJECT_TYPE.OBJ_INPUTPIN_ADDRESS:
                    {
                        if (this.isBlockReadOnly) break;
                        ShapeAddressInfo addressInfo = shapeItem as ShapeAddressInfo;
                        if (addressInfo != null)
                        {
                            addressInfo.Dispose();
                        }

                        addressInfo.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitEditorHandler);
                        addressInfo.PreviewMouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnHitEditorRightButtonActionHandler);
                        addressInfo.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                        addressInfo.PreviewDrop -= new System.Windows.DragEventHandler(nw.OnObjEditorHitDropHandler);

                        if (this.edtRecord != null && this.edtRecord.SyncSymbolAndAddressEventCount > 0)
                        {
                            this.edtRecord.OnSyncSymbolAndAddressEvent -= new SyncSymbolAndAddressHandler(addressInfo.OnSyncSymbolAndAddressHandler);
                        }
                    }
                    break;
                // No-op types, as in the other two block methods.
                case OBJECT_TYPE.OBJ_BLOCK_VALUE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_POINTER:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_REFERENCE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_POINTERVALUE:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS_REFERENCEVALUE:
                case OBJECT_TYPE.OBJ_BLOCK_SYMBOL:
                case OBJECT_TYPE.OBJ_BLOCK_ADDRESS:
                case OBJECT_TYPE.OBJ_BLOCK_FORMAT:
                case OBJECT_TYPE.OBJ_BLOCK_LOCAL_CONST:
                case OBJECT_TYPE.OBJ_GROUP_BLOCK:
                case OBJECT_TYPE.OBJ_WATCH_OPERAND:
                case OBJECT_TYPE.OBJ_TOGGLE_BOX:
                case OBJECT_TYPE.OBJ_ADDRESS_COMMENT:
                case OBJECT_TYPE.OBJ_INSTANCE_COMMENT:
                case OBJECT_TYPE.OBJ_IMAGE_SURROGATE:
                    break;

                // Only comments of editable blocks are recorded, disposed and unlinked here; their
                // lookup and colour callbacks are not removed by this method.
                case OBJECT_TYPE.OBJ_SYMBOL_ADDRESS_COMMENT:
                    {
                        if (!this.isBlockReadOnly)
                        {
                            this.cmntRecord = shapeItem as ShapeSymbolAddressComment;
                            ShapeSymbolAddressComment block = shapeItem as ShapeSymbolAddressComment;
                            if (block != null)
                            {
                                block.Dispose();
                            }

                            block.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(nw.OnObjHitDescriptionHandler);

                            block.MouseMove -= new System.Windows.Input.MouseEventHandler(nw.OnPopupCommentTooltip);
                            if (this.cmntRecord != null && this.edtRecord != null && this.edtRecord.SyncSymbolAndAddressEventCount > 0)
                            {
                                this.edtRecord.OnSyncSymbolAndAddressEvent -= new SyncSymbolAndAddressHandler(block.OnSyncSymbolAndAddressHandler);
                            }
                        }
                        break;
                    }
            }
        }
    }
}
