/*
 * Names one CSV file and lists the items it contains.
 */
using System;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ICsvFileInfo
    {
        String FileName { get; }
        IEnumerable<ICsvFileItem> FileItemList { get; }
    }
}
