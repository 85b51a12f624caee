/*
 * Lists product subseries names; Subseries turns a name string into one of these through
 * EnumParser.ParseProductSubseries.
 */
namespace PelreLin.DranoVel.Product.FileManager
{
    public enum ProductSubseries
    {
        SOLRADEX_A2_L,
        SOLRADEX_A2_M,
        SOLRADEX_A2_U,
        SOLRADEX_QUAMEVIK_CM,
        SOLRADEX_QUAMEVIK_PM,
        SOLRADEX_QUAMEVIK_DA,
        VFD_C2000,
        VFD_C2000_HS,
        VFD_MS300, 
        VFD_MS300_HS,
        VFD_MH300,
        VFD_MH300_HS,
        Unknown
    }
}
