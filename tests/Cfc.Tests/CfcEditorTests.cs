using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Dalssoft.DiagramNet;
using Obledex.GraphicEngine.CFC;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.Tag.Type;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;
using Xunit;

namespace Cfc.Tests
{
    /// <summary>
    /// The CFC editor (015) on a work sheet (043): the editor's commands change the sheet's model,
    /// and the diagram follows it. The control is made but never shown.
    /// </summary>
    public class CfcEditorTests
    {
        /// <summary>An AND block with two inputs (up to eight), as a block library describes it.</summary>
        private static CfcBlockInfo AndBlock()
        {
            var info = new CfcBlockInfo { BlockName = "AND", CanEditInPin = new CanInpinEditInfo { MinInPinNumber = 2, MaxInPinNumber = 8 } };
            info.CanEditInPin.InpinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
            info.CanEditInPin.InpinInfo.AddPinTypes(new[] { new ElementaryType(ElementaryDataType.BOOL) });
            foreach (var (name, attr) in new[] { ("IN1", CfcPinInfo.PinAttribute.Input), ("IN2", CfcPinInfo.PinAttribute.Input), ("OUT", CfcPinInfo.PinAttribute.Output) })
            {
                var pin = new CfcPinInfo { FormalParameter = name, PinAttr = attr };
                pin.AddPinTypes(new[] { new ElementaryType(ElementaryDataType.BOOL) });
                info.AddPinInfo(pin);
            }
            return info;
        }

        private static (CFCWorkSheetEx sheet, CfcGraphicControl control) NewEditor()
        {
            var sheet = new CFCWorkSheetEx();
            sheet.EditorParameters.OrderMode = OrderMode.UserDefine;
            return (sheet, new CfcGraphicControl(sheet));
        }

        private static IEnumerable<BaseElement> AllElements(IEnumerable<BaseElement> elements)
            => elements.SelectMany(e => new[] { e }.Concat(AllElements(e.SubElements)));

        /// <summary>The pin graphic the diagram draws for a pin of the model.</summary>
        private static CAVPinGraphic PinGraphic(CfcGraphicControl control, IPinBase pin)
            => AllElements(control.Designer.Document.Elements).OfType<CAVPinGraphic>().Single(g => g.PinGraphicBase == pin);

        private static CAVFBGraphic BlockGraphic(CfcGraphicControl control, Block block)
            => control.Designer.Document.Elements.OfType<CAVFBGraphic>().Single(g => g.Block == block);

        /// <summary>A block, an input and an output variable wired to it, and a free comment.</summary>
        private static (Block block, InVariable input, OutVariable output) AddWiredBlock(CFCWorkSheetEx sheet, CfcGraphicControl control)
        {
            Controller controller = control.Controller;
            controller.CreateCommandBlock(AndBlock(), true);
            controller.ToolInput(true);
            controller.ToolOutput(true);
            Block block = sheet.CfcBlockList.Last();
            InVariable input = sheet.CfcVariableList.OfType<InVariable>().Last();
            OutVariable output = sheet.CfcVariableList.OfType<OutVariable>().Last();
            controller.AddConnection(PinGraphic(control, input), PinGraphic(control, block.InputVariables[0]));
            controller.AddConnection(PinGraphic(control, block.OutputVariables[0]), PinGraphic(control, output));
            return (block, input, output);
        }

        [Fact]
        public void AddsBlocksVariablesPinsCommentsAndLinks()
        {
            var (sheet, control) = NewEditor();
            Controller controller = control.Controller;

            var (block, input, output) = AddWiredBlock(sheet, control);
            controller.ClearSelection();
            controller.ToolComment(true);
            controller.AddSelected(BlockGraphic(control, block));
            controller.ToolAddInPin();

            Assert.Equal("AND", Assert.Single(sheet.CfcBlockList).TypeName);
            Assert.Equal(2, sheet.CfcVariableList.Count);
            Assert.Single(sheet.CfcCommentList);
            Assert.Equal(3, block.InputVariables.Count);
            Assert.Same(block.InputVariables[0], Assert.Single(input.ConnectionList));
            Assert.Same(output, Assert.Single(block.OutputVariables[0].ConnectionList));
            // the diagram draws what the sheet holds
            Assert.Single(control.Designer.Document.Elements.OfType<CAVFBGraphic>());
            Assert.Equal(3, AllElements(control.Designer.Document.Elements).OfType<CAVPinGraphic>().Count(g => block.InputVariables.Contains(g.PinGraphicBase)));
        }

