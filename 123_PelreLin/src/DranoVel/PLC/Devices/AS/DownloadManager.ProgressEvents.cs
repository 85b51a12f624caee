/*
 * Turns the results reported during a program download into states and messages on the tree of
 * download items shown to the user. One handler reads the program download's result code and sets
 * Success or Warning, with a localized description, on the object-code, program/source, IEC
 * source, C source, initial-value and comment items. Two companion handlers do the same for the
 * real-time calendar and password-change steps. Progress handlers turn block counts into
 * percentages on the matching item; for most items the memory write fills 0–90 and the flash write
 * fills 90–100. All handlers share the item fields and the warning tables of the DownloadManager
 * partial class.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.Security;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Linq;
using System.Windows.Controls;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    public partial class DownloadManager : IDisposable
    {
        #region 其他方法

        /// <summary>
        /// 下載程式階段更新狀態事件處理
        /// </summary>
        /// <param name="result">回傳結果</param>
        private void DownloadProgramEventHandler(string result, ResultStatus status)
        {
            //備註
            DownloadItem downloadItemComments = device.DownloadItem.GetChildItemByRecursive(Language.BOP_PROGRAM_POU_COMMENTS);
            //區段註解
            DownloadItem downloadItemSectionComments = device.DownloadItem.GetChildItemByRecursive(Language.BOP_PROGRAM_SECTION_COMMENTS);
            //變數註解
            DownloadItem downloadItemVaribalComments = device.DownloadItem.GetChildItemByRecursive(Language.BOP_PROGRAM_VARIABLE_COMMENTS);
            //元件註解
            DownloadItem downloadItemRegisterComments = device.DownloadItem.GetChildItemByRecursive(Language.BOP_PROGRAM_REGISTER_COMMENTS);

            // The four comment items are fetched by localized name from the device's item tree
            // before any null guard, so they must exist whenever this handler runs. An item that
            // is selected and whose check ended in Failure is marked Success. If IsSelected is
            // nullable, the != false test also lets null through. Otherwise the else branch resets
            // the register-comments item to ReadyForDownload.
            if (downloadItemComments.IsSelected != false && downloadItemComments.CheckStatus == CheckStatus.Failure)
            {
                downloadItemComments.SetStatus(DownloadStatus.Success);
            }
            else
            {
                downloadItemRegisterComments.SetStatus(DownloadStatus.ReadyForDownload);
            }

            // Same test for section comments. Its else branch also targets the register-comments
            // item, so the section item keeps whatever state it already had.
            if (downloadItemSectionComments.IsSelected != false && downloadItemSectionComments.CheckStatus == CheckStatus.Failure)
            {
                downloadItemSectionComments.SetStatus(DownloadStatus.Success);
            }
            else
            {
                downloadItemRegisterComments.SetStatus(DownloadStatus.ReadyForDownload);
            }

            // Same pattern for variable comments, again with the register-comments item in the
            // else branch.
            if (downloadItemVaribalComments.IsSelected != false && downloadItemVaribalComments.CheckStatus == CheckStatus.Failure)
            {
                downloadItemVaribalComments.SetStatus(DownloadStatus.Success);
            }
            else
            {
                downloadItemRegisterComments.SetStatus(DownloadStatus.ReadyForDownload);
            }

            // This last block alone settles the register-comments item's own state, since it runs
            // after the three earlier resets that may have touched it.
            if (downloadItemRegisterComments.IsSelected != false && downloadItemRegisterComments.CheckStatus == CheckStatus.Failure)
            {
                downloadItemRegisterComments.SetStatus(DownloadStatus.Success);
            }
            else
            {
                downloadItemRegisterComments.SetStatus(DownloadStatus.ReadyForDownload);
            }

            // Without the object-code or program/source item the result code is ignored. Past this
            // point the IEC source and initial-value items are used without their own null checks,
            // so they are expected to be set along with these two.
            if (null == _objectCodeDownloadItem || null == _programAndSourceCodeDownloadItem)
                return;

            // True when any entry in downloadWarningState has the localized object-code name as
            // key and a true value. Its keys are compared with the current language's string.
            bool enabledWarning = downloadWarningState.Where(item => item.Key == UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE") && item.Value).Count() > 0;

            // In this chain, only the 0202.0006 branch can set Success. Every other branch sets
            // only Warning states, with a description chosen by the code.
            if (result == "0202.0006")
            {
                // A stored warning downgrades the object-code item to Warning. Its text comes from
                // downloadWarningMsg only when that table has an entry for the item's Name;
                // otherwise the earlier description stays. Without a warning, the description is
                // cleared so no earlier failure text remains.
                if (enabledWarning)
                {
                    _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                    if (downloadWarningMsg.ContainsKey(_objectCodeDownloadItem.Name))
                    {
                        _objectCodeDownloadItem.Description = downloadWarningMsg[_objectCodeDownloadItem.Name];
                    }
                }
                else
                {
                    _objectCodeDownloadItem.SetStatus(DownloadStatus.Success);

                    _objectCodeDownloadItem.Description = string.Empty;
                }

                // With a warning, the program/source and IEC items become Warning whatever their
                // selection. The C source item changes only when C is supported and that item is
                // selected.
                if (enabledWarning)
                {
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                    _iecSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                    if (IsSupportCLanguage && _cSourceCodeDownloadItem?.IsSelected == true)
                    {
                        _cSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                    }
                }
                else
                {
                    // Without a warning, Success is set only if some source item is selected and
                    // isOnlyExeCode is false; otherwise these items keep their current state.
                    // Example: IEC unselected, and C selected but IsSupportCLanguage false, so
                    // nothing changes.
                    if (_iecSourceCodeDownloadItem.IsSelected == true || (IsSupportCLanguage && _cSourceCodeDownloadItem?.IsSelected == true))
                    {
                        if (isOnlyExeCode == false)
                        {
                            _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Success);
                            _iecSourceCodeDownloadItem.SetStatus(DownloadStatus.Success);
                            if (IsSupportCLanguage && _cSourceCodeDownloadItem?.IsSelected == true)
                            {
                                _cSourceCodeDownloadItem.SetStatus(DownloadStatus.Success);
                            }
                        }
                    }
                }

                // The initial-value item follows the same warning flag. It is marked Success only
                // when initialValueByteArray is non-null; a null array leaves the item untouched.
                if (enabledWarning)
                {
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
                else if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Success);
                }
            }
            else if (result == "0202.0002")
            {
                // For 0202.0002, the object-code and program/source items get the same text
                // whatever is selected. The initial-value item is not touched.
                _objectCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_DOWNLOAD_PRG_FAIL");
                _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                _programAndSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_DOWNLOAD_PRG_FAIL");
                _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
            }
            else if (result == "0200.0004")  //CPU:在CPU和主控制器间控制机密ID 不一致
            {
                // The mismatch branches share one shape: the object-code item always gets the
                // message, program/source only when the IEC source item is selected, and initial
                // values only when initialValueByteArray is non-null.
                _objectCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT");
                _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                if (_iecSourceCodeDownloadItem.IsSelected == true)
                {
                    _programAndSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT");
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                }

                if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT");
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
            else if (result == "0200.0005")  //CPU:CPU和PLC ID 不一致
            {
                _objectCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                if (_iecSourceCodeDownloadItem.IsSelected == true)
                {
                    _programAndSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                }

                if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
            else if (result == "0200.0006")  //CPU:CPU和PLC密码 不一致
            {
                _objectCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                // For the password mismatch, the same text also goes to the IEC source item and to
                // each selected comment item, but only inside this IEC-selected block. With IEC
                // unselected, the comment items keep the states set at the top of the method.
                if (_iecSourceCodeDownloadItem.IsSelected == true)
                {
                    _programAndSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                    _iecSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                    _iecSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                    if (downloadItemComments.IsSelected == true)
                    {
                        downloadItemComments.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                        downloadItemComments.SetStatus(DownloadStatus.Warning);
                    }

                    if (downloadItemSectionComments.IsSelected == true)
                    {
                        downloadItemSectionComments.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                        downloadItemSectionComments.SetStatus(DownloadStatus.Warning);
                    }

                    if (downloadItemVaribalComments.IsSelected == true)
                    {
                        downloadItemVaribalComments.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                        downloadItemVaribalComments.SetStatus(DownloadStatus.Warning);
                    }

                    if (downloadItemRegisterComments.IsSelected == true)
                    {
                        downloadItemRegisterComments.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                        downloadItemRegisterComments.SetStatus(DownloadStatus.Warning);
                    }
                }

                if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
            else if (result == "0202.0004")
            {
                // Missing PLC ID follows the common mismatch shape with its own message key, and
                // leaves the comment items as they are.
                _objectCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                if (_iecSourceCodeDownloadItem.IsSelected == true)
                {
                    _programAndSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                }

                if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
            else if (result == "0202.0005")
            {
                _objectCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                // As in the password-mismatch branch, a missing program ID also spreads to the IEC
                // source item and to the selected comment items, but only when IEC source is
                // selected.
                if (_iecSourceCodeDownloadItem.IsSelected == true)
                {
                    _programAndSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                    _iecSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                    _iecSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                    if (downloadItemComments.IsSelected == true)
                    {
                        downloadItemComments.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                        downloadItemComments.SetStatus(DownloadStatus.Warning);
                    }

                    if (downloadItemSectionComments.IsSelected == true)
                    {
                        downloadItemSectionComments.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                        downloadItemSectionComments.SetStatus(DownloadStatus.Warning);
                    }

                    if (downloadItemVaribalComments.IsSelected == true)
                    {
                        downloadItemVaribalComments.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                        downloadItemVaribalComments.SetStatus(DownloadStatus.Warning);
                    }

                    if (downloadItemRegisterComments.IsSelected == true)
                    {
                        downloadItemRegisterComments.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                        downloadItemRegisterComments.SetStatus(DownloadStatus.Warning);
                    }
                }


                if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
            else if (result == "0200.0009")  // PLC記憶體溢位
            {
                // For 0200.0009 the object-code item gets the generic download-failure text, while
                // the initial-value item gets the memory-exceeded text. The program/source item
                // changes state without a new description, so any earlier text stays.
                _objectCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                if (_iecSourceCodeDownloadItem.IsSelected == true)
                {
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                }

                if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_MEM_EXCEED");
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
            else if (result == "0200.0010")
            {
                // Here the object-code item changes only if selected. The program/source item is
                // warned when either the IEC or the C source item passes the != false test. The
                // initial-value text is read from the Language resource class instead of
                // LanguageManager.
                if (_objectCodeDownloadItem.IsSelected != false)
                {
                    _objectCodeDownloadItem.Description = Language.COM_E_CONTROLLER_PRG_SYNTAX_ERROR_AND_STEP_POSITIONING;
                    _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                }

                if (_iecSourceCodeDownloadItem.IsSelected != false || _cSourceCodeDownloadItem.IsSelected != false)
                {
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                }

                if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.Description = Language.COM_DOWNLOAD_FAILURE;
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
            else
            {
                // Any code not listed above, 0200.0082 included, lands here. It puts the generic
                // failure text on the object-code item and, when initialValueByteArray is set, on
                // the initial-value item.
                _objectCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                _objectCodeDownloadItem.SetStatus(DownloadStatus.Warning);

                if (_iecSourceCodeDownloadItem.IsSelected == true)
                {
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                }

                if (initialValueByteArray != null)
                {
                    _initialValueDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                    _initialValueDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }

            // This check runs after the chain, so for 0200.0082 the generic failure branch has
            // already run. Example: with IEC selected, object code shows the generic failure while
            // program/source is then given the source-code memory-exceeded text.
            if (result == "0200.0082")
            {
                if (_iecSourceCodeDownloadItem.IsSelected == true)
                {
                    _programAndSourceCodeDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED");
                    _programAndSourceCodeDownloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
        }
        /// <summary>
        /// 下載程式階段處理區段內程式進度更新事件處理
        /// </summary>
        /// <param name="count">處理完成的編譯區塊數</param>
        /// <param name="total">全部的編譯區塊數</param>
        private void OnProgressInitialTableWriteToMemEvent(ProgressStatus arg1, int count, int total)
        {
            // Memory-write progress for the initial-value table fills 0–90, leaving 90–100 for
            // flash. Example: count 3 of total 10 gives (int)(90.0 * 3 / 10) = 27. Multiplying as
            // a double keeps 90 * count from overflowing int. A positive total is needed for a
            // meaningful value.
            DownloadItem downloadItem = _initialValueDownloadItem;

            // The item field may be null, and then this progress report is dropped.
            if (downloadItem != null)
                downloadItem.SetStatus((int)(90d * count / total));
        }
        /// <summary>
        /// 下載程式階段區段內程式進度更新事件處理
        /// </summary>
        /// <param name="count">處理完成的編譯區塊數</param>
        /// <param name="total">全部的編譯區塊數</param>
        private void OnProgressInitialTableWriteToFlashEvent(ProgressStatus arg1, int count, int total)
        {
            // Flash progress continues from 90. Count 5 of total 10 gives 90 + (int)(10.0 * 5 /
            // 10) = 95, and count equal to total reaches 100.
            DownloadItem downloadItem = _initialValueDownloadItem;

            if (downloadItem != null)
                downloadItem.SetStatus(90 + (int)(10d * count / total));
        }
        /// <summary>
        /// 下載程式階段處理控制器程式進度更新事件處理
        /// </summary>
        /// <param name="count">處理完成的編譯區塊數</param>
        /// <param name="total">全部的編譯區塊數</param>
        private void OnProgressProgramByteCodeWriteToMemEvent(ProgressStatus arg1, int count, int total)
        {
            // Object-code memory writes use the same 0–90 scale: 45 of 50 blocks gives (int)(90.0
            // * 45 / 50) = 81.
            DownloadItem downloadItem = _objectCodeDownloadItem;

            if (downloadItem != null)
                downloadItem.SetStatus((int)(90d * count / total));
        }
        /// <summary>
        /// 下載程式階段控制器程式進度更新事件處理
        /// </summary>
        /// <param name="count">處理完成的編譯區塊數</param>
        /// <param name="total">全部的編譯區塊數</param>
        private void OnProgressProgramByteCodeWriteToFlashEvent(ProgressStatus arg1, int count, int total)
        {
            // Flash phase for object code adds up to 10 on top of 90. Example: 1 of 4 blocks gives
            // 90 + (int)2.5 = 92.
            DownloadItem downloadItem = _objectCodeDownloadItem;

            if (downloadItem != null)
                downloadItem.SetStatus(90 + (int)(10d * count / total));
        }
        /// <summary>
        /// 下載程式階段處理控制器程式進度更新事件處理
        /// </summary>
        /// <param name="count">處理完成的編譯區塊數</param>
        /// <param name="total">全部的編譯區塊數</param>
        private void OnProgressProgramCByteCodeWriteToMemEvent(ProgressStatus arg1, int count, int total)
        {
            // C byte code memory writes use the full 0–100 range, unlike the split scale above: 3
            // of 4 blocks gives 75.
            DownloadItem downloadItem = _cSourceCodeDownloadItem;

            if (downloadItem != null)
                downloadItem.SetStatus((int)(100d * count / total));
        }
        /// <summary>
        ///  下載程式階段控制器程式進度更新事件處理
        /// </summary>
        /// <param name="count">處理完成的編譯區塊數</param>
        /// <param name="total">全部的編譯區塊數</param>
        private void OnProgressProgramCByteCodeWriteToFlashEvent(ProgressStatus arg1, int count, int total)
        {
            // The flash phase for C byte code also maps onto 0–100. Both phases share one scale,
            // so the C item shows whichever phase reported last.
            DownloadItem downloadItem = _cSourceCodeDownloadItem;

            if (downloadItem != null)
                downloadItem.SetStatus((int)(100d * count / total));
        }
        /// <summary>
        /// 下載程式階段處理原始程式進度更新事件處理
        /// </summary>
        /// <param name="count">處理完成的編譯區塊數</param>
        /// <param name="total">全部的編譯區塊數</param>
        private void OnProgressProgramSourceCodeWriteToMemEvent(ProgressStatus arg1, int count, int total)
        {
            // Program/source memory writes share the 0–90 scale: 7 of 7 blocks tops out at 90, and
            // the flash handler supplies the last 10.
            DownloadItem downloadItem = _programAndSourceCodeDownloadItem;

            if (downloadItem != null)
                downloadItem.SetStatus((int)(90d * count / total));
        }
        /// <summary>
        /// 下載程式階段原始程式進度更新事件處理
        /// </summary>
        /// <param name="count">處理完成的編譯區塊數</param>
        /// <param name="total">全部的編譯區塊數</param>
        private void OnProgressProgramSourceCodeWriteToFlashEvent(ProgressStatus arg1, int count, int total)
        {
            // Flash phase for program/source: 2 of 3 blocks gives 90 + (int)6.67 = 96.
            DownloadItem downloadItem = _programAndSourceCodeDownloadItem;

            if (downloadItem != null)
                downloadItem.SetStatus(90 + (int)(10d * count / total));
        }
        /// <summary>
        /// 設定即時時間事件處理
        /// </summary>
        /// <param name="arg1">回傳結果</param>
        private void OnProgressCalendarSetEvent(string arg1, ResultStatus status)
        {
            // The calendar step reports only through its own item field; when that field is null
            // the event is ignored.
            DownloadItem downloadItem = _realTimeCalendarDownloadItem;

            if (downloadItem == null)
                return;

            //如果OBJECT CODE有警告訊息， 則顯示為警告結果。
            if (downloadWarningState.Where(item => item.Key == UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE") && item.Value).Count() > 0)
            {
                // An object-code warning overrides the calendar's own outcome. The early return
                // skips the result code, so the description stays unchanged.
                downloadItem.SetStatus(DownloadStatus.Warning);
                return;
            }

            // On failure the result code picks the description, using the same message keys as the
            // program handler. Any other code, 0200.0004 included, gets the generic failure text.
            // Every failure case ends as Warning.
            if (status == ResultStatus.Success)  //如果設定成功時
                downloadItem.SetStatus(DownloadStatus.Success);
            else//如果設定失敗時
            {
                if (arg1 == "0200.0005")
                {
                    downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                    downloadItem.SetStatus(DownloadStatus.Warning);
                }
                else if (arg1 == "0200.0006")
                {
                    downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                    downloadItem.SetStatus(DownloadStatus.Warning);
                }
                else if (arg1 == "0202.0004")
                {
                    downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                    downloadItem.SetStatus(DownloadStatus.Warning);
                }
                else if (arg1 == "0202.0005")
                {
                    downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                    downloadItem.SetStatus(DownloadStatus.Warning);
                }
                else
                {
                    downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                    downloadItem.SetStatus(DownloadStatus.Warning);
                }
            }
        }
        /// <summary>
        /// 下載密碼變更事件處理
        /// </summary>
        /// <param name="result">回傳結果</param>
        private void OnProgressPasswordChangeEvent(string result, ResultStatus status)
        {
            // Unlike the other handlers, this item is found each time by the localized
            // password-sync name instead of being read from a field. If no node matches, the
            // handler returns before refreshing security.
            DownloadItem downloadItem = device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_SYNCHRONIZE_PROJECT_AND_PLC_PASSWORD"));

            if (downloadItem == null)
                return;

            //如果OBJECT CODE有警告訊息， 則顯示為警告結果。
            if (downloadWarningState.Where(item => item.Key == UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE") && item.Value).Count() > 0)
            {
                // Checks run in order: an object-code warning first, then Success, then the
                // password-mismatch text for 0200.0006, then generic failure. There is no early
                // return here, so the security refresh below runs on every path past the null
                // check.
                downloadItem.SetStatus(DownloadStatus.Warning);
            }
            else if (status == ResultStatus.Success)  //如果設定成功時
                downloadItem.SetStatus(DownloadStatus.Success);
            else if (result == "0200.0006")
            {
                downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                downloadItem.SetStatus(DownloadStatus.Warning);
            }
            else//如果設定失敗時
            {
                downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Warning);
            }

            // Runs after the item's state is set, for success and warning alike.
            securityManager.RefreshStatus();
        }
        #endregion
    }
}
