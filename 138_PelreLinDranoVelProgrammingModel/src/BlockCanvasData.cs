using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// One instruction of a network (contact, coil, trigger, jump or block) with its drawn parts:
    /// the figure, its texts and editors, and its hit areas.
    /// </summary>
    public class BlockCanvasData : BlockBase
    {
        public override BLOCK_TYPE BlockType
        {
            get { return BLOCK_TYPE.BLOCK_NORMAL; }
        }

        /// <summary>
        /// The number of an inline block among the inline blocks of the program.
        /// </summary>
        public int InlineBlockIndex { get; set; }

        /// <summary>
        /// The break point stands on the figure of the block.
        /// </summary>
        public bool IsBreakPoint
        {
            get { return (FindBlockShapePart() as IDebug)?.IsBreakPoint ?? false; }
            set
            {
                IDebug debug = FindBlockShapePart() as IDebug;
                if (debug != null)
                    debug.IsBreakPoint = value;
            }
        }

        public BlockCanvasData(long id, List<ObjectBase> parts, OBJECT_TYPE objectType)
            : base(id, parts, objectType)
        {
            ObjectType = objectType;
        }

        #region Parts

        // A hit area, line or arrow is told apart from the others of its block by its hit type;
        // any other part by its object type alone.
        private static bool IsHitPart(IObject part)
        {
            return part is ObjHitRect || part is ObjBranchLine || part is ObjHitDirection;
        }

        private static bool IsMatch(IObject part, OBJECT_TYPE objType, HIT_TYPE hitType)
        {
            if (objType != OBJECT_TYPE.OBJ_ALL && part.ObjectType != objType)
                return false;
            return !IsHitPart(part) || (part as ObjectBase).HitType == hitType;
        }

        public IObject FindBlockPart(OBJECT_TYPE objType, HIT_TYPE hitType = HIT_TYPE.NA)
        {
            return FindBlockParts(objType, hitType).FirstOrDefault();
        }

        /// <summary>
        /// The text part of objType that belongs to the pin named referenceName.
        /// </summary>
        public IObject FindBlockPart(OBJECT_TYPE objType, string referenceName)
        {
            return BlockParts.FirstOrDefault(part => part.ObjectType == objType && (part as ITextProperty)?.ReferenceName == referenceName);
        }

        public IEnumerable<IObject> FindBlockParts(OBJECT_TYPE objType, HIT_TYPE hitType)
        {
            return BlockParts.Where(part => IsMatch(part, objType, hitType));
        }

        /// <summary>
        /// The figure of the block: the contact, coil, trigger, jump or block body.
        /// </summary>
        public IObject FindBlockShapePart()
        {
            return BlockParts.FirstOrDefault(part => part is ObjShapeBase);
        }

        /// <summary>
        /// The hit area on the side that direction names.
        /// </summary>
        public IObject FindBlockLinePart(INSERT_DIRECTION direction)
        {
            return BlockParts.OfType<ObjHitRect>().FirstOrDefault(part => Utilities.GetDirection(part.HitType, true) == direction);
        }

        /// <summary>
        /// The part that takes the focus (the figure), with its position.
        /// </summary>
        public IObject FindBlockObject(ref double objX, ref double objY)
        {
            IObject obj = FindBlockShapePart() ?? BlockParts.FirstOrDefault();
            IBoundary boundary = obj as IBoundary;
            if (boundary != null)
            {
                objX = boundary.X;
                objY = boundary.Y;
            }
            return obj;
        }

        /// <summary>
        /// The text part that carries objID (a pin), with its position; else the figure.
        /// </summary>
        public IObject FindBlockObject(Guid objID, ref double objX, ref double objY)
        {
            long id = Utilities.GuidToLong(objID);
            IObject obj = BlockParts.FirstOrDefault(part => part is ObjectTextBase && part.ID == id);
            if (obj == null)
                return FindBlockObject(ref objX, ref objY);
            IBoundary boundary = obj as IBoundary;
            objX = boundary.X;
            objY = boundary.Y;
            return obj;
        }

        public bool IsExistedEditor()
        {
            return BlockParts.Any(part => part is ObjEditorBase);
        }

        public IObject FindFirstEditableBlockPart()
        {
            return BlockParts.FirstOrDefault(part => part is ObjEditorBase && !part.IsReadOnly);
        }

        public bool IsEmptyBlock()
        {
            return BlockName() == string.Empty;
        }

        /// <summary>
        /// Marks all parts as valid or not (an instruction that the project does not know).
        /// </summary>
        public static void SetBlockValidState(BlockCanvasData block, bool isValid)
        {
            if (block == null)
                return;
            block.IsValidUsage = isValid;
            foreach (ObjectBase part in block.BlockParts)
            {
                part.IsValidUsage = isValid;
                part.InvalidateVisual();
            }
        }

        public void DisposeRenderingReference(BlockCanvasData block)
        {
            foreach (var item in block.BlockParts)
            {
                item.RenderingShape = null;
            }
        }

        #endregion

        #region Instruction

        public string BlockName()
        {
            IObject shape = FindBlockShapePart();
            if (shape is ObjBlock)
                return (shape as ObjBlock).BlockName;
            if (shape is ObjInlineBlock)
                return (shape as ObjInlineBlock).BlockName;
            return string.Empty;
        }

        public string OwnerName()
        {
            return (FindBlockShapePart() as ObjBlock)?.OwnerName ?? string.Empty;
        }

        public bool IsEnEnoEnabled()
        {
            ObjBlock block = FindBlockShapePart() as ObjBlock;
            return block != null && block.EN_Enabled && block.ENO_Enabled;
        }

        public CONTACT_TYPE ContactType(BlockCanvasData block)
        {
            return (CONTACT_TYPE)(block.FindBlockShapePart() as ObjContact).TriggerCondition;
        }

        public COIL_TYPE CoilType(BlockCanvasData block)
        {
            return (block.FindBlockShapePart() as ObjCoil).CoilType;
        }

        public TRIGGER_TYPE TriggerType(BlockCanvasData block)
        {
            IObject shape = block.FindBlockShapePart();
            if (shape is ObjTrigger)
                return (shape as ObjTrigger).TriggerType;
            if (shape is ObjFbTrigger)
                return (shape as ObjFbTrigger).TriggerType;
            return TRIGGER_TYPE.TRIGGER_NONE;
        }

        // The variable or address of a contact, coil or trigger, and the label of a jump, stand in
        // the block's address text.
        private static string AddressValue(BlockCanvasData block)
        {
            return block.BlockParts.OfType<ObjAddressInfo>().FirstOrDefault()?.FullText ?? string.Empty;
        }

        public string ContactValue(BlockCanvasData block)
        {
            return AddressValue(block);
        }

        public string CoilValue(BlockCanvasData block)
        {
            return AddressValue(block);
        }

        public string TriggerValue(BlockCanvasData block)
        {
            return AddressValue(block);
        }

        public string JumpValue(BlockCanvasData block)
        {
            return AddressValue(block);
        }

        #endregion
    }
}
