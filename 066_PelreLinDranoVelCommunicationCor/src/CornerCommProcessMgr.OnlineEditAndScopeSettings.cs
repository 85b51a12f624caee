/*
 * Runs four controller jobs as switch-based state machines keyed on CurrentSubAct: sending an
 * online-edit change, downloading the tracer auto-mode or trigger-mode settings, and downloading
 * the logger auto-mode settings. Each dispatch call handles only the current step: it sends
 * requests through asCommunication, stores the next step in CurrentSubAct and usually calls
 * RunSubAction. The online-edit job keeps DownLoadCode, StartAddr, OLE_StartPos and OLE_CodeSize
 * in fields between calls. Its order is: verify the controller, get a download code, start the
 * edit, either replace the code or delete and then insert it in chunks, finish, poll flash
 * writing, and optionally send source code. The tracer and logger jobs stop the unit, send its
 * device list (and sampling settings for trigger mode), then apply the requested state and check
 * the mode it reports back. Every job ends in Success, Failure or Sub_NoAction, which raise a
 * finish event and call CheckMainAction.
 */
using System;
using System.Text;
using System.Threading;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using System.IO;
using PelreLin.DranoVel.Product.DescriptionFile;
using TracerActionOrState = PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState;
using LoggerActionOrState = PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState;


namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {

        #region 18.Thread action - OnlineEditSendChange, Start, END: Public Sub dispatch_OnlineEditSendChangeProcess()
        // '*********************************************************************
        /// <summary>
        /// Action execution function.
        /// </summary>
        // '**********************************************************************
        /// <exclude/> //excluding dispatch_OnlineEditSendChangeProcess
        private void dispatch_OnlineEditSendChangeProcess()
        {

            // Each call runs a single case. Most cases store the next step in CurrentSubAct before
            // calling RunSubAction, so the job moves forward one state at a time and keeps its
            // data in fields between calls.
            switch (this.CurrentSubAct)
            {
                case CornerCommProcessMgr.SubAction.Sub_Initial:
                    // This is a placeholder. Every branch below overwrites it with GetDownloadCode
                    // or Failure before RunSubAction is called.
                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.Sub_NoAction;

                    // The message is cleared so that a later success or failure event does not
                    // carry text left over from an earlier run.
                    this.DownloadLastErrorMsg = "";

                    // StartAddr is set again from the edit options in StartOnLineEdit. Zeroing it
                    // here means no address from a previous job survives if this job fails early.
                    this.StartAddr = 0;
                    SystemData.InitialDeviceInfo();

                    byte[] resp;

                    // The 4229 response is unpacked into SystemData. Three checks on it then run
                    // in this order: the checksum, then the password lock, then the debug state.
                    // The first check that fails sets Failure with its own message.
                    if (asCommunication.Send4229Func(this.SlaveID, out resp) == true)
                    {
                        SystemData.Unpack4229(resp);
                        // The online edit continues only when the project's byte-code checksum
                        // matches the newILCodeChkSum reported by the controller. Any mismatch
                        // stops the job before any change is sent.
                        if (this.OnlineEditSendChangeOption.PrjByteCodeChkSum == SystemData.newILCodeChkSum)
                        {
                            // A PasswdLock value of zero is the only value that lets the edit go
                            // on. Any other value ends the job with a request to remove the
                            // password.
                            if (SystemData.PasswdLock == 0)
                            {
                                if (SystemData.AH_PLC_State == ControllerState.Debug)
                                {
                                    // A controller in Debug state rejects the job even when the
                                    // checksum and password checks have passed.
                                    this.DownloadLastErrorMsg = "System is in debug mode";
                                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                                }
                                else
                                {

                                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.GetDownloadCode;
                                }
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "Please remove password first";
                                this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "Program are not consistent";
                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                        }
                    }
                    else
                    {
                        // This is the message code used when the controller cannot be queried. The
                        // same code also appears for several later transport failures.
                        this.DownloadLastErrorMsg = "0200.0007";
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.GetDownloadCode:

                    byte[] respGetDownloadCode;
                    BinaryReader bReaderGetDownloadCode;
                    // This is a 4228 request with a two-byte zero payload. Its reply carries the
                    // download code that every later edit request in this job depends on.
                    byte[] reqGetDownloadCode = new byte[2] { 0, 0 };
                    if (this.asCommunication.Send4228Func(this.SlaveID, reqGetDownloadCode, out respGetDownloadCode) == true)
                    {
                        bReaderGetDownloadCode = new BinaryReader(new MemoryStream(respGetDownloadCode));
                        // The first five response bytes are skipped, and the next two bytes are
                        // taken as the download code.
                        bReaderGetDownloadCode.ReadBytes(5);


                        // DownLoadCode is copied into the first two bytes of every later 4214 and
                        // 4212 request in this method. The two completion 4228 requests instead
                        // place it in bytes two and three.
                        this.DownLoadCode[0] = bReaderGetDownloadCode.ReadByte();
                        this.DownLoadCode[1] = bReaderGetDownloadCode.ReadByte();


                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.StartOnLineEdit;

                        bReaderGetDownloadCode = null;
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0008";
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;

                    }

                    respGetDownloadCode = null;
                    reqGetDownloadCode = null;

                    RunSubAction();

                    break;

                case CornerCommProcessMgr.SubAction.StartOnLineEdit:

                    byte[] respStartOnLineEdit;
                    // The start-edit request is the two-byte download code followed by sub-code
                    // 0x0000.
                    byte[] reqStartOnLineEdit = new byte[2 + 2];

                    reqStartOnLineEdit[0] = this.DownLoadCode[0];
                    reqStartOnLineEdit[1] = this.DownLoadCode[1];

                    reqStartOnLineEdit[2] = 0;
                    reqStartOnLineEdit[3] = 0;

                    // StartAddr counts two-byte units, so the byte offset is halved with integer
                    // division. For example, an update start of 0x200 gives StartAddr 0x100, and
                    // an odd offset loses its last byte. The replace and delete steps both start
                    // from this address.
                    this.StartAddr = this.OnlineEditSendChangeOption.OnlineChangeUpdateStart / 2;

                    if (this.asCommunication.Send4214Func(this.SlaveID, reqStartOnLineEdit, out respStartOnLineEdit) == true)
                    {
                        // When the byte-code size is the same before and after the change, the new
                        // code overwrites the old in place. When the size differs, the old range
                        // is deleted first and the new code is then inserted.
                        if (this.OnlineEditSendChangeOption.OnlineChange_PrjByteCodeSizeAfter == this.OnlineEditSendChangeOption.OnlineChange_PrjByteCodeSizeBefore)
                        {


                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_REP;

                        }
                        else
                        {

                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_DEL;
                        }

                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0007";
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                    }

                    respStartOnLineEdit = null;
                    reqStartOnLineEdit = null;

                    RunSubAction();

                    break;

                case CornerCommProcessMgr.SubAction.ON_LINE_EDIT_REP:
                    // The next state is set first, so that a non-empty change goes on to the
                    // download step. An empty change overrides it with Failure below.
                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_REP_DOWNLOAD;

                    if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize > 0)
                    {
                        // The chunk cursor starts at zero. The first chunk is capped at
                        // AS_DL_MAX_SIZE. For example, if AS_DL_MAX_SIZE were 1000 and the change
                        // were 2500 bytes, the chunks would be 1000, 1000 and 500.
                        this.OLE_StartPos = 0;
                        this.OLE_CodeSize = 0;


                        if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize >= CornerCommProcessMgr.AS_DL_MAX_SIZE)
                        {
                            this.OLE_CodeSize = CornerCommProcessMgr.AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.OLE_CodeSize = this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize;
                        }
                    }
                    else
                    {
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                    }


                    RunSubAction();
                    break;


                case CornerCommProcessMgr.SubAction.ON_LINE_EDIT_REP_DOWNLOAD:
                    // The wait state is stored before SendChangeToPLC(false) runs. This case does
                    // not call RunSubAction, so the wait step is reached only when processing
                    // continues after SendChangeToPLC.
                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_REP_DOWNLOAD_WAIT;
                    SendChangeToPLC(false);
                    break;

                case CornerCommProcessMgr.SubAction.ON_LINE_EDIT_REP_DOWNLOAD_WAIT:
                    // The sent chunk moves the device address forward in two-byte units and the
                    // source position forward in bytes. With the chunks 1000, 1000 and 500,
                    // StartAddr rises by 500, 500 and 250.
                    this.StartAddr += this.OLE_CodeSize / 2;
                    this.OLE_StartPos += this.OLE_CodeSize;

                    // This exact-zero test works because the last chunk is always the remainder,
                    // so OLE_StartPos lands exactly on OnlineEditChangeCodeSize. A chunk size that
                    // overshot would never match.
                    if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos == 0)
                    {
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_FINISH;

                    }
                    else
                    {
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_REP_DOWNLOAD;

                        // Each further chunk is the remaining byte count capped at AS_DL_MAX_SIZE.
                        // The state loops back to download until nothing is left.
                        if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos >= CornerCommProcessMgr.AS_DL_MAX_SIZE)
                        {
                            this.OLE_CodeSize = CornerCommProcessMgr.AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.OLE_CodeSize = (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos);
                        }
                    }

                    RunSubAction();
                    break;


                case CornerCommProcessMgr.SubAction.ON_LINE_EDIT_DEL:

                    // When DelSize is zero, there is nothing to remove and the job moves straight
                    // to insert. OLE_HasDel records whether a delete happened, so that insert can
                    // tell a pure deletion from an empty change.
                    if (this.OnlineEditSendChangeOption.OnlineChange_DelSize == 0)
                    {
                        this.OLE_HasDel = false;
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_INSERT;
                    }
                    else
                    {
                        this.OLE_HasDel = true;
                        byte[] respONDEL;

                        // The delete request is 12 bytes: the download code, sub-code 0x0001, the
                        // start address, and the delete length in two-byte units.
                        byte[] reqONDEL = new byte[12];

                        reqONDEL[0] = this.DownLoadCode[0];
                        reqONDEL[1] = this.DownLoadCode[1];

                        reqONDEL[2] = 0;
                        reqONDEL[3] = 1;


                        // The low four bytes of StartAddr are written most significant byte first.
                        // On a little-endian host, BitConverter stores the lowest byte at index 0,
                        // so an address of 0x100 becomes the bytes 00 00 01 00.
                        byte[] buffer = BitConverter.GetBytes(StartAddr);
                        reqONDEL[4] = buffer[3];
                        reqONDEL[5] = buffer[2];
                        reqONDEL[6] = buffer[1];
                        reqONDEL[7] = buffer[0];


                        // The delete size is halved into two-byte units and sent in the same
                        // big-endian order. For example, a DelSize of 40 becomes 20, which is sent
                        // as 00 00 00 14.
                        byte[] buffer1 = BitConverter.GetBytes(this.OnlineEditSendChangeOption.OnlineChange_DelSize / 2);
                        reqONDEL[8] = buffer1[3];
                        reqONDEL[9] = buffer1[2];
                        reqONDEL[10] = buffer1[1];
                        reqONDEL[11] = buffer1[0];


                        if (this.asCommunication.Send4214Func(this.SlaveID, reqONDEL, out respONDEL) == true)
                        {
                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_INSERT;
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "";
                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                        }
                    }
                    RunSubAction();

                    break;

                case CornerCommProcessMgr.SubAction.ON_LINE_EDIT_INSERT:
                    // The insert step uses the same chunk setup as the replace step, but it
                    // continues from the StartAddr used by the delete request.
                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD;

                    if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize > 0)
                    {
                        this.OLE_StartPos = 0;
                        this.OLE_CodeSize = 0;


                        if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize >= CornerCommProcessMgr.AS_DL_MAX_SIZE)
                        {
                            this.OLE_CodeSize = CornerCommProcessMgr.AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.OLE_CodeSize = this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize;
                        }
                    }
                    else
                    {
                        // A change that only deletes code has no bytes to insert, so it goes
                        // straight to finish. With neither a delete nor an insert there is no edit
                        // to apply, and the job fails.
                        if (this.OLE_HasDel == true) this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_FINISH;
                        else
                        {

                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;


                case CornerCommProcessMgr.SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD:
                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD_WAIT;
                    // SendChangeToPLC is passed true here and false on the replace path. Like the
                    // replace download, this case leaves the wait step to whatever follows
                    // SendChangeToPLC.
                    SendChangeToPLC(true);
                    break;

                case CornerCommProcessMgr.SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD_WAIT:
                    // The address and position move forward exactly as in the replace loop, and
                    // the same exact-zero test ends the loop.
                    this.StartAddr += this.OLE_CodeSize / 2;
                    this.OLE_StartPos += this.OLE_CodeSize;

                    if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos == 0)
                    {
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_FINISH;
                    }
                    else
                    {
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD;

                        if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos >= CornerCommProcessMgr.AS_DL_MAX_SIZE)
                        {
                            this.OLE_CodeSize = CornerCommProcessMgr.AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.OLE_CodeSize = (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos);
                        }
                    }

                    RunSubAction();
                    break;






                case CornerCommProcessMgr.SubAction.ON_LINE_EDIT_FINISH:


                    byte[] respONFinish;

                    // The finish request is the download code, sub-code 0x0007, and the change
                    // code's checksum written big-endian.
                    byte[] reqONFinish = new byte[8];

                    reqONFinish[0] = this.DownLoadCode[0];
                    reqONFinish[1] = this.DownLoadCode[1];

                    reqONFinish[2] = 0;
                    reqONFinish[3] = 7;


                    byte[] buffer2 = BitConverter.GetBytes(this.OnlineEditSendChangeOption.OnlineEditChangeCodeChkSum);
                    reqONFinish[4] = buffer2[3];
                    reqONFinish[5] = buffer2[2];
                    reqONFinish[6] = buffer2[1];
                    reqONFinish[7] = buffer2[0];



                    if (this.asCommunication.Send4214Func(this.SlaveID, reqONFinish, out respONFinish) == true)
                    {
                        // After a successful finish, the job moves into a polling state that
                        // watches the controller write the edit to flash.
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Keep_ON_Edit_Mode;
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0010";
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                    }

                    buffer2 = null;
                    reqONFinish = null;
                    respONFinish = null;
                    RunSubAction();
                    break;

                case CornerCommProcessMgr.SubAction.Keep_ON_Edit_Mode:

                    byte[] respKON;

                    byte[] reqKON = new byte[4];

                    reqKON[0] = this.DownLoadCode[0];
                    reqKON[1] = this.DownLoadCode[1];

                    // Sub-code 0x0004 asks the controller for its flash-write status. The reply is
                    // read after its first five bytes.
                    reqKON[2] = 0;
                    reqKON[3] = 4;
                    if (this.asCommunication.Send4214Func(this.SlaveID, reqKON, out respKON) == true)
                    {

                        BinaryReader brON_Monitor;

                        brON_Monitor = new BinaryReader(new MemoryStream(respKON));

                        brON_Monitor.ReadBytes(5);


                        // BinaryReader reads the 16-bit field little-endian, and the result is
                        // passed through ReverseBytes before it is stored as the remaining
                        // flash-write length.
                        this.OLE_WriteToFlashLengthProgress = CommProcessUtilies.ReverseBytes(brON_Monitor.ReadUInt16());

                        // A value of zero ends the polling. Any other value keeps the state at
                        // Keep_ON_Edit_Mode, so each RunSubAction sends another status request.
                        if (this.OLE_WriteToFlashLengthProgress == 0) //complete
                        {

                            byte[] respDownloadFlashComplete;
                            byte[] reqDownloadFlashComplete = new byte[4];

                            // This completion request puts 0x0001 first and the download code in
                            // bytes two and three, which is the reverse of the edit requests'
                            // layout.
                            reqDownloadFlashComplete[0] = 0;
                            reqDownloadFlashComplete[1] = 1;

                            reqDownloadFlashComplete[2] = this.DownLoadCode[0];
                            reqDownloadFlashComplete[3] = this.DownLoadCode[1];

                            if (this.asCommunication.Send4228Func(this.SlaveID, reqDownloadFlashComplete, out respDownloadFlashComplete) == true)
                            {
                                // Source code is sent only when IsDownloadSC is set. Otherwise the
                                // job ends through Sub_NoAction with a message code.
                                if (this.OnlineEditSendChangeOption.IsDownloadSC == true)
                                {

                                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.ON_LINE_DL_SC;
                                }
                                else
                                {
                                    this.DownloadLastErrorMsg = "0202.0006";
                                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.Sub_NoAction;
                                }
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "0201.0001";
                                this.CurrentSubAct = CornerCommProcessMgr.SubAction.Sub_NoAction;

                            }

                            respDownloadFlashComplete = null;
                            reqDownloadFlashComplete = null;
                        }
                        else
                        {
                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.Keep_ON_Edit_Mode;
                            // Each status poll that is not yet complete raises the flash-write
                            // event with the current progress value.
                            this.InvokeAsyncOnFinishEvent(OnWriteOnlineChangeCodeToFlashEvent, this.OLE_WriteToFlashLengthProgress, ResultOnlineEditStatus.FinishWriteToFlash);

                        }

                        brON_Monitor = null;
                    }
                    else
                    {

                        this.DownloadLastErrorMsg = "0200.0010";
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                    }


                    respKON = null;
                    reqKON = null;
                    RunSubAction();
                    break;


                case CornerCommProcessMgr.SubAction.ON_LINE_DL_SC:
                    // The source-code transfer uses its own cursor, DLStartPos and DLCodeSize,
                    // which is separate from the OLE_ fields used for the byte-code chunks.
                    this.DLStartPos = 0;
                    this.DLCodeSize = 0;

                    byte[] respGetDownloadCodeSC;
                    BinaryReader bReaderGetDownloadCodeSC;
                    byte[] reqGetDownloadCodeSC = new byte[2] { 0, 0 };
                    // A fresh download code is requested here. It replaces the one used for the
                    // byte-code edit, and every source-code request below carries it.
                    if (this.asCommunication.Send4228Func(this.SlaveID, reqGetDownloadCodeSC, out respGetDownloadCodeSC) == true)
                    {
                        bReaderGetDownloadCodeSC = new BinaryReader(new MemoryStream(respGetDownloadCodeSC));
                        bReaderGetDownloadCodeSC.ReadBytes(5);


                        this.DownLoadCode[0] = bReaderGetDownloadCodeSC.ReadByte();
                        this.DownLoadCode[1] = bReaderGetDownloadCodeSC.ReadByte();


                        // The first source-code chunk is capped at AS_DL_MAX_SIZE, in the same way
                        // as the byte-code chunks.
                        if (this.OnlineEditSendChangeOption.PrjSourceCodeSize >= CornerCommProcessMgr.AS_DL_MAX_SIZE)
                        {
                            this.DLCodeSize = CornerCommProcessMgr.AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.DLCodeSize = this.OnlineEditSendChangeOption.PrjSourceCodeSize;
                        }


                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Download_SourceCode;

                        bReaderGetDownloadCodeSC = null;
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0007";
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                    }
                    respGetDownloadCodeSC = null;
                    reqGetDownloadCodeSC = null;
                    RunSubAction();
                    break;

                case CornerCommProcessMgr.SubAction.Download_SourceCode:

                    // This case neither sets a new state nor calls RunSubAction, so any progress
                    // out of Download_SourceCode comes from WriteToPLCOnlineEdit.
                    this.WriteToPLCOnlineEdit();

                    break;

                case CornerCommProcessMgr.SubAction.Download_Send0003_SC:

                    // The next state is set to the write-progress poll before the request is sent.
                    // Every failure branch below overwrites it.
                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.Download_Send0002_SC;

                    byte[] respSendChkSumSC;

                    // This 4212 request is the download code, sub-code 0x0003, and the source-code
                    // checksum.
                    byte[] reqSendChkSumSC = new byte[8];

                    reqSendChkSumSC[0] = this.DownLoadCode[0];
                    reqSendChkSumSC[1] = this.DownLoadCode[1];

                    reqSendChkSumSC[2] = 0;
                    reqSendChkSumSC[3] = 3;


                    // The checksum bytes are sent with the low 16-bit word first and each word
                    // big-endian. On a little-endian host, 0x12345678 is sent as 56 78 12 34.
                    byte[] buffer1SC = BitConverter.GetBytes(this.OnlineEditSendChangeOption.PrjSourceCodeChkSum);
                    reqSendChkSumSC[4] = buffer1SC[1];
                    reqSendChkSumSC[5] = buffer1SC[0];
                    reqSendChkSumSC[6] = buffer1SC[3];
                    reqSendChkSumSC[7] = buffer1SC[2];


                    if (this.asCommunication.Send4212Func(this.SlaveID, reqSendChkSumSC, out respSendChkSumSC) == true)
                    {
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Download_Send0002_SC;
                    }
                    else if (respSendChkSumSC != null)
                    {
                        if (respSendChkSumSC[1] == 0xc2 && respSendChkSumSC[2] == 0x12 && respSendChkSumSC[3] == 0x81 && respSendChkSumSC[4] == 0x05)
                        {
                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                            this.DownloadLastErrorMsg = "0200.0010";
                        }
                        else
                        {

                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                            this.DownloadLastErrorMsg = "0200.0007";
                        }
                    }
                    else
                    {

                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                        this.DownloadLastErrorMsg = "0200.0007";
                    }
                    RunSubAction();
                    break;


                case CornerCommProcessMgr.SubAction.Download_Send0002_SC:

                    this.CurrentSubAct = CornerCommProcessMgr.SubAction.Download_Send0002_SC;

                    byte[] respCheckWriteSC;
                    BinaryReader brCheckWriteSC;
                    // Sub-code 0x0002 polls how much of the source code has been written to flash.
                    byte[] reqCheckWriteSC = new byte[2 + 2];

                    reqCheckWriteSC[0] = this.DownLoadCode[0];
                    reqCheckWriteSC[1] = this.DownLoadCode[1];

                    reqCheckWriteSC[2] = 0;
                    reqCheckWriteSC[3] = 2;


                    if (this.asCommunication.Send4212Func(this.SlaveID, reqCheckWriteSC, out respCheckWriteSC) == true)
                    {

                        brCheckWriteSC = new BinaryReader(new MemoryStream(respCheckWriteSC));

                        brCheckWriteSC.ReadBytes(5);


                        // The 32-bit progress field is passed through ReverseBytes and doubled,
                        // because the controller counts two-byte units. For example, a reported
                        // count of 300 means 600 bytes, which is then compared with
                        // PrjSourceCodeSize.
                        this.SourceCodeWriteToFlashLengthProgress = (int)CommProcessUtilies.ReverseBytes(brCheckWriteSC.ReadUInt32()) * 2;
                        this.InvokeSyncOnProgressEvent(OnProgressProgramSourceCodeWriteToFlashEvent, ProgressStatus.Running, SourceCodeWriteToFlashLengthProgress, this.OnlineEditSendChangeOption.PrjSourceCodeSize);
                        // Until the written byte count reaches the source size, the state stays at
                        // this poll. Each RunSubAction then sends another status request and
                        // raises another progress event.
                        if (SourceCodeWriteToFlashLengthProgress < this.OnlineEditSendChangeOption.PrjSourceCodeSize)
                        {
                            this.CurrentSubAct = CornerCommProcessMgr.SubAction.Download_Send0002_SC;
                        }
                        else
                        {

                            byte[] respDownloadFlashCompleteSC;
                            byte[] reqDownloadFlashCompleteSC = new byte[4];

                            // The source-code completion request uses the same layout as the
                            // byte-code one: 0x0001 followed by the current download code.
                            reqDownloadFlashCompleteSC[0] = 0;
                            reqDownloadFlashCompleteSC[1] = 1;

                            reqDownloadFlashCompleteSC[2] = this.DownLoadCode[0];
                            reqDownloadFlashCompleteSC[3] = this.DownLoadCode[1];

                            if (this.asCommunication.Send4228Func(this.SlaveID, reqDownloadFlashCompleteSC, out respDownloadFlashCompleteSC) == true)
                            {
                                this.CurrentSubAct = CornerCommProcessMgr.SubAction.Sub_NoAction;
                                this.DownloadLastErrorMsg = "0202.0006";
                            }
                            else
                            {
                                this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                                this.DownloadLastErrorMsg = "0200.0007";

                            }

                            respDownloadFlashCompleteSC = null;
                            reqDownloadFlashCompleteSC = null;

                        }

                        brCheckWriteSC = null;
                    }
                    else
                    {
                        this.CurrentSubAct = CornerCommProcessMgr.SubAction.Failure;
                        this.DownloadLastErrorMsg = "0200.0007";
                    }

                    respCheckWriteSC = null;
                    reqCheckWriteSC = null;

                    RunSubAction();
                    break;



                case CornerCommProcessMgr.SubAction.Sub_NoAction:

                    // The finish event carries DownloadLastErrorMsg even on success, so completion
                    // codes set earlier reach the caller here.
                    this.InvokeAsyncOnFinishEvent(OnFinishOnlineEditSendChangeEvent, this.DownloadLastErrorMsg, ResultStatus.Success);
                    CheckMainAction();

                    break;

                case CornerCommProcessMgr.SubAction.Failure:

                    this.InvokeAsyncOnFinishEvent(OnFinishOnlineEditSendChangeEvent, this.DownloadLastErrorMsg, ResultStatus.Failure);
                    CheckMainAction();


                    break;
                // Any state this switch does not handle raises no finish event and only calls
                // CheckMainAction.
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion
        /// <summary>
        /// The Tracer and Logger protocol handlers take this method as a delegate for message text.
        /// It returns the same fixed text for every key.
        /// </summary>
        public string GetTracerMsgHandler(ScopeDTracerLangMsgKey langMsgKey)
        {
            return "Tracer Default";
        }

        /// <summary>
        /// This returns the same fixed logger text whatever key it is given, in the same way as the
        /// tracer handler.
        /// </summary>
        public string GetLoggerMsgHandler(ScopeDLoggerLangMsgKey langMsgKey)
        {
            return "Logger Default";
        }

        #region 7.1.2 Thread action - Download Tracer Auto Mode Setting  (dispatch_DownloadTracerAutoModeSettingProcess)


        /// <exclude/> //excluding dispatch_DownloadTracerAutoModeSettingProcess
        private void dispatch_DownloadTracerAutoModeSettingProcess()
        {
            byte[] req = null;
            byte[] resp = null;
            // A new handler is built on every dispatch call, so no handler state carries from one
            // step to the next. SlaveID is cast to a byte for it.
            TracerProtocolHandler hdlr = new TracerProtocolHandler((byte)SlaveID, false, new GetTracerMsgHandler(GetTracerMsgHandler));

            switch (this.CurrentSubAct)
            {
                case CornerCommProcessMgr.SubAction.Sub_Initial:
                    // The tracer is stopped first. The device list is sent only after the reply
                    // confirms the ActSt_Stop state.
                    req = hdlr.GenFunc42xxAct8000ReqPacket(TracerActionOrState.ActSt_Stop);
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        if (hdlr.ParseFunc42xxAct8000Resp(resp) == TracerActionOrState.ActSt_Stop)
                            CurrentSubAct = SubAction.Tracer_DownloadMonitorDevice;
                        else
                            CurrentSubAct = SubAction.Failure;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Tracer_DownloadMonitorDevice:
                    // The device list is copied to an array from tracerDataInfo.Devices. The
                    // parsed reply is not checked, so a successful send is enough to move on.
                    req = hdlr.GenFunc42xxAct8009ReqPacket(this.tracerDataInfo.Devices.ToArray());
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        hdlr.ParseFunc42xxAct8009Resp(resp);
                        CurrentSubAct = SubAction.Tracer_AccessState;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Tracer_AccessState:
                    // The requested TracerState is sent, and the step succeeds only if the
                    // controller reports ActSt_AutoModeRun. A requested state that produces any
                    // other reply ends in Failure.
                    req = hdlr.GenFunc42xxAct8000ReqPacket(this.tracerDataInfo.TracerState);
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        if (hdlr.ParseFunc42xxAct8000Resp(resp) == TracerActionOrState.ActSt_AutoModeRun)
                            CurrentSubAct = SubAction.Success;
                        else
                            CurrentSubAct = SubAction.Failure;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Success:
                    base.InvokeAsyncOnFinishEvent(OnFinishTracerAutoModeSettingEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCommProcessMgr.SubAction.Failure:
                    base.InvokeAsyncOnFinishEvent(OnFinishTracerAutoModeSettingEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCommProcessMgr.SubAction.Sub_NoAction:
                    // Sub_NoAction, the state reached when nothing else has been set, is reported
                    // as Aborted rather than as success or failure.
                    base.InvokeAsyncOnFinishEvent(OnFinishTracerAutoModeSettingEvent, ResultStatus.Aborted);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion


        #region 8.1.3 Thread action - Download Logger Auto Mode Setting  (dispatch_DownloadLoggerAutoModeSettingProcess)


        /// <exclude/> //excluding dispatch_DownloadLoggerAutoModeSettingProcess
        private void dispatch_DownloadLoggerAutoModeSettingProcess()
        {
            byte[] req = null;
            byte[] resp = null;
            // The logger handler is likewise rebuilt on every call and is given the fixed logger
            // message delegate.
            LoggerProtocolHandler hdlr = new LoggerProtocolHandler((byte)SlaveID, false, new GetLoggerMsgHandler(GetLoggerMsgHandler));

            switch (this.CurrentSubAct)
            {
                case CornerCommProcessMgr.SubAction.Sub_Initial:
                    req = hdlr.GenFunc42xxAct0000ReqPacket(LoggerActionOrState.ActSt_Stop);
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        // The logger reply is parsed into an object, and its LoggerState must
                        // equal ActSt_Stop before the devices are sent.
                        if (hdlr.ParseFunc42xxAct0000Resp(resp).LoggerState == LoggerActionOrState.ActSt_Stop)
                            CurrentSubAct = SubAction.Logger_DownloadMonitorDevice;
                        else
                            CurrentSubAct = SubAction.Failure;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Logger_DownloadMonitorDevice:
                    // The logger device list goes out through the same 42A1 function as the
                    // tracer's, but with the logger's own 0009 request packet.
                    req = hdlr.GenFunc42xxAct0009ReqPacket(this.loggerDataInfo.Devices.ToArray());
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        hdlr.ParseFunc42xxAct0009Resp(resp);
                        CurrentSubAct = SubAction.Logger_AccessState;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Logger_AccessState:
                    req = hdlr.GenFunc42xxAct0000ReqPacket(this.loggerDataInfo.LoggerState);
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        // The logger passes only when it reports ActSt_AutoMode after the
                        // requested loggerDataInfo.LoggerState is applied.
                        if (hdlr.ParseFunc42xxAct0000Resp(resp).LoggerState == LoggerActionOrState.ActSt_AutoMode)
                            CurrentSubAct = SubAction.Success;
                        else
                            CurrentSubAct = SubAction.Failure;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Success:
                    base.InvokeAsyncOnFinishEvent(OnFinishLoggerAutoModeSettingEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCommProcessMgr.SubAction.Failure:
                    base.InvokeAsyncOnFinishEvent(OnFinishLoggerAutoModeSettingEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCommProcessMgr.SubAction.Sub_NoAction:
                    // As in the tracer job, Sub_NoAction is reported as Aborted.
                    base.InvokeAsyncOnFinishEvent(OnFinishLoggerAutoModeSettingEvent, ResultStatus.Aborted);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region Download Tracer Trigger Mode Setting  (dispatch_DownloadTracerTriggerModeSettingProcess)
        /// <summary>
        /// Follows the tracer auto-mode sequence with one extra step. Between sending the devices
        /// and applying the state, it sends the TracerSampConf sampling configuration. Success
        /// requires ActSt_TriggerModeRun instead of the auto-mode run state.
        /// </summary>
        private void dispatch_DownloadTracerTriggerModeSettingProcess()
        {
            byte[] req = null;
            byte[] resp = null;
            TracerProtocolHandler hdlr = new TracerProtocolHandler((byte)SlaveID, false, new GetTracerMsgHandler(GetTracerMsgHandler));

            switch (this.CurrentSubAct)
            {
                case CornerCommProcessMgr.SubAction.Sub_Initial:
                    // The tracer must first confirm ActSt_Stop, exactly as in the auto-mode job.
                    req = hdlr.GenFunc42xxAct8000ReqPacket(TracerActionOrState.ActSt_Stop);
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        if (hdlr.ParseFunc42xxAct8000Resp(resp) == TracerActionOrState.ActSt_Stop)
                            CurrentSubAct = SubAction.Tracer_DownloadMonitorDevice;
                        else
                            CurrentSubAct = SubAction.Failure;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Tracer_DownloadMonitorDevice:
                    req = hdlr.GenFunc42xxAct8009ReqPacket(this.tracerDataInfo.Devices.ToArray());
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        hdlr.ParseFunc42xxAct8009Resp(resp);
                        // Unlike the auto-mode job, this job next sends the sampling parameters
                        // instead of going straight to the state step.
                        CurrentSubAct = SubAction.Tracer_DownloadSamplingParameter;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Tracer_DownloadSamplingParameter:
                    // The reply to the sampling configuration is parsed but not checked. A
                    // successful send is enough to go on to the state step.
                    req = hdlr.GenFunc42xxAct800AReqPacket(this.tracerDataInfo.TracerSampConf);
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        hdlr.ParseFunc42xxAct800AResp(resp);
                        CurrentSubAct = SubAction.Tracer_AccessState;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Tracer_AccessState:
                    req = hdlr.GenFunc42xxAct8000ReqPacket(this.tracerDataInfo.TracerState);
                    if (this.asCommunication.Send42A1Func(SlaveID, req, out resp) == true)
                    {
                        // Trigger mode counts as set only when the controller reports
                        // ActSt_TriggerModeRun. Any other reported state, including an auto-mode
                        // run, is treated as Failure.
                        if (hdlr.ParseFunc42xxAct8000Resp(resp) == TracerActionOrState.ActSt_TriggerModeRun)
                            CurrentSubAct = SubAction.Success;
                        else
                            CurrentSubAct = SubAction.Failure;
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case CornerCommProcessMgr.SubAction.Success:
                    base.InvokeAsyncOnFinishEvent(OnFinishTracerTriggerModeSettingEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCommProcessMgr.SubAction.Failure:
                    base.InvokeAsyncOnFinishEvent(OnFinishTracerTriggerModeSettingEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCommProcessMgr.SubAction.Sub_NoAction:
                    // Sub_NoAction finishes with Aborted, so callers can tell it apart from a
                    // failed exchange.
                    base.InvokeAsyncOnFinishEvent(OnFinishTracerTriggerModeSettingEvent, ResultStatus.Aborted);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion
    }
}
