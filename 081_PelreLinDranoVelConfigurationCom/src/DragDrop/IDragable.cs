using System;

namespace PelreLin.DranoVel.Configuration.CommonModel.DragDrop
{
    /// <summary>
    /// Implemented by items that can be dragged away; DataType tells a drop target which kind of
    /// object it will receive.
    /// </summary>
    public interface IDragable
    {
        /// <summary>
        /// 可拖拉的物件型態
        /// </summary>
        Type DataType { get; }

        /// <summary>
        /// 拖拉物件
        /// </summary>
        /// <param name="i"></param>
        void Remove(object i);
    }
}
