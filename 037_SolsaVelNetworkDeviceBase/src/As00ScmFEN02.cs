/*
 * Describes one network module to the configuration tool: the address ranges it uses, which
 * catalog products it can host, and how its parameters are packed for the CPU and read back. The
 * constructor loads the catalog through ReloadCatalogs, which keeps only AX_Tx and AX entries.
 * GetProductListByInstallRestriction then filters that same list. GetCpuParameterInfoList walks
 * each ParamRW group of the description file and builds one contiguous word block per group.
 * SetCpuParameterByAddress does the reverse: it finds the addressed parameter and spreads a hex
 * string over it and the parameters that follow it in the same group. Word swapping is off for
 * every parameter, so values pass through unchanged in both directions.
 */
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;

namespace SolsaVel.Network.DeviceBase
{
    public class As00ScmFEN02 : HardwareConfigurationImp, IDeviceRangeRule, IProductCatalog, IAsCpuParameter, ICommunication
    {
        /// <summary>
        /// The card 2 index constants sit exactly 20 above their card 1 counterparts.
        /// </summary>
        private const int Card1_Function_Card_Type = 0;
        private const int Card1_Protocol = 1;
        private const int Card2_Function_Card_Type = 20;
        private const int Card2_Protocol = 21;
        /// <summary>
        /// Fixed at 20 for every instance; the getter has no setter and reads no mode.
        /// </summary>
        public uint DEVICERANGE_D_SIZE { get; } = 20;

        /// <summary>
        /// 使用於初始化
        /// </summary>
        public As00ScmFEN02(As00ScmFEN02 as00ScmFen02) : base(as00ScmFen02)
        {
            // Copies the catalog reference from the source instance, so both objects share one
            // catalog until either calls ReloadCatalogs.
            Catalogs = as00ScmFen02.Catalogs;
        }

