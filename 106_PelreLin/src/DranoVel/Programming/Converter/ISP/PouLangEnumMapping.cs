/*
 * Maps the numeric language codes stored in a POU's P_Lang attribute to ProgrammingLanguage
 * values; GetBasicPOU in POUParser looks codes up here, so a code other than "0" to "6" throws
 * KeyNotFoundException there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(PouLangEnumMapping))]
    public static class PouLangEnumMapping
    {
        public static readonly Dictionary<string, ProgrammingLanguage> LanguageEnumMapping = new Dictionary<string, ProgrammingLanguage>()
        {
            {"0",  ProgrammingLanguage.SFC },    //SFC
            {"1",  ProgrammingLanguage.IL },  //IL //string -> enumType
            {"2",  ProgrammingLanguage.ST },   //ST
            {"3",  ProgrammingLanguage.FBD }, //FBD
            {"4",  ProgrammingLanguage.LD },  //LD
            {"5",  ProgrammingLanguage.C },     //C
            {"6", ProgrammingLanguage.CFC}, //CFC
        };
    }
}
