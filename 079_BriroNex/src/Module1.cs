namespace BriroNex
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>Native converter from instruction code to project lines; held only by pointer.</summary>
    public struct IlCodeToProjectConverter
    {
    }

    /// <summary>Native reader of a project's information; held only by pointer.</summary>
    public struct ReadWPLProjectInfo
    {
    }

    /// <summary>Native helpers of the wrappers: the converter's destructor and the memory release.</summary>
    internal static class Module1
    {
        internal static unsafe void aij(IlCodeToProjectConverter* converter)
        {
        }

        internal static unsafe void delete(void* memory, ulong size)
        {
            Marshal.FreeHGlobal((IntPtr)memory);
        }
    }
}
