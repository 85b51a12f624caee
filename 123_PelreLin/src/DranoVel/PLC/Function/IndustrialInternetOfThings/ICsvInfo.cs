/*
 * Groups a sequence of file descriptions, each with its own items.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings
{
    public interface ICsvInfo
    {
        IEnumerable<ICsvFileInfo> FileInfoList { get; }
    }
}
