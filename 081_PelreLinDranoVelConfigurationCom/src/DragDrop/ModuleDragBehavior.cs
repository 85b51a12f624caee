/*
 * Attached to a module or rack element, this behavior starts a drag when the left button is
 * pressed on the element and the pointer then leaves it. The press and release handlers keep a
 * flag that the leave handler reads to begin the drag. During drag-over it decides whether a
 * toolbox item may land on the module or dummy slot under the pointer. It starts from no effect
 * and grants Move only for the combinations of rack type, dummy type and product function that its
 * branches allow.
 */
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Product.DescriptionFile;
using DevExpress.Xpf.Diagram;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using ProductLatest = PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;

namespace PelreLin.DranoVel.Configuration.CommonModel.DragDrop
{
    public class ModuleDragBehavior : Behavior<FrameworkElement>
    {

        private Type dataType;
        /// <summary>
        /// Set on left button down and cleared on button up or after the pointer leaves. A drag
        /// begins only if the pointer leaves while the flag is still set.
        /// </summary>
        private bool isMouseClicked;
        /// <summary>
        /// Part number accepted on a CANopen remote rack in addition to DI and DO modules.
        /// </summary>
        private string MODULE_NAME_AS04SIL_A = "AS04SIL-A";
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;

            AssociatedObject.DragOver += AssociatedObject_DragOver;
            // DragEnter and DragLeave use the same handler as DragOver, so the effect is
            // recomputed on each of these events.
            AssociatedObject.DragEnter += AssociatedObject_DragOver;
            AssociatedObject.DragLeave += AssociatedObject_DragOver;
        }


        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseClicked = true;
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMouseClicked = false;
        }

        private void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMouseClicked)
            {
                // The data is stored under the format given by the IDragable's DataType, so a drop
                // target must ask for that format to find it.
                if (AssociatedObject.DataContext is IDragable targetObject)
                {
                    DataObject dataObject = new DataObject();
                    dataObject.SetData(targetObject.DataType, AssociatedObject.DataContext);
                    // DoDragDrop runs the drag loop and returns only when the drag ends, after
                    // which the flag is cleared.
                    System.Windows.DragDrop.DoDragDrop(AssociatedObject, dataObject, DragDropEffects.Move);
                }
            }
            isMouseClicked = false;
        }

        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {


            // None is the default, and each branch below must grant Move explicitly.
            e.Effects = DragDropEffects.None;
            if (e.Data.GetDataPresent("ToolBoxItem"))
            {
                // The DataContext must be an IVirtualRack for the checks below to run. Drops are
                // only considered while the rack's main device is not online.
                IVirtualRack curVirRack = AssociatedObject.DataContext as IDropable as IVirtualRack;
                if (curVirRack.MainDeviceModule != null
                && !curVirRack.MainDeviceModule.IsOnline)
                {
                    ControllerModule curControllerModule = null;
                    // The element under the pointer, an image or a text block, carries the target
                    // ControllerModule as its DataContext. Any other source ends the handler with
                    // no effect.
                    if (e.OriginalSource is DiagramImage)
                    {
                        curControllerModule = (e.OriginalSource as DiagramImage).DataContext as ControllerModule;
                    }
                    else if (e.OriginalSource is TextBlock)
                    {
                        curControllerModule = (e.OriginalSource as TextBlock).DataContext as ControllerModule;
                    }
                    else
                    {
                        return;
                    }

                    // A target whose Transparency is 0 refuses every drop, leaving the effect
                    // None.
                    if (curControllerModule != null && curControllerModule.Transparency == 0)
                    {
                        return;
                    }

                    if (curControllerModule is not null)
                    {
                        e.Effects = DragDropEffects.None;
                        // The toolbox payload is read as a ProdListToolBoxItem. Its ProdFuncName
                        // is compared with the text form of HWProductFunction members.
                        ProdListToolBoxItem prodListItem = e.Data.GetData("ToolBoxItem") as ToolBoxItem as ProdListToolBoxItem;

                        // A function card may only land on the slot1 or slot2 image of a module on
                        // the main rack. The module must also support extension cards, and that
                        // slot's support list must contain the card's display name.
                        if (prodListItem.ProdFuncName == ProductLatest.HWProductFunction.FUNCTION_CARD.ToString())
                        {
                            if (curVirRack.RackType == EnumRackType.VIRTUAL_MAIN &&
                                e.OriginalSource is DiagramImage)
                            {
                                int slot = 0;
                                bool isTarget = false;
                                switch ((e.OriginalSource as DiagramImage).Name)
                                {
                                    case "slot1":
                                        slot = (int)SlotPortEnum.Slot_One;
                                        isTarget = true;
                                        break;
                                    case "slot2":
                                        slot = (int)SlotPortEnum.Slot_Two;
                                        isTarget = true;
                                        break;
                                    default:
                                        break;
                                }
                                if (isTarget && curControllerModule.IsSupportExtenCard && curControllerModule.FunctionCardManager != null && curControllerModule.FunctionCardManager.GetFCInfoBySlot(slot).IsFCPartNumberInSupportList(prodListItem.DisplayName))
                                {
                                    e.Effects = DragDropEffects.Move;
                                }
                            }
                        }
                        else if (curVirRack.RackType == EnumRackType.VIRTUAL_MAIN)
                        {
                            // On the main rack, an inner dummy accepts a CPU and the handler
                            // returns at once.
                            if (curControllerModule.DummyType == ProductLatest.DUMMY_MODULE_TYPE.DUMMY_INNER)
                            {
                                if (prodListItem.ProdFuncName == ProductLatest.HWProductFunction.CPU.ToString())
                                {
                                    e.Effects = DragDropEffects.Move;
                                    return;
                                }

                            }
                            // A right dummy accepts DI, DO, DXA, AI, AO or AXA items whose setup
                            // position is Right. For example, an AO item marked Left is refused.
                            if (curControllerModule.DummyType == ProductLatest.DUMMY_MODULE_TYPE.DUMMY_RIGHT)
                            {
                                if (prodListItem.ProdFuncName == ProductLatest.HWProductFunction.DI.ToString()
                                    || prodListItem.ProdFuncName == ProductLatest.HWProductFunction.DO.ToString()
                                    || prodListItem.ProdFuncName == ProductLatest.HWProductFunction.DXA.ToString()
                                    || prodListItem.ProdFuncName == ProductLatest.HWProductFunction.AI.ToString()
                                    || prodListItem.ProdFuncName == ProductLatest.HWProductFunction.AO.ToString()
                                    || prodListItem.ProdFuncName == ProductLatest.HWProductFunction.AXA.ToString()
                                    )
                                {
                                    if (prodListItem.SetupPosition == SetupPosition.Right)
                                    {
                                        e.Effects = DragDropEffects.Move;
                                    }
                                }


                            }
                            else if (curControllerModule.DummyType == ProductLatest.DUMMY_MODULE_TYPE.DUMMY_LEFT)
                            {
                                // A left dummy accepts only DI, AI or DXA items whose setup
                                // position is Left.
                                if (prodListItem.ProdFuncName == ProductLatest.HWProductFunction.DI.ToString()
                                    || prodListItem.ProdFuncName == ProductLatest.HWProductFunction.AI.ToString()
                                    || prodListItem.ProdFuncName == ProductLatest.HWProductFunction.DXA.ToString())
                                {
                                    if (prodListItem.SetupPosition == SetupPosition.Left)
                                    {
                                        e.Effects = DragDropEffects.Move;
                                    }
                                }
                            }
                        }
                        else if (curVirRack.RackType == EnumRackType.VIRTUAL_REMOTE
                            && curControllerModule.DummyType == ProductLatest.DUMMY_MODULE_TYPE.DUMMY_RIGHT)
                        {
                            // On a remote rack, only a right dummy accepts drops. It takes DI or
                            // DO items, or the AS04SIL-A part when the rack's fieldbus is CANopen.
                            if (prodListItem.ProdFuncName == ProductLatest.HWProductFunction.DI.ToString()
                                || prodListItem.ProdFuncName == ProductLatest.HWProductFunction.DO.ToString()
                                || (curVirRack.FieldBusType == ProductLatest.FieldbusType.CANopen
                                    && prodListItem.DisplayName == this.MODULE_NAME_AS04SIL_A))
                            {
                                e.Effects = DragDropEffects.Move;
                            }
                        }
                    }
                }
            }
        }
    }
}
