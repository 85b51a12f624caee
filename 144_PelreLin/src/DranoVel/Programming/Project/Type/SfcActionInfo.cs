/*
 * Pairs an SFC action with the qualifier a step applies to it and an optional time, all fixed at
 * construction.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using System;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    /// <summary>
    /// Datatype for the qualified action name in step
    /// </summary>
    public class SfcActionInfo
    {
        public ActionQualifier ActionQualifier { get; }

        /// <summary>
        /// Null when no time is given to the constructor.
        /// </summary>
        public int? Time { get; }

        public SfcAction ActionInstance { get; }

        public SfcActionInfo(SfcAction action, ActionQualifier qualifier, int? time = null)
        {
            ActionInstance = action;
            ActionQualifier = qualifier;
            Time = time;
        }
    }
}
