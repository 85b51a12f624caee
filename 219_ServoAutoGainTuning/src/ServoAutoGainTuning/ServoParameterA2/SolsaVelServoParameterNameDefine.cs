namespace ServoAutoGainTuning.ServoParameterA2
{
    /// <summary>
    /// The servo parameter names as the description file (ServoA2.eds) names them.
    /// </summary>
    public static class SolsaVelServoParameterNameDefine
    {
        public const string P0_00 = "P0-00";
        public const string P0_01 = "P0-01";
        public const string P0_10 = "P0-10";
        public const string P0_11 = "P0-11";
        public const string P0_18 = "P0-18";
        public const string P0_19 = "P0-19";
        public const string P0_20 = "P0-20";
        public const string P0_46 = "P0-46";
        public const string P1_01 = "P1-01";
        public const string P1_34 = "P1-34";
        public const string P1_35 = "P1-35";
        public const string P1_36 = "P1-36";
        public const string P1_37 = "P1-37";
        public const string P1_74 = "P1-74";
        public const string P2_00 = "P2-00";
        public const string P2_02 = "P2-02";
        public const string P2_04 = "P2-04";
        public const string P2_06 = "P2-06";
        public const string P2_08 = "P2-08";
        public const string P2_10 = "P2-10";
        public const string P2_11 = "P2-11";
        public const string P2_12 = "P2-12";
        public const string P2_13 = "P2-13";
        public const string P2_14 = "P2-14";
        public const string P2_15 = "P2-15";
        public const string P2_16 = "P2-16";
        public const string P2_17 = "P2-17";
        public const string P2_23 = "P2-23";
        public const string P2_24 = "P2-24";
        public const string P2_25 = "P2-25";
        public const string P2_26 = "P2-26";
        public const string P2_30 = "P2-30";
        public const string P2_36 = "P2-36";
        public const string P2_37 = "P2-37";
        public const string P2_38 = "P2-38";
        public const string P2_39 = "P2-39";
        public const string P2_40 = "P2-40";
        public const string P2_41 = "P2-41";
        public const string P2_43 = "P2-43";
        public const string P2_44 = "P2-44";
        public const string P2_45 = "P2-45";
        public const string P2_46 = "P2-46";
        public const string P2_47 = "P2-47";
        public const string P2_48 = "P2-48";
        public const string P2_49 = "P2-49";
        public const string P3_03 = "P3-03";
        public const string P3_04 = "P3-04";
        public const string P3_06 = "P3-06";
        public const string P4_05 = "P4-05";
        public const string P5_00 = "P5-00";
        public const string P5_01 = "P5-01";
        public const string P5_07 = "P5-07";
        public const string P5_20 = "P5-20";
        public const string P5_21 = "P5-21";
        public const string P5_40 = "P5-40";
        public const string P5_41 = "P5-41";
        public const string P5_42 = "P5-42";
        public const string P5_43 = "P5-43";
        public const string P5_60 = "P5-60";
        public const string P5_61 = "P5-61";
        public const string P6_02 = "P6-02";
        public const string P6_03 = "P6-03";
        public const string P6_04 = "P6-04";
        public const string P6_05 = "P6-05";
        public const string P6_06 = "P6-06";
        public const string P6_07 = "P6-07";
    }
}
