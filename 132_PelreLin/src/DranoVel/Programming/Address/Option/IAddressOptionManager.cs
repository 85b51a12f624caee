/*
 * Declares a contract that exposes address information both as a string-keyed dictionary and as a
 * list, plus two initialization methods.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Address.Option
{
    public interface IAddressOptionManager
    {
        bool IsIecAddress { get; set; }
        /// <summary>
        /// Being nullable, this can report a third state besides true and false.
        /// </summary>
        Nullable<bool> HasEIP_TAG_XYWEnable { get; }
        Dictionary<string, AddressInfo> AddressDictionary { get; }
        List<AddressInfo> AddressInfoList { get; }
        bool CanRegCmtImpExport { get; }
        void InitialAddressInfo();
        void InitAddressInfoList();
    }
}
