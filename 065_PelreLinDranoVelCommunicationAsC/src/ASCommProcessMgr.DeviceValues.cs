/*
 * Runs register reads and writes with a controller as small state machines. Each dispatch method
 * switches on CurrentSubAct, does one step, sets the next CurrentSubAct and then calls
 * RunSubAction, so a job moves from Sub_Initial through one or more batch passes to a finishing
 * case. Write jobs turn queued entries into text segments of the form name,count,0xVALUE; and send
 * them 20 at a time through Send4204Func for words or Send4203Func for bits. Read jobs send
 * name,count; requests 35 at a time through Send4202Func or Send4201Func, and unpack each reply
 * into MonitorWordDictionary or MonitorBitDictionary. After each successful pass a progress event
 * is raised, and the finishing cases raise a finish event with Success or Failure before calling
 * CheckMainAction. The Method1 variants use their own queues and events but share the
 * start-position fields and the word result dictionary with the plain variants, so interleaving
 * them would make them overwrite each other's position and results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : CommProcessMgr.AHProtocol_ProcessMgr
    {
        #region dispatch_ControllerSetValueProcess()
        /// <summary>
        /// Writes the word values queued in PrepareToSetValueData. Sub_Initial resets the batch
        /// position and picks the first state. Each SetRegisterValue pass sends up to 20 entries,
        /// starting at PrepareToSetValueDataStartPos, and comes back to itself until the queue is
        /// used up. Sub_NoAction and Failure raise OnFinishSetWordValueEvent with CommunicationMsg
        /// as the payload.
        /// </summary>
        private void dispatch_ControllerSetValueProcess()
        {
            switch (this.CurrentSubAct)
            {                                   
                case SubAction.Sub_Initial:
                    // Cleared at every start, so a success event carries an empty string and a
                    // failure carries only a message set during this run.
                    this.CommunicationMsg = "";
                    if (this.PrepareToSetValueData.Count > 0)
                    {
                        this.CurrentSubAct = SubAction.SetRegisterValue;
                    }
                    else
                    {
                        this.CommunicationMsg = "There is no data to be set";
                        this.CurrentSubAct = SubAction.Failure; //20150305, Marked: There isn't any data to be set is also a kind of abnormal condition. This status will be transfered to be SubAction.Failure.
                    }
                    // Reset in both branches, so the first SetRegisterValue pass always begins at
                    // entry 0.
                    this.PrepareToSetValueDataStartPos = 0;
                    this.RunSubAction();
                    break;
                // Each pass builds one command from the current batch and sends it. It then either
                // stays in this state for the next batch or moves to a finishing state.
                case SubAction.SetRegisterValue:
                    // s collects one segment per entry. Each segment ends with ';', so the whole
                    // batch goes out as a single string.
                    string s = "";
                    string readRegStr = "";
                    int i = 0, passCount = 0;
                    i = PrepareToSetValueDataStartPos; 
                    passCount = 0;
                    // Starts at the saved position and stops after 20 entries or at the end of the
                    // queue, leaving i at the index after the last entry taken. Example with 45
                    // entries: the passes cover 0-19, 20-39 and 40-44, and i ends as 20, 40 and
                    // 45.
                    for (; i < this.PrepareToSetValueData.Count && passCount < 20; i++, passCount++)
                    {
                        readRegStr = "";
                        byte[] tempVal = new byte[8];
                        // The 8-byte case reads this array up to index 7, so it must hold at least
                        // ValueByteLength bytes.
                        tempVal = this.PrepareToSetValueData[i].getRegisterValueHex();
                        int strLength = this.PrepareToSetValueData[i].ValueByteLength;
                        // Only lengths 2, 4 and 8 produce a segment. Any other length leaves
                        // readRegStr empty, so that entry adds nothing to the command but still
                        // counts toward the 20.
                        switch (strLength)
                        {
                            // Each 16-bit word is written high byte first by swapping the pair
                            // before hex formatting. Example: tempVal {0x34, 0x12} becomes {0x12,
                            // 0x34}, BitConverter gives 12-34, the dash is removed, and the
                            // segment is NAME,1,0x1234;.
                            case 2:
                                byte[] bytetemp2 = new byte[2];
                                bytetemp2[1] = tempVal[0];
                                bytetemp2[0] = tempVal[1];
                                string tempStr = BitConverter.ToString(bytetemp2).Replace("-", string.Empty);
                                readRegStr = this.PrepareToSetValueData[i].RegisterName + ",1,0x" + tempStr + ";";
                                break;
                            case 4:
                                byte[] bytetemp4 = new byte[2];
                                byte[] bytetemp4_2 = new byte[2];
                                bytetemp4[1] = tempVal[0];
                                bytetemp4[0] = tempVal[1];
                                string tempStr1 = BitConverter.ToString(bytetemp4).Replace("-", string.Empty);
                                bytetemp4_2[1] = tempVal[2];
                                bytetemp4_2[0] = tempVal[3];       
                                string tempStr2 = BitConverter.ToString(bytetemp4_2).Replace("-", string.Empty);
                                // Names starting with HC, in any case, send the 32-bit value as
                                // one item with the second word first; other names send two words,
                                // first word first. Example: tempVal {0x78,0x56,0x34,0x12} gives
                                // tempStr1 5678 and tempStr2 1234, so an HC name sends
                                // ,1,0x12345678; and other names send ,2,0x5678,0x1234;. The name
                                // needs at least two characters or Substring throws.
                                if(this.PrepareToSetValueData[i].RegisterName.Substring(0,2).ToUpper()=="HC")
                                    readRegStr = this.PrepareToSetValueData[i].RegisterName + ",1,0x" + tempStr2 + tempStr1 + ";";
                                else
                                    readRegStr = this.PrepareToSetValueData[i].RegisterName + ",2,0x" + tempStr1 + ",0x" + tempStr2 + ";";
                                break;
                            // Four words, each byte-swapped as above and kept in array order, are
                            // sent as a four-item segment. For example, bytes
                            // {0x01,0x00,0x02,0x00,...} yield ,4,0x0001,0x0002,...
                            case 8:
                                byte[] bytetemp8 = new byte[2];
                                byte[] bytetemp8_2 = new byte[2];
                                byte[] bytetemp8_3 = new byte[2];
                                byte[] bytetemp8_4 = new byte[2];
                                bytetemp8[1] = tempVal[0];
                                bytetemp8[0] = tempVal[1];
                                string tempStr81 = BitConverter.ToString(bytetemp8).Replace("-", string.Empty);

                                bytetemp8_2[1] = tempVal[2];
                                bytetemp8_2[0] = tempVal[3];
                                string tempStr82 = BitConverter.ToString(bytetemp8_2).Replace("-", string.Empty);

                                bytetemp8_3[1] = tempVal[4];
                                bytetemp8_3[0] = tempVal[5];
                                string tempStr83 = BitConverter.ToString(bytetemp8_3).Replace("-", string.Empty);

                                bytetemp8_4[1] = tempVal[6];
                                bytetemp8_4[0] = tempVal[7];
                                string tempStr84 = BitConverter.ToString(bytetemp8_4).Replace("-", string.Empty); 

                                readRegStr = this.PrepareToSetValueData[i].RegisterName + ",4,0x"  + tempStr81 + ",0x" + tempStr82 + ",0x" + tempStr83 + ",0x" + tempStr84 + ";";
                                break;
                        }
                        s += readRegStr;
                       
                    }
                    // The whole batch is encoded with Encoding.Default and sent as one command.
                    // For writes, only the boolean result of the send is used, and responseData is
                    // never examined.
                    byte[] command = System.Text.Encoding.Default.GetBytes(s);
                    byte[] responseData;
                    // A false return ends the job at once. Batches sent earlier in this run are
                    // not undone by this method.
                    if (this.asCommunication.Send4204Func(this.SlaveID, command,out responseData))
                    {
                        // The event gets i and Count, so with 45 entries it sees 20 and 45, then
                        // 40 and 45, then 45 and 45.
                        this.InvokeSyncOnProgressEvent(OnProgressSetWordValueEvent, CommProcessMgr.ProgressStatus.Completed, i, this.PrepareToSetValueData.Count);
                        // i below Count means the pass stopped at the limit of 20. The position
                        // therefore moves on by exactly 20, which equals i (start 20 gives i 40),
                        // and the same state runs again.
                        if (i < this.PrepareToSetValueData.Count)
                        {
                            this.PrepareToSetValueDataStartPos = this.PrepareToSetValueDataStartPos + 20;
                            this.CurrentSubAct = SubAction.SetRegisterValue;
                        }
                        else
                            this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        // This code string is what the Failure case passes to
                        // OnFinishSetWordValueEvent.
                        this.CommunicationMsg = "0200.0007";
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    command = null;
                    responseData = null;
                    // Called after CurrentSubAct is set, so the step that follows is the one just
                    // chosen.
                    this.RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // In this method Success is reached only after every batch has been sent,
                    // because an empty queue goes to Failure.
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetWordValueEvent, this.CommunicationMsg, CommProcessMgr.ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                // Reached from an empty queue, with the no-data message, or from a failed send,
                // with the code string 0200.0007.
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetWordValueEvent, this.CommunicationMsg, CommProcessMgr.ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                // Any other sub-action is reported as a failure with whatever message is current.
                default:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetWordValueEvent, this.CommunicationMsg, CommProcessMgr.ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion

        #region dispatch_ControllerSetValueMethod1Process():
        /// <summary>
        /// Same flow as dispatch_ControllerSetValueProcess, but over PrepareToSetValueDataMethod1
        /// and with the Method1 progress and finish events. It shares PrepareToSetValueDataStartPos
        /// with that method. Here an empty queue finishes with Success and carries the message
        /// "There is no data to be set".
        /// </summary>
        private void dispatch_ControllerSetValueMethod1Process()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    this.CommunicationMsg = "";
                    if (this.PrepareToSetValueDataMethod1.Count > 0)
                    {
                        this.CurrentSubAct = SubAction.SetRegisterValue;
                    }
                    else
                    {
                        this.CommunicationMsg = "There is no data to be set";
                        // An empty queue counts as success here, and the message still tells
                        // listeners that nothing was written.
                        this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    // Shared position field, reset so the first pass starts at entry 0.
                    this.PrepareToSetValueDataStartPos = 0;
                    this.RunSubAction();
                    break;
                case SubAction.SetRegisterValue:
                    string s = "";
                    string readRegStr = "";
                    int i = 0, passCount = 0;
                    i = PrepareToSetValueDataStartPos;
                    passCount = 0;
                    // Same 20-entry batching as the plain version, with i left at the index after
                    // the last entry taken.
                    for (; i < this.PrepareToSetValueDataMethod1.Count && passCount < 20; i++, passCount++)
                    {
                        readRegStr = "";
                        byte[] tempVal = new byte[8];
                        tempVal = this.PrepareToSetValueDataMethod1[i].getRegisterValueHex();
                        int strLength = this.PrepareToSetValueDataMethod1[i].ValueByteLength;
                        // The segment formats match the plain version: byte pairs are swapped to
                        // high byte first, HC names send 32-bit values as one item, and other
                        // lengths add nothing.
                        switch (strLength)
                        {
                            case 2:
                                byte[] bytetemp2 = new byte[2];
                                bytetemp2[1] = tempVal[0];
                                bytetemp2[0] = tempVal[1];
                                string tempStr = BitConverter.ToString(bytetemp2).Replace("-", string.Empty);
                                readRegStr = this.PrepareToSetValueDataMethod1[i].RegisterName + ",1,0x" + tempStr + ";";
                                break;
                            case 4:
                                byte[] bytetemp4 = new byte[2];
                                byte[] bytetemp4_2 = new byte[2];
                                bytetemp4[1] = tempVal[0];
                                bytetemp4[0] = tempVal[1];
                                string tempStr1 = BitConverter.ToString(bytetemp4).Replace("-", string.Empty);
                                bytetemp4_2[1] = tempVal[2];
                                bytetemp4_2[0] = tempVal[3];
                                string tempStr2 = BitConverter.ToString(bytetemp4_2).Replace("-", string.Empty);
                                // Case-insensitive prefix test. A name shorter than two characters
                                // throws here.
                                if (this.PrepareToSetValueDataMethod1[i].RegisterName.Substring(0, 2).ToUpper() == "HC")
                                    readRegStr = this.PrepareToSetValueDataMethod1[i].RegisterName + ",1,0x" + tempStr2 + tempStr1 + ";";
                                else
                                    readRegStr = this.PrepareToSetValueDataMethod1[i].RegisterName + ",2,0x" + tempStr1 + ",0x" + tempStr2 + ";";
                                break;
                            case 8:
                                byte[] bytetemp8 = new byte[2];
                                byte[] bytetemp8_2 = new byte[2];
                                byte[] bytetemp8_3 = new byte[2];
                                byte[] bytetemp8_4 = new byte[2];
                                bytetemp8[1] = tempVal[0];
                                bytetemp8[0] = tempVal[1];
                                string tempStr81 = BitConverter.ToString(bytetemp8).Replace("-", string.Empty);

                                bytetemp8_2[1] = tempVal[2];
                                bytetemp8_2[0] = tempVal[3];
                                string tempStr82 = BitConverter.ToString(bytetemp8_2).Replace("-", string.Empty);

                                bytetemp8_3[1] = tempVal[4];
                                bytetemp8_3[0] = tempVal[5];
                                string tempStr83 = BitConverter.ToString(bytetemp8_3).Replace("-", string.Empty);

                                bytetemp8_4[1] = tempVal[6];
                                bytetemp8_4[0] = tempVal[7];
                                string tempStr84 = BitConverter.ToString(bytetemp8_4).Replace("-", string.Empty);

                                readRegStr = this.PrepareToSetValueDataMethod1[i].RegisterName + ",4,0x" + tempStr81 + ",0x" + tempStr82 + ",0x" + tempStr83 + ",0x" + tempStr84 + ";";
                                break;
                        }
                        tempVal = null;
                        s += readRegStr;

                    }
                    byte[] command = System.Text.Encoding.Default.GetBytes(s);
                    byte[] responseData = null;
                    // Sent through the same 4204 call as the plain version, and only its boolean
                    // result decides the next state.
                    if (this.asCommunication.Send4204Func(this.SlaveID, command, out responseData))
                    {
                        this.InvokeSyncOnProgressEvent(OnProgressSetWordValueMethod1Event, CommProcessMgr.ProgressStatus.Completed, i, this.PrepareToSetValueDataMethod1.Count);
                        // Entries left over mean the limit of 20 was hit, so the position advances
                        // by 20 to match i.
                        if (i < this.PrepareToSetValueDataMethod1.Count)
                        {
                            this.PrepareToSetValueDataStartPos = this.PrepareToSetValueDataStartPos + 20;
                            this.CurrentSubAct = SubAction.SetRegisterValue;
                        }
                        else
                            this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        // The same code string as the plain write, carried here by the Method1
                        // finish event.
                        this.CommunicationMsg = "0200.0007";
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    command = null;
                    responseData = null;
                    this.RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // Also reached directly from Sub_Initial when the queue is empty.
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetWordValueMethod1Event, this.CommunicationMsg, CommProcessMgr.ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetWordValueMethod1Event, this.CommunicationMsg, CommProcessMgr.ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                default:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetWordValueMethod1Event, this.CommunicationMsg, CommProcessMgr.ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion

        #region dispatch_ControllerGetValueProcess()
        /// <summary>
        /// Reads the word registers listed in PrepareToReadValueData. Sub_Initial clears
        /// MonitorWordDictionary and resets the position. Each ReadRegisterValue pass requests up
        /// to 35 names with Send4202Func and lets WordRegUnpack.Unpack4202 add the decoded values
        /// to the dictionary, so results build up across passes. The finishing cases set
        /// FinishMonitoringWordRegister and raise OnFinishWordMonitorRegisterEvent with the
        /// dictionary, which is emptied first on failure.
        /// </summary>
        private void dispatch_ControllerGetValueProcess()
        {
            string readRegStr = "";

            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // An empty queue goes straight to Sub_NoAction and reports Success with an
                    // empty dictionary.
                    if (this.PrepareToReadValueData.Count > 0)
                    {
                        this.CurrentSubAct = SubAction.ReadRegisterValue;
                    }
                    else
                        this.CurrentSubAct = SubAction.Sub_NoAction;

                    this.PrepareToReadValueDataStartPos = 0;
                    // Cleared only here and on failure, so values from every pass of this run
                    // accumulate and none from an earlier run remain.
                    this.MonitorWordDictionary.Clear();
                    this.RunSubAction();
                    break;

                case SubAction.ReadRegisterValue:
                    string s = "";
                    // Names kept in request order. Unpack4202 receives this list with the reply,
                    // so it must line up with the segments in s.
                    List<string> readRegisterNameList = new List<string>();
                    int i = 0, passCount = 0;
                    i = PrepareToReadValueDataStartPos;
                    passCount = 0;
                    // Up to 35 entries per request. Example with 80 entries: the passes cover
                    // 0-34, 35-69 and 70-79.
                    for (; i < this.PrepareToReadValueData.Count && passCount < 35; i++, passCount++)
                    {
                        readRegStr = "";
                        readRegisterNameList.Add(this.PrepareToReadValueData[i].RegisterName);
                        // Case-sensitive test: names starting exactly with HC ask for one item and
                        // all others ask for two, giving NAME,1; or NAME,2;. The name needs at
                        // least two characters.
                        if (this.PrepareToReadValueData[i].RegisterName.Substring(0, 2) == "HC")
                        {
                            readRegStr = readRegStr + this.PrepareToReadValueData[i].RegisterName + ",1" + ";";
                        }
                        else
                        {
                            readRegStr = readRegStr + this.PrepareToReadValueData[i].RegisterName + ",2" + ";";
                        }
                        s += readRegStr;                      
                    }
                    byte[] command = System.Text.Encoding.Default.GetBytes(s);
                    byte[] responseData = null;
                    // The raw reply comes back in responseData for decoding.
                    if (this.asCommunication.Send4202Func(this.SlaveID, command, out responseData))
                    {
                        // Progress is raised before the reply is decoded, so a pass can report
                        // progress and still end in Failure.
                        this.InvokeSyncOnProgressEvent(OnProgressWordMonitorRegisterEvent, CommProcessMgr.ProgressStatus.Completed, i, this.PrepareToReadValueData.Count);
                        // A false result from the unpack ends the job in Failure, the same as a
                        // failed send.
                        if (WordRegUnpack.Unpack4202(responseData, readRegisterNameList,ref MonitorWordDictionary))
                        {
                            if (i < this.PrepareToReadValueData.Count)
                            {
                                // Reads save i itself as the next start, which is the index after
                                // the last name requested.
                                this.PrepareToReadValueDataStartPos = i;
                                this.CurrentSubAct = SubAction.ReadRegisterValue;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                        this.CurrentSubAct = SubAction.Failure;
                    readRegisterNameList = null;
                    this.RunSubAction();
                    break;

                case SubAction.Sub_NoAction:
                    // The dictionary object itself is handed to the event, holding the values from
                    // all passes.
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, WordRegisterEntry>>(OnFinishWordMonitorRegisterEvent, this.MonitorWordDictionary, CommProcessMgr.ResultStatus.Success);
                    this.FinishMonitoringWordRegister = true;
                    this.CheckMainAction();
                    break;
                // Partial results from earlier passes are discarded before the event, so failure
                // listeners get an empty dictionary.
                case SubAction.Failure:
                    this.FinishMonitoringWordRegister = true;
                    this.MonitorWordDictionary.Clear();
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, WordRegisterEntry>>(OnFinishWordMonitorRegisterEvent, this.MonitorWordDictionary, CommProcessMgr.ResultStatus.Failure); 
                    this.CheckMainAction();
                    break;
                // Any unhandled sub-action is treated like Failure.
                default:
                    this.MonitorWordDictionary.Clear();
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, WordRegisterEntry>>(OnFinishWordMonitorRegisterEvent, this.MonitorWordDictionary, CommProcessMgr.ResultStatus.Failure);
                    this.FinishMonitoringWordRegister = true;
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion

        #region dispatch_ControllerGetValueMethod1Process()
        /// <summary>
        /// Same read flow as dispatch_ControllerGetValueProcess, over PrepareToReadValueDataMethod1
        /// and with the Method1 events. It fills the same MonitorWordDictionary and uses the same
        /// PrepareToReadValueDataStartPos and FinishMonitoringWordRegister, so starting it discards
        /// results left by the plain read.
        /// </summary>
        private void dispatch_ControllerGetValueMethod1Process()
        {
            string readRegStr = "";

            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    if (this.PrepareToReadValueDataMethod1.Count > 0)
                    {
                        this.CurrentSubAct = SubAction.ReadRegisterValue;
                    }
                    else
                        this.CurrentSubAct = SubAction.Sub_NoAction;

                    this.PrepareToReadValueDataStartPos = 0;
                    // Drops any values that a previous plain or Method1 read left in the shared
                    // dictionary.
                    this.MonitorWordDictionary.Clear();
                    this.RunSubAction();
                    break;

                case SubAction.ReadRegisterValue:
                    string s = "";
                    List<string> readRegisterNameList = new List<string>();
                    int i = 0, passCount = 0;
                    i = PrepareToReadValueDataStartPos;
                    passCount = 0;
                    // 35 names per request, with i left at the index after the last one taken.
                    for (; i < this.PrepareToReadValueDataMethod1.Count && passCount < 35; i++, passCount++)
                    {
                        readRegStr = "";
                        readRegisterNameList.Add(this.PrepareToReadValueDataMethod1[i].RegisterName);
                        // Same case-sensitive HC test: one item for HC names, two for all others.
                        if (this.PrepareToReadValueDataMethod1[i].RegisterName.Substring(0, 2) == "HC")
                        {

                            readRegStr = readRegStr + this.PrepareToReadValueDataMethod1[i].RegisterName + ",1" + ";";
                        }
                        else
                        {

                            readRegStr = readRegStr + this.PrepareToReadValueDataMethod1[i].RegisterName + ",2" + ";";
                        }
                        s += readRegStr;                        
                    }
                    byte[] command = System.Text.Encoding.Default.GetBytes(s);
                    byte[] responseData = null;
                    if (this.asCommunication.Send4202Func(this.SlaveID, command, out responseData))
                    {
                        // Progress counts the names sent, even if the unpack below fails.
                        this.InvokeSyncOnProgressEvent(OnProgressWordMonitorRegisterMethod1Event, CommProcessMgr.ProgressStatus.Completed, i, this.PrepareToReadValueDataMethod1.Count);
                        if (WordRegUnpack.Unpack4202(responseData, readRegisterNameList, ref MonitorWordDictionary))
                        {
                            if (i < this.PrepareToReadValueDataMethod1.Count)
                            {
                                // The next pass starts exactly where this one stopped.
                                this.PrepareToReadValueDataStartPos = i;
                                this.CurrentSubAct = SubAction.ReadRegisterValue;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                        this.CurrentSubAct = SubAction.Failure;
                    readRegisterNameList = null;
                    this.RunSubAction();
                    break;

                // Also reached from Sub_Initial when the queue is empty, which yields an empty
                // dictionary with Success.
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, WordRegisterEntry>>(OnFinishWordMonitorRegisterMethod1Event, this.MonitorWordDictionary, CommProcessMgr.ResultStatus.Success);
                    this.FinishMonitoringWordRegister = true;
                    this.CheckMainAction();
                    break;
                // Clears partial results before the event, so failure listeners receive an empty
                // dictionary.
                case SubAction.Failure:
                    this.FinishMonitoringWordRegister = true;
                    this.MonitorWordDictionary.Clear();
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, WordRegisterEntry>>(OnFinishWordMonitorRegisterMethod1Event, this.MonitorWordDictionary, CommProcessMgr.ResultStatus.Failure); 
                    this.CheckMainAction();
                    break;
                default:
                    this.MonitorWordDictionary.Clear();
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, WordRegisterEntry>>(OnFinishWordMonitorRegisterMethod1Event, this.MonitorWordDictionary, CommProcessMgr.ResultStatus.Failure);
                    this.FinishMonitoringWordRegister = true;
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion

        #region dispatch_ControllerSetBitValueProcess()
        /// <summary>
        /// Writes bit values queued in PrepareToSetBitValueData in batches of 20 using
        /// Send4203Func. Each entry becomes NAME,1,0x00; or NAME,1,0x01;. An empty queue finishes
        /// with Success and the no-data message. A failed send finishes with Failure and the code
        /// string 0200.0007.
        /// </summary>
        private void dispatch_ControllerSetBitValueProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    this.CommunicationMsg = "";
                    if (this.PrepareToSetBitValueData.Count > 0)
                    { 
                        this.CurrentSubAct = SubAction.SetBitRegisterValue;
                    }
                    else
                    {
                        this.CommunicationMsg = "There is no data to be set";
                        this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    // Bit writes keep their own position field, separate from the word writes.
                    this.PrepareToSetBitValueDataStartPos = 0;
                    this.RunSubAction();
                    break;
                case SubAction.SetBitRegisterValue:
                    string s = "";
                    string readRegStr = "";
                    int i = 0, passCount = 0;
                    i = PrepareToSetBitValueDataStartPos; 
                    passCount = 0;
                    // Same 20-entry batching as the word writes. With 25 entries the passes cover
                    // 0-19 and then 20-24.
                    for (; i < this.PrepareToSetBitValueData.Count && passCount < 20; i++, passCount++)
                    {
                        readRegStr = "";
                        // Only the first byte is tested: zero writes 0x00 and any nonzero byte
                        // writes 0x01, so a first byte of 0x05 gives NAME,1,0x01;.
                        if (this.PrepareToSetBitValueData[i].getRegisterValueHex()[0] == 0x00)
                            readRegStr = this.PrepareToSetBitValueData[i].RegisterName + ",1,0x00;";
                        else
                            readRegStr = this.PrepareToSetBitValueData[i].RegisterName + ",1,0x01;";

                        s += readRegStr;

                    }
                    byte[] command = System.Text.Encoding.Default.GetBytes(s);
                    byte[] responseData;
                    // Bit writes use the 4203 send, and its reply is not inspected.
                    if (this.asCommunication.Send4203Func(this.SlaveID, command, out responseData))
                    {
                        this.InvokeSyncOnProgressEvent(OnProgressSetBitValueEvent, CommProcessMgr.ProgressStatus.Completed, i, this.PrepareToSetBitValueData.Count);
                        // Entries remaining mean the limit of 20 was reached, so the position
                        // moves by 20 to equal i.
                        if (i < this.PrepareToSetBitValueData.Count)
                        {
                            this.PrepareToSetBitValueDataStartPos = this.PrepareToSetBitValueDataStartPos + 20;
                            this.CurrentSubAct = SubAction.SetBitRegisterValue;
                        }
                        else
                            this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        // Carried to listeners by the Failure case below.
                        this.CommunicationMsg = "0200.0007";
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    command = null;
                    responseData = null;
                    this.RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetBitValueEvent, this.CommunicationMsg, CommProcessMgr.ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetBitValueEvent, this.CommunicationMsg, CommProcessMgr.ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                default:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetBitValueEvent, this.CommunicationMsg, CommProcessMgr.ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion

        #region dispatch_ControllerSetBitValueMethod1Process()
        /// <summary>
        /// Applies the bit-write flow of dispatch_ControllerSetBitValueProcess to
        /// PrepareToSetBitValueDataMethod1. It raises the Method1 progress and finish events and
        /// shares PrepareToSetBitValueDataStartPos with that method.
        /// </summary>
        private void dispatch_ControllerSetBitValueMethod1Process()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    this.CommunicationMsg = "";
                    if (this.PrepareToSetBitValueDataMethod1.Count > 0)
                    {
                        this.CurrentSubAct = SubAction.SetBitRegisterValue;
                    }
                    else
                    {
                        this.CommunicationMsg = "There is no data to be set";
                        this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    // Shared position field, reset so the first pass begins at entry 0.
                    this.PrepareToSetBitValueDataStartPos = 0;
                    this.RunSubAction();
                    break;
                case SubAction.SetBitRegisterValue:
                    string s = "";
                    string readRegStr = "";
                    int i = 0, passCount = 0;
                    i = PrepareToSetBitValueDataStartPos;
                    passCount = 0;
                    // Batches of 20, with i left at the index after the last entry taken.
                    for (; i < this.PrepareToSetBitValueDataMethod1.Count && passCount < 20; i++, passCount++)
                    {
                        readRegStr = "";
                        // A first byte of zero writes 0x00, and anything else writes 0x01.
                        if (this.PrepareToSetBitValueDataMethod1[i].getRegisterValueHex()[0] == 0x00)
                            readRegStr = this.PrepareToSetBitValueDataMethod1[i].RegisterName + ",1,0x00;";
                        else
                            readRegStr = this.PrepareToSetBitValueDataMethod1[i].RegisterName + ",1,0x01;";

                        s += readRegStr;

                    }
                    byte[] command = System.Text.Encoding.Default.GetBytes(s);
                    byte[] responseData;
                    // A false result ends the job with the 0200.0007 message.
                    if (this.asCommunication.Send4203Func(this.SlaveID, command, out responseData))
                    {
                        this.InvokeSyncOnProgressEvent(OnProgressSetBitValueMethod1Event, CommProcessMgr.ProgressStatus.Completed, i, this.PrepareToSetBitValueDataMethod1.Count);
                        // Entries left over mean the limit of 20 was hit, so the position advances
                        // by 20 and this state runs again.
                        if (i < this.PrepareToSetBitValueDataMethod1.Count)
                        {
                            this.PrepareToSetBitValueDataStartPos = this.PrepareToSetBitValueDataStartPos + 20;
                            this.CurrentSubAct = SubAction.SetBitRegisterValue;
                        }
                        else
                            this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        this.CommunicationMsg = "0200.0007";
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    command = null;
                    responseData = null;
                    this.RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // Reports Success, including the empty-queue case with its message.
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetBitValueMethod1Event, this.CommunicationMsg, CommProcessMgr.ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetBitValueMethod1Event, this.CommunicationMsg, CommProcessMgr.ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                default:
                    this.InvokeAsyncOnFinishEvent<string>(OnFinishSetBitValueMethod1Event, this.CommunicationMsg, CommProcessMgr.ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion

        #region dispatch_ControllerGetBitValueProcess()
        /// <summary>
        /// Reads the bit registers listed in PrepareToReadBitValueData, 35 names per 4201 request,
        /// each asking for one item. BitRegUnpack.Unpack4201 decodes the replies into
        /// MonitorBitDictionary, which builds up across passes and is handed to
        /// OnFinishBitMonitorRegisterEvent; failures clear it first. Every finishing case sets
        /// FinishMonitoringBitRegister before the event is raised.
        /// </summary>
        private void dispatch_ControllerGetBitValueProcess()
        {
            string readRegStr = "";
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    if (this.PrepareToReadBitValueData.Count > 0)
                    {
                        this.CurrentSubAct = SubAction.ReadBitValue;
                    }
                    else
                        this.CurrentSubAct = SubAction.Sub_NoAction;
                    this.PrepareToReadBitValueDataStartPos = 0;
                    // Starts from an empty result set, so only this run's bits are reported.
                    this.MonitorBitDictionary.Clear();
                    this.RunSubAction();
                    break;
                case SubAction.ReadBitValue:
                    string s = "";
                    // Names in request order, passed with the reply so the decoder can match
                    // values to names.
                    List<string> readRegisterNameList = new List<string>();
                    int i = 0, passCount = 0;
                    i = PrepareToReadBitValueDataStartPos;
                    passCount = 0;
                    // Example with 40 names: the passes cover 0-34 and then 35-39, and i ends at
                    // 35 and then 40.
                    for (; i < this.PrepareToReadBitValueData.Count && passCount < 35; i++, passCount++)
                    {
                        readRegStr = "";
                        readRegisterNameList.Add(this.PrepareToReadBitValueData[i].RegisterName);
                        // Bits always ask for a single item, with no HC distinction.
                        readRegStr = readRegStr + this.PrepareToReadBitValueData[i].RegisterName + ",1" + ";";                       
                        s += readRegStr;                        
                    }
                    byte[] command = System.Text.Encoding.Default.GetBytes(s);
                    byte[] responseData = null;

                    // Records the sub-action name and the full request text through
                    // ErrorProcessor.Record before each send.
                    ErrorProcessor.Record(this.CurrentSubAct.ToString() + ", " + s);

                    if (this.asCommunication.Send4201Func(this.SlaveID, command, out responseData))
                    {
                        // Raised before decoding, so progress can be reported for a pass that then
                        // fails to unpack.
                        this.InvokeSyncOnProgressEvent(OnProgressBitMonitorRegisterEvent, CommProcessMgr.ProgressStatus.Completed, i, this.PrepareToReadBitValueData.Count);
                        // A false result from decoding, like a failed send, ends the job in
                        // Failure.
                        if (BitRegUnpack.Unpack4201(responseData, readRegisterNameList, ref MonitorBitDictionary))
                        {
                            if (i < this.PrepareToReadBitValueData.Count)
                            {
                                // The next pass starts at the first name not yet requested.
                                this.PrepareToReadBitValueDataStartPos = i;
                                this.CurrentSubAct = SubAction.ReadBitValue;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                        this.CurrentSubAct = SubAction.Failure;

                    readRegisterNameList = null;
                    this.RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // The flag is set before the success event is raised.
                    this.FinishMonitoringBitRegister = true;
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, BitRegisterEntry>>(OnFinishBitMonitorRegisterEvent, this.MonitorBitDictionary, CommProcessMgr.ResultStatus.Success); 
                    this.CheckMainAction();
                    break;
                // Partial results are dropped, so failure listeners get an empty dictionary.
                case SubAction.Failure:
                    this.FinishMonitoringBitRegister = true;
                    this.MonitorBitDictionary.Clear();
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, BitRegisterEntry>>(OnFinishBitMonitorRegisterEvent, this.MonitorBitDictionary, CommProcessMgr.ResultStatus.Failure); 
                    this.CheckMainAction();
                    break;
                // Any unhandled sub-action ends the same way as Failure.
                default:
                    this.FinishMonitoringBitRegister = true;
                    this.MonitorBitDictionary.Clear();
                    this.InvokeAsyncOnFinishEvent<Dictionary<string, BitRegisterEntry>>(OnFinishBitMonitorRegisterEvent, this.MonitorBitDictionary, CommProcessMgr.ResultStatus.Failure); 
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion
    }
}
