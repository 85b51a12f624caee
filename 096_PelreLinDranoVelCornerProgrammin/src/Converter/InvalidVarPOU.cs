/*
 * Pairs a POU with the variables judged invalid in it, so both travel as one unit. The list is
 * stored as given, not copied.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.CornerProgramming.Converter
{
    public class InvalidVarPOU
    {
        public List<Variable> InvalidVarList { get; set; }

        public POU POU { get; set; }

        public InvalidVarPOU(POU pou, List<Variable> invalidVarList)
        {
            this.POU = pou;
            this.InvalidVarList = invalidVarList;
        }
    }
}
