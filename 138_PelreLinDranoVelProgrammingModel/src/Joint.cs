/*
 * Holds a selection flag and two Part lists, merge and branch, each starting empty.
 */
using PelreLin.DranoVel.Programming.Utility;
using System.Collections.Generic;
namespace PelreLin.DranoVel.Programming.Model
{
    public class Joint
    {
        public bool bSel;

        public List<Part> merge = new List<Part>();
        public List<Part> branch = new List<Part>();

        public Joint()
        {

        }
    }
}
