using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.Debug;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    /// <summary>
    /// The compiled program's step map: for each step that starts an instruction, its place in the
    /// source and its instruction code.
    /// </summary>
    public class DebugInfo
    {
        public Dictionary<int, ProgramLocation> StepToLocation { get; } = new Dictionary<int, ProgramLocation>();

        public Dictionary<int, string> StepToCode { get; } = new Dictionary<int, string>();

        public void Clear()
        {
            this.StepToLocation.Clear();
            this.StepToCode.Clear();
        }

        /// <summary>
        /// The location of the instruction that holds the step: the nearest mapped step at or before
        /// it; null before the first one. The map keeps one location per step, so tracing into a
        /// call and stepping over it find the same location.
        /// </summary>
        public ProgramLocation GetLocationByStep(int step, bool isTraceInto)
        {
            var keys = this.StepToLocation.Keys.Where(k => k <= step);
            return keys.Any() ? this.StepToLocation[keys.Max()] : null;
        }
    }
}
