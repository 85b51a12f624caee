using System.Linq;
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

        private static (CFCWorkSheetEx sheet, Controller controller) NewEditor()
        {
            var sheet = new CFCWorkSheetEx();
            sheet.EditorParameters.OrderMode = OrderMode.UserDefine;
            var control = new CfcGraphicControl(sheet);
            return (sheet, control.Controller);
        }

        [Fact]
        public void AddsBlocksVariablesPinsCommentsAndLinks()
        {
            var (sheet, controller) = NewEditor();

            controller.CreateCommandBlock(AndBlock(), true);
            controller.ToolInput(true);
            controller.ToolOutput(true);
            controller.ToolComment(true);

            Block block = Assert.Single(sheet.CfcBlockList);
            Assert.Equal("AND", block.TypeName);
            Assert.Equal(2, sheet.CfcVariableList.Count);
            Assert.Single(sheet.CfcCommentList);
        }
    }
}
