/*
 * Downloads the initial values of project variables to the connected controller in two phases
 * through the communication process manager. DownloadInitialValueAsync records the download item,
 * then fills three shared lists (BOOL, 2-byte, and up-to-4-byte variables) from the global
 * worksheets and from the POUs that AddProgramVariableToList collects. The bit phase sends the
 * BOOL registers with ExeSetBitValueMethod1 and reports progress from 0 to 50. Only when its
 * finish event reports Success does FinishSetBitValueEvent start the word phase, which sends the
 * 16- and 32-bit registers with ExeSetWordValueMethod1 and reports progress from 50 to 100. The
 * final DownloadStatus is set on the download item by whichever finish handler ends the chain.
 */
using static PelreLin.DranoVel.UIFramework.UIFrameworkManager;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DIAStudio.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Plc.Function.Programming.InitialValue
{
    using Task = System.Threading.Tasks.Task;
    public class OldDownloadInitialValue
    {
        /// <summary>
        /// Set by each DownloadInitialValueAsync call and read by the progress and finish handlers
        /// to report status.
        /// </summary>
        PelreLin.DranoVel.Product.Function.DownloadItem downloadItem = null;
        IspVarTypeSizer ispVarTypeSizer = null;
        PelreLin.DranoVel.Programming.Project.ProgrammingProject programmingProject = null;
        PelreLin.DranoVel.Communication.CommProcessMgr.CommProcessManager communicationProcessMgr = null;
        PelreLin.DranoVel.Programming.Project.Function.VarAddressManager varAddressManager = null;

        /// <summary>
        /// Filled by the Add* methods and read by the write phases: the bit phase reads this list,
        /// and the word phase reads the other two. Nothing clears them, so each call on the same
        /// instance appends to what earlier calls collected.
        /// </summary>
        List<Variable> variableBoolList = new List<Variable>();
        List<Variable> variable16BitsList = new List<Variable>();
        List<Variable> variable32BitsList = new List<Variable>();

        /// <summary>
        /// Only stores the collaborators; no variables are collected until
        /// DownloadInitialValueAsync runs.
        /// </summary>
        public OldDownloadInitialValue(IspVarTypeSizer ispVarTypeSizer, PelreLin.DranoVel.Programming.Project.ProgrammingProject programmingProject, PelreLin.DranoVel.Communication.CommProcessMgr.CommProcessManager communicationProcessMgr, PelreLin.DranoVel.Programming.Project.Function.VarAddressManager varAddressManager)
        {
            this.ispVarTypeSizer = ispVarTypeSizer;
            this.programmingProject = programmingProject;
            this.communicationProcessMgr = communicationProcessMgr;
            this.varAddressManager = varAddressManager;
        }

        public Task DownloadInitialValueAsync(PelreLin.DranoVel.Product.Function.DownloadItem downloadItem, CancellationToken cancellationToken = default)
        {
            this.downloadItem = downloadItem;
            // Global variables are collected before program variables, so their registers come
            // first in each write list.
            AddGlobalVariableToList();
            AddProgramVariableToList();
            // The returned task resolves after the bit phase's finish handler has run, which
            // includes starting the word phase. It does not wait for the word phase's own finish
            // event.
            return WriteBitRegisterAsync(cancellationToken);
        }

        private async Task WriteBitRegisterAsync(CancellationToken cancellationToken = default)
        {
            List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo> registerList = new List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo>();

            foreach (Variable variable in variableBoolList)
            {
                // A variable whose address contains an uppercase X is skipped as a whole, arrays
                // included; the check is case-sensitive.
                if (!variable.Address.Contains("X"))
                {
                    if (variable.DataType is ArrayType)
                    {
                        ArrayValue value = variable.InitialValue as ArrayValue;
                        // One address per array element, matched by index to ArrayValueList; an
                        // element whose address is empty is left out of the write.
                        IEnumerable<string> addressList = varAddressManager.GetAllArrayVarMemberAddress(variable);
                        for (int i = 0; i < value.ArrayValueList.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(addressList.ElementAt(i)))
                            {
                                PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo registerDataInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo()
                                {
                                    RegisterName = addressList.ElementAt(i),
                                };
                                short initialValueShort;
                                // ConvertBooleanToInt yields 0 or 1, so the element is written as
                                // register value 0 or 1.
                                if (short.TryParse(ConvertBooleanToInt(value.ArrayValueList[i]).ToString(), out initialValueShort))
                                { registerDataInfo.setRegisterValueInt(initialValueShort); }
                                else
                                { registerDataInfo.setRegisterValueInt((short)0); }
                                registerList.Add(registerDataInfo);
                            }
                        }
                    }
                    else
                    {
                        // A non-array variable is written only if it has a non-empty address of
                        // its own.
                        if (!string.IsNullOrEmpty(variable.Address))
                        {
                            PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo registerDataInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo()
                            {
                                RegisterName = variable.Address,
                            };
                            short initialValueShort;
                            if (short.TryParse(ConvertBooleanToInt(variable.InitialValue).ToString(), out initialValueShort))
                            { registerDataInfo.setRegisterValueInt(initialValueShort); }
                            else
                            { registerDataInfo.setRegisterValueInt((short)0); }
                            registerList.Add(registerDataInfo);
                        }
                    }
                }
            }
            // Completed by the finish event with true on Success and false otherwise, or with
            // false on cancellation. Only TrySetResult is used, so awaiting it ends normally
            // instead of throwing; the boolean itself is not read.
            var tcs = new TaskCompletionSource<bool>();
            // Cancellation only ends the wait. The write already handed to ExeSetBitValueMethod1
            // is not stopped here, and the download item's status is left unchanged.
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));
            Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> onFinished = (data, resultStatus) =>
            {
                // FinishSetBitValueEvent runs before the task is completed, so on Success the word
                // phase is started before the await returns.
                FinishSetBitValueEvent(data, resultStatus);
                tcs.TrySetResult(resultStatus == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success);
            };

            try
            {
                // Handlers are attached before ExeSetBitValueMethod1 so that events raised during
                // that call are not missed.
                communicationProcessMgr.OnProgressSetBitValueMethod1Event += OnProgressSetBitValueMethod1Event;
                communicationProcessMgr.OnFinishSetBitValueMethod1Event += onFinished;
                communicationProcessMgr.ExeSetBitValueMethod1(registerList);

                await tcs.Task;
            }
            finally
            {
                // Because the handlers are detached in finally, a finish event that arrives after
                // cancellation no longer reaches FinishSetBitValueEvent, so the word phase does
                // not start.
                onCancelled.Dispose();
                communicationProcessMgr.OnFinishSetBitValueMethod1Event -= onFinished;
                communicationProcessMgr.OnProgressSetBitValueMethod1Event -= OnProgressSetBitValueMethod1Event;
            }
        }

        int ConvertBooleanToInt(BaseInitialValue value)
        {
            // The comparison ignores case: "FALSE", "false" and "0" give 0, and anything else,
            // such as "TRUE", "1" or "2", gives 1.
            if (!value.ToString().ToUpper().Equals("FALSE") && (!value.ToString().ToUpper().Equals("0")))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        void FinishSetBitValueEvent(string data, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status)
        {
            // Only Success moves on to the word phase; Failure and any other status end the
            // download as failed with the localized failure description.
            if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
            {
                WriteWordRegister();
            }
            else if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Failure)
            {
                downloadItem.Description = LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Failure);
            }
            else
            {
                downloadItem.Description = LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Failure);
            }
        }

        private void OnProgressSetBitValueMethod1Event(PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus arg1, int count, int total)
        {
            // The bit phase covers the first half of the progress bar. For example, 30 of 120
            // registers gives 12.5, and Convert.ToInt32 rounds half to even, giving 12.
            double percent = (Convert.ToDouble(count) / Convert.ToDouble(total)) * 50;
            downloadItem.SetStatus(Convert.ToInt32(percent));
        }

        /// <summary>
        /// 確認變數是否為特殊值，如2#，8#，16#
        /// </summary>
        /// <param name="initialValue">要轉換的變數初始值</param>
        /// <returns>轉換後的變數值，無法轉換則不會轉換</returns>
        string CheckFor16bitsInitialValueString(string initialValue)
        {
            string value;

            // The prefix is stripped before conversion, so "2#1010" passes "1010" and "16#FF"
            // passes "FF". The Try call's return is not checked, so the result is whatever it
            // writes to value. Text without one of the three prefixes is returned unchanged.
            if (initialValue.StartsWith("2#"))
            {
                Conversion.TryBinaryToDecimal(initialValue.Substring(2, initialValue.Length - 2), BitSize.Bit16, out value);
            }
            else if (initialValue.StartsWith("8#"))
            {
                Conversion.TryOctalToDecimal(initialValue.Substring(2, initialValue.Length - 2), BitSize.Bit16, out value);
            }
            else if (initialValue.StartsWith("16#"))
            {
                Conversion.TryHexToDecimal(initialValue.Substring(3, initialValue.Length - 3), BitSize.Bit16, out value);
            }
            else
            {
                value = initialValue;
            }

            return value;
        }

        /// <summary>
        /// Handles prefixes the same way as CheckFor16bitsInitialValueString but converts with
        /// BitSize.Bit32 for the 32-bit list.
        /// </summary>
        string CheckFor32bitsInitialValueString(string initialValue)
        {
            string value;

            if (initialValue.StartsWith("2#"))
            {
                Conversion.TryBinaryToDecimal(initialValue.Substring(2, initialValue.Length - 2), BitSize.Bit32, out value);
            }
            else if (initialValue.StartsWith("8#"))
            {
                Conversion.TryOctalToDecimal(initialValue.Substring(2, initialValue.Length - 2), BitSize.Bit32, out value);
            }
            else if (initialValue.StartsWith("16#"))
            {
                Conversion.TryHexToDecimal(initialValue.Substring(3, initialValue.Length - 3), BitSize.Bit32, out value);
            }
            else
            {
                value = initialValue;
            }

            return value;
        }

        void WriteWordRegister()
        {
            // Attached per call and removed in FinishSetWordValueEvent; attaching them before
            // ExeSetWordValueMethod1 means events raised during that call are caught.
            communicationProcessMgr.OnFinishSetWordValueMethod1Event += FinishSetWordValueEvent;
            communicationProcessMgr.OnProgressSetWordValueMethod1Event += OnProgressSetWordValueMethod1Event;

            // The 16-bit variables are added before the 32-bit ones, and both go out together in
            // one ExeSetWordValueMethod1 call.
            List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo> registerList = new List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo>();

            foreach (Variable variable in variable16BitsList)
            {
                if (!variable.Address.Contains("X"))
                {
                    if (variable.DataType is ArrayType)
                    {
                        ArrayValue value = variable.InitialValue as ArrayValue;
                        IEnumerable<string> addressList = varAddressManager.GetAllArrayVarMemberAddress(variable);
                        for (int i = 0; i < value.ArrayValueList.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(addressList.ElementAt(i)))
                            {
                                PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo registerDataInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo();
                                registerDataInfo.RegisterName = addressList.ElementAt(i);
                                short outputShort;
                                ushort outputUShort;
                                // The value is tried as short first, then as ushort, else it
                                // becomes 0. For example, "-5" is sent signed, "40000" exceeds
                                // short and is sent unsigned, and "70000" fits neither and is sent
                                // as 0.
                                if (short.TryParse(CheckFor16bitsInitialValueString(value.ArrayValueList[i].ToString()), out outputShort))
                                { registerDataInfo.setRegisterValueInt(outputShort); }
                                else if (ushort.TryParse(CheckFor16bitsInitialValueString(value.ArrayValueList[i].ToString()), out outputUShort))
                                { registerDataInfo.setRegisterValueUInt(outputUShort); }
                                else
                                { registerDataInfo.setRegisterValueInt((short)0); }
                                registerList.Add(registerDataInfo);
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(variable.Address))
                        {
                            PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo registerDataInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo();
                            registerDataInfo.RegisterName = variable.Address;
                            short outputShort;
                            ushort outputUShort;
                            if (short.TryParse(CheckFor16bitsInitialValueString(variable.InitialValue.ToString()), out outputShort))
                            { registerDataInfo.setRegisterValueInt(outputShort); }
                            else if (ushort.TryParse(CheckFor16bitsInitialValueString(variable.InitialValue.ToString()), out outputUShort))
                            { registerDataInfo.setRegisterValueUInt(outputUShort); }
                            else
                            { registerDataInfo.setRegisterValueInt((short)0); }
                            registerList.Add(registerDataInfo);
                        }
                    }
                }
            }

            foreach (Variable variable in variable32BitsList)
            {
                if (!variable.Address.Contains("X"))
                {
                    if (variable.DataType is ArrayType)
                    {
                        ArrayValue value = variable.InitialValue as ArrayValue;
                        IEnumerable<string> addressList = varAddressManager.GetAllArrayVarMemberAddress(variable);
                        // AddArrayTypeToList admits only arrays whose base type is elementary, so
                        // this cast gives a non-null type.
                        ElementaryType arrayBaseType = (variable.DataType as ArrayType).BaseType as ElementaryType;
                        for (int i = 0; i < value.ArrayValueList.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(addressList.ElementAt(i)))
                            {
                                PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo registerDataInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo();
                                registerDataInfo.RegisterName = addressList.ElementAt(i);
                                string outputString = CheckFor32bitsInitialValueString(value.ArrayValueList[i].ToString());
                                // float.TryParse uses the invariant culture, so the decimal
                                // separator is always a dot.
                                if (arrayBaseType.DataType == ElementaryDataType.REAL)
                                {
                                    float outputFloat;
                                    // AllowThousands also accepts group separators, so "1,234.5"
                                    // parses as 1234.5; text that cannot be parsed writes 0.
                                    if (float.TryParse(outputString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out outputFloat))
                                    { registerDataInfo.setRegisterValueReal(outputFloat); }
                                    else
                                    { registerDataInfo.setRegisterValueReal(0); }
                                }
                                else
                                {
                                    int outputInt;
                                    // Non-REAL values use int.TryParse with the current culture;
                                    // text outside the int range, such as "3000000000", writes 0.
                                    if (int.TryParse(outputString, out outputInt))
                                    { registerDataInfo.setRegisterValueDInt(outputInt); }
                                    else
                                    { registerDataInfo.setRegisterValueDInt(0); }
                                }
                                registerList.Add(registerDataInfo);
                            }
                        }

                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(variable.Address))
                        {
                            PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo registerDataInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo();
                            registerDataInfo.RegisterName = variable.Address;
                            // Non-array variables in this list came in through
                            // AddElementaryTypeToList, so DataType is elementary here.
                            ElementaryType type = variable.DataType as ElementaryType;
                            string outputString = CheckFor32bitsInitialValueString(variable.InitialValue.ToString());
                            if (type.DataType == ElementaryDataType.REAL)
                            {
                                float outputFloat;
                                if (float.TryParse(outputString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out outputFloat))
                                { registerDataInfo.setRegisterValueReal(outputFloat); }
                                else
                                { registerDataInfo.setRegisterValueReal(0); }
                            }
                            else if (type is StringType)
                            {
                                byte[] value = Encoding.Default.GetBytes(outputString);
                                registerDataInfo.setRegisterStringValue(value);
                            }
                            else
                            {
                                int outputInt;
                                if (int.TryParse(outputString, out outputInt))
                                { registerDataInfo.setRegisterValueDInt(outputInt); }
                                else
                                { registerDataInfo.setRegisterValueDInt(0); }
                            }
                            registerList.Add(registerDataInfo);
                        }
                    }
                }
            }

            // Starts the word write; completion is reported through FinishSetWordValueEvent rather
            // than through a return value.
            communicationProcessMgr.ExeSetWordValueMethod1(registerList);
        }

        void FinishSetWordValueEvent(string arg1, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status)
        {
            // Success here marks the end of a complete download; any other status marks the
            // download as failed.
            if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
            {
                downloadItem.SetStatus(DownloadStatus.Success);
            }
            else if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Failure)
            {
                downloadItem.Description = LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Failure);
            }
            else
            {
                downloadItem.Description = LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Failure);
            }

            // Detaching here lets the next WriteWordRegister attach the handlers again without
            // them running twice.
            communicationProcessMgr.OnFinishSetWordValueMethod1Event -= FinishSetWordValueEvent;
            communicationProcessMgr.OnProgressSetWordValueMethod1Event -= OnProgressSetWordValueMethod1Event;
        }

        private void OnProgressSetWordValueMethod1Event(PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus arg1, int count, int total)
        {
            // The word phase fills the second half of the progress bar: 60 of 120 registers gives
            // 25, reported as 75.
            double percent = (Convert.ToDouble(count) / Convert.ToDouble(total)) * 50;
            downloadItem.SetStatus(50 + Convert.ToInt32(percent));
        }

        void AddGlobalVariableToList()
        {
            foreach (PelreLin.DranoVel.Programming.Project.VariableWorkSheet.VarWorkSheet varWorkSheet in programmingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                // Worksheets with exactly these names (the match is case-sensitive) are left out;
                // every other global worksheet is collected.
                if (varWorkSheet.Name.Equals("CANopen_Tag_Table") || varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table"))
                { }
                else
                { AddVariableToList(varWorkSheet); }
            }
        }
        
        void AddVariableToList(PelreLin.DranoVel.Programming.Project.VariableWorkSheet.VarWorkSheet varWorkSheet)
        {
            foreach (PelreLin.DranoVel.Tag.Variable variable in varWorkSheet.VariableWorkSheet)
            {
                // Derived and string types are skipped before the empty-value check. Of the
                // remaining types, only elementary and array types are collected, and a variable
                // whose initial value text is empty is not written.
                if (variable.DataType is DerivedType)
                { continue; }
                else if (variable.DataType is StringType)
                { continue; }

                if (string.IsNullOrEmpty(variable.InitialValue.ToString()))
                { continue; }
                else if (variable.DataType is ElementaryType)
                {
                    AddElementaryTypeToList(variable);
                }
                else if (variable.DataType is ArrayType)
                {
                    AddArrayTypeToList(variable);
                }
            }
        }

        void AddElementaryTypeToList(PelreLin.DranoVel.Tag.Variable variable)
        {
            // A BOOL goes to the bit list regardless of its byte size.
            if ((variable.DataType as ElementaryType).DataType == ElementaryDataType.BOOL)
            { variableBoolList.Add(variable); }
            else
            {
                // Every other non-BOOL elementary type of at most 4 bytes goes to the 32-bit list;
                // larger types are not written. Arrays, by contrast, are placed only when their
                // base type is exactly 2 or 4 bytes.
                if (ispVarTypeSizer.GetTypeSizeInBytes(variable.DataType) == 2)
                {
                    variable16BitsList.Add(variable);
                }
                else if (ispVarTypeSizer.GetTypeSizeInBytes(variable.DataType) <= 4)
                {
                    variable32BitsList.Add(variable);
                }
            }
        }

        void AddArrayTypeToList(PelreLin.DranoVel.Tag.Variable variable)
        {
            ArrayType variableType = (variable.DataType as ArrayType);
            // Arrays whose base type is not elementary are not written.
            if (!(variableType.BaseType is ElementaryType))
            { return; }
            // A BOOL array goes to the bit list as a whole; the bit phase then writes one register
            // per element address.
            if ((variableType.BaseType as ElementaryType).DataType == ElementaryDataType.BOOL)
            { variableBoolList.Add(variable); }
            else
            {
                if (ispVarTypeSizer.GetTypeSizeInBytes(variableType.BaseType) == 2)
                {
                    variable16BitsList.Add(variable);
                }
                else if (ispVarTypeSizer.GetTypeSizeInBytes(variableType.BaseType) == 4)
                {
                    variable32BitsList.Add(variable);
                }
            }
        }

        void AddProgramVariableToList()
        {
            // Only POUs returned by GetAllProgramPouInTask that are also marked Active contribute
            // their variable worksheets.
            foreach (PelreLin.DranoVel.Programming.Project.Type.POU pou in programmingProject.TaskManager.GetAllProgramPouInTask())
            {
                if (!pou.Active)
                { continue; }
                AddVariableToList(pou.GetVarWorkSheet());
            }
        }
    }
}
