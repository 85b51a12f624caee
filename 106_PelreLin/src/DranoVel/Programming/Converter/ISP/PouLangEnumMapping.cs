using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(PouLangEnumMapping))]
    public static class PouLangEnumMapping
    {
        /// <summary>
        /// Maps the numeric language code from the P_Lang attribute to a ProgrammingLanguage; an
        /// unknown code throws where GetBasicPOU indexes this table.
        /// </summary>
        public static readonly Dictionary<string, ProgrammingLanguage> LanguageEnumMapping = new Dictionary<string, ProgrammingLanguage>()
        {
            {"0",  ProgrammingLanguage.GrafcetSheet },    //SFC
            {"1",  ProgrammingLanguage.InstructionList },  //IL //string -> enumType
            {"2",  ProgrammingLanguage.StructuredText },   //ST
            {"3",  ProgrammingLanguage.FunctionBlock }, //FBD
            {"4",  ProgrammingLanguage.LadderDiagram },  //LD
            {"5",  ProgrammingLanguage.C_Language },     //C
            {"6", ProgrammingLanguage.ComputationalFlowChart}, //CFC
        };
    }
}
