/*
 * One CSV item: a numeric ID, plus a parameter number stored as text.
 */
using System;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ICsvFileItem
    {
        UInt32 Id { get; }
        String ParamNo { get; }
    }
}
