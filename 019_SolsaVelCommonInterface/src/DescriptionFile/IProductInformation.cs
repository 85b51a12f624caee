/*
 * Full product information block of a DDF. Most values are raw text. The series, function name and
 * register data types are enums, and the DE lengths and AS start addresses are 64-bit numbers.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IProductInformation
    {
        string VendorCode { get; }
        string ProdClass { get; }
        RoughProductSeries ProdSeries { get; }
        string ProdType { get; }
        string ProdCode { get; }
        string ProdGroup { get; }
        string CheckUnit { get; }
        string ProdaliasLen { get; }
        /// <summary>
        /// Typed as DetailModuleType, so the function name arrives as a module type enum value, not
        /// text.
        /// </summary>
        DetailModuleType ProdFuncName { get; }
        string ProdDescrName { get; }
        string ProdBriefName { get; }
        string ProdAxisNum { get; }
        string IOPoint { get; }
        string ProdProgAble { get; }
        string ProdParamBak { get; }
        string ProdClassName { get; }
        string ProdSpecName { get; }
        /// <summary>
        /// Physical size and weight are kept as text, so any parsing or unit handling falls to the
        /// reader.
        /// </summary>
        string ProdLength { get; }
        string ProdWidth { get; }
        string ProdHeight { get; }
        string ProdWeight { get; }
        string ProdIcon { get; }
        string ProdNetIcon { get; }
        string ProdSimIcon { get; }
        string CurrentConsumption { get; }
        string ExtCurrentConsumption { get; }
        string MaxParamLength { get; }
        // The most module parameters that can be mapped to D registers (the AH device view, 005, reads it).
        string MaxParamToD { get; }
        /// <summary>
        /// The DE read length with its Max and Min bounds; the three write values below follow the
        /// same pattern.
        /// </summary>
        long DEReadLen { get; }
        long DEReadLenMax { get; }
        long DEReadLenMin { get; }
        long DEWriteLen { get; }
        long DEWriteLenMax { get; }
        long DEWriteLenMin { get; }
        string InDataDescQuan { get; }
        string OutDataDescQuan { get; }
        /// <summary>
        /// AS start addresses for reading and writing, held as 64-bit numbers.
        /// </summary>
        long ASReadBeginAddr { get; }
        long ASWriteBeginAddr { get; }
        string LocationType { get; }
        string InstMainRack { get; }
        string SetupPos { get; }
        string MaxRack { get; }
        /// <summary>
        /// Right and left slot quantities as text, unlike the long counts in
        /// IInstallRestrictionsForCPU.
        /// </summary>
        string RSlotQuan { get; }
        string LSlotQuan { get; }
        string RackType { get; }
        /// <summary>
        /// The register types supported for input and output, given as DataType values.
        /// </summary>
        DataType SupportInReg { get; }
        DataType SupportOutReg { get; }
        string NodeType { get; }
        string ExtCard { get; }
        string HighSpeedMod { get; }
        string HighSpeedModQuan { get; }
        string FieldDevice { get; }
        string Relay { get; }
        string Transistor { get; }
        string LatAddrPath { get; }
        string VarAddrPath { get; }
        string TaskTypePath { get; }
        string ExtModLink { get; }
    }
}
