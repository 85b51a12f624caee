using PelreLin.DranoVel.Programming.Utility;
using System.Collections.Generic;
namespace PelreLin.DranoVel.Programming.Model
{
    public class Joint
    {
        public bool bSel;

        public List<Part> merge;
        public List<Part> branch;

        public Joint()
        {

        }
    }
}
