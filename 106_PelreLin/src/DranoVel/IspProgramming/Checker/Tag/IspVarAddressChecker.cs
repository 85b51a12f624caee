#region using

using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Collections.Generic;
using System.Linq;

#endregion using

namespace PelreLin.DranoVel.IspProgramming.Checker.Tag
{
    /// <summary>
    /// One occurrence of a variable in a sheet. line counts from 1 over every row in the sheet,
    /// including rows that have no address.
    /// </summary>
    public class VarInfo
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string WorkSheetName { get; set; }
        public int line { get; set; }
    }

    public class IspVarAddressChecker : VarAddressChecker
    {
        private AddressManager addressManager;

        // The key is regular name of address expression (For example: "%MD0", "%MX9.1")
        private Dictionary<string, List<VarInfo>> addressList = new Dictionary<string, List<VarInfo>>(System.StringComparer.OrdinalIgnoreCase);
        // The key is regular name of address expression (For example: "%MD0", "%MX9.1")
        private HashSet<string> dupAddressList = new HashSet<string>();

        public IspVarAddressChecker(AddressManager addressManager)
        {
            this.addressManager = addressManager;
        }

        /// <summary>
        /// Cache the address usage information of the specified list.
        /// </summary>
        /// <param name="list">The regular address expression list. 
        /// (For example: {"%MD0", "%MD2", "%MW8", "%MW9"})</param>
        /// <param name="varInfo">The information of the variable that according to this address.</param>
        private void CacheAddressUsage(IEnumerable<string> list, VarInfo varInfo)
        {

            // The first user of an address creates the entry. Any later user marks the address as
            // duplicated, whichever sheet it is in.
            foreach (string addr in list)
            {
                if (addressList.ContainsKey(addr))
                {
                    addressList[addr].Add(varInfo);
                    dupAddressList.Add(addr);
                }
                else
                {
                    addressList[addr] = new List<VarInfo>() { varInfo };
                }
            }
        }

        /// <summary>
        /// Check the duplicated address of variables in specific variable worksheet.
        /// </summary>
        /// <param name="varWorkSheet">The variable worksheet</param>
        /// <param name="typeSizer">The type sizer of IEC61131</param>
        private void CheckVariableWorkSheet(VarWorkSheet varWorkSheet, IspVarTypeSizer typeSizer)
        {
            int line = 1;

            // For all variable
            foreach (PelreLin.DranoVel.Tag.Variable variable in varWorkSheet.VariableWorkSheet)
            {
                // If address is not empty.
                if (string.IsNullOrEmpty(variable.Address) == false &&
                    this.addressManager.IsValidUserKeyinVarAddressInTag(variable.Address, false))
                {
                    PelreLin.DranoVel.Programming.Address.Addressing createdAddressing = null;
                    string checkedAddress = variable.Address;
                    // Check if address is disaplyed according to octalNumberSystem mode
                    if (this.addressManager.IsDeviceDisplayOct(checkedAddress, ref createdAddressing))
                    {
                        // The device's octal display digits are parsed as base 8 and turned back
                        // into decimal before validation. For example, a displayed length of "17"
                        // becomes 15.
                        checkedAddress = createdAddressing.Location + System.Convert.ToInt32(createdAddressing.Length, 8);
                    }
                    // Check if the address can be created.
                    if (this.addressManager.ValidateAddressFormatInTag(checkedAddress, out createdAddressing))
                    {
                        // Calcuate the size (counts of word).
                        int size = typeSizer.GetTypeSizeInWords(variable.DataType);

                        // If the data type is bool type (bool or bool array type)
                        if (this.IsBoolType(variable.DataType))
                        {
                            // If has array type (x DIM array), count x * size
                            if (variable.DataType is ArrayType)
                            {
                                size = (variable.DataType as ArrayType).GetArrayCount();
                            }

                            // Get the bit address list of variable.
                            List<string> replacedAddressList = createdAddressing.GetRangeAddress(count: size, unit: SizeUnit.X).ToList();

                            for (int i = 0; i < replacedAddressList.Count; i++)
                            {
                                string parsedAddr = replacedAddressList[i];

                                // Each expanded bit address is turned back into octal display
                                // form, so keys match how octal devices are written.
                                if (this.addressManager.IsDeviceDisplayOct(replacedAddressList[i], ref createdAddressing))
                                {
                                    parsedAddr = createdAddressing.Location + System.Convert.ToString(int.Parse(createdAddressing.Length), 8);
                                }

                                replacedAddressList[i] = parsedAddr;
                            }

                            CacheAddressUsage(replacedAddressList, new VarInfo() { Name = variable.Name, Address = variable.Address, WorkSheetName = varWorkSheet.Name, line = line });
                        }
                        // Others.
                        else
                        {
                            // Non-bool types use as many consecutive words as the type size, so
                            // overlaps between multi-word variables are found word by word.
                            IEnumerable<string> replacedAddressList = createdAddressing.GetRangeAddress(count: size, unit: SizeUnit.W);

                            CacheAddressUsage(replacedAddressList, new VarInfo() { Name = variable.Name, Address = variable.Address, WorkSheetName = varWorkSheet.Name, line = line });
                        }
                    }

                }
                line++;
            }
        }

        /// <summary>
        /// Check duplicate address of all variables in specific porject.
        /// </summary>
        /// <param name="project">The project object.</param>
        /// <returns>The duplicate address error list</returns>
        public override IEnumerable<ErrorMessage> CheckDuplicateAddress(ProgrammingProject project)
        {
            IspVarTypeSizer typeSizer = new IspVarTypeSizer(project);
            List<ErrorMessage> errorList = new List<ErrorMessage>();

            // The caches are instance state, so they are cleared both before and after the run,
            // even if it throws. A later call must not see stale entries.
            try
            {
                // Clear (reset) cached varriable address.
                this.addressList.Clear();
                this.dupAddressList.Clear();

                // For all global variable worksheets of project.
                foreach (GlobalVarWorkSheet worksheet in project.GlobalVarManager.GlobalVarWorkSheetList)
                {
                    this.CheckVariableWorkSheet(worksheet, typeSizer);
                }

                // For all program POU's variable worksheets of project
                foreach (POU pou in project.PouManager.GetProgramPouList())
                {
                    this.CheckVariableWorkSheet(pou.GetVarWorkSheet(), typeSizer);
                }

                List<VarInfo> dupList = new List<VarInfo>();
                foreach (string addr in this.dupAddressList)
                {
                    foreach (VarInfo info in this.addressList[addr])
                    {
                        // Each variable is reported once, keyed by sheet and name, even when it
                        // overlaps at several addresses.
                        if (dupList.Any(x => x.WorkSheetName == info.WorkSheetName && x.Name == info.Name) == false)
                        {
                            dupList.Add(info);
                        }
                    }
                }

                foreach (VarInfo info in dupList)
                {
                    SourceType type = SourceType.LocalVar;
                    // A sheet name that matches a global sheet is reported as a global variable,
                    // and any other name as a POU variable.
                    if (project.GlobalVarManager.IsVarWorkSheetExist(info.WorkSheetName))
                    {
                        type = SourceType.GlobalVar;
                    }

                    ErrorMessage message = new ErrorMessage()
                    {
                        Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_ADDR_DUPLICATE") + ": " + info.Address,
                        ErrorCode = "0500.0049",
                        Line = info.line,
                        ErrorItem = info.Name,
                        Source = info.WorkSheetName,
                        ItemType = ErrorListItemType.Error,
                        SourceType = type,
                    };
                    errorList.Add(message);
                }
            }
            finally
            {
                // Clear (reset) cached varriable address.
                this.addressList.Clear();
                this.dupAddressList.Clear();
            }

            return errorList;
        }

        /// <summary>
        /// Check if the base type is bool type.
        /// </summary>
        /// <param name="baseType">The type object.</param>
        /// <returns>True if the type object is bool type; otherwise is false.</returns>
        private bool IsBoolType(BaseType baseType)
        {
            if (baseType is ElementaryType)
            {
                if ((baseType as ElementaryType).DataType == ElementaryDataType.BOOL)
                {
                    return true;
                }
            }
            else if (baseType is ArrayType)
            {
                return this.IsBoolType((baseType as ArrayType).BaseType);
            }

            return false;
        }
    }
}
