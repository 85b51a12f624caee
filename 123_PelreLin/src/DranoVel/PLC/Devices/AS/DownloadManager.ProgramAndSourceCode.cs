/*
 * Sends a compiled PLC program, optional C-language code and a zipped copy of the project source
 * and comments to a device. DoDownloadProgramAndSourceCodeAsync checks compile state and item
 * selections, then fills DownloadProgrammingOption with byte code, initial values and comment
 * flags. PackProgramSourceCode serializes the project XML, trims it with
 * RemoveXmlByDownloadProgOption and zips it in a per-device temp folder. ReadProjectByteArray
 * wraps the zip with a generated header. DownloadProgramAndSourceCode attaches progress handlers
 * to communicationProcessMgr, starts the transfer and waits for the finish event or cancellation
 * before detaching everything.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.Security.UI.Utility;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Localization.Resources;
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using File = System.IO.File;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    public partial class DownloadManager : IDisposable
    {
        /// <summary>
        /// Turns the event-based transfer into an awaitable task: the TaskCompletionSource is
        /// completed by either the finish event (true on Success, otherwise false) or cancellation
        /// (false). The boolean result is not read by this method, so callers only learn that the
        /// wait has ended.
        /// </summary>
        async Task DownloadProgramAndSourceCode(DownloadProgOption option, CancellationToken cancellationToken = default)
        {
            //Created to wait
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            //If cancel, complete the task
            CancellationTokenRegistration onCancelled = cancellationToken.Register(() =>
            {
                // TrySetResult is used here and in onFinished so that whichever fires second does
                // nothing instead of throwing because the task is already completed.
                tcs.TrySetResult(false);
            });

            //When finish, handle and complete the task
            Action<DownloadErrorMessage, ResultStatus> onFinished = delegate (DownloadErrorMessage data, ResultStatus resultStatus)
            {
                // The result is reported through DownloadProgramEventHandler before the task is
                // completed, so that reporting happens ahead of the awaiting code resuming.
                DownloadProgramEventHandler(data.DownloadLastErrorMsg, resultStatus);
                tcs.TrySetResult(resultStatus == ResultStatus.Success ? true : false);
                _objectCodeDownloadItem.DownloadErrorMessage = data;
            };

            // Handlers are attached before the download starts so that progress events raised
            // early in the transfer are not missed.
            communicationProcessMgr.OnWarningDownloadMessageEvent += OnWarningDownloadMessageEvent;
            communicationProcessMgr.OnProgressInitialTableWriteToMemEvent += OnProgressInitialTableWriteToMemEvent;
            communicationProcessMgr.OnProgressInitialTableWriteToFlashEvent += OnProgressInitialTableWriteToFlashEvent;
            communicationProcessMgr.OnProgressProgramByteCodeWriteToMemEvent += OnProgressProgramByteCodeWriteToMemEvent;
            communicationProcessMgr.OnProgressProgramByteCodeWriteToFlashEvent += OnProgressProgramByteCodeWriteToFlashEvent;
            // The finally block repeats this same check when detaching, so IsSupportCLanguage must
            // keep its value for the whole download or the C handlers would stay attached or be
            // removed without having been added.
            if (IsSupportCLanguage == true)
            {
                communicationProcessMgr.OnProgressProgramCByteCodeWriteToMemEvent += OnProgressProgramCByteCodeWriteToMemEvent;//C Language/Class
                communicationProcessMgr.OnProgressProgramCByteCodeWriteToFlashEvent += OnProgressProgramCByteCodeWriteToFlashEvent;//C Language/Class
            }
            communicationProcessMgr.OnProgressProgramSourceCodeWriteToMemEvent += OnProgressProgramSourceCodeWriteToMemEvent;
            communicationProcessMgr.OnProgressProgramSourceCodeWriteToFlashEvent += OnProgressProgramSourceCodeWriteToFlashEvent;
            communicationProcessMgr.OnFinishDownloadProgramEvent += onFinished;

            try
            {
                // If starting the download throws, the finally block still detaches every handler
                // and the exception reaches the caller.
                communicationProcessMgr.ExeDownloadProgramAndSourceCode(option);
                // Resumes only when onFinished or the cancellation callback completes the task; if
                // neither fires, this wait does not end.
                await tcs.Task;
            }
            finally
            {
                // After disposal, a later cancellation of the token no longer calls back into this
                // finished download.
                onCancelled.Dispose(); // Prevent memory leaks
                communicationProcessMgr.OnFinishDownloadProgramEvent -= onFinished;
                communicationProcessMgr.OnProgressProgramSourceCodeWriteToFlashEvent-= OnProgressProgramSourceCodeWriteToFlashEvent;
                communicationProcessMgr.OnProgressProgramSourceCodeWriteToMemEvent -= OnProgressProgramSourceCodeWriteToMemEvent;
                if (IsSupportCLanguage == true)
                {
                    communicationProcessMgr.OnProgressProgramCByteCodeWriteToFlashEvent -= OnProgressProgramCByteCodeWriteToFlashEvent;
                    communicationProcessMgr.OnProgressProgramCByteCodeWriteToMemEvent -= OnProgressProgramCByteCodeWriteToMemEvent;
                }
                communicationProcessMgr.OnProgressProgramByteCodeWriteToFlashEvent -= OnProgressProgramByteCodeWriteToFlashEvent;
                communicationProcessMgr.OnProgressProgramByteCodeWriteToMemEvent -= OnProgressProgramByteCodeWriteToMemEvent;
                communicationProcessMgr.OnProgressInitialTableWriteToMemEvent -= OnProgressInitialTableWriteToMemEvent;
                communicationProcessMgr.OnProgressInitialTableWriteToFlashEvent -= OnProgressInitialTableWriteToFlashEvent;
                communicationProcessMgr.OnWarningDownloadMessageEvent -= OnWarningDownloadMessageEvent;
            }
        }
        #region Compress File

        /// <summary>
        /// Returns the path of the zip holding the project XML, or an empty string when the folder
        /// or XML file cannot be confirmed or any exception is caught. tempFolder is assigned
        /// through ref once the path is built, so the caller can delete the folder afterwards.
        /// </summary>
        public string PackProgramSourceCode(ref string tempFolder, DownloadProgOption option = null)
        {
            try
            {
                //Create Prj root XElement
                XElement prjXmlElement = programmingProjectFunction.ProgrammingProject.GetXml();

                //PouTreeNode add xml
                programmingProjectFunction.PouTreeNodeManager.AppendXml(prjXmlElement, device.Name);

                //移除KeyObjectNamesAddressList跟內容，改由ProgrammingAddressList動態生成
                programmingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.KeyObjNames, prjXmlElement);
                // Each DownloadKeyObjNames variant is removed separately because every call
                // handles only the global ID it is given.
                programmingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.DownloadKeyObjNames, prjXmlElement);
                programmingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.DownloadKeyObjNames1, prjXmlElement);
                programmingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.DownloadKeyObjNames2, prjXmlElement);
                programmingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.DownloadKeyObjNames3, prjXmlElement);

                programmingProjectFunction.ProgrammingProject.CheckAndRemoveXMLAttribute(PLCopenXMLTag.CFC_IgnoreXMLAttributes, prjXmlElement, PLCopenXMLTag.CFC);//直接針對 物件值的 (Motion Axis, Motion Cam)

                // Clearing happens after the project XML has been built, so tags added before
                // packing, such as the C-language tag the download method adds, do not carry over
                // to later XML generation.
                programmingProjectFunction.ProgrammingProject.PouManager.XmlRemoveOptions.Tags.Clear();

                // The security data, address comments and compiler options are added as children
                // of the project element, so they travel inside the same XML file and the same
                // zip.
                var securityElement = securityManager.SecurityData.ToXElement<PlcSecurityData>();
                prjXmlElement.Add(securityElement);

                //Add address comment element into project element
                var addressCommentElement = addressFunction.AddressCommentManager.GetXml();
                prjXmlElement.Add(addressCommentElement);

                //add ambiguous source code compiler option.
                var compilerOptionElement = programmingProjectFunction.GetCompilerOptionXml();
                prjXmlElement.Add(compilerOptionElement);

                // With a null option no comment kinds are removed and the full project XML is
                // packed.
                if (option != null)
                {
                    RemoveXmlByDownloadProgOption(prjXmlElement, option);
                }

                XDocument xDocument = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes")
                );
                xDocument.Add(prjXmlElement);

                // The folder path is temp dir/ProgDownload/device ID, so downloads for the same
                // device reuse one folder and overwrite the files written below.
                tempFolder = Path.Combine(getTempFileDirPath.Invoke(), "ProgDownload", device.ID.ToString());
                var dInfo = Directory.CreateDirectory(tempFolder);
                if (!dInfo.Exists)
                {
                    LogService.Warn($"[DownloadManager][PackProgramSourceCode] Create directory: {tempFolder} is not exist");
                    return string.Empty;
                }

                var tempFilePath = Path.Combine(tempFolder, "downloadSourceCode.xml");
                // DisableFormatting writes the XML with no indentation whitespace, keeping the
                // file and the zip smaller against the device's source code size limit.
                xDocument.Save(tempFilePath, SaveOptions.DisableFormatting);

                if (!File.Exists(tempFilePath))
                {
                    LogService.Warn($"[DownloadManager][PackProgramSourceCode] Save file: {tempFilePath} is not exist");
                    return string.Empty;
                }

                var zipFilePath = Path.Combine(tempFolder, "downloadSourceCode.zip");
                // The zip gets a single entry, the XML just saved, and is written next to it in
                // the same temp folder.
                SevenZipConfig config = ZipService.CreateSevenZipConfig();
                config.ZipName = zipFilePath;
                config.Selection = tempFolder;
                config.ZipType = ZipType.Zip;
                config.ZipFiles.Add(tempFilePath);
                ZipService.Zip(config);

                // The zip path is returned without checking that ZipService actually produced the
                // file.
                return zipFilePath;

            }
            catch (Exception ex)
            {
                LogService.Error($"[DownloadManager][PackProgramSourceCode] Exception occurs", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Each comment kind whose flag is not true, including a null flag, is removed from the
        /// XML. Global and local variables lose every documentation element.
        /// </summary>
        private void RemoveXmlByDownloadProgOption(XElement projectElement, DownloadProgOption option)
        {
            // The ! binds to the flag before == true, so the block runs when the flag is false;
            // for example IsDownloadPouCmt false gives !false == true and the POU comments are
            // removed.
            if (!option.IsDownloadPouCmt == true)
            {
                // Only the pou elements under the first pous element are visited, and from each
                // only its direct documentation child is removed.
                foreach (XElement itemElement in projectElement.Descendants("pous")?.FirstOrDefault()?.Descendants("pou"))
                {
                    itemElement.Element("documentation")?.Remove();
                }
            }

            if (!option.IsDownloadSectionCmt == true)
            {
                // For each ldNetwork only the first content descendant in document order is
                // removed; any further content elements in that network stay.
                foreach (var item in projectElement.Descendants("pous")?.FirstOrDefault()?.Descendants("pou").Descendants("ldNetwork"))
                {
                    item.Descendants("content")?.FirstOrDefault()?.Remove();
                }
            }

            if (!option.IsDownloadVarCmt == true)
            {
                // Every documentation and subCmt element at any depth under globalVars is removed,
                // using the Remove extension that detaches each element in the sequence.
                foreach (var item in projectElement.Descendants("globalVars"))
                {
                    var varDoc = item.Descendants("documentation");
                    var varSubCmt = item.Descendants("subCmt");
                    varDoc?.Remove();
                    varSubCmt?.Remove();
                }

                // Local variables are trimmed the same way as global ones, under the same flag.
                foreach (var item in projectElement.Descendants("localVars"))
                {
                    var varDoc = item.Descendants("documentation");
                    var varSubCmt = item.Descendants("subCmt");
                    varDoc?.Remove();
                    varSubCmt?.Remove();
                }
            }

            if(!option.IsDownloadRegCmt == true)
            {
                // Removes every AddressCommentCollection element found anywhere in the project
                // XML.
                projectElement.Descendants("AddressCommentCollection")?.Remove();
            }
        }
        /// <summary>
        /// Reads the whole zip into one buffer and hands it to ProjectFileHeaderGenerator, which
        /// builds the data to send from the project, device info, security data and ISP compilation
        /// manager. Returns null when the file is empty, because Read then returns 0 and no header
        /// is generated.
        /// </summary>
        public byte[] ReadProjectByteArray(string zipFilePath)
        {
            byte[] projectFileContent = null;
            using (var fileStream = System.IO.File.OpenRead(zipFilePath))
            {
                byte[] uploadBytes = new byte[fileStream.Length];
                if (fileStream.Read(uploadBytes, 0, uploadBytes.Length) > 0)
                {
                    ProjectFileHeaderGenerator headerGenerator = new ProjectFileHeaderGenerator
                        (programmingProjectFunction.ProgrammingProject,
                        programmingProjectFunction.DeviceInfoObject,
                        securityManager.SecurityData,
                        ispCompilationFunction.IspCompilationManager);
                    projectFileContent = headerGenerator.GetProjectCommData(uploadBytes);
                }
            }

            return projectFileContent;
        }

        #endregion
        #region Do Download Method

        /// <summary>
        /// Builds the option for a program plus source code download and runs it. Each early return
        /// leaves the download item's status as it was, except for the two Dependency cases.
        /// </summary>
        private async Task DoDownloadProgramAndSourceCodeAsync(DownloadItem downloadItem, DownloadProgOption downloadProgOption, CancellationToken cancellationToken = default)
        {
            if (!CheckDownloadItem(downloadItem))
            {
                return;
            }
            if (downloadItem.CheckStatus == CheckStatus.Failure)
            {
                return;
            }
            // Reset on every run so that only the oversize branch further down can set it to true.
            isOnlyExeCode = false;

            #region Set Download items
            var objectCodeDownloadItem = _objectCodeDownloadItem;
            var programAndSourceCodeDownloadItem = _programAndSourceCodeDownloadItem;
            // The comment child items are found by their localized display text, so the item tree
            // must contain items whose names match these resource strings in the current language.
            var pouCommentsDownloadItem = downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_POU_COMMENTS"));
            var sectionCommentsDownloadItem = downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_SECTION_COMMENTS"));
            var variableCommentsDownloadItem = downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_VARIABLE_COMMENTS"));
            var registerCommentsDownloadItem = downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_REGISTER_COMMENTS"));
            var cSourceCodeDownloadItem = _cSourceCodeDownloadItem;
            #endregion

            #region Check
            // The program counts as not ready while compiling, when not compiled, or when its
            // execution code exceeds ProgramSize; for example 40000 bytes against a ProgramSize of
            // 32768 marks the item Dependency and nothing is sent.
            if (ispCompilationFunction.IsCompiling ||
                !ispCompilationFunction.IspCompilationManager.IsCompiled ||
                ispCompilationFunction.IspCompilationManager.ExecutionCode.Length > deviceInfoObject.ProgramSize)
            {
                programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Dependency);
                return;
            }

            // The C readiness checks apply only when C execution code exists and is non-empty; a
            // project with no C code skips them and continues.
            if (IsSupportCLanguage == true)
            {
                //c
                if (gnuCcompiler?.ExecutionCode is not null && gnuCcompiler.ExecutionCode.Length > 0 &&
                (gnuCcompiler.IsCompiling ||
                !gnuCcompiler.IsCompiled ||
                !gnuCcompiler.IsValidExecutionLength()))
                {
                    objectCodeDownloadItem.SetStatus(DownloadStatus.Dependency);
                    return;
                }
            }

            #endregion

            //Generate Initial Values
            if (CheckIsSupportInitialValue())
            {
                // Must run before GenerateExecutionCodeWithHeader, which takes
                // initialValueByteArray as input.
                GenerateInitialValues();
            }

            #region Set Connection Options

            var exeCode = ispCompilationFunction.IspCompilationManager.GenerateExecutionCodeWithHeader(initialValueByteArray);
            DownloadProgrammingOption = new DownloadProgOption()
            {
                PrjMachineID = Convert.ToInt16(Convert.ToUInt16(ddf.Product.SerialNumber, 16)),
                PrjPLCID = securityManager.SecurityData.ProgramId,
                PrjPLCPWD = device.DownloadItem.Password as string,
                CheckPrjPLCPWD = downloadProgOption.CheckPrjPLCPWD,
                CheckPrjPLCPWDSucceeded = downloadProgOption.CheckPrjPLCPWDSucceeded,
                CheckPLCLabel = !device.DownloadItem.LabelDifferentStillExecuteIsChecked,
            };
            if (programAndSourceCodeDownloadItem.ChildItems.ElementAt(0).IsSelected != false &&
                programAndSourceCodeDownloadItem.ChildItems.ElementAt(0).CheckStatus == CheckStatus.Success)
            {
                DownloadProgrammingOption.IsDownloadSC = true;
            }
            else
            {
                DownloadProgrammingOption.IsDownloadSC = false;
            }
            if (IsSupportCLanguage == true)
            {
                if (programAndSourceCodeDownloadItem.ChildItems.ElementAt(1).IsSelected != false &&
                    programAndSourceCodeDownloadItem.ChildItems.ElementAt(1).CheckStatus == CheckStatus.Success)
                {
                    DownloadProgrammingOption.IsDownloadCLangSC = true;
                }
                else
                {
                    DownloadProgrammingOption.IsDownloadCLangSC = false;
                }
            }
            else
            {
                DownloadProgrammingOption.IsDownloadCLangSC = false;
            }
            
            DownloadProgrammingOption.IsDownloadSC = true;
            if(IsSupportCLanguage == true)
            {
                DownloadProgrammingOption.IsDownloadCLangSC = cSourceCodeDownloadItem.IsSelected.Value;
            }
            // IsSelected != false treats both true and null (an indeterminate state) as selected;
            // the item's check must also have succeeded for the comment kind to be kept.
            DownloadProgrammingOption.IsDownloadPouCmt = pouCommentsDownloadItem.IsSelected != false && pouCommentsDownloadItem.CheckStatus == CheckStatus.Success;
            DownloadProgrammingOption.IsDownloadSectionCmt = sectionCommentsDownloadItem.IsSelected != false && sectionCommentsDownloadItem.CheckStatus == CheckStatus.Success;
            DownloadProgrammingOption.IsDownloadVarCmt = variableCommentsDownloadItem.IsSelected != false && variableCommentsDownloadItem.CheckStatus == CheckStatus.Success;
            DownloadProgrammingOption.IsDownloadRegCmt = registerCommentsDownloadItem.IsSelected != false && registerCommentsDownloadItem.CheckStatus == CheckStatus.Success;
            // The initial table flag and data are set only for devices that support initial
            // values, matching the generation step above.
            if (CheckIsSupportInitialValue())
            {
                DownloadProgrammingOption.IsSupportInitialTable = true;
                DownloadProgrammingOption.InitialTableData = this.initialValueByteArray;
            }
            // The execution code passed here already carries the header and any initial value
            // data.
            DownloadProgrammingOption.SetProgramByteCode(ref exeCode);
            if (IsSupportCLanguage == true)
            {
                var exeCodeC = gnuCcompiler.ExecutionCode;
                var dataCodeC = gnuCcompiler.DataCode;

                // For these three CPU module numbers the simulator DLL and map replace the C
                // execution and data code; the C source code is sent unchanged.
                if (CPUModuleNo == 12368 || CPUModuleNo == 12369 || CPUModuleNo == 12371)
                {
                    exeCodeC = gnuCcompiler.DLLForSimulator;
                    dataCodeC = gnuCcompiler.MapForSimulator;
                }

                var sourceCodeC = gnuCcompiler.SourceCode;

                DownloadProgrammingOption.SetProgramCByteCode(ref exeCodeC, ref dataCodeC, ref sourceCodeC);
                // Adding the C-language tag before packing lets the project XML be built without
                // the C source; PackProgramSourceCode clears the tags again after building.
                if (DownloadProgrammingOption.IsDownloadCLangSC == false)
                {
                    programmingProjectFunction.ProgrammingProject.PouManager.XmlRemoveOptions.Tags.Add(PLCopenXMLTag.CLanguageTag);
                }
            }
            #endregion

            #region Generate temporary file For Download
            var tempFolder = string.Empty;
            #endregion
            #region Add Source Code and Comments

            // Passing the option lets RemoveXmlByDownloadProgOption drop each comment kind that
            // was not selected before zipping.
            var compressFilePath = PackProgramSourceCode(ref tempFolder, DownloadProgrammingOption);
            FileInfo fInfo = new FileInfo(compressFilePath);
            // The zip size is compared to SourceCodeSize; for example a 50000-byte zip against a
            // 65536 limit is sent, while a larger one falls to the else branch.
            if (fInfo.Length <= programmingProjectFunction.DeviceInfoObject.SourceCodeSize)
            {
                var fileUploadCommData = ReadProjectByteArray(compressFilePath);
                if(fileUploadCommData!= null)
                {
                    if (DownloadProgrammingOption.IsDownloadSC == true)
                    {
                        DownloadProgrammingOption.SetProgramSourceCode(ref fileUploadCommData);
                    }
                    if (device is IProgrammingDevice progDevice)
                    {
                        // The second resource entry records the size of the header-wrapped data,
                        // not the raw zip size.
                        progDevice.ProgResourceList.ElementAt(1).Used = fileUploadCommData.Length;
                    }
                }
            }
            else
            {
                // An oversized source package does not stop the download: the item is marked
                // Dependency with the over-limit text and only the execution code goes on to the
                // device.
                DownloadProgrammingOption.IsDownloadSC = false;
                isOnlyExeCode = true;
                programAndSourceCodeDownloadItem.Description = Localization.Resources.Language.COM_UNABLE_TO_DOWNLOAD_FILE_IS_OVER_LIMIT;
                programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Dependency);
            }
            #endregion

            #region download code
            // Runs on both branches above, with whatever source code and C code the option now
            // holds.
            await DownloadProgramAndSourceCode(DownloadProgrammingOption, cancellationToken);
            #endregion

            #region Delete Temporary File
            // The per-device temp folder with the XML and zip is deleted once the transfer wait
            // has ended.
            FileUtility.DeleteDirectory(tempFolder);
            #endregion
        }

        /// <summary>
        /// Marks the warning state and stores the localized message only for item names already
        /// present as keys in the two dictionaries, then shows a modal exclamation box for every
        /// warning, including unknown item names.
        /// </summary>
        private void OnWarningDownloadMessageEvent(string itemName, string msgKey, ResultStatus status)
        {
            if (downloadWarningState.ContainsKey(itemName))
                downloadWarningState[itemName] = true;
            if (downloadWarningMsg.ContainsKey(itemName))
                downloadWarningMsg[itemName] = UIFrameworkManager.LanguageManager.GetString(msgKey);

            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(msgKey), string.Empty, string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
        #endregion
    }
}
