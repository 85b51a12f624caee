using System;

namespace PelreLin.DranoVel.Configuration.CommonModel.DragDrop
{
    /// <summary>
    /// Implemented by drop targets; DataType is the kind of object this target accepts, and Drop
    /// receives the toolbox item together with the module it lands on.
    /// </summary>
    public interface IDropable
    {
        /// <summary>
        /// 可被放入的物件型態
        /// </summary>
        Type DataType { get; }

        /// <summary>
        /// 放入目標物件
        /// </summary>
        /// <param name="data"></param>
        void Drop(ProdListToolBoxItem data, Hardware.IControllerModuleBase targetModule);
    }
}
