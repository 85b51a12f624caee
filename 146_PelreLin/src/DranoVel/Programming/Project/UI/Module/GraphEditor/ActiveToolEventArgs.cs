/*
 * Carries a drawing-tool activation, plus an optional item type and connect-point type; the
 * setters are internal, so only this assembly can change the values after construction.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using System;
    using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;

    public class ActiveToolEventArgs : EventArgs
    {
        public DrawActive Active { get; internal set; }
        public ItemType ItemType { get; internal set; }
        /// <summary>
        /// The one-argument constructor leaves this as None and ItemType at its default.
        /// </summary>
        public ConnectPointType ConnectPointType { get; internal set; } = ConnectPointType.None;
        public ActiveToolEventArgs(DrawActive active)
        {
            Active = active;
        }

        public ActiveToolEventArgs(DrawActive active, ItemType itemtype, ConnectPointType connectpointtype)
        {
            Active = active;
            ConnectPointType = connectpointtype;
            ItemType = itemtype;
        }
    }
}
