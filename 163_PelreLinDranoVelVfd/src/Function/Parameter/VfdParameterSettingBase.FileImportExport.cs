/*
 * Loads and saves the parameter set of this node in three file forms. The first is an encrypted
 * XML file whose device-information nodes are checked against vfdResource and ModuleDDF before
 * VfdParamFormatManager.Load applies them. The second is a CSV file, read with code page 950, that
 * is checked for version and device and then handed to CsvVersionManager.Import, after which the
 * view model is reloaded. Exports are chosen by the extension the user picks in a save dialog, and
 * an xlsx writer is built on the DevExpress exporter. Every outcome is reported through
 * UIFrameworkManager.ErrorListManager instead of a return value, followed by ShowLayout, and each
 * entry point catches exceptions and logs them.
 */
using Path = System.IO.Path;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Vfd.Device;
using PelreLin.DranoVel.Vfd.Function.Parameter.Utility.FileFormatManager;
using PelreLin.DranoVel.Vfd.Product;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;


namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public abstract partial class VfdParameterSettingBase :
        VfdNodeBase, IVfdParameterSetting
    {
        #region Import par file
        /// <summary>
        /// Processes every NODE_NAME element of the decrypted file one after another, so a file
        /// with two such elements runs Load twice and reports twice. Errors never reach the caller:
        /// the outer catch logs any exception and shows the inappropriate-file error.
        /// </summary>
        private void ImportParFile(string fullPath)
        {
            try
            {
                string strFullPath = fullPath;
                // Only a path without any extension is changed. For example "D:\cfg\drive1"
                // becomes "D:\cfg\drive1.diapar", while "drive1.txt" is kept and opened as it is.
                if (!Path.HasExtension(fullPath))
                {
                    strFullPath += ".diapar";
                }

                if (IO.File.IsExist_File(strFullPath))
                {
                    // A null result is not shown to the user. It falls to the else branch below,
                    // which only writes a log line.
                    XDocument doc = CryptionService.DecryptXml(strFullPath, null);
                    // The file must contain at least one NODE_NAME element and a device resource
                    // must be present. When the document decrypts but has no such element, the
                    // else branch logs nothing, because neither doc nor vfdResource is null, and
                    // no error list entry appears.
                    if (doc != null && doc.Descendants(NODE_NAME) != null && doc.Descendants(NODE_NAME).Count() > 0 && vfdResource != null)
                    {
                        foreach (var node in doc.Descendants(NODE_NAME))
                        {
                            object deviceInfor;
                            // The device information is returned through the out argument. The
                            // casts below assume it is a VfdDeviceInfor; any other type throws
                            // InvalidCastException, which the outer catch reports as an
                            // inappropriate file.
                            vfdResource.ParserDeviceInforXML(node, out deviceInfor);
                            if (deviceInfor != null)
                            {
                                VfdSeriesIdCode seriesIdCode = ((VfdDeviceInfor)deviceInfor).SeriesIdCode;
                                string pdoCode = ((VfdDeviceInfor)deviceInfor).DDF_ProductCode;
                                string pdoClass = ((VfdDeviceInfor)deviceInfor).DDF_ProductClass;
                                string ddfCurrentVersion = ((VfdDeviceInfor)deviceInfor).DDF_CurrentVersion;
                                // Series and product class must both equal those of the current
                                // device before anything is loaded. Inside that match there are
                                // three cases: a different product code asks the user first, a
                                // different DDF version only warns, and a full match loads at
                                // once.
                                if (seriesIdCode == vfdResource.SeriesIdCode && pdoClass == ModuleDDF.Product.ProdClassCode)
                                {
                                    // The warning is added to the error list before the dialog is
                                    // shown. The dialog defaults to Cancel, and Cancel leaves the
                                    // parameters untouched with no further message or ShowLayout.
                                    if (pdoCode != ModuleDDF.Product.ProdCode)
                                    {
                                        // 系列一致但產品代碼不一致
                                        string errorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_Import") + ":" +
                                            UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_TYPE_NOT_CONSISTENT");
                                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(
                                            compilerType: ErrorListType.Main, itemType: ErrorListItemType.Warning, description: errorMessage));
                                        if (MessageBoxService.Show(
                                                UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_CHECKIMPORT"),
                                                UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                                                string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                                        {
                                            // Load reports success as a bool. True adds an
                                            // Information entry and false adds the
                                            // inappropriate-file Error, so a partly unsuitable
                                            // node is reported but not rolled back here.
                                            if (VfdParamFormatManager.Load(this, node, vfdResource.FirmwareVersionText))
                                            {
                                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Information,
                                                    description: UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL")));
                                            }
                                            else
                                            {
                                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                                                    description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                                            }
                                            // Called only on the OK path, so the warning added
                                            // above stays hidden until the layout is shown by some
                                            // later step.
                                            UIFrameworkManager.ErrorListManager.ShowLayout();
                                        }
                                    }
                                    else if (ddfCurrentVersion != ModuleDDF.CurrentVersion)
                                    {
                                        // 版本不一致跳出提示訊息
                                        string softwareVersion = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MSG_IMPORT_FILE_VERSION"), ddfCurrentVersion);
                                        string parameterVersion = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MSG_SOFTWARE_VERSION"), ModuleDDF.CurrentVersion);
                                        // Built as the inconsistency text, then the part formatted
                                        // with the file's version (softwareVersion), then ", ",
                                        // then the part formatted with ModuleDDF.CurrentVersion
                                        // (parameterVersion).
                                        string message = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_VERSION_INCONSISTENT") + softwareVersion + ", " + parameterVersion;
                                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.Main, itemType: ErrorListItemType.Warning, description: message));
                                        // Same load-and-report step as in the other branches; the
                                        // Load result alone picks Information or Error.
                                        if (VfdParamFormatManager.Load(this, node, vfdResource.FirmwareVersionText))
                                        {
                                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Information,
                                                description: UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL")));
                                        }
                                        else
                                        {
                                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                                                description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                                        }
                                        UIFrameworkManager.ErrorListManager.ShowLayout();
                                    }
                                    else
                                    {
                                        // 全部一致
                                        if (VfdParamFormatManager.Load(this, node, vfdResource.FirmwareVersionText))
                                        {
                                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Information,
                                                description: UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL")));
                                        }
                                        else
                                        {
                                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                                                description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                                        }
                                        // Shown for both outcomes of the full-match load.
                                        UIFrameworkManager.ErrorListManager.ShowLayout();
                                    }
                                }
                                else
                                {
                                    // 系列或產品類別不一致
                                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                                        description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                                    UIFrameworkManager.ErrorListManager.ShowLayout();
                                    // The log names only the two series codes, even when it was
                                    // the product class that did not match.
                                    LogService.Warn("Importing file series (" + seriesIdCode + ") is different from device series (" + vfdResource.SeriesIdCode + ").");
                                }
                            }
                            else
                            {
                                // A node whose device information could not be parsed gets the
                                // same user message as a mismatched one; only the log line tells
                                // the two cases apart.
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                                    description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                                UIFrameworkManager.ErrorListManager.ShowLayout();
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "deviceInfor is null", null);
                            }
                        }
                    }
                    else
                    {
                        // These checks run only in the else branch and log without adding any
                        // error list entry, so the user sees nothing for a null document.
                        if (doc == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "doc is null", null);
                        }

                        if (vfdResource == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                        }
                    }
                }
                else
                {
                    // 檔案不存在
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                        description: UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_FILE_NOT_EXIT")));
                    // A missing file is checked before decryption, so this message never goes
                    // together with the decryption logs above.
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
            }
            catch (Exception ex)
            {
                // Logged first, then shown, so the log keeps the exception even if the message
                // lookup fails.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                    description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                UIFrameworkManager.ErrorListManager.ShowLayout();
            }
        }
        #endregion

        #region Export par file
        /// <summary>
        /// Asks for a target path and sends it to the writer that matches its extension. Filter
        /// index 1 is ".diapar" and index 2 is ".csv".
        /// </summary>
        public void ExportParameters()
        {
            try
            {
                SaveFileDialog saveFile = new SaveFileDialog();

                string filter = string.Format("Parameter files|*.diapar|CSV File|*.csv");

                saveFile.Filter = filter;

                var result = saveFile.ShowDialog();

                if (result == DialogResult.OK)
                {
                    string path = saveFile.FileName;

                    if (path != string.Empty)
                    {
                        // Path.GetExtension is compared with "==", which is exact and
                        // case-sensitive. Any extension other than ".diapar" or ".csv" returns
                        // without writing a file or showing a message.
                        if (Path.GetExtension(path) == ".diapar")
                        {                           
                            ExportToParFile(path);
                        }
                        else if (Path.GetExtension(path) == ".csv")
                        {
                            ExportToCsvFile(path);
                        }
                    }
                    else
                    {
                        // Reached only when the dialog returns OK with an empty FileName.
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                            description: UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_CHOOSE_FILE_PATH")));
                        UIFrameworkManager.ErrorListManager.ShowLayout();
                    }                    
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including any thrown by ExportToCsvFile, are only logged; no error
                // list entry is added here.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// Builds a document with a declaration, a comment and one NODE_NAME root. The device
        /// information and, optionally, the DDF attributes go on that root, AppendXml adds the
        /// parameters to it, and the whole document is encrypted to fullPath.
        /// </summary>
        protected virtual void ExportToParFile(string fullPath)
        {
            try
            {
                if (vfdResource != null)
                {
                    var doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                        new XComment("Vfd parameter file"));
                    var xElement = new XElement(NODE_NAME);
                    vfdResource.AppendDeviceInforXML(xElement);
                    // The seven DDF attributes are written only when the resource allows module
                    // setting in hardware configuration. For other devices the root carries only
                    // what AppendDeviceInforXML writes.
                    if (vfdResource.CanDoModuleSettingInHWConfig)
                    {
                        xElement.SetAttributeValue("CurrentVersion", ModuleDDF.CurrentVersion);
                        xElement.SetAttributeValue("ProductCode", ModuleDDF.Product.ProdCode);
                        xElement.SetAttributeValue("ProductClass", ModuleDDF.Product.ProdClassCode);
                        xElement.SetAttributeValue("ProductCategory", ModuleDDF.Product.ProdCate);
                        xElement.SetAttributeValue( "ProductSeries", ModuleDDF.Product.ProdSeries);
                        xElement.SetAttributeValue("ProductSubseries", ModuleDDF.Product.ProdSubseries);
                        xElement.SetAttributeValue("ProductType", ModuleDDF.Product.ProdType);
                    }
                    // xElement has no parent yet, so Add attaches that same element instead of a
                    // copy. The children AppendXml adds afterwards therefore end up in the saved
                    // document.
                    doc.Add(xElement);

                    AppendXml(xElement);

                    // Encryption and writing happen together at the end, so a failure in AppendXml
                    // leaves no file at fullPath.
                    CryptionService.EncryptXml(doc, fullPath);

                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Information,
                        description: UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL")));
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
                else
                {
                    // With no resource nothing is written and the user gets no message; only the
                    // log records it.
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                }
            }
            catch (Exception ex)
            {
                // A failed export is logged only; the success message above is skipped because it
                // comes after EncryptXml.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }
        #endregion

        #region Export xls file
        /// <summary>
        /// Writes an xlsx workbook: a device-information section from the dictionary, then the
        /// entries of totalParameter, both through the same IXlDocument.
        /// </summary>
        private void ExportToXlsFile(string fullPath)
        {
            try
            {
                var exporter = DevExpress.Export.Xl.XlExport.CreateExporter(DevExpress.Export.Xl.XlDocumentFormat.Xlsx);
                // FileMode.Create creates or truncates the file at once. The file therefore
                // exists, possibly empty, even when the exporter is null and the install message
                // is shown instead.
                FileStream excelFile = new FileStream(fullPath, FileMode.Create);
                Dictionary<string, string> deviceInfors = new Dictionary<string, string>();

                if (vfdResource != null)
                {
                    // Only Model and Version are filled in; the three rated-value keys are written
                    // with empty strings. When vfdResource is null the dictionary stays empty and
                    // the export still goes on.
                    deviceInfors.Add("Model", vfdResource.SeriesIdCode.ToString());
                    deviceInfors.Add("Version", ModuleDDF.CurrentVersion.ToString());
                    deviceInfors.Add("Rated Current", "");
                    deviceInfors.Add("Rated Voltage", "");
                    deviceInfors.Add("HP", "");
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                }

                if (exporter != null)
                {
                    // The document is disposed at the end of this using block, before the success
                    // message and before excelFile is closed below.
                    using (DevExpress.Export.Xl.IXlDocument xlDocument = exporter.CreateDocument(excelFile))
                    {
                        // CurrentCulture decides how the exporter formats culture-dependent cell
                        // values.
                        xlDocument.Options.Culture = CultureInfo.CurrentCulture;
                        ExportToXlsDeviceInfor(xlDocument, deviceInfors);
                        ExportToXlsParameter(xlDocument, totalParameter);                        
                    }                   
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Information,
                        description: UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL")));
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
                else
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                        description: UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXCELINSTALL")));
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
                excelFile.Close();
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }
        #endregion

        #region Export CSV file
        /// <summary>
        /// No try/catch here. ExportParameters, its caller in this file, catches and logs whatever
        /// CsvVersionManager.Export throws.
        /// </summary>
        private void ExportToCsvFile(string fullPath)
        {            
            CsvVersionManager.Export(this, fullPath, vfdResource);
        }
        #endregion

        #region Import CSV file
        /// <summary>
        /// Reads the CSV into a row dictionary and applies it only if it is not rejected by
        /// IsVFDSoftFile and the device/version check gives -1 or higher. After that the bound view
        /// model is rebuilt.
        /// </summary>
        private void ImportCsvFile(string fullPath)
        {
            try
            {
                // The path goes through IO.File.FileExtensionCheck with FILE_EXTENSION_CSV1 before
                // the existence test, and the checked path is the one that is read.
                var strFullPath = IO.File.FileExtensionCheck(fullPath, FILE_EXTENSION_CSV1);
                if (IO.File.IsExist_File(strFullPath))
                {
                    IDictionary<int, IList<string>> dicImportCsv = new Dictionary<int, IList<string>>();
                    // The file is decoded with Windows code page 950, so text saved in another
                    // encoding may read wrongly.
                    Obledex.IO.Csv csv = new Obledex.IO.Csv(Encoding.GetEncoding(950));
                    csv.Read(strFullPath, dicImportCsv);

                    // The check runs before IsVFDSoftFile, so it is evaluated even for files that
                    // branch then rejects.
                    var deviceCheck = VfdCsvDeviceVersionCheck(dicImportCsv);
                    
                    if (!IsVFDSoftFile(dicImportCsv))                        
                    {
                        // The ranges are split at -1. For example, 0 imports quietly, -1 adds a
                        // version warning and imports, and -2 or -5 show the inappropriate-file
                        // error without importing.
                        if (deviceCheck >= -1)
                        {
                            // 顯示機器回傳檔案版本 and 目前選擇系列參數表版本
                            var softwareVersion = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MSG_IMPORT_FILE_VERSION"), dicImportCsv[0][1]);
                            var parameterVersion = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MSG_SOFTWARE_VERSION"), ModuleDDF.CurrentVersion);

                            if (deviceCheck == -1)
                            {
                                string message = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_VERSION_INCONSISTENT") + softwareVersion + ", " + parameterVersion;
                                // ShowLayout is not called on this path, so the warning waits in
                                // the error list.
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.Main, itemType: ErrorListItemType.Warning, description: message));
                            }
                            // Import changes the parameters first; the view model is reloaded
                            // afterwards so the view shows the new values.
                            CsvVersionManager.Import(this, dicImportCsv);
                            if (_parameterSettingView != null)
                            {
                                var vm = _parameterSettingView.DataContext as VfdParameterSettingViewModel;
                                if (vm != null)
                                {
                                    // Invoke runs the reload on the application dispatcher's
                                    // thread and blocks until it has finished.
                                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        vm.ReloadParameterViewModel(this);
                                    });
                                }
                            }
                        }
                        else if (deviceCheck <= -2)
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                              description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                            UIFrameworkManager.ErrorListManager.ShowLayout();
                        }
                    }
                    else
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                            description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                        UIFrameworkManager.ErrorListManager.ShowLayout();
                    }

                }
                else
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                        description: UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_FILE_NOT_EXIT")));
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);

                // IOException, such as when the file is locked by another program, gets the
                // already-opened message; every other exception gets the inappropriate-file
                // message.
                if (ex is IOException)
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                        description: UIFrameworkManager.LanguageManager.GetString("BOP_FILE_ALREADY_OPENED")));
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
                else
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(compilerType: ErrorListType.DranoVel, itemType: ErrorListItemType.Error,
                        description: UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
            }
        }


        /// <summary>
        /// Returns true only when parameter values were applied. When CheckCsvVersion passes, the
        /// field _groups is used instead of the groups argument; in the other path the groups
        /// argument is used.
        /// </summary>
        private Boolean ParserCsvParamData(VfdParameterGroup[] groups, IDictionary<int, IList<string>> importFile)
        {
            var result = false;
            try
            {
                if (CheckCsvVersion(importFile))
                {
                    var xmlData = ParseCsvToXml(importFile);
                    // Converts the CSV to XML first, then applies it against _groups and
                    // totalParameter; the result of that call is the method's result.
                    result = ParseCsvXml(_groups, totalParameter, xmlData);
                }
                else
                {
                    // These start values are replaced by PreCheckCsvParamData through its out
                    // arguments before the switch.
                    var preCheckResult = PreCsvParamCheckResult.Error;
                    var resultParameterValue = new Dictionary<int, Dictionary<int, Tuple<string, string, bool>>>();
                    var resultCustomGroupItem = new Dictionary<string, Dictionary<string, Tuple<string, string, bool>>>();

                    #region 檢驗資料合法性

                    preCheckResult = PreCheckCsvParamData(groups, importFile, out resultParameterValue, out resultCustomGroupItem);

                    switch (preCheckResult)
                    {
                        case PreCsvParamCheckResult.Error:
                            result = false;
                            break;

                        // A mismatch in the number of parameters needs user consent. The dialog
                        // defaults to Cancel, which returns false and applies nothing.
                        case PreCsvParamCheckResult.Abnormal:
                            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_E_IL_INCONSISTENT_PARA_AMOUNT") + Environment.NewLine +
                                UIFrameworkManager.LanguageManager.GetString("BOP_MESSAGE_COMFIRM_UPDATE"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "",
                                MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                            {
                                // Parameter values are applied before the custom groups. result
                                // comes only from the parameter step, and the custom-group step
                                // runs whatever that result is.
                                result = ParserBufferValueTextAndValueTextAndSelectedItem(groups, resultParameterValue);
                                ParserCustomGroup(resultCustomGroupItem);
                            }
                            else
                            {
                                result = false;
                            }
                            break;

                        case PreCsvParamCheckResult.Normal:
                            result = ParserBufferValueTextAndValueTextAndSelectedItem(groups, resultParameterValue);
                            ParserCustomGroup(resultCustomGroupItem);
                            break;

                        // Any other pre-check value is treated as a failure and nothing is
                        // applied.
                        default:
                            result = false;
                            break;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either path are logged and turned into false, so callers see a
                // plain failure.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                result = false;
            }

            return result;
        }
        #endregion
    }
}
