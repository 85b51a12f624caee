/*
 * Derives an FB instance manager that adds no behaviour of its own; the constructor only passes
 * the instance stack limit through to the base class unchanged.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using System.Collections.Concurrent;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.CornerProgramming.Project
{
    public class CornerFbInstanceManager : FbInstanceManager
    {
        public CornerFbInstanceManager(int instancesStackLimit) : base(instancesStackLimit)
        {
        }
    }
}
