/*
 * Top-level node of a loaded file, giving access to its cam nodes.
 */
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model
{
    public interface IRootFileNode
    {
        IEnumerable<IECamNode> GetECamNodes();
    }
}
