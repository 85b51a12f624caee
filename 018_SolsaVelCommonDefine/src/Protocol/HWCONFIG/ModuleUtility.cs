/*
 * Identifies the main module as the one with bid 0x01 and sid 0x00.
 */
namespace SolsaVel.Define.Protocol.HWCONFIG {
  public static class ModuleUtility {
    public static bool IsMainModule(int bid, int sid) {
      return bid == 0x01 && sid == 0x00;
    }
  }
}
