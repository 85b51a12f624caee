using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Counts and look-ups over the canvas's networks that the ladder canvas view model asks for
    /// (selection, blocks, breakpoints, out-link blocks).
    /// </summary>
    public partial class GraphicProgCanvasData
    {
        public List<INetwork> NetworkObjs() => networks;

        public INetwork GetFirstSelectedNetwork() => FindSelectedNetworks().FirstOrDefault();

        IEnumerable<ObjectBase> BlocksOf(INetwork nw) => (nw as NetworkCanvasData)?.Blocks ?? Enumerable.Empty<ObjectBase>();

        public int BlockCount() => networks.Sum(nw => BlocksOf(nw).Count());

        public bool IsExistMultipleNetworksBlocks() => networks.Count(nw => BlocksOf(nw).Any()) > 1;

        public int BreakpointCount() => networks.Sum(nw => BlocksOf(nw).Count(b => (b as BlockCanvasData)?.IsBreakPoint == true));

        public bool IsExistMultipleNetworksBreakPoints()
            => networks.Count(nw => BlocksOf(nw).Any(b => (b as BlockCanvasData)?.IsBreakPoint == true)) > 1;

        /// <summary>Contacts, coils, jumps and triggers: the elements drawn on the rung itself, not as boxes.</summary>
        public bool IsBasicLadderBlock(OBJECT_TYPE objType)
            => objType == OBJECT_TYPE.OBJECT_CONTACT || objType == OBJECT_TYPE.OBJECT_COIL || objType == OBJECT_TYPE.OBJECT_JUMP
               || objType == OBJECT_TYPE.OBJECT_TRIGGER || objType == OBJECT_TYPE.OBJECT_FB_TRIGGER;

        public bool IsOutlinkBlockExisted(IEnumerable<ObjectBase> blocks)
            => blocks != null && blocks.Any(b => b != null && IsOutLinkBlockHandler(b.ObjectType));
    }
}
