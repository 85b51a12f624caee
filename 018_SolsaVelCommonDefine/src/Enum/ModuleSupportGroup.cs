/*
 * Three-value enum with implicit values: Main is 0, Extend 1, Main_and_Extend_Both 2.
 */
using SolsaVel.Define.Language;
using System;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum ModuleSupportGroup
    {
        Main,
        Extend,
        Main_and_Extend_Both
    }
}
