/*
 * Models one function-card slot: the cards it can take, the card shown in the view's combo box,
 * and the committed card. The constructor turns a map from parameter ID to model name into
 * SupportList card objects, points the combo box at the first entry and commits the empty-slot
 * item. SetUserSelectFunctinCard is the public way to change the committed card, and it raises the
 * slot's events in a fixed order for FuncCardManager's two-slot handling. Each committed card gets
 * a localized one-based slot label in ExtensionNo, which is rebuilt on language changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class FuncCardPortInfo : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Localization key for the slot word written into ExtensionNo.
        /// </summary>
        private string MultiLangaugeKey_HWC_SLOT = "HWC_SLOT"; //"Slot"
        /// <summary>
        /// Cards whose FunctionTypeKey equals this keep their own ExtensionNo.
        /// </summary>
        private string MultiLangaugeKey_NWC_Data_Exchange = "NWC_Data_Exchange";
        /// <summary>
        /// These cards take two slots when placed in slot 1, as checked by SetUserSelectFunctinCard
        /// and FuncCardManager; IsFunctionCardNameInNeed2SlotList uses its own three-name check
        /// instead.
        /// </summary>
        public static readonly IList<string> FuncCardNeed2SlotList = new System.Collections.ObjectModel.ReadOnlyCollection<string>
                (new List<String> {"AS-FEN02", "AS-FPFN02", "AS-FOPC02", "AS-FFTP01", "AS-FECAT"});

        #region event 

        /// <summary>
        /// Raised last on every committed change; FuncCardManager relays it onward.
        /// </summary>
        public Action<FuncCardPortInfo> Event_ChangeFunctionCard { get; set; }


        ////for ui in view
        public Action<FuncCardPortInfo> Event_AdjustCardImageWhenSlot2IsAS_FEN02;

        //for manager
        public Action<FuncCardPortInfo> Event_InsertedFCNeedTwoSlots { get; set; }

        //for manager
        public Action<FuncCardPortInfo> Event_ChangeFromUsing2SlotCardTo1SlotCard { get; set; }
        #endregion

        #region data binding property
        /// <summary>
        /// Filled in the dictionary's enumeration order. It stays null when the constructor gets a
        /// null allowList and becomes null again in Dispose, which most lookups below check for.
        /// </summary>
        public ObservableCollection<IFunctionCardBase> SupportList { get; private set; }
        IFunctionCardBase comboxSelectItem;
        /// <summary>
        /// Holds a pending choice from the view. It takes effect only when
        /// ApplyFCSettingByComboBoxValueInView passes it to SetUserSelectFunctinCard, and every
        /// committed change copies the new card back here.
        /// </summary>
        public IFunctionCardBase ComboxSelectItem
        {
            get
            {
                return comboxSelectItem;
            }
            set
            {
                comboxSelectItem = value;
                OnPropertyChanged("ComboxSelectItem");
            }
        }

        IFunctionCardBase userSelectItem;
        /// <summary>
        /// The setter dereferences the value, so it must never be given null;
        /// SetUserSelectFunctinCard rejects null before reaching it.
        /// </summary>
        public IFunctionCardBase UserSelectItem
        {
            get
            {
                return userSelectItem;
            }
            internal set
            {
                userSelectItem = value;

                //prog guard for backforward compatibility. workaround
                if (userSelectItem.FunctionTypeKey != MultiLangaugeKey_NWC_Data_Exchange)
                { 
                    // Example: SlotIndex 0 yields the localized slot word followed by " 1", so
                    // labels are one-based.
                    userSelectItem.ExtensionNo = DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString(MultiLangaugeKey_HWC_SLOT) + " " + (SlotIndex + 1).ToString();
                }


                OnPropertyChanged("UserSelectItem");
            }
        }
        #endregion

        #region VaraiableSet
        /// <summary>
        /// This is a zero-based position, and only slot 1 triggers two-slot events. It must be set
        /// before UserSelectItem, whose label is built from it.
        /// </summary>
        public int SlotIndex { get; set; }
        #endregion
        #region VaraiableSet
        /// <summary>
        /// These names are compared with IFunctionCardBase.ModuleName; FC_MODEL_NAME_NONE is the
        /// name used to find the empty-slot card's image.
        /// </summary>
        public const string FC_MODEL_NAME_AS_FCOPM = "AS-FCOPM";
        public const string FC_MODEL_NAME_AS_FEN02 = "AS-FEN02";
        public const string FC_MODEL_NAME_AS_FPFN02 = "AS-FPFN02";
        public const string FC_MODEL_NAME_AS_FOPC02 = "AS-FOPC02";
        public const string FC_MODEL_NAME_AS_FFTP01 = "AS-FFTP01";
        public const string FC_MODEL_NAME_AS_FECAT = "AS-FECAT";
        //for CPU EX switch.
        public const string FC_MODEL_NAME_AS_F232 = "AS-F232";
        public const string FC_MODEL_NAME_AS_F422 = "AS-F422";
        public const string FC_MODEL_NAME_AS_F485 = "AS-F485";
        public const string FC_MODEL_NAME_NONE = "None";
        #endregion

        /// <summary>
        /// When allowList is null, nothing is initialized, including SupportList, both selections
        /// and the language subscription. Otherwise the support list is built first because both
        /// selections are taken from it.
        /// </summary>
        public FuncCardPortInfo(Dictionary<int, string> allowList, int slotIndex, bool isInRemoteRack)
        {
            if (allowList != null)
            {
                SupportList = new ObservableCollection<IFunctionCardBase>();
                this.SlotIndex = slotIndex;
                SetFunctionCardSupportList(allowList, isInRemoteRack);
                // With zero or one entry the combo box starts empty; with two or more it starts on
                // the first entry.
                ComboxSelectItem = SupportList.Count > 1 ? SupportList.First() : null;
                // This assigns the property directly, so no slot events fire.
                // GetNoneItemInSupportList must find a dummy entry here, because the setter
                // dereferences its value.
                UserSelectItem = GetNoneItemInSupportList();

                UIFrameworkManager.LanguageManager.LanguageChanged += LanguageChangeUpdate;
            }
        }

        /// <summary>
        /// Rebuilds the committed card's slot label in the new language and re-raises the
        /// UserSelectItem change so bindings reread it.
        /// </summary>
        private void LanguageChangeUpdate(object sender, EventArgs e)
        {
            //prog guard for backforward compatibility. workaround
            if (userSelectItem != null)
            {
                if (userSelectItem.FunctionTypeKey != "NWC_Data_Exchange")
                {
                    userSelectItem.ExtensionNo = DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_SLOT") + " " + (SlotIndex + 1).ToString();
                }
                OnPropertyChanged("UserSelectItem");
            }

        }
        /// <summary>
        /// Matches by ModuleName rather than by instance; false when SupportList is null.
        /// </summary>
        bool IsTheFunctionCardInAllowList(IFunctionCardBase cardInfo)
        {
            bool isIn = false;
            if (SupportList != null)
            {
                foreach (var support in SupportList)
                {
                    if (support.ModuleName == cardInfo.ModuleName)
                    {
                        isIn = true; break;
                    }
                }
            }
            return isIn;
        }

        /// <summary>
        /// Returns the first card with that ModuleName, or null, including when SupportList is
        /// null.
        /// </summary>
        public IFunctionCardBase GetFCFromSupportList(string FCmodelName)
        {
            IFunctionCardBase functionCard = null;
            if (SupportList != null)
            {
                foreach (var support in SupportList)
                {
                    if (support.ModuleName == FCmodelName)
                    {
                        functionCard = support;
                        break;
                    }
                }
            }
            return functionCard;
        }

        /// <summary>
        /// Each allowList value becomes one card whose ParameterID is the dictionary key. Names
        /// equal to FC_MODEL_NAME_NONE or empty after cleaning become an empty FunctionCard; the
        /// rest are created by part number.
        /// </summary>
        private void SetFunctionCardSupportList(Dictionary<int, string> allowList, bool isInRemoteRack)
        {
            try
            {

                if (allowList.Count() != 0)
                {

                    foreach (var fcInfo in allowList)
                    {
                        // Every character other than ASCII letters, digits and hyphens is removed;
                        // for example, "AS-FEN02 " with a trailing space becomes "AS-FEN02".
                        var model = Regex.Replace(fcInfo.Value, "[^a-zA-Z0-9-]", "");
                        if (model == FC_MODEL_NAME_NONE || model == "")
                        {
                            FunctionCard fc = new FunctionCard(null);
                            fc.ParameterID = fcInfo.Key;
                            SupportList.Add(fc);
                        }
                        else
                        {
                            IFunctionCardBase funcInfo = AddModuleManager.CreateFunctionCardByPartNumber(model, isInRemoteRack);
                            funcInfo.ParameterID = fcInfo.Key;
                            SupportList.Add(funcInfo);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // An exception stops the loop and is only logged, leaving the cards added so far
                // in SupportList.
                HWMsg.WriteToLog(exp.ToString());
            }
        }

        /// <summary>
        /// Recognizes only AS-FEN02, AS-FOPC02 and AS-FPFN02, which is narrower than
        /// FuncCardNeed2SlotList; false for null.
        /// </summary>
        public bool IsFunctionCardNameInNeed2SlotList(IFunctionCardBase functionCard)
        {
            bool result = false;
            if (functionCard != null)
            {
                if (
                            //currently only over 2 slot function card and cpu card in-card component
                            functionCard.ModuleName == FuncCardPortInfo.FC_MODEL_NAME_AS_FEN02
                            || functionCard.ModuleName == FuncCardPortInfo.FC_MODEL_NAME_AS_FOPC02
                            || functionCard.ModuleName == FuncCardPortInfo.FC_MODEL_NAME_AS_FPFN02
                            )
                {
                    result = true;
                }
            }
            return result;
        }

        //FCOPM-CAM issue 10 remaing workaround
        public bool SetUserSelectFunctinCard(IFunctionCardBase selectFC)
        {
            // Returns true when selectFC is committed or is already the current instance with the
            // same SlotImage. It returns false for null, and for a different card that shares the
            // current ModuleName, leaving the slot unchanged.
            bool result = false;
            if (selectFC == null)
            {
                HWMsg.WriteToLog("HWConfig: don't not allow set a null fc.");
            }
            else
            {

                //issue 10 remaing workaround
                //refresh is forceby    issue 10 remaing workaround logic
                if (selectFC == UserSelectItem && selectFC.SlotImage == UserSelectItem.SlotImage)
                {
                    // An already committed card counts as success and raises no event.
                    return true;
                }

                // UserSelectItem must already be set, as the constructor ensures, because its
                // ModuleName is read here.
                if (UserSelectItem.ModuleName != selectFC.ModuleName)
                {
                    bool isChange2SlotCardTo1SlotCard = false;
                    // The old name is read before UserSelectItem is overwritten below.
                    if (SlotIndex == 1)
                    {
                        bool theOld2SolotCard = FuncCardNeed2SlotList.Contains(UserSelectItem.ModuleName);
                        bool theNew2SlotCard = FuncCardNeed2SlotList.Contains(selectFC.ModuleName);

                        // Example: AS-FEN02 to AS-F232 sets the flag; AS-FEN02 to AS-FECAT does
                        // not, since both need two slots.
                        if (theOld2SolotCard==true && theNew2SlotCard==false)
                        {
                            isChange2SlotCardTo1SlotCard = true;
                        }
  
                    }

                    // Assigning UserSelectItem first gives the card its slot label; the combo box
                    // is then synced to the committed card.
                    UserSelectItem = selectFC;
                    ComboxSelectItem = UserSelectItem;

                    // The order is at most one two-slot notice, then the image-adjust event, then
                    // the general change. Any slot-0 change the manager makes in response is
                    // therefore reported before this slot's own change.
                    if (SlotIndex == 1 && FuncCardNeed2SlotList.Contains(selectFC.ModuleName))
                    {
                        //notify mananger  logic
                        Event_InsertedFCNeedTwoSlots?.Invoke(this);
                    }
                    else if (isChange2SlotCardTo1SlotCard)
                    {
                        //notify mananger  logic
                        Event_ChangeFromUsing2SlotCardTo1SlotCard?.Invoke(this);
                    }

                    //for ui in view
                    Event_AdjustCardImageWhenSlot2IsAS_FEN02?.Invoke(this);

                    //notify fc manger  logic
                    Event_ChangeFunctionCard?.Invoke(this);
                    result = true;
                }
            }

            return result;
        }
      

        public IFunctionCardBase GetUserSelectFunctinCard()
        {
            return UserSelectItem;
        }

        /// <summary>
        /// The first card flagged IsDummyModule serves as the empty-slot item; null when there is
        /// none or SupportList is null.
        /// </summary>
        public IFunctionCardBase GetNoneItemInSupportList()
        {
            IFunctionCardBase result = null;
            if (SupportList != null)
            {
                foreach (var support in SupportList)
                {
                    if (support.IsDummyModule)
                    {
                        result = support;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True only when the fieldbus has a default part number and a support-list card has that
        /// name; other fieldbus types give false.
        /// </summary>
        public bool IsFieldbusInSupportList(FieldbusType fieldbus)
        {
            bool rerult = false;
            string fcPartNumber = GetDefaultFCPartNumberByFiedbus(fieldbus);
            if (fcPartNumber != null)
            {
                if (GetFCInstanceByPartNumberFromSupportList(fcPartNumber) == null)
                {
                    rerult = false;
                }
                else
                {
                    rerult = true;
                }
            }
            return rerult;
        }

        /// <summary>
        /// The result depends only on whether the fieldbus has a default part number: true for
        /// CANopen and EtherNetIP, false otherwise. The selection goes through
        /// SetUserSelectFunctinCard, so the usual events fire.
        /// </summary>
        public bool InsertDefaultFunctionCardByFiedbus(FieldbusType fieldbus)
        {
            bool rerult = false;
            string fcPartNumber = GetDefaultFCPartNumberByFiedbus(fieldbus);

            if (fcPartNumber != null)
            {
                IFunctionCardBase fc = GetFCInstanceByPartNumberFromSupportList(fcPartNumber);
                SetUserSelectFunctinCard(fc);
                rerult = true;
            }
            return rerult;
        }

        public bool IsFCPartNumberInSupportList(string fcPartNumber)
        {
            bool rerult = false;
            if (GetFCInstanceByPartNumberFromSupportList(fcPartNumber) != null)
            {
                rerult = true;
            }
            return rerult;
        }

        /// <summary>
        /// SupportList must not be null here, since LINQ's Where throws on a null source.
        /// </summary>
        public IFunctionCardBase GetFCInstanceByPartNumberFromSupportList(string fcPartNumber)
        {
            return this.SupportList.Where(fc => fc.ModuleName == fcPartNumber).FirstOrDefault();
        }

        /// <summary>
        /// CANopen maps to AS-FCOPM and EtherNetIP to AS-FEN02; null tells callers that no default
        /// exists.
        /// </summary>
        private string GetDefaultFCPartNumberByFiedbus(FieldbusType fieldbus)
        {
            string fcPartNumber = null;
            switch (fieldbus)
            {
                case FieldbusType.CANopen:
                    fcPartNumber = FuncCardPortInfo.FC_MODEL_NAME_AS_FCOPM;
                    break;
                case FieldbusType.EtherNetIP:
                    fcPartNumber = FuncCardPortInfo.FC_MODEL_NAME_AS_FEN02;
                    break;
                default:
                    fcPartNumber = null;
                    break;
            }
            return fcPartNumber;
        }

        /// <summary>
        /// Change the card image from which user select for AS-FEN front part to None card, and visulization
        /// to bellow slot 1.
        /// </summary>
        public void SetFCSlotImage_NoneItem_ToDefault()
        {
            // Needs a support-list card named FC_MODEL_NAME_NONE, and restores its plain
            // empty-slot picture after SetFCSlotImage_NoneItem_ToHeadPartOfASFEN.
            GetFCFromSupportList(FuncCardPortInfo.FC_MODEL_NAME_NONE).SlotImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/noFunctionCard.png", System.UriKind.RelativeOrAbsolute));
        }

        public void SetFCSlotImage_NoneItem_ToHeadPartOfASFEN()
        {
            // FuncCardManager calls this on slot 0 while slot 0 holds None and slot 1 holds a
            // two-slot card.
            GetFCFromSupportList(FuncCardPortInfo.FC_MODEL_NAME_NONE).SlotImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/AS_FEN02_Top_ProdIcon.png", System.UriKind.RelativeOrAbsolute));
        }

        public void SetFCSlotImage_AS_FEN_Item_Foot()
        {
            // Does nothing when this slot does not offer AS-FEN02.
            var fc = GetFCFromSupportList(FuncCardPortInfo.FC_MODEL_NAME_AS_FEN02);
            if (fc != null)
            {
                fc.SlotImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/AS_FEN02_ProdIcon.png", System.UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Only for AS_F422, AS_F485, AS_F232, cover cpu left side(slot 0) and right side(slot 1) two kind of situation.
        /// </summary>
        public void UpdateIsAbleToBeMaster(bool IsInCPUModule, bool IsInCPURightSideModule, bool IsInRTUModule)
        {
            // When IsInRTUModule is false, the committed card's network entries become masters. In
            // a CPU module this applies to AS-FCOPM, AS-F232, AS-F422 or AS-F485; in a CPU
            // right-side module it applies only to the last three.
            if (!IsInRTUModule && !IsInRTUModule)
            {
                if (IsInCPUModule)
                {
                    if (UserSelectItem != null)
                    {
                        string tmp = UserSelectItem.ModuleName;
                        if (tmp == FuncCardPortInfo.FC_MODEL_NAME_AS_FCOPM
                            || tmp == FuncCardPortInfo.FC_MODEL_NAME_AS_F232
                            || tmp == FuncCardPortInfo.FC_MODEL_NAME_AS_F422
                            || tmp == FuncCardPortInfo.FC_MODEL_NAME_AS_F485
                            )
                        {
                            foreach (var nwInfoCollection in UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.Values)
                            {
                                foreach (var nwInfo in nwInfoCollection)
                                {
                                    // IsMaster is only ever set to true here and never reset.
                                    nwInfo.IsMaster = true;
                                }
                            }
                        }
                    }
                }
                else if (!IsInCPUModule) //CPU right surround modules
                {
                    if (IsInCPURightSideModule)
                    {
                        string tmp = UserSelectItem.ModuleName;
                        if (tmp == FuncCardPortInfo.FC_MODEL_NAME_AS_F232
                            || tmp == FuncCardPortInfo.FC_MODEL_NAME_AS_F422
                            || tmp == FuncCardPortInfo.FC_MODEL_NAME_AS_F485
                            )
                        {
                            foreach (var nwInfoCollection in UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.Values)
                            {
                                foreach (var nwInfo in nwInfoCollection)
                                {
                                    nwInfo.IsMaster = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        #region," INotifyProperty
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means the null check and the call see the same delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Lets Dispose(bool) run its body at most once.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Without a current Application, SupportList keeps its disposed cards and stays non-null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageChangeUpdate;

                if (this.SupportList != null)
                {
                    for (int i = 0; i < SupportList.Count(); i++)
                    {
                        SupportList[i].Dispose();
                    }

                    //encura that claName.DependencyPropertyName.RemoveChanged is execute in mainUI thread
                    if (System.Windows.Application.Current != null)
                    {
                        // Invoke blocks until the UI thread has cleared and nulled the list.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (SupportList != null)
                            {
                                SupportList.Clear();
                                SupportList = null;
                            }
                        }
                        );
                    }

                }

                // The backing fields are cleared directly, so the UserSelectItem setter is
                // bypassed and no change notices are raised.
                userSelectItem = null;
                comboxSelectItem = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose does not call GC.SuppressFinalize, so the finalizer still runs later, and
        /// disposedValue makes that call do nothing.
        /// </summary>
        ~FuncCardPortInfo()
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
