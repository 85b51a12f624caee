/*
 * Declares an axis entry with a name, an ID, setting data and a variable. It holds a removal
 * callback that receives the item itself and returns a bool.
 */
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.DranoVel.Tag;
using System;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    public interface IQuamevikAxisItem : IDisposable
    {
        string ItemName { get; }
        object NodeContentId { get; }

        uint AxesID { get; set; }
        IAxisSetting AxisItemData { get; }
        Func<IQuamevikAxisItem, bool> RemoveAxisItemEvent { get; set; }
        Variable Variable { get; }

        bool AddAxisVariable(CornerAxisType axistype);

        bool DataPropertyChange(CornerAxisType axistype);

        void Enable();
        void Disable();
        /// <summary>
        /// The new modifier redeclares IDisposable.Dispose with the same signature, so one public
        /// method satisfies both.
        /// </summary>
        new void Dispose();
    }
}
