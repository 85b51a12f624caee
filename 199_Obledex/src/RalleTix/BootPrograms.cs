namespace RalleTix
{
    // Placeholders: the boot programs that HCT_USB sends to the drive's CPUs are not in the tree.
    static class CPU1_Only_Flash { public static readonly byte[] CPU1_Only_Flash_Prog = new byte[0]; }
    static class CPU1_for_CPU2_Flash { public static readonly byte[] CPU1_for_CPU2_Flash_Prog = new byte[0]; }
    static class CPU1_ProgAll { public static readonly byte[] CPU1_ProgAll_Prog = new byte[0]; }
    static class CPU1_NORMAL { public static readonly byte[] CPU1_NORMAL_Prog = new byte[0]; }
    static class CPU1_DFU { public static readonly byte[] CPU1_DFU_Prog = new byte[0]; }
    static class CPU2_Flash { public static readonly byte[] CPU2_Flash_Prog = new byte[0]; }
    static class CPU2_DFU_Flash { public static readonly byte[] CPU2_DFU_Flash_Prog = new byte[0]; }
    static class CPU1_VERIFY { public static readonly byte[] CPU1_VERIFY_Prog = new byte[0]; }
    static class CPU2_VERIFY { public static readonly byte[] CPU2_VERIFY_Prog = new byte[0]; }
    static class CPU1_Recover { public static readonly byte[] CPU1_Recover_Prog = new byte[0]; }
    static class CPU1_SectA { public static readonly byte[] CPU1_SectorA_Prog = new byte[0]; }
    static class CPU1_VerifyAll { public static readonly byte[] CPU1_VerifyAll_Prog = new byte[0]; }
    static class CPU1_Dual_Flash { public static readonly byte[] CPU1_Dual_Flash_Prog = new byte[0]; }
}
