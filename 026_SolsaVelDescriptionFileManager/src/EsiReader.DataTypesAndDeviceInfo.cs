/*
 * Translates ESI data type names into fixed ushort codes, zero-value default strings and array
 * length and base-type pairs, and answers device questions by delegating to EsiDbOperator, ESI
 * file checking and EsiParser. The type helpers work only on strings, and each one trims and
 * upper-cases its input first, so names match whatever their case or surrounding spaces. The
 * device helpers follow a chain: an id or device identity is resolved to an ESI file path, the
 * file is checked and parsed, and the result comes back as a MyResult whose failure carries the
 * first error met. Two static caches shared across the partial class hold product info by id and
 * parsed devices by IEsiDevice; in this file, entries are only ever added and read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Xml;
using SolsaVel.DescriptionFile.Xml.ESI;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.DescriptionFile.RepositoryOperator;
using SolsaVel.DescriptionFile.Parser.ESI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Manager
{
   public static partial class EsiReader
   {
      #region GetEsiBaseDataTypeIndex
      /// <summary>
      /// Maps a base data type name to its fixed ushort code. Array names are tried first through
      /// GetEsiArrayDataTypeIndex, then the known scalar names, then STRING(n); anything else is a
      /// failure naming the unsupported type.
      /// </summary>
      public static MyResult<ushort> GetEsiBaseDataTypeIndex(string baseDataType)
      {
         string errorMessage = string.Empty;

         #region Check baseDataType is null or white space.
         // Normalising here lets "  dint " and "DINT" reach the same case; a null input stays null
         // and fails the check below.
         baseDataType = baseDataType?.Trim().ToUpperInvariant() ?? null;

         if (string.IsNullOrWhiteSpace(baseDataType))
         {
            return MyResult<ushort>.Failure("Base data type is null or white space.");
         }
         #endregion

         #region Return ArrayDataTypeIndex if ture
         // If the array lookup reports success, its result is returned unchanged and the scalar
         // switch is never reached.
         var isArrayResult = GetEsiArrayDataTypeIndex(baseDataType);

         if (isArrayResult.Result)
         {
            return isArrayResult;
         }
         #endregion

         // "BOOL" and "BIT" share one code, while "BIT1" to "BIT16" each get their own consecutive
         // code, from 0x0030 for BIT1 up to 0x003F for BIT16.
         switch (baseDataType)
         {
            #region Bool
            case "BOOL":
            case "BIT":
            {
               return MyResult<ushort>.OK(0x0001);
            }
            #endregion
            #region Byte
            case "BYTE":
            {
               return MyResult<ushort>.OK(0x001E);
            }
            #endregion
            #region  Word
            case "WORD":
            {
               return MyResult<ushort>.OK(0x001F);
            }
            #endregion
            #region DWord
            case "DWORD":
            {
               return MyResult<ushort>.OK(0x0020);
            }
            #endregion

            #region Bit
            case "BIT1":
            {
               return MyResult<ushort>.OK(0x0030);
            }
            case "BIT2":
            {
               return MyResult<ushort>.OK(0x0031);
            }
            case "BIT3":
            {
               return MyResult<ushort>.OK(0x0032);
            }
            case "BIT4":
            {
               return MyResult<ushort>.OK(0x0033);
            }
            case "BIT5":
            {
               return MyResult<ushort>.OK(0x0034);
            }
            case "BIT6":
            {
               return MyResult<ushort>.OK(0x0035);
            }
            case "BIT7":
            {
               return MyResult<ushort>.OK(0x0036);
            }
            case "BIT8":
            {
               return MyResult<ushort>.OK(0x0037);
            }
            case "BIT9":
            {
               return MyResult<ushort>.OK(0x0038);
            }
            case "BIT10":
            {
               return MyResult<ushort>.OK(0x0039);
            }
            case "BIT11":
            {
               return MyResult<ushort>.OK(0x003A);
            }
            case "BIT12":
            {
               return MyResult<ushort>.OK(0x003B);
            }
            case "BIT13":
            {
               return MyResult<ushort>.OK(0x003C);
            }
            case "BIT14":
            {
               return MyResult<ushort>.OK(0x003D);
            }
            case "BIT15":
            {
               return MyResult<ushort>.OK(0x003E);
            }
            case "BIT16":
            {
               return MyResult<ushort>.OK(0x003F);
            }
            #endregion

            #region SInt
            case "SINT":
            {
               return MyResult<ushort>.OK(0x0002);
            }
            #endregion
            #region Int
            case "INT":
            {
               return MyResult<ushort>.OK(0x0003);
            }
            case "INT24":
            {
               return MyResult<ushort>.OK(0x0010);
            }
            #endregion
            #region DInt
            case "DINT":
            {
               return MyResult<ushort>.OK(0x0004);
            }
            #endregion
            #region IntX
            case "INT40":
            {
               return MyResult<ushort>.OK(0x0012);
            }
            case "INT48":
            {
               return MyResult<ushort>.OK(0x0013);
            }
            case "INT56":
            {
               return MyResult<ushort>.OK(0x0014);
            }
            #endregion
            #region LInt
            case "LINT":
            {
               return MyResult<ushort>.OK(0x0015);
            }
            #endregion

            #region USInt
            case "USINT":
            {
               return MyResult<ushort>.OK(0x0005);
            }
            #endregion
            #region UInt
            case "UINT":
            {
               return MyResult<ushort>.OK(0x0006);
            }
            case "UINT24":
            {
               return MyResult<ushort>.OK(0x0016);
            }
            #endregion
            #region UDInt
            case "UDINT":
            {
               return MyResult<ushort>.OK(0x0007);
            }
            #endregion
            #region UIntX
            case "UINT40":
            {
               return MyResult<ushort>.OK(0x0018);
            }
            case "UINT48":
            {
               return MyResult<ushort>.OK(0x0019);
            }
            case "UINT56":
            {
               return MyResult<ushort>.OK(0x001A);
            }
            #endregion
            #region ULInt
            case "ULINT":
            {
               return MyResult<ushort>.OK(0x001B);
            }
            #endregion

            #region Real
            case "REAL":
            {
               return MyResult<ushort>.OK(0x0008);
            }
            #endregion
            #region LReal
            case "LREAL":
            {
               return MyResult<ushort>.OK(0x0011);
            }
            #endregion

            default:
               {
                  // The pattern is anchored only at the start, so any name beginning with STRING
                  // and digits in parentheses matches: "string(16)" becomes "STRING(16)" and
                  // returns 0x0009, whatever the length.
                  if (Regex.Match(baseDataType, @"^STRING\((\d+)\)").Success)
                  {
                     return MyResult<ushort>.OK(0x0009);
                  }

                  // The message shows the trimmed, upper-cased form, not the caller's original
                  // text.
                  return MyResult<ushort>.Failure($"Not support data type: '{baseDataType}' !");
               }
         }
      }
      #endregion

      #region GetDefaultValue
      /// <summary>
      /// Returns the text of a zero value typed to match each data type name. An empty or blank
      /// name gives string.Empty, while an unknown name, including STRING(n) and array names, gives
      /// null, so callers can tell the two cases apart.
      /// </summary>
      public static string GetDefaultValue(string dataType)
      {
         dataType = dataType?.Trim().ToUpperInvariant() ?? null;

         if (string.IsNullOrWhiteSpace(dataType))
         {
            return string.Empty;
         }

         string dataTypeName = dataType;
         switch (dataTypeName)
         {
            #region Bool
            case "BOOL":
            case "BIT":
            {
               // bool.ToString yields "False", not "0", so boolean types are the only ones whose
               // default is not a digit.
               return false.ToString();
            }
            #endregion
            #region Byte
            case "BYTE":
            case "USINT":
            {
               return ((Byte)0x00).ToString();
            }
            #endregion
            #region Word
            case "WORD":
            {
               return ((UInt16)0x0000).ToString();
            }
            #endregion
            #region DWord
            case "DWORD":
            case "UINT24":
            case "UDINT":
            {
               return ((UInt32)0x00000000).ToString();
            }
            #endregion
            #region Bit
            case "BIT1":
            case "BIT2":
            case "BIT3":
            case "BIT4":
            case "BIT5":
            case "BIT6":
            case "BIT7":
            case "BIT8":
            {
               // BIT1 to BIT8 default through a Byte and BIT9 to BIT16 through a UInt16, but both
               // give the text "0".
               return ((Byte)0x00).ToString();
            }
            case "BIT9":
            case "BIT10":
            case "BIT11":
            case "BIT12":
            case "BIT13":
            case "BIT14":
            case "BIT15":
            case "BIT16":
            case "UINT":
            {
               return ((UInt16)0x0000).ToString();
            }
            #endregion
            #region SInt
            case "SINT":
            {
               return ((SByte)0x00).ToString();
            }
            #endregion
            #region Int
            case "INT":
            {
               return ((Int16)0x0000).ToString();
            }
            case "INT24":
            case "DINT":
            {
               // An untyped hex literal is an Int32, so INT24 and DINT both share this int zero.
               return (0x00000000).ToString();
            }
            case "INT40":
            case "INT48":
            case "INT56":
            case "LINT":
            {
               return ((Int64)0x0000000000000000).ToString();
            }
            #endregion
            #region UInt
            case "UINT40":
            case "UINT48":
            case "UINT56":
            case "ULINT":
            {
               return ((UInt64)0x0000000000000000).ToString();
            }
            #endregion
            #region Real
            case "REAL":
            {
               return ((Single)0x00000000).ToString();
            }
            #endregion
            #region LReal
            case "LREAL":
            {
               return ((Double)0x0000000000000000).ToString();
            }
            #endregion
            // Unlike the blank-input branch above, an unrecognised name returns null rather than
            // an empty string.
            default:
               {
                  return null;
               }
         }
      }
      #endregion

      #region IsArrayDataType
      /// <summary>
      /// Reports whether a name has the form "ARRAY [0..N] OF T", where T is one of BYTE, UINT,
      /// INT, SINT, DINT or UDINT. The name is upper-cased first, so "array [0..3] of byte" also
      /// matches.
      /// </summary>
      public static bool IsArrayDataType(string baseDataType)
      {
         string errorMessage = string.Empty;

         #region Check baseDataType is null or white space.
         baseDataType = baseDataType?.Trim().ToUpperInvariant() ?? null;

         if (string.IsNullOrWhiteSpace(baseDataType))
         {
            return false;
         }
         #endregion
         // The single \s between tokens means exactly one whitespace character is allowed at each
         // place, and the whole string must match because of ^ and $.
         string pattern = @"^ARRAY\s\[0..(\d+)\]\sOF\s(BYTE|UINT|INT|SINT|DINT|UDINT)$";

         try
         {
            return Regex.IsMatch(baseDataType, pattern);
         }
         catch
         {
            // Any exception raised by the regex match is turned into a plain false.
            return false;
         }
      }
      #endregion

      #region GetArrayDataTypeInfo
      /// <summary>
      /// Extracts the element count and base type by splitting the string, with no regex. For
      /// example, "ARRAY [0..7] OF BYTE" gives base type "BYTE" (the last space-separated token)
      /// and length 8: the text before "]" is "ARRAY [0..7", its last dot-separated piece is "7",
      /// and the upper bound plus one is the count.
      /// </summary>
      public static MyResult<(int arrayLength, string arrayBaseType)> GetArrayDataTypeInfo(string arrayType)
      {
         // This method neither trims nor upper-cases, so the base type keeps the caller's casing
         // and any trailing space leaves it empty.
         string baseType = arrayType.Split(new[] { ' ' }).Last();
         var lengthTemp = arrayType.Split(new[] { ']' }).First().Split(new[] { '.' }).Last();
         // If the piece before "]" is not plain digits, Convert.ToInt32 throws instead of
         // returning a Failure result.
         return MyResult<(int arrayLength, string arrayBaseType)>.OK((Convert.ToInt32(lengthTemp) + 1, baseType));
      }
      #endregion

      #region GetEsiDeviceIdByEsiDeviceItem
      /// <summary>
      /// Builds a temporary EsiDevice from the three identity values and looks it up the same way
      /// as an existing IEsiDevice.
      /// </summary>
      public static MyResult<int> GetEsiDeviceIdByEsiDeviceItem(uint vendorId, uint productCode, uint revisionNo)
      {
         var esiDevice = new EsiDevice()
         {
            VendorId = vendorId,
            ProductCode = productCode,
            RevisionNo = revisionNo
         };

         return GetEsiDeviceIdByEsiDevice(esiDevice);
      }
      #endregion

      #region GetEsiDeviceIdByEsiDevice
      /// <summary>
      /// Pure pass-throughs to EsiDbOperator; this method and the next four add no checks or
      /// caching of their own.
      /// </summary>
      public static MyResult<int> GetEsiDeviceIdByEsiDevice(IEsiDevice esiDevice)
      {
         return EsiDbOperator.GetEsiDeviceIdByEsiDevice(esiDevice);
      }
      #endregion

      #region GetMostCompatibleDiaDeviceIdByEsiDevice
      public static MyResult<int> GetMostCompatibleDiaDeviceIdByEsiDevice(IEsiDevice esiDevice)
      {
         return EsiDbOperator.GetMostCompatibleDiaDeviceIdByEsiDevice(esiDevice);
      }
      #endregion

      #region GetVendorNameByEsiDevice
      public static string GetVendorNameByEsiDevice(IEsiDevice esiDevice)
      {
         return EsiDbOperator.GetVendorNameByEsiDevice(esiDevice);
      }
      #endregion

      #region GetDeviceNameByEsiDevice
      public static string GetDeviceNameByEsiDevice(IEsiDevice esiDevice)
      {
         return EsiDbOperator.GetDeviceNameByEsiDevice(esiDevice);
      }
      #endregion

      #region GetDescriptionByEsiDevice
      public static string GetDescriptionByEsiDevice(IEsiDevice esiDevice)
      {
         return EsiDbOperator.GetDescriptionByEsiDevice(esiDevice);
      }
      #endregion

      #region GetProductInfo
      /// <summary>
      /// Returns the network-view product info for a database id, filling _cacheProductInfoMap on
      /// the first successful lookup. A failed lookup is not cached, so it is tried against the
      /// database again on each call.
      /// </summary>
      public static MyResult<EsiNetworkViewProductInfo> GetEsiNetworkViewProductInfo(int esiDeviceId)
      {
         if (_cacheProductInfoMap.ContainsKey(esiDeviceId))
         {
            return MyResult<EsiNetworkViewProductInfo>.OK(_cacheProductInfoMap[esiDeviceId]);
         }

         // The operator returns one wide tuple; the fields after the seventh sit in a nested tuple
         // reached through Rest.Item1.
         var result = EsiDbOperator.GetProductInfo(esiDeviceId);

         if (!result.Result)
         {
            return MyResult<EsiNetworkViewProductInfo>.Failure(result.ErrorMessage);
         }

         var productInfo = result.ReturnValue;

         // Item5 holds the sub-device flag even though it is listed last here, and Item6 and Item7
         // are the product code and description.
         var productInstance = new EsiNetworkViewProductInfo()
         {
            GroupName = productInfo.Item1,
            GroupImage = productInfo.Item2,
            IsHideType = productInfo.Item3,
            Physics = productInfo.Item4,
            ProductCode = productInfo.Item6,
            ProductDescription = productInfo.Item7,
            ProductImage = productInfo.Rest.Item1.Item1,
            ProductName = productInfo.Rest.Item1.Item2,
            ProductRevisionNo = productInfo.Rest.Item1.Item3,
            VendorId = productInfo.Rest.Item1.Item4,
            VendorImage = productInfo.Rest.Item1.Item5,
            VendorName = productInfo.Rest.Item1.Item6,
            HasSubDevice = productInfo.Item5
         };

         // Reached only after a miss on ContainsKey above, so the Add does not meet an existing
         // key on this path.
         _cacheProductInfoMap.Add(esiDeviceId, productInstance);

         return MyResult<EsiNetworkViewProductInfo>.OK(productInstance);
      }
      #endregion

      #region GetEsiDeviceFolderPath
      /// <summary>
      /// Resolves a device to its folder path through the database layer and returns that result as
      /// is.
      /// </summary>
      public static MyResult<string> GetEsiDeviceFolderPath(IEsiDevice esiDevice)
      {
         return EsiDbOperator.GetEsiDeviceFolderPath(esiDevice);
      }
      #endregion

      #region IsEsiSubDevice
      /// <summary>
      /// Reports whether a stored device appears as a sub-device entry in its own ESI file. Failing
      /// to find the file path, to check the file, or to find the device record all give false
      /// rather than an error.
      /// </summary>
      public static bool IsEsiSubDevice(int esiDeviceId)
      {
         #region GetEsiFilePathByEsiDeviceId
         var esiFilePathResult = GetEsiFilePathByEsiDeviceId(esiDeviceId);

         if (!esiFilePathResult.Result)
         {
            return false;
         }
         #endregion

         #region CheckEsiFileAndGetEtherCATInfo
         // The parsed file contents supply the vendor id and the per-device SubDevice lists
         // compared below.
         var result = CheckEsiFileAndGetEtherCATInfo(esiFilePathResult.ReturnValue);

         if (!result.Result)
         {
            return false;
         }

         var info = result.ReturnValue;
         #endregion

         #region GetEsiDeviceByEsiDeviceId
         // The database record supplies the identity to compare against, so the file and the
         // database must agree on the vendor id, revision and product code for a match.
         var esiDeviceResult = EsiDbOperator.GetEsiDeviceByEsiDeviceId(esiDeviceId);

         if (!esiDeviceResult.Result)
         {
            return false;
         }

         var esiDevice = esiDeviceResult.ReturnValue;
         #endregion

         #region Check
         // Devices without a SubDevice list are skipped; the first entry that matches all three
         // values ends the search with true.
         foreach (var device in info.Descriptions.Devices)
         {
            if (device.SubDevice == null)
            {
               continue;
            }

            foreach (var item in device.SubDevice)
            {
               // The vendor id comes from the file's single Vendor element, so it is the same for
               // every sub-device; only revision and product code vary per entry.
               var vendorId = (uint)EsiConvert.ParseHexDecValue(info.Vendor.Id);
               var revisionNo = (uint)EsiConvert.ParseHexDecValue(item.RevisionNo);
               var productCode = (uint)EsiConvert.ParseHexDecValue(item.ProductCode);

               if (vendorId == esiDevice.VendorId &&
                   revisionNo == esiDevice.RevisionNo &&
                   productCode == esiDevice.ProductCode)
               {
                  return true;
               }
            }
         }
         #endregion

         return false;
      }
      #endregion

      #region GetEsiDeviceInfoByEsiDeviceId

      /// <summary>
      /// Resolves an id to its IEsiDevice, then returns the parsed device, caching it by that
      /// IEsiDevice. Only successful, non-null results are added, so failures are parsed again on
      /// the next call.
      /// </summary>
      public static MyResult<IDevice> GetEsiDeviceInfoByEsiDeviceId(int esiDeviceId)
      {
         var esiDeviceResult = EsiDbOperator.GetEsiDeviceByEsiDeviceId(esiDeviceId);

         if (!esiDeviceResult.Result)
         {
            return MyResult<IDevice>.Failure(esiDeviceResult.ErrorMessage);
         }

         var esiDevice = esiDeviceResult.ReturnValue;

         // The cache is keyed by the IEsiDevice instance from the database, so hits depend on how
         // that type compares for equality.
         if (_cacheDeviceInfoMap.ContainsKey(esiDevice))
         {
            return MyResult<IDevice>.OK(_cacheDeviceInfoMap[esiDevice]);
         }

         var result = GetEsiDeviceInfoByEsiDevice(esiDevice);

         if (result.Result == false)
         {
            return result;
         }

         // A success result carrying null is turned into a failure here so that null is never
         // stored in the cache.
         if (result.ReturnValue == null)
         {
            return MyResult<IDevice>.Failure("Esi device cannot be null.");
         }

         _cacheDeviceInfoMap.Add(esiDevice, result.ReturnValue);

         return MyResult<IDevice>.OK(result.ReturnValue);
      }

      /// <summary>
      /// Checks the shared device cache but does not add to it; only the id-based method above
      /// fills it. On a miss, it resolves the file path, normalises it, checks the file and then
      /// parses the requested device from it.
      /// </summary>
      public static MyResult<IDevice> GetEsiDeviceInfoByEsiDevice(IEsiDevice esiDevice)
      {
         if (_cacheDeviceInfoMap.ContainsKey(esiDevice))
         {
            return MyResult<IDevice>.OK(_cacheDeviceInfoMap[esiDevice]);
         }

         #region GetEsiFilePathByEsiDevice
         var esiFilePathResult = GetEsiFilePathByEsiDevice(esiDevice);

         if (!esiFilePathResult.Result)
         {
            return MyResult<IDevice>.Failure(esiFilePathResult.ErrorMessage);
         }
         #endregion

         #region GetFullPath
         var esiFilePath = string.Empty;

         try
         {
            // GetFullPath turns a relative stored path into an absolute one; its exceptions, such
            // as invalid path characters, become a Failure carrying the exception message.
            esiFilePath = System.IO.Path.GetFullPath(esiFilePathResult.ReturnValue);
         }
         catch (Exception ex)
         {
            return MyResult<IDevice>.Failure(ex.Message);
         }

         #endregion

         #region CheckEsiFileAndGetEtherCATInfo
         // Checking the file before parsing means a malformed file is reported with the checker's
         // message instead of the parser's.
         var checkEtherCatResult = CheckEsiFileAndGetEtherCATInfo(esiFilePath);

         if (!checkEtherCatResult.Result)
         {
            return MyResult<IDevice>.Failure(checkEtherCatResult.ErrorMessage);
         }
         #endregion

         #region GetEsiDevice

         var warningLogs = new List<string>();

         // The out parameter replaces the list created above, so warningLogs holds whatever the
         // parser returned.
         var getEsiDeviceResult = EsiParser.GetEsiDevice(esiFilePath, esiDevice, out warningLogs);

         if (!getEsiDeviceResult.Result)
         {
            return getEsiDeviceResult;
         }

         // Warnings are logged only when parsing succeeded, since a failed parse returns before
         // this point.
         if (warningLogs.Any())
         {
            warningLogs.ForEach(warning =>
            {
               Common.Logger.Log.Write(Define.Enum.Level.Warn, warning);
            });
         }
         #endregion

         return MyResult<IDevice>.OK(getEsiDeviceResult.ReturnValue);
      }
      #endregion

      #region GetEsiModuleInformation
      /// <summary>
      /// Returns only the module's type value and display name from the full module info, passing
      /// through any lookup failure message.
      /// </summary>
      public static MyResult<(string moduleType, string moduleDisplayName)> GetEsiModuleInformation(IEsiDevice esiDevice, uint moduleIdent)
      {
         #region GetEsiModuleInfo
         var moduleInfoResult = GetEsiModuleInfo(esiDevice, moduleIdent);

         if (!moduleInfoResult.Result)
         {
            return MyResult<(string moduleType, string moduleDisplayName)>.Failure(moduleInfoResult.ErrorMessage);
         }

         var moduleInfo = moduleInfoResult.ReturnValue;
         #endregion

         return MyResult<(string moduleType, string moduleDisplayName)>.OK((moduleInfo.Type.Value, moduleInfo.DisplayName));
      }
      #endregion

      #region GetPdoListsByModuleIdent
      /// <summary>
      /// Gives the Rx and Tx PDO lists of the module with the given ident on the device's ESI
      /// entry, returning true when that module is found.
      /// </summary>
      public static bool GetPdoListsByModuleIdent(IDevice device, uint moduleIdent, out IReadOnlyList<IPdoType> rxPdoList, out IReadOnlyList<IPdoType> txPdoList)
      {
         // Both outputs are set to empty lists first, so on a false return the caller gets empty
         // lists, not null.
         rxPdoList = new List<IPdoType>();
         txPdoList = new List<IPdoType>();

         #region GetEsiModuleInfo
         var moduleInfoResult = GetEsiModuleInfo(device.EsiDevice, moduleIdent);

         if (!moduleInfoResult.Result)
         {
            return false;
         }

         var moduleInfo = moduleInfoResult.ReturnValue;
         #endregion

         rxPdoList = moduleInfo.RxPdoList;
         txPdoList = moduleInfo.TxPdoList;

         return true;
      }
      #endregion

      #region GetDeviceDefaultInitCmdInfo
      /// <summary>
      /// Pairs each of the device's CoE init commands with the object dictionary entry at the same
      /// index and subindex. An init command with no match is still included, with a null object,
      /// so the list follows the InitCmd order in full.
      /// </summary>
      public static List<(IDeviceInitCmdInfo defaultInit, ObjectBase objectItem)> GetDeviceDefaultInitCmdInfo(IDevice device)
      {
         var result = new List<(IDeviceInitCmdInfo defaultInit, ObjectBase objectItem)>();

         // The object dictionary is built before the mailbox check, so a device without CoE still
         // pays for that lookup and then gets an empty list.
         var objectinformationList = GetObjectInfoDictionaryByDevice(device);

         if (device.Mailbox == null || device.Mailbox.Coe == null)
         {
            return result;
         }

         foreach (var defaultInit in device.Mailbox.Coe.InitCmd)
         {
            // Commands flagged as overwritten by a module are left out here; a null flag is
            // treated the same as false.
            if (defaultInit.OverwrittenByModule.HasValue)
            {
               if (defaultInit.OverwrittenByModule.Value == true)
               {
                  continue;
               }
            }

            ObjectBase objectItem = null;
            // Only the first dictionary entry with a matching Index is considered, even if more
            // share that Index.
            var objectinformation = objectinformationList.FirstOrDefault(x => x.ObjectItem.Index == defaultInit.Index);

            if (objectinformation != null)
            {
               // For example, a command with SubIndex 2 whose Index matches an entry whose own
               // SubIndex is 0 takes the sub-item with SubIndex 2 instead, or null if no sub-item
               // has it.
               if (objectinformation.ObjectItem.SubIndex == defaultInit.SubIndex)
               {
                  objectItem = objectinformation.ObjectItem;
               }
               else
               {
                  objectItem = objectinformation.ObjectSubItem.FirstOrDefault(x => x.SubIndex == defaultInit.SubIndex);
               }
            }

            result.Add((defaultInit, objectItem));
         }

         return result;
      }
      #endregion

      #region GetModuleDefaultInitCmdInfo
      /// <summary>
      /// Module version of the pairing above, using the module's own object dictionary and mailbox.
      /// Unlike the device version, no command is skipped, and an unknown module or a module
      /// without CoE gives an empty list.
      /// </summary>
      public static List<(IModuleInitCmdInfo defaultInit, ObjectBase objectItem)> GetModuleDefaultInitCmdInfo(IDevice device, uint moduleIdent)
      {
         var result = new List<(IModuleInitCmdInfo defaultInit, ObjectBase objectItem)>();

         var objectinformationList = GetObjectInfoDictionaryByModuleIdent(device, moduleIdent);

         var moduleInfoResult = GetEsiModuleInfo(device.EsiDevice, moduleIdent);

         if (!moduleInfoResult.Result)
         {
            return result;
         }

         var moduleInfo = moduleInfoResult.ReturnValue;

         if (moduleInfo.Mailbox == null || moduleInfo.Mailbox.Coe == null)
         {
            return result;
         }

         foreach (var defaultInit in moduleInfo.Mailbox.Coe.InitCmd)
         {
            ObjectBase objectItem = null;
            // The module's init command Index is nullable and is read through Value here, where
            // the device version compares the Index directly.
            var objectinformation = objectinformationList.FirstOrDefault(x => x.ObjectItem.Index == defaultInit.Index.Value);

            if (objectinformation != null)
            {
               if (objectinformation.ObjectItem.SubIndex == defaultInit.SubIndex)
               {
                  objectItem = objectinformation.ObjectItem;
               }
               else
               {
                  objectItem = objectinformation.ObjectSubItem.FirstOrDefault(x => x.SubIndex == defaultInit.SubIndex);
               }
            }

            result.Add((defaultInit, objectItem));
         }

         return result;
      }
      #endregion

      #region IsSupportedSlots
      /// <summary>
      /// True only when the device can be resolved and parsed and its Slot element is present; any
      /// failure along the way reads as "not supported".
      /// </summary>
      public static bool IsSupportedSlots(IEsiDevice esiDevice)
      {
         var deviceResult = GetEsiDeviceInfoByEsiDevice(esiDevice);

         if (!deviceResult.Result)
         {
            return false;
         }

         var device = deviceResult.ReturnValue;

         if (device?.Slot == null)
         {
            return false;
         }

         return true;
      }
      #endregion
   }
}
