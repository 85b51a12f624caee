/*
 * Lists product series names with default numbering from zero, so each member's value depends on
 * its position in the list; Unknown comes last.
 */
namespace PelreLin.DranoVel.Product.FileManager
{
    public enum ProductSeries
    {
        AS200,
        AS300,
        AS,
        SOLRADEX_A2,
        SOLRADEX_A3,
        SOLRADEX_B2,
        SOLRADEX_B3,
        SOLRADEX_QUAMEVIK,
        C2000Family,
        M300Family,
        VFD_EFamily,
        VFD_ELFamily,
        Industry_specific,
        MCS_QUAMEVIK,
        MCS_MK,
        DTA,
        DTB,
        DTC,
        DTE,
        DT3,
        DTK,
        DTM,
        Unknown
    }
}
