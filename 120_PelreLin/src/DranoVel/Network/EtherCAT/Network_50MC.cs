/*
 * Models a limited-master EtherCAT network that runs its master clock in bus-shift mode and lays
 * out slave IO mappings as word-addressed AR tags. The whitelist station address bounds are
 * resolved in order: the XML rule manager's number restriction group, then a lookup by the
 * master's product code, then the base class values. These bounds feed both user messages.
 * AppendECatTagData walks the ordered slaves and aligns each mapping to a power-of-two word
 * boundary. It records a tag for each mapping that has a symbol and passes that tag to an optional
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Language;
using static SolsaVel.Common.Utility.RangeUtility;
using PelreLin.DranoVel.Network.EtherCAT.DistributedClock;
using PelreLin.DranoVel.Network.EtherCAT.Interface;
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
using PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml;

namespace PelreLin.DranoVel.Network.EtherCAT
{
  /// <summary>
  /// 代表一個 50MC EtherCAT Network 模組的物件
  /// </summary>
  public class Network_50MC : Network_LimitedMaster
  {
      #region Fields (3)
      /// <summary>
      /// 專案檔中固定的壓縮檔子物件名稱。理論上是任意檔名，不過還是固定下來好。
      /// </summary>
      const string ECAT_ZIP_PROJECT_NAME = "j.json";
      /// <summary>
      /// metadata檔的名稱
      /// </summary>
      const string ECAT_ZIP_METADATA_NAME = "m.json";

      /// <summary>
      /// Name of the number restriction group read from the XML rule manager; if no group has this
      /// name, the base whitelist bounds are used.
      /// </summary>
      const string NumberRestrictionApiSupportGroupName = "CANopenBuilderDevice";

      /// <summary>
      /// Tag addresses start at word 0; AppendECatTagData reads this through
      /// FirmwareIomappingOffset as its starting address.
      /// </summary>
      const int FIRMWARE_IOMAPPING_OFFSET = 0;
      #endregion Fields

      #region Constructors (2)
      public Network_50MC(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService
                          , Func<bool, ValueTuple<string, string>> getStationDirectoryPath, IIoMappingResetMessageBox ioMappingResetMessageBox)
      :base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, false, ioMappingResetMessageBox)
      {
          // Both constructors set BusShift after the base constructor runs, so the public and
          // factory paths give the same clock mode.
          MasterNode.DcMode = MasterDcMode.BusShift;
      }

      /// <summary>
      /// Takes an explicit rule manager; it is reached only through the static factory, which
      /// passes the default overwrite manager instance.
      /// </summary>
      private Network_50MC(ICustomizedEtherCATRuleManager manager, IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId
                           , IMessageBoxService messageBoxService, Func<bool, ValueTuple<string, string>> getStationDirectoryPath, IIoMappingResetMessageBox ioMappingResetMessageBox)
      :base(manager, referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, ioMappingResetMessageBox)
      {
          MasterNode.DcMode = MasterDcMode.BusShift;
      }
      #endregion Constructors

      #region Properties (8)


      public override bool LayoutWithProtocolHeaders
      {
          get { return true; }
      }

      /// <summary>
      /// 自訂裝置位置時的限制訊息說明
      /// </summary>
      public override string MessageSlaveOrderRule
      {
          get
          {
            var slaveType = new List<string>
            {
                "SOLRADEX-A2E",
                "SOLRADEX-A3E",
                "SOLRADEX-B3E",
                "SOLRADEX-E3E",
                "C2000",
                "C2000 Plus",
                "CH2000"
            };

            // Every slave type but the last is joined with the Chinese comma, and the last is
            // passed as its own argument so the message can phrase it separately; the list becomes
            // "SOLRADEX-A2E、…、C2000 Plus" plus "CH2000".
            return string.Format(Message_EtherCAT.ECAT_SLAVE_ORDER_RULE, WhiteListSlaveMinimumStationAddress
                                                                        , WhiteListSlaveMaximumStationAddress
                                                                        , string.Join(SolsaVel.Language.Common.ChineseComma ,slaveType.Take(slaveType.Count - 1))
                                                                        , slaveType.Last()
                                                                        , ThirdPartySlaveMinimumStationAddress
                                                                        , ThirdPartySlaveMaximumStationAddress);
          }
      }

      /// <summary>
      /// 加入白名單需輸入固定 StationAlias = pr0076 輸入 StationAddress 為 0~7 或 16~31.
      /// </summary>
      public override string MessageWhiteListHint
      {
          get
          {
              // Uses the same whitelist bound properties, so XML or product-code overrides also
              // change this hint.
              return string.Format(Message_EtherCAT.ECAT_WHITE_LIST_HINT_50MC, WhiteListSlaveMinimumStationAddress, WhiteListSlaveMaximumStationAddress);
          }
      }

  		 public override uint WhiteListSlaveMinimumStationAddress
  		 {
                get
                {
                    // The cast yields null for any other manager type, which sends the lookup to
                    // the product-code path.
                    var manager = OverwriteManager as XmlCustomizedEtherCATRuleManager;
                    if (manager != null)
                    {
                        var numberRestrictionGroup = manager.Restriction.NumberRestriction.NumberRestrictionGroups.FirstOrDefault(x => x.GroupName == NumberRestrictionApiSupportGroupName);
                        if (numberRestrictionGroup == null)
                        {
                            return base.WhiteListSlaveMinimumStationAddress;
                        }
                        else
                        {
                            // The lowest StartValue across all intervals wins; intervals starting
                            // at 0 and 16 give 0.
                            return numberRestrictionGroup.IdIntevals.Select(x => x.StartValue).Min();
                        }
                    }
                    else
                    {
                        // If no table entry matches the product code, FirstOrDefault returns null
                        // and reading the property throws; that exception, or a failed hex
                        // conversion, is caught and the base bound is returned.
                        try
                        {
                            // Reset Condition 須為同 0A03、0A07、0A13 規格 須為此次要下載之ENI Master才使用
                            var prodCode = MasterNode.ReferenceModule.ProdCode.ConvertHexStringToUInt32();
                            return SpecailApiSupportEcatMasterInformation.CANopenBuilderEcatMasterInformation.FirstOrDefault(x => x.ProdCode == prodCode)
                                                                         .WhiteListSlaveMinimumStationAddress;
                        }
                        catch
                        {
                            return base.WhiteListSlaveMinimumStationAddress;
                        }
                    }
                }
     		}

         public override uint WhiteListSlaveMaximumStationAddress
         {
                get
                {
                    var manager = OverwriteManager as XmlCustomizedEtherCATRuleManager;
                    if (manager != null)
                    {
                        var numberRestrictionGroup = manager.Restriction.NumberRestriction.NumberRestrictionGroups.FirstOrDefault(x => x.GroupName == NumberRestrictionApiSupportGroupName);
                        if (numberRestrictionGroup == null)
                        {
                            return base.WhiteListSlaveMaximumStationAddress;
                        }
                        else
                        {
                            // Each interval ends at StartValue + Length - 1; intervals {start 0,
                            // length 8} and {start 16, length 16} end at 7 and 31, so 31 is
                            // returned.
                            return numberRestrictionGroup.IdIntevals.Select(x => x.StartValue + x.Length - 1).Max();
                        }
                    }
                    else
                    {

                        try
                        {
                            // Reset Condition 須為同 0A03、0A07、0A13 規格 須為此次要下載之ENI Master才使用
                            var prodCode = MasterNode.ReferenceModule.ProdCode.ConvertHexStringToUInt32();
                            // Same product-code lookup as the minimum bound; an unmatched code
                            // falls through to the catch below.
                            return SpecailApiSupportEcatMasterInformation.CANopenBuilderEcatMasterInformation.FirstOrDefault(x => x.ProdCode == prodCode)
                                                                        .WhiteListSlaveMaximumStationAddress;
                        }
                        catch
                        {
                            return base.WhiteListSlaveMaximumStationAddress;
                        }
                    }
                }
     		}
     		
         public override uint ThirdPartySlaveMinimumStationAddress
         {
             // The third-party range is fixed at 65–72 whatever rule manager is set.
             get { return 65; }
         }

         public override uint ThirdPartySlaveMaximumStationAddress
         {
             get { return 72; }
         }

         protected override int FirmwareIomappingOffset
         {
             get { return FIRMWARE_IOMAPPING_OFFSET; }
         }

         protected override long FirmwareIomappingMax
         {
             // Upper limit of the AR word area used for firmware IO mapping.
             get { return 16384; }//Firmware Upload/Download IO address start  AR0000（0x0000)- AR 16384(4000)
         }

         protected override int THIRD_PARTY_SLAVE_ADDRESS_START
         {
             // Matches ThirdPartySlaveMinimumStationAddress.
             get { return 65; }
         }
         #endregion Properties

         /// <summary>
         /// Builds the network through the private constructor with the default overwrite manager
         /// singleton.
         /// </summary>
         public static Network_50MC GenerateNetwork_15MC(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService
                                                         , Func<bool, ValueTuple<string, string>> getStationDirectoryPath, IIoMappingResetMessageBox ioMappingResetMessageBox)
         {
             return new Network_50MC(ECatSettingOverwriteManagerDefault.Instance, referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, ioMappingResetMessageBox);
         }

  		#region Methods (4)
         /// <summary>
         /// Addresses count 16-bit words. On return, secName holds the number of tags created,
         /// startAddress holds the first offset, and addressLength holds the next free word.
         /// Because the start is 0, that next free word is also the total length.
         /// </summary>
         protected override MyResult<Dictionary<int, EcatTagInfo>> AppendECatTagData(List<NodeInfo_ECAT_DeviceBase> orderSlaves,
             Func<NodeInfo_ECAT_DeviceBase , IoMappingInfo, string , int , MyResult> appendData, 
             out int secName, out int startAddress, out int addressLength)
         {
             var dicTag = new Dictionary<int, EcatTagInfo>();
             secName = 0;
             var address = FirmwareIomappingOffset;
             
             startAddress = address;
             var ret = true;
             var errMsg = string.Empty;

             foreach (var device in orderSlaves)
             {
                 foreach (IoMappingInfo item in device.IoMappingImpl.IoMappings)
                 {
                     var tagName = @"AR" + address;
                     // -1 marks a word-level tag; BOOL and BIT types get 0 and a ".0" suffix on
                     // the tag name.
                     short bit = -1;
                     if ((item.DataType.ToString() == "BOOL") || (item.DataType.ToString() == "BIT"))
                     {
                         tagName += @".0";
                         bit = 0;
                     }
                     // charCount is the count of whole words and remain the leftover bits: BitLen
                     // 32 gives 2 and 0, BitLen 1 gives 0 and 1.
                     var charCount = item.BitLen / 16;
                     var remain = 0;
                     remain = item.BitLen % 16;
                     // Alignment depends only on the whole-word count. BitLen 32 aligns to 2 and
                     // BitLen 64 to 4. BitLen 1, 16 or 24 aligns to 1, so no padding is added.
                     int byteSize = GetAlignmentSize(charCount);
                     // Rounds up to the next multiple. For example, address 5 with alignment 2
                     // becomes (5/2+1)*2 = 6, and address 6 stays as it is.
                     address = address % byteSize == 0 ? address : ((address / byteSize) + 1) * byteSize;    // 處理 Word/Byte alignment
                     // The name is rebuilt from the aligned address so the tag points at the
                     // padded start.
                     tagName = @"AR" + address + (bit == 0 ? @".0" : string.Empty);

                     // The tag stores the aligned start offset, captured before the address
                     // advances past this entry.
                     var justOffsetBeforeAdded = address;
                     // A partial word takes a full word: BitLen 8 advances 1, and BitLen 24
                     // advances 1 + 1 = 2.
                     if (remain == 0)
                     {
                         address += charCount;
                     }
                     else
                     {
                         address += charCount + 1;
                     }
                    // Mappings without a symbol still take address space but get no tag and no
                    // dictionary key.
                    if (!string.IsNullOrWhiteSpace(item.Symbol))
                     {
                        // Keys run 0, 1, 2… in tag order; the first field combines device name and
                        // station address as "Name[addr]".
                        dicTag.Add(secName, new EcatTagInfo(item.DeviceName + @"[" + item.StationAddress +"]".ToString(),
                                                             item.StationAddress.ToString(), item.Name, tagName, item.DataType,
                                                             item.Symbol, item.Comment, justOffsetBeforeAdded, bit, item.BitLen));
                        // After the first callback failure, no more callbacks run, but tags and
                        // addresses are still built for the rest of the mappings. errMsg keeps the
                        // first failure's message.
                        if (appendData != null && ret == true)
                        {
                            MyResult result = appendData(device, item, tagName, secName);
                            if (!result.Result)
                            {
                                ret = false;
                                errMsg = result.ErrorMessage;
                            }
                        }
                        secName++;
                    }
                }
             }
             addressLength = address;
             // On failure the dictionary is discarded, but the out values are already set.
             if (!ret)
             {
                 return MyResult<Dictionary<int, EcatTagInfo>>.Failure(errMsg);                
             }
             return MyResult<Dictionary<int, EcatTagInfo>>.OK(dicTag);
         }

         /// <summary>
         /// Returns the smallest power of two at or above the input, which is the whole-word count
         /// from the caller: 0 or 1 gives 1, 3 gives 4, 5 gives 8.
         /// </summary>
         private static int GetAlignmentSize(int originByteSize)
         {
             if (originByteSize <= 1)
             {
                 return 1;
             }
             var i = 1;
             while (i < originByteSize)
             {
                 // Doubles 1, 2, 4… until the value reaches the requested size.
                 i <<= 1;
             }
             return i;
             
         }
        #endregion Methods
    }
}
