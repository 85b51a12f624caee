/*
 * Pairs a POU with the variables found invalid for it; both properties stay settable after
 * construction.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Converter.ISP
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
