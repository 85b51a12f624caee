/*
 * Declares one method for scanning a POU's address usage data, given its language, its Guid and a
 * Guid-keyed map of AddressUsingInfo lists.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Project;

namespace PelreLin.DranoVel.Programming.Checker.Usage
{
    #region  Interface ScanUsingInfoChecker
    public interface ScanUsingInfoChecker
    {
        /// <summary>
        /// AddressManager defaults to null, so callers may omit it.
        /// </summary>
        void ScanAddressUsingInfoData(ProgrammingLanguage CodeLanguage, Dictionary<Guid, List<AddressUsingInfo>> UsingInfoListDic, Guid pouGuid, AddressManager AddressManager = null);
    }
    #endregion
}
