/*
 * Contract for a provider of a sequence of toolbox tab view models.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    public interface IToolBoxTabExtend
    {
        IEnumerable<IToolBoxTabItemViewModel> GetTabItems();
    }
}
