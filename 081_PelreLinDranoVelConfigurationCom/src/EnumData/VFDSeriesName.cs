using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// Description holds the displayed series name, and for VFD_MPD it names two products.
    /// </summary>
    public enum VFDSeriesName
    {
        [Description("VFD-EL")]
        VFD_EL,

        [Description("MPD/MP300")]
        VFD_MPD,

        [Description("EB3000")]
        VFD_EB3000,

        [Description("VP3000")]
        VFD_VP3000,

        [Description("AFE3000")]
        VFD_AFE3000,
        // used by the network topology (094)
        [Description("Subseries0")]
        Subseries0,
        // used by the VFD hardware configuration (163)
        [Description("MS300")]
        MS300Series,
        [Description("H1")]
        H1Series,
        // used by the network topology designer (093)
        VFD_E, VFD_EL_S, VFD_E_S, F, FD600, FD600F, VFD_CP2000, VFD_CC100, VFD_C2000
    }

    
}
