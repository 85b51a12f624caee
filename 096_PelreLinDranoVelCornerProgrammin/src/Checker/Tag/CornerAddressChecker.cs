/*
 * Finds memory addresses claimed by more than one variable across a project's global variable
 * worksheets and program POU worksheets, and reports each clash as an error. CheckDuplicateAddress
 * sends every worksheet through CheckVariableWorkSheet. That method expands each variable that has
 * a usable address into the range of addresses it covers, and CacheAddressUsage records which
 * variables use each address. Once all worksheets are read, each address seen more than once
 * yields one error per variable recorded at it. Both caches are instance state shared by these
 * calls and are emptied when the check ends.
 */
using System;
using System.Collections.Generic;
using System.Text;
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

namespace PelreLin.DranoVel.CornerProgramming.Checker.Tag {
    /// <summary>
    /// Records where an address was claimed: the variable name, the worksheet holding it and its
    /// row.
    /// </summary>
    public class VarInfo
    {
        public string Name { get; set; }
        public string WorkSheetName { get; set; }
        /// <summary>
        /// One-based position of the variable within its worksheet, counted over every row,
        /// including rows skipped for having no valid address.
        /// </summary>
        public int line { get; set; } = 0;

    }

    public class CornerAddressChecker : VarAddressChecker
    {
        /// <summary>
        /// Maps each address to every variable that covers it; keys compare without regard to case.
        /// </summary>
        private Dictionary<string, List<VarInfo>> addressList = new Dictionary<string, List<VarInfo>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Addresses added to addressList more than once; only these produce errors.
        /// </summary>
        private HashSet<string> dupAddressList = new HashSet<string>();
        private AddressManager addressManager;



        public CornerAddressChecker(AddressManager addressManager)
        {
            this.addressManager = addressManager;
        }

        /// <summary>
        /// The first user of an address only creates its entry; each later user is appended and
        /// marks the address as duplicated, so an address used by two variables ends with both in
        /// its list.
        /// </summary>
        private void CacheAddressUsage(IEnumerable<string> list, VarInfo varInfo)
        {
            foreach (var address in list)
            {
                if (addressList.ContainsKey(address) == true)
                {
                    addressList[address].Add(varInfo);

                    dupAddressList.Add(address);
                }
                else
                {
                    addressList[address] = new List<VarInfo> { varInfo };
                }
            }
        }

        private void CheckVariableWorkSheet(VarWorkSheet varWorkSheet, PelreLin.DranoVel.Programming.Project.Function.TagConfiguration.ITagTypeSizer typeSizer)
        {
            int count = 1;
            foreach (Variable variable in varWorkSheet.VariableWorkSheet)
            {
                Addressing addressing;
                // Variables with no address, or with one that fails either address check, are
                // skipped without error but still advance the row count.
                if (!string.IsNullOrEmpty(variable.Address) && addressManager.IsValidUserKeyinVarAddressInTag(variable.Address, false) && addressManager.ValidateAddressFormatInTag(variable.Address, out addressing))
                {
                    int size = typeSizer.GetTypeSizeInBytes(variable.DataType);
                    // Bool types, including arrays whose element type is bool, are measured with
                    // SizeUnit.X; for a bool array the size becomes the array count, e.g. 8 for an
                    // array of 8 elements, instead of the sizer's value.
                    if (this.IsBoolType(variable.DataType)) {
                        if (variable.DataType is ArrayType) {
                            size = (variable.DataType as ArrayType).GetArrayCount();
                        }
                        IEnumerable<string> list = addressing.GetRangeAddress(size, SizeUnit.X);
                        this.CacheAddressUsage(list, new VarInfo() { Name = variable.Name, WorkSheetName = varWorkSheet.Name, line = count });
                    }
                    else {
                        // Every other type uses the sizer's value with SizeUnit.B.
                        IEnumerable<string> list = addressing.GetRangeAddress(size, SizeUnit.B);
                        this.CacheAddressUsage(list, new VarInfo() { Name = variable.Name, WorkSheetName = varWorkSheet.Name, line = count });
                    }
                }

                count++;
            }
        }

        public override IEnumerable<ErrorMessage> CheckDuplicateAddress(ProgrammingProject project)
        {
            var typeSizer = new PelreLin.DranoVel.CornerProgramming.Project.CornerVarTypeSizer(project);

            List<ErrorMessage> messageList = new List<ErrorMessage>();
            try
            {
                addressList.Clear();
                dupAddressList.Clear();

                foreach (GlobalVarWorkSheet varWorkSheet in project.GlobalVarManager.GlobalVarWorkSheetList)
                {
                    CheckVariableWorkSheet(varWorkSheet, typeSizer);
                }

                foreach (POU pou in project.PouManager.GetProgramPouList())
                {
                    CheckVariableWorkSheet(pou.GetVarWorkSheet(), typeSizer);
                }

                // A variable that overlaps another on several addresses receives one message per
                // shared address.
                foreach (string address in dupAddressList)
                {
                    foreach (VarInfo varInfo in addressList[address])
                    {
                        // A worksheet is reported as global when its name matches a global
                        // worksheet, otherwise as local.
                        SourceType sourceType = SourceType.LocalVar;
                        if (project.GlobalVarManager.IsVarWorkSheetExist(varInfo.WorkSheetName)) {
                            sourceType = SourceType.GlobalVar;
                        }

                        ErrorMessage errorMessage = new ErrorMessage()
                        {
                            Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_ADDR_DUPLICATE") + ": " + address, 
                            ErrorCode = "0500.0049",
                            Line = varInfo.line,
                            ErrorItem = varInfo.Name,
                            Source = varInfo.WorkSheetName,
                            ItemType = ErrorListItemType.Error,
                            SourceType = sourceType
                        };

                        messageList.Add(errorMessage);
                    }
                }

                return messageList;
            }
            finally
            {
                // The caches are emptied even if a worksheet throws, so nothing is kept between
                // calls.
                addressList.Clear();
                dupAddressList.Clear();
            }
        }
        /// <summary>
        /// Returns true for BOOL and for arrays, at any nesting depth, whose element type is BOOL.
        /// </summary>
        private bool IsBoolType(BaseType baseType)
        {
            if ((baseType is ElementaryType)
        && (baseType as ElementaryType).DataType == ElementaryDataType.BOOL)
                return true;
            else if (baseType is ArrayType)
            {
                return IsBoolType((baseType as ArrayType).BaseType);
            }
            else
                return false;
        }
    }
}
