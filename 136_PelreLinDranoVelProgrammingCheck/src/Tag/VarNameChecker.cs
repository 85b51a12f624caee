/*
 * Answers yes/no questions about a candidate variable name within one project. It checks whether
 * the name clashes with a METHOD POU, an SFC transition or an enum data type, whether it holds
 * prohibited symbols, whether it is a valid variable name, and whether an address-normalised form
 * of it is a valid address. IsValidVarName chains three checks: the shared name-format check, the
 * project's address check and the keyword check of its own KeyWordManager. Project lookups go
 * through null-conditional operators, so a missing project or manager makes a clash check answer
 * false and skips the address checks.
 */
namespace PelreLin.DranoVel.Programming.Checker.Tag
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PelreLin.DranoVel.Programming.Checker.KeyWord;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.Utility.Language;
    using PelreLin.DranoVel.Tag.Type;

    /// <summary>
    /// VarNameChecker.
    /// </summary>
    public class VarNameChecker
    {
        private readonly ProgrammingProject programmingProject;
        /// <summary>
        /// Constructing this manager also rebuilds KeyWordManager's static ST, IL and data-type
        /// sets for every other user of that class.
        /// </summary>
        private readonly KeyWordManager keyWordManager = new KeyWordManager();

        /// <summary>
        /// Initializes a new instance of the <see cref="VarNameChecker"/> class.
        /// </summary>
        /// <param name="programmingProject">programmingProject.</param>
        public VarNameChecker(ProgrammingProject programmingProject)
        {
            this.programmingProject = programmingProject;
        }

        /// <summary>
        /// IsVarNameEqualMethodName.
        /// </summary>
        /// <param name="pou">pou.</param>
        /// <param name="varName">varName.</param>
        /// <returns>bool.</returns>
        public bool IsVarNameEqualMethodName(Project.Type.POU pou, string varName)
        {
            var flag = false;
            // True only when the POU is non-null, of type METHOD, and named like varName ignoring
            // case. A POU of any other kind gives false even when the names are equal.
            if (pou != null && pou.PouType == Project.Type.PouType.METHOD && pou?.Name.Equals(varName, StringComparison.InvariantCultureIgnoreCase) == true)
            {
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// IsVarNameEqualTransitionName.
        /// </summary>
        /// <param name="varName">varName.</param>
        /// <returns>bool.</returns>
        public bool IsVarNameEqualTransitionName(string varName)
        {
            var ret = false;

            // Searches only program POUs written in SFC. A null project or PouManager makes the
            // chain yield null, and a POU without a TransitionManager fails the == true test, so
            // both cases answer false.
            Project.Type.POU pou = this.programmingProject?.PouManager?.GetProgramPouList().FirstOrDefault(p => p.CodeLanguage == ProgrammingLanguage.SFC && p.TransitionManager?.IsTransitionExist(varName) == true);
            if (pou != null)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// IsVarNameEqualEnumName.
        /// </summary>
        /// <param name="varName">varName.</param>
        /// <returns>bool.</returns>
        public bool IsVarNameEqualEnumName(string varName)
        {
            var ret = false;
            IEnumerable<DranoVel.Tag.DataType> enumDataTypeNameList = this.programmingProject?.DutManager?.DataTypeList?.Where(x => x.BaseType is EnumType);
            // Null or whitespace names give false. Otherwise the name is matched, ignoring case,
            // against the names of DUTs whose base type is EnumType.
            if (string.IsNullOrWhiteSpace(varName) == false && enumDataTypeNameList != null && enumDataTypeNameList.Any() && enumDataTypeNameList.Any(x => x.Name.Equals(varName, StringComparison.InvariantCultureIgnoreCase)))
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// IsExistProhibitSymbol.
        /// </summary>
        /// <param name="varName">varName.</param>
        /// <returns>bool.</returns>
        public bool IsExistProhibitSymbol(string varName)
        {
            // Delegates to the shared helper, so variable names follow the same rule for
            // prohibited symbols as other names.
            return PelreLin.DranoVel.Tag.Helper.ValidationNameHelper.IsExistProhibitSymbol(varName);
        }

        /// <summary>
        /// IsValidVarName.
        /// </summary>
        /// <param name="varName">varName.</param>
        /// <returns>bool.</returns>
        public bool IsValidVarName(string varName)
        {
            // 檢查變數名稱是否合法名稱
            string hasError = PelreLin.DranoVel.Tag.Helper.ValidationNameHelper.GetNameError(varName, 42);
            // Any non-empty message from GetNameError means the name failed the format check.
            if (string.IsNullOrEmpty(hasError) == false)
            {
                return false;
            }

            // 檢查是否不為System.Address
            if (this.programmingProject?.AddressManager?.IsValidAddress(varName) == true)
            {
                // A name the address manager accepts as an address cannot be used for a variable.
                // With no project or address manager the comparison with true fails, so this check
                // is skipped.
                return false;
            }

            // 變數名稱不可以是關鍵字
            return this.keyWordManager?.IsValidObjectName(varName) ?? false;
        }

        /// <summary>
        /// IsInvalidDupZerosName.
        /// </summary>
        /// <param name="needCheck">needCheck.</param>
        /// <param name="varName">varName.</param>
        /// <returns>bool.</returns>
        public bool IsInvalidDupZerosName(bool needCheck, string varName)
        {
            // When needCheck is false the name is never flagged.
            if (!needCheck)
            {
                return false;
            }

            // Flags the name only when normalising rewrites it and the rewritten text is a valid
            // address. A name that normalisation leaves unchanged is never flagged here.
            if (this.CheckHasDupZerosAddress(varName, out string newAddr))
            {
                return this.programmingProject?.AddressManager?.IsValidAddress(newAddr) == true;
            }

            return false;
        }

        /// <summary>
        /// CheckHasDupZerosAddress.
        /// </summary>
        /// <param name="oriAddr">oriAddr.</param>
        /// <param name="newAddr">newAddr.</param>
        /// <returns>bool.</returns>
        private bool CheckHasDupZerosAddress(string oriAddr, out string newAddr)
        {
            newAddr = Utility.Function.NormalizeUtility.NormalizeIspAddress(oriAddr);
            // String != is an ordinal, case-sensitive comparison, so any change
            // NormalizeIspAddress makes, including one of letter case, counts.
            return oriAddr != newAddr;
        }
    }
}
