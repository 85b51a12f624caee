using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag.Type;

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

        public event GetSymbolModeHandler OnGetSymbolModeEvent;

        /// <summary>
        /// The block body of an OBJ_BLOCK instruction; null for other instructions.
        /// </summary>
        public ObjBlock Block
        {
            get { return FindBlockShapePart() as ObjBlock; }
        }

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

        /// <summary>
        /// The part of objType that belongs to the pin pinTypeID.
        /// </summary>
        public IObject FindBlockPart(OBJECT_TYPE objType, long pinTypeID)
        {
            return BlockParts.FirstOrDefault(part => part.ObjectType == objType && PinTypeIDOf(part) == pinTypeID);
        }

        /// <summary>
        /// The part of objType that the compiler knows by compilerRefGuid.
        /// </summary>
        public IObject FindBlockPart(OBJECT_TYPE objType, Guid compilerRefGuid)
        {
            return BlockParts.FirstOrDefault(part => part.ObjectType == objType
                && ((part as ObjectTextBase)?.CompilerRefGuid ?? (part as ObjOnlineValue)?.CompilerRefGuid) == compilerRefGuid);
        }

        private static long? PinTypeIDOf(IObject part)
        {
            if (part is ObjAddressInfo)
                return (part as ObjAddressInfo).PinTypeID;
            if (part is ObjBlockInVarEditor)
                return (part as ObjBlockInVarEditor).PinTypeID;
            if (part is ObjBlockOutVarEditor)
                return (part as ObjBlockOutVarEditor).PinTypeID;
            if (part is ObjOnlineValue)
                return (part as ObjOnlineValue).PinTypeID;
            return null;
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
        /// The part of objType with hitType; focusArea takes its bounds when it is found.
        /// </summary>
        public IObject GetFocusElementArea(OBJECT_TYPE objType, HIT_TYPE hitType, ref Rect focusArea)
        {
            IObject part = FindBlockPart(objType, hitType);
            IBoundary boundary = part as IBoundary;
            if (boundary != null)
                focusArea = new Rect(boundary.X, boundary.Y, Math.Max(boundary.Width, 0), Math.Max(boundary.Height, 0));
            return part;
        }

        /// <summary>
        /// Whether p falls on the text area of the part of objType.
        /// </summary>
        public bool TryTriggerTextArea(OBJECT_TYPE objType, Point p)
        {
            IBoundary boundary = FindBlockPart(objType) as IBoundary;
            return boundary != null && new Rect(boundary.X, boundary.Y, Math.Max(boundary.Width, 0), Math.Max(boundary.Height, 0)).Contains(p);
        }

        /// <summary>
        /// The text of the part of objType that the compiler knows by compilerRefGuid: in an address
        /// mode its address when it has one, else the symbol as written.
        /// </summary>
        public string GetBlockTextWithMode(OBJECT_TYPE objType, object compilerRefGuid, SYMBOL_MODE mode)
        {
            ObjectTextBase part = compilerRefGuid is Guid guid ? FindBlockPart(objType, guid) as ObjectTextBase : null;
            if (part == null)
                return string.Empty;
            ObjectSymbolBase symbol = part as ObjectSymbolBase;
            if (symbol == null)
                return part.Text;
            if ((mode == SYMBOL_MODE.SM_ADDRESS || mode == SYMBOL_MODE.SM_ADDRESS) && !string.IsNullOrEmpty(symbol.AddressInfo?.Address))
                return symbol.AddressInfo.Address;
            return symbol.FullText;
        }

        /// <summary>
        /// Shows the drop arrows of the block that point the way direction names: INSERT_UP those
        /// above it, INSERT_DOWN those below it, INSERT_UPDOWN both.
        /// </summary>
        public void ShowAllowedDraggingArrow(int direction)
        {
            ShowAllowedDraggingArrow((INSERT_DIRECTION)direction, false);
        }

        /// <summary>
        /// ABOVE shows the arrows above the block. A hovered arrow keeps its highlight.
        /// </summary>
        public void ShowAllowedDraggingArrow(INSERT_DIRECTION direction, bool isHover)
        {
            bool up = direction == INSERT_DIRECTION.INSERT_UP || direction == INSERT_DIRECTION.INSERT_UPDOWN || direction == INSERT_DIRECTION.ABOVE;
            bool down = direction == INSERT_DIRECTION.INSERT_DOWN || direction == INSERT_DIRECTION.INSERT_UPDOWN;
            foreach (ObjHitDirection hit in BlockParts.OfType<ObjHitDirection>())
            {
                INSERT_DIRECTION arrow = Utilities.GetDirection(hit.HitType, true);
                if (!(up && arrow == INSERT_DIRECTION.INSERT_UP_DIRECT) && !(down && arrow == INSERT_DIRECTION.INSERT_DN_DIRECT))
                    continue;
                ShapeHitDirection shape = hit.RenderingShape as ShapeHitDirection;
                if (shape == null)
                    continue;
                shape.Visibility = Visibility.Visible;
                if (!isHover)
                    shape.DragLeave();
                shape.InvalidateVisual();
            }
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
            return BlockParts.Any(part => part is ObjEditorPartBase);
        }

        public IObject FindFirstEditableBlockPart()
        {
            return BlockParts.FirstOrDefault(part => part is ObjEditorPartBase && !part.IsReadOnly);
        }

        /// <summary>
        /// The editor that comes after (or before) the editor of referenceName in the tab order of
        /// the block; null at the end.
        /// </summary>
        public IObject FindNextEditableBlockPart(string referenceName, ref bool isCInstanceNextEdit, NextEditorDirection direction)
        {
            List<IObject> editors = BlockParts.OfType<ITabOrder>().OrderBy(part => part.TabOrder).Cast<IObject>().ToList();
            int index = editors.FindIndex(part => (part as ITextProperty)?.ReferenceName == referenceName);
            if (index < 0)
                return direction == NextEditorDirection.Next ? editors.FirstOrDefault() : editors.LastOrDefault();
            index += direction == NextEditorDirection.Next ? 1 : -1;
            return index >= 0 && index < editors.Count ? editors[index] : null;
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

        #region Address usage

        private readonly List<IGraphicLangAddressUsageInfo> allRegisterUsageList = new List<IGraphicLangAddressUsageInfo>();

        // The parts that show each device (address), for monitoring what is on screen.
        private readonly Dictionary<string, List<IObject>> visibleDevices = new Dictionary<string, List<IObject>>();

        /// <summary>
        /// The addresses that the block uses, as recorded last.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get { return new List<IGraphicLangAddressUsageInfo>(allRegisterUsageList); }
        }

        public void AppendRegisterUsageInRecord(IObject obj, long networkIndex, long objectID, string objectName, string address)
        {
            allRegisterUsageList.Add(new RegisterUsageInfo(obj, networkIndex, objectID, objectName, address));
        }

        public void AppendRegisterUsageInRecord(IObject obj, long networkIndex, long objectID, string objectName, List<string> addresses)
        {
            allRegisterUsageList.Add(new RegisterUsageInfo(obj, networkIndex, objectID, objectName, addresses));
        }

        /// <summary>
        /// Records the addresses that the inline text uses, each with its line and offset in the
        /// text, under the inline block alias and the block's number.
        /// </summary>
        public void AppendInlineRegisterUsageInRecord(IObject obj, long networkIndex, long objectID, string inlineBlockAlias, int inlineBlockIndex, string text)
        {
            List<StToken> tokens = TextSyntaxTokenUtility.Instance().GetTokenList(ProgrammingLanguage.ST, text);
            foreach (RegisterUsageInfo info in RegisterUsageInfo.Instance().GetInlineAddressInfoList(tokens, Utilities.LongToGuid(objectID)))
            {
                info.Obj = obj;
                info.NetworkIndex = networkIndex;
                info.InlineBlockIndex = inlineBlockIndex;
                info.Location.LocationShowingKey = inlineBlockAlias;
                allRegisterUsageList.Add(info);
            }
        }

        /// <summary>
        /// Brings the records up to the network's place and, for inline text, the block's number.
        /// </summary>
        public void RefreshAddressUsage(int networkIndex, ScanUsageEventArgs args, ref int inlineBlockIndex)
        {
            if (ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_TEXT)
                InlineBlockIndex = inlineBlockIndex;
            foreach (RegisterUsageInfo info in allRegisterUsageList.OfType<RegisterUsageInfo>())
            {
                info.NetworkIndex = networkIndex;
                if (ObjectType == OBJECT_TYPE.OBJ_BLOCK_INLINE_TEXT)
                    info.InlineBlockIndex = inlineBlockIndex;
            }
        }

        public void RemoveRegisterUsageInRecord(string address)
        {
            allRegisterUsageList.RemoveAll(info => (info as RegisterUsageInfo)?.Addresses?.Contains(address) == true);
        }

        public void ClearAllRegisterUsageInRecord()
        {
            allRegisterUsageList.Clear();
        }

        public void AppendVisibleDeviceInRecord(string address, IObject obj)
        {
            if (string.IsNullOrEmpty(address))
                return;
            List<IObject> objs;
            if (!visibleDevices.TryGetValue(address, out objs))
            {
                objs = new List<IObject>();
                visibleDevices.Add(address, objs);
            }
            if (!objs.Contains(obj))
                objs.Add(obj);
        }

        public void ClearAllVisibleDeviceObjectsInRecord()
        {
            visibleDevices.Clear();
        }

        private static bool IsInArea(IObject obj, Rect area)
        {
            IBoundary boundary = obj as IBoundary;
            return boundary != null && area.IntersectsWith(new Rect(boundary.X, boundary.Y, Math.Max(boundary.Width, 0), Math.Max(boundary.Height, 0)));
        }

        /// <summary>
        /// Adds the devices of the block that stand in visibleArea, with their parts.
        /// </summary>
        public void UpdateVisibleDevice(Rect visibleArea, ref Dictionary<string, List<IObject>> visibleDeviceList)
        {
            foreach (var device in visibleDevices)
            {
                foreach (IObject obj in device.Value.Where(o => IsInArea(o, visibleArea)))
                {
                    List<IObject> objs;
                    if (!visibleDeviceList.TryGetValue(device.Key, out objs))
                    {
                        objs = new List<IObject>();
                        visibleDeviceList.Add(device.Key, objs);
                    }
                    objs.Add(obj);
                }
            }
        }

        /// <summary>
        /// Redraws the device parts that stand in visibleArea (their monitored values).
        /// </summary>
        public void RefreshVisibleDeviceList(Rect visibleArea)
        {
            foreach (IObject obj in visibleDevices.Values.SelectMany(objs => objs).Where(o => IsInArea(o, visibleArea)))
            {
                (obj as ObjectBase)?.InvalidateVisual();
            }
        }

        public void RefreshVisibleObjects(Rect displayArea)
        {
            foreach (ObjectBase part in BlockParts.Where(p => IsInArea(p, displayArea)))
            {
                part.InvalidateVisual();
            }
        }

        public void RefreshAddressComments(Rect displayArea)
        {
            foreach (ObjSymbolAddressComment comment in BlockParts.OfType<ObjSymbolAddressComment>().Where(p => IsInArea(p, displayArea)))
            {
                comment.InvalidateVisual();
            }
        }

        public void RefreshDecimalPlace(int decimalPlace)
        {
            foreach (ObjectTextBase text in BlockParts.OfType<ObjectTextBase>())
            {
                text.DecimalPlace = decimalPlace;
                text.InvalidateVisual();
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

        /// <summary>
        /// Takes the pins of a function or function block declaration that has changed.
        /// </summary>
        public void UpdateFunctionBlocksInfo(List<BlockParameter> inputs, List<BlockParameter> outputs)
        {
            ObjBlock block = FindBlockShapePart() as ObjBlock;
            if (block == null)
                return;
            block.UpdateParameters(inputs, outputs);
            block.InvalidateVisual();
        }

        /// <summary>
        /// Takes the input pins of a logic command whose inputs have changed.
        /// </summary>
        public void UpdateLogicCommandBlocksInfo(List<BlockParameter> inputs)
        {
            ObjBlock block = FindBlockShapePart() as ObjBlock;
            if (block == null)
                return;
            block.UpdateParameters(inputs);
            block.InvalidateVisual();
        }

        /// <summary>
        /// The name of the function or function block that the block calls.
        /// </summary>
        public string FindFBDeclarationName()
        {
            return BlockName();
        }

        /// <summary>
        /// The symbol of a contact, coil or trigger as written.
        /// </summary>
        public string FindSymbolName()
        {
            return BlockParts.OfType<ObjEditorPartBase>().FirstOrDefault(part => !(part is ObjBlockNameEditor || part is ObjNetworkTitleEditor || part is ObjNetworkLabelEditor || part is ObjNetworkCommentEditor))?.FullText ?? string.Empty;
        }

        /// <summary>
        /// The types that the pin named pinName accepts.
        /// </summary>
        public List<BaseType> FindBlockPinAcceptTypesByName(string pinName)
        {
            ObjBlock block = FindBlockShapePart() as ObjBlock;
            if (block == null)
                return null;
            return block.GetInputBlockParameters().Concat(block.GetOutputBlockParameters())
                .FirstOrDefault(param => param.Name == pinName)?.AcceptVarTypeList;
        }

        /// <summary>
        /// The declared type of the pin pinTypeID.
        /// </summary>
        public BaseType FindBlockPinDefaultTypeByUUID(long pinTypeID)
        {
            foreach (IObject part in BlockParts)
            {
                if (part is ObjBlockInVarEditor && (part as ObjBlockInVarEditor).PinTypeID == pinTypeID)
                    return (part as ObjBlockInVarEditor).Parameter?.DataType;
                if (part is ObjBlockOutVarEditor && (part as ObjBlockOutVarEditor).PinTypeID == pinTypeID)
                    return (part as ObjBlockOutVarEditor).Parameter?.DataType;
            }
            return null;
        }

        public bool EqualFBName(string name)
        {
            return string.Equals(BlockName(), name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The instance name of a function block.
        /// </summary>
        public string FBInstanceName()
        {
            return BlockParts.OfType<ObjBlockInstEditor>().FirstOrDefault()?.FullText ?? string.Empty;
        }

        /// <summary>
        /// The values of the pins, by the pin that the compiler knows.
        /// </summary>
        public Dictionary<Guid, string> PinsValue()
        {
            Dictionary<Guid, string> values = new Dictionary<Guid, string>();
            foreach (ObjectTextBase pin in BlockParts.Where(part => part is ObjBlockInVarEditor || part is ObjBlockOutVarEditor))
            {
                values[pin.CompilerRefGuid] = pin.Text;
            }
            return values;
        }

        public void PinsNameInputValue(Dictionary<string, string> values)
        {
            foreach (ObjBlockInVarEditor pin in BlockParts.OfType<ObjBlockInVarEditor>())
            {
                values[pin.ReferencePinName ?? string.Empty] = pin.Text;
            }
        }

        public void PinsNameOutputValue(Dictionary<string, string> values)
        {
            foreach (ObjBlockOutVarEditor pin in BlockParts.OfType<ObjBlockOutVarEditor>())
            {
                values[pin.ReferencePinName ?? string.Empty] = pin.Text;
            }
        }

        /// <summary>
        /// The instruction of the block with the values that its pins hold now.
        /// </summary>
        public BlockInfo GetBlockInfo()
        {
            ObjBlock block = FindBlockShapePart() as ObjBlock;
            if (block == null)
                return new BlockInfo(BlockName(), true, true);
            BlockInfo info = new BlockInfo(block.BlockName, block.EN_Enabled, block.ENO_Enabled)
            {
                OwnerName = block.OwnerName,
                IsOutputQ = block.IsOutputQ,
                IsPulse = block.IsPulse,
            };
            Dictionary<string, string> inputValues = new Dictionary<string, string>();
            Dictionary<string, string> outputValues = new Dictionary<string, string>();
            PinsNameInputValue(inputValues);
            PinsNameOutputValue(outputValues);
            foreach (BlockParameter input in block.GetInputBlockParameters())
            {
                BlockParameter param = new BlockParameter(input);
                string value;
                if (inputValues.TryGetValue(input.Name, out value))
                    param.Value = value;
                info.InputVariableList.Add(param);
            }
            foreach (BlockParameter output in block.GetOutputBlockParameters())
            {
                BlockParameter param = new BlockParameter(output);
                string value;
                if (outputValues.TryGetValue(output.Name, out value))
                    param.Value = value;
                info.OutputVariableList.Add(param);
            }
            return info;
        }

        /// <summary>
        /// The instruction that heads the block's IL text: the name of what the block calls.
        /// </summary>
        public string GetNetworkBlockInstruction()
        {
            return BlockName();
        }

        /// <summary>
        /// The instance name that follows a function block's instruction in its IL text.
        /// </summary>
        public string GetNetworkBlockInstanceName()
        {
            return FBInstanceName();
        }

        /// <summary>
        /// The operands of the block's IL text, each after a space: the IL parameters given, else the
        /// values of the pins in their declared order, inputs before outputs.
        /// </summary>
        public string GetNetworkBlockParameterValues(string[] ilCode = null)
        {
            IEnumerable<string> values = ilCode;
            if (values == null)
            {
                BlockInfo info = GetBlockInfo();
                values = info.InputVariableList.Concat(info.OutputVariableList).Select(param => param.Value);
            }
            return string.Concat(values.Select(value => " " + value));
        }

        /// <summary>
        /// The value written at the pin named pinName; empty when the block has no such pin.
        /// </summary>
        public string GetPinValue(string pinName)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            PinsNameInputValue(values);
            PinsNameOutputValue(values);
            string value;
            return values.TryGetValue(pinName, out value) ? value : string.Empty;
        }

        public void ChangeContactType(CONTACT_TYPE contactType)
        {
            ObjContact contact = FindBlockShapePart() as ObjContact;
            if (contact == null)
                return;
            contact.TriggerCondition = (int)contactType;
            contact.InvalidateVisual();
        }

        public void ChangeCoilType(COIL_TYPE coilType)
        {
            ObjCoil coil = FindBlockShapePart() as ObjCoil;
            if (coil == null)
                return;
            coil.CoilType = coilType;
            coil.InvalidateVisual();
        }

        public void ChangeTriggerType(TRIGGER_TYPE triggerType)
        {
            IObject shape = FindBlockShapePart();
            if (shape is ObjTrigger)
                (shape as ObjTrigger).TriggerType = triggerType;
            else if (shape is ObjFbTrigger)
                (shape as ObjFbTrigger).TriggerType = triggerType;
            (shape as ObjectBase)?.InvalidateVisual();
        }

        public CONTACT_TYPE ContactType(BlockBase block)
        {
            return (CONTACT_TYPE)((block as BlockCanvasData).FindBlockShapePart() as ObjContact).TriggerCondition;
        }

        public COIL_TYPE CoilType(BlockBase block)
        {
            return ((block as BlockCanvasData).FindBlockShapePart() as ObjCoil).CoilType;
        }

        public TRIGGER_TYPE TriggerType(BlockBase block)
        {
            IObject shape = (block as BlockCanvasData).FindBlockShapePart();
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
