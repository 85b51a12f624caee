/*
 * Mirrors the PE/COFF file header. The fields follow its order and widths, 20 bytes in all, in
 * C#'s default sequential struct layout.
 */
namespace PelreLin.DranoVel.BribeLor.Resources
{
    using System;

    /// <summary>
    /// Image file header
    /// </summary>
    internal struct _IMAGE_FILE_HEADER
    {
        public UInt16 Machine;
        public UInt16 NumberOfSections;
        public UInt32 TimeDateStamp;
        public UInt32 PointerToSymbolTable;
        public UInt32 NumberOfSymbols;
        public UInt16 SizeOfOptionalHeader;
        public UInt16 Characteristics;
    }
}
