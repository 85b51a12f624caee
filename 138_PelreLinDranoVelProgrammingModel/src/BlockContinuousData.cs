using System.Collections.Generic;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Blocks in series: its parts follow each other on one line.
    /// </summary>
    public class BlockContinuousData : BlockBase
    {
        public override BLOCK_TYPE BlockType
        {
            get { return BLOCK_TYPE.BLOCK_CONTINUOUS; }
        }

        /// <summary>
        /// A coil, jump or other end object closes the row.
        /// </summary>
        public bool IsExistedTailObject { get; set; }

        public BlockContinuousData(long id, List<ObjectBase> parts, OBJECT_TYPE objectType)
            : base(id, parts, objectType)
        {
            ObjectType = objectType;
        }
    }
}
