/*
 * Converts a parameter setting to and from two zip archives. One archive holds CSV tables and
 * certificate files for the FTP, MQTT and log settings; the other holds an XML configuration for
 * the OPC UA server. GetFtpMqttLogZip and GetOpcuaZip build the archives from the setting.
 * SetFtpMqttLogInformation and SetOpcuaUploadInformation, which SetParameter runs together, read
 * archives back and write values into the same setting object, which is the only state the methods
 * share. The two directions mirror each other's formats: version and end lines around CSV rows, an
 * '<Id>_' prefix on certificate names, enum values stored as mapped text, and users, certificates
 * and anonymous tokens kept in fixed XML elements.
 */
using CsvHelper.Configuration;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.Certification;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Properties;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Helpers;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Cryptography;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings
{
    public static class IndustrialInternetOfThingsFactory
    {
        #region Public Fields

        public static readonly string DOWNLOAD_IOT_ZIP_PATH = "F;/media/data/iot.zip";

        public static readonly string UPLOAD_IOT_ZIP_PATH = "F;/media/data/iot.bak.zip";

        public static readonly string UPLOAD_OPCUA_NOW_ZIP_PATH = "F;/media/data/uanow.zip";

        public static readonly string DOWNLOAD_OPCUA_SAVE_ZIP_PATH = "F;/media/data/uasave.zip";

        public static readonly string UPLOAD_OPCUA_SAVE_ZIP_PATH = "F;/media/data/uasave.bak.zip";

        /// <summary>
        /// Length of an MD5 hash written as hex. GetOpcuaZip treats a password of exactly this
        /// length as already hashed and stores it unchanged.
        /// </summary>
        public static readonly int MD5_HASH_HEXADECIMAL_LENGTH = 32;

        #endregion Public Fields

        /// <summary>
        /// Builds one zip entry under 'setting/' for each CSV file definition and one under 'cert/'
        /// for each certificate file. byteArray is reset to null first, so on false the caller gets
        /// null rather than stale data. There is no try block, so an exception from a lookup or
        /// from the dictionary leaves the method instead of becoming false.
        /// </summary>
        public static bool GetFtpMqttLogZip(FftpParameterSetting fftpParameterSetting, ref byte[] byteArray)
        {
            byteArray = null;
            Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

            // Entry keys must be unique because Dictionary.Add throws on a duplicate. The bare
            // 'cert/' key is added first with no content, and each certificate later adds
            // 'cert/<Id>_<name>'.
            entries.Add("cert/", null);
            foreach (var csvFileInfo in fftpParameterSetting.CSV.FileInfoList)
            {
                // A file definition without items is a log table file, whose content comes from
                // LogSettingInformation rather than from parameters. If the name does not match,
                // or no table has that number, no entry is written for the file.
                if (!csvFileInfo.FileItemList.Any())
                {
                    // The table number is the last run of digits in the name, found by matching
                    // right to left; for 'logtb12.csv' it is 12.
                    if (Regex.IsMatch(csvFileInfo.FileName, "^logtb([\\d]+)\\.csv") && int.TryParse(Regex.Match(csvFileInfo.FileName, "\\d+", RegexOptions.RightToLeft).Value, out var tableIdx))
                    {
                        var logTable = fftpParameterSetting.LogSettingInformation.GetLogTable(tableIdx);
                        if (logTable != null)
                        {
                            var bytearray = GetLogTableCsvFile(fftpParameterSetting.CURRENT_DDF_VERSION, logTable);
                            entries.Add("setting/" + csvFileInfo.FileName, bytearray);
                        }
                    }
                   
                    continue;
                }

                // Each item becomes one row: its Id first, then one value for each parameter
                // number the item lists.
                List<List<string>> tableData = new List<List<string>>();
                foreach (var csvFileItem in csvFileInfo.FileItemList)
                {
                    List<string> rowData = new List<string>();
                    var paramNoList = csvFileItem.ParamNo.SplitParamNoToList();
                    rowData.Add(csvFileItem.Id.ToString());
                    foreach (var paramNo in paramNoList)
                    {
                        var parameterItem = fftpParameterSetting.GetParameterById(paramNo.ToString(), true);

                        // Unknown and hidden parameters are skipped without a placeholder. The
                        // reader skips the same parameters, so the column positions on both sides
                        // stay aligned.
                        if (parameterItem == null || parameterItem.IsHiddenParameter)
                        {
                            continue;
                        }

                        if (parameterItem.FieldType == FieldType.证书)
                        {
                            // A certificate with a file name is written both as a row value and as
                            // a separate entry. For example, parameter 40 with 'a.pem' gives row
                            // value '40_a.pem' and entry 'cert/40_a.pem'. SetFtpMqttLogInformation
                            // strips the '40_' prefix and finds the file under the same key.
                            if (!string.IsNullOrEmpty(parameterItem.BufferValueText) && parameterItem is PlcParameter plcParameter)
                            {
                                var certKeyName = parameterItem.Id + "_" + plcParameter.BufferValueText;

                                entries.Add("cert/" + certKeyName, plcParameter.FileContentByteArray);
                                rowData.Add(certKeyName);
                                continue;
                            }

                            // With no file name, or when the parameter is not a PlcParameter, the
                            // plain text goes into the row and no file entry is made.
                            rowData.Add(parameterItem.BufferValueText);
                            continue;
                        }

                        if (parameterItem.FieldType == FieldType.列举型)
                        {
                            // An enumerated value is written as the dictionary value mapped to the
                            // stored key. BufferValueText must be a key of ComboboxItem, or the
                            // indexer throws KeyNotFoundException. The reader maps the value back
                            // to its key.
                            rowData.Add(((Dictionary<string, object>)parameterItem.ComboboxItem)[parameterItem.BufferValueText].ToString());
                            continue;
                        }

                        rowData.Add(parameterItem.BufferValueText);
                    }

                    tableData.Add(rowData);
                }

                // The file layout is a 'V'+version line, one comma-joined line per row, and 'end'
                // with no line break after it. Values are joined without quoting, and the reader
                // splits each line on every comma.
                byte[] csvByteArray = null;
                using (var memoryStream = new MemoryStream())
                {
                    // With Encoding.UTF8 the StreamWriter writes a byte order mark first, and the
                    // StreamReader on the reading side consumes it.
                    using (StreamWriter writer = new StreamWriter(memoryStream, Encoding.UTF8))
                    {
                        writer.WriteLine("V" + fftpParameterSetting.CURRENT_DDF_VERSION);

                        foreach (var rowData in tableData)
                        {
                            writer.WriteLine(String.Join(",", rowData));
                        }
                        writer.Write("end");
                        // Flush pushes the buffered text into the memory stream before ToArray
                        // copies it; without it the copied bytes would be incomplete.
                        writer.Flush();
                        csvByteArray = memoryStream.ToArray();
                    }
                }

                entries.Add("setting/" + csvFileInfo.FileName, csvByteArray);
            }

            
            // The compression result is checked before use. On failure the error is logged and
            // byteArray stays null.
            var zipResult = ZipUtility.Zip(entries, System.IO.Compression.CompressionLevel.Optimal);
            if (!zipResult.Result)
            {
                LogService.Error("Cannot compress data from IOT: " + zipResult.ErrorMessage);
                return false;
            }

            byteArray = zipResult.ReturnValue;

            return true;
        }


        /// <summary>
        /// Builds the OPC UA archive by filling a copy of the embedded XML template with users,
        /// certificates and the anonymous-access choice. Each call parses the template anew, so
        /// elements added in one call never appear in the next. Any exception is logged and turns
        /// into false, with byteArray left null.
        /// </summary>
        public static bool GetOpcuaZip(FftpParameterSetting fftpParameterSetting, ref byte[] byteArray)
        {
            byteArray = null;

            try
            {
                XElement uaConfig = XElement.Parse(Properties.Resources.uaconfiguration);
                if (uaConfig == null)
                {
                    LogService.Error("uaconfiguration.xml load fail.");
                    return false;
                }

                string opcuaGroupName = fftpParameterSetting.OPCUA_NODE;
                string opcUserGroupName = fftpParameterSetting.OPCUA_USER_NODE;

                //Group Information
                string groupID = "0";
                XElement userGroupManagement = GetOrCreateElement(uaConfig, "UserGroupManagement");
                // New users get the GroupId of the template group whose Name equals this fixed
                // text. If there is no such group, or it has no GroupId, they get "0".
                XElement deltaGroup = userGroupManagement.Elements().FirstOrDefault(x => string.Equals(x.Element("Name")?.Value, "Delta Default"));
                if (deltaGroup?.Element("GroupId") != null)
                {
                    groupID = deltaGroup.Element("GroupId").Value;
                }

                //User Information
                XElement userManagement = GetOrCreateElement(uaConfig, "UserManagement");
                var userUid = 0;

                // User parameter groups are the group paths that start with OPCUA_NODE and also
                // contain OPCUA_USER_NODE. Each such group yields at most one user.
                var groupNodeNames = fftpParameterSetting.GetGroupNamePathList().Where(x => x.StartsWith(opcuaGroupName));
                if (groupNodeNames == null)
                {
                    LogService.Error("OPC UA group is null.");
                    return false;
                }

                foreach (var groupNodeName in groupNodeNames)
                {
                    if (groupNodeName.Contains(opcUserGroupName))
                    {
                        var parameterItems = fftpParameterSetting.GetParametersbyGroupNamePath(groupNodeName); 
                        string userName = null;
                        string password = null;
                        string description = null;
                        // Parameters are taken by position: the first is the user name, the second
                        // the password and the third the description. Any further parameters are
                        // ignored, and missing ones stay null.
                        for (var j = 0; j < parameterItems.Count; j++)
                        {
                            if (j == 0)
                            {
                                userName = parameterItems[j].BufferValueText;
                            }
                            else if (j == 1)
                            {
                                password = parameterItems[j].BufferValueText;
                            }
                            else if (j == 2)
                            {
                                description = parameterItems[j].BufferValueText;
                            }
                        }

                        // A group with an empty user name yields no User element and does not use
                        // up a user id.
                        if (!string.IsNullOrEmpty(userName))
                        {
                            // A password of exactly 32 characters is kept as an already stored hex
                            // hash; any other non-empty password is hashed. For example, a
                            // 6-character password is hashed, while a 32-character value read back
                            // from an earlier upload is left as is. An empty password is written
                            // unchanged.
                            if (!string.IsNullOrEmpty(password) && password.Length != MD5_HASH_HEXADECIMAL_LENGTH)
                            {
                                password = Md5Utility.MD5ToString(Encoding.UTF8.GetBytes(password));
                            }

                            // User ids count from 0 in group order, so three named users get 0, 1
                            // and 2. Users already in the template's UserManagement are kept, and
                            // the new ones are appended after them.
                            var xUser = new XElement("User",
                            new XElement("Name", userName),
                            new XElement("Description", description),
                            new XElement("Password", password),
                            new XElement("UserId", userUid++),
                            new XElement("GroupId", groupID));

                            userManagement.Add(xUser);
                        }
                    }
                }

                //Certification Management
                XElement xCertification = GetOrCreateElement(uaConfig, "CertificationManagement");
                // The three certificate lists in the template are emptied before refilling, so the
                // output holds only the certificates in CertificationManagement.
                XElement xTrustList = GetOrCreateElement(xCertification, "TrustList");
                xTrustList.RemoveNodes();
                XElement xList = GetOrCreateElement(xCertification, "OptionalList");
                XElement xKnart = GetOrCreateElement(xList, "Known");
                xKnart.RemoveNodes();

                XElement xUnKnown = GetOrCreateElement(xList, "Unknown");
                xUnKnown.RemoveNodes();

                // Each trusted certificate is written through UpdateXML_CertificationItem, which
                // keeps only its file name and subject.
                foreach (var item in fftpParameterSetting.CertificationManagement.TrustList)
                {
                    xTrustList.Add(UpdateXML_CertificationItem(item));
                }

                // Optional certificates go to Known or Unknown by IsKnown.
                // SetOpcuaUploadInformation restores IsKnown from the list each one is read from.
                foreach (var item in fftpParameterSetting.CertificationManagement.OptionalList)
                {
                    if (item.IsKnown)
                    {
                        xKnart.Add(UpdateXML_CertificationItem(item));
                    }
                    else
                    {
                        xUnKnown.Add(UpdateXML_CertificationItem(item));
                    }
                }

                // When anonymous access is off, every token entry whose UserTokenType is "0" is
                // removed from each parameter's Value; when it is on, the template entries stay as
                // they are. SetOpcuaUploadInformation sets the flag again from whether any such
                // entry exists.
                if (!fftpParameterSetting.IsOpcuaAllowAnonymous)
                {
                    var uaParameterManagement = GetOrCreateElement(uaConfig, "UAParametersManagement").Elements();
                    foreach (var item in uaParameterManagement)
                    {
                        XElement xValue = item.Element("Value");
                        if (xValue?.HasElements != true)
                        {
                            continue;
                        }

                        // ToList takes a snapshot of the matching entries, so removing them does
                        // not disturb a live query over the same children.
                        var xTokenType = xValue.Elements().Where(y => string.Equals(y.Element("UserTokenType")?.Value, "0")).ToList();
                        for (var i = xTokenType.Count - 1; i >= 0; i--)
                        {
                            xTokenType[i].Remove();
                        }
                    }
                }

                // save xml to byte
                byte[] buffer = null;

                // The XML is saved to memory and stored as the single entry
                // 'configuration/uaconfiguration.xml'. The reader takes the first entry whose name
                // ends in '.xml'.
                using (var ms = new MemoryStream())
                {
                    uaConfig.Save(ms);
                    buffer = ms.ToArray();
                }

                var zipResult = ZipUtility.Zip(new Dictionary<string, byte[]>()
                {
                    { "configuration/uaconfiguration.xml", buffer }
                }, System.IO.Compression.CompressionLevel.Optimal);
                if (!zipResult.Result)
                {
                    LogService.Error("Cannot compress data from OPC UA: " + zipResult.ErrorMessage);
                    return false;
                }

                byteArray = zipResult.ReturnValue;
            }
            catch (Exception ex)
            {
                LogService.Error(ex.Message);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Applies an uploaded pair of archives to the setting, and a null array skips that part.
        /// The two parts are applied independently, so a failing IoT archive does not stop the OPC
        /// UA one, and failures are only logged. The message variable is shared, so a second
        /// failure replaces the first text after that text has been logged.
        /// </summary>
        public static void SetParameter(FftpParameterSetting fftpParameterSetting, byte[] iotByteArray, byte[] opcuaByteArray)
        {
            var message = string.Empty;
            if (iotByteArray != null && !SetFtpMqttLogInformation(fftpParameterSetting, iotByteArray, ref message))
            {
                LogService.Error(message);
            }

            if (opcuaByteArray != null && !SetOpcuaUploadInformation(fftpParameterSetting, opcuaByteArray, ref message))
            {
                LogService.Error(message);
            }
        }

        /// <summary>
        /// Reads the IoT archive back into the setting, walking the same CSV file definitions that
        /// GetFtpMqttLogZip writes. Values go into parameters as each file is read, so a false
        /// result for a missing file leaves earlier files already applied. Exceptions are not
        /// caught here.
        /// </summary>
        public static bool SetFtpMqttLogInformation(FftpParameterSetting fftpParameterSetting, byte[] byteArray, ref string message)
        {
            var unZip = ZipUtility.UnZip(byteArray);
            if (!unZip.Result)
            {
                message = "Cannot resolve data uploaded from device. (FTP, MQTT, LOG): " + unZip.ErrorMessage;
                return false;
            }

            var resultDic = unZip.ReturnValue;
            foreach (var csvFileInfo in fftpParameterSetting.CSV.FileInfoList)
            {
                // The entry is found by a key that contains the file name, so the 'setting/'
                // folder prefix need not be given. The first match in dictionary order wins.
                var resultItem = resultDic.FirstOrDefault(x => x.Key.Contains(csvFileInfo.FileName));
                if (resultItem.Value == null)
                {
                    message = "Cannot found mapping " + csvFileInfo.FileName + " data.";
                    return false;
                }

                string fileName = csvFileInfo.FileName;

                // Log table files are parsed with CsvHelper into CsvLogTable records, which
                // replace that table's rows. All other files map their row values onto parameters.
                if (Regex.IsMatch(csvFileInfo.FileName, "^logtb([\\d]+)\\.csv"))
                {
                    var tableNo = Regex.Match(fileName, "^logtb([\\d]+)\\.csv").Groups[1].Value;

                    using (var memoryStream = new MemoryStream(resultItem.Value))
                    {
                        using (StreamReader reader = new StreamReader(memoryStream, Encoding.UTF8))
                        {
                            var dataCollection = new List<CsvLogTable>();
                            using (var csv = new CsvHelper.CsvReader(reader, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false }))
                            {
                                while (csv.Read())
                                {
                                    var colValue = csv.GetField(0);
                                    // The 'V' version line and the 'end' footer written by
                                    // GetLogTableCsvFile are recognised by their first field and
                                    // skipped.
                                    if (colValue != null && (colValue.StartsWith("V") || colValue.Equals("end")))
                                    {
                                        continue;
                                    }

                                    dataCollection.Add(csv.GetRecord<CsvLogTable>());
                                }

                                // The table number must fit in a byte, so 'logtb300.csv' is
                                // skipped after its rows are read. A file whose table does not
                                // exist is skipped as well. In both cases continue moves on to the
                                // next file definition.
                                if (!byte.TryParse(tableNo, out var logTableIndex))
                                {
                                    continue;
                                }


                                var logTable =  fftpParameterSetting.LogSettingInformation.GetLogTable(logTableIndex);
                                if (logTable == null)
                                {
                                    continue;
                                }

                                // Existing rows are deleted before the file's rows are added, so
                                // the table ends up holding exactly the file's rows, minus any
                                // named 'Date' or 'Time'.
                                logTable.DeleteAllLogRowData();
                                foreach (var data in dataCollection)
                                {
                                    if (!data.Name.Equals("Date") && !data.Name.Equals("Time"))
                                    {
                                        var logRowData = new LogRowData(data.ID, logTable.IsLogRowNameDuplicate);
                                        logRowData.Name = data.Name;
                                        // RegisterType and DataType arrive as integers. They are
                                        // cast to the enums and stored as the enum member's name.
                                        logRowData.RegisterType = ((ProjectFile.Latest.RegisterType)data.RegisterType).ToString();
                                        logRowData.RegisterAddress.Value = data.RegisterAddress;
                                        logRowData.DataType = ((ProjectFile.Latest.Format)data.DataType).ToString();
                                        logRowData.DecimalPlaces.Value = data.DecimalPlaces;
                                        logTable.AddLogRowData(logRowData);
                                    }
                                }
                            }
                        }
                    }

                    continue;
                } 


                // Each line has the form 'Id,value,value,...', matching the rows GetFtpMqttLogZip
                // writes.
                using (var memoryStream = new MemoryStream(resultItem.Value))
                {
                    using (StreamReader reader = new StreamReader(memoryStream, Encoding.UTF8))
                    {
                        while (reader.Peek() >= 0)
                        {
                            var line = reader.ReadLine();
                            // The footer is skipped, as is any line containing the pattern
                            // V00.00.00 anywhere in it. A version header in another form falls
                            // through, finds no item whose Id has that text, and is skipped below.
                            if (line == "end" || Regex.IsMatch(line, "V[0-9][0-9]\\.[0-9][0-9]\\.[0-9][0-9]"))
                            {
                                continue;
                            }

                            var lineItems = line.Split(',').ToList();

                            var id = lineItems[0];
                            // Remove drops the first element equal to id, which is the leading
                            // column, so only the values remain.
                            lineItems.Remove(id);

                            var csvFileItem = csvFileInfo.FileItemList.FirstOrDefault(x => x.Id.ToString() == id);
                            if (csvFileItem == null)
                            {
                                continue;
                            }

                            // The item's ParamNo is expanded into parameter numbers, and index
                            // walks through the values in step with them.
                            var paramNos = SplitParamNoToList(csvFileItem.ParamNo);
                            var index = 0;
                            foreach (var paramNo in paramNos)
                            {
                                // A row with fewer values than parameter numbers stops early, and
                                // the remaining parameters keep their current values.
                                if (index >= lineItems.Count)
                                {
                                    break;
                                }

                                var item = fftpParameterSetting.GetParameterById(paramNo.ToString(), true);
                                // Unknown or hidden parameters are skipped without moving index.
                                // This mirrors the writer, which wrote no value for them.
                                if (item == null || item.IsHiddenParameter)
                                {
                                    continue;
                                }

                                var value = lineItems[index];
                                if (item.FieldType == FieldType.证书)
                                {

                                    var certParameter = item as PlcParameter;
                                    var certHeader = item.Id + "_";
                                    // The '<Id>_' prefix added by the writer is stripped to
                                    // recover the file name, so '40_a.pem' becomes 'a.pem'. A
                                    // value without the prefix is kept whole.
                                    if (value.StartsWith(certHeader))
                                    {
                                        certParameter.BufferValueText = value.Substring( certHeader.Length);
                                    }
                                    else
                                    {
                                        certParameter.BufferValueText = value;
                                    }
                                    
                                    // The certificate file is looked up by the full row value, and
                                    // its bytes are copied into a new array. If no entry exists,
                                    // the parameter's previous file content is kept.
                                    if (resultDic.TryGetValue("cert/" + value, out var fileByte))
                                    {
                                        certParameter.FileContentByteArray = new byte[fileByte.Length];
                                        Array.Copy(fileByte, 0, certParameter.FileContentByteArray, 0, fileByte.Length);
                                    }

                                    index++;
                                    continue;
                                } 

                                if (item.FieldType == FieldType.列举型)
                                {
                                    // Stores the key whose mapped value's text equals the row
                                    // value. If none matches, the parameter keeps its old value.
                                    // Either way the value is consumed.
                                    var comboBoxItem = ((Dictionary<string, object>)item.ComboboxItem).FirstOrDefault(x => string.Equals(x.Value.ToString(), value));
                                    if (comboBoxItem.Key != null)
                                    {
                                        item.BufferValueText = comboBoxItem.Key;
                                    }

                                    index++;
                                    continue;
                                }

                                item.BufferValueText = value;
                                index++;
                            }
                        }
                    }
                }

                
            }

            // True is returned once every file definition found its entry, even if some rows or
            // tables were skipped.
            return true;
        }

        /// <summary>
        /// Expands a parameter number list that uses '|' between parts and '-' for inclusive
        /// ranges; for example, '1|3-5' gives 1, 3, 4, 5 and '7' gives 7. Null or blank input gives
        /// an empty list. A part that is not a number, such as the empty part in '1||2', makes
        /// uint.Parse throw, and a range whose start is above its end adds nothing.
        /// </summary>
        public static List<uint> SplitParamNoToList(string paramNo)
        {
            if (string.IsNullOrWhiteSpace(paramNo))
            {
                return new List<uint>();
            }

            List<uint> list = new List<uint>();

            // A lone range such as '3-5' also takes this branch, and splitting it on '|' yields a
            // single part.
            if (paramNo.Contains("|") || paramNo.Contains("-"))
            {
                var rangeList = paramNo.Split('|');
                foreach (var range in rangeList)
                {
                    if (!range.Contains("-"))
                    {
                        list.Add(uint.Parse(range));
                        continue;
                    }

                    var items = range.Split('-');
                    var startIdx = uint.Parse(items[0]);
                    var endIdx = uint.Parse(items[1]);
                    for (var i = startIdx; i <= endIdx; i++)
                    {
                        list.Add(i);
                    }
                }
            }
            else
            {
                list.Add(uint.Parse(paramNo));
            }

            return list;
        }

       

        /// <summary>
        /// Reads the OPC UA archive back: users from UserManagement, certificates from
        /// CertificationManagement and the anonymous flag from UAParametersManagement. Parse errors
        /// and missing attributes end in the catch, which returns false with the exception message.
        /// Settings changed before that point stay changed.
        /// </summary>
        public static bool SetOpcuaUploadInformation(FftpParameterSetting fftpParameterSetting, byte[] byteArray, ref string message)
        {
            var unZip = ZipUtility.UnZip(byteArray);
            if (!unZip.Result)
            {
                message = "Cannot resolve data uploaded from device. (OPC UA): " + unZip.ErrorMessage;
                return false;
            }

            var resultItem = unZip.ReturnValue.FirstOrDefault(x => x.Key.EndsWith(".xml"));
            if (resultItem.Value == null)
            {
                message = "Cannot find OPC UA file.";
                return false;
            }

            try
            {
                using (var memoryStream = new MemoryStream(resultItem.Value))
                {
                    using (StreamReader reader = new StreamReader(memoryStream, Encoding.UTF8))
                    {
                        var xResult = XElement.Load(reader);
                        var opcuaGroupName = fftpParameterSetting.OPCUA_NODE;
                        var opcUserGroupName = fftpParameterSetting.OPCUA_USER_NODE;

                        //Group Information
                        var groupID = "0";
                        var userGroupManagement = xResult.Element("UserGroupManagement");
                        if (userGroupManagement != null)
                        {
                            // The group id is found the same way GetOpcuaZip finds it, and only
                            // users in that group are read back.
                            var deltaDefault = userGroupManagement.Elements().FirstOrDefault(x => string.Equals(x.Element("Name")?.Value, "Delta Default"));
                            if (deltaDefault?.Element("GroupId") != null)
                            {
                                groupID = deltaDefault.Element("GroupId").Value;
                            }
                        }

                        //User Information
                        var userManagement = xResult.Element("UserManagement");
                        // One enumerator is shared by all user parameter groups, so users are
                        // handed out in document order: the first matching group gets the first
                        // User, the second group the next. Without UserManagement the enumerator
                        // is empty.
                        var userCollection = userManagement?.Elements().Where(x => x.Element("GroupId")?.Value == groupID).GetEnumerator() ?? new List<XElement>().GetEnumerator();

                        var groupNodeNames = fftpParameterSetting.GetGroupNamePathList().Where(x => x.StartsWith(opcuaGroupName));
                        if (groupNodeNames == null)
                        {
                            message = "OPC UA group is null.";
                            return false;
                        }

                        foreach (var groupNodeName in groupNodeNames)
                        {
                            if (groupNodeName.Contains(opcUserGroupName))
                            {
                                var parameterItems = fftpParameterSetting.GetParametersbyGroupNamePath(groupNodeName);
                                IParameterItem userName = null;
                                IParameterItem password = null;
                                IParameterItem description = null;
                                for (var j = 0; j < parameterItems.Count; j++)
                                {
                                    if (j == 0)
                                    {
                                        userName = parameterItems[j];
                                    }
                                    else if (j == 1)
                                    {
                                        password = parameterItems[j];
                                    }
                                    else if (j == 2)
                                    {
                                        description = parameterItems[j];
                                    }
                                }

                                // When the users run out, the group's fields are reset to their
                                // default values. An empty or missing field in a User element also
                                // falls back to the default.
                                if (userCollection.MoveNext())
                                {
                                    XElement userItem = userCollection.Current;
                                    if (userName != null)
                                    {
                                        if (string.IsNullOrEmpty(userItem.Element("Name")?.Value))
                                        {
                                            userName.BufferValueText = userName.DefaultValueText;
                                        }
                                        else
                                        {
                                            userName.BufferValueText = userItem.Element("Name")?.Value;
                                        }
                                    }

                                    if (password != null)
                                    {
                                        if (string.IsNullOrEmpty(userItem.Element("Password")?.Value))
                                        {
                                            password.BufferValueText = password.DefaultValueText;
                                        }
                                        else
                                        {
                                            // The stored password text is taken over unchanged. If
                                            // it is 32 characters long, GetOpcuaZip does not hash
                                            // it again when writing.
                                            password.BufferValueText = userItem.Element("Password")?.Value;
                                        }
                                    }

                                    if (description != null)
                                    {
                                        if (string.IsNullOrEmpty(userItem.Element("Description")?.Value))
                                        {
                                            description.BufferValueText =
                                                description.DefaultValueText;
                                        }
                                        else
                                        {
                                            description.BufferValueText = userItem.Element("Description")?.Value;
                                        }
                                    }
                                }
                                else
                                {
                                    if (userName != null)
                                    {
                                        userName.BufferValueText = userName.DefaultValueText;
                                    }

                                    if (password != null)
                                    {
                                        password.BufferValueText = password.DefaultValueText;
                                    }

                                    if (description != null)
                                    {
                                        description.BufferValueText = description.DefaultValueText;
                                    }
                                }
                            }
                        }

                        //Certification Management
                        var xCertification = xResult.Element("CertificationManagement");
                        // Missing lists are treated as empty, so both certificate lists are
                        // cleared even when the upload has no CertificationManagement.
                        var xTrustList = xCertification?.Element("TrustList")?.Elements() ?? new List<XElement>();
                        var xList = xCertification?.Element("OptionalList");
                        var xKnart = xList?.Element("Known")?.Elements() ?? new List<XElement>();
                        var xUnKnown = xList?.Element("Unknown")?.Elements() ?? new List<XElement>();

                        fftpParameterSetting.CertificationManagement.TrustList.Clear();
                        fftpParameterSetting.CertificationManagement.OptionalList.Clear();

                        foreach (XElement catItem in xTrustList)
                        {
                            // TrustList entries are parsed with isKnown set to true. Known and
                            // Unknown entries both go into the single OptionalList, with true and
                            // false respectively.
                            fftpParameterSetting.CertificationManagement.TrustList.Add(ParseXML_CertificateItem(catItem, true));
                        }

                        foreach (var item in xKnart)
                        {
                            fftpParameterSetting.CertificationManagement.OptionalList.Add(ParseXML_CertificateItem(item, true));
                        }

                        foreach (var item in xUnKnown)
                        {
                            fftpParameterSetting.CertificationManagement.OptionalList.Add(ParseXML_CertificateItem(item, false));
                        }

                        //UAParameter Management
                        var uaParameterManagement = GetOrCreateElement(xResult, "UAParametersManagement").Elements();
                        var anonymousFlag = false;

                        foreach (var item in uaParameterManagement)
                        {
                            XElement xValue = item.Element("Value");
                            if (xValue?.HasElements != true)
                            {
                                continue;
                            }

                            // Once one parameter has a token entry with UserTokenType "0", the
                            // rest are skipped. Anonymous access counts as allowed if any
                            // parameter has such an entry.
                            if (anonymousFlag)
                            {
                                continue;
                            }

                            if (xValue.Elements().Any(x => string.Equals(x.Element("UserTokenType")?.Value, "0")))
                            {
                                anonymousFlag = true;
                            }
                        }

                        fftpParameterSetting.IsOpcuaAllowAnonymous = anonymousFlag;
                    }
                }
            }
            catch (Exception ex)
            {
                message = ex.Message.ToString();
                return false;
            }

            return true;
        }

        #region Private Method

        /// <summary>
        /// Writes a log table as CSV with no header record: a 'V'+version line, one row per log row
        /// (ID, name, register type, address, data type, decimal places) and an 'end' line. A
        /// missing register type or data type becomes 0, as does a null address or decimal places.
        /// Present text is converted to the enum by its description and stored as a number.
        /// </summary>
        private static byte[] GetLogTableCsvFile(string ddfVersion, LogTable.LogTable logTable)
        {
            var records = new List<object>();
            logTable.LogRowDataList.ForEach(logData =>
            {
                records.Add(new
                {
                    iD = logData.ID,
                    name = logData.Name ,
                    registerType = logData.RegisterType == null ? 0 : (int)EnumHelper.GetEnumFromDescription<ProjectFile.Latest.RegisterType>(logData.RegisterType),
                    registerAddress = logData.RegisterAddress != null ? logData.RegisterAddress.Value : 0,
                    dataType = logData.DataType == null ? 0 : (int)EnumHelper.GetEnumFromDescription<ProjectFile.Latest.Format>(logData.DataType),
                    decimalPlaces = logData.DecimalPlaces != null ? logData.DecimalPlaces.Value : 0
                });
            });

            using (var memoryStream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(memoryStream, Encoding.UTF8))
                {
                    using (var csv = new CsvHelper.CsvWriter(writer, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false }))
                    {
                        var header = new
                        {
                            id1 = "V" + ddfVersion
                        };

                        // The version and footer records are anonymous objects with one field, so
                        // each comes out as a single-column row. NextRecord ends the version line,
                        // and WriteRecords ends each data row itself.
                        csv.WriteRecord(header);
                        csv.NextRecord();

                        csv.WriteRecords(records);

                        var foot = new
                        {
                            id1 = "end"
                        };

                        // No NextRecord follows the footer, so the file ends with 'end' and no
                        // line break, like the files GetFtpMqttLogZip writes itself. Both the CSV
                        // writer and the StreamWriter are flushed, so all the text is in the
                        // stream before ToArray copies it.
                        csv.WriteRecord(foot);
                        csv.Flush();
                        writer.Flush();
                        return memoryStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first child with this name, or appends an empty one to the container and
        /// returns that, so callers can fill in sections the template lacks. The container is
        /// changed only when the element is missing.
        /// </summary>
        private static XElement GetOrCreateElement(XContainer container, XName name)
        {
            var xElement = container.Element(name);

            if (xElement == null)
            {
                xElement = new XElement(name);
                container.Add(xElement);
            }

            return xElement;
        }

        /// <summary>
        /// Builds a Certification element holding the file name and a comma-joined subject in the
        /// order ST, L, O, OU, CN, leaving out empty fields. For example, with only L and CN set
        /// the subject is 'L=...,CN=...'. ParseXML_CertificateItem reads this format back.
        /// </summary>
        private static XElement UpdateXML_CertificationItem(CertificateItem certificateItem)
        {
            List<string> issuedSubject = new List<string>();
            if (!string.IsNullOrEmpty(certificateItem.ST))
            {
                issuedSubject.Add("ST=" + certificateItem.ST);
            }

            if (!string.IsNullOrEmpty(certificateItem.L))
            {
                issuedSubject.Add("L=" + certificateItem.L);
            }

            if (!string.IsNullOrEmpty(certificateItem.Organization))
            {
                issuedSubject.Add("O=" + certificateItem.Organization);
            }

            if (!string.IsNullOrEmpty(certificateItem.OU))
            {
                issuedSubject.Add("OU=" + certificateItem.OU);
            }

            if (!string.IsNullOrEmpty(certificateItem.CommonName))
            {
                issuedSubject.Add("CN=" + certificateItem.CommonName);
            }

            XElement item = new XElement("Certification");
            item.SetAttributeValue("Name", certificateItem.CertificateFileName);
            item.SetAttributeValue("Subject", string.Join(",", issuedSubject));

            return item;
        }

        /// <summary>
        /// Reads a Certification element back into a CertificateItem. A missing Name or Subject
        /// attribute makes .Value throw on null, and the caller's catch turns that into a false
        /// result. Fields absent from the subject become empty strings.
        /// </summary>
        private static CertificateItem ParseXML_CertificateItem(XElement xElement, bool isKnown)
        {
            var certificateItem = new CertificateItem();
            certificateItem.CertificateFileName = xElement.Attribute("Name").Value;
            string subject = xElement.Attribute("Subject").Value;

            string issuedSubject_ST = string.Empty;
            string issuedSubject_L = string.Empty;
            string issuedSubject_OU = string.Empty;
            string issuedSubject_CN = string.Empty;
            string issuedSubject_O = string.Empty;

            // The subject is split on every comma, so a field value that itself contains a comma
            // is cut in two.
            var certItems = Regex.Split(subject, ",", RegexOptions.IgnoreCase);
            foreach (var certItem in certItems)
            {
                // Each part goes to the first case whose key it contains anywhere in it, checked
                // in the order ST, L, OU, CN, O. A part matching none is ignored, and a later part
                // with the same key overwrites an earlier one.
                switch (certItem)
                {
                    case string s when s.Contains("ST="):
                        issuedSubject_ST = certItem.TrimStart("ST=");
                        break;
                    case string s when s.Contains("L="):
                        issuedSubject_L = certItem.TrimStart("L=");
                        break;
                    case string s when s.Contains("OU="):
                        issuedSubject_OU = certItem.TrimStart("OU=");
                        break;
                    case string s when s.Contains("CN="):
                        issuedSubject_CN = certItem.TrimStart("CN=");
                        break;
                    case string s when s.Contains("O="):
                        issuedSubject_O = certItem.TrimStart("O=");
                        break;
                }
            }

            certificateItem.ST = issuedSubject_ST;
            certificateItem.L = issuedSubject_L;
            certificateItem.Organization = issuedSubject_O;
            certificateItem.OU = issuedSubject_OU;
            certificateItem.CommonName = issuedSubject_CN;
            certificateItem.IsKnown = isKnown;

            return certificateItem;
        }

        #endregion Private Method
    }
}
