/*
 * Axis ID bookkeeping: checks whether a new ID is already taken and lists the free IDs.
 */
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model
{
    public interface IAxisPoolManagerSupportUniqueAxisID
    {
        bool IsNewAxisIdUsed(int curID, int newID);
        IEnumerable<int> GetUnUsedAxisIDList();
    }
}
