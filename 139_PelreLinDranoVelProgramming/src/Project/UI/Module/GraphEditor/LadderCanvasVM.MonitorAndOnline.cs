/*
 * Handles the monitoring and online side of the ladder canvas. Visible-area coordinates are
 * divided by the zoom factor before the canvas data is asked which devices to monitor. Incoming
 * monitor values are marshalled onto the UI dispatcher, and default and requested display formats
 * are turned into display strings. Clicks on the active shape are routed by click count and online
 * mode into tracing into function blocks, opening a counter dialog, keying in an instruction or
 * starting a drag. In online modes a click on a boolean online object opens the shared boolean
 * editor. Many handlers only forward to events and do nothing when no subscriber is attached.
 */
using PelreLin.DranoVel.Programming.Model;
using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : System.Windows.Controls.Canvas, IGraphicLangAddressUsages, IDisposable, PelreLin.DranoVel.Programming.GraphicLangModel.IGraphicEventObject, PelreLin.DranoVel.UIFramework.Commands.ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region Addressing methods

        /// <summary>
        /// Stores the decimal place on both the canvas data and the inline ST view, so graphic and
        /// textual parts render values with the same precision.
        /// </summary>
        public void DecimalPlaceChange(int decimalPlace)
        {
            this.GraphicCanvasData.DecimalPlace = decimalPlace;
            (this.InlineSTView as STView).DecimalPlace = decimalPlace;
        }

        /// <summary>
        /// Converts the visible screen rectangle into canvas units by dividing each coordinate by
        /// ZoomValue. At zoom 2, a viewport corner at (400, 300) becomes (200, 150).
        /// </summary>
        public void UpdateMonitorList(double x, double y, double endX, double endY)
        {
            GraphicCanvasData.UpdateVisibleDeviceList(x / ZoomValue, y / ZoomValue, endX / ZoomValue, endY / ZoomValue);
        }

        public void RefreshMonitorList(double x, double y, double endX, double endY)
        {
            // This hands coordinates divided by ZoomValue to RefreshVisibleDeviceList and then calls
            // UpdateMonitorList, which divides by ZoomValue. The two calls therefore see the same
            // canvas units at any zoom.
            GraphicCanvasData.RefreshVisibleDeviceList(x / ZoomValue, y / ZoomValue, endX / ZoomValue, endY / ZoomValue);
            this.UpdateMonitorList(x, y, endX, endY);
        }

        public void SetMonitorValue(IObject obj, string monitorValue)
        {
            // Invoke runs synchronously on the application's UI dispatcher, so a caller on another
            // thread waits until the canvas data has taken the value, and changes to UI-bound
            // objects stay on the dispatcher thread.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
            {
                UpdateAddressValueByObject(obj, monitorValue);
            }));
        }

        /// <summary>
        /// Forwards to OnBooleanStateEditingEvent; the null check makes the call a no-op when
        /// nothing is subscribed. The other forwarding handlers below follow the same pattern.
        /// </summary>
        private void OnBooleanStateEditingHandler(Object sender, bool state)
        {
            if (this.OnBooleanStateEditingEvent != null)
            {
                this.OnBooleanStateEditingEvent(sender, state);
            }
        }

        private void OnBooleanStateChangedHandler(Object sender, bool state)
        {
            if (this.OnBooleanStateChangedEvent != null)
            {
                this.OnBooleanStateChangedEvent(sender, state);
            }
        }

        /// <summary>
        /// Cancelling only hides the sender; no value is passed on to any subscriber.
        /// </summary>
        private void OnCancelBooleanSettingHandler(Object sender)
        {
            (sender as UIElement).Visibility = System.Windows.Visibility.Hidden;
        }

        private void OnValueEditingHandler(Object sender, string value)
        {
            if (this.OnValueEditingEvent != null)
            {
                this.OnValueEditingEvent(sender, value);
            }
        }

        private void OnValueChangedHandler(Object sender, string value)
        {
            if (this.OnValueChangedEvent != null)
            {
                this.OnValueChangedEvent(sender, value);
            }
        }

        private void OnCancelValueSettingHandler(Object sender)
        {
            (sender as UIElement).Visibility = System.Windows.Visibility.Hidden;
        }

        private void UpdateAddressValueByObject(IObject obj, string monitorValue)
        {
            this.GraphicCanvasData.UpdateAddressValueByObject(obj, monitorValue);
        }

        /// <summary>
        /// Returns the subscriber's answer, or false when no handler is attached.
        /// </summary>
        public Boolean OnIsDeviceDisplayOctEventHandler()
        {
            return OnIsDeviceDisplayOctEvent != null ? OnIsDeviceDisplayOctEvent() : false;
        }

        /// <summary>
        /// With no subscriber the canvas counts as offline. In OnActiveShapeClickHandler, that
        /// sends a double-click on an FB name to OnTraceIntoFBHandler instead of the instance path.
        /// </summary>
        public Boolean OnIsOnlineHandler()
        {
            return OnIsOnlineEvent != null ? OnIsOnlineEvent() : false;
        }

        public ONLINE_MODE OnGetOnlineModeHandler()
        {
            return this.OnlineMode;
        }

        private void OnTraceIntoFBInstancebyPathHandler(string FBInstancePrefixPath, string FBname, string FBinstanceName)
        {
            if (this.OnTraceIntoFBInstancebyPathEvent != null)
            {
                this.OnTraceIntoFBInstancebyPathEvent(FBInstancePrefixPath, FBname, FBinstanceName);
            }
        }

        private void OnTraceIntoFBHandler(string FBname)
        {
            if (this.OnTraceIntoFBEvent != null)
            {
                this.OnTraceIntoFBEvent(FBname);
            }
        }
        private void OnTraceIntoFnHandler(string FNname)
        {
            if (this.OnTraceIntoFnEvent != null)
            {
                this.OnTraceIntoFnEvent(FNname);
            }
        }

        /// <summary>
        /// Finds the block under the active shape, first by its network ID and then by its own ID.
        /// The block name and instance text go to the path handler with an empty prefix. Read-only
        /// shapes are ignored.
        /// </summary>
        private void OnTraceIntoFBinstanceHandler(string FBname)
        {
            ObjActiveShape activeShape = this.ActiveShape;
            if(activeShape.IsReadOnly)
            {
                return;
            }

            BlockCanvasData selBlock = (this.GraphicCanvasData?.FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData)?.FindBlockByUUID(activeShape.ID) as BlockCanvasData;
            if(selBlock != null)
            {
                // The instance name comes from the block's instance text.
                ObjBlockInstEditor firstPart = selBlock?.FindBlockPart(OBJECT_TYPE.FBINSTANCE_NAME_INSTANCE, HIT_TYPE.INNER_TEXT) as ObjBlockInstEditor;
                ObjBlock fb = selBlock?.FindBlockShapePart() as ObjBlock;
                OnTraceIntoFBInstancebyPathHandler(string.Empty, fb?.BlockName, firstPart?.Text);
                
            }
        }

        /// <summary>
        /// Only user types whose base type is an enum get a default, DWORD size in general floating
        /// format, and true is returned. Any other type, or a name TryGetDutHandler cannot resolve,
        /// leaves both ref arguments unchanged and returns false.
        /// </summary>
        public Boolean OnTryGetDefaultDisplayFormatHandler(DerivedType dataType, ref DisplayBit displayBit, ref DisplayFormat displayFormat)
        {
            Boolean toReturn = false;

            DataType dut = null;
            this.TryGetDutHandler(dataType.Name, out dut);
            if (dut != null)
            {
                if (dut.BaseType is EnumType)
                {
                    toReturn = true;
                    displayBit = DisplayBit.DWORD;
                    displayFormat = DisplayFormat.GeneralFloating;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// The ref arguments are passed on as out arguments, so the converter must assign them
        /// whatever it returns, and the caller's previous values are replaced.
        /// </summary>
        public Boolean OnTryGetDefaultDisplayFormatHandler(ElementaryType elementaryType, ref DisplayBit displayBit, ref DisplayFormat displayFormat)
        {
            return PelreLin.DranoVel.Communication.MonitorAdaptor.DisplayFormatConverter.TryGetDefaultDisplayFormat(elementaryType, out displayBit, out displayFormat);
        }

        /// <summary>
        /// Works in two stages. While the default format is still LD, a type-based default replaces
        /// it: pointer types get general floating at DWORD, and other elementary and derived types
        /// go to the matching OnTryGetDefaultDisplayFormatHandler overload. Then a requested format
        /// of LD means use the resolved defaults, while any other requested format is used as
        /// given.
        /// </summary>
        public Boolean OnGetDisplayStringHandler(string value, BaseType dataType, ref DisplayFormat defaultDispFormat, ref DisplayBit defaultDispSize, DisplayFormat dispFormat, DisplayBit dispSize, int floatCount, ref string displayString)
        {
            bool toReturn = false;
            int theDispBitSize = (int)PelreLin.DranoVel.Programming.Utility.Conversion.Utilities.GetDisplaySize(dispSize);
            if (defaultDispFormat == DisplayFormat.LD)
            {
                if (dataType != null)
                {
                    if (dataType is DerivedType)
                    {
                        // The overloads take size before format, so defaultDispSize and
                        // defaultDispFormat are passed in that order.
                        this.OnTryGetDefaultDisplayFormatHandler(dataType as DerivedType, ref defaultDispSize, ref defaultDispFormat);
                    }
                    else if (dataType is ElementaryType)
                    {
                        if (dataType.ToString() == PelreLin.DIAStudio.Tag.Type.TypePattern.typePointer.ToString() || dataType.ToString() == TypePattern.typeTPointer.ToString() ||
                            dataType.ToString() == TypePattern.typeCPointer.ToString() || dataType.ToString() == PelreLin.DIAStudio.Tag.Type.TypePattern.typeHCPointer.ToString())
                        {
                            defaultDispFormat = DisplayFormat.GeneralFloating;
                            defaultDispSize = DisplayBit.DWORD;
                        }
                        else
                        {
                            this.OnTryGetDefaultDisplayFormatHandler(dataType as ElementaryType, ref defaultDispSize, ref defaultDispFormat);
                        }
                    }
                }
            }


            if (dispFormat == DisplayFormat.LD)
            {
                // When the default size is still the enum's zero value, the raw value is shown as
                // is and the call reports success.
                if (defaultDispSize == 0)
                {
                    displayString = value;
                    toReturn = true;
                }
                else
                {
                    // Formats with the resolved default format and size; the caller's floatCount
                    // and the isIecDecimalPlace field still apply.
                    toReturn = PelreLin.DranoVel.Programming.Utility.Conversion.Utilities.TryGetDisplayString(value, defaultDispFormat, defaultDispSize, floatCount, ref displayString, this.isIecDecimalPlace);
                }
            }
            else
            {
                // A requested format other than LD overrides the defaults for the string itself,
                // though any defaults resolved above still reach the caller through the ref
                // parameters.
                toReturn = PelreLin.DranoVel.Programming.Utility.Conversion.Utilities.TryGetDisplayString(value, dispFormat, dispSize, floatCount, ref displayString, this.isIecDecimalPlace);
            }
            return toReturn;
        }

        /// <summary>
        /// For an enum-based user type, a non-empty value is parsed as an integer and mapped to its
        /// member name through OnGetEnumDefinedHandler, and on success that name becomes the
        /// display string. Convert.ToInt32 throws on non-numeric text, so the value must be a
        /// decimal integer. Every other case goes to the general formatter.
        /// </summary>
        private bool TryGetDerivedDisplayString(DerivedType dataType, string value, DisplayFormat dispFormat, DisplayBit dispSize, int floatCount, ref string displayString, bool isIecDecimalPlace = false)
        {
            bool toReturn = false;
            DataType dut = null;
            this.TryGetDutHandler(dataType.Name, out dut);
            if (dut != null && value != string.Empty && dut.BaseType is EnumType)
            {
                int theRawValue = Convert.ToInt32(value);
                toReturn = OnGetEnumDefinedHandler(dut.Name, theRawValue, ref value);
                if (toReturn)
                {
                    displayString = value;
                }
            }
            else
            {
                toReturn = PelreLin.DranoVel.Programming.Utility.Conversion.Utilities.TryGetDisplayString(value, dispFormat, dispSize, floatCount, ref displayString, isIecDecimalPlace);
            }

            return toReturn;
        }

        #endregion

        #region Mouse and Keyboard operation of Active Shape.

      

        /// <summary>
        /// Only a double-click on an FB name instance counts as tracing; ClickCount is 2 on the
        /// second press of a double-click.
        /// </summary>
        private bool IsTraceIntoFB(OBJECT_TYPE objType, MouseButtonEventArgs e)
        {
            Boolean toReturn = false;
            if (objType == OBJECT_TYPE.FB_NAME_INSTANCE && e.ClickCount == 2)
            {
                toReturn = true;
            }

            return toReturn;
        }

        /// <summary>
        /// Events from anything but the current active shape are ignored, as are read-only shapes.
        /// If the network is not showing its active shape, the canvas takes focus first. The click
        /// is then dispatched by click count, and in online modes a boolean online object may also
        /// open the boolean editor at the end.
        /// </summary>
        public void OnActiveShapeClickHandler(Object sender, MouseButtonEventArgs e)
        {
            ObjActiveShape activeShape = (sender is ObjActiveShape) ? sender as ObjActiveShape : this.ActiveShape;
            // Comparing with this.ActiveShape drops events from shapes whose ID no longer matches
            // the current selection.
            if ((sender as IObject).ID != this.ActiveShape.ID)
            {
                return;
            }

            if(activeShape.IsReadOnly)
            {
                return;
            }

            if(!(this.GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData).IsShowActiveShape)
            {
                this.FocusCanvasHandler(sender, e);
            }

            if (IsTraceIntoFB(activeShape.ObjectType, e))
            {
                BlockCanvasData selBlock = (this.GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData).FindBlockByUUID(activeShape.ID) as BlockCanvasData;
                // In online ladder or monitor mode, the double-click traces into the specific
                // instance, using the block name and its instance text. Otherwise, including
                // offline and simulation, it opens the FB definition by block name.
                if (this.OnIsOnlineHandler()
                    && (this.OnlineMode == ONLINE_MODE.ONLINE_LADDER || this.OnlineMode == ONLINE_MODE.ONLINE_MONITOR))
                {
                    if (selBlock != null)
                    {
                        ObjBlockInstEditor firstPart = selBlock.FindBlockPart(
                            OBJECT_TYPE.FBINSTANCE_NAME_INSTANCE,
                            HIT_TYPE.INNER_TEXT) as ObjBlockInstEditor;
                        ObjBlock fb = selBlock.FindBlockShapePart() as ObjBlock;
                        OnTraceIntoFBInstancebyPathHandler(string.Empty, fb.BlockName, firstPart?.Text);
                    }
                }
                else
                {
                    ObjBlock fb = selBlock.FindBlockShapePart() as ObjBlock;
                    if(fb != null)
                    {
                        this.OnTraceIntoFBHandler(fb.BlockName);
                    }
                }
            }
            else if (e.ClickCount == 2)
            {
                // Offline or in simulation, a double-click on a shape with this reference name
                // opens the high-speed counter dialog for its input variable editors. Any other
                // double-click keys in an instruction to the right of the active shape.
                if ((this.OnlineMode == ONLINE_MODE.MODE_OFFLINE
                        || this.OnlineMode == ONLINE_MODE.ONLINE_SIM)
                    && activeShape.ReferenceName == "DCNT")
                {
                    List<ObjBlockInVarEditor> parts = ((GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData)
                                .FindBlockByUUID(activeShape.ID) as BlockCanvasData)
                                .BlockParts
                                .OfType<ObjBlockInVarEditor>()
                                .ToList();
                    // The dialog is shown only when exactly two input editors exist; the first and
                    // second are taken in BlockParts order.
                    if (parts.Count == 2)
                    {
                        String rawValue1 = parts[0].Text;
                        String rawValue2 = parts[1].Text;
                        if (ProjectEventObject.ShowHighSpeedCounterDialog(parts[0].Text, parts[1].Text, out rawValue1, out rawValue2))
                        {
                            // The comparison runs before assignment, so the content is flagged as
                            // modified only when either text actually changes. The texts are still
                            // written and redrawn whenever the dialog is accepted.
                            if (parts[0].Text != rawValue1 || parts[1].Text != rawValue2)
                            {
                                this.OnContentModifiedByOperationHandler();
                            }
                            parts[0].Text = rawValue1;
                            parts[1].Text = rawValue2;
                            parts[0].InvalidateVisual();
                            parts[1].InvalidateVisual();
                        }
                        else
                        {
                            // When the dialog is not accepted, one product type gets an
                            // information message about missing input points, and other product
                            // types get no message.
                            if (DeviceInfoObject != null)
                            {
                                if (DeviceInfoObject.ProductType == "AS300N-A")
                                {
                                    String hpcError = UIFrameworkManager.LanguageManager.GetString("HPC_UI_ERROR_NO_INPUT_POINTS");
                                    MessageBoxService.Show(hpcError,
                                        UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"),
                                        MessageBoxImage.Information);
                                }
                            }
                        }

                    }
                }
                else
                {
                    ObjActiveShape objActiveShape = this.ActiveShape;
                    // The hit type is derived from the shape's object type with insertion to the
                    // right, and null is passed as the last argument.
                    OnKeyinInstructionEvent?.Invoke(objActiveShape.ID, PelreLin.DranoVel.Programming.Model.Utilities.GetHitType(objActiveShape.ObjectType, INSERT_DIRECTION.IDIR_RIGHT), null);
                }
            }
            else if (e.ClickCount == 1 && e.Handled == false)
            {
                // raise DraggingObjectEvent
                NetworkCanvasData ntkData = this.GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData;
                // A single unhandled click starts a drag of the block's shape part. The shape's
                // highlight area is then reported as the new active shape, but only for ObjBlock
                // shapes, together with the block name.
                BlockCanvasData blockData = ntkData?.FindBlockByUUID(activeShape.ID) as BlockCanvasData;
                if (blockData != null)
                {
                    IObject ggshape = blockData.FindBlockShapePart();
                    ntkData.DraggingBlockHandler(ggshape, e);

                    Rect ar = (ggshape as IBoundary).HighlightArea;
                    if (ggshape is ObjBlock)
                    {
                        ntkData.EventObject.OnUpdateActiveShapeHandler(ntkData.ID, ggshape.ID, ggshape.ObjectType, ar, (ggshape as ObjBlock).BlockName, false, 0);
                    }
                }
            }

            // Runs after the dispatch above in every online mode, simulation included. If the
            // clicked block's shape part is a boolean online object in an enabled network, its
            // monitor value is compared with the true-state string and the boolean editor opens
            // over the object's bounds.
            if (this.OnlineMode == ONLINE_MODE.ONLINE_LADDER
                || this.OnlineMode == ONLINE_MODE.ONLINE_MONITOR
                || this.OnlineMode == ONLINE_MODE.ONLINE_SIM)
            {
                INetwork ntk = this.GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID);
                ObjOnlineObjBase selectedOnlineObject = (((ntk as NetworkCanvasData).FindBlockByUUID(activeShape.ID) as BlockCanvasData).FindBlockShapePart() as ObjOnlineObjBase);
                if (selectedOnlineObject == null)
                {
                    return;
                }

                if (selectedOnlineObject.OnlineObjectType == OBJECT_TYPE.BOOLEAN_ONLINE)
                {
                    ObjOnlineBoolean boolean = selectedOnlineObject as ObjOnlineBoolean;
                    if ((ntk as NetworkCanvasData)?.Enabled == true)
                    {
                        Boolean state = boolean.MonitorValue == TypePattern.BOOL_STATE_TRUE;
                        OnOnlineFoldingOutBooleanHandler(new Rect(boolean.X, boolean.Y, boolean.Width, boolean.Height), activeShape.NetworkID, boolean.ID, boolean.ObjectType, boolean.SymbolName, boolean.Address, state, boolean.SymbolName);
                    }
                }
            }
        }



        /// <summary>
        /// Resolves the block name of the clicked active shape, after the same sender check the
        /// left-click handler uses.
        /// </summary>
        public void OnShowMessageWhenPouForeverLock(Object sender, MouseButtonEventArgs e)
        {
            ObjActiveShape activeShape = (sender is ObjActiveShape) ? sender as ObjActiveShape : this.ActiveShape;
            if ((sender as IObject).ID != this.ActiveShape.ID)
            {
                return;
            }

            var ntk = this.GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID);
            var blockData = (ntk as NetworkCanvasData).FindBlockByUUID(activeShape.ID);
            var shape = (blockData as BlockCanvasData).FindBlockShapePart();
            var fb = shape as ObjBlock;
            String tagName = fb.BlockName;
        }

        /// <summary>
        /// Right clicks skip the sender and read-only checks of the left-click handler and hand the
        /// block's shape part straight to the network's right-button handler. With no network or
        /// block, nothing happens.
        /// </summary>
        public void OnActiveShapeRightButtonClickHandler(Object sender, MouseButtonEventArgs e)
        {
            ObjActiveShape activeShape = (sender is ObjActiveShape) ? sender as ObjActiveShape : this.ActiveShape;
            if (activeShape != null)
            {
                NetworkCanvasData ntkData = this.GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData;
                BlockCanvasData blockData = ntkData?.FindBlockByUUID(activeShape.ID) as BlockCanvasData;
                if (blockData != null)
                {
                    IObject ggshape = blockData.FindBlockShapePart();
                    ntkData?.OnHitObjectRightButtonActionHandler(ggshape, e);
                }
            }
        }

        #endregion

        #region Event for Mouse operation of Online Shape.

        /// <summary>
        /// Opens or toggles the shared boolean editor for an online object. Nothing happens in
        /// ONLINEEDIT mode, in a function block POU that is not an FB instance, or for an address
        /// OnIsMonitorableAddressHandler rejects. An open value editor is folded in first, so the
        /// two editors are not shown at once.
        /// </summary>
        public void OnOnlineFoldingOutBooleanHandler(Rect area, long networkID, long objID, OBJECT_TYPE type, String tagName, String address, bool state, String referenceName)
        {
            if (this.OnlineMode == ONLINE_MODE.ONLINEEDIT
                || (this.OnGetPOUTypeEvent != null && this.OnGetPOUTypeEvent() == PouType.FUNCTION_BLOCK
                    && this.OnIsFBInstanceEvent != null && !this.OnIsFBInstanceEvent()))
            {
                return;
            }

            if (!this.OnIsMonitorableAddressHandler(address))
                return;

            if (this.ActiveValueEditor.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveValueEditor.FoldingInSetting();
            }
            ObjBooleanSetting editor = this.ActiveBooleanEditor;
            // A second click on the same area toggles the editor. If that hides it the method
            // stops; otherwise it goes on and is positioned again.
            if (Rect.Equals(area, editor.SettingArea))
            {
                editor.Visibility = editor.Visibility == System.Windows.Visibility.Hidden ? Visibility.Visible : Visibility.Hidden;
                if (editor.Visibility == System.Windows.Visibility.Hidden)
                    return;
            }

            // Calculate the location of the editor on the left-bottom side of the object.
            Double editorbaseX = this.GetOnlineBooleanEditorX(type, area.X, area.Width);
            // The top edge sits at three quarters of the object's height, so the editor overlaps
            // the object's lower part. For an object at Y 100 with height 40, it starts at 130.
            Double editorbaseY = area.Y + (area.Height * 3 / 4);

            Double editorWidthDimension = BlockSize.ONLINE_BOOLEAN_EDITOR.Width;
            Double editorHeightDimension = BlockSize.ONLINE_BOOLEAN_EDITOR.Height;

            Rect r = new Rect(editorbaseX, editorbaseY, editorWidthDimension, editorHeightDimension);
            // TryGetActiveEditorLocation may move the proposed rectangle for this network before
            // the editor takes its bounds.
            this.TryGetActiveEditorLocation(networkID, ref r);
            editor.X = r.X;
            editor.Y = r.Y;
            editor.Width = r.Width;
            editor.Height = r.Height;

            // SettingArea keeps the object's own bounds, not the editor's, because the toggle
            // check compares against them on the next click.
            editor.SettingArea.X = area.X;
            editor.SettingArea.Y = area.Y;
            editor.SettingArea.Width = area.Width;
            editor.SettingArea.Height = area.Height;

            editor.NetworkID = networkID;
            editor.ID = objID;
            editor.ObjectType = type;
            editor.TagName = tagName;
            editor.Address = address;
            editor.ReferenceName = referenceName;

            editor.SetStateTitle(state);
            editor.FoldingOutSetting();

            // Subscribers learn that the editor is open and what its initial state is.
            if (this.OnBooleanStateEditingEvent != null)
            {
                this.OnBooleanStateEditingEvent(editor, state);
            }
        }

        /// <summary>
        /// By default the editor starts a third of the object's width to its left: baseX 100 and
        /// width 30 give 90. For bit devices, coils and online booleans at least
        /// BASE_BOOLEAN_EDT_WIDTH wide, X becomes the object's centre minus that base width: baseX
        /// 100, width 60 and a base width of 40 give 100 + 30 - 40 = 90.
        /// </summary>
        private Double GetOnlineBooleanEditorX(OBJECT_TYPE type, Double baseX, Double editorWidth)
        {
            Double editorbaseX = baseX - (editorWidth / 3);
            switch (type)
            {
                case OBJECT_TYPE.ONLINE_BIT_DEVICE:
                case OBJECT_TYPE.ONLINE_COIL:
                case OBJECT_TYPE.ONLINE_BOOLEAN:
                    {
                        if (editorWidth >= BlockSize.BASE_BOOLEAN_EDT_WIDTH)
                        {
                            editorbaseX = baseX + (editorWidth / 2) - BlockSize.BASE_BOOLEAN_EDT_WIDTH;
                        }
                    }
                    break;
                default:
                    break;
            }
            return editorbaseX;
        }
        #endregion
    }
}
