using System;
using System.Collections.Generic;
using Obledex.GraphicEngine.CFC.UIMenuItem.UiItems;

namespace Obledex.GraphicEngine.CFC.UIMenuItem
{
    /// <summary>
    /// The editor's own commands, one item each, and the refresh of their state after an edit.
    /// </summary>
    public class MenuItemController : IDisposable
    {
        private List<TBarSubItemButton> _items = new List<TBarSubItemButton>();
        private List<TBarSubItemButton> _pinItems = new List<TBarSubItemButton>();

        internal MenuItemController(Controller controller)
        {
            Btn_Undo = Add(new Button_Undo(controller));
            Btn_Redo = Add(new Button_Redo(controller));
            Btn_Copy = Add(new Button_Copy(controller));
            Btn_Cut = Add(new Button_Cut(controller));
            Btn_Paste = Add(new Button_Paste(controller));
            Btn_Delete = Add(new Button_Delete(controller));
            Btn_SelectAll = Add(new Button_SelectAll(controller));
            CheckBtn_ShowComment = Add(new CheckButton_ShowSymbolComment(controller));
            Btn_AddInVariable = Add(new Button_AddInVariable(controller));
            Btn_AddOutVariable = Add(new Button_AddOutVariable(controller));
            Btn_AddComment = Add(new Button_AddComment(controller));
            Btn_AddLabel = Add(new Button_AddLabel(controller));
            Btn_AddApiOut = Add(new Button_AddApiOut(controller));
            Btn_AddApiAnd = Add(new Button_AddApiAND(controller));
            Btn_AddApiOr = Add(new Button_AddApiOR(controller));
            Btn_AddOpApi = Add(new Button_AddOpApi(controller));
            Btn_AutoArrange = Add(new Button_AutoArrange(controller));
            Btn_AutoZoom = Add(new Button_ControllerBase(controller));
            Btn_OrderUp = Add(new Button_OrderUp(controller));
            Btn_OrderDown = Add(new Button_OrderDown(controller));
            Btn_OrderFront = Add(new Button_OrderFront(controller));
            Btn_OrderBack = Add(new Button_OrderBack(controller));
            Btn_DataFlow = Add(new Button_DataFlow(controller));
            Btn_Topology = Add(new Button_Topology(controller));
            Btn_BlockActive = Add(new Button_BlockActive(controller));
            Btn_Option = Add(new Button_Option(controller));

            CheckBtn_En = AddPin(new CheckButton_En(controller));
            Btn_AddPin = AddPin(new Button_AddPin(controller));
            Btn_RemovePin = AddPin(new Button_RemovePin(controller));
            CheckBtn_Negate = AddPin(new CheckButton_Negate(controller));
            Btn_RisingFalling = AddPin(new Button_RisingFalling(controller));
            SubMenu_PulseSetting = AddPin(new SubMenuItem_PulseSetting(controller));
            Btn_PulseNormal = AddPin(new Button_PulseNormal(controller));
            Btn_PulseRisingEdge = AddPin(new Button_PulseRisingEdge(controller));
            Btn_PulseFallingEdge = AddPin(new Button_PulseFallingEdge(controller));
            Btn_PulseRisingNonActiveEdge = AddPin(new Button_PulseRisingEdge_NonActive(controller));
            Btn_PulseFallingNonActiveEdge = AddPin(new Button_PulseFallingEdge_NonActive(controller));
            Btn_SetReset = AddPin(new Button_SetReset(controller));
        }

        internal Button_Undo Btn_Undo { get; }
        internal Button_Redo Btn_Redo { get; }
        internal Button_Copy Btn_Copy { get; }
        internal Button_Cut Btn_Cut { get; }
        internal Button_Paste Btn_Paste { get; }
        internal Button_Delete Btn_Delete { get; }
        internal Button_SelectAll Btn_SelectAll { get; }
        public CheckButton_ShowSymbolComment CheckBtn_ShowComment { get; }
        public Button_AddInVariable Btn_AddInVariable { get; }
        public Button_AddOutVariable Btn_AddOutVariable { get; }
        public Button_AddComment Btn_AddComment { get; }
        public Button_AddLabel Btn_AddLabel { get; }
        internal Button_AddApiOut Btn_AddApiOut { get; }
        internal Button_AddApiAND Btn_AddApiAnd { get; }
        internal Button_AddApiOR Btn_AddApiOr { get; }
        public Button_AddOpApi Btn_AddOpApi { get; }
        public Button_AutoArrange Btn_AutoArrange { get; }
        public Button_ControllerBase Btn_AutoZoom { get; }
        internal Button_OrderUp Btn_OrderUp { get; }
        internal Button_OrderDown Btn_OrderDown { get; }
        internal Button_OrderFront Btn_OrderFront { get; }
        internal Button_OrderBack Btn_OrderBack { get; }
        internal Button_DataFlow Btn_DataFlow { get; }
        internal Button_Topology Btn_Topology { get; }
        internal Button_BlockActive Btn_BlockActive { get; }
        public Button_Option Btn_Option { get; }
        public CheckButton_En CheckBtn_En { get; }
        public Button_AddPin Btn_AddPin { get; }
        public Button_RemovePin Btn_RemovePin { get; }
        public CheckButton_Negate CheckBtn_Negate { get; }
        public Button_RisingFalling Btn_RisingFalling { get; }
        public SubMenuItem_PulseSetting SubMenu_PulseSetting { get; }
        public Button_PulseNormal Btn_PulseNormal { get; }
        public Button_PulseRisingEdge Btn_PulseRisingEdge { get; }
        public Button_PulseFallingEdge Btn_PulseFallingEdge { get; }
        public Button_PulseRisingEdge_NonActive Btn_PulseRisingNonActiveEdge { get; }
        public Button_PulseFallingEdge_NonActive Btn_PulseFallingNonActiveEdge { get; }
        public Button_SetReset Btn_SetReset { get; }

        private T Add<T>(T item) where T : TBarSubItemButton
        {
            _items.Add(item);
            return item;
        }

        private T AddPin<T>(T item) where T : TBarSubItemButton
        {
            _pinItems.Add(item);
            return item;
        }

        /// <summary>Refreshes every command after the selection or the chart changed.</summary>
        public void UpdateButtonStatus()
        {
            _items?.ForEach(x => x.UpdateItemStatus());
            UpdateButtonStatus_PinProperty();
        }

        /// <summary>Refreshes the commands that act on the selected pins and blocks.</summary>
        public void UpdateButtonStatus_PinProperty()
        {
            _pinItems?.ForEach(x => x.UpdateItemStatus());
        }

        public void Dispose()
        {
            _items = null;
            _pinItems = null;
        }
    }
}