        [Fact]
        public void AnInputPinTakesOneSourceOnly()
        {
            var (sheet, control) = NewEditor();
            var (block, input, _) = AddWiredBlock(sheet, control);
            control.Controller.ToolInput(true);
            InVariable second = sheet.CfcVariableList.OfType<InVariable>().Last();

            control.Controller.AddConnection(PinGraphic(control, second), PinGraphic(control, block.InputVariables[0]));

            Assert.Same(input, Assert.Single(block.InputVariables[0].ConnectionList));
            Assert.Empty(second.ConnectionList);
        }

        [Fact]
        public void AutoArrangeLaysAChainOutFromLeftToRight()
        {
            var (sheet, control) = NewEditor();
            var (block, input, output) = AddWiredBlock(sheet, control);

            control.Controller.ToolAutoArrange();

            int gap = control.Controller.GraphicParameters.GridSize * 6;
            Assert.Equal(block.GraphPosition.X, input.GraphPosition.X + input.Width + gap);
            Assert.Equal(block.GraphPosition.X + block.Width + gap, output.GraphPosition.X);
            Assert.Equal(control.Controller.GraphicParameters.GridSize * 7, input.GraphPosition.X);
            Assert.All(new IBaseGraphObject[] { input, output }, x => Assert.Equal(block.GraphPosition.Y, x.GraphPosition.Y));
        }

        [Fact]
        public void OrdersBlocksToFrontAndBackAndUndoesIt()
        {
            var (sheet, control) = NewEditor();
            Controller controller = control.Controller;
            controller.CreateCommandBlock(AndBlock(), true);
            controller.CreateCommandBlock(AndBlock(), true);
            Block first = sheet.CfcBlockList[0], second = sheet.CfcBlockList[1];

            controller.ClearSelection();
            controller.AddSelected(BlockGraphic(control, second));
            Assert.True(controller.CanSetGroupExcutionOrder);
            controller.ToolOrderFront();
            Assert.Equal(new[] { second, first }, sheet.CfcBlockList);
            Assert.Equal(1, second.ExecutionOrderId);

            controller.ToolOrderBack();
            Assert.Equal(new[] { first, second }, sheet.CfcBlockList);
            Assert.Equal(2, second.ExecutionOrderId);

            controller.Undo();
            Assert.Equal(new[] { second, first }, sheet.CfcBlockList);
        }

        [Fact]
        public void NextElementSearchWithTheOnlyBlockInTheFirstGridCellSelectsNothing()
        {
            var (sheet, control) = NewEditor();
            Controller controller = control.Controller;
            controller.CreateCommandBlock(AndBlock(), true);
            CAVFBGraphic graphic = BlockGraphic(control, sheet.CfcBlockList.Single());
            controller.ClearSelection();
            controller.AddSelected(graphic);
            var at = graphic.GetSelectRectangle().Location;
            control.Designer.MovingSelectedElements(-at.X, -at.Y);
            Assert.Equal(System.Drawing.Point.Empty, graphic.GetSelectRectangle().Location);

            controller.ClearSelection();
            controller.SelectNextElement(true);

            Assert.Empty(control.Designer.Document.SelectedElements);
        }

        [Fact]
        public void AnInputVariablesEdgeAndStorageModifiersSurviveSavingAndLoading()
        {
            var (sheet, control) = NewEditor();
            control.Controller.ToolInput(true);
            InVariable input = Assert.Single(sheet.CfcVariableList.OfType<InVariable>());
            input.EdgeModifier = EdgeModifierType.rising;
            input.StorageModifier = StorageModifierType.set;

            var saved = new XElement("body");
            sheet.AppendXml(saved);
            var loaded = new CFCWorkSheetEx();
            loaded.ParseXml(saved);

            InVariable reloaded = Assert.Single(loaded.CfcVariableList.OfType<InVariable>());
            Assert.Equal(EdgeModifierType.rising, reloaded.EdgeModifier);
            Assert.Equal(StorageModifierType.set, reloaded.StorageModifier);
        }

        [Fact]
        public void ABlockImportedWithTwoCommentsGetsEachCommentOnce()
        {
            var sheet = new CFCWorkSheetEx();
            var graphic = XElement.Parse(
                "<Graphic><Page><CAVContainerGraphic>" +
                "<CAVFBGraphic X=\"32\" Y=\"32\" Width=\"80\" Height=\"48\" Text=\"AND\">" +
                "<CAVCommentGraphic X=\"0\" Y=\"0\" Width=\"64\" Height=\"16\"><Text>first</Text></CAVCommentGraphic>" +
                "<CAVCommentGraphic X=\"0\" Y=\"64\" Width=\"64\" Height=\"16\"><Text>second</Text></CAVCommentGraphic>" +
                "</CAVFBGraphic></CAVContainerGraphic></Page></Graphic>");

            CFCParserEx.ParsingCFCGraphic(graphic, sheet);

            Assert.Equal(new[] { "first", "second" }, Assert.Single(sheet.CfcBlockList).CommentList.Select(c => c.Content));
        }
    }
}
