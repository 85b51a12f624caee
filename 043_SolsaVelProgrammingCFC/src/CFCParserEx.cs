/*
 * Reads a CFC worksheet from XML into the worksheet's block, variable and comment lists, then
 * wires their pins together. ParsingCFCGraphic walks the CAVContainerGraphic children and hands
 * each function block, variable or comment element to a parser. That parser copies position, size,
 * text and pin modifiers and appends the result to the worksheet. Pins store only the index of the
 * output they read from. After every object is built, those indexes are resolved against a list of
 * output pins, links are added on both ends, and the output variables fed by each block output are
 * numbered in link order.
 */
using System;
using System.Xml.Linq;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Generic;
using System.Linq;
namespace SolsaVel.Programming.CFC
{
    /// <summary>
    /// CFC XML解析器
    /// </summary>
    public static class CFCParserEx
    {
        /// <summary>
        /// 解析CFC圖形元素
        /// </summary>
        public static void ParsingCFCGraphic(XElement graphicElement, CFCWorkSheetEx codeWorkSheet)
        {
            var workSheet = codeWorkSheet;
            // A null sheet or element, or an element with no children, returns before the
            // worksheet is touched.
            if (workSheet == null || graphicElement == null)
                return;
            var containerElements = graphicElement.Elements();
            if (containerElements.Count() == 0)
                return;
            // Switched to user-defined ordering because ExecutionOrderId values are assigned at
            // the end of this method from the file's links.
            workSheet.EditorParameters.OrderMode = EditorParameter.OrderMode.UserDefine;
            IEnumerable<IBaseGraphObject> graphObjects;
            List<IPinBase> tempPins;
            // Only the first child of the root is read, and within it only the CAVContainerGraphic
            // children. Elements are parsed in document order, which also fixes the order of the
            // worksheet lists.
            foreach (var elem in containerElements.First().Elements().Where(e => e.Name.LocalName.Equals("CAVContainerGraphic")).Elements())
            {
                if(elem.Name.LocalName.Equals("CAVFBGraphic"))
                {
                    var block = new GraphicObject.Block(workSheet.ProgramModified);
                    ParsingBox(elem, block, workSheet);
                    workSheet.CfcBlockList.Add(block);
                }
                else if(elem.Name.LocalName.Equals("CAVVariableGraphic"))
                {
                    var variableElem = elem.Elements().FirstOrDefault();
                    if (variableElem == null)
                        continue;
                    // A variable whose pin is an input pin receives a value, so it becomes an
                    // OutVariable. One with an output pin supplies a value and becomes an
                    // InVariable. Any other first child is ignored.
                    if (variableElem.Name.LocalName.Equals("CAVInPinGraphic"))
                    {
                        var outVar = new OutVariable(0, workSheet.ProgramModified);
                        ParsingOutVariable(elem, outVar, workSheet);
                        workSheet.CfcVariableList.Add(outVar);
                    }
                    else if (variableElem.Name.LocalName.Equals("CAVOutPinGraphic"))
                    {
                        var inVar = new InVariable(0, workSheet.ProgramModified);
                        ParsingInVariable(elem, inVar, workSheet);
                        workSheet.CfcVariableList.Add(inVar);
                    }
                }
                else if(elem.Name.LocalName.Equals("CAVCommentGraphic"))
                {
                    var comment = ParsingComment(elem, workSheet);
                    if (comment != null)
                        workSheet.CfcCommentList.Add(comment);
                }
            }
            // Link resolution starts only after every object exists, because a pin may point to an
            // output defined later in the file.
            graphObjects = workSheet.GetAllGraphics(false);
            // tempPins is the index space for ConnectedOutPinId: block output pins and
            // InVariables, in the order GetAllGraphics yields them. For example, a block with two
            // outputs followed by an InVariable gives indexes 0, 1 and 2, so an OutPinNum of 2
            // means that InVariable.
            tempPins = new List<IPinBase>();
            foreach(var graphObj in graphObjects)
            {
                if (graphObj is GraphicObject.Block block)
                    tempPins.AddRange(block.OutputVariables);
                if (graphObj is GraphicObject.InVariable inVariable)
                    tempPins.Add(inVariable);
            }

            foreach(var graphObj in graphObjects)
            {
                if (graphObj is GraphicObject.Block block)
                {
                    foreach(var inVar in block.InputVariables)
                    {
                        // A negative id means the input is unconnected. An id at or past
                        // tempPins.Count makes the list indexer throw ArgumentOutOfRangeException.
                        if (inVar.ConnectedOutPinId < 0)
                            continue;
                        var connectedPin = tempPins[inVar.ConnectedOutPinId];
                        // The link is recorded on both pins so either end can find the other.
                        inVar.ConnectionList.Add(connectedPin);
                        connectedPin.ConnectionList.Add(inVar);
                    }
                        
                }
                if(graphObj is GraphicObject.OutVariable outVariable)
                {
                    if (outVariable.ConnectedOutPinId < 0)
                        continue;
                    var connectedOutPin = tempPins[outVariable.ConnectedOutPinId];
                    outVariable.ConnectionList.Add(connectedOutPin);
                    connectedOutPin.ConnectionList.Add(outVariable);
                }
            }

            
            // Numbering runs after all links exist so that each block output sees its full
            // connection list.
            foreach (var graphObj in graphObjects)
            {
                if (graphObj is GraphicObject.Block block)
                {
                    foreach (var outVar in block.OutputVariables)
                    {
                        // Numbering restarts at 0 for each block output and counts only
                        // OutVariables, in the order the links were added. If an output feeds a
                        // block input and then two OutVariables, those two get 0 and 1.
                        int executionOrder = 0;
                        foreach (var connectedPin in outVar.ConnectionList)
                        {
                            if(connectedPin is OutVariable outVariable)
                                outVariable.ExecutionOrderId = executionOrder++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 解析FB元素
        /// </summary>
        private static void ParsingBox(XElement boxElement, GraphicObject.Block block, CFCWorkSheetEx codeWorkSheet)
        {
            // A missing attribute falls back to 0, or to empty for Text and Instance. A present
            // but non-numeric value makes Convert.ToInt32 throw FormatException.
            int x = Convert.ToInt32(boxElement.Attribute("X")?.Value ?? "0");
            int y = Convert.ToInt32(boxElement.Attribute("Y")?.Value ?? "0");
            int width = Convert.ToInt32(boxElement.Attribute("Width")?.Value ?? "0");
            int height = Convert.ToInt32(boxElement.Attribute("Height")?.Value ?? "0");
            string typeName = boxElement.Attribute("Text")?.Value ?? "";
            string instanceName = boxElement.Attribute("Instance")?.Value ?? "";
            // Only an Enabled value of exactly 1 activates the block; 0, 2 or -1 all leave it
            // inactive, and a missing attribute counts as 1.
            bool activate = Convert.ToInt32(boxElement.Attribute("Enabled")?.Value ?? "1") == 1;

            // Position is set before the pins are parsed, because pin and comment positions below
            // are computed from block.GraphPosition.
            block.GraphPosition.X = x;
            block.GraphPosition.Y = y;
            block.TypeName = typeName;
            block.InstanceName = instanceName;
            block.Width = width;
            block.Height = height;
            block.IsActivate = activate;

            // Pin-change notifications are suspended while pins are added and the EN/ENO types are
            // set, and are turned back on at the end. An exception in between leaves them off.
            block.DisablePinChangedEvent();
            foreach (var innerElem in boxElement.Elements())
            {
                if (innerElem.Name.LocalName.Equals("CAVInPinGraphic"))
                    ParsingBoxInPin(innerElem, block, codeWorkSheet);
                else if (innerElem.Name.LocalName.Equals("CAVOutPinGraphic"))
                    ParsingBoxOutPin(innerElem, block, codeWorkSheet);
                else if (innerElem.Name.LocalName.Equals("CAVCommentGraphic"))
                    ParsingGraphicWithComment(new XElement(boxElement.Name, innerElem), block, block.GraphPosition.X, block.GraphPosition.Y, codeWorkSheet);
            }

            // When the block has EN or ENO, the first input or output pin gets the BOOL type. This
            // needs at least one pin of that kind to have been parsed.
            if (block.HaveEn)
                block.InputVariables.FirstOrDefault().AddPinType(new ElementaryType(ElementaryDataType.BOOL));
            if (block.HaveEno)
                block.OutputVariables.FirstOrDefault().AddPinType(new ElementaryType(ElementaryDataType.BOOL));

            block.EnablePinChangedEvent();
        }
        /// <summary>
        /// 解析InVariable元素
        /// </summary>
        private static void ParsingInVariable(XElement inVarElement, InVariable inVar, CFCWorkSheetEx codeWorkSheet)
        {
            // Unlike in ParsingBox, these attributes are required: a missing one makes .Value
            // throw NullReferenceException.
            int x = Convert.ToInt32(inVarElement.Attribute("X").Value);
            int y = Convert.ToInt32(inVarElement.Attribute("Y").Value);
            int width = Convert.ToInt32(inVarElement.Attribute("Width").Value);
            int height = Convert.ToInt32(inVarElement.Attribute("Height").Value);
            string strText = inVarElement.Attribute("Text").Value;
            var outPinElem = inVarElement.Elements().FirstOrDefault(pinElem => pinElem.Name.LocalName.Equals("CAVOutPinGraphic"));

            // With no CAVOutPinGraphic child, TryParse gets null and negate stays 0; an unparsable
            // value also gives 0. A pin element without a Negate attribute throws.
            int.TryParse(outPinElem?.Attribute("Negate").Value, out int negate);
            // Comments directly under the variable are placed relative to the variable's own X and
            // Y; the pin element is not a comment, so it is skipped there.
            if (inVarElement.HasElements)
            {
                if (inVar is IGraphObjWithComment graphCmtObj)
                    ParsingGraphicWithComment(inVarElement, graphCmtObj, x, y, codeWorkSheet);
            }
            // Comments nested inside the pin are offset by the pin position plus the variable
            // position. For example, a variable at (100, 40) with its pin at (30, 5) shifts each
            // such comment by (130, 45). These go to ConnectorCommentList, not CommentList.
            if (outPinElem != null && outPinElem.HasElements)
            {
                int offsetX = Convert.ToInt32(outPinElem.Attribute("X").Value);
                int offsetY = Convert.ToInt32(outPinElem.Attribute("Y").Value);
                var cmtElements = outPinElem.Elements().Where(elem => elem.Name.LocalName.Equals("CAVCommentGraphic"));
                
                if (cmtElements != null)
                {
                    foreach (var cmtEle in cmtElements)
                    {
                        var comment = ParsingComment(cmtEle, codeWorkSheet);
                        if (comment != null)
                        {
                            comment.GraphPosition.Offset(offsetX + x, offsetY + y);
                            inVar.ConnectorCommentList.Add(comment);
                        }
                    }
                }
            }

            inVar.GraphPosition.X = x;
            inVar.GraphPosition.Y = y;
            inVar.Width = width;
            inVar.Height = height;
            inVar.Expression = strText;

            // Only codes 0 and 1 are handled; any other code leaves Negated unchanged. An
            // InVariable sets no ConnectedOutPinId, because it is a source that others find by its
            // index in tempPins.
            switch (negate)
            {
                case 0:
                    inVar.Negated = false;
                    break;
                case 1:
                    inVar.Negated = true;
                    break;
            }
        }
        
        /// <summary>
        /// 解析OutVariable元素
        /// </summary>
        private static void ParsingOutVariable(XElement outVarElement, OutVariable outVar, CFCWorkSheetEx codeWorkSheet)
        {
            int x = Convert.ToInt32(outVarElement.Attribute("X").Value);
            int y = Convert.ToInt32(outVarElement.Attribute("Y").Value);
            int width = Convert.ToInt32(outVarElement.Attribute("Width").Value);
            int height = Convert.ToInt32(outVarElement.Attribute("Height").Value);
            string strText = outVarElement.Attribute("Text").Value;
            // The caller has already checked that the first child is a CAVInPinGraphic. Negate,
            // Set and OutPinNum are read from it before the null check below, so all three are
            // required.
            var inPinElem = outVarElement.Elements().FirstOrDefault();
            int negate = Convert.ToInt32(inPinElem.Attribute("Negate").Value);
            int set = Convert.ToInt32(inPinElem.Attribute("Set").Value);
            // OutPinNum becomes ConnectedOutPinId, the index into the output-pin list built in
            // ParsingCFCGraphic; a negative value leaves the variable unconnected.
            int outPinNum = Convert.ToInt32(inPinElem.Attribute("OutPinNum").Value);

            if (outVarElement.HasElements)
            {
                if (outVar is IGraphObjWithComment graphCmtObj)
                    ParsingGraphicWithComment(outVarElement, graphCmtObj, x, y, codeWorkSheet);
            }
            if (inPinElem != null && inPinElem.HasElements)
            {
                int offsetX = Convert.ToInt32(inPinElem.Attribute("X").Value);
                int offsetY = Convert.ToInt32(inPinElem.Attribute("Y").Value);
                var cmtElements = inPinElem.Elements().Where(elem => elem.Name.LocalName.Equals("CAVCommentGraphic"));

                if (cmtElements != null)
                {
                    foreach (var cmtEle in cmtElements)
                    {
                        var comment = ParsingComment(cmtEle, codeWorkSheet);
                        if (comment != null)
                        {
                            comment.GraphPosition.Offset(offsetX + x, offsetY + y);
                            outVar.ConnectorCommentList.Add(comment);
                        }
                    }
                }
            }

            outVar.GraphPosition.X = x;
            outVar.GraphPosition.Y = y;
            outVar.Width = width;
            outVar.Height = height;
            outVar.Expression = strText;
            outVar.ConnectedOutPinId = outPinNum;
            // Unlike an InVariable, an OutVariable takes the full set of edge and storage
            // modifiers through SetInPinBase.
            SetInPinBase(negate, set, ref outVar);
        }

        /// <summary>
        /// 解析註解元素
        /// </summary>
        private static Comment ParsingComment(XElement commentElement, CFCWorkSheetEx workSheet)
        {
            int x = Convert.ToInt32(commentElement.Attribute("X").Value);
            int y = Convert.ToInt32(commentElement.Attribute("Y").Value);
            int width = Convert.ToInt32(commentElement.Attribute("Width").Value);
            int height = Convert.ToInt32(commentElement.Attribute("Height").Value);
            string content = string.Empty;
            // The text is the whole text content of the first child element, whatever its name;
            // with no child, the content is empty.
            var textElem = commentElement.Elements().FirstOrDefault();
            if (textElem != null)
            {
                content = textElem.Value;
            }
            // The position is stored as read, and callers shift it to absolute coordinates
            // afterwards. A new Comment is returned on every call.
            return new Comment(0, workSheet.ProgramModified)
            {
                GraphPosition = { X = x, Y = y },
                Width = width,
                Height = height,
                Content = content
            };
        }

        /// <summary>
        /// 解析Block的InPin元素
        /// </summary>
        private static void ParsingBoxInPin(XElement inPinElement, GraphicObject.Block block, CFCWorkSheetEx workSheet)
        {
            // X and Y are relative to the block, so the pin's comments are placed at the block
            // position plus the pin position. Every attribute read here must be present and
            // numeric.
            int x = Convert.ToInt32(inPinElement.Attribute("X").Value);
            int y = Convert.ToInt32(inPinElement.Attribute("Y").Value);
            int width = Convert.ToInt32(inPinElement.Attribute("Width").Value);
            int height = Convert.ToInt32(inPinElement.Attribute("Height").Value);
            int negate = Convert.ToInt32(inPinElement.Attribute("Negate").Value);
            int set = Convert.ToInt32(inPinElement.Attribute("Set").Value);
            int outPinNum = Convert.ToInt32(inPinElement.Attribute("OutPinNum").Value);
            string text = inPinElement.Attribute("Text").Value;

            var blkInVar = new BlockInVariable(workSheet.ProgramModified);
            blkInVar.FormalParameter = text;
            // The link target is resolved later by index, once all output pins exist.
            blkInVar.ConnectedOutPinId = outPinNum;

            SetInPinBase(negate, set, ref blkInVar);

            if (inPinElement.HasElements)
            {
                if (blkInVar is  IGraphObjWithComment graphCmtObj)
                    ParsingGraphicWithComment(inPinElement, graphCmtObj, block.GraphPosition.X + x, block.GraphPosition.Y + y, workSheet);
            }
            // Pins are added in document order, so the first CAVInPinGraphic is the one that gets
            // the EN type.
            block.AddInputVariable(blkInVar);
        }
        /// <summary>
        /// 解析Block的OutPin元素
        /// </summary>
        private static void ParsingBoxOutPin(XElement outPinElement, GraphicObject.Block block, CFCWorkSheetEx workSheet)
        {
            int x = Convert.ToInt32(outPinElement.Attribute("X").Value);
            int y = Convert.ToInt32(outPinElement.Attribute("Y").Value);
            int width = Convert.ToInt32(outPinElement.Attribute("Width").Value);
            int height = Convert.ToInt32(outPinElement.Attribute("Height").Value);
            int negate = Convert.ToInt32(outPinElement.Attribute("Negate").Value);
            string text = outPinElement.Attribute("Text").Value;

            var blkOutVar = new BlockOutVariable(workSheet.ProgramModified);

            // Output pins take only negation. Codes other than 0 and 1 leave Negated unchanged,
            // and no edge or storage modifier is read.
            switch (negate)
            {
                case 0:
                    blkOutVar.Negated = false;
                    break;
                case 1:
                    blkOutVar.Negated = true;
                    break;
            }
            blkOutVar.FormalParameter = text;

            if (outPinElement.HasElements)
            {
                if (blkOutVar is IGraphObjWithComment graphCmtObj)
                    ParsingGraphicWithComment(outPinElement, graphCmtObj, block.GraphPosition.X + x, block.GraphPosition.Y + y, workSheet);
            }

            // The order of the AddOutputVariable calls sets this pin's position in the index list
            // used to resolve links.
            block.AddOutputVariable(blkOutVar);
        }
        
        /// <summary>
        /// 設置輸入引脚的基本属性
        /// </summary>
        private static void SetInPinBase<T>(int negate, int set, ref T inPin) where T : IPinBase
        {
            // Negate codes: 0 plain, 1 negated, 2 rising edge, 3 falling, 4 non_rising and 5
            // non_falling. Codes 2 to 5 also clear negation, and any other code leaves both
            // properties unchanged.
            switch (negate)
            {
                case 0:
                    inPin.EdgeModifier = EdgeModifierType.none;
                    inPin.Negated = false;
                    break;
                case 1:
                    inPin.EdgeModifier = EdgeModifierType.none;
                    inPin.Negated = true;
                    break;
                case 2:
                    inPin.EdgeModifier = EdgeModifierType.rising;
                    inPin.Negated = false;
                    break;
                case 3:
                    inPin.EdgeModifier = EdgeModifierType.falling;
                    inPin.Negated = false;
                    break;
                case 4:
                    inPin.EdgeModifier = EdgeModifierType.non_rising;
                    inPin.Negated = false;
                    break;
                case 5:
                    inPin.EdgeModifier = EdgeModifierType.non_falling;
                    inPin.Negated = false;
                    break;
            }

            // Set codes: 0 none, 1 set, 2 reset; other values keep the current StorageModifier.
            // The pin is passed by ref, so if T were a value type these writes would still reach
            // the caller's variable.
            switch (set)
            {
                case 0:
                    inPin.StorageModifier = StorageModifierType.none;
                    break;
                case 1:
                    inPin.StorageModifier = StorageModifierType.set;
                    break;
                case 2:
                    inPin.StorageModifier = StorageModifierType.reset;
                    break;
            }
        }
        /// <summary>
        /// 解析有註解的圖形物件
        /// </summary>
        /// <param name="varElement">元素</param>
        /// <param name="offsetX">註解圖形相對於軟元件圖形的偏移X</param>
        /// <param name="offsetY">註解圖形相對於軟元件圖形的偏移Y</param>
        /// <param name="graphicCmd">軟元件圖形</param>
        private static void ParsingGraphicWithComment(XElement varElement, IGraphObjWithComment graphicCmd, int offsetX, int offsetY, CFCWorkSheetEx workSheet)
        {
            // Only direct CAVCommentGraphic children are taken, and pins and other children are
            // skipped. offsetX and offsetY are the owner's absolute position, so each comment is
            // shifted by them before it joins CommentList.
            if (varElement.HasElements)
            {
                var children = varElement.Elements();
                var cmtElements = children.Where(cmtEle => cmtEle.Name.LocalName.Equals("CAVCommentGraphic"));

                if (cmtElements != null)
                {
                    foreach (var cmtEle in cmtElements)
                    {
                        var comment = ParsingComment(cmtEle, workSheet);
                        if (comment != null)
                        {
                            comment.GraphPosition.Offset(offsetX, offsetY);
                            graphicCmd.CommentList.Add(comment);
                        }
                    }
                }
            }
        }
    }
}
