/*
 * Models one CPU model from the AS300 family for hardware configuration: it maps its two
 * function-card ports (physical ports 4 and 5) to DDF parameters that hold each card's detection
 * mode and card number, and reports which network builders and data-exchange tables apply.
 * Parameter edits arrive through DdfParameterValue_PropertyChanged, which turns them into
 * function-card-box updates, RTU-group changes and notifications to listeners. Card changes made
 * from the card box go the other way through FunctionCardSlotChangedEvent, which writes the
 * matching parameters. The remaining members give image rectangles for drawing the module.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Interface;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Appearance;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG;
    using SolsaVel.DescriptionFile.DdfParameter;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.Language;
    using SolsaVel.Network.DeviceBase.Protocols;
    using SolsaVel.ProjectFile.V0008;
    using MoreLinq;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Xml.Linq;

    public class As300Series : As300VariantCpuBase, IExternalBuilderSupport
    {
        /// <summary>
        /// Physical port id of the first function card; card 1 parameters and
        /// FunctionCardBoxSlot.Slot0 map to this port.
        /// </summary>
        private const ushort Card1_PhysicalPort_Id = 4;

        /// <summary>
        /// Physical port id of the second function card; card 2 parameters and
        /// FunctionCardBoxSlot.Slot1 map to this port, and it is the port checked for the RTU card.
        /// </summary>
        private const ushort Card2_PhysicalPort_Id = 5;

        public As300Series(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // The text-only exchange lists are filled before the catalogs load, and
            // GetSpecificParameter is registered so the notifier can read the current station
            // number and speed on demand.
            this.InitializeClassMembers();
            ReloadCatalogs();
            this.ChangeSpecificParameterEventNotify.SetTriggerParameter(this.GetSpecificParameter);
        }

        public As300Series(As300Series as300Series) : base(as300Series)
        {
            this.InitializeClassMembers();
            // The copy takes the source's Catalogs instead of calling ReloadCatalogs again, while
            // the text-only lists are rebuilt for the new instance.
            this.Catalogs = as300Series.Catalogs;
            this.ChangeSpecificParameterEventNotify.SetTriggerParameter(this.GetSpecificParameter);
        }

        //
        // 摘要:
        //     以通訊口設定為主。因可能含帶DSub卡，只能來檢查是否以設定為主。
        public override bool IsRtuMode
        {
            get
            {
                // Reports RTU mode only when the box is the Common type and port 5 holds the RTU1
                // slot type; a DSub box or any other card on port 5 gives false even if the base
                // setting says RTU.
                if (!(base._functionCardBox.Type == FunctionCardBoxType.Common && base._functionCardBox.FunctionCardSlotList.Any(x => x.PhysicalPortId == 5 && x.Type == FunctionCardSlotType.Slot0_AS300_RTU1)))
                {
                    return false;
                }

                return base.IsRtuMode;
            }
        }

        public Builder[] SupportBuilder
        {
            get
            {
                // The full builder set this model can ever offer; CurrentSupportBuilder narrows it
                // to what the present configuration allows.
                return new[]
                {
                    As300VariantCpuBase.BUILDER_CANOPEN_BUILDER_WITH_FCOPM,
                    As300VariantCpuBase.BUILDER_EIP_BUILDER,
                    As300VariantCpuBase.BUILDER_ECAT_BUILDER
                };
            }
        }

        public Builder[] CurrentSupportBuilder
        {
            get
            {
                var supportBuilderList = new List<Builder>();

                // CANopen is offered only when an RTU1 card is present, the working-mode parameter
                // number resolves (not -1), and that parameter's hex value decodes to one of the
                // two Normal modes.
                if (this.FunctionCardBox.FunctionCardSlotList.Any(x => x.Type == FunctionCardSlotType.Slot0_AS300_RTU1))
                {
                    int workingModeParameterNo = RtuBehavior.GetWorkingModeParameterNo();
                    if (workingModeParameterNo != -1)
                    {
                        var NormalExchangeWorkingMode = (ASCanPortWorkingMode)this.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == workingModeParameterNo).Value.ConvertHexStringToInt32();
                        if (NormalExchangeWorkingMode == ASCanPortWorkingMode.Normal_As300 || NormalExchangeWorkingMode == ASCanPortWorkingMode.Normal_MasterSlave)
                        {
                            supportBuilderList.Add(As300VariantCpuBase.BUILDER_CANOPEN_BUILDER_WITH_FCOPM);
                        }
                    }
                }

                // EtherNet/IP is added unconditionally, while EtherCAT from SupportBuilder is
                // never returned here.
                supportBuilderList.Add(As300VariantCpuBase.BUILDER_EIP_BUILDER);

                return supportBuilderList.ToArray();
            }
        }

        public override HardwareConfiguration Clone()
        {
            return new As300Series(this);
        }

        public override bool SetFunctionCard(FunctionCardBoxSlot slot, int cardNo)
        {
            if (slot == FunctionCardBoxSlot.Slot0)
            {
                // Detection mode 1 puts the slot into manual selection, so the card number written
                // next is the one used.
                this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Detect_Mode).SetValue(1.ToString("X"));
                // The card number is stored as four hex digits, e.g. cardNo 10 becomes "000A"; the
                // method returns the result of this write.
                return this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Manual_Select_Card).SetValue(cardNo.ToString("X4"));
            }
            else if (slot == FunctionCardBoxSlot.Slot1)
            {
                this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Detect_Mode).SetValue(1.ToString("X"));
                return this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Manual_Select_Card).SetValue(cardNo.ToString("X4"));
            }

            // Only Slot0 and Slot1 exist on this model; any other slot throws.
            throw new NotImplementedException();
        }

        public override ushort GetFunctionCard(FunctionCardBoxSlot slot)
        {
            if (slot == FunctionCardBoxSlot.Slot0)
            {
                // Reads back the stored hex card number, e.g. "000A" gives 10.
                return this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Manual_Select_Card).Value.ConvertHexStringToUInt16();
            }

            if (slot == FunctionCardBoxSlot.Slot1)
            {
                return this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Manual_Select_Card).Value.ConvertHexStringToUInt16();
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// 提供取得該硬體支援自訂擴充卡埠的種類
        /// </summary>
        /// <returns>IEnumerable&lt;FunctionCardBoxType&gt;</returns>
        public override IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            return new List<FunctionCardBoxType>() {
                FunctionCardBoxType.Common,
                FunctionCardBoxType.DSub9Pin_8_1,
                FunctionCardBoxType.DSub9Pin_8_35,
                FunctionCardBoxType.DSub9Pin_8_2,
                FunctionCardBoxType.DSub9Pin_8_36,
                FunctionCardBoxType.DSub15Pin_09166
            };
        }

        public override void SetFunctionCardDetectionMode(int? functionCardPortId, CardDetectMode cardDetectMode)
        {
            // Port ids 4 and 5 match Card1_PhysicalPort_Id and Card2_PhysicalPort_Id; a null or
            // other id throws.
            if (functionCardPortId == 4)
            {
                var param = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Detect_Mode);
                // The enum value is written as four hex digits, e.g. mode 1 becomes "0001".
                param.SetValue(((int)cardDetectMode).ToString("X4"));
            }
            else if (functionCardPortId == 5)
            {
                var param = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Detect_Mode);
                param.SetValue(((int)cardDetectMode).ToString("X4"));
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public override CardDetectMode GetFunctionCardDetectionMode(int? functionCardPhysicalPortId)
        {
            if (functionCardPhysicalPortId == 4)
            {
                // The stored text is parsed with int.Parse and cast straight to CardDetectMode.
                return (CardDetectMode)int.Parse(this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Detect_Mode).GetValue());
            }
            else if (functionCardPhysicalPortId == 5)
            {
                return (CardDetectMode)int.Parse(this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Detect_Mode).GetValue());
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds one (table id, visible) pair for each data-exchange table on the given port that
        /// also has a Modbus DDF entry; tables without such an entry are left out of the result.
        /// </summary>
        public override IList<(int, bool)> IsDataExchangeTableVisible(ushort physicalPortId, FunctionCardSlotType? slotType)
        {
            var visibleMap = new List<(int, bool)>();
            var physicalPort = this.GetPhysicalPorts().FirstOrDefault(x => x.Id == physicalPortId);

            // physicalPort == null 代表管路有問題，找不到物理號碼
            if (physicalPort == null)
            {
                return visibleMap;
            }

            // 網路交換表要顯示不顯示
            var dataExchangeList = physicalPort.DataExchangeList;
            if (dataExchangeList == null || !dataExchangeList.Any())
            {
                return visibleMap;
            }

            // 標記是否為網路卡口
            bool isModbusTcpPort = physicalPort.Type == InterfaceType.Ethernet100M;
            // True only on the Ethernet port when a DSub15Pin_09166 card is fitted anywhere in the
            // box; it drives both Ethernet-only rules below.
            bool dsub15PinVisible = isModbusTcpPort && this.FunctionCardBox.FunctionCardSlotList.Any(x => x.Type == FunctionCardSlotType.DSub15Pin_09166);

            foreach (var dataExchange in dataExchangeList)
            {
                var ddf = this.DataExchangeBehavior.ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id);
                if (ddf == null)
                {
                    continue;
                }

                bool isVisible;

                if (isModbusTcpPort == false)
                {
                    // On non-Ethernet ports every known table stays visible.
                    isVisible = true;
                }
                // 網口不支援 F2xxAD
                else if (ddf.Id == 3)
                {
                    // On the Ethernet port, table id 3 is shown only when the DSub 15-pin card is
                    // fitted.
                    isVisible = dsub15PinVisible;
                }
                // 網口上有鎖卡號的網路交換表，但網口上沒有指定的特殊卡片時要關閉可填寫
                else if (ddf.Name.StartsWith("FunctionCard", StringComparison.InvariantCultureIgnoreCase) == true)
                {
                    // Card-locked tables on the Ethernet port are shown only without the DSub
                    // 15-pin card and when the selected slot type is one of the three Slot8 Modbus
                    // types.
                    isVisible = dsub15PinVisible == false && (slotType == FunctionCardSlotType.Slot8_Modbus1 || slotType == FunctionCardSlotType.Slot8_Modbus35 || slotType == FunctionCardSlotType.Slot8_Modbus2);
                }
                else
                {
                    isVisible = true;
                }

                visibleMap.Add(((int)dataExchange.Id, isVisible));
            }

            return visibleMap;
        }

        public override MyResult CanDataExchangeTableSlaveIdDiffer(int tableId)
        {
            // Returns OK for unknown tables and for tables other than FunctionCard1 and
            // FunctionCard2, so only those two can be refused.
            var ddf = this.ModbusDataExchangeList.FirstOrDefault(x => x.Id == tableId);

            if (ddf == null)
            {
                return MyResult.OK();
            }

            ushort localFunctionCardId;

            if (ddf.Name == "FunctionCard1")
            {
                // FunctionCard1 reads the Slot0 card number and FunctionCard2 the Slot1 card
                // number, via the hex parameters read in GetFunctionCard.
                localFunctionCardId = this.GetFunctionCard(FunctionCardBoxSlot.Slot0);
            }
            else if (ddf.Name == "FunctionCard2")
            {
                localFunctionCardId = this.GetFunctionCard(FunctionCardBoxSlot.Slot1);
            }
            else
            {
                return MyResult.OK();
            }

            // When the card in that slot has card number 1, the slave address may not differ; the
            // failure message carries the localized table name and the card model.
            if (localFunctionCardId == 1)
            {
                string tableName = this.GetDataExchangeTableLocalizedName(tableId);
                return MyResult.Failure(string.Format(Message.SlaveAddressMustSameWithFuncCard_Format, tableName, "AS-F232"));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Mirrors a card-box change into the DDF parameters of the matching port; returns false
        /// for a null or unknown port and for any exception.
        /// </summary>
        protected override bool FunctionCardSlotChangedEvent(int? functionCardPhysicalPortId, FunctionCardSlotType slotType)
        {
            int paramN_CardDetectMode;
            int paramN_ManualSelectCard;

            if (functionCardPhysicalPortId == null)
            {
                return false;
            }

            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                paramN_CardDetectMode = Card1_Detect_Mode;
                paramN_ManualSelectCard = Card1_Manual_Select_Card;
            }
            else if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                paramN_CardDetectMode = Card2_Detect_Mode;
                paramN_ManualSelectCard = Card2_Manual_Select_Card;
            }
            else
            {
                return false;
            }

            try
            {
                var ddfParameterValue_CardDetectMode = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramN_CardDetectMode);
                var ddfParameterValue_ManualSelectCard = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramN_ManualSelectCard);

                // The slot type is turned into its card number string, which is then written as
                // the manual-select value.
                string functionCardNo = this.GetFunctionCardNoByFunctionCardSlotType(slotType);

                // 若卡號相同則不重設
                if (ddfParameterValue_ManualSelectCard.Value.ConvertHexStringToInt32() == functionCardNo.ConvertHexStringToInt32())
                {
                    // Compared as hex numbers, so "000A" and "A" count as the same card and
                    // nothing is rewritten.
                    return true;
                }

                // 切換為手動模式, 設定指定卡號
                ddfParameterValue_CardDetectMode.SetValue(1.ToString("X4"));
                ddfParameterValue_ManualSelectCard.SetValue(functionCardNo);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Selects the parameter numbers whose PropertyChanged events this class listens to; they
        /// include the card 1 and card 2 mode and card-number constants and the fixed numbers
        /// handled in DdfParameterValue_PropertyChanged.
        /// </summary>
        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            return ddfParameterValue.Param_N == 4
                || ddfParameterValue.Param_N == Card1_Detect_Mode
                || ddfParameterValue.Param_N == Card1_Manual_Select_Card
                || ddfParameterValue.Param_N == Card2_Detect_Mode
                || ddfParameterValue.Param_N == Card2_Manual_Select_Card
                || ddfParameterValue.Param_N == 615
                || ddfParameterValue.Param_N == 617
                || ddfParameterValue.Param_N == 625
                || ddfParameterValue.Param_N == 0
                || ddfParameterValue.Param_N == 106;
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Events from senders other than DdfParameterValue, and changes to any property except
            // Value, are ignored.
            DdfParameterValue ddfParameterValue = sender as DdfParameterValue;
            if (ddfParameterValue == null)
            {
                return;
            }

            if (e.PropertyName != "Value")
            {
                return;
            }

            switch (ddfParameterValue.Param_N)
            {
                case 4:
                    // Parameter 4 passes the current power-on I/O allocation mode to its
                    // listeners.
                    this.IoAllocationSettingWhenPowerOnChanged.Invoke(this.GetIoAllocationSettingWhenPowerOnMode());
                    break;
                case 0:
                case 106:
                    // Station number (0) and speed (106) are both re-read, so a change to either
                    // sends the full pair, built the same way as in GetSpecificParameter.
                    var stationNo = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 0).GetValue();
                    var comSpeed = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 106).GetValue();
                    var specificParameterChangeEventArgs = new SpecificParameterChangedEventArgs(stationNo, new List<(int, string)>()
                    {
                        ( 0, comSpeed ),
                    });
                    this.ChangeSpecificParameterEventNotify.Invoke(specificParameterChangeEventArgs);
                    break;
                case 615:
                    // Parameter 615 refreshes toolbar-related state first and then updates the RTU
                    // group with false, unlike 600, 617 and 625, which pass true.
                    this.RelatedToolbarParameterChangedNotify.Invoke();
                    this.ChangeRTUGroup(false);
                    break;
                case 600:
                case 617:
                case 625:
                    this.ChangeRTUGroup(true);
                    break;
                case 501:
                    // The new value is a hex card number; the card with that number is looked up
                    // across all physical ports of the mode information, and its hex ModuleID
                    // becomes the slot type.
                    var card1 = this.GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList).FirstOrDefault(x => x.CardNo == ddfParameterValue.Value.ConvertHexStringToInt32());
                    // If no card matches, the slot is set to Unknown rather than left unchanged.
                    FunctionCardSlotType card1SlotType = FunctionCardSlotType.Unknown;
                    if (card1 != null)
                    {
                        card1SlotType = (FunctionCardSlotType)card1.ModuleID.ConvertHexStringToInt32();

                    }
                    // Parameter 501 updates the box for physical port 4.
                    this.ChangeFunctionCardSlot(Card1_PhysicalPort_Id, card1SlotType);
                    break;
                case 601:
                    var card2 = this.GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList).FirstOrDefault(x => x.CardNo == ddfParameterValue.Value.ConvertHexStringToInt32());
                    FunctionCardSlotType card2SlotType = FunctionCardSlotType.Unknown;
                    if (card2 != null)
                    {
                        card2SlotType = (FunctionCardSlotType)card2.ModuleID.ConvertHexStringToInt32();
                    }
                    // Parameter 601 updates the box for physical port 5 with the same lookup as
                    // case 501.
                    this.ChangeFunctionCardSlot(Card2_PhysicalPort_Id, card2SlotType);
                    // RTU卡在2號卡，2號卡位插拔時，都要檢查外擴梯是否已滿
                    if (card2SlotType != FunctionCardSlotType.Slot0_AS300_RTU1)
                    {
                        // With no RTU card on port 5 the group count is reset to 0; with it, the
                        // RTU group is updated instead.
                        this.ChangeGroupCountEventNotify.Invoke(0);
                    }
                    else
                    {
                        this.ChangeRTUGroup(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fixed text-only entries for analog input and output channels of cards 1 and 2, each
        /// paired with its own SR register; inputs use SR168 to SR171 and outputs SR172 to SR175,
        /// ordered card 1 channel 1, card 1 channel 2, card 2 channel 1, card 2 channel 2.
        /// </summary>
        private void InitializeClassMembers()
        {
            this.NormalExchangeInputTextOnlyList = new List<NormalExchangeTextOnlyItem>()
            {
                new NormalExchangeTextOnlyItem(string.Format(UserInterface.CardnF2ADChannelmInput, 1, 1), "SR168"),
                new NormalExchangeTextOnlyItem(string.Format(UserInterface.CardnF2ADChannelmInput, 1, 2), "SR169"),
                new NormalExchangeTextOnlyItem(string.Format(UserInterface.CardnF2ADChannelmInput, 2, 1), "SR170"),
                new NormalExchangeTextOnlyItem(string.Format(UserInterface.CardnF2ADChannelmInput, 2, 2), "SR171")
            };

            this.NormalExchangeOutputTextOnlyList = new List<NormalExchangeTextOnlyItem>()
            {
                new NormalExchangeTextOnlyItem(string.Format(UserInterface.CardnF2DAChannelmOutput, 1, 1), "SR172"),
                new NormalExchangeTextOnlyItem(string.Format(UserInterface.CardnF2DAChannelmOutput, 1, 2), "SR173"),
                new NormalExchangeTextOnlyItem(string.Format(UserInterface.CardnF2DAChannelmOutput, 2, 1), "SR174"),
                new NormalExchangeTextOnlyItem(string.Format(UserInterface.CardnF2DAChannelmOutput, 2, 2), "SR175")
            };
        }

        private void ChangeFunctionCardSlot(int functionCardPhysicalPortId, FunctionCardSlotType functionCardSlotType)
        {
            // The box type is adjusted to fit the card before the slot is registered on the port.
            this._functionCardBox.ChangeBoxTypeToFitCard(functionCardSlotType);
            this._functionCardBox.AddFunctionCardSlot(functionCardPhysicalPortId, functionCardSlotType);
        }

        /// <summary>
        /// Supplied as the trigger callback in both constructors; it returns the station number
        /// from parameter 0 and the speed from parameter 106, keyed 0.
        /// </summary>
        private SpecificParameterChangedEventArgs GetSpecificParameter()
        {
            var stationNo = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 0).GetValue();
            var comSpeed = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 106).GetValue();
            var specificParameterChangeEventArgs = new SpecificParameterChangedEventArgs(stationNo, new List<(int, string)>()
            {
                ( 0, comSpeed ),
            });
            return specificParameterChangeEventArgs;
        }

        /// <summary>
        /// Converts millimetre positions on the product picture into the module height used when it
        /// sits in the rack, scaling by imageHeight / Image.Height.
        /// </summary>
        public override RectangleF GetExtensionIOImagePosition()
        {
            // 擴展模組IO 初始值
            float positionX = 25;
            // 擴展模組IO 的寬高 (以 mm 為單位)
            float width = 18;
            float height = Image.Height;
            // 產品圖高度, 由於模組會置放於站台內, 因此減去於同張圖上下兩個白邊
            float imageHeight = AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE - AppearanceDefine.PADDING_SIZE;
            // For example, if the drawn height were 100 and Image.Height 50, the scale is 2,
            // giving X = 50 and Width = 36 at full drawn height.
            return new RectangleF
            {
                X = positionX * imageHeight / height,
                Y = 0,
                Width = width * imageHeight / height,
                Height = imageHeight,
            };
        }

        /// <summary>
        /// Returns the card slot as fractions scaled by 50 / Image.Height; a null or unknown port
        /// gives an all-zero rectangle.
        /// </summary>
        public override RectangleF GetFunctionCardSlotImagePosition(int? functionCardPhysicalPortId)
        {
            RectangleF slot = new RectangleF();

            // 擴展模組功能卡模組 的寬高 (以 mm 為單位)
            float width = 8.3f;
            float imageHeight = Image.Height;
            // For example, with Image.Height 100 the factor is 0.5, so port 4 gets X 1.75, Y 3.5,
            // Width 4.15, Height 11, and port 5 differs only in Y = 17.
            float percent = 50f / Image.Height;

            // 擴展模組功能卡模組 的初始座標位置
            float slotX = 3.5f;

            float slotHeight = 22;

            // 左上角
            if (functionCardPhysicalPortId == 4)
            {
                // Both slots share X, width and height and differ only in Y (7 for port 4, 34 for
                // port 5).
                slot.X = slotX * percent;
                slot.Y = 7 * percent;
                slot.Width = width * percent;
                slot.Height = slotHeight * percent;
            }
            // 左下角
            else if (functionCardPhysicalPortId == 5)
            {
                slot.X = slotX * percent;
                slot.Y = 34 * percent;
                slot.Width = width * percent;
                slot.Height = slotHeight * percent;
            }

            return slot;
        }

        public override RectangleF GetErrorLight()
        {
            // Only the position is set; width and height stay zero, and the error light sits below
            // the run/stop light (Y 10 versus 3) at the same X.
            return new RectangleF()
            {
                X = 1.8f,
                Y = 10,
            };
        }

        public override RectangleF GetRunStopLight()
        {
            // Same X as the error light but nearer the top; the size is left zero.
            return new RectangleF()
            {
                X = 1.8f,
                Y = 3,
            };
        }
    }
}
