/*
 * Makes an element a drop target for toolbox items. On the first drag-enter it takes the accepted
 * data format from the IDropable DataContext, and drag-over grants Move only when that format is
 * present. On drop, it hands the toolbox item and the module under the pointer to the IDropable.
 * For a function card dropped on a slot image, the matching card is first chosen in that slot's
 * selection, and every drag event is marked handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using ProductLatest = PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Configuration.CommonModel.DragDrop
{
    public class ModuleDropBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Cached from the first DragEnter and never reset, so a later DataContext change keeps the
        /// old format. While it is null, drag-over and drop do nothing.
        /// </summary>
        private Type dataType;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.AllowDrop = true;

            AssociatedObject.DragEnter += AssociatedObject_DragEnter;
            AssociatedObject.DragOver += AssociatedObject_DragOver;
            AssociatedObject.DragLeave += AssociatedObject_DragLeave;
            AssociatedObject.Drop += AssociatedObject_Drop;
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            if (dataType != null)
            {
                if (e.Data.GetDataPresent("ToolBoxItem"))
                {
                    ProdListToolBoxItem sourceItem = e.Data.GetData("ToolBoxItem") as ToolBoxItem as ProdListToolBoxItem;
                    IDropable targetObject = AssociatedObject.DataContext as IDropable;
                    ControllerModule targetData = null;
                    // The module comes from the DataContext of the image or text block hit by the
                    // pointer. Any other source leaves targetData null.
                    if (e.OriginalSource is DiagramImage)
                    {
                        targetData = (e.OriginalSource as DiagramImage).DataContext as ControllerModule;
                    }
                    else if (e.OriginalSource is TextBlock)
                    {
                        targetData = (e.OriginalSource as TextBlock).DataContext as ControllerModule;
                    }


                    if (sourceItem is not null)
                    {
                        if (sourceItem.ProdFuncName == ProductLatest.HWProductFunction.FUNCTION_CARD.ToString() && e.OriginalSource is DiagramImage)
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
                            if (isTarget && targetData.IsSupportExtenCard && targetData.FunctionCardManager != null)
                            {
                                var fcCollection = targetData.FunctionCardManager.GetFCInfoBySlot(slot);
                                if (fcCollection.IsFCPartNumberInSupportList(sourceItem.DisplayName))
                                {
                                    IFunctionCardBase curFCModule = fcCollection.GetFCFromSupportList(sourceItem.DisplayName);
                                    if (curFCModule != null)
                                    {
                                        // The card is selected in the slot's combo selection
                                        // before the IDropable receives the same toolbox item
                                        // below.
                                        fcCollection.ComboxSelectItem = curFCModule;
                                    }
                                }
                            }
                        }
                    }
                    // The drop is forwarded only when the pointer was over a module image or text.
                    // sourceItem can still be null if the payload was not a ProdListToolBoxItem.
                    if (targetData is not null)
                    {
                        targetObject.Drop(sourceItem, targetData);
                    }
                }
            }
            // Handled is set even when nothing was dropped, so the routed event stops here and
            // does not reach parent elements.
            e.Handled = true;
        }

        private void AssociatedObject_DragLeave(object sender, DragEventArgs e)
        {
            e.Handled = true;
        }

        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {
            if (dataType != null)
            {
                // Effects are set only when the cached Type format is present. Drop itself reads
                // the "ToolBoxItem" format instead.
                if (e.Data.GetDataPresent(this.dataType))
                {
                    SetDragDropEffects(e);
                }
            }
            e.Handled = true;
        }

        private void AssociatedObject_DragEnter(object sender, DragEventArgs e)
        {
            // Only the first DragEnter with an IDropable DataContext sets dataType. Later enters
            // keep the cached value.
            if (dataType is null && AssociatedObject.DataContext != null)
            {
                if (AssociatedObject.DataContext is IDropable targetObject)
                {
                    dataType = targetObject.DataType;
                }
            }
            e.Handled = true;
        }
        private void SetDragDropEffects(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;

            if (e.Data.GetDataPresent(this.dataType))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }
    }


}
