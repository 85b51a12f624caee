/*
 * Holds one FuncCardPortInfo per function-card slot, listens to each slot's events and keeps slot
 * 0 consistent with a two-slot card chosen in slot 1. UpdateFunctionCardList swaps in a new slot
 * list. It records each old slot's chosen module name, unhooks and disposes the old slots, hooks
 * the new ones, then reselects the same module by name wherever the new slot still offers it. Slot
 * changes are relayed to Event_ChangeFunctionCard. Slots are found by SlotIndex rather than list
 * position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class FuncCardManager : IDisposable, IFuncCardManagercs
    {
        #region event 

        public Action<FuncCardPortInfo> Event_ChangeFunctionCard { get; set; }

        #endregion

        /// <summary>
        /// Replaced as a whole by UpdateFunctionCardList and set to null by Dispose; order does not
        /// matter because every lookup goes through GetFCInfoBySlot.
        /// </summary>
        public ObservableCollection<FuncCardPortInfo> FCList { get;  set; }
        /// <summary>
        /// The loops below expect a slot for each index 0 to CardSlotQuan-1, and the two-slot
        /// handling runs only when this is 2.
        /// </summary>
        public int CardSlotQuan { get; internal set; }
        public int UpdateCardIdx { get; set; }

        public FuncCardManager(ObservableCollection<FuncCardPortInfo> fcList, int cardSlotQuan)
        {
            UpdateFunctionCardList(fcList, cardSlotQuan);
        }

        /// <summary>
        /// Example: old slot 1 held AS-FEN02, and the new slot 1 offers a card of that name. That
        /// card is selected through SetUserSelectFunctinCard, which raises the usual slot events
        /// through the handlers hooked just before.
        /// </summary>
        public void UpdateFunctionCardList(ObservableCollection<FuncCardPortInfo> fcList, int cardSlotQuan)
        {
            //pass 1 : saving original user select setting
            Dictionary<int, string> dictSlotToPNBackup = new Dictionary<int, string>();
            if (FCList != null)
            {
                foreach (var fcPortInfo in FCList)
                {
                    // Keyed by SlotIndex, so two old entries with the same SlotIndex would make
                    // Add throw.
                    dictSlotToPNBackup.Add(fcPortInfo.SlotIndex, fcPortInfo.UserSelectItem.ModuleName);

                    //pass 2 : remove event
                    fcPortInfo.Event_ChangeFunctionCard -= Method_Event_ChangeFunctionCard;
                    fcPortInfo.Event_ChangeFromUsing2SlotCardTo1SlotCard -= Method_Event_ChangeFromUsing2SlotCardTo1SlotCard;
                    fcPortInfo.Event_AdjustCardImageWhenSlot2IsAS_FEN02 -= Method_Event_AdjustCardImageWhenSlot2IsAS_FEN02;

                    fcPortInfo.Dispose();
                }
                // The new list must be a different collection instance from the current FCList, or
                // this Clear empties it before it is stored.
                FCList.Clear();
            }



            //pass 3 : do th init
            FCList = fcList;
            CardSlotQuan = cardSlotQuan;
            // Hooking happens before the restore pass so that restored selections also reach this
            // manager and its owner.
            foreach (var portInfo in FCList)
            {
                portInfo.Event_ChangeFunctionCard += Method_Event_ChangeFunctionCard;
                portInfo.Event_ChangeFromUsing2SlotCardTo1SlotCard += Method_Event_ChangeFromUsing2SlotCardTo1SlotCard;
                portInfo.Event_AdjustCardImageWhenSlot2IsAS_FEN02 += Method_Event_AdjustCardImageWhenSlot2IsAS_FEN02;
            }


            //pass 4 : recoverring original user select setting
            foreach (var portInfo in FCList)
            {
                // Slots missing from the backup, or whose support list lacks the saved name, keep
                // whatever their constructor selected.
                if (dictSlotToPNBackup.ContainsKey(portInfo.SlotIndex))
                {
                    string userSelectPN = dictSlotToPNBackup[portInfo.SlotIndex];
                    IFunctionCardBase functionCard = portInfo.GetFCInstanceByPartNumberFromSupportList(userSelectPN);
                    if (functionCard != null)
                    {
                        portInfo.SetUserSelectFunctinCard(functionCard);
                    }
                }
            }
        }

        private void SetFunctionCardSlotImageAndUsingItemAs2SlotStyle(FuncCardPortInfo fc1)
        {
            if (fc1 != null)
            {
                IFunctionCardBase userSelect = fc1.GetUserSelectFunctinCard();
                if (userSelect != null && userSelect.ModuleName != FuncCardPortInfo.FC_MODEL_NAME_NONE)
                {
                    // Switching slot 0 to its None item raises slot 0's image-adjust event, which
                    // calls this method again while slot 1 still holds a two-slot card. If the
                    // None item's ModuleName is FC_MODEL_NAME_NONE, that second pass takes the
                    // else branch and sets the head image.
                    IFunctionCardBase newFuncCard = fc1.GetNoneItemInSupportList();
                    fc1.SetUserSelectFunctinCard(newFuncCard);
                }
                else
                {
                    if (userSelect != null && userSelect.ModuleName == FuncCardPortInfo.FC_MODEL_NAME_NONE)
                    {
                        fc1.SetFCSlotImage_NoneItem_ToHeadPartOfASFEN();
                    }
                }
            }
        }

        /// <summary>
        /// The sender is ignored and slot 1 is always read, so a change in either slot re-checks
        /// whether slot 0 must show as the top of a two-slot card.
        /// </summary>
        private void Method_Event_AdjustCardImageWhenSlot2IsAS_FEN02(FuncCardPortInfo fcInfo)
        {
            if (this.CardSlotQuan == 2)
            {
                FuncCardPortInfo portInfo = GetFCInfoBySlot(1);
                IFunctionCardBase userSelect = null;

                
                if (portInfo != null)
                {
                    userSelect = portInfo.GetUserSelectFunctinCard();
                    if (FuncCardPortInfo.FuncCardNeed2SlotList.Contains(userSelect.ModuleName))
                    {
                        FuncCardPortInfo portInfo0 = GetFCInfoBySlot(0);
                        SetFunctionCardSlotImageAndUsingItemAs2SlotStyle(portInfo0);
                    }
                }
            }
        }

        /// <summary>
        /// This is a linear search returning the first match. It logs and returns null when there
        /// is no match or FCList is null; the callers other than the image-adjust handler use the
        /// result directly.
        /// </summary>
        public FuncCardPortInfo GetFCInfoBySlot(int slotIndex)
        {
            FuncCardPortInfo result = null;
            if (FCList != null)
            {
                foreach (var portInfo in FCList)
                {
                    if (portInfo.SlotIndex == slotIndex)
                    {
                        result = portInfo;
                        break;
                    }
                }
            }

            if (result == null)
            {
                HWMsg.WriteToLog("Don't find the Function card info in slot " + slotIndex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Insert default function card behavior only set the card in slot1. 
        /// </summary>
        /// <param name="fieldbus"></param>
        /// <returns></returns>
        public bool InsertDefaultFunctionCardByFiedbus(FieldbusType fieldbus)
        {
            var portInfo = GetFCInfoBySlot(1);
            return portInfo.InsertDefaultFunctionCardByFiedbus(fieldbus);
        }

        public bool IsFieldbusInSupportList(FieldbusType fieldbus)
        {
            var portInfo = GetFCInfoBySlot(1);
            return portInfo.IsFieldbusInSupportList(fieldbus);
        }

        public void ApplyFCSettingByComboBoxValueInView()
        {
            // The walk runs downward so slot 1 is committed first. If it takes a two-slot card,
            // its events reset slot 0 to None, which also sets slot 0's ComboxSelectItem. Whatever
            // slot 0's own value then is, applying it leaves slot 0 on None.
            for (var i = CardSlotQuan - 1; i >= 0; i--)
            {
                var fc = GetFCInfoBySlot(i);
                fc.SetUserSelectFunctinCard(fc.ComboxSelectItem);
            }
        }


        public void TriggerNofifyEachFunctionCardSetting()
        {
            for (var i = 0; i < CardSlotQuan; i++)
            {
                var fc = GetFCInfoBySlot(i);
                Method_Event_ChangeFunctionCard(fc);
            }
        }

        public void Method_Event_ChangeFunctionCard(FuncCardPortInfo portInfo)
        {
            //notify hardconfig logic
            Event_ChangeFunctionCard?.Invoke(portInfo);
        }

        /// <summary>
        /// Acts only when there are two slots and the sender is slot 1. The None image is restored
        /// before the None item is selected, so slot 0 shows the default picture.
        /// </summary>
        public void Method_Event_ChangeFromUsing2SlotCardTo1SlotCard(FuncCardPortInfo portInfo)
        {
            if ((this.CardSlotQuan == 2) && (portInfo.SlotIndex == 1))
            {
                FuncCardPortInfo portInfo0 = this.GetFCInfoBySlot(0);
                portInfo0.SetFCSlotImage_NoneItem_ToDefault();
                var fcinstance = portInfo0.GetNoneItemInSupportList();
                portInfo0.SetUserSelectFunctinCard(fcinstance);
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Every slot is unhooked and disposed before the list is cleared; the disposing flag is
        /// not read, so the finalizer does the same work.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                for (int i = 0; i < FCList.Count(); i++)
                {
                    FuncCardPortInfo fc = FCList[i];
                    fc.Event_ChangeFunctionCard -= Method_Event_ChangeFunctionCard;
                    fc.Event_ChangeFromUsing2SlotCardTo1SlotCard -= Method_Event_ChangeFromUsing2SlotCardTo1SlotCard;
                    fc.Event_AdjustCardImageWhenSlot2IsAS_FEN02 -= Method_Event_AdjustCardImageWhenSlot2IsAS_FEN02;
                    fc.Dispose();
                }

                //encura that claName.DependencyPropertyName.RemoveChanged is execute in mainUI thread
                if (System.Windows.Application.Current != null)
                {
                    // Invoke blocks until the UI thread has cleared the list, so the null
                    // assignment below always follows the clear.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (FCList != null)
                        {
                            FCList.Clear();
                        }
                    }
                    );
                }
                FCList = null;
                disposedValue = true;
            }
        }

        ~FuncCardManager()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
