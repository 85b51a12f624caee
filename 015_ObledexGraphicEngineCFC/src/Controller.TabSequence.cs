using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Programming.CFC.GraphicObject;

namespace Obledex.GraphicEngine.CFC
{
    // 鍵盤跳轉: the order in which Tab walks the text fields around a block.
    public partial class Controller
    {
        /// <summary>
        /// The fields around a block in Tab order: the input variables wired to its input pins (pin
        /// order), the block itself, then the output variables wired to its output pins.
        /// </summary>
        private List<BaseGraphObject> GetTabSequence(Block block)
        {
            var sequence = new List<BaseGraphObject>();
            sequence.AddRange(block.InputVariables.SelectMany(p => p.ConnectionList).OfType<InVariable>());
            sequence.Add(block);
            sequence.AddRange(block.OutputVariables.SelectMany(p => p.ConnectionList).OfType<OutVariable>());
            return sequence;
        }

        private static Tuple<BaseGraphObject, BaseGraphObject> Found(BaseGraphObject element, Block block)
            => element == null ? null : Tuple.Create(element, (BaseGraphObject)block);

        /// <summary>
        /// With fromEdge, the first field around the block (the last one with toLast); without,
        /// the field that follows the block itself, or null when the block is the last.
        /// </summary>
        private Tuple<BaseGraphObject, BaseGraphObject> FindNextElement(Block block, bool toLast, bool fromEdge)
        {
            if (block == null)
            {
                return null;
            }

            List<BaseGraphObject> sequence = GetTabSequence(block);
            if (fromEdge)
            {
                return Found(toLast ? sequence.Last() : sequence.First(), block);
            }

            return Found(sequence.SkipWhile(x => x != block).Skip(1).FirstOrDefault(), block);
        }

        /// <summary>The field that follows an input variable of the block, or null.</summary>
        private Tuple<BaseGraphObject, BaseGraphObject> FindNextElement(Block block, InVariable variable)
            => Found(GetTabSequence(block).SkipWhile(x => x != variable).Skip(1).FirstOrDefault(), block);

        /// <summary>The field that follows an output variable of the block, or null.</summary>
        private Tuple<BaseGraphObject, BaseGraphObject> FindNextElement(Block block, OutVariable variable)
            => Found(GetTabSequence(block).SkipWhile(x => x != variable).Skip(1).FirstOrDefault(), block);

        /// <summary>The block before this one among the linked blocks (top to bottom, left to right), the last for the first.</summary>
        private Block FindPreBlock(Block block)
        {
            List<Block> blocks = _allLinkedBlocks.ToList();
            int index = blocks.IndexOf(block);
            if (blocks.Count == 0)
            {
                return block;
            }

            return index <= 0 ? blocks.Last() : blocks[index - 1];
        }
    }
}
