/*
 * Declares an event handler for usage scans and an enumeration of usage categories.
 */
using System;

namespace PelreLin.DranoVel.Programming.Address.Usage
{
    public interface IAddressUsageFunction
    {
        void ScanUsingInfoEvent(Object sender, ScanUsageEventArgs args);
    }

    public enum UsageCategory
    {
        Programming = 0,
        Hardware = 1,
        NetWork = 2,
        AddressDevice = 3,
        Others = 9,
        /// <summary>
        /// Members after Others take implicit values that continue from 9, so Normal is 10, Read is
        /// 11, and Value is 15.
        /// </summary>
        Normal,
        Read,
        DirectUse,
        GraphicProgram,
        Range,
        Value,
    }
}
