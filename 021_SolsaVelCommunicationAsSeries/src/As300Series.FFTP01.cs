/*
 * Manages a file-transfer function card in the CPU's second function-card slot over the shared
 * _communication channel: pre-checks, the device login password, a software checksum, factory
 * reset, OPC UA certificate clearing, and multi-file upload and download. Each private register
 * accessor opens the channel if it is closed, sets Set4254 (read) or Set4253 (write) parameters on
 * AsPacketFactory, sends one packet, unpacks the reply and closes the channel in finally. The
 * public operations run in a fixed order: AsFFTP01PreCheck, then the password check, then the
 * checksum comparison, then the transfer. Progress goes to a 0–100 callback, and a shared
 * ReferenceBool is polled for cancellation between steps. Failures are recorded through
 * CommunicationFailedOrCancelled and returned through LastErrorMessage.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.IndustrialInternetOfThings;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SolsaVel.Communication.AsSeries
{
    public partial class As300Series : AsSeriesBusinessLogic
    {
        public static readonly int FUNCTION_CARD_2_SID = 34;

        /// <summary>
        /// Start of the login password block. With the 32-word length below it covers 0x400 up to
        /// 0x41F, and the software checksum block starts right after it at 0x420.
        /// </summary>
        private static readonly int LOGIN_PASSWORD_MODBUS_ADDRESS = 0x400;

        /// <summary>
        /// 32 words are 64 bytes. SetLoginPassword pads the password to 4 * 32 = 128 hex digits,
        /// which is 64 bytes, so that the whole block is written on each change.
        /// </summary>
        private static readonly int LOGIN_PASSWORD_WORD_LENGTH = 32;

        /// <summary>
        /// 軟體檢查碼
        /// </summary>
        private static readonly int SW_CHECKSUM_MODBUS_ADDRESS = 0x420;

        /// <summary>
        /// Two words hold one 32-bit checksum, at 0x420 and 0x421. TryGetSwChecksum and
        /// SetSwChecksum read and write it as a single big-endian uint.
        /// </summary>
        private static readonly int SW_CHECKSUM_WORD_LENGTH = 2;

        /// <summary>
        /// 還原出廠初始狀態
        /// </summary>
        private static readonly int RESET_TO_FACTORY_MODBUS_ADDRESS = 0x422;

        /// <summary>
        /// One word at 0x422. ResetToFactory writes 1 to it, and TryGetResetToFactoryValue reads it
        /// back; a value of 0 counts as the reset being finished.
        /// </summary>
        private static readonly int RESET_TO_FACTORY_WORD_LENGTH = 1;

        /// <summary>
        /// One word at 0x425, handled the same way as the reset register: OpcuaClearCertificate
        /// writes 1, and a read of 0 counts as the clear being finished.
        /// </summary>
        private static readonly int OPCUA_CLEAR_CERTIFICATE_MODBUS_ADDRESS = 0x425;

        /// <summary>
        /// The certificate-clear flag is a single word, so reads decode exactly one big-endian
        /// ushort.
        /// </summary>
        private static readonly int OPCUA_CLEAR_CERTIFICATE_WORD_LENGTH = 1;

        /// <summary>
        /// AES key used both to decrypt the password read from the device and to encrypt a new
        /// password before it is written. Both directions must use the same key, or a password
        /// stored by one will not verify in the other.
        /// </summary>
        private const string ASFFTP01_CRYPTO_KEY = "ASFFTP01-CRYPTO-KEY-PLACEHOLDER";

        /// <summary>
        /// Fftp01 通訊前處理檢查
        /// </summary>
        /// <param name="asStructure"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        public MyResult AsFFTP01PreCheck(AsStructureScan asStructure, short slaveId, int bid, int sid, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Only the main-module check is wrapped, so an exception thrown there becomes a failed
            // result instead of leaving the method.
            try
            {
                // Must succeed before anything else is sent. The later steps assume the main
                // module answers on this slaveId.
                MyResult commResult = CheckMainModule(asStructure, slaveId);

                // The value returned by CommunicationFailedOrCancelled becomes Result. The same
                // call also records the message that the caller later reads from ErrorMessage.
                if (!commResult.Result)
                {
                    //! 連線失敗
                    return new MyResult
                    {
                        Result = CommunicationFailedOrCancelled(commResult.ErrorMessage),
                        ErrorMessage = commResult.ErrorMessage
                    };
                }
            }
            catch (Exception ex)
            {
                //! 連線失敗
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(ex.Message),
                    ErrorMessage = ex.Message
                };
            }

            // The pre-check reports 10, 15 and 20. The upload and download methods continue their
            // own progress from 20.
            progressNotify?.Invoke(10);

            // Cancellation is checked between device exchanges, not during them, so a cancel takes
            // effect at the next check.
            if (isTaskCanceled.Value == true)
            {
                ///! 工作取消
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }

            //! 通訊功能卡有效性檢查
            var asSeriesScanInfo = new AsSeriesInfo();
            // When the project has no function card box, ScanFunctionCard returns without reading
            // the device. FunctionCard2Type is then left unscanned when the lookup below runs.
            asSeriesScanInfo.CpuSlotInfo.IsSupportFunctionCard = (asStructure.FunctionCardBoxType != FunctionCardBoxType.None);

            // Only slot 2 matters here, but ScanFunctionCard reads both slots' module IDs. Null is
            // passed for progress so that its 40/45 reports do not break this method's sequence.
            if (!ScanFunctionCard(slaveId, asSeriesScanInfo, isTaskCanceled, null))
            {
                return MyResult.Failure(LastErrorMessage);
            }

            // Matches the scanned slot-2 card type against CardNo in the project's card list. A
            // null list or no match leaves functionCard null.
            var functionCard = asStructure.FunctionCardList?.FirstOrDefault(x => x.CardNo == asSeriesScanInfo.CpuSlotInfo.FunctionCard2Type);

            // A missing card or module ID turns into 0 and fails this equality. Only a card whose
            // hex ModuleID converts to exactly 0x0200010A passes.
            if ((functionCard?.ModuleID.ConvertHexStringToInt32() ?? 0) != 0x0200010A)
            {
                //! 功能卡不匹配
                return MyResult.Failure(SolsaVel.Language.Message.FunctionCardMismatched);
            }

            progressNotify?.Invoke(15);

            if (isTaskCanceled.Value == true)
            {
                ///! 工作取消
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }

            //! 檢查是否在還原出廠設置
            var isResetToFactoryComplete = AsFFTP01IsResetToFactoryComplete(slaveId, bid, sid);

            // Communication failure while reading the reset register.
            if (!isResetToFactoryComplete.Result)
            {
                return MyResult.Failure(isResetToFactoryComplete.ErrorMessage);
            }

            // The register is readable but non-zero, meaning a reset is still in progress.
            // ErrorMessage then carries ResettingDetect, and every FFTP01 operation is refused
            // until the register returns to 0.
            if (!isResetToFactoryComplete.ReturnValue)
            {
                return MyResult.Failure(isResetToFactoryComplete.ErrorMessage);
            }

            // Pre-check finished. The upload and download methods report 20 again after it
            // returns, so progress does not move backwards.
            progressNotify?.Invoke(20);

            // A successful result carries no ErrorMessage.
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Fftp01 檢查裝置端登入密碼
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="loginPassword"></param> 
        public MyResult<bool> AsFFTP01CheckLoginPassword(short slaveId, int bid, int sid, string loginPassword)
        {
            // Reads the raw 64-byte block with NUL padding trimmed. Each call opens and closes the
            // channel itself.
            if (!TryGetLoginPassword(slaveId, bid, sid, out string remoteLoginPassword))
            {
                // TryGetLoginPassword has already recorded the error, so only LastErrorMessage is
                // passed along.
                return MyResult<bool>.Failure(LastErrorMessage);
            }

            //! 解密裝置登入密碼
            if (!string.IsNullOrEmpty(remoteLoginPassword))
            {
                // Decryption runs only on a non-empty value. An empty block, as written when the
                // password was set to empty, is compared as an empty string.
                if (!remoteLoginPassword.TryAesDecryptFromBase64String(ASFFTP01_CRYPTO_KEY, out string resultRemoteLoginPasswordStr))
                {
                    // CommunicationFailedOrCancelled stores the decrypt-error message so that
                    // LastErrorMessage returns it on the next line.
                    CommunicationFailedOrCancelled(SolsaVel.Language.Message.PasswordDecryptError);
                    // A failed decryption is reported as a failure (Result false), not as a wrong
                    // password.
                    return MyResult<bool>.Failure(LastErrorMessage);
                }

                //! 解密成功為裝置端登入密碼
                remoteLoginPassword = resultRemoteLoginPasswordStr;
            }

            // Ordinal, case-sensitive comparison. A null loginPassword never equals an empty
            // device password, because String.Equals(null, "") is false.
            if (!String.Equals(loginPassword, remoteLoginPassword))
            {
                //! 不相等
                return new MyResult<bool>
                {
                    Result = true,
                    ReturnValue = false,
                    ErrorMessage = SolsaVel.Language.Message.PasswordNotMatch
                };
            }

            //! 相等
            return new MyResult<bool>
            {
                Result = true,
                ReturnValue = true,
            };
        }

        /// <summary>
        /// Fftp01 檢查裝置端登入密碼
        /// </summary>
        /// <param name="iiotStructure"></param>
        public MyResult<bool> AsFFTP01CheckLoginPassword(IiotStructure iiotStructure)
        {
            // Each pass reads the device password again and compares it with
            // iiotStructure.LoginPassword. The loop ends on a match, on a communication failure,
            // or when ShowAskLoginPasswordForm returns false.
            do
            {
                // Delegates to the slave/bid/sid overload, so every attempt is a separate open,
                // read and close on the device.
                MyResult<bool> myResult = AsFFTP01CheckLoginPassword(iiotStructure.SlaveId, iiotStructure.BID, iiotStructure.SID, iiotStructure.LoginPassword);

                if (!myResult.Result)
                {
                    // Communication or decryption errors end the loop at once, without prompting
                    // again.
                    return MyResult<bool>.Failure(myResult.ErrorMessage);
                }

                if (myResult.ReturnValue)
                {
                    // Returns the matching result (Result true, ReturnValue true) unchanged.
                    return myResult;
                }
            } while (iiotStructure.ShowAskLoginPasswordForm());

            // Reached only when the prompt is declined. The wrong-password outcome becomes a hard
            // failure here, unlike the other overload, which returns Result true with ReturnValue
            // false.
            return MyResult<bool>.Failure(SolsaVel.Language.Message.PasswordNotMatch);
        }

        /// <summary>
        /// Fftp01 修改裝置端登入密碼
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="oldLoginPassword"></param>
        /// <param name="newLoginPassword"></param>
        public MyResult AsFFTP01ChangeLoginPassword(AsStructureScan asStructure, short slaveId, int bid, int sid, string oldLoginPassword, string newLoginPassword)
        {
            // A fresh flag that nothing in this method sets. The pre-check's cancel checks
            // therefore only see what this object starts with.
            ReferenceBool isTaskCanceled = new ReferenceBool();

            // No progress callback is passed; the pre-check uses null-conditional calls, so null
            // is accepted.
            var preCheckResult = AsFFTP01PreCheck(asStructure, slaveId, bid, sid, null, isTaskCanceled);

            if (!preCheckResult.Result)
            {
                //! 失敗
                return preCheckResult;
            }

            //1.檢查是否登入成功
            //檢查密碼是否相同
            MyResult<bool> checkLoginPasswordResult = AsFFTP01CheckLoginPassword(slaveId, bid, sid, oldLoginPassword);

            //! 檢查失敗
            if (!checkLoginPasswordResult.Result)
            {
                // Communication or decryption failure while verifying the old password.
                return MyResult.Failure(checkLoginPasswordResult.ErrorMessage);
            }

            //! 密碼不相同
            if (!checkLoginPasswordResult.ReturnValue)
            {
                // The old password did not match. PasswordNotMatch from the check is passed
                // through.
                return MyResult.Failure(checkLoginPasswordResult.ErrorMessage);
            }

            //2.新密碼加密
            if (!string.IsNullOrEmpty(newLoginPassword))
            {
                // The new password is written as Base64 text of its AES encryption. An empty new
                // password skips encryption, is written as an all-zero block, and reads back as ""
                // after NUL trimming.
                if (!newLoginPassword.TryAesEncryptToBase64String(ASFFTP01_CRYPTO_KEY, out string resultNewPasswordStr))
                {
                    CommunicationFailedOrCancelled(SolsaVel.Language.Message.PasswordEncryptError);
                    // Nothing has been written to the device at this point, so the old password
                    // stays valid.
                    return MyResult.Failure(LastErrorMessage);
                }

                //! 新密碼加密成功
                newLoginPassword = resultNewPasswordStr;
            }

            //4.若相同密碼則寫入(400H~41FH)
            if (!SetLoginPassword(slaveId, bid, sid, newLoginPassword))
            {
                // SetLoginPassword overwrites the whole 32-word block; the previous password is
                // not kept anywhere.
                return MyResult.Failure(LastErrorMessage);
            }

            // Success means the device accepted the write. The password is not read back to
            // confirm it.
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Fftp01 驗證Checksum
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="checksum"></param>
        public MyResult<bool> AsFFTP01VerifyChecksum(short slaveId, int bid, int sid, uint checksum)
        {
            //1.取得裝置端Checksum
            if (!TryGetSwChecksum(slaveId, bid, sid, out uint remoteChecksum))
            {
                // A read failure is a Failure result, so callers can tell it apart from a checksum
                // mismatch.
                return MyResult<bool>.Failure(LastErrorMessage);
            }

            // ReturnValue is true when the caller's checksum equals the device's stored one. The
            // file methods treat that as the device content already matching.
            return new MyResult<bool> { Result = true, ReturnValue = checksum == remoteChecksum, };
        }

        /// <summary>
        /// Fftp01 檢查是否重置成功
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        public MyResult<bool> AsFFTP01IsResetToFactoryComplete(short slaveId, int bid, int sid)
        {
            // The reset flag is read as one big-endian word.
            if (!TryGetResetToFactoryValue(slaveId, bid, sid, out ushort value))
            {
                return MyResult<bool>.Failure(LastErrorMessage);
            }

            //! 不是 0 代表重置動作未成功
            if (value != 0)
            {
                // Result true with ReturnValue false and the ResettingDetect message. Callers use
                // this to tell "still resetting" apart from a communication error.
                return new MyResult<bool>
                {
                    Result = true,
                    ReturnValue = false,
                    ErrorMessage = Language.ResettingDetect,
                };
            }

            //! 為 0 代表為重置
            return new MyResult<bool> { Result = true, ReturnValue = true, };
        }

        /// <summary>
        /// Fftp01 重置到原廠參數
        /// </summary>
        /// <param name="asStructure"></param>
        /// <param name="iiotStructure"></param>
        /// <param name="isTimerEnabled"></param>
        /// <param name="timeout"></param>
        public MyResult AsFFTP01ResetToFactory(AsStructureScan asStructure, IiotStructure iiotStructure, bool isTimerEnabled = false, int timeout = (60))
        {
            // Nothing sets this flag, so the pre-check cannot be cancelled from here.
            ReferenceBool isTaskCanceled = new ReferenceBool();

            // The pre-check refuses to start a reset while a previous one is still in progress.
            var preCheckResult = AsFFTP01PreCheck(asStructure, iiotStructure.SlaveId, iiotStructure.BID, iiotStructure.SID, null, isTaskCanceled);

            if (!preCheckResult.Result)
            {
                //! 失敗
                return preCheckResult;
            }

            //1.更新到原廠參數
            if (!ResetToFactory(iiotStructure.SlaveId, iiotStructure.BID, iiotStructure.SID))
            {
                // Writing 1 to the reset register failed, so no reset was started.
                return MyResult.Failure(LastErrorMessage);
            }

            //2.檢查還原是否完成
            int currentSecond = 0;

            // Polling only happens when isTimerEnabled is true. Otherwise the method returns right
            // after the write, without waiting for the device.
            while (isTimerEnabled)
            {
                // One poll per second, so currentSecond roughly counts elapsed seconds, not
                // counting the time each read itself takes.
                Thread.Sleep(1000);

                // Each poll is a separate open, read and close of the reset register.
                var isResetToFactoryComplete = AsFFTP01IsResetToFactoryComplete(iiotStructure.SlaveId, iiotStructure.BID, iiotStructure.SID);

                if (!isResetToFactoryComplete.Result)
                {
                    // A communication error during polling ends the wait with that error. The
                    // reset may still finish on the device.
                    return MyResult.Failure(isResetToFactoryComplete.ErrorMessage);
                }

                if (isResetToFactoryComplete.ReturnValue)
                {
                    //! 重置完成
                    break;
                }
                else
                {
                    //! 重置未完成
                    if (timeout > 0)
                    {
                        // Counts only while timeout is positive. A timeout of 0 or less polls
                        // until the reset completes or a read fails.
                        currentSecond++;

                        if (currentSecond > timeout)
                        {
                            // With timeout 60, the 61st incomplete poll fails, about 61 seconds
                            // after the write.
                            return MyResult.Failure(SolsaVel.Language.Common.Timeout);
                        }
                    }
                }
            }

            // When isTimerEnabled is false, success only means the reset command was accepted.
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Fftp01 檢查Opc-ua Clear Certificate是否重置成功
        /// Clear Certificate將憑證清除至原廠設定，使OPC-UA自定義模組重啟。
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        public MyResult<bool> AsFFTP01IsOpcuaClearCertificateComplete(short slaveId, int bid, int sid)
        {
            // Reads the certificate-clear flag at 0x425 as one word.
            if (!TryGetOpcuaClearCertificateValue(slaveId, bid, sid, out ushort value))
            {
                // The read failure has already been recorded by the accessor.
                return MyResult<bool>.Failure(LastErrorMessage);
            }

            //! 不是 0 代表重置動作未成功
            if (value != 0)
            {
                // Same contract as AsFFTP01IsResetToFactoryComplete: Result true, ReturnValue
                // false, and ResettingDetect while the flag is non-zero.
                return new MyResult<bool>
                {
                    Result = true,
                    ReturnValue = false,
                    ErrorMessage = Language.ResettingDetect,
                };
            }

            //! 為 0 代表為重置
            return new MyResult<bool> { Result = true, ReturnValue = true, };
        }

        /// <summary>
        /// Fftp01 Opc-ua Clear Certificate
        /// Clear Certificate將憑證清除至原廠設定，使OPC-UA自定義模組重啟。
        /// </summary>
        /// <param name="asStructure"></param>
        /// <param name="iiot1Structure"></param>
        /// <param name="isTimerEnabled"></param>
        /// <param name="timeout"></param>
        public MyResult AsFFTP01OpcuaClearCertificate(AsStructureScan asStructure, IiotStructure iiot1Structure, bool isTimerEnabled = false, int timeout = (60))
        {
            // Nothing sets this flag, so the pre-check's cancel checks do not stop this call.
            ReferenceBool isTaskCanceled = new ReferenceBool();

            // The pre-check reads the factory-reset register, not the certificate-clear one. An
            // ongoing reset blocks this call; an ongoing clear does not.
            var preCheckResult = AsFFTP01PreCheck(asStructure, iiot1Structure.SlaveId, iiot1Structure.BID, iiot1Structure.SID, null, isTaskCanceled);

            if (!preCheckResult.Result)
            {
                //! 失敗
                return preCheckResult;
            }

            //1.Clear Certificate將憑證清除至原廠設定，使OPC-UA自定義模組重啟。
            if (!OpcuaClearCertificate(iiot1Structure.SlaveId, iiot1Structure.BID, iiot1Structure.SID))
            {
                // Writing 1 to the certificate-clear register failed.
                return MyResult.Failure(LastErrorMessage);
            }

            //2.檢查還原是否完成
            int currentSecond = 0;

            // Polling runs only when isTimerEnabled is true, as in AsFFTP01ResetToFactory.
            while (isTimerEnabled)
            {
                // One-second interval between polls of the clear flag.
                Thread.Sleep(1000);

                // Polls the certificate-clear flag at 0x425 until it reads 0.
                var isResetToFactoryComplete = AsFFTP01IsOpcuaClearCertificateComplete(iiot1Structure.SlaveId, iiot1Structure.BID, iiot1Structure.SID);

                if (!isResetToFactoryComplete.Result)
                {
                    return MyResult.Failure(isResetToFactoryComplete.ErrorMessage);
                }

                if (isResetToFactoryComplete.ReturnValue)
                {
                    //! 重置完成
                    break;
                }
                else
                {
                    //! 重置未完成
                    if (timeout > 0)
                    {
                        // A non-positive timeout disables the limit, and polling continues until
                        // the flag clears or a read fails.
                        currentSecond++;

                        if (currentSecond > timeout)
                        {
                            // Exceeding the timeout reports Timeout even though the device may
                            // still finish clearing.
                            return MyResult.Failure(SolsaVel.Language.Common.Timeout);
                        }
                    }
                }
            }

            return new MyResult { Result = true };
        }

        /// <summary>
        /// Fftp01 檔案上載
        /// </summary>
        /// <param name="asStructure"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        /// <param name="iiot1FileInfo"></param>
        public MyResult AsFFTP01FileUpload(AsStructureScan asStructure, Action<int> progressNotify, ReferenceBool isTaskCanceled, ref IiotFileInfo iiot1FileInfo)
        {
            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                // Checked before any device traffic, so a cancel made before the call sends
                // nothing.
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            //! 前處理檢查
            {
                // The pre-check reports 10, 15 and 20 through the same callback and checks the
                // same cancel flag.
                var preCheck = AsFFTP01PreCheck(asStructure, iiot1FileInfo.SlaveId, iiot1FileInfo.BID, iiot1FileInfo.SID, progressNotify, isTaskCanceled);
                if (!preCheck.Result)
                {
                    // The pre-check result, including its ErrorMessage, is returned unchanged.
                    return preCheck;
                }
            }

            // From here on progressNotify is called without the null-conditional operator, so this
            // method needs a non-null callback.
            progressNotify.Invoke(20);

            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            // Short pauses separate consecutive device exchanges throughout the transfer.
            Thread.Sleep(50);

            //! 檢查裝置端登入密碼
            {
                // May show the password prompt repeatedly. It returns Failure if the user gives
                // up, so only Result needs checking here.
                var checkLoginPassword = AsFFTP01CheckLoginPassword(iiot1FileInfo);

                if (!checkLoginPassword.Result)
                {
                    // Covers both communication failure and a declined password prompt.
                    return MyResult.Failure(checkLoginPassword.ErrorMessage);
                }
            }

            progressNotify.Invoke(25);

            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            Thread.Sleep(50);

            //! 檢查Checksum是否有更新 需要重送
            var verifyChecksum = AsFFTP01VerifyChecksum(iiot1FileInfo.SlaveId, iiot1FileInfo.BID, iiot1FileInfo.SID, iiot1FileInfo.Checksum);

            if (!verifyChecksum.Result)
            {
                // A failed checksum read stops the upload before any file is read.
                return MyResult.Failure(verifyChecksum.ErrorMessage);
            }

            // When the checksums match, only the OpcuaNow entry is read back in the loop below.
            // Otherwise every entry in FileInfoList is read.
            bool isConsistent = verifyChecksum.ReturnValue;

            progressNotify.Invoke(30);

            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            Thread.Sleep(50);

            //! 一般功能卡需要先將Opcua-NOW刪除
            if (iiot1FileInfo.IsOpcuaNowUpload())
            {
                // First needs an entry of type OpcuaNow to exist in FileInfoList.
                var opcuaNow = iiot1FileInfo.FileInfoList.First(x => x.Type == FileInfoType.OpcuaNow);

                // Deletes the OpcuaNow file on the device, retrying while the device reports a
                // non-zero wait time.
                if (!DoFileDeletion(iiot1FileInfo.SlaveId, opcuaNow.FilePath, isTaskCanceled))
                {
                    return MyResult.Failure(LastErrorMessage);
                }

                Thread.Sleep(50);

                // After the deletion, the device must report the same path as present again
                // (response byte 0x01). Otherwise the upload fails with FilePathDoesNotExist.
                if (!DoFileCheckExist(iiot1FileInfo.SlaveId, opcuaNow.FilePath, isTaskCanceled))
                {
                    return MyResult.Failure(LastErrorMessage);
                }
            }

            // 40% marks the start of the per-file loop, which uses the remaining 60%.
            progressNotify.Invoke(40);

            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            // Zero entries skip the loop and go straight to 100% and closing.
            int total = iiot1FileInfo.FileInfoList.Count;

            // The listing is fetched once, from the directory of the first entry that needs
            // reading. Every later entry is looked up by file name in that same listing.
            bool isFileCollectionMapInitialed = false;

            //! Key: FileName Value: BufferSize
            Dictionary<string, uint> fileCollectionMap = new Dictionary<string, uint>();

            for (int i = 0; i < total; i++)
            {
                // Each file's starting point: with 3 files, 40, 60 and 80.
                var progress = 40 + (int)(60.0 * i / total);

                // Reported even for entries that are skipped because the checksum matched.
                progressNotify.Invoke(progress);

                string dirPath = iiot1FileInfo.FileInfoList[i].GetDirectoryPath();
                string fileName = iiot1FileInfo.FileInfoList[i].GetFileName();

                // True when the device content differs from the expected checksum, or when the
                // entry is the OpcuaNow file, which was just recreated on the device.
                bool check = (isConsistent == false) || (iiot1FileInfo.FileInfoList[i].Type == FileInfoType.OpcuaNow);

                if (check)
                {
                    // 第一次執行時

                    if (!isFileCollectionMapInitialed)
                    {
                        // The listing maps each file name to its size in bytes, which is then used
                        // as the read length.
                        if (!GetFileCollectionByDir(iiot1FileInfo.SlaveId, dirPath, isTaskCanceled, out fileCollectionMap))
                        {
                            // The listing helpers already recorded the error or cancel message.
                            return MyResult.Failure(LastErrorMessage);
                        }

                        isFileCollectionMapInitialed = true;
                    }

                    // Pause between the directory listing and the file reads.
                    Thread.Sleep(50);

                    // A file missing from the device listing ends the whole upload, and files
                    // already read are discarded with the result.
                    if (!fileCollectionMap.ContainsKey(fileName))
                    {
                        return MyResult.Failure("上載未成功，主機FFTP01功能卡無資料");
                    }

                    // The chunk progress p (0–100) is scaled to this file's share. With 3 files, p
                    // = 100 adds 100 * 0.6 / 3 = 20, so file 0 moves from 40 toward 60.
                    if (!UploadFileContent(iiot1FileInfo.SlaveId, fileCollectionMap[fileName], iiot1FileInfo.FileInfoList[i].FilePath, out byte[] returnUploadFileData, (int p) => { progressNotify?.Invoke(progress + (int)(p * 0.6 / total)); }, isTaskCanceled))
                    {
                        // A chunk that still failed after its retries aborts the upload.
                        return MyResult.Failure(LastErrorMessage);
                    }

                    // Writes the bytes back into the caller's entry. On cancel UploadFileContent
                    // returns true with null data, and the cancel check just below then ends the
                    // method.
                    iiot1FileInfo.FileInfoList[i].Data = returnUploadFileData;

                    if (isTaskCanceled.Value == true)
                    {
                        return new MyResult
                        {
                            Result = CommunicationFailedOrCancelled(Language.Cancel),
                            ErrorMessage = Language.Cancel,
                        };
                    }
                }
            }

            // Reached only when every needed file was read.
            progressNotify.Invoke(100);

            // Ends with the channel closed and keep-alive cleared, whatever IsKeepCommunication
            // was before.
            _communication.Close();
            IsKeepCommunication = false;

            // The read bytes are returned through the entries' Data, not through the result.
            return MyResult.OK();
        }

        /// <summary>
        /// Fftp01 檔案下載
        /// </summary>
        /// <param name="asStructure"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        /// <param name="iiotFileInfo"></param>
        public MyResult AsFFTP01FileDownload(AsStructureScan asStructure, Action<int> progressNotify, ReferenceBool isTaskCanceled, IiotFileInfo iiotFileInfo)
        {
            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                // A cancel made before the call sends nothing to the device.
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            //! 前處理檢查
            {
                // The pre-check reports up to 20% and refuses to start while a factory reset is in
                // progress.
                var preCheck = AsFFTP01PreCheck(asStructure, iiotFileInfo.SlaveId, iiotFileInfo.BID, iiotFileInfo.SID, progressNotify, isTaskCanceled);
                if (!preCheck.Result)
                {
                    // The pre-check's own result is returned as-is.
                    return preCheck;
                }
            }

            // Pause before the password exchange.
            Thread.Sleep(50);

            // Unlike the pre-check, progressNotify is invoked directly here and needs to be
            // non-null.
            progressNotify.Invoke(20);

            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                // Checked before the password prompt, so a cancelled task does not show it.
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            //! 裝置登入密碼確認
            var checkLoginPassword = AsFFTP01CheckLoginPassword(iiotFileInfo);

            // Fails on a communication error or when the user declines the password prompt.
            if (!checkLoginPassword.Result)
            {
                // Nothing has been written to the device yet.
                return MyResult.Failure(checkLoginPassword.ErrorMessage);
            }

            // Pause before the checksum read.
            Thread.Sleep(50);

            progressNotify.Invoke(25);

            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                // A cancel here leaves the device files and checksum untouched.
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            //! 確認Checksum是否一致
            var verifyChecksum = AsFFTP01VerifyChecksum(iiotFileInfo.SlaveId, iiotFileInfo.BID, iiotFileInfo.SID, iiotFileInfo.Checksum);

            // A failed checksum read stops the download before any file is written.
            if (!verifyChecksum.Result)
            {
                // The device checksum stays as it was.
                return MyResult.Failure(verifyChecksum.ErrorMessage);
            }

            // Matching checksums mean the device already holds this content, so the user is asked
            // whether to download it again.
            if (verifyChecksum.ReturnValue)
            {
                // The dialog text is the "content matches" line followed by the re-download
                // question.
                var message = new StringBuilder();
                message.AppendLine(Language.Asfftp01IsConsistent).Append(SolsaVel.Language.Message.AreYouSureToReDownload);

                // 一致
                if (MyRestrictMessageBox.ShowDialog(message.ToString(), SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    // The builder is reused for the outcome message shown when the user declines.
                    message.Clear();
                    message.AppendLine(Language.Asfftp01IsConsistent).Append(Language.CancelDownload);
                    // The bar is set to 100% even though nothing was written.
                    progressNotify.Invoke(100);
                    // Records the "matches, download cancelled" message without failing.
                    CommunicationFailedOrCancelled(message.ToString());
                    // Result true with an ErrorMessage: the operation counts as successful but
                    // skipped. Callers should read ErrorMessage to see that no files were written.
                    return new MyResult { Result = true, ErrorMessage = LastErrorMessage };
                }
            }

            // Pause before the file writes begin.
            Thread.Sleep(50);

            // 30% marks the start of the per-file loop, which uses the remaining 70%.
            progressNotify.Invoke(30);

            //! 工作取消
            if (isTaskCanceled.Value == true)
            {
                // Last cancel point before the device files are changed.
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel,
                };
            }

            //! 檔案更新
            int total = iiotFileInfo.FileInfoList.Count;
            // Every entry is written, whether or not it changed. Each DownloadFileContent call
            // sends its own start, data and finish writes.
            for (int i = 0; i < total; i++)
            {
                // Each file's starting point: with 2 files, 30 and 65.
                var progress = 30 + (int)(70.0 * i / total);

                // Chunk progress p (0–100) is scaled to this file's share. With 2 files, p = 100
                // adds 100 * 0.7 / 2 = 35.
                if (!DownloadFileContent(iiotFileInfo.SlaveId, iiotFileInfo.FileInfoList[i].Data, iiotFileInfo.FileInfoList[i].FilePath, (int p) => { progressNotify?.Invoke(progress + (int)(p * 0.7 / total)); }, isTaskCanceled))
                {
                    // A failed file stops the download. Files written before it stay on the
                    // device, and the checksum is not updated.
                    return MyResult.Failure(LastErrorMessage);
                }
                
                // On cancel DownloadFileContent may return true after its abort write, so the flag
                // is checked again here.
                if (isTaskCanceled.Value == true)
                {
                    return new MyResult
                    {
                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                        ErrorMessage = Language.Cancel,
                    };
                }
            }

            //! 更新Checksum
            if (!SetSwChecksum(iiotFileInfo.SlaveId, iiotFileInfo.BID, iiotFileInfo.SID, iiotFileInfo.Checksum))
            {
                // The checksum is written only after every file succeeded. An interrupted download
                // leaves the old checksum, and the next VerifyChecksum reports a mismatch.
                return MyResult.Failure(LastErrorMessage);
            }

            // The device now holds both the files and the matching checksum.
            progressNotify.Invoke(100);

            // Ends with the channel closed and keep-alive cleared.
            _communication.Close();
            IsKeepCommunication = false;

            // Success carries no message.
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Fftp01 取得登入密碼
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="remoteLoginPassword"></param>
        private bool TryGetLoginPassword(short slaveId, int bid, int sid, out string remoteLoginPassword)
        {
            // Starts empty, so failure paths hand back "".
            remoteLoginPassword = string.Empty;

            // Exceptions from the channel or the factory become a recorded failure and a false
            // return.
            try
            {
                // Opens only if needed. The finally block below closes it regardless.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                //! 還有功能卡就會有接Fftp01功能卡
                _communication.AsPacketFactory.Set4254FuncParams(slaveId, bid, sid, 4, LOGIN_PASSWORD_MODBUS_ADDRESS, LOGIN_PASSWORD_WORD_LENGTH);    // 取得目前登入密碼

                // A read request carries no payload; the register range is set by the Set4254
                // parameters.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                // SendAndReceive returns an empty array when no reply arrived.
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // The factory's last error is used as the message for a missing reply.
                if (responsePacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Unpack rejects replies that are malformed or that report an exception.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Decoded with Encoding.Default, and NULs are trimmed from both ends, so the
                // padding written by SetLoginPassword disappears. An all-zero block decodes to "".
                remoteLoginPassword = Encoding.Default.GetString(_communication.AsPacketFactory.ResponseBlock.Data).Trim('\0');

            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Closes even when IsKeepCommunication is set, so each accessor call is a separate
                // session.
                _communication.Close();
            }

            // Reached only after a successful unpack.
            return true;
        }

        /// <summary>
        /// Fftp01 設定登入密碼
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="newLoginPassword"></param>
        private bool SetLoginPassword(short slaveId, int bid, int sid, string newLoginPassword)
        {
            // Exceptions during encoding or sending become a recorded failure.
            try
            {
                // Opens the channel only if it is closed; finally always closes it.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                //! 將密碼設定為長度 32 word(64 bytes) 的 16 進位

                byte[] writeData = Encoding.Default.GetBytes(newLoginPassword).ByteArrayToHexString().PadRight(4 * LOGIN_PASSWORD_WORD_LENGTH, '0').ConvertHexStringToBytes();

                // The bytes are turned into hex digits, right-padded with '0' to 128 digits and
                // turned back into bytes, so a short password is followed by zero bytes up to 64
                // bytes. Three bytes, for example, become those 3 bytes plus 61 zero bytes.
                int writeByteCount = writeData.Length;

                // A write to the same 32-word block that TryGetLoginPassword reads.
                _communication.AsPacketFactory.Set4253FuncParams(slaveId, bid, sid, 4, LOGIN_PASSWORD_MODBUS_ADDRESS, LOGIN_PASSWORD_WORD_LENGTH); // 設定新登入密碼

                // The payload length comes from the padded array, not from the word count.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(writeData, writeByteCount);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // No reply means the write's outcome is unknown, and it is reported as a failure.
                if (responsePacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // An exception reply from the device is reported through the factory's last error.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Closed in all cases, like the other FFTP01 accessors.
                _communication.Close();
            }

            // True means the device acknowledged the write.
            return true;
        }

        /// <summary>
        /// Fftp01 取得軟體檢查碼
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="value"></param>
        private bool TryGetSwChecksum(short slaveId, int bid, int sid, out uint value)
        {
            // Starts at 0 so that failure paths hand back 0.
            value = 0;

            // Exceptions, including a reply shorter than 4 bytes, become a recorded failure.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Reads the two checksum words.
                _communication.AsPacketFactory.Set4254FuncParams(slaveId, bid, sid, 4, SW_CHECKSUM_MODBUS_ADDRESS, SW_CHECKSUM_WORD_LENGTH);      // 取得設備配置檢查碼

                // No payload for a read request.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // An empty reply means nothing was received.
                if (responsePacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Unpack fails on exception replies.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // The bytes come in high byte first. BinaryReader reads little-endian, and
                // ReverseBytes flips the result, so bytes 12 34 56 78 give 0x12345678.
                using (var ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                using (var br = new BinaryReader(ms))
                {
                    value = br.ReadUInt32().ReverseBytes();
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a false return with its message recorded.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Always closed, whether or not keep-alive is set.
                _communication.Close();
            }

            // value is set only when the read fully succeeded.
            return true;
        }

        /// <summary>
        /// Fftp01 設定軟體檢查碼
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="checksum"></param>
        private bool SetSwChecksum(short slaveId, int bid, int sid, uint checksum)
        {
            // Exceptions become a recorded failure.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // The payload is built first and sent after the writer is disposed.
                byte[] writeData;
                int writeByteCount;

                // Mirrors TryGetSwChecksum: the uint is reversed before BinaryWriter writes it
                // little-endian, so the device gets the high byte first and 4 bytes fill the 2
                // words.
                using (var ms = new MemoryStream())
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(checksum.ReverseBytes());

                    writeData = ms.ToArray();
                    writeByteCount = writeData.Length;
                }

                // Writes to the same two words that TryGetSwChecksum reads.
                _communication.AsPacketFactory.Set4253FuncParams(slaveId, bid, sid, 4, SW_CHECKSUM_MODBUS_ADDRESS, SW_CHECKSUM_WORD_LENGTH);      // 設定設備配置檢查碼

                // A 4-byte payload.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(writeData, writeByteCount);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // No reply is treated as failure.
                if (responsePacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Exception replies fail here.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Always closed.
                _communication.Close();
            }

            // True means the device acknowledged the checksum write.
            return true;
        }

        /// <summary>
        /// Fftp01 取得還原出廠初始狀態
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="value"></param>
        private bool TryGetResetToFactoryValue(short slaveId, int bid, int sid, out ushort value)
        {
            // Starts at 0, the same as the "complete" value. Callers must check the bool return
            // before reading it.
            value = 0;

            // Exceptions become a recorded failure.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Reads one word of the reset register.
                _communication.AsPacketFactory.Set4254FuncParams(slaveId, bid, sid, 4, RESET_TO_FACTORY_MODBUS_ADDRESS, RESET_TO_FACTORY_WORD_LENGTH);      // 取得前還原是否完成

                // No payload for a read.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // An empty reply means no answer.
                if (responsePacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Exception replies fail here.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                
                using (var ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                using (var br = new BinaryReader(ms))
                {
                    // One big-endian word: bytes 00 01 read as 1, meaning a reset is still
                    // running.
                    value = br.ReadUInt16().ReverseBytes();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a short reply, are recorded here.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Always closed.
                _communication.Close();
            }

            // value holds the register contents only on this path.
            return true;
        }

        /// <summary>
        /// Fftp01 還原出廠初始狀態
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        private bool ResetToFactory(short slaveId, int bid, int sid)
        {
            // Exceptions become a recorded failure.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Payload for the single-word write.
                byte[] writeData;
                int writeByteCount;

                // The stream and writer are disposed before the payload is sent.
                using (var ms = new MemoryStream())
                using (var bw = new BinaryWriter(ms))
                {
                    // Writes the word 1 high byte first (00 01), which starts the reset.
                    bw.Write(((Int16)1).ReverseBytes());

                    writeData = ms.ToArray();
                    writeByteCount = writeData.Length;
                }

                // Writes to the same word that TryGetResetToFactoryValue polls.
                _communication.AsPacketFactory.Set4253FuncParams(slaveId, bid, sid, 4, RESET_TO_FACTORY_MODBUS_ADDRESS, RESET_TO_FACTORY_WORD_LENGTH);      // 還原出廠初始狀態

                // A 2-byte payload.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(writeData, writeByteCount);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // No reply means the command may not have been applied.
                if (responsePacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Exception replies fail here.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Always closed.
                _communication.Close();
            }

            // True only means the write was acknowledged; completion is polled separately.
            return true;
        }

        /// <summary>
        /// Fftp01 取得Opc-ua Clear Certificate動作狀態
        /// Clear Certificate將憑證清除至原廠設定，使OPC-UA自定義模組重啟。
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="value"></param>
        private bool TryGetOpcuaClearCertificateValue(short slaveId, int bid, int sid, out ushort value)
        {
            // Starts at 0, which also means "complete", so check the return value first.
            value = 0;

            // Exceptions become a recorded failure.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Reads one word at the certificate-clear register.
                _communication.AsPacketFactory.Set4254FuncParams(slaveId, bid, sid, 4, OPCUA_CLEAR_CERTIFICATE_MODBUS_ADDRESS, OPCUA_CLEAR_CERTIFICATE_WORD_LENGTH);      // 取得前還原是否完成

                // No payload for a read.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // An empty reply means no answer.
                if (responsePacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Exception replies fail here.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                using (var ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                using (var br = new BinaryReader(ms))
                {
                    // One big-endian word; non-zero means the clear is still in progress.
                    value = br.ReadUInt16().ReverseBytes();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a short reply, are recorded here.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Always closed.
                _communication.Close();
            }

            // value is valid only on this path.
            return true;
        }

        /// <summary>
        /// Fftp01 Opc-ua Clear Certificate
        /// Clear Certificate將憑證清除至原廠設定，使OPC-UA自定義模組重啟。
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        private bool OpcuaClearCertificate(short slaveId, int bid, int sid)
        {
            // Exceptions become a recorded failure.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Payload for the single-word write.
                byte[] writeData;
                int writeByteCount;

                // The payload is built before it is sent.
                using (var ms = new MemoryStream())
                using (var bw = new BinaryWriter(ms))
                {
                    // The word 1, sent high byte first (00 01), starts the clear.
                    bw.Write(((Int16)1).ReverseBytes());

                    writeData = ms.ToArray();
                    writeByteCount = writeData.Length;
                }

                // Same register that TryGetOpcuaClearCertificateValue polls.
                _communication.AsPacketFactory.Set4253FuncParams(slaveId, bid, sid, 4, OPCUA_CLEAR_CERTIFICATE_MODBUS_ADDRESS, OPCUA_CLEAR_CERTIFICATE_WORD_LENGTH);      // Clear Certificate

                // A 2-byte payload.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(writeData, writeByteCount);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // No reply is treated as failure.
                if (responsePacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Exception replies fail here.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Always closed.
                _communication.Close();
            }

            // True only means the command was acknowledged.
            return true;
        }

        /// <summary>
        /// Fftp01 上傳檔案
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="fileDataRemainSize"></param>
        /// <param name="uploadFilePath"></param>
        /// <param name="returnUploadFileData"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        private bool UploadFileContent(short slaveId, uint fileDataRemainSize, string uploadFilePath, out byte[] returnUploadFileData, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Stays null if the method returns early, including on cancel.
            returnUploadFileData = null;

            // Chunks are appended in order, so the list ends up as the whole file.
            List<byte> totalFileData = new List<byte>();

            //設備端的檔案offset
            uint remoteFileOffset = 0;
            //要讀取的大小
            ushort readFileSize = 0;
            //檔案路徑
            byte[] uploadFilePathBinary = Encoding.ASCII.GetBytes(uploadFilePath);

            // Each chunk is tried at most 5 times, with 100 ms between attempts.
            int MAX_RETRY_COUNT = 5;

            // Largest number of bytes asked for in one read.
            ushort MAX_READ_FILE_SIZE = 245;

            // Number of progress steps. For 500 bytes, 500 / 245 + 1 = 3, matching the chunks 245,
            // 245 and 10.
            int totalProgress = (int)(fileDataRemainSize / MAX_READ_FILE_SIZE) + 1;

            // Each finished chunk adds this share. With 3 steps that is about 33.3.
            var unitProgress = 100.0 / (totalProgress * 1.0);
            // Accumulated as a double and truncated to int when reported.
            var currentProgress = 0.0;

            //結束條件需要下一次的處理大小 檔案上傳長度超過最大讀取長度時會分段多次上傳
            while (fileDataRemainSize > 0)
            {
                // Takes a full chunk while more than 245 bytes remain, and otherwise the rest, so
                // fileDataRemainSize reaches exactly 0.
                if (fileDataRemainSize > MAX_READ_FILE_SIZE)
                {
                    //! 本次讀檔數量
                    readFileSize = MAX_READ_FILE_SIZE;
                    //! 剩餘數量
                    fileDataRemainSize -= MAX_READ_FILE_SIZE;
                }
                else
                {
                    //! 本次讀檔數量
                    readFileSize = (ushort)fileDataRemainSize;
                    //! 剩餘數量
                    fileDataRemainSize = 0;
                }

                // Stays false unless one of the attempts below succeeds.
                bool isSuccess = false;

                // Retries the same offset and size; the offset only moves after a success.
                for (int i = 0; i < MAX_RETRY_COUNT; i++)
                {
                    // Cancellation returns true with returnUploadFileData still null.
                    // AsFFTP01FileUpload stores that null and then stops on its own cancel check.
                    if (isTaskCanceled.Value == true)
                    {
                        return true;
                    }

                    // The request carries the offset, size, path length and ASCII path bytes. The
                    // path is sent again with every chunk.
                    isSuccess = SingleFileRead(slaveId, remoteFileOffset, readFileSize, (ushort)uploadFilePathBinary.Length, uploadFilePathBinary, out byte[] readSingleFileData);

                    // Only a successful read adds data, so a retried chunk is never appended
                    // twice.
                    if (isSuccess)
                    {
                        //將資料加入List
                        totalFileData.AddRange(readSingleFileData);

                        //! 下次offset位置
                        remoteFileOffset += readFileSize;

                        // Leaves the retry loop once this chunk is in.
                        break;
                    }

                    // Pause before retrying the same chunk.
                    Thread.Sleep(100);
                }

                // A chunk that failed all attempts aborts the file read with nothing returned.
                if (!isSuccess)
                {
                    return false;
                }

                // Progress is updated once per finished chunk.
                currentProgress += unitProgress;

                // Caps the value at 100 in case the accumulated steps add up to slightly more.
                if (currentProgress > 100)
                {
                    currentProgress = 100;
                }

                //! 進度
                progressNotify.Invoke((int)currentProgress);
            }

            // The whole file, exactly as long as the size from the directory listing.
            returnUploadFileData = totalFileData.ToArray();

            // The read finished without cancel or failure.
            return true;
        }

        /// <summary>
        /// Fftp01 下載檔案
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="downloadFileData"></param>
        /// <param name="downloadFilePath"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        private bool DownloadFileContent(short slaveId, byte[] downloadFileData, string downloadFilePath, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            //檔案路徑
            byte[] downloadFilePathBinary = Encoding.ASCII.GetBytes(downloadFilePath);
            //! 檔案長度
            int fileLength = downloadFileData.Length;
            //下載file offset
            int remoteFileOffset = 0;
            //設備端的讀取size
            int deviceReadFileSize = 0;

            int MAX_RETRY_COUNT = 5;
            // The payload budget is 210 bytes minus the ASCII path length, so a 20-byte path
            // leaves 190 data bytes per chunk.
            int MAX_WRITE_FILE_SIZE = 210 - downloadFilePathBinary.Length;

            // Number of progress steps. For 400 bytes with 190-byte chunks, 400 / 190 + 1 = 3,
            // matching the chunks 190, 190 and 20.
            int totalProgress = fileLength / MAX_WRITE_FILE_SIZE + 1;

            // Each finished chunk adds this share.
            var unitProgress = 100.0 / (totalProgress * 1.0);
            // Accumulated as a double and truncated when reported.
            var currentProgress = 0.0;

            // Empty data skips the loop, and only the final 0x0004 write is sent.
            while (fileLength > 0)
            {
                // A full chunk while more than the budget remains, otherwise the remainder.
                if (fileLength > MAX_WRITE_FILE_SIZE)
                {
                    //此次設備端的寫入size number
                    deviceReadFileSize = MAX_WRITE_FILE_SIZE;
                    //剩餘的寫入長度
                    fileLength -= MAX_WRITE_FILE_SIZE;
                }
                else
                {
                    //此次設備端的寫入size number
                    deviceReadFileSize = fileLength;
                    //剩餘的寫入長度
                    fileLength = 0;
                }

                // Stays false unless an attempt below succeeds.
                bool isSuccess = false;

                // Up to 5 attempts per chunk, 100 ms apart.
                for (int i = 0; i < MAX_RETRY_COUNT; i++)
                {
                    if (isTaskCanceled.Value == true)
                    {
                        // On cancel, a data-less write of type 0x2000 is sent and its result is
                        // returned, so a cancelled download can report true.
                        return SingleFileWrite(slaveId, 0x2000, 0, 0, null, 0, null, out byte[] _);
                    }

                    // The first chunk (offset 0) uses type 0x0001 and later chunks 0x0002. A retry
                    // of the first chunk still sends 0x0001, because the offset has not moved.
                    ushort writeType = remoteFileOffset == 0 ? (ushort)0x0001 : (ushort)0x0002;

                    // Skip and Take slice this chunk's bytes out of the file data.
                    isSuccess = SingleFileWrite(slaveId, writeType, (uint)remoteFileOffset, (ushort)deviceReadFileSize, downloadFileData.Skip(remoteFileOffset).Take(deviceReadFileSize).ToArray(), (ushort)downloadFilePathBinary.Length, downloadFilePathBinary, out byte[] writeSingleFileResponse);

                    // After a success the first 4 reply bytes, read as a uint with BitConverter
                    // (little-endian on usual hosts), give a wait in seconds. Bytes 02 00 00 00,
                    // for example, pause 2000 ms before the next chunk.
                    if (isSuccess)
                    {
                        //! 處理device端等待時間
                        Thread.Sleep((int)BitConverter.ToUInt32(writeSingleFileResponse.Take(4).ToArray(), 0) * 1000);

                        //! 下一個offset位置
                        remoteFileOffset += deviceReadFileSize;
                        // The offset advances only here, after the chunk was acknowledged.
                        break;
                    }

                    // Pause before retrying the same chunk.
                    Thread.Sleep(100);
                }

                // After all attempts failed, a 0x2000 write is sent and its result ignored, then
                // false is returned.
                if (!isSuccess)
                {
                    SingleFileWrite(slaveId, 0x2000, 0, 0, null, 0, null, out byte[] _);
                    return false;
                }

                // Progress is updated once per finished chunk.
                currentProgress += unitProgress;

                // Caps the accumulated value at 100.
                if (currentProgress > 100)
                {
                    currentProgress = 100;
                }

                //! 進度
                progressNotify.Invoke((int)currentProgress);
            }

            // After the last chunk, a data-less 0x0004 write is sent, and its result becomes the
            // method's result.
            return SingleFileWrite(slaveId, 0x0004, 0, 0, null, 0, null, out byte[] _);
        }

        /// <summary>
        /// Fftp01 取得檔案集合
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="dirPath"></param>
        /// <param name="isTaskCanceled"></param>
        /// <param name="fileCollectionMap"></param>
        private bool GetFileCollectionByDir(short slaveId, string dirPath, ReferenceBool isTaskCanceled, out Dictionary<string, uint> fileCollectionMap)
        {
            // Starts empty, so an empty directory or a failure hands back an empty map.
            fileCollectionMap = new Dictionary<string, uint>();

            // The first request is sent as 0x0000. Every retry after a busy reply is sent as
            // 0x1000.
            ushort ftpRequest = 0x0000;
            // Compared with the class-level MAX_RETRY_COUNT, so up to MAX_RETRY_COUNT + 1 requests
            // are sent.
            int retryCount = 0;
            // The directory path is sent as ASCII bytes.
            byte[] dirPathBinary = Encoding.ASCII.GetBytes(dirPath);

            // Set only when the device reports FtpReport 0.
            ushort returnFileNameAmount = 0;

            //! 取得 檔案數量
            while (true)
            {
                // Checked before each request, so a cancel takes effect at the next attempt.
                if (isTaskCanceled.Value == true)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                // Returns the report code, the raw reply, the number of file names and the wait
                // time before a retry.
                if (!FileAmountRead(slaveId, ftpRequest, dirPathBinary, out (ushort FtpReport, byte[] Response, ushort ReturnFileNameAmount, uint RetryWaitingTime) fileAmountRead))
                {
                    // A transport failure ends the listing at once, without retrying.
                    return false;
                }

                // FtpReport 0 is the only outcome that gives a usable file count.
                if (fileAmountRead.FtpReport == 0)
                {
                    returnFileNameAmount = fileAmountRead.ReturnFileNameAmount;
                    break;
                }
                else if (retryCount >= MAX_RETRY_COUNT)
                {
                    //! 後重時 => timeout
                    return CommunicationFailedOrCancelled(Language.Timeout);
                }

                ///!  fftp01超過max_payload 會回復PFCP_BUSY_AND_PLS_RETRY，必須等待後重新下Request
                Thread.Sleep((int)fileAmountRead.RetryWaitingTime * 1000);
                // Later attempts use the retry request code.
                ftpRequest = 0x1000;
                // Counts busy replies toward the Timeout limit.
                retryCount++;
            }

            // An empty directory is a success with an empty map. The caller then fails on its name
            // lookup.
            if (returnFileNameAmount == 0)
            {
                return true;
            }

            // Index of the next file name to ask for.
            ushort fileAddress = 0;
            // Names still expected. Each batch lowers it until it reaches 0.
            int remainFileAmount = returnFileNameAmount;

            //! 取得檔案集合
            while (true)
            {
                // Checked before each batch request.
                if (isTaskCanceled.Value == true)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                // Asks for all remaining names starting at fileAddress. The device may return
                // fewer, and the next pass asks for the rest.
                if (!DoFileNameRead(slaveId, dirPath, fileAddress, (ushort)remainFileAmount, isTaskCanceled, out IEnumerable<(string FileName, uint BufferSize)> fileInfo))
                {
                    // DoFileNameRead has already recorded the error or cancel message.
                    return false;
                }

                // Counts the names actually returned in this batch.
                ushort readAmount = 0;

                foreach (var info in fileInfo)
                {
                    readAmount++;

                    // Dictionary.Add throws on a duplicate file name, and that exception is not
                    // caught here.
                    fileCollectionMap.Add(info.FileName, info.BufferSize);
                }

                // The next batch starts right after the names just received.
                fileAddress += readAmount;
                // Math.Min keeps the remaining count from going negative if more names came back
                // than were asked for.
                remainFileAmount -= Math.Min(remainFileAmount, readAmount);

                // The listing is complete once the device count has been read in full.
                if (remainFileAmount == 0)
                {
                    break;
                }

                // Pause between batch requests.
                Thread.Sleep(100);
            }

            // The map now holds every reported name with its size.
            return true;
        }

        /// <summary>
        /// Requests one batch of file names and sizes from a directory, retrying busy replies the
        /// same way as the file-count request. It returns true with the batch, or false with the
        /// error or cancel message recorded.
        /// </summary>
        private bool DoFileNameRead(short slaveId, string dirPath, ushort fileAddress, ushort fileAmount, ReferenceBool isTaskCanceled, out IEnumerable<(string FileName, uint BufferSize)> fileInfo)
        {
            // The directory path is sent as ASCII bytes.
            byte[] dirPathBinary = Encoding.ASCII.GetBytes(dirPath);

            // The first request uses 0x0000 and retries use 0x1000.
            ushort ftpRequest = 0x0000;

            // Compared with the class-level MAX_RETRY_COUNT.
            int retryCount = 0;

            // Starts as an empty list, so failure paths hand back an empty sequence instead of
            // null.
            fileInfo = new List<(string FileName, uint BufferSize)>();

            while (true)
            {
                // Checked before each attempt.
                if (isTaskCanceled.Value == true)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                // Returns the report code, the names with their sizes, and the wait before a
                // retry.
                if (!FileNameRead(slaveId, ftpRequest, dirPathBinary, fileAddress, fileAmount, out (ushort FtpReport, IEnumerable<(string FileName, uint BufferSize)> FileInfo, uint RetryWaitingTime) fileNameRead))
                {
                    // A transport failure is not retried.
                    return false;
                }

                // FtpReport 0 means the batch is valid.
                if (fileNameRead.FtpReport == 0)
                {
                    // The sequence is passed on as the device returned it.
                    fileInfo = fileNameRead.FileInfo;
                    break;
                }
                else if (retryCount >= MAX_RETRY_COUNT)
                {
                    //! 後重時 => timeout
                    return CommunicationFailedOrCancelled(Language.Timeout);
                }

                ///!  fftp01超過max_payload 會回復PFCP_BUSY_AND_PLS_RETRY，必須等待後重新下Request
                Thread.Sleep((int)fileNameRead.RetryWaitingTime * 1000);
                // Switches to the retry request code after a busy reply.
                ftpRequest = 0x1000;
                // Counts busy replies toward the Timeout limit.
                retryCount++;
            }

            return true;
        }

        /// <summary>
        /// Fftp01 是否存在檔案
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="filePath"></param>
        /// <param name="isTaskCanceled"></param>
        private bool DoFileCheckExist(short slaveId, string filePath, ReferenceBool isTaskCanceled)
        {
            // The first request uses 0x0000 and retries use 0x1000.
            ushort ftpRequest = 0x0000;

            // The file path is sent as ASCII bytes.
            byte[] filePathBinary = Encoding.ASCII.GetBytes(filePath);

            // Compared with the class-level MAX_RETRY_COUNT.
            int retryCount = 0;

            while (true)
            {
                // Checked before each attempt.
                if (isTaskCanceled.Value == true)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                // Returns the report code, the raw reply and the wait before a retry.
                if (!FileCheckExist(slaveId, ftpRequest, filePathBinary, out (ushort FtpReport, byte[] Response, uint RetryWaitingTime) fileCheckExist))
                {
                    // A transport failure is not retried.
                    return false;
                }

                // Only with FtpReport 0 is the first reply byte checked.
                if (fileCheckExist.FtpReport == 0)
                {
                    // A first reply byte of 0x01 means the path exists. Any other value fails with
                    // FilePathDoesNotExist naming the path.
                    if (fileCheckExist.Response[0] == 0x01)
                    {
                        break;
                    }
                    else
                    {
                        // The message names the path that was checked.
                        var message = string.Format(SolsaVel.Language.Message.FilePathDoesNotExist, filePath);
                        return CommunicationFailedOrCancelled(message);
                    }
                }
                else if (retryCount >= MAX_RETRY_COUNT)
                {
                    //! 後重時 => timeout
                    return CommunicationFailedOrCancelled(Language.Timeout);
                }

                ///!  fftp01超過max_payload 會回復PFCP_BUSY_AND_PLS_RETRY，必須等待後重新下Request
                Thread.Sleep((int)fileCheckExist.RetryWaitingTime * 1000);
                // Retries use the retry request code.
                ftpRequest = 0x1000;
                // Counts busy replies toward the Timeout limit.
                retryCount++;
            }

            // Reached only when the device confirmed that the path exists.
            return true;
        }

        /// <summary>
        /// Fftp01 刪除檔案
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="filePath"></param>
        /// <param name="isTaskCanceled"></param>
        private bool DoFileDeletion(short slaveId, string filePath, ReferenceBool isTaskCanceled)
        {
            // The first request uses 0x0000 and retries use 0x1000.
            ushort ftpRequest = 0x0000;

            // The path is sent as ASCII bytes.
            byte[] filePathBinary = Encoding.ASCII.GetBytes(filePath);

            // Compared with the class-level MAX_RETRY_COUNT.
            int retryCount = 0;

            while (true)
            {
                // Checked before each attempt.
                if (isTaskCanceled.Value == true)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                // Unlike the other file requests, the only result here is a wait time.
                if (!FileDeletion(slaveId, ftpRequest, filePathBinary, out uint retryWaitingTime))
                {
                    // A transport failure is not retried.
                    return false;
                }

                // A wait time of 0 is what counts as a finished deletion; any other value means
                // try again after that many seconds.
                if (retryWaitingTime == 0)
                {
                    break;
                }
                else if (retryCount >= MAX_RETRY_COUNT)
                {
                    //! 後重時 => timeout
                    return CommunicationFailedOrCancelled(Language.Timeout);
                }

                ///!  fftp01超過max_payload 會回復PFCP_BUSY_AND_PLS_RETRY，必須等待後重新下Request
                Thread.Sleep((int)retryWaitingTime * 1000);
                // Retries use the retry request code.
                ftpRequest = 0x1000;
                // Counts busy replies toward the Timeout limit.
                retryCount++;
            }

            // Reached only after the device accepted the deletion.
            return true;
        }
    }
}
