using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    /// <summary>
    /// The debug side of a compiled ISP program: the step map made from each successful compile,
    /// the breakpoints (at most the given count) and moving the editor to the source of a step.
    /// </summary>
    public class DebugFunction : IDisposable
    {
        private readonly DebugInfo debugInfo = new DebugInfo();
        private readonly List<BreakPoint> breakPointList = new List<BreakPoint>();
        private readonly DeviceInfoObject deviceInfoObject;
        private readonly ProgrammingProjectFunction programmingProjectFunction;
        private readonly int maxBreakPointCount;

        public DebugFunction(DeviceInfoObject deviceInfoObject, ProgrammingProjectFunction programmingProjectFunction, int maxBreakPointCount)
        {
            this.deviceInfoObject = deviceInfoObject;
            this.programmingProjectFunction = programmingProjectFunction;
            this.maxBreakPointCount = maxBreakPointCount;
        }

        /// <summary>Asks the debug manager for the language of the POU a location lies in.</summary>
        public Func<ProgramLocation, ProgrammingLanguage> GetProgramLocationLanguageEvent { get; set; }

        public IEnumerable<BreakPoint> BreakPointList
        {
            get { return this.breakPointList; }
        }

        /// <summary>Rebuilds the step map from a compile result, as the step positioning does.</summary>
        public void GenerateDebugInfo(object sender, CompileResultEventArgs e)
        {
            this.debugInfo.Clear();
            if (!e.CantainDebugInfo())
            {
                return;
            }
            for (int index = 0; index < e.ProgramStep.Count; index++)
            {
                if (e.DebugLocationInfoList[index] != null)
                {
                    int step = e.AccumlatorStepList[index];
                    this.debugInfo.StepToLocation[step] = e.DebugLocationInfoList[index];
                    this.debugInfo.StepToCode[step] = e.IlCode[index];
                }
            }
        }

        public Dictionary<int, string> GetStepToCode()
        {
            return this.debugInfo.StepToCode;
        }

        public ProgramLocation GetLocationByStep(int step, bool isTraceInto)
        {
            return this.debugInfo.GetLocationByStep(step, isTraceInto);
        }

        /// <summary>The first mapped step after step 0, which is not a usable position.</summary>
        public uint GetFirstStepLocation()
        {
            return (uint)this.TryGetNextStep(0);
        }

        /// <summary>The next mapped step after the given one; the step itself when none follows.</summary>
        public int TryGetNextStep(int step)
        {
            var next = this.debugInfo.StepToLocation.Keys.Where(k => k > step);
            return next.Any() ? next.Min() : step;
        }

        /// <summary>Whether the instruction at the step only jumps onward (JMP).</summary>
        public bool IsJumpToNextStep(int step)
        {
            string code;
            return this.debugInfo.StepToCode.TryGetValue(step, out code)
                && code != null && code.TrimStart().StartsWith("JMP", StringComparison.OrdinalIgnoreCase);
        }

        public bool TryGetStepByLocation(ProgramLocation location, out int step)
        {
            step = 0;
            if (location == null)
            {
                return false;
            }
            foreach (var pair in this.debugInfo.StepToLocation.OrderBy(p => p.Key))
            {
                if (pair.Value.IsSameDebugLoction(location))
                {
                    step = pair.Key;
                    return true;
                }
            }
            return false;
        }

        public bool IsAllowAddBreakPoint()
        {
            return this.breakPointList.Count < this.maxBreakPointCount;
        }

        public bool TryAddBreakPoint(ProgramLocation location)
        {
            int step;
            if (!this.IsAllowAddBreakPoint() || !this.TryGetStepByLocation(location, out step)
                || this.breakPointList.Any(b => b.Step == step))
            {
                return false;
            }
            this.breakPointList.Add(new BreakPoint(step, location));
            return true;
        }

        public void ClearBreakPoint()
        {
            this.breakPointList.Clear();
        }

        public bool TryDeleteBreakPoint(ProgramLocation location)
        {
            return this.breakPointList.RemoveAll(b => b.Location.IsSameDebugLoction(location)) > 0;
        }

        /// <summary>Whether an editor can show the location: a mapped source position in a known language.</summary>
        public bool CanUIPosition(ProgramLocation position)
        {
            return position != null && !position.IsPositionError && !string.IsNullOrEmpty(position.SourceName)
                && (this.GetProgramLocationLanguageEvent == null || Enum.IsDefined(typeof(ProgrammingLanguage), this.GetProgramLocationLanguageEvent(position)));
        }

        /// <summary>
        /// Opens the editor at the source of the step; a step of an SFC element opens the element.
        /// The U device string names the instance of the device a step runs in, and is shown with the location.
        /// </summary>
        public void MoveToLocationByStep(int step, string uDevice = null)
        {
            ProgramLocation location = this.GetLocationByStep(step, false);
            if (location == null || this.programmingProjectFunction == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(uDevice))
            {
                location.DisplayString = uDevice;
            }
            if (string.IsNullOrEmpty(location.MemberName))
            {
                this.programmingProjectFunction.PouViewManager.OpenEditorAtProgramLocation(location);
            }
            else
            {
                this.programmingProjectFunction.SfcElementViewManager.OpenEditorAtProgramLocation(location);
            }
        }
    
        public void Dispose()
        {
            this.GetProgramLocationLanguageEvent = null;
            this.breakPointList.Clear();
            this.debugInfo.Clear();
        }
    }
}
