/*
 * Models one network module's configuration on top of the shared hardware configuration base,
 * adding a login password, OPC UA certificate lists and log tables, and reducing all of it to one
 * checksum. CalculateChecksum builds a single running int from three sources in fixed order: the
 * product code, description file version and every parameter value weighted by sort position; the
 * OPC UA trust and optional certificate lists; then each log table's rows. The validation methods
 * find their parameter groups by the localized names from FTP_NODE and OPCUA_NODE, so a group is
 * found only when its description file name matches the current UI culture's text, and a missing
 * group counts as valid. LOG_NODE is resolved once in the constructor, so log tables exist only if
 * that group was present then.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
#region using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using TEConcept.IOLink;

#endregion

namespace SolsaVel.Network.DeviceBase
{
    public sealed class AsFFTP01 : HardwareConfigurationImp, IIndustrialInternetOfThings
    {
        #region Define

        // ReSharper disable InconsistentNaming
        private readonly uint FTP_LISTEN_PORT_PARAM_NO          = 1;
        /// <summary>
        /// Parameter number read and written by IsOpcuaAllowAnonymous.
        /// </summary>
        private readonly uint OPCUA_ALLOW_ANONYMOUS_LOGIN_PARAM_NO = 26;
        /// <summary>
        /// Pairs of parameter number and whether an empty value is accepted, read by
        /// IsParameterFilename; the numbers come in groups of three, and the third of each group
        /// refuses empty input.
        /// </summary>
        private readonly List<(uint, bool)> LOG_FILENAME_PARAM_NO_LIST = new()
        {
            (37, true),
            (38, true),
            (40, false),
            (58, true),
            (59, true),
            (61, false),
            (79, true),
            (80, true),
            (82, false),
            (100, true),
            (101, true),
            (103, false)
        };
        // ReSharper restore InconsistentNaming
        #endregion

        public AsFFTP01(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // Password starts as an empty string rather than null.
            ResetPassword();
            // This is null when the description file has no group named LOG_NODE.
            // CalculateChecksum then skips the log section.
            LogSettingInformation = GetLogSettingInformation();
            // Starts with a fresh certification holder whose OPC UA lists feed section 2 of the
            // checksum and whose MQTT files feed section 1.
            CertificationInformation = new CertificationInformation();
        }

        /// <summary>
        /// Copies Password and assigns the source's LogSettingInformation and
        /// CertificationInformation, which are get-only, so the copy keeps what the source held
        /// instead of rebuilding them from the description file.
        /// </summary>
        public AsFFTP01(AsFFTP01 asFFTP01) : base(asFFTP01)
        {
            Password = asFFTP01.Password;
            LogSettingInformation = asFFTP01.LogSettingInformation;
            CertificationInformation = asFFTP01.CertificationInformation;
        }

        public string Password            { get; set; }
        public CertificationInformation CertificationInformation { get; }
        public LogSettingInformation LogSettingInformation        { get; }

        // ReSharper disable once InconsistentNaming
        public string FTP_NODE => CultureInfo.CurrentUICulture.ToString() switch
        {
            "zh-TW" => "FTP 伺服器設定",
            "zh-CN" => "FTP 服务器设置",
            _       => "FTP Server Setting"
        };

        // ReSharper disable once InconsistentNaming
        public string OPCUA_NODE => CultureInfo.CurrentUICulture.ToString() switch
        {
            "zh-TW" => "OPC UA 伺服器設定",
            "zh-CN" => "OPC UA 服务器设置",
            _       => "OPC UA Server Setting"
        };

        // ReSharper disable once InconsistentNaming
        public string OPCUA_MANAGEMENT_NODE => CultureInfo.CurrentUICulture.ToString() switch
        {
            "zh-TW" => "OPC UA 伺服器憑證管理",
            "zh-CN" => "OPC UA 服务器证书管理",
            _       => "OPC UA Server Certification Management"
        };

        // ReSharper disable once InconsistentNaming
        public string LOG_NODE => CultureInfo.CurrentUICulture.ToString() switch
        {
            "zh-TW" => "Log 設定",
            "zh-CN" => "Log 设置",
            _       => "Log Setting"
        };

        /// <summary>
        /// The getter returns false when parameter 26 is absent or its GetValue result is anything
        /// other than "1".
        /// </summary>
        public bool IsOpcuaAllowAnonymous
        {
            get => ParameterBehavior.DdfParameterValueList
                                   .FirstOrDefault(x => x.Param_N == OPCUA_ALLOW_ANONYMOUS_LOGIN_PARAM_NO)
                                  ?.GetValue() == "1";
            set
            {
                string strValue = value ? "0x0001" : "0x0000";
                ParameterBehavior.DdfParameterValueList
                                .FirstOrDefault(x => x.Param_N == OPCUA_ALLOW_ANONYMOUS_LOGIN_PARAM_NO)
                                .SetValue(strValue);
            }
        }

        public void ResetPassword()
        {
            Password = string.Empty;
        }

        /// <summary>
        /// Displays the device as its product type from the description file.
        /// </summary>
        public override string ToString()
        {
            return DdfInfo.Product.ProductInformation.ProdType;
        }

        /// <summary>
        /// Weights make the sum order-sensitive: moving a value to another parameter, list position
        /// or table changes the result even when the raw bytes are identical.
        /// </summary>
        public uint CalculateChecksum()
        {
            #region 1. Product Code, Description File Version and P1-XX, Constant, U8 Fields

            #region 1.1 Product Code

            string prodCode      =  DdfInfo.Product.ProductInformation.ProdCode;
            int    checksum = 0;

            // Only the last seven characters of the product code count, so the code must have at
            // least seven characters or Substring throws.
            checksum += prodCode.Substring(prodCode.Length - 7, 7)
                                .ConvertHexStringToInt32();

            #endregion

            #region 1.2 Description File Version and P1-XX, Constant, U8 Fields

            // The description file version is added once, without a weight.
            checksum += (int) DataConvert.GetDdfVersionFromString(CurrentDdfVersion);
            // n is the 1-based rank of each parameter after sorting.
            int n = 1;

            // Sorting by Param_N keeps weights independent of list order; weights follow rank, not
            // number, so parameters 1, 2 and 5 with values 10, 20, 30 give 1*10 + 2*20 + 3*30 =
            // 140.
            foreach (IDdfParameterValue paramValue in ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N))
            {
                int val;

                // u8 values add the sum of their bytes; fl64 values parse only the first eight hex
                // characters, so "80000000" and above come out negative as int; all other types
                // parse the whole value as hex.
                if (paramValue.Type == "u8")
                    val = paramValue.Value.ConvertHexStringToBytes().Sum(x => x);
                else if (paramValue.Type == "fl64")
                    val =
                        int.Parse(string.Concat(paramValue.Value.Take(Math.Min(paramValue.Value.Length, 8))),
                                  NumberStyles.HexNumber);
                else
                    val = int.Parse(paramValue.Value, NumberStyles.HexNumber);

                // Consider all common name certification files as U8 fields
                if (paramValue.FieldType == Define.Enum.FieldType.Certification)
                {
                    // Certification fields also add the byte sum of the MQTT certificate file
                    // stored for the same parameter number; no file adds nothing.
                    var certificationFile = CertificationInformation.MqttCertification.GetCertificationFile(paramValue.Param_N);
                    val += certificationFile == null ? 0 : certificationFile.FileDataByteArray.Sum(x => x);
                }

                checksum += n * val;
                n++;
            }

            #endregion

            #endregion

            #region 2. Security

            // listCount weights whole lists and paramCount numbers items across both lists;
            // paramCount is not reset between them.
            int listCount = 0, paramCount = 0;
            listCount++;
            // The trust list gets list weight 1 and the optional list weight 2, so with two
            // trusted items and one optional item the weights are 1*1, 1*2, then 2*3.
            CalculateSecurity(CertificationInformation.OpcuaCertification.TrustList, ref checksum, ref listCount, ref paramCount);
            listCount++;
            CalculateSecurity(CertificationInformation.OpcuaCertification.OptionalList, ref checksum, ref listCount, ref paramCount);

            #endregion

            #region 3. Log

            int tableCount = 0;

            // A null LogSettingInformation, from a description file without the log group, leaves
            // this section empty.
            foreach (LogTable logTable in LogSettingInformation?.LogTableList ?? Enumerable.Empty<LogTable>())
            {
                // Incremented before the call so the first table has weight 1.
                tableCount++;
                CalculateLog(logTable.LogRowDataList, ref checksum, ref tableCount);
            }

            #endregion

            // Reinterprets the int total as uint; with unchecked arithmetic a negative total such
            // as -1 becomes 4294967295.
            return (uint) checksum;
        }

        /// <summary>
        /// Returns true for any parameter listed in LOG_FILENAME_PARAM_NO_LIST: 37 gives true with
        /// empty input allowed, 40 gives true without, and 39 gives false and false.
        /// </summary>
        public bool IsParameterFilename(uint paramN, out bool allowEmptyInput)
        {
            var logFilterNoList = LOG_FILENAME_PARAM_NO_LIST.Where(x => x.Item1 == paramN).ToList();

            if (logFilterNoList.Count == 0)
            {
                allowEmptyInput = false;
                return false;
            }

            (uint, bool) value = logFilterNoList[0];
            allowEmptyInput = value.Item2;
            return true;
        }

        #region public method

        public MyResult IsFtpServerSettingValid()
        {
            string ftpGroupName = FTP_NODE;
            // Matched against the name in the current UI language, with no case folding.
            var ftpGroup = DdfInfo.Parameter.GroupList.FirstOrDefault(x => string.Equals(x.Name, ftpGroupName));

            if (ftpGroup == null)
            {
                return MyResult.OK();
            }

            List<string> usernames = new List<string>();

            IEnumerable<IDdfParameterValue> ddfParameterValueList = ParameterBehavior.DdfParameterValueList;

            // The listen port is read from parameter 1 and parsed as a decimal integer.
            int listenPort = int.Parse(ddfParameterValueList.FirstOrDefault(x => x.Param_N == FTP_LISTEN_PORT_PARAM_NO).GetValue());
            // Ports already used by other services are rejected, and the message lists the same
            // six numbers.
            switch(listenPort)
            {
                case 20:
                case 80:
                case 502:
                case 1880:
                case 4840:
                case 8883:
                    return MyResult.Failure(ftpGroup.Name + ": " + string.Format(Message.PortIsInUse, "20, 80, 502, 1880, 4840, 8883"));
            }

            foreach (ISub1Group sub1Group in ftpGroup.Sub1GroupList)
            {
                foreach (uint paramNo in sub1Group.ParamNo.SplitParamNoToList())
                {
                    var parameterValue = ddfParameterValueList.FirstOrDefault(x => x.Param_N == paramNo);

                    // Only enabled, visible Memo_String parameters count as usernames; everything
                    // else in the group is skipped.
                    if (parameterValue.FieldType != Define.Enum.FieldType.Memo_String || !parameterValue.Enabled || !parameterValue.Visible)
                        continue;

                    usernames.Add(parameterValue.GetValue());
                }
            }

            // Presence is checked before duplicates, and the first failure is returned, prefixed
            // with the group name.
            MyResult result = CheckUsernameExistValidation(usernames);

            if (!result.Result)
            {
                return MyResult.Failure(ftpGroup.Name + ": " + result.ErrorMessage);
            }

            result = CheckDuplicateUsernameValidation(usernames);

            if (!result.Result)
            {
                return MyResult.Failure(ftpGroup.Name + ": " + result.ErrorMessage);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Follows the same steps as IsFtpServerSettingValid, with no port check.
        /// </summary>
        public MyResult IsOpcuaServerSettingValid()
        {
            string opcuaGroupName = OPCUA_NODE;
            var opcuaGroup = DdfInfo.Parameter.GroupList.FirstOrDefault(x => string.Equals(x.Name, opcuaGroupName));

            if (opcuaGroup == null)
            {
                return MyResult.OK();
            }

            List<string> usernames = new List<string>();

            IEnumerable<IDdfParameterValue> ddfParameterValueList = ParameterBehavior.DdfParameterValueList;

            foreach (ISub1Group sub1Group in opcuaGroup.Sub1GroupList)
            {
                foreach (uint paramNo in sub1Group.ParamNo.SplitParamNoToList())
                {
                    var parameterValue = ddfParameterValueList.FirstOrDefault(x => x.Param_N == paramNo);

                    if (parameterValue.FieldType != Define.Enum.FieldType.Memo_String || !parameterValue.Enabled || !parameterValue.Visible)
                        continue;

                    usernames.Add(parameterValue.GetValue());
                }
            }

            MyResult result = CheckUsernameExistValidation(usernames);

            // With anonymous login allowed, having no non-empty username is accepted, but
            // duplicates are still rejected.
            if (!IsOpcuaAllowAnonymous && !result.Result)
            {
                return MyResult.Failure(opcuaGroup.Name + ": " + result.ErrorMessage);
            }

            result = CheckDuplicateUsernameValidation(usernames);

            if (!result.Result)
            {
                return MyResult.Failure(opcuaGroup.Name + ": " + result.ErrorMessage);
            }

            return MyResult.OK();
        }

        #endregion


        #region private method

        /// <summary>
        /// Returns null when no group has the current UI culture's log name; otherwise passes the
        /// group's sub-group count to LogSettingInformation.
        /// </summary>
        private LogSettingInformation GetLogSettingInformation()
        {
            string logSettingNodeName = LOG_NODE;
            var logSettingGroup = DdfInfo.Parameter.GroupList.FirstOrDefault(x => x.Name == logSettingNodeName);

            return logSettingGroup == null ? null : new LogSettingInformation(logSettingGroup.Sub1GroupList.Count);
        }

        /// <summary>
        /// Passes for an empty list or when at least one name is non-empty: ["", "admin"] passes,
        /// ["", ""] fails.
        /// </summary>
        private MyResult CheckUsernameExistValidation(IEnumerable<string> usernames)
        {
            if (!usernames.Any())
            {
                return MyResult.OK();
            }

            foreach(string username in usernames)
            {
                if (!string.IsNullOrEmpty(username))
                {
                    return MyResult.OK();
                }
            }

            return MyResult.Failure(Message.AtLeastUsername);
        }

        /// <summary>
        /// Empty names are ignored, so ["", ""] passes while ["a", "", "a"] fails naming "a".
        /// </summary>
        private MyResult CheckDuplicateUsernameValidation(IEnumerable<string> usernames)
        {
            if (!usernames.Any())
            {
                return MyResult.OK();
            }

            // The default string comparer is ordinal and case-sensitive, so "a" and "A" are
            // treated as different names.
            HashSet<string> set = new HashSet<string>();

            foreach (string username in usernames)
            {
                if (string.IsNullOrEmpty(username))
                {
                    continue;
                }

                if (!set.Add(username))
                {
                    return MyResult.Failure(string.Format(Message.UsernameDuplicate, username));
                }
            }

            return MyResult.OK();
        }

        #endregion

        /// <summary>
        /// Adds each certificate as its serialized byte sum times the list weight times a running
        /// item number shared with other calls through paramCount.
        /// </summary>
        private void CalculateSecurity(ObservableCollectionEx<CertificateItem> observableCollection, ref int checksum, ref int listCount, ref int paramCount)
        {
            foreach (CertificateItem item in observableCollection)
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var binaryWriter = new BinaryWriter(memoryStream))
                    {
                        // BinaryWriter writes strings with a length prefix and a bool as one byte;
                        // because only the byte sum is used, swapping two equal-length field
                        // values inside one item does not change the result.
                        binaryWriter.Write(item.CommonName);
                        binaryWriter.Write(item.Organization);
                        binaryWriter.Write(item.CertificateFileName);
                        binaryWriter.Write(item.ST);
                        binaryWriter.Write(item.L);
                        binaryWriter.Write(item.OU);
                        binaryWriter.Write(item.IsKnown);

                        int value = memoryStream.ToArray().Sum(x => x);
                        // The prefix increment makes the first item of all lists number 1.
                        checksum += listCount * ++paramCount * value;
                    }
                }
            }
        }

        /// <summary>
        /// Adds each log row as its serialized byte sum times the table weight times the row's ID;
        /// tableCount is read here but not changed.
        /// </summary>
        private void CalculateLog(ObservableCollection<LogRowData> observableCollection, ref int checksum, ref int tableCount)
        {
            foreach (LogRowData logRowData in observableCollection)
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var binaryWriter = new BinaryWriter(memoryStream))
                    {
                        binaryWriter.Write(logRowData.ID);
                        binaryWriter.Write(logRowData.Name);
                        binaryWriter.Write((int) logRowData.RegisterType);
                        binaryWriter.Write(logRowData.RegisterAddress.Value);
                        binaryWriter.Write((int) logRowData.DataType);
                        binaryWriter.Write(logRowData.DecimalPlaces.Value);

                        int value = memoryStream.ToArray().Sum(x => x);
                        // A row whose ID is 0 adds nothing to the checksum, whatever its other
                        // fields hold.
                        checksum += tableCount * logRowData.ID * value;
                    }
                }
            }
        }
    }
}
