using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    #region Public Event Handler

    /// <summary>
    /// 增加 FB block 的事件委託
    /// </summary>
    public delegate bool AddBlockHandler(long NetworkID, BlockBase block, DeleteInfo info);

    /// <summary>
    /// 刪除 block 的事件委派
    /// </summary>
    public delegate bool DeleteBlockHandler(long networkID, long blockID);

    /// <summary>
    /// 更新 FB 類型事件委派
    /// </summary>
    public delegate void UpdateNetworkFBBlockHandler(long networkID, long blockID, string fbName, bool IsSetValue = true);

    /// <summary>
    /// Tag Modify After事件委派
    /// </summary>
    public delegate void TagAfterModifiedNetworkHandler();

    /// <summary>
    /// Tag Modify Before事件委派
    /// </summary>
    public delegate void TagBeforeModifiedNetworkHandler(NetworkCanvasData networkInst);

    /// <summary>
    /// Modify Network 事件委派
    /// </summary>
    public delegate bool ModifyNetworkHandler(NetworkCanvasData networkInst);

    /// <summary>
    /// Add Network 事件委派
    /// </summary>
    public delegate bool AddNetworkHandler(NetworkCanvasData networkInst, long currNetworkID, INSERT_DIRECTION direction);

    /// <summary>
    /// Delete Network事件委派
    /// </summary>
    public delegate bool DeleteNetworkHandler(long ID);

    #endregion Public Event Handler
}
