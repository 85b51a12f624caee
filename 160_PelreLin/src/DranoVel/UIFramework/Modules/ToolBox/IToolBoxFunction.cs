/*
 * Contract for a source that yields a sequence of toolbox items.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    public interface IToolBoxFunction
    {
        IEnumerable<IToolBoxItem> GetToolboxItems();
    }
}
