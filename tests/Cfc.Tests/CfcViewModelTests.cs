using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.UIFramework.Commands;
using Xunit;

namespace Cfc.Tests
{
    /// <summary>
    /// The CFC document of 135: the view model's commands go to its kernel, which changes the work
    /// sheet; the kernel's canvas keeps a graphic for every item of the sheet.
    /// </summary>
    public class CfcViewModelTests
    {
        private static (CFCViewModel vm, CFCWorkSheet sheet, CAVCanvas canvas) NewDocument()
        {
            IoC.GetInstance = (type, key) => type == typeof(ICommandManager) ? new CommandList() : null;
            var sheet = new CFCWorkSheet();
            var vm = new CFCViewModel(new CanvasForm(), sheet);
            object kernel = typeof(CFCViewModel).GetField("cfcVM", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vm);
            var canvas = (CAVCanvas)kernel.GetType().GetField("m_pCanvas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kernel);
            return (vm, sheet, canvas);
        }

        private static T Graphic<T>(CAVCanvas canvas, object item) where T : CAVGraphic
            => canvas.AllTopLevelGraphics().OfType<T>().Single(g => g.GraphObject == item);

        /// <summary>input → AND → output, and a separate OR block.</summary>
        private static (InVariable input, Block and, OutVariable output, Block or) AddChain(CFCViewModel vm, CFCWorkSheet sheet, CAVCanvas canvas)
        {
            vm.InsertInput.Execute(null);
            vm.InsertADD.Execute(null);
            vm.InsertOutput.Execute(null);
            vm.InsertOR.Execute(null);
            var input = sheet.CfcVariableList.OfType<InVariable>().Single();
            var output = sheet.CfcVariableList.OfType<OutVariable>().Single();
            Block and = sheet.CfcBlockList.Single(b => b.TypeName == "AND");
            Block or = sheet.CfcBlockList.Single(b => b.TypeName == "OR");
            var andGraphic = Graphic<CAVFBGraphic>(canvas, and);
            andGraphic.GetSubGraphics().OfType<CAVInPinGraphic>().First()
                .SetOutPinGraphic(Graphic<CAVInVarGraphic>(canvas, input).GetSubGraphics().OfType<CAVOutPinGraphic>().Single());
            Graphic<CAVOutVarGraphic>(canvas, output).GetSubGraphics().OfType<CAVInPinGraphic>().Single()
                .SetOutPinGraphic(andGraphic.GetSubGraphics().OfType<CAVOutPinGraphic>().Single());
            return (input, and, output, or);
        }

        [Fact]
        public void CommandsAddLinkArrangeAndOrder()
        {
            var (vm, sheet, canvas) = NewDocument();
            var (input, and, output, or) = AddChain(vm, sheet, canvas);

            Assert.Equal(new[] { "AND", "OR" }, sheet.CfcBlockList.Select(b => b.TypeName));
            Assert.Equal(2, and.InputVariables.Count);
            Assert.Equal(4, canvas.AllTopLevelGraphics().Count());
            var andInPin = Graphic<CAVFBGraphic>(canvas, and).GetSubGraphics().OfType<CAVInPinGraphic>().First();
            Assert.Same(Graphic<CAVInVarGraphic>(canvas, input), andInPin.GetOutPinGraphic().GetSuperGraphic());

            // a pin and a comment on the selected AND block, then a free comment
            canvas.ClearSelectedGraphics();
            canvas.AddSelectedGraphic(Graphic<CAVFBGraphic>(canvas, and));
            vm.AddInPin.Execute(null);
            vm.InsertComment.Execute(null);
            canvas.ClearSelectedGraphics();
            vm.InsertComment.Execute(null);
            Assert.Equal(3, Graphic<CAVFBGraphic>(canvas, and).GetSubGraphics().OfType<CAVInPinGraphic>().Count());
            Assert.Single(and.CommentList);
            Assert.Single(sheet.CfcCommentList);

            vm.RunAutoArrange.Execute(null);
            // input and OR in the first column, AND right of it, the output right of AND
            int firstColumn = System.Math.Max(input.Width, or.Width);
            Assert.Equal(48, input.GraphPosition.X);
            Assert.Equal(48 + firstColumn + 96, and.GraphPosition.X);
            Assert.Equal(and.GraphPosition.X + and.Width + 96, output.GraphPosition.X);
            Assert.Equal(and.GraphPosition.Y, output.GraphPosition.Y);

            // the OR block, added last, runs first, then last again
            canvas.ClearSelectedGraphics();
            canvas.AddSelectedGraphic(Graphic<CAVFBGraphic>(canvas, or));
            vm.OrderFrontCommand.Execute(null);
            Assert.Equal(new[] { 1, 2 }, new[] { or.ExecutionOrderId, and.ExecutionOrderId });
            vm.OrderBackCommand.Execute(null);
            Assert.Equal(new[] { 1, 2 }, new[] { and.ExecutionOrderId, or.ExecutionOrderId });
        }

        [Fact]
        public void DeletingABlockTakesItsLinksAndUndoBringsThemBack()
        {
            var (vm, sheet, canvas) = NewDocument();
            var (input, and, output, _) = AddChain(vm, sheet, canvas);
            canvas.ClearSelectedGraphics();
            canvas.AddSelectedGraphic(Graphic<CAVFBGraphic>(canvas, and));

            vm.DeleteCommand.Execute(null);
            Assert.DoesNotContain(and, sheet.CfcBlockList);
            Assert.Null(Graphic<CAVOutVarGraphic>(canvas, output).GetSubGraphics().OfType<CAVInPinGraphic>().Single().GetOutPinGraphic());

            vm.UndoCommand.Execute(null);
            Assert.Contains(and, sheet.CfcBlockList);
            var source = Graphic<CAVOutVarGraphic>(canvas, output).GetSubGraphics().OfType<CAVInPinGraphic>().Single().GetOutPinGraphic();
            Assert.Same(Graphic<CAVFBGraphic>(canvas, and), source.GetSuperGraphic());
        }

        [Fact]
        public void SwitchingEnOnAndOffPutsThePinsBackInTheirRows()
        {
            var (vm, sheet, canvas) = NewDocument();
            vm.InsertADD.Execute(null);
            var and = Graphic<CAVFBGraphic>(canvas, sheet.CfcBlockList.Single());
            var rows = and.GetSubGraphics().OfType<CAVPinGraphic>().Select(p => p.GetFrame().Y).ToList();

            // as the kernel's EN command does for the selected block
            and.SetEnableEn(true);
            Assert.True(and.IsEnableEn);
            and.SetEnableEn(false);

            Assert.False(and.IsEnableEn);
            Assert.Equal(rows, and.GetSubGraphics().OfType<CAVPinGraphic>().Select(p => p.GetFrame().Y));
        }

        [Fact]
        public void UndoBringsBackADeletedBlockComment()
        {
            var (vm, sheet, canvas) = NewDocument();
            vm.InsertADD.Execute(null);
            Block and = sheet.CfcBlockList.Single();
            canvas.ClearSelectedGraphics();
            canvas.AddSelectedGraphic(Graphic<CAVFBGraphic>(canvas, and));
            vm.InsertComment.Execute(null);
            var comment = Assert.Single(and.CommentList);

            canvas.ClearSelectedGraphics();
            canvas.AddSelectedGraphic(Graphic<CAVFBGraphic>(canvas, and).GetSubGraphics().OfType<CAVObjectCommentGraphic>().Single());
            vm.DeleteCommand.Execute(null);
            Assert.Empty(and.CommentList);

            vm.UndoCommand.Execute(null);
            Assert.Same(comment, Assert.Single(and.CommentList));
            Assert.Single(Graphic<CAVFBGraphic>(canvas, and).GetSubGraphics().OfType<CAVObjectCommentGraphic>());
        }

        private class CommandList : ICommandManager
        {
            public IEnumerable<CommandViewModel> Commands => Enumerable.Empty<CommandViewModel>();
            public CommandViewModel GetCommand(System.Type commandType) => new CommandViewModel();
            public void Save(string fullPath) { }
            public void AppendXml(System.Xml.Linq.XElement source) { }
            public void Open(string fullPath) { }
            public void LoadXml(System.Xml.Linq.XElement xmlCommands) { }
        }
    }
}
