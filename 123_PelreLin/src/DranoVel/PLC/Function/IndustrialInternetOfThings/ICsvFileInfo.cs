/*
 * Describes named files, each listing items that pair an unsigned id with a parameter-number
 * string.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings
{
    public interface ICsvFileInfo
    {
        string FileName { get; }

        IEnumerable<ICsvFileItem> FileItemList { get; }
    }

    public interface ICsvFileItem
    {
        uint Id { get; }

        string ParamNo { get; }
    }
}
