using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 物件的賦歸
    /// </summary>
    public interface IObjectParent
    {
        /// <summary>
        /// 父物件 network
        /// </summary>
        INetwork ParentNetwork { get; set; }

        /// <summary>
        /// 父物件型態
        /// </summary>
        OBJECT_TYPE ParentObjectType { get; set; }
    }
}
