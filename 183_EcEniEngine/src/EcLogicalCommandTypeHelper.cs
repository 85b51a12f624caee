/*
 * Translates EcProcessDataCommandType values to and from their text mnemonics through two
 * extension methods, and each name GetName returns for a listed type parses back to that same
 * type.
 */
using System;

namespace EcEniEngine {
    internal static class EcLogicalCommandTypeHelper {
        public static String GetName(this EcProcessDataCommandType input) {
            switch (input) {
                case EcProcessDataCommandType.ENone:
                    return "NONE";
                case EcProcessDataCommandType.ELrw:
                    return "LRW";
                case EcProcessDataCommandType.ELwr:
                    return "LWR";
                case EcProcessDataCommandType.ELrd:
                    return "LRD";
                case EcProcessDataCommandType.EFpwr:
                    return "FPWR";
                case EcProcessDataCommandType.EFprd:
                    return "FPRD";
            }
            // Any value without a case, such as an undefined integer cast to the enum, yields
            // "UNDEF", which Parse then maps to ENone.
            return "UNDEF";
        }

        public static EcProcessDataCommandType Parse(this EcProcessDataCommandType input, String value) {
            switch (value) {
                case "LRW":
                    return EcProcessDataCommandType.ELrw;
                case "LWR":
                    return EcProcessDataCommandType.ELwr;
                case "LRD":
                    return EcProcessDataCommandType.ELrd;
                case "FPWR":
                    return EcProcessDataCommandType.EFpwr;
                case "FPRD":
                    return EcProcessDataCommandType.EFprd;
                default:
                    // Matching is exact and case-sensitive, so "lrw", "NONE", "UNDEF" or null all
                    // return ENone.
                    return EcProcessDataCommandType.ENone;
            }
        }
    }
}