        public As00ScmFEN02(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base
            (deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // ReloadCatalogs must run here, because Catalogs starts out null and
            // GetProductListByInstallRestriction filters it directly.
            ReloadCatalogs();
            _functionCardBox = new FunctionCardBox(SolsaVel.Define.Enum.FunctionCardBoxType.FEN01, ModuleMode.Master, DdfInfo);
        }

        /// <summary>
        /// The member names are matched by ToString against the Name of each ParamRW entry in the
        /// description file, so renaming a member silently breaks the lookup in GetParamRwList.
        /// </summary>
        enum ParamRW
        {
            ModuleSetting,
            RTU_Setting,
            RTU_Ethernet_Basic,
            RTU_Ethernet_Advance
        }

        #region IDeviceRangeRule
        /// <summary>
        /// Like the other range getters in this region, this returns a value only in Free mode and
        /// throws ArgumentException in every other mode.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D
        {
            get
            {
                switch (_moduleMode)
                {
                    case ModuleMode.Free:
                        return 0x0;
                }
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// In Free mode the D range runs from 0x0 to 0xB4.
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D
        {
            get
            {
                switch (_moduleMode)
                {
                    case ModuleMode.Free:
                        return 0xB4;
                }
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// The write range and the RTU D range are fixed at zero, whatever the mode.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        public uint START_DEVICERANGE_TYPE_X
        {
            get
            {
                switch (_moduleMode)
                {
                    case ModuleMode.Free:
                        return 0x0;
                }
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// X and Y both span 0x0 to 0x20 in Free mode, which matches TYPE_XADDY_DEVICERANGE_COUNT.
        /// </summary>
        public uint END_DEVICERANGE_TYPE_X
        {
            get
            {
                switch (_moduleMode)
                {
                    case ModuleMode.Free:
                        return 0x20;
                }
                throw new ArgumentException();
            }
        }

        public uint START_DEVICERANGE_TYPE_Y
        {
            get
            {
                switch (_moduleMode)
                {
                    case ModuleMode.Free:
                        return 0x0;
                }
                throw new ArgumentException();
            }
        }

        public uint END_DEVICERANGE_TYPE_Y
        {
            get
            {
                switch (_moduleMode)
                {
                    case ModuleMode.Free:
                        return 0x20;
                }
                throw new ArgumentException();
            }
        }

        public uint START_DEVICERANGE_RTU_TYPE_D => 0x0;


        public uint END_DEVICERANGE_RTU_TYPE_D => 0x0;


        public uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            get
            {
                switch (_moduleMode)
                {
                    case ModuleMode.Free:
                        return 0x20;
                }
                throw new ArgumentException();
            }
        }
        #endregion

        #region IProductCatalog

        public IEnumerable<IDeviceViewProductInfo> Catalogs { get; private set; }

        /// <summary>
        /// Only the Xalia position yields products, namely the catalog's AX_Tx and AX entries. Any
        /// other position, or any mode other than Master, MasterOrPLC or Free, throws
        /// ArgumentException.
        /// </summary>
        public virtual IEnumerable<IDeviceViewProductInfo> GetProductListByInstallRestriction(ModulePosition position)
        {
            switch (_moduleMode)
            {
                case ModuleMode.Master:
                case ModuleMode.MasterOrPLC:
                case ModuleMode.Free:
                    switch (position)
                    {
                        case ModulePosition.Xalia:
                            return Catalogs.Where(x => x.ProductType == DetailModuleType.AX_Tx || x.ProductType == DetailModuleType.AX);
                        case ModulePosition.XaliaSlave:
                        case ModulePosition.TypeXFor3Axis:
                        default:
                            throw new ArgumentException();
                    }
            }
            throw new ArgumentException();
        }
        #endregion

        /// <summary>
        /// 各Module群組Mode的Attribute,由CPU決定，使用於Add/Insert Module時判斷功能
        /// </summary>
        public override List<string> GetSupportGroupAttributeList()
        {
            // ToList returns a new list, so a caller that changes the result does not touch the
            // mode information.
            return GetModeInformation().GroupAttributeList.ToList();
        }

        /// <summary>
        /// 最大允許數量
        /// </summary>
        public override int GetMaxSupportModuleCount()
        {
            return 32;
        }

        /// <summary>
        /// In Master mode the result is an empty list. A main module gets the parameter numbers of
        /// the RTU_Ethernet_Advance and RTU_Ethernet_Basic groups, and any other module gets those
        /// of ModuleSetting. The numbers are concatenated in the order the groups appear in
        /// ParamRWList.
        /// </summary>
        public override List<uint> GetParamRwList()
        {
            List<uint> paramNoList = new List<uint>();
            IEnumerable<IParamRW> paramRWs = new List<IParamRW>();
            switch (_moduleMode)
            {
                case ModuleMode.Master:
                    return paramNoList;
                default:
                    if (IsMainModule)
                    {
                        paramRWs = DdfInfo.UserDefine.PLC.ParamRWList.Where(x => x.Name.Equals(ParamRW.RTU_Ethernet_Advance.ToString()) || x.Name.Equals(ParamRW.RTU_Ethernet_Basic.ToString()));
                    }
                    else
                    {
                        paramRWs = DdfInfo.UserDefine.PLC.ParamRWList.Where(x => x.Name.Equals(ParamRW.ModuleSetting.ToString()));
                    }
                    break;
            }
            foreach (var item in paramRWs)
            {
                paramNoList.AddRange(item.ParamNo.SplitParamNoToList());
            }
            return paramNoList;
        }

        #region IAsCpuParameter
        public void ReloadCatalogs()
        {
            // Reads the product list linked to this device's CPU product code and keeps only AX_Tx
            // and AX products. It assigns a fresh list each time, so earlier references to
            // Catalogs are left unchanged.
            IEnumerable<IDeviceViewProductInfo> temp = DiaReader.GetDeviceViewProductListByCpuProductCode(ProtocolType.AS, DdfInfo.Basic.Device.ProdCode);
            List<IDeviceViewProductInfo> temp2 = new List<IDeviceViewProductInfo>();
            foreach (var item in temp)
            {
                if (item.ProductType == DetailModuleType.AX_Tx || item.ProductType == DetailModuleType.AX)
                {
                    temp2.Add(item);
                }
            }
            Catalogs = temp2;

        }

        /// <summary>
        /// 取得須發送給CPU刷新的parameterInfo
        /// </summary>
        /// <returns></returns>
        public List<ParameterInfo> GetCpuParameterInfoList()
        {
            // Each ParamRW group becomes one ParameterInfo. A group's data is the concatenation of
            // its parameters' words, each one sized by the address gap to the next parameter. The
            // group is emitted only when both its first and last parameters have addresses.
            List<ParameterInfo> parameterInfos = new List<ParameterInfo>();
            foreach (var rw in DdfInfo.UserDefine.PLC.ParamRWList)
            {
                List<uint> paramNoList = rw.ParamNo.SplitParamNoToList();
                ParameterInfo itemInfo = new ParameterInfo();
                var startParam = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList.FirstOrDefault());
                // endParam is the last parameter matching the group's last number, and it sets the
                // block's end in the WordCount calculation.
                var endParam = ParameterBehavior.DdfParameterValueList.LastOrDefault(x => x.Param_N == paramNoList.LastOrDefault());
                // A missing parameter or one with a blank address gets BeginAddr 0.
                itemInfo.BeginAddr = string.IsNullOrWhiteSpace(startParam?.Address) ? 0 : startParam.Address.ConvertHexStringToUInt32();

     

                // Any parameter number with no matching value is skipped and adds no words, so
                // DataList can be shorter than WordCount.
                for (int i = 0; i < paramNoList.Count; i++)
                {
                    DdfParameterValue parameter = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[i]) as DdfParameterValue;
                    if (parameter != null)
                    {
                        // The last parameter in the group has no following address to size it, so
                        // it contributes all the words of its communication value.
                        if (i == paramNoList.Count - 1)
                        {
                            bool isNeedSwapOnCommunication = IsParameterValueNeedWordSwapOnCommunication(parameter);
                            ushort[] values = parameter.GetCommunicationValue(isNeedSwapOnCommunication).ConvertHexStringToWords();
                            itemInfo.DataList.AddRange(values);
                        }
                        else
                        {
                            var nextParam = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[i + 1]);
                            if (nextParam!=null)
                            {
                                if (!string.IsNullOrWhiteSpace(nextParam.Address) && !string.IsNullOrWhiteSpace(parameter.Address))
                                {
                                    // The slot width in words is the address difference. For
                                    // example, a parameter at 0404 followed by one at 0406 gets a
                                    // two-word slot.
                                    ushort[] values = new ushort[nextParam.Address.ConvertHexStringToInt32() - parameter.Address.ConvertHexStringToInt32()];
                                    bool isNeedSwapOnCommunication = IsParameterValueNeedWordSwapOnCommunication(parameter);
                                    ushort[] longValues = parameter.GetCommunicationValue(isNeedSwapOnCommunication).ConvertHexStringToWords();

                                    // A value longer than its slot is cut. A u8 keeps its leading
                                    // words, while any other type keeps its trailing words. With a
                                    // two-word slot and a four-word value, u8 keeps words 0 and 1
                                    // and the other types keep words 2 and 3.
                                    if (longValues.Length > values.Length)
                                    {
                                        if (parameter.Type == "u8")
                                        {
                                            Array.Copy(longValues, 0, values, 0, values.Length);
                                        }
                                        else
                                        {
                                            Array.Copy(longValues, longValues.Length - values.Length, values, 0, values.Length);
                                        }
                                    }
                                    else if (longValues.Length == values.Length)
                                    {
                                        values = longValues;
                                    }
                                    else
                                    {
                                        // A value shorter than its slot goes at the front and the
                                        // rest is zero-filled. A one-word value v in a two-word
                                        // slot becomes [v, 0].
                                        Array.Clear(values, 0, values.Length);
                                        Array.Copy(longValues, 0, values, 0, longValues.Length);
                                    }
                                    itemInfo.DataList.AddRange(values);
                                }
                            }
                        }
                    }
                }
                // WordCount runs from the start address to the end of the last parameter. For
                // example, a start of 0400 and an end of 0410 with Size 2 gives 0x12, which is 18
                // words. The result is cast to ushort.
                if (!string.IsNullOrWhiteSpace(endParam?.Address) && !string.IsNullOrWhiteSpace(startParam?.Address))
                {
                    itemInfo.WordCount = (ushort)(endParam.Address.ConvertHexStringToUInt32() + endParam.Size - startParam.Address.ConvertHexStringToUInt32());
                    itemInfo.Id = (int)rw.Id;
                    parameterInfos.Add(itemInfo);
                }
            }
            return parameterInfos;
        }


        /// <summary>
        /// 依照位址設定參數
        /// </summary>
        /// <param name="address"></param>
        /// <param name="data"></param>
        /// <param name="confirmLoadParam"></param>
        /// <returns></returns>
        public bool SetCpuParameterByAddress(string address, string data, Func<IDdfParameterValue, bool> confirmLoadParam)
        {
            // Addresses are compared as parsed integers rather than as strings, so "404" and
            // "0404" find the same parameter.
            var parameters = _parameterDataCreator.GetDdfParameterValuesList().Cast<DdfParameterValue>();
            var ddfParameter = parameters.FirstOrDefault(x =>
                                !string.IsNullOrWhiteSpace(x.Address) &&
                                x.Address.ConvertHexStringToInt32() == address.ConvertHexStringToInt32());
            if (ddfParameter == null)
            {
                return false;
            }
            // Only the first ParamRW group whose number list contains the parameter is used. If
            // the address matches no parameter, or the parameter is in no group, the method
            // returns false and changes nothing.
            var paramRW = DdfInfo.UserDefine.PLC.ParamRWList.FirstOrDefault(x => x.ParamNo.SplitParamNoToList().Contains(ddfParameter.Param_N));
            if (paramRW == null)
            {
                return false;
            }

            // Once any "0x" text is removed, data is read as plain hex, four characters per word.
            // sameParamRWCurrentIndex is a character position into data.
            data = data.Replace("0x", string.Empty);
            var paramNoList = paramRW.ParamNo.SplitParamNoToList();
            uint sameParamRWCurrentIndex = 0;
            // Starts at the addressed parameter and runs to the end of its group. Parameters
            // listed before it in the group are never touched.
            for (var i = paramNoList.IndexOf(ddfParameter.Param_N); i < paramNoList.Count; i++)
            {
                //取得記憶體相鄰的下個Parameter
                var tempParameter = parameters.FirstOrDefault(x => x.Param_N == paramNoList[i]);
                if (tempParameter != null)
                {
                    // The first branch runs for the addressed parameter, which is read from the
                    // start of data. Later parameters go through the else branch and add their
                    // offset from the previous parameter before reading.
                    if (i == paramNoList.IndexOf(ddfParameter.Param_N))
                    {
                        // size is in bytes (Size words × 2), so the value takes size × 2 hex
                        // characters. For Size 2 that is 8 characters, and the index then moves to
                        // 8.
                        var size = tempParameter.Size * 2;
                        if (data.Length < size * 2)
                        {
                            // Only a first parameter too short to fill counts as failure. A later
                            // parameter that runs past the end of data ends the loop with true,
                            // leaving the values already set in place.
                            return false;
                        }
                        var subValue = data.Substring(0, (int)size * 2);
                        var sameParam = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);

                        // With no confirmation delegate, or no matching parameter definition, the
                        // value is always loaded. A declined parameter is skipped, but its width
                        // is still added to the index.
                        if (sameParam == null || confirmLoadParam == null || confirmLoadParam.Invoke(tempParameter))
                        {
                            // When a u8 parameter has Field equal to "30", its hex is decoded to a
                            // Unicode string and encoded back to Unicode bytes. Other u8
                            // parameters go through the ANSI conversion and Encoding.Default
                            // instead. All remaining types are stored as the raw hex substring.
                            if (sameParam != null && sameParam.Type == "u8" && sameParam.Field == (30).ToString())
                            {
                                subValue = subValue.ConvertHexStringToUnicodeString();
                                var temp = System.Text.Encoding.Unicode.GetBytes(subValue).ByteArrayToHexString();
                                SetParameterValue(tempParameter, temp);
                            }
                            else if (sameParam != null && sameParam.Type == "u8")
                            {
                                subValue = subValue.ConvertHexStringToAnsiString();
                                var temp = System.Text.Encoding.Default.GetBytes(subValue).ByteArrayToHexString();
                                SetParameterValue(tempParameter, temp);
                            }
                            else
                            {
                                SetParameterValue(tempParameter, subValue);
                            }
                        }
                        sameParamRWCurrentIndex += size * 2;
                    }
                    else
                    {
                        var prevParameter = parameters.FirstOrDefault(x => x.Param_N == paramNoList[i - 1]);
                        //address是hexstring,ex: "0404"
                        var baseAddressIndexOffset = ParameterOperator.GetAddressOffset(tempParameter, prevParameter);
                        // Moves the index by the address offset that
                        // ParameterOperator.GetAddressOffset reports between this parameter and
                        // the previous one in the list. The offset is in words, times four hex
                        // characters per word. This is added on top of the previous parameter's
                        // own width, which was already added.
                        sameParamRWCurrentIndex += baseAddressIndexOffset * 2 * 2;
                        //因為Data顯示用Char，將Data集中的字串取代
                        var size = tempParameter.Size * 2;
                        if (sameParamRWCurrentIndex + (size * 2) > data.Length)
                        {
                            return true;
                        }
                        var subValue = data.Substring((int)sameParamRWCurrentIndex, (int)size * 2);
                        var sameParam = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);
                        if (sameParam == null || confirmLoadParam == null || confirmLoadParam.Invoke(tempParameter))
                        {
                            if (sameParam != null && sameParam.Type == "u8" && sameParam.Field == (30).ToString())
                            {
                                subValue = subValue.ConvertHexStringToUnicodeString();
                                var temp = System.Text.Encoding.Unicode.GetBytes(subValue).ByteArrayToHexString();
                                SetParameterValue(tempParameter, temp);
                            }
                            else if (sameParam != null && sameParam.Type == "u8")
                            {
                                subValue = subValue.ConvertHexStringToAnsiString();
                                var temp = System.Text.Encoding.Default.GetBytes(subValue).ByteArrayToHexString();
                                SetParameterValue(tempParameter, temp);

                            }
                            else
                            {
                                SetParameterValue(tempParameter, subValue);

                            }
                        }
                        // The width is added whether or not the parameter was loaded, so a
                        // declined parameter does not shift later values.
                        sameParamRWCurrentIndex += size * 2;
                    }
                }
            }
            return true;

            // Writing goes through the same swap decision as GetCpuParameterInfoList reading, so a
            // value read out and written back keeps its word order.
            bool SetParameterValue(IDdfParameterValue parameter, string value)
            {
                bool isNeedSwapOnCommunication = IsParameterValueNeedWordSwapOnCommunication(parameter);
                return (parameter as DdfParameterValue).SetCommunicationValue(value, isNeedSwapOnCommunication);
            }
        }
        #endregion IAsCpuParameter

        /// <summary>
        /// Returns false for every parameter, so neither packing nor loading swaps words for this
        /// device.
        /// </summary>
        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            return false;
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is DdfParameterValue)
            {
                switch (e.PropertyName)
                {
                    case "Value":
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns false for every slot change, whatever the port or slot type.
        /// </summary>
        protected override bool FunctionCardSlotChangedEvent(int? functionCardPhysicalPortId, FunctionCardSlotType slotType)
        {
            return false;
        }

        #region IOLinkMaster 

        /// <summary>
        /// Port 0 is the upper function card slot and port 1 the lower one, as drawn by
        /// GetFunctionCardSlotImagePosition.
        /// </summary>
        public static readonly ushort Card1_PhysicalPort_Id = 0;
        public static readonly ushort Card2_PhysicalPort_Id = 1;
        #endregion

        public override RectangleF GetExtensionIOImagePosition()
        {
            //圖片長度
            const float X_LINE_LENGTH = 15;
            //Led指示燈 與 邊界距離
            float imgDraWingModuleHeight = Image.Height;
            // The drawable height is the module height minus padding at top and bottom. The image
            // offsets below are scaled by nowHeight / Image.Height. For example, if nowHeight is
            // 100 and Image.Height is 50, then X is 26 and Width is 30.
            var nowHeight = SolsaVel.Define.Appearance.AppearanceDefine.MODULE_HEIGHT - SolsaVel.Define.Appearance.AppearanceDefine.PADDING_SIZE - SolsaVel.Define.Appearance.AppearanceDefine.PADDING_SIZE;
            float LED_TO_TOP = 13;
            return new RectangleF()
            {
                X = LED_TO_TOP * nowHeight / imgDraWingModuleHeight,
                Y = 0,
                Width = X_LINE_LENGTH * nowHeight / imgDraWingModuleHeight,
                Height = nowHeight
            };
        }
        public override RectangleF GetFunctionCardSlotImagePosition(int? functionCardPhysicalPortId)
        {
            RectangleF rect = new RectangleF();
            const float CF01_CARD_SIZE = 8;
            var imgDraWingModuleHeight = Image.Height;
            // The slot sizes are scaled by 41 / Image.Height. With an image height of 82 the
            // factor is 0.5, so the upper slot gets X 1.75, Y 4.1, Width 4 and Height 13.2.
            float scaleBackImg = 41f / Image.Height;
            float PADDING_LEFT = 3.5f;
            float CF01_LENGTH = 26.4f;
            // A null port ID, or one matching neither card, returns an empty rectangle at the
            // origin.
            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                rect.X = PADDING_LEFT * scaleBackImg;
                rect.Y = 8.2f * scaleBackImg;
                rect.Width = CF01_CARD_SIZE * scaleBackImg;
                rect.Height = CF01_LENGTH * scaleBackImg;
            }
            else if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                rect.X = PADDING_LEFT * scaleBackImg;
                // The lower slot differs from the upper one only in its Y offset, 42 instead of
                // 8.2.
                rect.Y = 42 * scaleBackImg;
                rect.Width = CF01_CARD_SIZE * scaleBackImg;
                rect.Height = CF01_LENGTH * scaleBackImg;
            }
            return rect;
        }

        public override RectangleF GetErrorLight()
        {
            // Only a position is set here, 4.5 right of the image's horizontal center and 4 down.
            // Width and Height stay zero.
            return new RectangleF()
            {
                X = Image.Width / 2 + 4.5f,
                Y = 4f
            };
        }

        /// <summary>
        /// Upload and download are both disabled for this module, while scan and online are both
        /// enabled.
        /// </summary>
        public override bool SupportUpload => false;

        public override bool SupportDownload => false;

        public override bool SupportScan => true;

        public override bool SupportOnline => true;

    }
}
