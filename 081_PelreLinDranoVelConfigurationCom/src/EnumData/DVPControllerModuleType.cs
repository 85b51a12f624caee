/*
 * Holds module type names as string constants, each equal to the field name with its underscore
 * turned into a hyphen, for example DVP04AD_S2 holds "DVP04AD-S2".
 */
namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// These are const fields, so their values are compiled into the assemblies that use them. A
    /// changed value reaches those assemblies only when they are rebuilt.
    /// </summary>
    public static class DVPControllerModuleType
    {
        public const string DVP02DA_S = "DVP02DA-S";

        public const string DVP04AD_S = "DVP04AD-S";

        public const string DVP04AD_S2 = "DVP04AD-S2";

        public const string DVP04DA_S = "DVP04DA-S";

        public const string DVP04DA_S2 = "DVP04DA-S2";

        public const string DVP06AD_S = "DVP06AD-S";

        public const string DVP06XA_S = "DVP06XA-S";

        public const string DVP06XA_S2 = "DVP06XA-S2";

        public const string DVP02DA_E2 = "DVP02DA-E2";

        public const string DVP04AD_E2 = "DVP04AD-E2";

        public const string DVP04DA_E2 = "DVP04DA-E2";

        public const string DVP06XA_E2 = "DVP06XA-E2";

        public const string DVP04PT_E2 = "DVP04PT-E2";

        public const string DVP04TC_E2 = "DVP04TC-E2";

        public const string DVP06PT_E2 = "DVP06PT-E2";

        public const string DVP04AD_SL = "DVP04AD-SL";

        public const string DVP04DA_SL = "DVP04DA-SL";
    }

}
