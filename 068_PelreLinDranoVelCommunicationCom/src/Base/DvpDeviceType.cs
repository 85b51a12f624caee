/*
 * Controller model codes stored as short values from 0x0000 to 0x0034. The codes are not
 * contiguous: 0x0016, 0x0019 to 0x001F and 0x0021 to 0x002F have no member, so casting an
 * arbitrary number can give a value with no named member.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr.Base
{
    public enum DVPDeviceType : short
    {
        ES = 0x0000,
        EX = 0x0001,
        SS = 0x0002,
        EC = 0x0003,
        EH = 0x0004,
        EP = 0x0005,
        SA = 0x0006,
        SC = 0x0007,
        SX = 0x0008,
        SV = 0x0009,
        EH2_L = 0x000a,
        EH2 = 0x000b,
        ES2 = 0x000c,
        EX2 = 0x000d,
        SS2 = 0x000e,
        SX2 = 0x000f,
        SV2 = 0x0010,
        EH3_L = 0x0011,
        EH3 = 0x0012,
        SA2 = 0x0013,
        MC10 = 0x0014,
        SE = 0x0015,
        ES2_E = 0x0017,
        EC3_8K = 0x0018,
        ES3 = 0x0020,
        MC15 = 0x0030,
        MC50 = 0x0031,
        MC15_06 = 0x0032,
        MC50_06 = 0x0033,
        MC50_64 = 0x0034,

    }
}
