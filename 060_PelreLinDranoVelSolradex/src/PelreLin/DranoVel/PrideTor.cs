using System;

namespace PelreLin.DranoVel
{
    /// <summary>
    /// Raw codes used on the wire. The low part of DRV_TYPE_* equals the DEV1_* number, for example
    /// 0x30004 and 4 for A2. SERVO_* codes put the series in bits 16 to 23, for example 0x040000
    /// for A2.
    /// </summary>
    public static class PrideTor
    {
        //Hexadecimal Expression
        //DRV_TYPE_XX Value device using  Pc to communication with SOLRADEX
        //DEVICE_XX Value device didplayed on SOLRADEX5K


        // Device Types
        public const int DRV_TYPE_ASDA = 0x30001; //SOLRADEX-A series
        public const int DRV_TYPE_ASDB = 0x30002; //SOLRADEX-B series
        public const int DRV_TYPE_ASDC = 0x30003; //SOLRADEX-C series
        public const int DRV_TYPE_ASDA2 = 0x30004; //SOLRADEX-A2 series
        public const int DRV_TYPE_ASDB2 = 0x30005; //SOLRADEX-B2 series
        public const int DRV_TYPE_ASDM = 0x30006; //SOLRADEX-M series
        public const int DRV_TYPE_ASDA3 = 0x30007; //SOLRADEX-A3 series
        public const int DRV_TYPE_ASDA2R = 0x30008; //SOLRADEX-A2-R series
        public const int DRV_TYPE_ASDS = 0x30009; //SOLRADEX-S series (The same as Optimus-A)
        public const int DRV_TYPE_KYPD = 0x30400; // LCM/NumeriC KeyPad
        public const int DRV_TYPE_KYPDB = 0x30401; // LCM/NumeriC KeyPad B21

        public const int DRV_TYPE_ASDMS = 0x3000A; // Optimus M/S series

        // Servomotor Types
        public const int SERVO_ASDA_A = 0x010000; // SOLRADEX-A series servo 400/750W
        public const int SERVO_ASDA_AP = 0x010001; // SOLRADEX-A+ series servo 100W~1KW
        public const int SERVO_ASDA_WID = 0x010002; // SOLRADEX-A increamental
        public const int SERVO_ASDA_CCD = 0x010003; // SOLRADEX-A with CCD feedback
        public const int SERVO_ASDA_AB = 0x010004; // SOLRADEX-AB series
        public const int SERVO_ASDA_GE = 0x010005; // SOLRADEX-AGE series
        public const int SERVO_ASDA_LEX_C = 0x010006; // SOLRADEX-A_LEX-C
        public const int SERVO_ASDA_LEX_M = 0x010007; // SOLRADEX-A_LEX-M

        public const int SERVO_ASDA_B = 0x020000; // SOLRADEX-B series
        public const int SERVO_ASDA_A2 = 0x040000; // SOLRADEX-A2 series
        public const int SERVO_ASDA_A2L = 0x040003; // SOLRADEX-A2 with brake
        public const int SERVO_ASDA_A2E = 0x040006; // SOLRADEX-A2 with 23bit encoder
        public const int SERVO_ASDA_A2F = 0x040007; // SOLRADEX-A2 servo with brake & 23bit encoder
        public const int SERVO_ASDA_A2N = 0x040009; // SOLRADEX-A2 with Network I/F
        public const int SERVO_ASDA_B2 = 0x050000; // SOLRADEX-B2 series
        /// <summary>
        /// Equals SolradexInternalDeviceIdCode.B2L 0x050001, while SolradexDeviceIdCode.B2L is 0x050003.
        /// </summary>
        public const int SERVO_ASDA_B2L = 0x050001; // SOLRADEX-B2 with brake
        public const int SERVO_ASDA_B2F = 0x050007; // SOLRADEX-B2 with brake and EtherCAT
        public const int SERVO_ASDA_M = 0x060000; // SOLRADEX-M series
        public const int SERVO_ASDA_MR = 0x060005; // SOLRADEX-MR series with 23bit encoder

        public const int SERVO_ASDA_A3 = 0x070000; // SOLRADEX-A3 series
        public const int SERVO_ASDA_A2R = 0x080000; // SOLRADEX-A2-R series
        public const int SERVO_ASDA_A2RF = 0x080007; // SOLRADEX-A2-R EtherCAT ver.
        public const int SERVO_ASDA_S = 0x090000; // SOLRADEX-S series (Defined as SOLRADEX Type A)
        public const int SERVO_ASDA_SF = 0x090007; // SOLRADEX-S EtherCAT ver.
        public const int SERVO_ASDA_SN = 0x090009; // SOLRADEX-S Synqnet ver.

        public const int SERVO_ASDA_MS = 0x0A0000; // SOLRADEX-M/S series without CW/CCW/Speed

        // Device displayed on SOLRADEX5K
        public const int DEVICE_KPY_A = 0x08000000; // B1 adn B2 serials
        public const int DEVICE_KPY_B = 0x08010000; // B1 adn B2 serials

        // Drv Types definied by SOLRADEX5K
        public const int DEV1_A = 1;
        public const int DEV1_B = 2;
        public const int DEV1_C = 3;
        public const int DEV1_A2 = 4;
        public const int DEV1_B2 = 5;
        public const int DEV1_M = 6;
        public const int DEV1_A3 = 7;
        public const int DEV1_A2R = 8;
        public const int DEV1_S = 9;
        public const int DEV1_MS = 10;
    }
}
