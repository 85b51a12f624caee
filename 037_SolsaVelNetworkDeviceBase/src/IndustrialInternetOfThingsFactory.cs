/*
 * Builds the zip packages sent to an industrial IoT device and parses the packages the device
 * sends back, translating between device files and the configuration's parameter values.
 * GetFtpMqttLogZip writes one CSV per configured file (parameter rows, or log table rows) plus
 * certificate files, and GetOpcuaZip fills an embedded XML template with users, certificates and
 * the anonymous-login choice. Going the other way, SetParameter unzips each upload through
 * SetFtpMqttLogInformation and SetOpcuaUploadInformation. These append (parameter number, hex
 * value, notify) tuples to one shared list, which SetParameter applies in a single SetValues call.
 * Some changes skip that list and are written straight into the model, such as log rows,
 * certificates and defaults. TryConvertToParameterValue turns the device's text into the hex
 * strings the list carries, and every public method first requires the configuration to implement
 * IIndustrialInternetOfThings.
 */
using CsvHelper;
using CsvHelper.Configuration;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Cryptography;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Stateless helper: all data read or changed lives on the HardwareConfiguration passed in, so
    /// calls for different devices do not affect each other.
    /// </summary>
    public static class IndustrialInternetOfThingsFactory
    {
        #region Public Member

        /// <summary>
        /// Chooses the localized label by the current UI culture. zh-TW and zh-CN get their own
        /// text, and any other culture, for example en-US, gets the English text. Both OPC UA
        /// methods insert this label at the start of a regex to find user sub-groups, so it must
        /// match how sub-group names were written.
        /// </summary>
        public static string OPCUA_USER_NODE => CultureInfo.CurrentUICulture.ToString() switch
        {
            "zh-TW" => "OPC UA 使用者設定",
            "zh-CN" => "OPC UA 用戶设置",
            _ => "OPC UA User Setting",
        };
        /// <summary>
        /// AP -> PLC (此 Zip 檔名稱必須為 IOT.Zip)
        /// </summary>
        public static readonly string DOWNLOAD_IOT_ZIP_PATH = @"F;/media/data/iot.zip";
        /// <summary>
        /// PLC -> AP (AP端不會處理,只負責給使用者下載存檔時的檔名). 含 FTP, MQTT 與 LOG
        /// </summary>
        public static readonly string UPLOAD_IOT_ZIP_PATH = "F;/media/data/iot.bak.zip";
        /// <summary>
        /// PLC -> AP (AP端不會處理,只負責給使用者下載存檔時的檔名). 目前 OPC UA 設定
        /// </summary>
        public static readonly string UPLOAD_OPCUA_NOW_ZIP_PATH = "F;/media/data/uanow.zip";
        /// <summary>
        /// AP -> PLC (此檔名為 K-Perform 儲存之檔名)
        /// </summary>
        public static readonly string DOWNLOAD_OPCUA_SAVE_ZIP_PATH = "F;/media/data/uasave.zip";
        /// <summary>
        /// PLC -> AP (AP端不會處理,只負責給使用者下載存檔時的檔名) K-Perform儲存的 OPC UA 設定
        /// </summary>
        public static readonly string UPLOAD_OPCUA_SAVE_ZIP_PATH = "F;/media/data/uasave.bak.zip";

        #endregion

        #region Private Member

        /// <summary>
        /// An MD5 digest is 16 bytes, which is 32 hexadecimal characters. GetOpcuaZip uses this
        /// length to tell an already hashed password from plain text.
        /// </summary>
        public static readonly int MD5_HASH_HEXADECIMAL_LENGTH = 32;

        #endregion

        /// <summary>
        /// 取得需要下載至裝置中的資訊 (FTP, MQTT, Log)
        /// </summary>
        /// <param name="hardwareConfiguration">裝置實體</param>
        /// <returns>IOT日誌下載目錄及下載檔</returns>
        public static MyResult<(string, byte[])> GetFtpMqttLogZip(HardwareConfiguration hardwareConfiguration)
        {
            // A configuration that is not an IIoT device gets a failure result before any file is
            // built.
            if (!(hardwareConfiguration is IIndustrialInternetOfThings iot))
            {
                return MyResult<(string, byte[])>.Failure("It was not an IIOT device.");
            }

            // Maps entry paths inside the zip to their contents. The setting/ CSV files and the
            // cert/ files are added to this map as the loop runs.
            var dataByteArrayDictionary = new Dictionary<string, byte[]>
            {
                //為兼容現在功能與工具，只有Cert資料夾接收檔案後才解壓縮，
                //理論上是接收到的檔案就該解了，需等到設定相關資訊才解壓為佳。
                //目前沒空搬動source file，所以只有強制先解壓
                { "cert/", null },
            };
            // 因為各個檔案的設定不同，所以要一個一個設定
            foreach (ICsvFileInfo fileInfo in hardwareConfiguration.DdfInfo.UserDefine.PLC.IIoT.CSV.FileInfoList)
            {
                // A file with no items is recognised only by its name: log tables are generated,
                // and any other name is logged and left out of the zip.
                if (!fileInfo.FileItemList.Any()) // 目前只有Log使用FileItem屬性
                {
                    // The pattern is anchored only at the start, so "logtb3.csv" matches and
                    // anything ending in other text after ".csv" also does.
                    if (Regex.IsMatch(fileInfo.FileName, @"^logtb([\d]+)\.csv"))
                    {
                        // Scanning right to left takes the last run of digits in the name:
                        // "logtb12.csv" gives 12, which is looked up as the log table ID.
                        if (int.TryParse(Regex.Match(fileInfo.FileName, @"\d+", RegexOptions.RightToLeft).Value, out int tableId))
                        {
                            LogTable currentLogTable = iot.LogSettingInformation.LogTableList.FirstOrDefault(x => x.ID == tableId);
                            // With no log table of that ID, the file is not added, so the device
                            // receives no such CSV.
                            if (currentLogTable == null)
                            {
                                Log.Debug(fileInfo.FileName + " information is wrong.");
                                continue;
                            }
                            // Log.{number} 內的檔名規則有點不同
                            byte[] logByteArray = GetLogTableCsvFile(hardwareConfiguration.CurrentDdfVersion, currentLogTable);
                            // Dictionary.Add throws if two file infos share a file name. The
                            // exception is not caught here.
                            dataByteArrayDictionary.Add($"setting/{fileInfo.FileName}", logByteArray);
                        }
                    }
                    else
                    {
                        Log.Debug("Not implement " + fileInfo.FileName);
                        // 特別注意!! 加入新功能時需在此實作相關程式 (目前只缺少並沒有其他)，否則檔案會掃描出來卻不傳送。
                    }

                    continue;
                }

                // Each file item becomes one CSV row: the item ID, followed by the values of its
                // visible parameters.
                var csvConnect = new List<List<string>>();
                foreach (ICsvFileItem item in fileInfo.FileItemList)
                {
                    var currentRecord = new List<string>();
                    // The parameter numbers named by the item, in the order their values are
                    // written.
                    List<uint> paramList = item.ParamNo.SplitParamNoToList();
                    {
                        currentRecord.Add(item.Id.ToString());
                        foreach (uint paramNo in paramList)
                        {
                            IDdfParameterValue ddfParameterValue = hardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNo);
                            // Unknown or hidden parameters write no column at all, so later values
                            // shift left. SetFtpMqttLogInformation skips the same parameters when
                            // it reads the row back, which keeps the columns aligned.
                            if (ddfParameterValue != null && ddfParameterValue.Visible)
                            {
                                string stringValue = ddfParameterValue.GetValue();
                                currentRecord.Add(stringValue);
                                // For a certificate parameter the value is a file name, and the
                                // stored certificate bytes are added under cert/ with that name.
                                // The indexer is used so that a repeated name overwrites the entry
                                // instead of throwing.
                                if (ddfParameterValue.FieldType == FieldType.HEX_B256) // Certificate
                                {
                                    var certificationInformation = iot.CertificationInformation.MqttCertification.GetCertificationFile(ddfParameterValue.Param_N);
                                    if (certificationInformation != null)
                                    {
                                        dataByteArrayDictionary[$"cert/{ddfParameterValue.GetValue()}"] = certificationInformation.FileDataByteArray;
                                    }
                                }
                            }
                        }
                    }
                    csvConnect.Add(currentRecord);
                }

                // Writes "V" plus the DDF version, then one comma-joined line per row, then "end"
                // with no line break. Example: version 01.02.03 and a row for item 1 with values A
                // and B give "V01.02.03", "1,A,B", "end". Values are joined without CSV quoting,
                // and the upload parser splits on every comma.
                byte[] configByteArray = null;
                using (var stream = new MemoryStream())
                {
                    // Encoding.UTF8 makes the writer emit a byte order mark first. The UTF-8
                    // readers in SetFtpMqttLogInformation recognise it.
                    using (var stringStream = new StreamWriter(stream, Encoding.UTF8))
                    {
                        stringStream.WriteLine($"V{hardwareConfiguration.CurrentDdfVersion}"); // version info
                        foreach (List<string> record in csvConnect)
                        {
                            stringStream.WriteLine(string.Join(",", record));
                        }
                        stringStream.Write("end");
                        // Flushing before ToArray is needed: without it, text still buffered in
                        // the StreamWriter would be missing from the bytes.
                        stringStream.Flush();
                        configByteArray = stream.ToArray();
                    }
                }
                dataByteArrayDictionary.Add($"setting/{fileInfo.FileName}", configByteArray);
            }


            // Every collected entry is compressed into one archive, and a zip error becomes a
            // failure result carrying its message.
            MyResult<byte[]> zipResult = ZipUtility.Zip(dataByteArrayDictionary, System.IO.Compression.CompressionLevel.Optimal);
            if (!zipResult.Result)
            {
                return MyResult<(string, byte[])>.Failure($"Cannot compress data from FTP, MQTT, and Log: {zipResult.ErrorMessage}");
            }
            // The tuple pairs the target path on the device with the archive bytes.
            return MyResult<(string, byte[])>.OK((DOWNLOAD_IOT_ZIP_PATH, zipResult.ReturnValue));
        }

        /// <summary>
        /// 取得需要下載至裝置中的資訊 OPC UA
        /// </summary>
        /// <param name="hardwareConfiguration">裝置實體</param>
        /// <returns>opcua設定下載路徑及下載檔</returns>
        public static MyResult<(string, byte[])> GetOpcuaZip(HardwareConfiguration hardwareConfiguration)
        {
            // Same device check as GetFtpMqttLogZip. No XML is loaded for a non-IIoT
            // configuration.
            if (!(hardwareConfiguration is IIndustrialInternetOfThings iot))
            {
                return MyResult<(string, byte[])>.Failure("It was not an IIOT device.");
            }

            // XML parsing, hashing and zipping all run inside this block, so any exception becomes
            // a failure result holding only its message.
            try
            {
                // Every call starts from a fresh parse of the embedded template, so users and
                // certificates from an earlier call do not build up.
                XElement configuration = XElement.Parse(Properties.Resources.uaconfiguration);
                if (configuration == null)
                {
                    return MyResult<(string, byte[])>.Failure("uaconfiguration.xml load fail.");
                }

                // 使用者群組
                string opcuaGroupName = iot.OPCUA_NODE;
                string userNodeString = OPCUA_USER_NODE;
                IEnumerable<IDdfParameterValue> parameterList = hardwareConfiguration.ParameterBehavior.DdfParameterValueList;
                // "0" is used when the template has no default group or that group has no GroupId.
                string groupId = "0";
                // The default group is found by comparing each child's Name with a fixed string.
                // GetOrCreateElement adds an empty UserGroupManagement if the template lacks one.
                XElement poleUserGroup = GetOrCreateElement(configuration, "UserGroupManagement").Elements().FirstOrDefault(x => string.Equals(x.Element("Name")?.Value, "Obledex Default"));
                if (poleUserGroup?.Element("GroupId") != null)
                {
                    groupId = poleUserGroup.Element("GroupId").Value;
                }

                // 使用者配置
                XElement userManagement = GetOrCreateElement(configuration, "UserManagement");
                // UserId values are given in sequence starting at 0, and only to users actually
                // written; sub-groups skipped for an empty name do not use up an ID.
                int tokenId = 0;
                // The OPC UA parameter group is found by exact name. Without it no users can be
                // built, so the method fails.
                IGroup opcuaGroup = hardwareConfiguration.DdfInfo.Parameter.GroupList.FirstOrDefault(x => string.Equals(x.Name, opcuaGroupName));
                if (opcuaGroup == null)
                {
                    return MyResult<(string, byte[])>.Failure("OPC UA group is null.");
                }

                foreach (ISub1Group sub1Group in opcuaGroup.Sub1GroupList)
                {
                    // Matches sub-group names that begin with the label, a space and a number,
                    // such as "<label> 2". Text after the number is allowed.
                    if (Regex.IsMatch(sub1Group.Name, $"^{userNodeString} ([\\d]+)"))
                    {
                        // The first three parameter numbers are read as name, password and
                        // description, in that order. A sub-group listing fewer leaves the
                        // remaining fields null.
                        List<uint>.Enumerator paramListEnumerator = sub1Group.ParamNo.SplitParamNoToList().GetEnumerator();
                        string userName = paramListEnumerator.MoveNext() ? parameterList.FirstOrDefault(x => x.Param_N == paramListEnumerator.Current)?.GetValue() : null;
                        string password = paramListEnumerator.MoveNext() ? parameterList.FirstOrDefault(x => x.Param_N == paramListEnumerator.Current)?.GetValue() : null;
                        string description = paramListEnumerator.MoveNext() ? parameterList.FirstOrDefault(x => x.Param_N == paramListEnumerator.Current)?.GetValue() : null;
                        // An empty name means the slot is unused, so no User element is written
                        // for it.
                        if (string.IsNullOrEmpty(userName))
                        {
                            // 表示目前的欄位為空,因為該欄位為必要填入欄位,所以該使用者不存在
                            continue;
                        }

                        // 配置內密碼為Hash
                        if (!string.IsNullOrEmpty(password) && password.Length != MD5_HASH_HEXADECIMAL_LENGTH)
                        {
                            // A non-empty password of any length other than 32 is treated as plain
                            // text and replaced by the MD5 hex of its UTF-8 bytes. "abc" is
                            // hashed, while a 32-character value is written unchanged on the
                            // assumption that it is already a digest.
                            password = Md5Utility.MD5ToString(Encoding.UTF8.GetBytes(password));
                        }

                        // A null description or password gives an empty element, because null
                        // content is ignored by XElement.
                        var userItem = new XElement("User",
                            new XElement("Name", userName), new XElement("Description", description),
                            new XElement("Password", password), new XElement("UserId", tokenId++),
                            new XElement("GroupId", groupId)
                        );
                        // New users are appended after any users already in the template. Template
                        // users are not removed.
                        userManagement.Add(userItem);
                    }
                }

                // 憑證管理
                XElement certificationManagement = GetOrCreateElement(configuration, "CertificationManagement");
                // The three certificate lists are emptied and rebuilt, so the XML lists only the
                // certificates held in the model.
                XElement trustList = GetOrCreateElement(certificationManagement, "TrustList");
                trustList.RemoveNodes();
                XElement optionalList = GetOrCreateElement(certificationManagement, "OptionalList");
                XElement knownList = GetOrCreateElement(optionalList, "Known");
                knownList.RemoveNodes();
                XElement unknownList = GetOrCreateElement(optionalList, "Unknown");
                unknownList.RemoveNodes();
                // 不知道為什麼TrusList連默認的都沒有,因此這邊不用特別判斷Know與Trust
                foreach (CertificateItem certificateItem in iot.CertificationInformation.OpcuaCertification.TrustList)
                {
                    trustList.Add(UpdateXML_CertificationItem(certificateItem));
                }
                foreach (CertificateItem certificateItem in iot.CertificationInformation.OpcuaCertification.OptionalList)
                {
                    // Optional certificates go to Known or Unknown according to IsKnown.
                    // SetOpcuaUploadInformation uses the same split to set IsKnown back.
                    if (certificateItem.IsKnown)
                    {
                        knownList.Add(UpdateXML_CertificationItem(certificateItem));
                    }
                    else
                    {
                        unknownList.Add(UpdateXML_CertificationItem(certificateItem));
                    }
                }

                // 若不開啟匿名登入,就需要將匿名使用者刪除,否則會有配置不一致錯誤
                if (!iot.IsOpcuaAllowAnonymous)
                {
                    // Token entries whose UserTokenType is "0" are treated as anonymous. They are
                    // removed from every parameter's Value list when anonymous login is off.
                    XElement uaserversettings = GetOrCreateElement(configuration, "UAParametersManagement");
                    foreach (XElement item in uaserversettings.Elements())
                    {
                        XElement valueElement = item.Element("Value");
                        // Skips parameters that have no Value element and those whose Value holds
                        // only text.
                        if (valueElement?.HasElements != true)
                        {
                            continue;
                        }

                        // The matches are copied into a list before removal, so the Elements()
                        // sequence is not changed while it is being enumerated.
                        List<XElement> removeElementList = valueElement.Elements().Where(y => string.Equals(y.Element("UserTokenType")?.Value, "0")).ToList();
                        for (int i = removeElementList.Count - 1; i >= 0; i--)
                        {
                            removeElementList[i].Remove();
                        }
                    }
                }


                byte[] configByteArray = null;
                using (var stream = new MemoryStream())
                {
                    // The modified template is serialized as it stands, including the template
                    // content this method did not touch.
                    configuration.Save(stream);
                    configByteArray = stream.ToArray();
                }

                // The archive holds a single entry, the configuration XML, under the
                // configuration/ folder.
                Dictionary<string, byte[]> dataDictionary = new Dictionary<string, byte[]>() { { "configuration/uaconfiguration.xml", configByteArray } };
                MyResult<byte[]> result = ZipUtility.Zip(dataDictionary, System.IO.Compression.CompressionLevel.Optimal);
                if (!result.Result)
                {
                    return MyResult<(string, byte[])>.Failure($"Cannot compress data from OPC UA: {result.ErrorMessage}");
                }

                // Returns the save path, paired with the archive bytes.
                return MyResult<(string, byte[])>.OK((DOWNLOAD_OPCUA_SAVE_ZIP_PATH, result.ReturnValue));
            }
            catch (Exception ex)
            {
                return MyResult<(string, byte[])>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// 解析來自裝置的資訊設定
        /// </summary>
        /// <param name="hardwareConfiguration">裝置實體</param>
        /// <param name="iotByteArray">FTP, MQTT 與 LOG</param>
        /// <param name="opcuaByteArray">OPC UA</param>
        public static void SetParameter(HardwareConfiguration hardwareConfiguration, byte[] iotByteArray, byte[] opcuaByteArray)
        {
            // The list is shared by both parsers. Tuples are only gathered here and take effect in
            // the one SetValues call at the end.
            var parameterList = new List<(uint param_N, string value, bool notify)>();
            // A null array skips that half, so either package can be applied alone.
            if (iotByteArray != null)
            {
                // A failure is only logged. Tuples added before the failure stay in the list and
                // are still applied below.
                MyResult result = SetFtpMqttLogInformation(hardwareConfiguration, iotByteArray, ref parameterList);
                if (!result.Result)
                {
                    Log.Write(Level.Error, result.ErrorMessage);
                }
            }
            if (opcuaByteArray != null)
            {
                var result = SetOpcuaUploadInformation(hardwareConfiguration, opcuaByteArray, ref parameterList);
                if (!result.Result)
                {
                    Log.Write(Level.Error, result.ErrorMessage);
                }
            }

            // Runs even when both parsers failed or added nothing; in that case it gets whatever
            // the list holds, which may be empty.
            hardwareConfiguration.ParameterBehavior.SetValues(parameterList);
        }

        /// <summary>
        /// 解析 FTP, MQTT, and Log資訊
        /// </summary>
        /// <param name="hardwareConfiguration">裝置實體</param>
        /// <param name="byteArray">其來自Zip檔</param>
        /// <param name="parameterList">需要被變更的參數值的清單</param>
        public static MyResult SetFtpMqttLogInformation(HardwareConfiguration hardwareConfiguration, byte[] byteArray, ref List<(uint param_N, string value, bool notify)> parameterList)
        {
            if (!(hardwareConfiguration is IIndustrialInternetOfThings iot))
            {
                return MyResult.Failure("It was not an IIOT device.");
            }

            // Expands the upload into a map from entry path to bytes. Certificate files are later
            // looked up in it under cert/ plus their name.
            MyResult<Dictionary<string, byte[]>> unzipResult = ZipUtility.UnZip(byteArray);
            if (!unzipResult.Result)
            {
                return MyResult.Failure($"Cannot resolve data uploaded from device. (FTP, MQTT, LOG): {unzipResult.ErrorMessage}");
            }
            Dictionary<string, byte[]> dataDictionary = unzipResult.ReturnValue;
            // Walks the files the DDF expects, in DDF order. Entries in the zip that the DDF does
            // not name are ignored.
            foreach (ICsvFileInfo csvFileInfo in hardwareConfiguration.DdfInfo.UserDefine.PLC.IIoT.CSV.FileInfoList)
            {
                // A file is matched by substring of the entry path, so the folder prefix in the
                // zip does not matter. The first entry whose path contains the name wins.
                var findResult = dataDictionary.FirstOrDefault(x => x.Key.Contains(csvFileInfo.FileName));
                if (findResult.Value == null)
                {
                    // One missing file ends the whole parse, and files after it are not read.
                    // Tuples already added for earlier files are kept.
                    return MyResult.Failure($"Cannot found mapping {csvFileInfo.FileName} data.");
                }

                string fileName = csvFileInfo.FileName;
                if (Regex.IsMatch(csvFileInfo.FileName, @"^logtb([\d]+)\.csv"))
                {
                    // Group 1 is the table number, for example "12" from "logtb12.csv".
                    string index = Regex.Match(fileName, @"^logtb([\d]+)\.csv").Groups[1].Value;
                    using (var stream = new System.IO.MemoryStream(findResult.Value))
                    using (var reader = new StreamReader(stream, Encoding.UTF8))
                    using (var csvReader = new CsvReader(reader, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false }))
                    {
                        var csvRecordList = new List<CsvLogTable>();
                        while (csvReader.Read())
                        {
                            // Rows whose first field starts with "V" or equals "end" are dropped,
                            // and every other row is mapped to a CsvLogTable record.
                            string versionString = csvReader.GetField(0);
                            if (versionString == null || (!versionString.StartsWith("V") && !versionString.Equals("end")))
                            {
                                csvRecordList.Add(csvReader.GetRecord<CsvLogTable>());
                            }
                        }

                        // Numbers that do not fit in a byte, such as "300", skip the file without
                        // error.
                        if (!byte.TryParse(index, out byte logId))
                        {
                            continue;
                        }
                        LogTable logTable = iot.LogSettingInformation.LogTableList.FirstOrDefault(x => x.ID == logId);
                        if (logTable == null)
                        {
                            continue;
                        }
                        // Existing rows are deleted before the uploaded ones are added, so the
                        // table is replaced, not merged.
                        logTable.DeleteAllLogRowData();
                        foreach (CsvLogTable recordic in csvRecordList)
                        {
                            // Rows named like the table's date or time column are not added as log
                            // data.
                            if (!recordic.Name.Equals(logTable.LogRowDateName) && !recordic.Name.Equals(logTable.LogRowTimeName))
                            {
                                // Numeric register and data type codes are cast directly to their
                                // enums. Address and decimal places go into the row's value
                                // holders.
                                var logData = new LogRowData(recordic.ID)
                                {
                                    Name = recordic.Name,
                                    RegisterType = (Define.Enum.RegisterType)recordic.RegisterType,
                                    RegisterAddress = { Value = recordic.RegisterAddress },
                                    DataType = (ProjectFile.V0008.Format)recordic.DataType,
                                    DecimalPlaces = { Value = recordic.DecimalPlaces }
                                };
                                logTable.AddLogRowData(logData);
                            }
                        }
                    }
                    continue;
                }

                // The other files are read line by line in the format GetFtpMqttLogZip writes: ID
                // first, then the visible parameter values.
                using (var stream = new System.IO.MemoryStream(findResult.Value))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    while (reader.Peek() >= 0)
                    {
                        string currentLine = reader.ReadLine();
                        // The version pattern is not anchored, so any line containing text like
                        // "V01.02.03" is skipped along with the "end" line.
                        if (currentLine == "end" || Regex.IsMatch(currentLine, @"V[0-9][0-9]\.[0-9][0-9]\.[0-9][0-9]"))
                        {
                            continue;
                        }
                        // Splits on every comma. The first column is the item ID and the rest are
                        // values.
                        List<string> rowList = currentLine.Split(new char[] { ',' }).ToList();
                        string csvID = rowList[0];
                        // Remove deletes the first matching string, which is the ID at index 0,
                        // leaving only values.
                        rowList.Remove(csvID);
                        // Rows whose ID matches no file item are ignored.
                        ICsvFileItem csvFileItem = csvFileInfo.FileItemList.FirstOrDefault(x => x.Id.ToString() == csvID);
                        if (csvFileItem == null)
                        {
                            continue;
                        }
                        // 取得對照表
                        List<uint> paramList = csvFileItem.ParamNo.SplitParamNoToList();
                        // Advances only for known, visible parameters, mirroring the writer.
                        // Column k therefore belongs to the k-th visible parameter of the item.
                        int useIndex = 0;
                        foreach (uint tempParamNo in paramList)
                        {
                            IDdfParameterValue ddfParameterValue = hardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == tempParamNo);
                            if (ddfParameterValue == null || !ddfParameterValue.Visible)
                            {
                                continue;
                            }
                            // A row with fewer values than parameters leaves the remaining
                            // parameters unchanged.
                            if (useIndex >= rowList.Count)
                            {
                                break;
                            }
                            string writeValue = rowList[useIndex++];
                            // A value that fails conversion has still used up its column, and that
                            // parameter is left as it is.
                            if (!TryConvertToParameterValue(ddfParameterValue, writeValue,
                                out string convertResult))
                            {
                                continue;
                            }

                            // Register-device parameters are set immediately from the raw text,
                            // not through the shared list, and their converted hex is not used.
                            if (ddfParameterValue.FieldType == FieldType.RegisterDev)
                            {
                                ddfParameterValue.SetValue(writeValue);
                            }
                            else if (ddfParameterValue.FieldType == FieldType.HEX_B256) // Certificate
                            {
                                // If the zip holds the named certificate file, the name is queued
                                // as the parameter value and the file is stored for this
                                // parameter. Otherwise the parameter is reset to default and its
                                // stored certificate removed.
                                if (dataDictionary.TryGetValue($"cert/{writeValue}", out byte[] findFileByteArray))
                                {
                                    parameterList.Add((tempParamNo, convertResult, false));
                                    string certificateFileName = Path.GetFileNameWithoutExtension(writeValue);
                                    string extension = Path.GetExtension(writeValue);
                                    iot.CertificationInformation.MqttCertification.AddCertificate(ddfParameterValue.Param_N, certificateFileName, extension, findFileByteArray);
                                }
                                else
                                {
                                    ddfParameterValue.SetDefaultValue();
                                    iot.CertificationInformation.MqttCertification.RemoveCertificationFile(ddfParameterValue.Param_N);
                                }
                            }
                            else
                            {
                                // All other types are queued as converted hex with the notify flag
                                // false.
                                parameterList.Add((tempParamNo, convertResult, false));
                            }
                        }
                    }
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// 解析 OPC UA 資訊
        /// </summary>
        /// <param name="hardwareConfiguration">裝置實體</param>
        /// <param name="byteArray">其來自Zip檔</param>
        /// <param name="parameterList">需要更新的參數值</param>
        public static MyResult SetOpcuaUploadInformation(HardwareConfiguration hardwareConfiguration, byte[] byteArray, ref List<(uint param_N, string value, bool notify)> parameterList)
        {
            // A null list throws instead of returning a failure, unlike the other checks in this
            // method.
            if (parameterList == null)
            {
                throw new ArgumentNullException(nameof(parameterList));
            }

            if (!(hardwareConfiguration is IIndustrialInternetOfThings iot))
            {
                return MyResult.Failure("It was not an IIOT device.");
            }

            MyResult<Dictionary<string, byte[]>> unzipResult = ZipUtility.UnZip(byteArray);
            if (!unzipResult.Result)
            {
                return MyResult.Failure($"Cannot resolve data uploaded from device. (OPC UA): {unzipResult.ErrorMessage}");
            }

            // Takes the first entry ending in ".xml", whatever folder it is in.
            var opcua = unzipResult.ReturnValue.FirstOrDefault(x => x.Key.EndsWith(".xml"));
            if (opcua.Value == null)
            {
                return MyResult.Failure("Cannot find OPC UA file.");
            }

            try
            {
                using (var stream = new MemoryStream(opcua.Value))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    // The uploaded XML is only read. Nothing in it is saved back.
                    XElement configuration = XElement.Load(reader);
                    // 使用者群組
                    string opcuaGroupName = iot.OPCUA_NODE;
                    string userNodeString = OPCUA_USER_NODE;
                    IEnumerable<IDdfParameterValue> ddfParameterValueList = hardwareConfiguration.ParameterBehavior.DdfParameterValueList;
                    string groupId = "0";
                    // Same default-group lookup as GetOpcuaZip, but missing elements are not
                    // created here.
                    var userGroup = configuration.Element("UserGroupManagement");
                    if (userGroup != null)
                    {
                        XElement poleUserGroup = userGroup.Elements().FirstOrDefault(x => string.Equals(x.Element("Name")?.Value, "Obledex Default"));
                        if (poleUserGroup?.Element("GroupId") != null)
                        {
                            groupId = poleUserGroup.Element("GroupId").Value;
                        }
                    }

                    // 使用者配置
                    XElement userManagement = configuration.Element("UserManagement");
                    // Only users in the default group are read, in document order. Without a
                    // UserManagement element the enumerator is simply empty.
                    IEnumerator<XElement> userManagementEnumerator = userManagement != null ? userManagement.Elements().Where(x => x.Element("GroupId")?.Value == groupId).GetEnumerator() : new List<XElement>().GetEnumerator();
                    IGroup opcuaGroup = hardwareConfiguration.DdfInfo.Parameter.GroupList.FirstOrDefault(x => string.Equals(x.Name, opcuaGroupName));
                    if (opcuaGroup == null)
                    {
                        return MyResult.Failure("OPC UA group is null.");
                    }

                    // Users are paired with sub-groups by position, not by name or UserId. For
                    // example, with three user sub-groups and two matching users, the third
                    // sub-group is reset to its defaults.
                    foreach (ISub1Group sub1Group in opcuaGroup.Sub1GroupList)
                    {
                        if (Regex.IsMatch(sub1Group.Name, $"^{userNodeString} ([\\d]+)"))
                        {
                            List<uint>.Enumerator paramListEnumerator = sub1Group.ParamNo.SplitParamNoToList().GetEnumerator();
                            // Parameter objects are kept, not values, so they can be either
                            // converted from XML or reset to defaults.
                            IDdfParameterValue namePue = paramListEnumerator.MoveNext() ? ddfParameterValueList.FirstOrDefault(x => x.Param_N == paramListEnumerator.Current) : null;
                            IDdfParameterValue passwordPue = paramListEnumerator.MoveNext() ? ddfParameterValueList.FirstOrDefault(x => x.Param_N == paramListEnumerator.Current) : null;
                            IDdfParameterValue descriptionPue = paramListEnumerator.MoveNext() ? ddfParameterValueList.FirstOrDefault(x => x.Param_N == paramListEnumerator.Current) : null;

                            if (userManagementEnumerator.MoveNext())
                            {
                                XElement userItem = userManagementEnumerator.Current;
                                if (namePue != null)
                                {
                                    // A missing Name element gives null, which
                                    // TryConvertToParameterValue treats as empty. An empty value
                                    // is then queued.
                                    if (TryConvertToParameterValue(namePue, userItem.Element("Name")?.Value,
                                        out string convertResult))
                                    {
                                        parameterList.Add((namePue.Param_N, convertResult, false));
                                    }
                                }

                                if (passwordPue != null)
                                {
                                    // The password from the XML, normally the stored digest, is
                                    // converted as text. It is not hashed again.
                                    if (TryConvertToParameterValue(passwordPue, userItem.Element("Password")?.Value, out string convertResult))
                                    {
                                        parameterList.Add((passwordPue.Param_N, convertResult, false));
                                    }
                                }

                                if (descriptionPue != null)
                                {
                                    if (TryConvertToParameterValue(descriptionPue, userItem.Element("Description")?.Value, out string convertResult))
                                    {
                                        parameterList.Add((descriptionPue.Param_N, convertResult, false));
                                    }
                                }

                            }
                            else // if(配置數量 > K-Perform數量), 就需要補上當時的預設值(因為可能會影響下次上傳結果)
                            {
                                // Defaults are set directly on the parameters. This keeps stale
                                // users from an earlier upload from being written back in a later
                                // download.
                                if (namePue != null)
                                {
                                    namePue.SetDefaultValue();
                                }

                                if (passwordPue != null)
                                {
                                    passwordPue.SetDefaultValue();
                                }

                                if (descriptionPue != null)
                                {
                                    descriptionPue.SetDefaultValue();
                                }
                            }

                        }
                    }


                    // 憑證管理
                    XElement certificationManagement = configuration.Element("CertificationManagement");
                    // Missing sections fall back to empty sequences, so the model lists end up
                    // empty.
                    XElement trustListElement = certificationManagement?.Element("TrustList");
                    IEnumerable<XElement> trustListEnumerator = trustListElement != null ? trustListElement.Elements() : new List<XElement>();
                    XElement optionalListElement = certificationManagement?.Element("OptionalList");
                    XElement knownListElement = optionalListElement?.Element("Known");
                    IEnumerable<XElement> knownListEnumerator = knownListElement != null ? knownListElement.Elements() : new List<XElement>();
                    XElement unknownListElement = optionalListElement?.Element("Unknown");
                    IEnumerable<XElement> unknownListEnumerator = unknownListElement != null ? unknownListElement.Elements() : new List<XElement>();
                    // Both model lists are cleared even when the XML has no certificate sections.
                    iot.CertificationInformation.OpcuaCertification.TrustList.Clear();
                    iot.CertificationInformation.OpcuaCertification.OptionalList.Clear();
                    foreach (XElement certificate in trustListEnumerator)
                    {
                        // Trusted and Known certificates are both marked as known. Trusted ones go
                        // to TrustList and Known ones to OptionalList.
                        iot.CertificationInformation.OpcuaCertification.TrustList.Add(ParseXML_CertificateItem(certificate, true));
                    }
                    foreach (XElement certificate in knownListEnumerator)
                    {
                        iot.CertificationInformation.OpcuaCertification.OptionalList.Add(ParseXML_CertificateItem(certificate, true));
                    }
                    foreach (XElement certificate in unknownListEnumerator)
                    {
                        // Unknown certificates join OptionalList with IsKnown false, matching the
                        // split GetOpcuaZip writes.
                        iot.CertificationInformation.OpcuaCertification.OptionalList.Add(ParseXML_CertificateItem(certificate, false));
                    }

                    // OPC UA 允許匿名存取
                    IEnumerable<XElement> settingList = GetOrCreateElement(configuration, "UAParametersManagement").Elements();
                    // Anonymous access counts as allowed once any parameter's Value list holds a
                    // token entry with UserTokenType "0". After that, later parameters are
                    // skipped.
                    bool isAllowAnonymityOK = false;
                    foreach (XElement item in settingList)
                    {
                        XElement valueElement = item.Element("Value");
                        if (valueElement?.HasElements != true)
                        {
                            continue;
                        }

                        if (isAllowAnonymityOK)
                        {
                            continue;
                        }

                        if (valueElement.Elements().Any(y => string.Equals(y.Element("UserTokenType")?.Value, "0")))
                        {
                            isAllowAnonymityOK = true;
                        }
                    }
                    // The flag decides whether GetOpcuaZip removes anonymous token entries on the
                    // next download.
                    iot.IsOpcuaAllowAnonymous = isAllowAnonymityOK;
                }
            }
            catch (Exception ex)
            {
                return MyResult.Failure(ex.Message);
            }

            return MyResult.OK();
        }

        #region LogTable

        /// <summary>
        /// Writes a log table as CSV with no header: a "V" version line, one line per row with ID,
        /// Name, register type code, address, data type code and decimal places, then "end" with no
        /// line break. Enum values are written as integers. SetFtpMqttLogInformation reads these
        /// rows back into CsvLogTable records.
        /// </summary>
        private static byte[] GetLogTableCsvFile(string ddfVersion, LogTable logTable)
        {
            var records = new List<object>();
            logTable.LogRowDataList.ForEach(logData => records.Add(new { logData.ID, logData.Name, RegisterType = (int)logData.RegisterType, RegisterAddress = logData.RegisterAddress.Value, DataType = (int)logData.DataType, DecimalPlaces = logData.DecimalPlaces.Value }));
            using (var stream = new MemoryStream())
            {
                using (var stringStream = new StreamWriter(stream, Encoding.UTF8))
                {
                    // Passing false for leaveOpen lets the CsvWriter close the StreamWriter. The
                    // bytes are taken before that happens.
                    using (var csvWriter = new CsvWriter(stringStream, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false }, false))
                    {
                        csvWriter.WriteRecord(new { FirstRecord = $"V{ddfVersion}" });
                        // Ends the version line. WriteRecords then ends each row's line itself.
                        csvWriter.NextRecord();
                        csvWriter.WriteRecords(records);
                        csvWriter.WriteRecord(new { FirstRecord = $"end" });
                        // Both writers are flushed so the MemoryStream holds all text before
                        // ToArray copies it.
                        csvWriter.Flush();
                        stringStream.Flush();
                        return stream.ToArray();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the first child with the given name, or appends a new empty one to the container
        /// and returns it. Callers therefore always get an element, and the container may change.
        /// </summary>
        private static XElement GetOrCreateElement(XContainer container, XName name)
        {
            XElement element = container.Element(name);
            if (element == null)
            {
                element = new XElement(name);
                container.Add(element);
            }
            return element;
        }

        /// <summary>
        /// Builds a Certification element with the file name and a comma-joined subject in the
        /// order ST, L, O, OU, CN, leaving out empty parts. Example: ST "A" and CommonName "B" give
        /// Subject "ST=A,CN=B".
        /// </summary>
        private static XElement UpdateXML_CertificationItem(CertificateItem certificateItem)
        {
            var subject = new List<string>();
            if (!string.IsNullOrEmpty(certificateItem.ST))
            {
                subject.Add($"ST={certificateItem.ST}");
            }
            if (!string.IsNullOrEmpty(certificateItem.L))
            {
                subject.Add($"L={certificateItem.L}");
            }
            if (!string.IsNullOrEmpty(certificateItem.Organization))
            {
                subject.Add($"O={certificateItem.Organization}");
            }
            if (!string.IsNullOrEmpty(certificateItem.OU))
            {
                subject.Add($"OU={certificateItem.OU}");
            }
            if (!string.IsNullOrEmpty(certificateItem.CommonName))
            {
                subject.Add($"CN={certificateItem.CommonName}");
            }

            var xelement = new XElement("Certification");
            xelement.SetAttributeValue("Name", certificateItem.CertificateFileName);
            xelement.SetAttributeValue("Subject", string.Join(",", subject));
            return xelement;
        }

        /// <summary>
        /// 解析Certificate的OPCUA欄位資訊
        /// </summary>
        private static CertificateItem ParseXML_CertificateItem(XElement xElement, bool isKnown)
        {
            // A missing Name or Subject attribute throws here. Both callers run inside a try, so
            // the exception becomes a failure result.
            string fileName = xElement.Attribute("Name").Value;
            string subject = xElement.Attribute("Subject").Value;
            string stateOrProvinceName = string.Empty;
            string localityName = string.Empty;
            string ouEntry = string.Empty;
            string commonName = string.Empty;
            string organization = string.Empty;
            // Each comma-separated part goes to the first case whose key text it contains. Checks
            // run in the order ST, L, OU, CN, O. Parts that match none are ignored, and fields not
            // found stay as empty strings.
            foreach (string item in Regex.Split(subject, ",", RegexOptions.IgnoreCase))
            {
                switch (item)
                {
                    case string st when item.Contains("ST="):
                        stateOrProvinceName = st.TrimStart("ST=");
                        break;
                    case string l when item.Contains("L="):
                        localityName = l.TrimStart("L=");
                        break;
                    case string ou when item.Contains("OU="):
                        ouEntry = ou.TrimStart("OU=");
                        break;
                    case string cn when item.Contains("CN="):
                        commonName = cn.TrimStart("CN=");
                        break;
                    case string o when item.Contains("O="):
                        organization = o.TrimStart("O=");
                        break;
                }
            }
            return new CertificateItem
            {
                CertificateFileName = fileName,
                ST = stateOrProvinceName,
                L = localityName,
                Organization = organization,
                OU = ouEntry,
                CommonName = commonName,
                IsKnown = isKnown,
            };
        }


        /// <summary>
        /// 根據不同型態將其轉為Hex值
        /// </summary>
        private static bool TryConvertToParameterValue(IDdfParameterValue parameterValue, string text, out string hexString)
        {
            hexString = null;
            if (parameterValue == null)
            {
                throw new ArgumentException(nameof(parameterValue));
            }

            // Null, empty or whitespace text is converted as the empty string. Text types then
            // produce empty hex, while numeric types fail to parse.
            if (string.IsNullOrWhiteSpace(text))
            {
                text = string.Empty;
            }

            try
            {
                if (parameterValue.FieldType == FieldType.TextEdit_String || parameterValue.FieldType == FieldType.Mail || parameterValue.FieldType == FieldType.HEX_B256)
                {
                    // Uses Encoding.Default, whose code page depends on the runtime and system.
                    // The same text can therefore give different bytes on different machines.
                    byte[] byteArray = Encoding.Default.GetBytes(text);
                    hexString = byteArray.ByteArrayToHexString();
                }
                else if (parameterValue.FieldType == FieldType.IP)
                {
                    uint ipUint = text.IpAddressStringToUint();
                    // X8 pads to eight hex digits, so a converted value of 1 becomes "00000001".
                    hexString = ipUint.ToString("X8");
                }
                else if (parameterValue.FieldType == FieldType.Radio)
                {
                    // "True" or any positive integer counts as selected. "False", "0", negative
                    // numbers and empty text do not. Unlike the other branches, the result keeps a
                    // "0x" prefix.
                    bool isClick = (text.Equals("True") || (int.TryParse(text, out int radioValue) && radioValue > 0));
                    hexString = isClick ? "0x0001" : "0x0000";
                }
                else if (parameterValue.FieldType == FieldType.RegisterDev)
                {
                    // u8 registers get at least two hex digits and others at least four, so 10
                    // becomes "0A" or "000A".
                    string formatString = parameterValue.Type == "u8" ? "X2" : "X4";
                    if (!int.TryParse(text, out int intValue))
                    {
                        Log.Write(Level.None, $"{parameterValue.Parameter.Name}: Convert \"{text}\" to {typeof(int).Name} failed.");
                        return false;
                    }
                    hexString = intValue.ToString(formatString);
                }
                else if (parameterValue.FieldType == FieldType.GBK)
                {
                    // Encoding.Unicode is UTF-16 little-endian, so each character contributes two
                    // bytes to the hex.
                    byte[] byteArray = Encoding.Unicode.GetBytes(text);
                    hexString = byteArray.ByteArrayToHexString();
                }
                else if (parameterValue.FieldType == FieldType.UTF8 || parameterValue.FieldType == FieldType.UTF8_NS || parameterValue.FieldType == FieldType.ASCII)
                {
                    byte[] byteArray = Encoding.Default.GetBytes(text);
                    hexString = byteArray.ByteArrayToHexString();
                }
                else if (parameterValue.FieldType == FieldType.TextEdit_Password_Base64)
                {
                    try
                    {
                        // The text is Base64-encoded before being turned into bytes and hex.
                        byte[] byteArray = Encoding.Default.GetBytes(text.ConvertStringToBase64());
                        hexString = byteArray.ByteArrayToHexString();
                    }
                    catch (Exception)
                    {
                        // 串接時的服務名稱或描述如果有Base64則會發生錯誤
                    }
                }
                else
                {
                    // Numbers are parsed with the current culture's formats. "X" writes the fewest
                    // digits needed, so byte 10 becomes "A".
                    if (parameterValue.Type == "u8")
                    {
                        if (!byte.TryParse(text, out byte num))
                        {
                            Log.Write(Level.None, $"{parameterValue.Parameter.Name}: Convert \"{text}\" to {typeof(byte).Name} failed.");
                            return false;
                        }
                        hexString = num.ToString("X");
                    }
                    else if (parameterValue.Type == "s16")
                    {
                        if (!short.TryParse(text, out short num))
                        {
                            Log.Write(Level.None, $"{parameterValue.Parameter.Name}: Convert \"{text}\" to {typeof(short).Name} failed.");
                            return false;
                        }
                        // Negative values print as two's complement of their own width: short -1
                        // becomes "FFFF", and int -1 in the s32 branch becomes "FFFFFFFF".
                        hexString = num.ToString("X");
                    }
                    else if (parameterValue.Type == "u16")
                    {
                        if (!ushort.TryParse(text, out ushort num))
                        {
                            Log.Write(Level.None, $"{parameterValue.Parameter.Name}: Convert \"{text}\" to {typeof(ushort).Name} failed.");
                            return false;
                        }
                        hexString = num.ToString("X");
                    }
                    else if (parameterValue.Type == "s32")
                    {
                        if (!int.TryParse(text, out int num))
                        {
                            Log.Write(Level.None, $"{parameterValue.Parameter.Name}: Convert \"{text}\" to {typeof(int).Name} failed.");
                            return false;
                        }
                        hexString = num.ToString("X");
                    }
                    else if (parameterValue.Type == "u32")
                    {
                        if (!uint.TryParse(text, out uint num))
                        {
                            Log.Write(Level.None, $"{parameterValue.Parameter.Name}: Convert \"{text}\" to {typeof(uint).Name} failed.");
                            return false;
                        }
                        hexString = num.ToString("X");
                    }
                    else if (parameterValue.Type == "fl32")
                    {
                        if (!float.TryParse(text, out float num))
                        {
                            Log.Write(Level.None, $"{parameterValue.Parameter.Name}: Convert \"{text}\" to {typeof(float).Name} failed.");
                            return false;
                        }
                        hexString = num.ToIEEE754HexString();
                    }
                    else if (parameterValue.Type == "fl64")
                    {
                        if (!double.TryParse(text, out double num))
                        {
                            Log.Write(Level.None, $"{parameterValue.Parameter.Name}: Convert \"{text}\" to {typeof(double).Name} failed.");
                            return false;
                        }
                        hexString = num.ToIEEE754HexString();
                    }
                }
            }
            catch (Exception exp)
            {
                // Any conversion exception is logged and reported as failure, so one bad value
                // never stops the caller's loop.
                Log.Write(Level.None, exp.Message);
                return false;
            }

            return true;
        }
    }
}
