/*
 * Performs parameter operations on one servo drive through a PLC connection. Each public method is
 * a complete operation that reads or writes drive parameters, located by index and subindex
 * through the tuning manager's EdsDataLoader, at the node held in _MacID. Every method except
 * AskSystemInformation and BackgroundMonitoring first obtains an access code, passes it to each
 * write, and releases it at the end; reads take only the node. Read values are stored on the
 * loader's ParameterExtend objects as CommValue or BackupValue, so restoring and the band-width
 * text depend on earlier reads. Any failed step throws into a catch that shows a message box and
 * returns false.
 */
using SolsaVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ServoAutoGainTuning.ServoParameterA2.GainTuningMethod
{
    /// <summary>
    /// ASDA A2 的指令處理
    /// </summary>
    public class AsdaServoA2TuningMethod : AHProtocolCommend
    {
        #region Private Fields

        /// <summary>
        /// Node address given to the constructor and sent as the target of every read and write
        /// request in this class. It is never reassigned, so an instance always addresses the same
        /// drive. It is separate from slaveID, which only goes to the base class.
        /// </summary>
        private byte _MacID;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Hands the manager, the communication object and slaveID to the base class and keeps only
        /// macID here. The methods below reach the EdsDataLoader and the user's settings (JogSpeed,
        /// AccTo3000Time, DecTo0Time, SCurve, Position1, Position2, IntervalTime) through the
        /// inherited _A2TuningManager. Those values are therefore read when each method runs, not
        /// captured at construction.
        /// </summary>
        public AsdaServoA2TuningMethod(AsdaServoA2TuningManager a2TunningManager, SolsaVel.Common.Communication.Communication communication, byte macID, int slaveID) : base(a2TunningManager, communication, slaveID)
        {
            _MacID = macID;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// 取得系統資訊
        /// </summary>
        /// <returns></returns>
        public bool AskSystemInformation(PLCInformation _PLCInformation)
        {
            // Fills the caller's PLCInformation in place with up to two queries, and the second
            // runs only for IEC machines. It takes no access code, so its catch has nothing to
            // release. It always shows the detailed exception text under the Utils warning
            // caption, whatever the control-panel setting.
            try
            {
                // Each method sets its own DebugFileName right before StartRecord. EndRecord is
                // reached only when every step succeeded, because any throw jumps past it into the
                // catch.
                Utils.Debugger.DebugFileName = "AskSystemInformation";
                Utils.Debugger.StartRecord();
                // The 4229 reply fills _PLCInformation. As with every request call in this class,
                // a false result is turned into an exception carrying GetLastErrorMsg. The first
                // failing request therefore stops the sequence, and its message is the one the
                // user can see.
                if (false == AskPLCInformation4229(_PLCInformation))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //1031版本,只有IEC2才有,判斷PLC型號去讀
                if (_PLCInformation.IsIECMachine())
                {
                    // The IEC check reads fields filled by the 4229 request above, so this second
                    // query can only be decided after it. For other machines FirmwareVersion is
                    // left as it was.
                    string firmwareVersion;
                    if (false == AskIECPLCTypeFirmwareVersion422A(out firmwareVersion))
                    {
                        throw new Exception(GetLastErrorMsg());
                    }
                    // Assigned only after the 422A request succeeds. On failure the exception
                    // skips this line, so FirmwareVersion is not overwritten with an unset local.
                    _PLCInformation.FirmwareVersion = firmwareVersion;
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                // Returning false after the message box, instead of rethrowing, is the error
                // contract for every method here. Callers get only a boolean, and the user has
                // already been shown the message.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 取得Servo的資訊
        /// </summary>
        /// <returns></returns>
        public bool AskServoInformationFromPLC(PLCInformation _PLCInformation)
        {
            // Reads entries looked up by raw index (0x1000/0xFF, then 0x1018 subindexes 1 to 3)
            // and stores each reply as CommValue. Elsewhere parameters are resolved by name. Here
            // they are fetched by index and may be absent, so the list is built conditionally
            // before any request is sent.
            try
            {
                Utils.Debugger.DebugFileName = "AskServoInformationFromPLC";
                Utils.Debugger.StartRecord();

                //獲取處理程序權限
                int indexAccessCode;
                // The access code comes back through out and is needed only for the release below,
                // because the reads in this method are sent with _MacID alone. If this call itself
                // fails, the catch still calls ReleaseHeldAccessCode.
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //解RIA要先有先來先處理的邏輯，因此這邊逐個送出，下一個參數要在上一個參數回應之後才送出
                List<EdsParser.ParameterExtend> asyncParameterList = new List<EdsParser.ParameterExtend>();
                // The loader is the one held by the manager. Results are written onto the objects
                // it hands back rather than returned from this method.
                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                // Looked up by index and subindex instead of by parameter name. A null result is
                // skipped, so the list may end up with zero to four items, and with zero the loop
                // sends nothing.
                EdsParser.ParameterExtend parameter3011 = edsDataLoader.GetParameterByIndex(0x1000, 0xFF);
                if (parameter3011 != null)
                {
                    asyncParameterList.Add(parameter3011);
                }

                //0x1018 1
                EdsParser.ParameterExtend parameter2211 = edsDataLoader.GetParameterByIndex(0x1018, 0x01);
                // Same null guard as above: an entry the loader does not return drops out of the
                // read sequence instead of failing the whole method.
                if (parameter2211 != null)
                {
                    asyncParameterList.Add(parameter2211);
                }

                //0x1018 2
                EdsParser.ParameterExtend parameter2212 = edsDataLoader.GetParameterByIndex(0x1018, 0x02);
                if (parameter2212 != null)
                {
                    asyncParameterList.Add(parameter2212);
                }

                //0x1018 3
                EdsParser.ParameterExtend parameter2213 = edsDataLoader.GetParameterByIndex(0x1018, 0x03);
                if (parameter2213 != null)
                {
                    asyncParameterList.Add(parameter2213);
                }

                // Requests are sent in the order the entries were added: 0x1000/0xFF first, then
                // 0x1018 subindexes 1, 2 and 3, with any null ones left out.
                foreach (EdsParser.ParameterExtend item in asyncParameterList)
                {
                    byte[] receiveData;
                    // Requests a fixed length of 4 for every entry, not the entry's
                    // EdsType.ByteSize that the other read loops use, so each reply here is taken
                    // at that length.
                    if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, item.Index, item.SubIndex, 4, out receiveData))
                    {
                        throw new Exception(GetLastErrorMsg());
                    }

                    // Stored as raw hex with a 0x prefix, with no type-based formatting, unlike
                    // ReadServoParameters. For example, if ByteArrayToHexString yields "0000012C",
                    // CommValue becomes "0x0000012C".
                    item.CommValue = "0x" + receiveData.ByteArrayToHexString();
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    // Reached only if every read succeeded. A read failure skips this release and
                    // leaves the held code to ReleaseHeldAccessCode in the catch.
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                // Here the message depends on Utils.Debugger.DebugFlag, not on
                // IsEnableControlPanel as in most other methods. With the flag set, the raw error
                // text is shown; otherwise the fixed ConfigIsNotMatch text is shown. Both use the
                // Properties warning caption.
                if (Utils.Debugger.DebugFlag)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Properties.Resources.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ConfigIsNotMatch, Properties.Resources.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 讀取慣量比與增益參數
        /// </summary>
        /// <returns></returns>
        public bool ReadServoParameters()
        {
            // Reads the parameter group listed below and stores each value as a display-formatted
            // CommValue, then derives the manager's ReadBandWidthStr from P2_04. Any failure,
            // including one in the band-width computation, ends in the catch with the access code
            // still held.
            try
            {
                Utils.Debugger.DebugFileName = "ReadServoParameters";
                Utils.Debugger.StartRecord();

                //獲取處理程序權限
                int indexAccessCode;
                // Acquired before the reads although only the release uses it. If a later step
                // fails, the normal release at the end is skipped, so the catch calls
                // ReleaseHeldAccessCode.
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // The loader resolves these names to index, subindex and type in the next step.
                // P2_04 has to stay in this list, because the band-width computation after the
                // loop reads its freshly set CommValue.
                List<string> pCodeList = new List<string>()
                {
                    SolsaVelServoParameterNameDefine.P1_37,
                    SolsaVelServoParameterNameDefine.P2_00,
                    SolsaVelServoParameterNameDefine.P2_02,
                    SolsaVelServoParameterNameDefine.P2_04,
                    SolsaVelServoParameterNameDefine.P2_06,
                    SolsaVelServoParameterNameDefine.P2_23,
                    SolsaVelServoParameterNameDefine.P2_24,
                    SolsaVelServoParameterNameDefine.P2_25,
                    SolsaVelServoParameterNameDefine.P2_26,
                    SolsaVelServoParameterNameDefine.P2_43,
                    SolsaVelServoParameterNameDefine.P2_44,
                    SolsaVelServoParameterNameDefine.P2_45,
                    SolsaVelServoParameterNameDefine.P2_46,
                    SolsaVelServoParameterNameDefine.P2_47,
                    SolsaVelServoParameterNameDefine.P2_48,
                    SolsaVelServoParameterNameDefine.P2_49
                };

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                // GetParameterList turns the names into the loader's ParameterExtend objects. The
                // loop requests exactly the entries in the returned list, in that list's order.
                List<EdsParser.ParameterExtend> paramList = edsDataLoader.GetParameterList(pCodeList);

                foreach (EdsParser.ParameterExtend item in paramList)
                {
                    byte[] receiveData;
                    // The request length comes from each entry's EdsType.ByteSize, so entries of
                    // different widths are each requested at their own size from the same loop.
                    if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, item.Index, item.SubIndex, item.EdsType.ByteSize, out receiveData))
                    {
                        throw new Exception(GetLastErrorMsg());
                    }
                    //讀到的9800字串，顯示的時候才轉換格式
                    string receiveDataHexString = receiveData.ByteArrayToHexString();
                    // Converts the raw hex into a display string using MappinType and ShowFormat.
                    // CommValue here therefore holds formatted text, not the "0x"-prefixed hex
                    // stored by the other read methods. The band-width step after the loop takes
                    // P2_04's CommValue by name and relies on the loader handing back the object
                    // updated here.
                    item.CommValue = ServoTuningUtils.HexToSpecifyTypeString(receiveDataHexString, item.EdsType.MappinType, item.ShowFormat);
                }

                //要顯示P2-04的的部分要做轉換
                _A2TuningManager.ReadBandWidthStr = _A2TuningManager.ComputeBandWidthByP2_04(edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_04).CommValue);

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    // The release comes after the band-width computation, so an exception thrown
                    // while computing it also reaches the catch with the code still held.
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                // With IsEnableControlPanel set, the exact error text is shown; otherwise every
                // failure collapses to the generic ReceiveDataFailed message. Most methods below
                // make the same choice.
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 備份Servo參數
        /// </summary>
        public bool BackupServoParameters()
        {
            // Reads the parameters listed below, including many that SettingPRMode, StartPRJog and
            // the jog methods later overwrite, and keeps each reply in BackupValue.
            // RestoreBackupParameters writes from BackupValue. This method has to succeed before
            // those changes if the drive is to be put back afterwards.
            try
            {
                Utils.Debugger.DebugFileName = "BackupServoParameters";
                Utils.Debugger.StartRecord();

                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //要備份的參數
                List<string> pCodeList = new List<string>()
                {
                    SolsaVelServoParameterNameDefine.P1_01,
                    SolsaVelServoParameterNameDefine.P4_05,
                    SolsaVelServoParameterNameDefine.P1_34,
                    SolsaVelServoParameterNameDefine.P1_35,
                    SolsaVelServoParameterNameDefine.P5_40,
                    SolsaVelServoParameterNameDefine.P5_41,
                    SolsaVelServoParameterNameDefine.P5_42,
                    SolsaVelServoParameterNameDefine.P5_43,
                    SolsaVelServoParameterNameDefine.P3_06,
                    SolsaVelServoParameterNameDefine.P2_10,
                    SolsaVelServoParameterNameDefine.P2_11,
                    SolsaVelServoParameterNameDefine.P2_12,
                    SolsaVelServoParameterNameDefine.P2_13,
                    SolsaVelServoParameterNameDefine.P2_14,
                    SolsaVelServoParameterNameDefine.P2_15,
                    SolsaVelServoParameterNameDefine.P2_16,
                    SolsaVelServoParameterNameDefine.P2_17,
                    SolsaVelServoParameterNameDefine.P2_36,
                    SolsaVelServoParameterNameDefine.P2_37,
                    SolsaVelServoParameterNameDefine.P2_38,
                    SolsaVelServoParameterNameDefine.P2_39,
                    SolsaVelServoParameterNameDefine.P2_40,
                    SolsaVelServoParameterNameDefine.P2_41,
                    SolsaVelServoParameterNameDefine.P6_02,
                    SolsaVelServoParameterNameDefine.P6_03,
                    SolsaVelServoParameterNameDefine.P6_04,
                    SolsaVelServoParameterNameDefine.P6_05,
                    SolsaVelServoParameterNameDefine.P6_06,
                    SolsaVelServoParameterNameDefine.P6_07,
                    SolsaVelServoParameterNameDefine.P5_20,
                    SolsaVelServoParameterNameDefine.P5_21,
                    SolsaVelServoParameterNameDefine.P1_36,
                    SolsaVelServoParameterNameDefine.P5_60,
                    SolsaVelServoParameterNameDefine.P5_61,
                    SolsaVelServoParameterNameDefine.P0_18,
                    SolsaVelServoParameterNameDefine.P0_19,
                    SolsaVelServoParameterNameDefine.P0_20,
                    SolsaVelServoParameterNameDefine.P3_03,
                    SolsaVelServoParameterNameDefine.P3_04
                };

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                List<EdsParser.ParameterExtend> paramList = edsDataLoader.GetParameterList(pCodeList);

                foreach (EdsParser.ParameterExtend item in paramList)
                {
                    byte[] receiveData;
                    // Each entry is read at its own EdsType.ByteSize and kept as raw "0x" hex
                    // rather than formatted text, because RestoreBackupParameters passes
                    // BackupValue directly to GetObjectByHexString.
                    if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, item.Index, item.SubIndex, item.EdsType.ByteSize, out receiveData))
                    {
                        throw new Exception(GetLastErrorMsg());
                    }
                    // BackupValue is separate from CommValue, so later reads that refresh
                    // CommValue leave the saved copy alone. Running this method again replaces the
                    // backup with the drive's current values.
                    item.BackupValue = "0x" + receiveData.ByteArrayToHexString();
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                // Same reporting rule as ReadServoParameters: the detailed text is shown only with
                // the control panel enabled, otherwise ReceiveDataFailed is shown.
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 設定Servo的PR模式
        /// </summary>
        /// <returns></returns>
        public bool SettingPRMode()
        {
            // Prepares the drive for PR mode in a fixed order. It refuses full closed loop, writes
            // P2_30, P1_01, P2_08 and P5_01, then writes servoOnCMD chosen from P0_00, and
            // rewrites P3_06 from the DI group. After that it sets the P6 entries, ramps, jog
            // speeds and display parameters, and ends with P2_30 = -5. Each step is a separate
            // write, so a failure midway leaves the earlier writes in effect on the drive.
            try
            {
                Utils.Debugger.DebugFileName = "SettingPRMode";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;
                string hexString = string.Empty;

                //不可是全閉環if P1-74=1 則報錯
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P1_74);
                byte[] receiveData;
                // P1_74 is read first so the method can refuse before changing anything on the
                // drive. Only the hex text of the reply is examined, not a typed value.
                if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, paramExtend.Index, paramExtend.SubIndex, paramExtend.EdsType.ByteSize, out receiveData))
                {
                    throw new Exception(GetLastErrorMsg());
                }
                hexString = receiveData.ByteArrayToHexString();
                // Only the last hex character is compared, so any reply whose text ends in "1"
                // throws. For example, text "0001" throws and so does "0011", while "0000" or
                // "0002" passes. The UsingFullClosedLoop text reaches the user only when
                // IsEnableControlPanel is set.
                if (hexString.Substring(hexString.Length - 1) == "1")
                {
                    throw new Exception(Properties.Resources.UsingFullClosedLoop);
                }

                //設置 P2-30 參數為 5 (ESP-2_20160511_A3-8 說到P2-30-->5 寫入)
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                // P2_30 = 5 is written before the other changes, and P2_30 = -5 is the last write
                // of the method. StartPRJog and DownloadAccDecScurveJogSpeedToPLC use the same
                // bracket, so writes added here keep that order.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置 P1-01 參數為1
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P1_01);
                // The literal is converted to bytes using the parameter's own MappinType, so it is
                // sized to match the parameter rather than a fixed width.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x1);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置 P2-08 參數為 501
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_08);
                // RestoreBackupParameters writes this same 0x1F5 back to P2_08. P2_08 is not in
                // the backup list, so the restore uses this constant instead of a saved value.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x1F5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置 P5-01 參數為 0
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_01);
                // P5_01 is written 0 here and, a few steps later, gets servoOnCMD.
                // RestoreBackupParameters uses the same two-step pattern with 0 followed by 0xC.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置 ServoON。

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P0_00);
                // P0_00 is read while the access code is already held. Its value decides which
                // command goes to P5_01 next.
                byte[] receiveData1;
                if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, paramExtend.Index, paramExtend.SubIndex, paramExtend.EdsType.ByteSize, out receiveData1))
                {
                    throw new Exception(GetLastErrorMsg());
                }
                //讀備份P0-00(客戶端讀出來的數據也是帶0X的)
                hexString = receiveData1.ByteArrayToHexString();
                // The reply is kept as "0x" text on the P0_00 object and then parsed back from
                // that text. As a result, this method also refreshes P0_00's CommValue.
                paramExtend.CommValue = "0x" + hexString;
                ushort p0_00Value = paramExtend.CommValue.ConvertHexStringToUInt16();
                UInt16 servoOnCMD = 0x0C;
                // Threshold on the parsed P0_00 value: 1037 or less selects 0x01, and 1038 or more
                // keeps 0x0C. For example, a value of 1024 sends 0x01 and a value of 1038 sends
                // 0x0C.
                if (p0_00Value < 1038)
                {
                    servoOnCMD = 0x01;
                }
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_01);
                // servoOnCMD is a UInt16 but is converted using P5_01's MappinType, the same type
                // used for the earlier 0 write to this parameter.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, servoOnCMD);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // Waits synchronously for 100 ms and blocks the calling thread. The P3_06 read is
                // therefore sent only after that pause following the P5_01 write.
                Task.Delay(100).Wait();
                //讀取P3-06取得EMGS是常閉或常開，再計算8000~8007變成何值
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_06);
                byte[] receiveData2;
                if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, paramExtend.Index, paramExtend.SubIndex,
                    paramExtend.EdsType.ByteSize, out receiveData2))
                {
                    throw new Exception(GetLastErrorMsg());
                }
                hexString = receiveData2.ByteArrayToHexString();

                // P3_06's CommValue is set here, before the DI reads, and is fetched again by name
                // after them. The value converted below is this reply, as long as the loader
                // returns the same object.
                paramExtend.CommValue = "0x" + hexString;

                // These entries are passed to GetDefaultP306 together with P3_06. All of them are
                // read first so that their CommValue holds the drive's current values when that
                // call is made.
                List<string> DIParameterNames = new List<string>()
                {
                    SolsaVelServoParameterNameDefine.P2_10,
                    SolsaVelServoParameterNameDefine.P2_11,
                    SolsaVelServoParameterNameDefine.P2_12,
                    SolsaVelServoParameterNameDefine.P2_13,
                    SolsaVelServoParameterNameDefine.P2_14,
                    SolsaVelServoParameterNameDefine.P2_15,
                    SolsaVelServoParameterNameDefine.P2_16,
                    SolsaVelServoParameterNameDefine.P2_17,
                    SolsaVelServoParameterNameDefine.P2_36,
                    SolsaVelServoParameterNameDefine.P2_37,
                    SolsaVelServoParameterNameDefine.P2_38,
                    SolsaVelServoParameterNameDefine.P2_39,
                    SolsaVelServoParameterNameDefine.P2_40,
                    SolsaVelServoParameterNameDefine.P2_41,
                };

                List<EdsParser.ParameterExtend> DIParamList = edsDataLoader.GetParameterList(DIParameterNames);

                foreach (EdsParser.ParameterExtend item in DIParamList)
                {
                    byte[] receiveData_RelocateDI;
                    // Each DI entry is read at its own size and stored as raw "0x" hex.
                    // GetDefaultP306 then receives the list itself, so the values it sees are the
                    // ones just read.
                    if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, item.Index, item.SubIndex, item.EdsType.ByteSize, out receiveData_RelocateDI))
                    {
                        throw new Exception(GetLastErrorMsg());
                    }
                    hexString = receiveData_RelocateDI.ByteArrayToHexString();
                    item.CommValue = "0x" + hexString;
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_06);
                // Parses P3_06's stored "0x" text back into a number, which GetDefaultP306 adjusts
                // using DIParamList. The adjusted result, not the value read, is what gets written
                // back.
                ushort emgsIOSetting = paramExtend.CommValue.ConvertHexStringToUInt16();
                emgsIOSetting = ServoTuningUtils.GetDefaultP306(emgsIOSetting, DIParamList);

                // Written using P3_06's MappinType. This is the one write in the method whose
                // value depends on two earlier reads, P3_06 and the DI group.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, emgsIOSetting);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //清除警報
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P0_01);
                // Writing 0 to P0_01 is the same single write that ResetAlarm performs. In this
                // sequence it comes after the P3_06 rewrite.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P6_02);
                // P6_02 and P6_04 get the same literal 0x100203, and P6_06 and P6_07 follow with 7
                // and 1. Among the P6 entries StartPRJog writes only P6_03 and P6_05, and
                // RestoreBackupParameters puts all six back from BackupValue.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x100203);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P6_04);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x100203);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P6_06);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x7);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P6_07);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x01);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置加減速時間
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_20);
                // Ramp times are converted explicitly as UInt16 rather than by the parameter's
                // MappinType. AccTo3000Time, DecTo0Time and SCurve are therefore sent as UInt16
                // whatever type the loader lists for P5_20, P5_21 and P1_36.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(typeof(UInt16), _A2TuningManager.AccTo3000Time);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_21);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(typeof(UInt16), _A2TuningManager.DecTo0Time);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P1_36);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(typeof(UInt16), _A2TuningManager.SCurve);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置 Jog速度
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_60);
                // JogSpeed is scaled by 10 for P5_60, so a JogSpeed of 30 is written as 300. The
                // jog methods write JogSpeed to P4_05 without scaling, so 30 would be written
                // there as 30.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.JogSpeed * 10);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置 Jog速度
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_61);
                // P5_61 gets the same scaled value as P5_60, so both hold JogSpeed × 10 after this
                // method.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.JogSpeed * 10);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置P0-18為0 避免DO顯示非0
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P0_18);
                // P0_18, P0_19 and P0_20 are set to 0, 15 and 41 in turn. BackupServoParameters
                // saved all three, and RestoreBackupParameters writes them back from BackupValue.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x00);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置P0-19為15 顯示馬達轉速和電流
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P0_19);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 15);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置P0-20為41
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P0_20);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 41);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_03);
                // P3_03 is set to 1 here. RestoreBackupParameters later writes 0 to it and then
                // puts the backed-up value back.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 1);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置P2-30為-5
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                // Last parameter write of the sequence, closing the bracket opened by P2_30 = 5 at
                // the start. It comes after every other change, and only the release follows it.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, -5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    // Every write above used this code. Releasing it here, after the last write,
                    // is the normal path, while any earlier failure relies on
                    // ReleaseHeldAccessCode in the catch.
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 背景監控
        /// </summary>
        /// <returns></returns>
        public bool BackgroundMonitoring()
        {
            // Reads P0_01, P0_10, P0_11 and P0_46 into CommValue. It first queries the PLC's
            // system information and refuses to continue while the PLC is running. It takes no
            // access code because it only reads, so its catch does not call ReleaseHeldAccessCode.
            try
            {
                // A new PLCInformation is created on every call, so nothing from a previous call
                // carries over into the running check.
                PLCInformation _PLCInformation = new PLCInformation();
                // The boolean result is not checked. If the query fails, it shows its own message
                // box, and the running check below goes by whatever fields were filled.
                AskSystemInformation(_PLCInformation);

                //運轉時禁止操作
                if (_PLCInformation.IsPLCRunning())
                {
                    // Thrown before StartRecord, so in this case no BackgroundMonitoring record is
                    // started. The CanNotPerformInRunMode text is shown only when
                    // IsEnableControlPanel is set; otherwise the generic ReceiveDataFailed text
                    // appears.
                    throw new Exception(Properties.Resources.CanNotPerformInRunMode);
                }

                // Recording starts only after the running check, under this method's own name. It
                // is separate from the AskSystemInformation record that the call above started and
                // ended.
                Utils.Debugger.DebugFileName = "BackgroundMonitoring";
                Utils.Debugger.StartRecord();

                List<string> pCodeList = new List<string>()
                {
                    SolsaVelServoParameterNameDefine.P0_01,
                    SolsaVelServoParameterNameDefine.P0_10,
                    SolsaVelServoParameterNameDefine.P0_11,
                    SolsaVelServoParameterNameDefine.P0_46
                };

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                List<EdsParser.ParameterExtend> paramList = edsDataLoader.GetParameterList(pCodeList);

                foreach (EdsParser.ParameterExtend item in paramList)
                {
                    byte[] receiveData;
                    // Reads are sent with _MacID only and no access code. Values are stored as raw
                    // "0x" hex, so hex text "0002" would become "0x0002".
                    if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, item.Index, item.SubIndex, item.EdsType.ByteSize, out receiveData))
                    {
                        throw new Exception(GetLastErrorMsg());
                    }
                    string receiveDataHexString = receiveData.ByteArrayToHexString();
                    item.CommValue = "0x" + receiveDataHexString;
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 將伺服關閉
        /// </summary>
        /// <returns></returns>
        public bool TurnServoOff()
        {
            // Writes P2_30 twice under one access code, 0 first and then -1. SetServoOff, by
            // contrast, writes only the 0.
            try
            {
                Utils.Debugger.DebugFileName = "TurnServoOff";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                // 設置ServoOFF
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置P2-30為-1
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                // Second write to the same parameter right after the first, with no pause between
                // them. A failure here leaves the 0 write already applied.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, -1);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }


                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 將伺服開啟
        /// </summary>
        /// <returns></returns>
        public bool SetServoOn()
        {
            // Writes 1 to P2_30 as a single step under its own access code. It pairs with
            // SetServoOff, which writes 0 to the same parameter.
            try
            {
                Utils.Debugger.DebugFileName = "SetServoOn";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                //開啟 Servoon
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                // Converted using P2_30's MappinType, the same conversion the other P2_30 writes
                // use for 0, 5, -1 and -5.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 1);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 將伺服關閉
        /// </summary>
        /// <returns></returns>
        public bool SetServoOff()
        {
            // Writes 0 to P2_30 and nothing else. Unlike TurnServoOff, it does not follow with -1.
            try
            {
                Utils.Debugger.DebugFileName = "SetServoOff";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                //關閉 Servoon
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 清除伺服警報
        /// </summary>
        /// <returns></returns>
        public bool ResetAlarm()
        {
            // Writes 0 to P0_01 under its own access code. SettingPRMode performs the same write
            // as one step of its longer sequence.
            try
            {
                Utils.Debugger.DebugFileName = "ResetAlarm";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                //清故障
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P0_01);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 左轉點動
        /// </summary>
        /// <returns></returns>
        public bool JogLeftTurn()
        {
            // Starts a jog with three writes: P3_04 = 1, then JogSpeed into P4_05, then 4998 into
            // P4_05. JogRightTurn is identical except that its final value is 4999. JogStop undoes
            // this by writing 0 to P4_05 and then 0 to P3_04.
            try
            {
                Utils.Debugger.DebugFileName = "JogLeftTurn";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                // 設置Servo正轉
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_04);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 1);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置jog速度
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P4_05);
                // JogSpeed goes into P4_05 unscaled, and the next write replaces P4_05 with 4998,
                // so both writes reach the same parameter one after the other.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.JogSpeed);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //執行速度命令jog。
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P4_05);
                // After this method, P4_05 holds 4998. The order of the two P4_05 writes matters,
                // because swapping them would leave JogSpeed as the last value written.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 4998);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 停止點動
        /// </summary>
        /// <returns></returns>
        public bool JogStop()
        {
            // Stops in the reverse order of the start: P4_05 = 0 first, then P3_04 = 0. It serves
            // both JogLeftTurn and JogRightTurn; StopPRJog is the separate stop for StartPRJog.
            try
            {
                Utils.Debugger.DebugFileName = "JogStop";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                //執行速度命令jog。
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P4_05);
                // P4_05 is cleared before P3_04, the reverse of the order in which the jog methods
                // set them.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置Servo停止
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_04);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 右轉點動
        /// </summary>
        /// <returns></returns>
        public bool JogRightTurn()
        {
            // Same three-write sequence as JogLeftTurn, but it ends with 4999 in P4_05 instead of
            // 4998. That final value is the only difference between the two methods.
            try
            {
                Utils.Debugger.DebugFileName = "JogRightTurn";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                // 設置Servo正轉
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_04);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 1);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置jog速度
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P4_05);
                // As in JogLeftTurn, JogSpeed is written unscaled and then replaced in P4_05 by
                // the next write.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.JogSpeed);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //執行速度命令jog。
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P4_05);
                // 4999 here versus 4998 in JogLeftTurn. JogStop clears P4_05 to 0 for either, so
                // the stop path does not depend on which literal was used.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 4999);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)

                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 開始絕對位置點動
        /// </summary>
        /// <returns></returns>
        public bool StartPRJog()
        {
            // Sets up and triggers the PR sequence: P2_30 = 5, P3_04 = 0, Position1 to P6_03,
            // Position2 to P6_05 and IntervalTime to P5_41. After a 100 ms pause it writes P5_07 =
            // 1, then P2_30 = -5, and waits 200 ms before releasing. The other P6 entries are not
            // written here, so they keep whatever SettingPRMode or an earlier setting left.
            try
            {
                Utils.Debugger.DebugFileName = "StartPRJog";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                // 設置ServoON
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置Servo停止
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_04);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置絕對位置
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P6_03);
                // Position1 and Position2 are taken from the manager when this method runs and
                // converted with each parameter's MappinType. A change the user makes between
                // calls is therefore sent on the next StartPRJog.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.Position1);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P6_05);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.Position2);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置延遲時間
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_41);
                // IntervalTime goes to P5_41, one of the parameters that BackupServoParameters
                // saves and RestoreBackupParameters writes back.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.IntervalTime);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // Blocks the calling thread for 100 ms, so the P5_07 write is sent only after that
                // pause following the last setup write.
                System.Threading.Thread.Sleep(100);

                // 開始PR。
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_07);
                // Writing 1 to P5_07 is the trigger step. StopPRJog writes 1000 to the same
                // parameter.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 1);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置ServoOFF
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                // -5 is written right after the trigger, closing the bracket opened by the 5 write
                // at the top of this method.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, -5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // A further 200 ms blocking pause after the last write, so the access code is
                // released only after it. The method therefore takes at least 300 ms plus the
                // request times.
                System.Threading.Thread.Sleep(200);

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 停止點動
        /// </summary>
        /// <returns></returns>
        public bool StopPRJog()
        {
            // Writes 1000 to P5_07 and then 0 to P3_04. It does not touch P2_30, so it has no 5/-5
            // bracket of its own.
            try
            {
                Utils.Debugger.DebugFileName = "StopPRJog";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                //停止PR。
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_07);
                // 1000 goes to the same P5_07 that StartPRJog writes 1 to. It is written before
                // the P3_04 write.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 1000);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置Servo停止
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_04);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 復原Servo參數
        /// </summary>
        /// <returns></returns>
        public bool RestoreBackupParameters()
        {
            // Writes the drive back using a mix of fixed literals and saved BackupValue entries.
            // The order is P2_30 = -5, P1_01 from backup, P2_08 = 0x1F5, P5_01 = 0 then 0xC, a 100
            // ms pause, the listed group from backup, P3_03 = 0, P3_04 = 0, and finally P3_03 from
            // backup. It depends on BackupServoParameters having filled BackupValue on the same
            // loader's objects.
            try
            {
                Utils.Debugger.DebugFileName = "RestoreBackupParameters";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                //還原第一個參數P2-30(-5)
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                // Begins with -5 on P2_30. Unlike the other bracketed methods, there is no leading
                // write of 5 here.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, -5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //還原第2個參數P1-01
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P1_01);
                // BackupValue is the "0x" hex text from BackupServoParameters. It is parsed into
                // an object of the parameter's MappinType and turned into bytes with the same
                // type, so the value is written back in the type it was read with.
                object objVal = Utils.TypeConverter.GetObjectByHexString(paramExtend.EdsType.MappinType, paramExtend.BackupValue);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, objVal);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //還原第3個參數P2-08 PR模式
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_08);
                // P2_08 is not in the backup list, so it gets the same 0x1F5 literal that
                // SettingPRMode writes rather than a saved value.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x1F5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //還原第4個參數P5-01
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_01);
                // P5_01 is not restored from backup either. It receives 0, and the next write to
                // the same parameter sends 0xC, following the same two-step pattern as
                // SettingPRMode.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0x0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }
                //振盪抑制
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0xC);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // Blocks for 100 ms after the second P5_01 write before the bulk restore starts.
                // This mirrors the 100 ms wait SettingPRMode takes after its P5_01 write.
                System.Threading.Thread.Sleep(100);

                //還原第5個參數
                List<string> pCodeList = new List<string>()
                {
                    SolsaVelServoParameterNameDefine.P3_06,
                    SolsaVelServoParameterNameDefine.P6_02,
                    SolsaVelServoParameterNameDefine.P6_03,
                    SolsaVelServoParameterNameDefine.P6_04,
                    SolsaVelServoParameterNameDefine.P6_05,
                    SolsaVelServoParameterNameDefine.P6_06,
                    SolsaVelServoParameterNameDefine.P6_07,
                    SolsaVelServoParameterNameDefine.P5_20,
                    SolsaVelServoParameterNameDefine.P5_21,
                    SolsaVelServoParameterNameDefine.P1_36,
                    SolsaVelServoParameterNameDefine.P5_60,
                    SolsaVelServoParameterNameDefine.P5_61,
                    SolsaVelServoParameterNameDefine.P0_18,
                    SolsaVelServoParameterNameDefine.P0_19,
                    SolsaVelServoParameterNameDefine.P0_20,
                    SolsaVelServoParameterNameDefine.P4_05,
                    SolsaVelServoParameterNameDefine.P1_34,
                    SolsaVelServoParameterNameDefine.P1_35,
                    SolsaVelServoParameterNameDefine.P5_40,
                    SolsaVelServoParameterNameDefine.P5_41,
                    SolsaVelServoParameterNameDefine.P5_42,
                    SolsaVelServoParameterNameDefine.P5_43,
                };

                // Every name in this list is also in BackupServoParameters' list, so each entry
                // has a BackupValue from that read if it succeeded.
                List<EdsParser.ParameterExtend> paramList = edsDataLoader.GetParameterList(pCodeList);

                foreach (EdsParser.ParameterExtend item in paramList)
                {
                    // objVal is reused from the P1_01 step and replaced on each iteration. Each
                    // entry's saved hex is parsed by its MappinType before being converted back to
                    // bytes.
                    objVal = Utils.TypeConverter.GetObjectByHexString(item.EdsType.MappinType, item.BackupValue);

                    sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(item.EdsType.MappinType, objVal);
                    if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, item.Index, item.SubIndex, sendData))
                    {
                        throw new Exception(GetLastErrorMsg());
                    }
                }

                // 設置P3-03為0
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_03);
                // P3_03 and P3_04 are first set to 0, in that order, and only then does P3_03 get
                // its saved value. P3_04 ends at 0.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 設置P3-04為 0
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_04);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 0);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // 還原P3-03
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P3_03);
                // Last write of the method, after both zero writes, so P3_03 finishes with its
                // BackupValue.
                objVal = Utils.TypeConverter.GetObjectByHexString(paramExtend.EdsType.MappinType, paramExtend.BackupValue);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, objVal);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    // Unlike the other methods, an exception with a null or empty message shows no
                    // box at all when IsEnableControlPanel is set. The method still returns false.
                    if (string.IsNullOrEmpty(ex.Message) == false)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 將勾選的參數下載到伺服
        /// </summary>
        /// <param name="parameterNames"></param>
        /// <returns></returns>
        public bool DownloadParametersToPLC(List<string> parameterNames)
        {
            // Writes the user's values for the named parameters, one at a time in the order of the
            // loader's list. Each UserSettingValue string is turned into hex by
            // SpecifyTypeStringToHex, parsed into the MappinType, converted to bytes and written.
            // An empty name list still takes and releases an access code and writes nothing.
            try
            {
                Utils.Debugger.DebugFileName = "DownloadParametersToPLC";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                // The caller's names decide what is written. The loader resolves them to
                // ParameterExtend objects whose UserSettingValue, MappinType and ShowFormat
                // control the conversion below.
                List<EdsParser.ParameterExtend> paramList = edsDataLoader.GetParameterList(parameterNames);

                //設定值＝從硬碟中取出的設定值，經過16進位制轉換的字串
                byte[] sendData = null;
                // Writes stop at the first failure. Parameters earlier in the list are then
                // already on the drive and later ones are not, and the catch reports the error
                // without undoing the earlier writes.
                foreach (EdsParser.ParameterExtend item in paramList)
                {
                    //將顯示字串轉換成16進位制字串
                    string hexString = ServoTuningUtils.SpecifyTypeStringToHex(item.UserSettingValue, item.EdsType.MappinType, item.ShowFormat);
                    //將16進位制字串,轉換成指定型態的物件
                    object objVal = Utils.TypeConverter.GetObjectByHexString(item.EdsType.MappinType, hexString);
                    //將數值轉成16進位制的陣列。
                    sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(item.EdsType.MappinType, objVal);
                    // UserSettingValue was converted using ShowFormat, the same format
                    // ReadServoParameters uses to build CommValue. The user's value is therefore
                    // read in the form that method displays.
                    if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, item.Index, item.SubIndex, sendData))
                    {
                        throw new Exception(GetLastErrorMsg());
                    }
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)

                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 下載加減速時間、scurve、jog速度到PLC
        /// </summary>
        /// <returns></returns>
        public bool DownloadAccDecScurveJogSpeedToPLC()
        {
            // Writes the manager's ramp, S-curve and jog-speed settings inside a P2_30 5/-5
            // bracket. AccTo3000Time goes to P5_20 and P1_34, DecTo0Time to P5_21 and P1_35,
            // SCurve to P1_36, and JogSpeed × 10 to P5_60 and P5_61.
            try
            {
                Utils.Debugger.DebugFileName = "DownloadAccDecScurveJogSpeedToPLC";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                byte[] sendData = null;

                // 設置P2-30為5
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, 5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置加減速時間
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_20);
                // Ramp values are sent as UInt16 by explicit type, as in SettingPRMode. The jog
                // speeds below use each parameter's MappinType instead.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(typeof(UInt16), _A2TuningManager.AccTo3000Time);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_21);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(typeof(UInt16), _A2TuningManager.DecTo0Time);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                // P1_34 and P1_35 receive the same acceleration and deceleration times as P5_20
                // and P5_21. SettingPRMode writes only the P5 pair.
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P1_34);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(typeof(UInt16), _A2TuningManager.AccTo3000Time);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P1_35);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(typeof(UInt16), _A2TuningManager.DecTo0Time);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P1_36);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(typeof(UInt16), _A2TuningManager.SCurve);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置 Jog速度
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_60);
                // Scaling matches SettingPRMode: a JogSpeed of 25 is written as 250 to both P5_60
                // and P5_61.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.JogSpeed * 10);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //設置 Jog速度
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_61);
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, _A2TuningManager.JogSpeed * 10);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //最後把P2-30設為-5
                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P2_30);
                // Closing -5 on P2_30, written after all the setting writes and just before the
                // release.
                sendData = Utils.TypeConverter.GetObjectToByteArrayBigEndien(paramExtend.EdsType.MappinType, -5);
                if (false == SendPLCParameterWriteMotionSDOAH4222(indexAccessCode, _MacID, paramExtend.Index, paramExtend.SubIndex, sendData))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 取得Servo修訂版本
        /// </summary>
        /// <returns></returns>
        public bool GetServoVersionNumber()
        {
            // Reads P0_00 and P5_00 into CommValue as "0x" hex while holding an access code,
            // although only the release uses that code. SettingPRMode also reads P0_00 and
            // compares it with 1038 to choose the P5_01 command.
            try
            {
                Utils.Debugger.DebugFileName = "GetServoVersionNumber";
                Utils.Debugger.StartRecord();
                //獲取處理程序權限
                int indexAccessCode;
                if (false == SendGetAccessCodeAH4228(out indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }

                EdsParser.EdsDataLoader edsDataLoader = _A2TuningManager.EdsDataLoader;
                EdsParser.ParameterExtend paramExtend = null;
                string hexString = string.Empty;

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P0_00);
                byte[] receiveData;
                if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, paramExtend.Index, paramExtend.SubIndex, paramExtend.EdsType.ByteSize, out receiveData))
                {
                    throw new Exception(GetLastErrorMsg());
                }
                hexString = receiveData.ByteArrayToHexString();
                // P0_00's CommValue gets the same "0x" text format that SettingPRMode stores
                // before parsing it with ConvertHexStringToUInt16.
                paramExtend.CommValue = "0x" + hexString;

                paramExtend = edsDataLoader.GetParameterByParameterName(SolsaVelServoParameterNameDefine.P5_00);
                byte[] receiveData1;
                if (false == SendPLCParameterReadMotionSDOAH4221(_MacID, paramExtend.Index, paramExtend.SubIndex, paramExtend.EdsType.ByteSize, out receiveData1))
                {
                    throw new Exception(GetLastErrorMsg());
                }
                hexString = receiveData1.ByteArrayToHexString();
                // P5_00 is read at its own EdsType.ByteSize. After both reads, the caller finds
                // the results on the loader's objects; the return value only reports success or
                // failure.
                paramExtend.CommValue = "0x" + hexString;

                //釋放處理程序權限
                if (false == SendReleaseAccessCodeAH4228(indexAccessCode))
                {
                    throw new Exception(GetLastErrorMsg());
                }


                Utils.Debugger.EndRecord();
            }
            catch (Exception ex)
            {
                ReleaseHeldAccessCode();
                if (_A2TuningManager.IsEnableControlPanel)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.ReceiveDataFailed, Utils.UtilsResource.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                return false;
            }

            return true;
        }

        #endregion Public Methods
    }
}
