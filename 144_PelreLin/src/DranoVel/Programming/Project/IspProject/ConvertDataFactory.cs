using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    /// <summary>
    /// Turns a drawn ladder block back into convert data, whose DataToString gives the strings
    /// that LDWorkSheet.ParserNetworkData reads. Every element takes the GUID of its block.
    /// </summary>
    public static class ConvertDataFactory
    {
        private static string GuidOf(BlockBase block)
        {
            return Model.Utilities.LongToGuid(block.ID).ToString();
        }

        /// <summary>
        /// The variable or name written on the block: its first symbol, else its first text.
        /// </summary>
        private static string TextOf(BlockBase block)
        {
            ObjectSymbolBase symbol = block.BlockParts.OfType<ObjectSymbolBase>().FirstOrDefault();
            if (symbol != null)
                return symbol.FullText;
            return block.BlockParts.OfType<ObjectTextBase>().FirstOrDefault()?.Text ?? string.Empty;
        }

        public static IspConvertData GetCodConvertData(BlockCanvasData block)
        {
            ContactData contact = new ContactData();
            contact.Edge = contact.EDGE_NONE;
            switch ((block.FindBlockShapePart() as ObjContact)?.GetContactType())
            {
                case CONTACT_TYPE.ST_CLOSE: contact.Negated = true; break;
                case CONTACT_TYPE.ST_ASCEND:
                case CONTACT_TYPE.ST_RISE_EDGE: contact.Edge = contact.EDGE_RISING; break;
                case CONTACT_TYPE.ST_DESCEND: contact.Edge = contact.EDGE_FALLING; break;
                case CONTACT_TYPE.ST_ASCEND_NOT: contact.Edge = contact.EDGE_INVERSE_RISING; break;
                case CONTACT_TYPE.ST_DESCEND_NOT: contact.Edge = contact.EDGE_INVERSE_FALLING; break;
            }
            contact.Variable = TextOf(block);
            contact.GlobalID = GuidOf(block);
            return contact;
        }

        public static IspConvertData GetCoilConvertData(BlockCanvasData block)
        {
            CoilData coil = new CoilData();
            switch ((block.FindBlockShapePart() as ObjCoil)?.CoilType)
            {
                case COIL_TYPE.CT_SET: coil.Storage = "set"; break;
                case COIL_TYPE.CT_RST: coil.Storage = "reset"; break;
                case COIL_TYPE.CT_JMP: coil.Storage = "jmp"; break;
                case COIL_TYPE.CT_PCR: coil.Storage = "placer"; break;
                case COIL_TYPE.CT_NOT: coil.Storage = "not"; break;
                default: coil.Storage = "none"; break;
            }
            coil.Variable = TextOf(block);
            coil.GlobalID = GuidOf(block);
            return coil;
        }

        /// <summary>
        /// A rising trigger is "np", a falling one "pn", any other "inv"; a function block trigger
        /// adds "fb_" and its variable.
        /// </summary>
        public static IspConvertData GetRegionLogicConvertData(BlockCanvasData block)
        {
            RegionLogicCommandData trigger = new RegionLogicCommandData();
            IObject shape = block.FindBlockShapePart();
            TRIGGER_TYPE? type = (shape as ObjTrigger)?.TriggerType ?? (shape as ObjFbTrigger)?.TriggerType;
            string kind = type == TRIGGER_TYPE.TT_ASCEND ? "np" : type == TRIGGER_TYPE.TT_DESCEND ? "pn" : "inv";
            if (shape is ObjFbTrigger && kind != "inv")
            {
                kind = "fb_" + kind;
                trigger.Variable = TextOf(block);
            }
            trigger.RegionLogicCommandType = kind;
            trigger.GlobalID = GuidOf(block);
            return trigger;
        }

        private static BranchData GetMacro(BlockCanvasData block, string side)
        {
            MacroData macroData = (block.BlockParts.First() as MacroControl).MacroData;
            BranchData macro = new BranchData();
            macro.RowCount = macroData.RowCount;
            macro.ColumnCount = macroData.ColumnCount;
            macro.Type = macroData.MacroType == MacroType.function ? "fb" : macroData.MacroType.ToString();
            macro.Variable = side;
            macro.GlobalID = GuidOf(block);
            return macro;
        }

        public static IspConvertData GetMacroConvertData(BlockCanvasData block)
        {
            return GetMacro(block, "in");
        }

        public static IspConvertData GetMacroConvertDataEnd(BlockCanvasData block)
        {
            return GetMacro(block, "out");
        }

        public static IspConvertData GetMpsConvertData(BlockCanvasData block)
        {
            return GetMacro(block, "in");
        }

        public static IspConvertData GetMpsConvertDataEnd(BlockCanvasData block)
        {
            return GetMacro(block, "out");
        }

        /// <summary>
        /// The open part of a function macro, written as a "Function" block named by the macro's text.
        /// </summary>
        public static IspConvertData GetFunctionConvertData(BlockCanvasData block)
        {
            Block function = new Block();
            function.Type = "Function";
            function.TypeName = TextOf(block);
            function.LocalID = (int)block.ID;
            function.GlobalID = GuidOf(block);
            return function;
        }

        /// <summary>
        /// A drawn block: with an instance it is an FB, else an API. Its OrgData, when it was read
        /// from a source, gives the kind and number it had there.
        /// </summary>
        public static IspConvertData GetBlockConvertData(BlockCanvasData block)
        {
            Block result = new Block();
            ObjBlock body = block.Block;
            if (body != null)
            {
                result.TypeName = body.BlockName;
                result.OwnerName = body.OwnerName;
                result.EN = body.EN_Enabled;
                result.ENO = body.ENO_Enabled;
            }
            result.InstanceName = block.BlockParts.OfType<ObjBlockInstEditor>().FirstOrDefault()?.Text ?? string.Empty;
            result.Type = string.IsNullOrEmpty(result.InstanceName) ? "API" : "FB";
            Block source = body?.OrgData as Block;
            if (source != null)
            {
                result.Type = source.Type ?? result.Type;
                result.ApiNum = source.ApiNum;
            }
            result.LocalID = (int)block.ID;
            result.GlobalID = GuidOf(block);
            return result;
        }

        /// <summary>
        /// A block with no OrgData takes the kind and number of the source block with its GUID
        /// among the loader's convert data, when there is one.
        /// </summary>
        public static IspConvertData GetFunctionBlockConvertData(BlockCanvasData block, List<IspConvertData> tagData)
        {
            Block result = GetBlockConvertData(block) as Block;
            Block source = tagData.OfType<Block>().FirstOrDefault(data => data.GlobalID == result.GlobalID);
            if (source != null)
            {
                result.Type = source.Type ?? result.Type;
                result.ApiNum = source.ApiNum;
            }
            return result;
        }

        public static IspConvertData GetBlockJumpConvertData(BlockCanvasData block)
        {
            Block jump = GetBlockConvertData(block) as Block;
            jump.Type = "JUMP";
            return jump;
        }

        public static IspConvertData GetFlipFlopConvertData(BlockCanvasData block)
        {
            Block flipFlop = GetBlockConvertData(block) as Block;
            flipFlop.Type = "FB";
            return flipFlop;
        }

        public static IspConvertData GetBlockEmptyConvertData(BlockCanvasData block)
        {
            SpaceData space = new SpaceData();
            space.GlobalID = GuidOf(block);
            return space;
        }

        public static IspConvertData GetInlineBlockConvertData(BlockCanvasData block)
        {
            InlineBlockData inline = new InlineBlockData();
            inline.TypeName = (block.FindBlockShapePart() as ObjInlineBlock)?.BlockName;
            inline.STCode = block.BlockParts.OfType<ObjInlineText>().FirstOrDefault()?.Text ?? string.Empty;
            inline.GlobalID = GuidOf(block);
            return inline;
        }
    }
}
