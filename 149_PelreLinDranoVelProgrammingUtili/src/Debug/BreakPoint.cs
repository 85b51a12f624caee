/*
 * Pairs a step number with a ProgramLocation; both are fixed by the constructor and exposed only
 * through read-only properties.
 */
using System;

namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    public class BreakPoint
    {
        private ProgramLocation location;
        private int step;

        public ProgramLocation Location
        {
            get { return location; }
        }

        public Int32 Step
        {
            get { return step; }
        }

        public BreakPoint(Int32 step, ProgramLocation location)
        {
            this.step = step;
            this.location = location;
        }
    }
}
