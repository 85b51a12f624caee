/*
 * Plain data holder pairing one block with a list of remaining blocks, a group count and a group
 * index; the list starts empty.
 */
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Model;

namespace PelreLin.DranoVel.Programming.GraphicLangModel
{
    public class BlockGroupInfo
    {
        public ObjectBase Block { get; set; }
        public List<ObjectBase> RemainingBlocks { get; set; } = new List<ObjectBase>();
        public int GroupCount { get; set; }
        public int GroupIndex { get; set; }
    }
}
