/*
 * Exposes the editable remark text of a node.
 */
namespace SolsaVel.Network.Structure
{
    public interface INodeInfo
    {
        #region INodeInfoBase

        #region Data

        string Remark { get; set; }

        #endregion Data

        #endregion INodeInfoBase
    }
}
