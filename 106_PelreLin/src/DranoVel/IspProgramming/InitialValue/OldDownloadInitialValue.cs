/*
 * Writes the initial values of global and program variables to a device in two chained phases: bit
 * registers first, then word registers. DoDownloadInitialValue sorts eligible variables into BOOL,
 * 16-bit and 32-bit lists, then WriteBitRegister subscribes to the communication manager's bit
 * events and starts the bit write. When the bit finish event reports success, its handler starts
 * WriteWordRegister, which writes the 16-bit and 32-bit lists together. Only the word finish event
 * can mark the download item Success. Progress is split so the bit phase reports 0 to 50 and the
 * word phase 50 to 100.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using System.Collections.Generic;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;
using System;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.UIFramework;
using System.Linq;
using System.Globalization;
using PelreLin.DranoVel.IspProgramming.Project;
using POU = PelreLin.DranoVel.Programming.Project.Type.POU;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;

namespace PelreLin.DranoVel.IspProgramming.InitialValue
{
    public class OldDownloadInitialValue : IDownloadInitialValue
    {
        /// <summary>
        /// Receives progress percentages, the final status and, on failure, a localized
        /// description.
        /// </summary>
        private DownloadItem downloadItem;
        private IspVarTypeSizer ispVarTypeSizer;
        private ProgrammingProject programmingProject;
        private CommProcessManager communicationProcessMgr;
        private VarAddressManager varAddressManager;

        /// <summary>
        /// Filled only by AddElementaryTypeToList and AddArrayTypeToList. A variable sits in at
        /// most one list, chosen by its element type and byte size.
        /// </summary>
        private List<Variable> variableBoolList = new List<Variable>();
        private List<Variable> variable16BitsList = new List<Variable>();
        private List<Variable> variable32BitsList = new List<Variable>();

        public OldDownloadInitialValue(DownloadItem downloadItem, IspVarTypeSizer ispVarTypeSizer, ProgrammingProject programmingProject, CommProcessManager communicationProcessMgr, VarAddressManager varAddressManager)
        {
            this.downloadItem = downloadItem;
            this.ispVarTypeSizer = ispVarTypeSizer;
            this.programmingProject = programmingProject;
            this.communicationProcessMgr = communicationProcessMgr;
            this.varAddressManager = varAddressManager;
        }

        public void DoDownloadInitialValue()
        {
            AddGlobalVariableToList();
            AddProgramVariableToList();
            WriteBitRegister();
        }

        private void WriteBitRegister()
        {
            // Handlers are attached before the write starts so no finish or progress notification
            // is missed; FinishSetBitValueEvent detaches them again.
            communicationProcessMgr.OnFinishSetBitValueMethod1Event += new Action<string, ResultStatus>(FinishSetBitValueEvent);
            communicationProcessMgr.OnProgressSetBitValueMethod1Event += new Action<ProgressStatus, int, int>(OnProgressSetBitValueMethod1Event);

            List<RegisterDataInfo> registerBitList = new List<RegisterDataInfo>();

            // Get bit variable input address and value
            foreach (Variable variable in variableBoolList)
            {
                // Variables whose address text contains an uppercase X are left out of the write
                // entirely, array or not.
                if (!variable.Address.Contains("X"))
                {
                    if (variable.DataType is ArrayType)
                    {
                        // The initial value must be an ArrayValue with no more elements than there
                        // are member addresses. ElementAt throws ArgumentOutOfRangeException when
                        // the address sequence is shorter.
                        ArrayValue arrayValue = variable.InitialValue as ArrayValue;
                        IEnumerable<string> arrayMemberAddress = varAddressManager.GetAllArrayVarMemberAddress(variable);
                        for (int i = 0; i < arrayValue.ArrayValueList.Count; i++)
                        {
                            RegisterDataInfo registerDataInfo = new RegisterDataInfo();
                            // Value i goes to member address i, so both sequences must list
                            // members in the same order.
                            registerDataInfo.RegisterName = arrayMemberAddress.ElementAt(i);
                            registerDataInfo.setRegisterValueInt(Convert.ToInt16(ConvertBooleanToInt(arrayValue.ArrayValueList[i])));
                            registerBitList.Add(registerDataInfo);
                        }
                    }
                    else
                    {
                        RegisterDataInfo registerDataInfo = new RegisterDataInfo();
                        registerDataInfo.RegisterName = variable.Address;
                        // Each bit register receives 0 or 1 from ConvertBooleanToInt, widened to a
                        // 16-bit integer.
                        registerDataInfo.setRegisterValueInt(Convert.ToInt16(ConvertBooleanToInt(variable.InitialValue)));
                        registerBitList.Add(registerDataInfo);
                    }
                }
            }
            // The outcome is not read here. It arrives through FinishSetBitValueEvent, which
            // decides whether the word phase runs.
            communicationProcessMgr.ExeSetBitValueMethod1(registerBitList);
        }

        private int ConvertBooleanToInt(BaseInitialValue arrayValue)
        {
            // Only the exact uppercase text FALSE maps to 0; every other text, such as TRUE, False
            // or 0, maps to 1. It is called for single values and array elements alike.
            return arrayValue.ToString().Equals("FALSE") ? 0 : 1;
        }

        private void FinishSetBitValueEvent(string arg1, ResultStatus status)
        {
            // Success chains straight into the word phase. Every other status, including
            // ERROR_BY_INS, marks the download failed with a localized message, and the word phase
            // never starts.
            if (status == ResultStatus.Success)
            {
                WriteWordRegister();
            }
            else if (status == ResultStatus.ERROR_BY_INS)
            {
                downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Failure);
            }
            else
            {
                downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Failure);
            }
            // Detaching with new delegate instances works because delegates with the same target
            // and method compare equal. This runs after WriteWordRegister has started the word
            // phase, so both phases' handlers are briefly attached together.
            communicationProcessMgr.OnFinishSetBitValueMethod1Event -= new Action<string, ResultStatus>(FinishSetBitValueEvent);
            communicationProcessMgr.OnProgressSetBitValueMethod1Event -= new Action<ProgressStatus, int, int>(OnProgressSetBitValueMethod1Event);
        }

        private void OnProgressSetBitValueMethod1Event(ProgressStatus arg1, int count, int total)
        {
            // Maps bit-phase progress onto the first half of the bar: 3 of 10 gives 30 percent,
            // halved to 15. Convert.ToInt32 rounds halves to even, so 12.5 reports 12. A total of
            // 0 makes the ratio NaN or infinite, which Convert.ToInt32 rejects with
            // OverflowException.
            var percentOfProgressBar = (Convert.ToDouble(count) / Convert.ToDouble(total)) * 100.0;
            downloadItem.SetStatus(Convert.ToInt32(percentOfProgressBar / 2.0));
        }

        private void WriteWordRegister()
        {
            // Attached inside the bit phase's success path, so word events are handled only once
            // the bit phase has succeeded.
            communicationProcessMgr.OnFinishSetWordValueMethod1Event += new Action<string, ResultStatus>(FinishSetWordValueEvent);
            communicationProcessMgr.OnProgressSetWordValueMethod1Event += new Action<ProgressStatus, int, int>(OnProgressSetWordValueMethod1Event);

            List<RegisterDataInfo> registerWordList = new List<RegisterDataInfo>();

            // Get 16 bits variable input address and value
            foreach (Variable variable in variable16BitsList)
            {
                // The same X address exclusion applies to the 16-bit and 32-bit lists.
                if (!variable.Address.Contains("X"))
                {
                    if (variable.DataType is ArrayType)
                    {
                        ArrayValue arrayValue = variable.InitialValue as ArrayValue;
                        IEnumerable<string> arrayMemberAddress = varAddressManager.GetAllArrayVarMemberAddress(variable);
                        for (int i = 0; i < arrayValue.ArrayValueList.Count; i++)
                        {
                            RegisterDataInfo registerDataInfo = new RegisterDataInfo();
                            registerDataInfo.RegisterName = arrayMemberAddress.ElementAt(i);
                            // The text is read as a 32-bit integer and its low 16 bits are kept,
                            // so signed and unsigned 16-bit values both fit. A non-number throws
                            // FormatException.
                            registerDataInfo.setRegisterValueInt(unchecked((short)Convert.ToInt32(arrayValue.ArrayValueList[i].ToString())));
                            registerWordList.Add(registerDataInfo);
                        }
                    }
                    else
                    {
                        RegisterDataInfo registerDataInfo = new RegisterDataInfo();
                        registerDataInfo.RegisterName = variable.Address;
                        // For example, the text 65535 parses to 65535 and truncates to -1, while
                        // -1 stays -1. Text beyond the Int32 range throws OverflowException.
                        registerDataInfo.setRegisterValueInt(unchecked((short)Convert.ToInt32(variable.InitialValue.ToString())));
                        registerWordList.Add(registerDataInfo);
                    }
                }
            }

            // Get 32 bits variable input address and value
            foreach (Variable variable in variable32BitsList)
            {
                if (!variable.Address.Contains("X"))
                {
                    if (variable.DataType is ArrayType)
                    {
                        ArrayValue arrayValue = variable.InitialValue as ArrayValue;
                        IEnumerable<string> arrayMemberAddress = varAddressManager.GetAllArrayVarMemberAddress(variable);
                        // AddArrayTypeToList takes only arrays of an elementary base type.
                        BaseType baseType = (variable.DataType as ArrayType).BaseType;
                        ElementaryType elementaryType = baseType as ElementaryType;
                        for (int i = 0; i < arrayValue.ArrayValueList.Count; i++)
                        {
                            RegisterDataInfo registerDataInfo = new RegisterDataInfo();
                            registerDataInfo.RegisterName = arrayMemberAddress.ElementAt(i);
                            // Each element chooses REAL or integer encoding from the array's base
                            // type, which is the same for every element.
                            if (elementaryType.DataType == ElementaryDataType.REAL)
                            {
                                // Convert.ToSingle parses using the invariant culture, so the
                                // decimal separator is always a dot.
                                registerDataInfo.setRegisterValueReal(Convert.ToSingle(arrayValue.ArrayValueList[i].ToString(), CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                // Non-REAL 4-byte elements are written as 32-bit integers; text
                                // above 2147483647 throws OverflowException.
                                registerDataInfo.setRegisterValueDInt(Convert.ToInt32(arrayValue.ArrayValueList[i].ToString()));
                            }
                            registerWordList.Add(registerDataInfo);
                        }
                    }
                    else
                    {
                        RegisterDataInfo registerDataInfo = new RegisterDataInfo();
                        registerDataInfo.RegisterName = variable.Address;

                        // The cast cannot yield null here because only AddElementaryTypeToList
                        // puts non-array variables in this list.
                        ElementaryType elementaryType = variable.DataType as ElementaryType;
                        if (elementaryType.DataType == ElementaryDataType.REAL)
                        {
                            registerDataInfo.setRegisterValueReal(Convert.ToSingle(variable.InitialValue.ToString(), CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            registerDataInfo.setRegisterValueDInt(Convert.ToInt32(variable.InitialValue.ToString()));
                        }
                        registerWordList.Add(registerDataInfo);
                    }
                }
            }

            // 16-bit and 32-bit entries travel in one list, 16-bit ones first, and the result
            // arrives through FinishSetWordValueEvent.
            communicationProcessMgr.ExeSetWordValueMethod1(registerWordList);
        }

        private void FinishSetWordValueEvent(string arg1, ResultStatus status)
        {
            // This is the only place the download item is marked Success; any other status marks
            // it failed with the localized failure text.
            if (status == ResultStatus.Success)
            {
                downloadItem.SetStatus(DownloadStatus.Success);
            }
            else if (status == ResultStatus.ERROR_BY_INS)
            {
                downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Failure);
            }
            else
            {
                downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                downloadItem.SetStatus(DownloadStatus.Failure);
            }
            communicationProcessMgr.OnFinishSetWordValueMethod1Event -= new Action<string, ResultStatus>(FinishSetWordValueEvent);
            communicationProcessMgr.OnProgressSetWordValueMethod1Event -= new Action<ProgressStatus, int, int>(OnProgressSetWordValueMethod1Event);
        }

        private void OnProgressSetWordValueMethod1Event(ProgressStatus arg1, int count, int total)
        {
            var percentOfProgressBar = (Convert.ToDouble(count) / Convert.ToDouble(total)) * 100.0;
            // Offsets word-phase progress into the second half: 3 of 10 gives 30 percent, halved
            // to 15 and reported as 65. The same rounding and zero-total rules as the bit phase
            // apply.
            downloadItem.SetStatus(50 + Convert.ToInt32(percentOfProgressBar / 2.0));
        }

        private void AddGlobalVariableToList()
        {
            foreach (VarWorkSheet varWorkSheet in programmingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                // Worksheets with these exact, case-sensitive names are not downloaded.
                if (!varWorkSheet.Name.Equals("CANopen_Tag_Table") &&
                        !varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") &&
                        !varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table"))
                {
                    AddVariableToList(varWorkSheet);
                }
            }
        }

        private void AddVariableToList(VarWorkSheet varWorkSheet)
        {
            foreach (Variable variable in varWorkSheet.VariableWorkSheet)
            {
                // Derived and string types are skipped, as is any variable whose initial value
                // prints as empty. The initial value is read only after both type checks pass, and
                // a null InitialValue there throws NullReferenceException.
                if (!(variable.DataType is DerivedType) &&
                !(variable.DataType is StringType) &&
                !string.IsNullOrEmpty(variable.InitialValue.ToString()))
                {
                    // Types that are neither elementary nor array are ignored.
                    if (variable.DataType is ElementaryType)
                    {
                        AddElementaryTypeToList(variable);
                    }
                    else if (variable.DataType is ArrayType)
                    {
                        AddArrayTypeToList(variable);
                    }
                }
            }
        }

        private void AddElementaryTypeToList(Variable variable)
        {
            ElementaryType type = variable.DataType as ElementaryType;
            if (type.DataType == ElementaryDataType.BOOL)
            {
                variableBoolList.Add(variable);
            }
            else
            {
                // Any other non-BOOL elementary type of at most 4 bytes goes to the 32-bit list;
                // larger types are not written.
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

        private void AddArrayTypeToList(Variable variable)
        {
            ArrayType type = variable.DataType as ArrayType;
            // Arrays whose base type is not elementary are not downloaded.
            ElementaryType child = type.BaseType as ElementaryType;
            if (child == null)
            {
                return;
            }
            // BOOL arrays go to the bit list, where each element becomes its own bit register.
            if (child.DataType == ElementaryDataType.BOOL)
            {
                variableBoolList.Add(variable);
            }
            else
            {
                if (ispVarTypeSizer.GetTypeSizeInBytes(type.BaseType) == 2)
                {
                    variable16BitsList.Add(variable);
                }
                else if (ispVarTypeSizer.GetTypeSizeInBytes(type.BaseType) == 4)
                {
                    variable32BitsList.Add(variable);
                }
            }
        }

        private void AddProgramVariableToList()
        {
            // Only program POUs are read here, each through its own variable worksheet, filtered
            // by the same rules as globals.
            foreach (POU pou in programmingProject.PouManager.GetProgramPouList())
            {
                AddVariableToList(pou.GetVarWorkSheet());
            }
        }
    }
}
